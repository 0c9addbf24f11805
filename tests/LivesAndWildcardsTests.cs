/*
 * Plays scripted sessions that run out of lives, spend wildcards and earn new ones, and checks the
 * text that each session reports. Each test builds a game through NewGame, which stores the help
 * flag, lives and wildcards in the game's int prefs before the first Play. Most scripts begin with
 * the shared playLevel1 commands through Then, which puts the ball in motion on level 1. Several
 * tests call Play more than once on the same game, or change a pref between calls, to check that
 * counts and dialogs carry over.
 */
using Xunit;

public class LivesAndWildcardsTests
{
    /// <summary>
    /// Each game starts with the given lives and wildcards, so the counter labels can be checked
    /// against exact numbers (for example NewGame(10, 1) and one lost life gives label 9).
    /// </summary>
    static GameRun NewGame(int lives, int wildcards)
    {
        var game = new GameRun();
        // With this flag set the help dialog does not open at launch, which is why playLevel1
        // needs no "key escape" before tapping the level button, unlike PlayTests' openLevel3.
        game.Pref("ints", "HelpDialogWasViewed", 1);
        game.Pref("ints", "lives", lives);
        game.Pref("ints", "wildcards", wildcards);
        return game;
    }

    /// <summary>
    /// Opens level 1 from the menu, chooses the points game and swipes so the ball is moving before
    /// the test adds its own steps.
    /// </summary>
    static readonly string[] playLevel1 = { "wait 2", "tap \"levelButtons[0]\" OnButton", "tap dialogPlayPoints OnButtonPlay", "wait 3", "swipe 640 200 640 600", "wait 1" };

    /// <summary>
    /// Appends the test's commands after the six in playLevel1, so Then("a", "b") returns eight
    /// commands, with "a" at index 6.
    /// </summary>
    static string[] Then(params string[] more)
    {
        string[] all = new string[playLevel1.Length + more.Length];
        playLevel1.CopyTo(all, 0);
        more.CopyTo(all, playLevel1.Length);
        return all;
    }

    // Job 6
    [Fact]
    public void LosingTheLastLifeStopsTheRespawnAndOpensTheNoLivesDialog()
    {
        using (var game = NewGame(1, 0))
        {
            // One life and no wildcards: a fall cancels the respawn, so the ball is still at the
            // drop point and the lives label reads 0.
            string output = game.Play(Then("place Ball 0 -50 0", "wait 3", "show Ball", "show dialogNoLives", "show displayAllLives"));
            Assert.Contains("Respawn Canceled - showing no lives dialog", output);
            Assert.Contains("Ball active at 0 -50 ", output);
            Assert.Contains("dialogNoLives active", output);
            Assert.Contains("textQuantityBuy1: 100", output);
            Assert.Contains("displayAllLives active at 0 0 0\n  label: 0", output);
        }
    }

    [Fact]
    public void WithWildcardsLeftTheWildcardOfferComesFirstAndDecliningLeadsToTheMenu()
    {
        using (var game = NewGame(1, 1))
        {
            // Closing the wildcard offer leads on to the no-lives dialog, and OnImprove closes
            // that too and returns to the menu; the save log shows up on the way.
            string output = game.Play(Then("place Ball 0 -50 0", "wait 3", "show dialogNoLivesWildcard",
                "tap dialogNoLivesWildcard CloseDialog", "wait 1", "show dialogNoLives",
                "tap dialogNoLives OnImprove", "wait 5", "show dialogNoLives", "show levelButtons[0]"));
            Assert.Contains("dialogNoLivesWildcard active", output);
            Assert.Contains("dialogNoLives active", output);
            Assert.Contains("Economy.Save took:", output);
            Assert.Contains("dialogNoLives inactive", output);
            Assert.Contains("levelButtons[0] active", output);
        }
    }

    [Fact]
    public void FewLivesOpenTheLowLivesDialogBackInTheMenuAndPlayWithNoneRoutesToTheOffers()
    {
        using (var game = NewGame(4, 0))
        {
            string back = game.Play("wait 2", "tap \"levelButtons[0]\" OnButton", "tap dialogPlayPoints OnButtonPlay", "wait 3",
                "key escape", "wait 1", "tap dialogPause OnButtonQuit", "wait 5", "show dialogLowLives");
            Assert.Contains("dialogLowLives active", back);
            Assert.Contains("livesQuantity: 4", back);
            Assert.Contains("livesTitle: SPHERES LEFT!", back);

            // Lives are set to zero between Play calls, and the next play from the menu still
            // opens the low-lives dialog while there are no wildcards.
            game.Pref("ints", "lives", 0);
            string noWildcards = game.Play("wait 2", "tap \"levelButtons[0]\" OnButton", "tap dialogPlayPoints OnButtonPlay", "wait 1", "show dialogLowLives");
            Assert.Contains("dialogLowLives active", noWildcards);
            Assert.Contains("livesQuantity: 0", noWildcards);

            // Once a wildcard is available the same tap opens the wildcard offer instead, and
            // accepting it starts a wildcard game that spends the only wildcard.
            game.Pref("ints", "wildcards", 1);
            string withWildcard = game.Play("wait 2", "tap \"levelButtons[0]\" OnButton", "tap dialogPlayPoints OnButtonPlay", "wait 1", "show dialogNoLivesWildcard",
                "tap dialogNoLivesWildcard OnButtonAccept", "wait 3", "show displayWildcardGame", "show displayAllWildcards");
            Assert.Contains("dialogNoLivesWildcard active", withWildcard);
            Assert.Contains("displayWildcardGame active", withWildcard);
            Assert.Contains("displayAllWildcards active at 0 0 0\n  label: 0", withWildcard);
        }
    }

