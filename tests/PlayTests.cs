/*
 * Plays levels 1 to 3 from prepared points and record times and checks what the timer, lives,
 * points, checkpoints, pause and finish dialogs report. TwoLevelsDone stores 5 points and a 10 s
 * record for levels 1 and 2, which makes level 3 playable. Commands joins the openLevel3 start
 * with each test's own steps. Count counts exact occurrences of a text in the output, for
 * assertions that need a number of events rather than just one.
 */
using System.Text.RegularExpressions;
using Xunit;

public class PlayTests
{
    /// <summary>
    /// Unlike LivesAndWildcardsTests, no help flag is stored, so "key escape" closes the help
    /// dialog that opens at launch before the level is tapped.
    /// </summary>
    static readonly string[] openLevel3 = { "wait 2", "key escape", "tap UI OnLevelTap 3 Normal", "wait 1", "tap dialogPlayPoints OnButtonPlay", "wait 3" };

    /// <summary>
    /// Two finished levels at 5 points each make 10 points, and the play through level 3 raises
    /// that to the 15 checked later.
    /// </summary>
    static GameRun TwoLevelsDone()
    {
        var game = new GameRun();
        game.Pref("ints", "level1_points", 5);
        game.Pref("ints", "level2_points", 5);
        game.Pref("floats", "level1_record", 10);
        game.Pref("floats", "level2_record", 10);
        return game;
    }

    /// <summary>
    /// Regex.Escape makes every character literal, so the dots in "Ball active at 0 0.54 -10" match
    /// only dots and not any character.
    /// </summary>
    static int Count(string text, string part)
    {
        return Regex.Matches(text, Regex.Escape(part)).Count;
    }

    [Fact]
    public void PlayingALevelFromStartToFinishAndBackToTheMenu()
    {
        using (var game = TwoLevelsDone())
        {
            string play = game.Play(Commands(openLevel3,
                "show Ball", "show displayGameTime", "swipe 640 200 640 600", "wait 1", "show displayGameTime",
                "enter \"Checkpoint  1\"", "show labelCheckpoint",
                "place Ball 0 -50 0", "wait 4", "show Ball", "show displayAllLives",
                "place Ball 7 0.5 3", "tap UI OnButtonReset", "wait 2", "show Ball",
                "key escape", "show dialogPause", "tap dialogPause OnButtonRestart", "wait 2", "show Ball", "show displayGameTime",
                "swipe 640 200 640 600", "key escape", "tap dialogPause OnButtonPlay", "wait 1", "show dialogPause",
                "enter \"Level Finish\"", "wait 3", "show dialogFinish", "show displayAllPoints", "show dialogFinish5Points",
                "tap dialogFinish OnButtonReplay", "wait 2", "swipe 640 200 640 600", "wait 0.5", "enter \"Level Finish\"", "wait 4",
                "show parentNewRecord", "show displayAllLives",
                "tap dialogFinish OnButtonMenu", "wait 8", "show dialogWildcardAwarded"));
            // Spawned at "Level Start" (the level is shifted to centre it), the timer starts with the swipe.
            Assert.Equal(2, Count(play, "Ball active at 0 0.54 -10"));
            Assert.Equal(2, Count(play, "label: 00:00.00"));
            Assert.Contains("label: 00:01.", play);
            // The checkpoint label rises; the checkpoint is where a fall and a reset respawn, for a life.
            Assert.Matches("labelCheckpoint active at 0 3\\d\\d", play);
            Assert.Equal(2, Count(play, "Ball active at 0 0.5 0"));
            Assert.Contains("displayAllLives active at 0 0 0\n  label: 29", play);
            Assert.Contains("dialogPause active at 0 0 0\n  title: LEVEL 3", play);
            Assert.Contains("dialogPause inactive", play);
            // Finish: the time, 5 points (15 in all), then a faster replay is a record worth 5 lives.
            Assert.Contains("titleLabel: Level 3\n  leftTimeMinSec: 00:01.", play);
            Assert.Contains("displayAllPoints active at 360 -80 0\n  label: 15", play);
            Assert.Contains("dialogFinish5Points active", play);
            Assert.Contains("parentNewRecord active", play);
            // 29 after the fall plus 5 for the new record gives 34.
            Assert.Contains("label: 34", play);
            // Back in the menu: arena 2 unlocked at 15 points, its wildcards awarded, progress saved.
            Assert.Contains("dialogWildcardAwarded active at 0 0 0\n  textQuantity: 2", play);
            Assert.Contains("Economy.Save took", play);

            // A fresh Play on the same game shows 15 points, 34 lives and 5 wildcards (3 at start
            // plus 2 awarded), so all three were saved.
            string again = game.Play("wait 2", "show displayAllPoints", "show displayAllLives", "show displayAllWildcards");
            Assert.Contains("label: 15", again);
            Assert.Contains("label: 34", again);
            Assert.Contains("label: 5", again);
        }
    }

