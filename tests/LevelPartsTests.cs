/*
 * Plays level 1, and edit mode, through GameRun to check the level's runtime parts. It covers
 * recording and replaying a run, controllers that turn into runtime objects at start or follow
 * their handles in edit mode, and the tuning GUI. Most tests prefix their commands with openLevel1
 * through InLevel1 and read positions from the printed show lines. X pulls the last printed x of
 * an object, so a comparison meant for before a restart cuts the output first. Two tests start
 * again in the same data folder: one under a comma-decimal locale, one to check which GUI values
 * are read back.
 */
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class LevelPartsTests
{
    static readonly string[] openLevel1 = { "wait 2", "key escape", "tap UI OnLevelTap 1 Normal", "wait 1", "tap dialogPlayPoints OnButtonPlay", "wait 3" };

    static string[] InLevel1(params string[] rest)
    {
        string[] all = new string[openLevel1.Length + rest.Length];
        openLevel1.CopyTo(all, 0);
        rest.CopyTo(all, openLevel1.Length);
        return all;
    }

    // The x of the last "show NAME" of an object.
    static float X(string output, string name)
    {
        // Takes the last match, so an object shown several times gives its final x; with no match,
        // m[m.Count - 1] throws. The parse uses the invariant culture because positions print with
        // dots even under a comma-decimal locale.
        MatchCollection m = Regex.Matches(output, Regex.Escape(name) + " active at (\\S+) ");
        return float.Parse(m[m.Count - 1].Groups[1].Value, CultureInfo.InvariantCulture);
    }

    [Fact]
    public void ARunIsRecordedToAFileAndReplayedOntoTheBall()
    {
        using (var game = new GameRun())
        {
            string play = game.Play(InLevel1("tap gameRecorder StartRecording", "swipe 640 200 640 600", "wait 1",
                "tap gameRecorder StopRecording", "tap gameRecorderPlayer Play", "show Ball", "wait 0.5", "show Ball", "show hand"));
            // Exactly one GameRecording_*.xml must be written, holding a <t f= element.
            string[] files = Directory.GetFiles(game.dataPath, "GameRecording_*.xml");
            Assert.Single(files);
            Assert.Contains("<t f=", File.ReadAllText(files[0]));
            Assert.Matches("record found : frames = \\d+, touches = 1", play);
            // The replay restarts the ball at the level start and moves it along the run, showing the swipe.
            Assert.Contains("Ball active at 0 0.54 -10", play);
            // Half a second into the replay the ball has moved from z -10 to somewhere in -9 or
            // -8.
            Assert.Matches("Ball active at 0 0.54 -[98]\\.", play);
            // The hand ends at the swipe's end point, 640 600, and hides.
            Assert.Contains("hand inactive at 640 600", play);

            // The same recording replays on a device whose locale uses comma decimals.
            game.culture = "fr_FR.UTF-8";
            string replay = game.Play(InLevel1("tap gameRecorderPlayer Play", "wait 0.5", "show Ball"));
            Assert.Matches("Ball active at 0 0.54 -[98]\\.", replay);
        }
    }

    [Fact]
    public void NoRecordingMeansNothingSavedAndNothingReplayed()
    {
        using (var game = new GameRun())
        {
            // StopRecording comes without StartRecording. The ball is placed at 2 0.54 -5, so a
            // replay that moved it would show.
            string play = game.Play(InLevel1("tap gameRecorder StopRecording", "place Ball 2 0.54 -5", "tap gameRecorderPlayer Play", "wait 1", "show Ball"));
            // Apart from the echoed command, no output may mention StopRecording.
            Assert.DoesNotContain("StopRecording", play.Replace("> tap gameRecorder StopRecording", ""));
            Assert.Empty(Directory.GetFiles(game.dataPath, "GameRecording_*.xml"));
            Assert.Contains("no record found", play);
            Assert.Contains("Ball active at 2 0.54 -5", play);
        }
    }

    [Fact]
    public void AtLevelStartEachControllerTurnsIntoItsRuntimePart()
    {
        using (var game = new GameRun())
        {
            string play = game.Play(InLevel1("show \"Checkpoint  1\"", "show \"CP  1\"",
                "show \"BulletBallSpawner/BulletBall(Clone)\"", "show \"BulletBallSpawner2/BulletBall(Clone)\"", "show \"BulletBallSpawner2/spawner\"",
                "show CameraView", "swipe 640 200 640 600", "wait 0.5", "enter CameraViewSwitch", "swipe 300 400 1000 400", "wait 2",
                "show \"Main Camera\"", "show Ball", "tap UI OnButtonPause", "wait 1", "tap dialogPause OnButtonRestart", "wait 3",
                "swipe 300 400 1000 400", "wait 2", "show \"Main Camera\"", "show Ball"));
            // At start the checkpoint stays while its CP  1 controller is gone. Both spawners have
            // spawned a BulletBall clone, while BulletBallSpawner2's spawner child and CameraView
            // no longer exist.
            Assert.Contains("Checkpoint  1 active", play);
            Assert.Contains("error: no object CP  1", play);
            Assert.Contains("BulletBallSpawner/BulletBall(Clone) active", play);
            Assert.Contains("BulletBallSpawner2/BulletBall(Clone) active", play);
            Assert.Contains("error: no object BulletBallSpawner2/spawner", play);
            Assert.Contains("error: no object CameraView", play);
            // The camera-view trigger set the camera to follow: it turns after the ball rolling sideways.
            string beforeRestart = play.Substring(0, play.IndexOf("> tap UI OnButtonPause"));
            Assert.True(X(beforeRestart, "Ball") - X(beforeRestart, "Main Camera") > 1);
            // A restart spawns at the level start with the camera back in its default mode: it stays behind the ball.
            Assert.True(X(play, "Ball") - X(play, "Main Camera") < 1);
        }
    }

    [Fact]
    public void InEditModeEachControllerFollowsItsHandle()
    {
        using (var game = new GameRun())
        {
            // --edit starts in edit mode; each RC handle is moved and its object is shown a moment
            // later.
            string edit = game.PlayWith("--edit", "wait 0.2",
                "place \"RC CheckPoint 1\" 3 0 12", "place \"RC BulletBallSpawner\" 1 2 3", "place \"RC BulletBallSpawner2\" 4 5 6",
                "place \"RC CameraView\" 7 8 9", "place \"RC BallSpawnPoint\" 10 11 12", "wait 0.2",
                "show \"CP  1\"", "show BulletBallSpawner", "show BulletBallSpawner2", "show \"BulletBallSpawner2/spawner\"", "show CameraView", "show BallSpawnPoint");
            Assert.Contains("CP  1 active at 3 0 12", edit);
            Assert.Contains("BulletBallSpawner active at 1 2 3", edit);
            Assert.Contains("BulletBallSpawner2 active at 4 5 6", edit);
            // The spawner child sits at z 1.5, 4.5 behind its parent's z 6, with x and y the same.
            Assert.Contains("BulletBallSpawner2/spawner active at 4 5 1.5", edit);
            Assert.Contains("CameraView active at 7 8 9", edit);
            Assert.Contains("BallSpawnPoint active at 10 11 12", edit);
        }
    }

    [Fact]
    public void ACheckpointSpawnHandleStaysOnItsPlatform()
    {
        using (var game = new GameRun())
        {
            string edit = game.PlayWith("--edit", "wait 0.2", "place \"RC ControllerCheckPointSpawn(Clone)\" 9 9 9", "wait 0.2",
                "show \"RC ControllerCheckPointSpawn(Clone)\"", "show ControllerCheckPointSpawn(Clone)",
                "place \"RC CheckPoint 1\" -2 1 4", "wait 0.2", "show ControllerCheckPointSpawn(Clone)");
            // The spawn handle placed at 9 9 9 is pulled to 0 0 10, and its object with it.
            Assert.Contains("RC ControllerCheckPointSpawn(Clone) active at 0 0 10", edit);
            Assert.Contains("ControllerCheckPointSpawn(Clone) active at 0 0 10", edit);
            // Moving the checkpoint handle to -2 1 4 takes the spawn object there too.
            Assert.Contains("ControllerCheckPointSpawn(Clone) active at -2 1 4", edit);
        }
    }

    [Fact]
    public void TuningButtonsChangeTheValuesAndTheReadBackOnesAreSaved()
    {
        using (var game = new GameRun())
        {
            // One + press lifts ballMass by 0.50, from 5.00 to 5.50, and clicking the toggle
            // labeled applyTorque False turns it True.
            string first = game.Play("wait 1", "gui +", "gui \"applyTorque False\"", "gui \"applyGesturePower False\"");
            Assert.Contains("ballMass\n  -\n  +\n  5.50", first);
            Assert.Contains("applyTorque True", first);

            // Start sets the ball mass anew; the toggles are read back, each from its own key.
            string second = game.Play("wait 1", "gui");
            Assert.Contains("ballMass\n  -\n  +\n  5.00", second);
            Assert.Contains("applyTorque True", second);
            Assert.Contains("applyForce True", second);
            Assert.Contains("applyGesturePower True", second);
        }
    }

    [Fact]
    public void WithForceOffASwipeNoLongerPushesTheBall()
    {
        using (var game = new GameRun())
        {
            // Clicking the toggle labeled applyForce True turns force off, so the swipe leaves the
            // ball at the level start, 0 0.54 -10.
            string play = game.Play(InLevel1("gui \"applyForce True\"", "swipe 640 200 640 600", "wait 1", "show Ball"));
            Assert.Contains("applyForce False", play);
            Assert.Contains("Ball active at 0 0.54 -10", play);
        }
    }
}