    // Job 7
    [Fact]
    public void AWildcardGameCostsOneWildcardNoLivesAndOnlyOneWildcardAGame()
    {
        using (var game = NewGame(10, 2))
        {
            // With 2 wildcards, the fall sends the ball back to the level start with lives still
            // at 10, and a second wildcard try from pause is refused, leaving 1 wildcard.
            string output = game.Play("wait 2", "tap \"levelButtons[0]\" OnButton", "tap dialogPlayPoints OnButtonPlayWildcard", "wait 1",
                "tap dialogPlayWildcardActivate OnButtonYes", "wait 3", "swipe 640 200 640 600", "wait 1",
                "place Ball 0 -50 0", "wait 3", "show Ball", "show displayAllLives",
                "key escape", "wait 1", "tap dialogPause OnButtonPlayWildcard", "wait 1", "show dialogGameAlreadyWildcard", "show displayAllWildcards");
            Assert.Contains("Ball active at 0 0.54 -10", output);
            Assert.Contains("displayAllLives active at 0 0 0\n  label: 10", output);
            Assert.Contains("dialogGameAlreadyWildcard active", output);
            Assert.Contains("displayAllWildcards active at 0 0 0\n  label: 1", output);
        }
    }

    [Fact]
    public void TheWildcardFromPauseStopsLifeSpendingAndWithoutWildcardsTheNoWildcardsDialogOpens()
    {
        using (var game = NewGame(10, 1))
        {
            // The first fall costs a life (10 to 9); after the wildcard from pause a second fall
            // costs nothing, and with 0 wildcards left the menu's wildcard button opens the
            // no-wildcards dialog.
            string output = game.Play(Then("place Ball 0 -50 0", "wait 3", "key escape", "wait 1", "tap dialogPause OnButtonPlayWildcard", "wait 1",
                "place Ball 0 -50 0", "wait 3", "show displayAllLives", "show displayAllWildcards", "show displayWildcardGame",
                "key escape", "wait 1", "tap dialogPause OnButtonQuit", "wait 5", "tap \"levelButtons[0]\" OnButton", "tap dialogPlayPoints OnButtonPlayWildcard", "wait 1", "show dialogNoWildcards"));
            Assert.Contains("displayAllLives active at 0 0 0\n  label: 9", output);
            Assert.Contains("displayAllWildcards active at 0 0 0\n  label: 0", output);
            Assert.Contains("displayWildcardGame active", output);
            Assert.Contains("dialogNoWildcards active", output);
        }
    }

    [Fact]
    public void UnlockingAnArenaAwardsTwoWildcardsAndTheyAreSaved()
    {
        using (var game = NewGame(10, 3))
        {
            // Five points on each of levels 1 and 2 give 10 points before level 3 is played. After
            // the level 3 finish, the menu awards 2 wildcards, so the count goes from 3 to 5.
            for (int level = 1; level <= 2; level++)
            {
                game.Pref("ints", "level" + level + "_points", 5);
                game.Pref("floats", "level" + level + "_record", 18.0);
            }
            string output = game.Play("wait 2", "tap UI OnLevelTap 3 Normal", "wait 1", "tap dialogPlayPoints OnButtonPlay", "wait 3",
                "swipe 640 200 640 600", "wait 1", "enter \"Level Finish\"", "wait 2", "tap dialogFinish OnButtonMenu", "wait 8",
                "show dialogWildcardAwarded", "show displayAllWildcards", "tap dialogWildcardAwarded OnButtonOk");
            Assert.Contains("dialogWildcardAwarded active", output);
            Assert.Contains("textQuantity: 2", output);
            Assert.Contains("infoLine2: free play cards.", output);
            Assert.Contains("displayAllWildcards active at 0 0 0\n  label: 5", output);

            // A later Play on the same game still shows 5, so the award has been stored and not
            // just displayed.
            Assert.Contains("displayAllWildcards active at 0 0 0\n  label: 5", game.Play("wait 2", "show displayAllWildcards"));
        }
    }
}