    [Fact]
    public void FinishShowsTheTimeForTheNextPointOrTheBestTimeWithoutRecord()
    {
        using (var game = new GameRun())
        {
            game.Pref("ints", "level1_points", 5);
            game.Pref("floats", "level1_record", 10);
            // Level 1 already has a 10 s record and 5 points, so it opens through the record
            // dialog instead of the points dialog. No life is added, and lives stay at the
            // starting 30.
            string play = game.Play("wait 2", "key escape",
                // Slower than the record of a 5-point level: the best time and how far behind, no lives.
                "tap UI OnLevelTap 1 Normal", "wait 1", "tap dialogPlayRecord OnButtonPlay", "wait 3",
                "swipe 400 400 900 400", "wait 12", "enter \"Level Finish\"", "wait 3", "show dialogFinish", "show parentNewRecord",
                "tap dialogFinish OnButtonMenu", "wait 8", "show displayAllLives",
                // 30 s on level 2 (40, 32, 27, 23, 20): 2 points, 27 s needed for the third.
                "tap UI OnLevelTap 2 Normal", "wait 1", "tap dialogPlayPoints OnButtonPlay", "wait 3",
                "swipe 400 400 900 400", "wait 30", "enter \"Level Finish\"", "wait 3", "show dialogFinish",
                "tap dialogFinish OnButtonMenu", "wait 8", "show displayAllPoints");
            Assert.Contains("rightTimeLabel: BEST", play);
            Assert.Contains("rightTimeMinSec: 00:10.\n  rightTimeHundreds: 00\n  rightTimeMinSecDif: -00:02.", play);
            Assert.Contains("parentNewRecord inactive", play);
            Assert.Contains("label: 30", play);
            // 30 s beats the 40 and 32 s marks but not 27 s, so the dialog names point 3 and shows
            // 27 s as the target, 3 s faster.
            Assert.Contains("rightTimeLabel: TIME FOR\n  rightTimeLabelPoint: 3\n  rightTimeMinSec: 00:27.", play);
            Assert.Contains("rightTimeMinSecDif: -00:03.", play);
            // 5 points from level 1 plus 2 from level 2 give 7 in all.
            Assert.Contains("displayAllPoints active at 145 -80 0\n  label: 7", play);
        }
    }

    [Fact]
    public void AFallBeforeACheckpointRestartsTheRunAndACheckpointCountsOnce()
    {
        using (var game = TwoLevelsDone())
        {
            string play = game.Play(Commands(openLevel3,
                "swipe 640 200 640 600", "wait 1", "place Ball 0 -50 0", "wait 4", "show Ball", "show displayGameTime", "show displayAllLives",
                "enter \"Checkpoint  1\"", "wait 1", "enter \"Checkpoint  1\""));
            // With no checkpoint reached, a fall puts the ball back at the start, resets the timer
            // to zero and still costs one life (30 to 29).
            Assert.Contains("Ball active at 0 0.54 -10", play);
            Assert.Contains("displayGameTime active at 0 0 0\n  label: 00:00.00", play);
            Assert.Contains("label: 29", play);
            // Entering the same checkpoint twice logs the lives line only once.
            Assert.Equal(1, Count(play, "Lives Spent between Checkpoints"));
        }
    }

    /// <summary>
    /// Same joining as Then in LivesAndWildcardsTests, except that the first part is passed in.
    /// </summary>
    static string[] Commands(string[] first, params string[] rest)
    {
        string[] all = new string[first.Length + rest.Length];
        first.CopyTo(all, 0);
        rest.CopyTo(all, first.Length);
        return all;
    }
}
