/*
 * Starts the game with chosen saved points and records, taps levels in the menu, and checks which
 * dialog each tap opens and what it shows. Points and record times go in as level<N>_points and
 * level<N>_record prefs, and every check reads only the printed output. Times print as minutes and
 * seconds, with hundredths on a label of their own, so checks such as 00:36. stop at the dot.
 */
using Xunit;

public class LevelChoiceTests
{
    [Fact]
    public void TappingTheFirstLevelOpensThePlayDialogWithTheTimeForTheFirstPoint()
    {
        using (var game = new GameRun())
        {
            // Unlike the other tests, this one seeds no HelpDialogWasViewed and presses escape
            // before tapping.
            string menu = game.Play("wait 2", "key escape", "tap \"levelButtons[0]\" OnButton", "wait 1", "show dialogPlayPoints");
            Assert.Contains("dialogPlayPoints active", menu);
            Assert.Contains("titleLabel: LEVEL 1", menu);
            Assert.Contains("nextTimeLabel: 1", menu);
            // With no points saved, the first point needs 36 s, the first of level 1's times 36,
            // 29, 24, 21, 18.
            Assert.Contains("nextTimeMinSec: 00:36.", menu);
        }
    }

    [Fact]
    public void LockedArenaLevelOutOfOrderMaxedLevelAndNextPointEachOpenTheirDialog()
    {
        using (var game = new GameRun())
        {
            game.Pref("ints", "HelpDialogWasViewed", 1);
            // 5 + 2 makes 7 points, short of the 15 the arena at level 7 asks for. Level 4 comes
            // after an unplayed level 3, and level 1 holds all five points, so it opens the record
            // dialog.
            game.Pref("ints", "level1_points", 5);
            game.Pref("floats", "level1_record", 17.5);
            game.Pref("ints", "level2_points", 2);
            game.Pref("floats", "level2_record", 30.25);
            string menu = game.Play("wait 2",
                "tap UI OnLevelTap 7 Normal", "wait 1", "show dialogLockedArena", "key escape",
                "tap UI OnLevelTap 4 Normal", "wait 1", "show dialogLockedLevel", "key escape",
                "tap UI OnLevelTap 1 Normal", "wait 1", "show dialogPlayRecord", "key escape",
                "tap UI OnLevelTap 2 Normal", "wait 1", "show dialogPlayPoints");
            Assert.Contains("dialogLockedArena active", menu);
            Assert.Contains("textPointsNeeded: 15", menu);
            Assert.Contains("textPriceUnlockArenas: $0.99", menu);
            Assert.Contains("textBonusLivesUnlockArenas: 100", menu);
            Assert.Contains("dialogLockedLevel active", menu);
            Assert.Contains("dialogPlayRecord active", menu);
            Assert.Contains("currentTimeMinSec: 00:17.", menu);
            // +5 matches the lives one new record adds in EconomyRuleTests.
            Assert.Contains("textQuantityRecordReward: +5", menu);
            // Two points held: the third point needs 00:27.00, 3.25 s faster than the record.
            Assert.Contains("titleLabel: LEVEL 2", menu);
            Assert.Contains("nextTimeLabel: 3", menu);
            Assert.Contains("nextTimeMinSec: 00:27.", menu);
            Assert.Contains("nextTimeMinSecDif: -00:03.", menu);
            Assert.Contains("nextTimeHundredsDif: 25", menu);
        }
    }

    [Fact]
    public void AnArenaOpensAtExactlyItsPointsOrWhenPurchased()
    {
        using (var game = new GameRun())
        {
            game.Pref("ints", "HelpDialogWasViewed", 1);
            // Three levels at five points each make exactly 15, the number the arena at level 7
            // asks for.
            for (int level = 1; level <= 3; level++)
            {
                game.Pref("ints", "level" + level + "_points", 5);
                game.Pref("floats", "level" + level + "_record", 20.0);
            }
            game.Pref("floats", "level6_record", 50.0);
            string atThreshold = game.Play("wait 2", "tap UI OnLevelTap 7 Normal", "wait 1", "show dialogPlayPoints", "show dialogLockedArena");
            Assert.Contains("dialogPlayPoints active", atThreshold);
            Assert.Contains("titleLabel: LEVEL 7", atThreshold);
            Assert.Contains("dialogLockedArena inactive", atThreshold);

            // arenasPurchased opens later arenas without the points: level 40 goes straight to its
            // play dialog.
            game.Pref("ints", "arenasPurchased", 1);
            string purchased = game.Play("wait 2", "tap UI OnLevelTap 40 Normal", "wait 1", "show dialogPlayPoints");
            Assert.Contains("titleLabel: LEVEL 40", purchased);
        }
    }
}
