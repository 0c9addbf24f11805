/*
 * Starts fresh games and checks the main menu, the help dialog at launch and the sound and music
 * buttons, and that the help and audio settings are still in effect on a second Play of the same
 * game. Only the first test stores a pref; the others use the game's starting state.
 */
using System.Text.RegularExpressions;
using Xunit;

public class StartUpTests
{
    [Fact]
    public void MenuShowsArenasCountersSavedProgressAndHelp()
    {
        using (var game = new GameRun())
        {
            game.Pref("ints", "level1_points", 5);
            string menu = game.Play("wait 2", "show UI", "show dialogHelp");
            Assert.Contains("ArenaLevels(Clone)/levelsTitle[5]: 48", menu);
            Assert.Contains("ArenaSoon(Clone)", menu);
            Assert.Contains("ArenaLevels(Clone)/levelsBg[0]: [spriteLevelFreePlay]", menu);
            Assert.Contains("ArenaLevels(Clone)/centerUnlockedLabel: 5", menu);
            // No lives or wildcards are stored here, so 30 and 3 are the counts a fresh game
            // starts with.
            Assert.Contains("displayAllLives/label: 30", menu);
            Assert.Contains("displayAllWildcards/label: 3", menu);
            Assert.Contains("displayAllPoints/label: 5", menu);
            Assert.Contains("dialogHelp active", menu);
        }
    }

    [Fact]
    public void HelpPagesWithNextAndIsNotShownAgainOnceClosed()
    {
        using (var game = new GameRun())
        {
            string first = game.Play("wait 2", "tap dialogHelp OnButtonNext", "show dialogHelp", "key escape", "show dialogHelp");
            Assert.Contains("helpLabels[0] (inactive)", first);
            Assert.Contains("  helpLabels[1]: ", first);
            Assert.Contains("dialogHelp inactive", first);

            // The help dialog stays closed on the next launch once escape has closed it.
            Assert.Contains("dialogHelp inactive", game.Play("wait 2", "show dialogHelp"));
        }
    }

    [Fact]
    public void SoundAndMusicToggleTheirButtonsAndAreRemembered()
    {
        using (var game = new GameRun())
        {
            string first = game.Play("wait 1", "show Audio", "tap UI OnButtonSound buttonSound", "tap UI OnButtonMusic buttonMusic",
                "show buttonSound", "show buttonMusic", "show Audio");
            Assert.Contains("icon: [spriteSoundOff]", first);
            Assert.Contains("icon: [spriteMusicOff]", first);
            // The menu music plays from launch until the music button turns it off.
            Assert.Single(Regex.Matches(first, "playing: musicMenu"));

            // The second Play keeps the sound off without a tap, and tapping music turns it back
            // on and restarts the menu music.
            string second = game.Play("wait 1", "show buttonSound", "tap UI OnButtonMusic buttonMusic", "show buttonMusic", "show Audio");
            Assert.Contains("icon: [spriteSoundOff]", second);
            Assert.Contains("icon: [spriteMusicOn]", second);
            Assert.Contains("playing: musicMenu", second);
        }
    }
}
