/// <summary>
/// Built-in economy defaults. Level times are seconds, indexed [level number][n - 1] = the time that
/// still earns n points (so they fall from 1 to 5 points); index 0 is unused.
/// </summary>
public static class EconomySettings
{
    public static int lowLivesAmount = 5;
    public static int livesForRecord = 5;
    public static int livesBonusForUnlockPurchase = 100;
    public static int livesBonusForRemoveAdPurchase = 50;
    /// <summary>
    /// Matches the five thresholds in each timesForLevel row.
    /// </summary>
    public static int timesCountForEachLevel = 5;

    /// <summary>
    /// Indexed by arena number (1 to 8), index 0 unused; arena 1 needs 0 points, so it is open from
    /// the start.
    /// </summary>
    static int[] unlockPointsForArena = { 0, 0, 15, 35, 60, 90, 120, 150, 180 };

    public static int GetUnlockPointsForArena(int arenaNumber)
    {
        // Not bounds-checked: a number outside 0 to 8 throws IndexOutOfRangeException; for
        // example, 3 returns 35.
        return unlockPointsForArena[arenaNumber];
    }

    /// <summary>
    /// Level numbers run on across arenas, six per arena, so arena a's level k is row (a - 1) * 6 +
    /// k. For example, arena 2's first level is row 7, {44, 35, 30, 25, 22}, where 30 s is the
    /// 3-point time (index 2). Each arena's first row repeats the previous arena's third row, and
    /// within an arena the longest time grows by 4 s per level.
    /// </summary>
    public static float[][] timesForLevel =
    {
        null,
        // Arena 1
        new float[] { 36, 29, 24, 21, 18 },
        new float[] { 40, 32, 27, 23, 20 },
        new float[] { 44, 35, 30, 25, 22 },
        new float[] { 48, 38, 32, 28, 24 },
        new float[] { 52, 42, 35, 30, 26 },
        new float[] { 56, 45, 38, 32, 28 },
        // Arena 2
        new float[] { 44, 35, 30, 25, 22 },
        new float[] { 48, 38, 32, 28, 24 },
        new float[] { 52, 42, 35, 30, 26 },
        new float[] { 56, 45, 38, 32, 28 },
        new float[] { 60, 48, 40, 34, 30 },
        new float[] { 64, 51, 43, 37, 32 },
        // Arena 3
        new float[] { 52, 42, 35, 30, 26 },
        new float[] { 56, 45, 38, 32, 28 },
        new float[] { 60, 48, 40, 34, 30 },
        new float[] { 64, 51, 43, 37, 32 },
        new float[] { 68, 54, 46, 39, 34 },
        new float[] { 72, 58, 49, 41, 36 },
        // Arena 4
        new float[] { 60, 48, 40, 34, 30 },
        new float[] { 64, 51, 43, 37, 32 },
        new float[] { 68, 54, 46, 39, 34 },
        new float[] { 72, 58, 49, 41, 36 },
        new float[] { 76, 61, 51, 44, 38 },
        new float[] { 80, 64, 54, 46, 40 },
        // Arena 5
        new float[] { 68, 54, 46, 39, 34 },
        new float[] { 72, 58, 49, 41, 36 },
        new float[] { 76, 61, 51, 44, 38 },
        new float[] { 80, 64, 54, 46, 40 },
        new float[] { 84, 67, 57, 48, 42 },
        new float[] { 88, 70, 59, 51, 44 },
        // Arena 6
        new float[] { 76, 61, 51, 44, 38 },
        new float[] { 80, 64, 54, 46, 40 },
        new float[] { 84, 67, 57, 48, 42 },
        new float[] { 88, 70, 59, 51, 44 },
        new float[] { 92, 74, 62, 53, 46 },
        new float[] { 96, 77, 65, 55, 48 },
        // Arena 7
        new float[] { 84, 67, 57, 48, 42 },
        new float[] { 88, 70, 59, 51, 44 },
        new float[] { 92, 74, 62, 53, 46 },
        new float[] { 96, 77, 65, 55, 48 },
        new float[] { 100, 80, 68, 57, 50 },
        new float[] { 104, 83, 70, 60, 52 },
        // Arena 8
        new float[] { 92, 74, 62, 53, 46 },
        new float[] { 96, 77, 65, 55, 48 },
        new float[] { 100, 80, 68, 57, 50 },
        new float[] { 104, 83, 70, 60, 52 },
        new float[] { 108, 86, 73, 62, 54 },
        new float[] { 112, 90, 76, 64, 56 },
    };
}
