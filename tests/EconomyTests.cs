/*
 * Plays the game end to end through GameRun for the shop, interstitial and rewarded ads, reward
 * notifications, newer shipped settings and sharing. Each test seeds playerprefs.json with Pref
 * and sends commands. It then matches the printed output and, where saving matters, reads back the
 * prefs file the run leaves behind. SeedAdLocation stores one location's ad settings as separate
 * int prefs, so a test can fix which ads may show. The settings test starts the game again in the
 * same data folder, the last time under a comma-decimal locale.
 */
using System.IO;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

// Jobs 8-12 through the start: shop, ads, reward notifications, new economy settings, sharing.
public class EconomyTests
{
    const string playLevel1 = "tap UI OnLevelTap 1 Normal";

    /// <summary>
    /// Writes keys of the form settings_adLocations_&lt;location&gt;_&lt;field&gt;. delay is always
    /// 0 here, so only enabled, cooldown and type differ between locations.
    /// </summary>
    static void SeedAdLocation(GameRun game, string location, bool enabled, int cooldown, int type)
    {
        game.Pref("ints", "settings_adLocations_" + location + "_enabled", enabled ? 1 : 0);
        game.Pref("ints", "settings_adLocations_" + location + "_cooldown", cooldown);
        game.Pref("ints", "settings_adLocations_" + location + "_delay", 0);
        game.Pref("ints", "settings_adLocations_" + location + "_type", type);
    }

    [Fact]
    public void ShopShowsPricesAndAnUnpaidPurchaseGrantsNothing()
    {
        using (var game = new GameRun())
        {
            game.Pref("ints", "HelpDialogWasViewed", 1);
            string output = game.Play("wait 2", "tap UI OnButtonShop", "wait 1", "show dialogShop",
                "tap dialogShop OnButtonLives1", "wait 1", "show loadingImage", "show displayAllLives",
                "tap UI OnButtonRestorePurchases", "wait 1", "show loadingImage", "show displayAllLives");
            Assert.Contains("textQuantityBuyLives3: 600", output);
            Assert.Contains("textQuantityBuyWildcards2: 12", output);
            Assert.Contains("textPriceBuyLives1: $0.99", output);
            // The purchase goes out as a GoogleIAB purchaseProduct call for a spheres_pack_1 id
            // but is never paid.
            Assert.Matches("GoogleIAB\\.purchaseProduct [a-z]+_spheres_pack_1\n", output);
            Assert.Contains("not paid", output);
            // The loading image must not be left on after the unpaid purchase or the restore.
            Assert.DoesNotContain("loadingImage active", output);
            // Both shows must read 30 lives: neither the failed purchase nor restoring purchases
            // adds any.
            Assert.Equal(2, Regex.Matches(output, "displayAllLives active.*\n  label: 30\n").Count);
        }
    }

    [Fact]
    public void InterstitialsFollowEachLocationsSettingsAndARewardedAdGrantsLives()
    {
        using (var game = new GameRun())
        {
            game.Pref("ints", "HelpDialogWasViewed", 1);
            // Both levels hold 3 points and a record, so tapping level 1 opens dialogPlayPoints.
            game.Pref("ints", "level1_points", 3);
            game.Pref("ints", "level2_points", 3);
            game.Pref("floats", "level1_record", 23f);
            game.Pref("floats", "level2_record", 26f);
            game.Pref("floats", "totalPlayTime", 700f);
            // This settings date and version are what
            // NewerShippedSettingsShowBonusPointsAndAreAppliedAndSaved expects saved after an
            // update, so the seeded ad settings below are the ones in force.
            game.Pref("strings", "settings_date_", "2016-06-01T00:00:00.0000000");
            game.Pref("strings", "applicationVersion", "1.0");
            // PlayerDeath has a 3600 s cooldown, LevelReset is off and BackToMenu has none; the
            // type values go in as the stored ints.
            SeedAdLocation(game, "PlayerDeath", true, 3600, 0);
            SeedAdLocation(game, "LevelReset", false, 0, 0);
            SeedAdLocation(game, "BackToMenu", true, 0, 2);
            // After the checkpoint the ball is dropped to y -50 twice. A restart from the pause
            // dialog, a return to the menu and a rewarded ad from the notifications dialog follow.
            string output = game.Play("wait 2", playLevel1, "wait 1", "tap dialogPlayPoints OnButtonPlay", "wait 3",
                "swipe 640 200 640 600", "enter \"Checkpoint  1\"", "place Ball 0 -50 0", "wait 2", "show Ball", "show loadingImage",
                "place Ball 0 -50 0", "wait 2", "tap UI OnButtonPause", "wait 1", "tap dialogPause OnButtonRestart", "wait 2",
                "tap UI OnButtonMenu", "wait 4", "tap UI OnButtonNotifications", "wait 1",
                "tap dialogNotifications OnNotification notificationRewardedAd", "wait 3", "show displayAllLives");
            // Death: the ad shows, then the ball respawns at the checkpoint; the cooldown blocks a second one.
            Assert.Single(Regex.Matches(output, "showing PlayerDeath ad"));
            Assert.Contains("> show Ball\nBall active at ", output);
            // The ball must not stay where it fell; showing it somewhere else is the respawn.
            Assert.DoesNotContain("Ball active at 0 -50 0", output);
            Assert.Contains("loadingImage inactive", output);
            // LevelReset is disabled, so the restart shows no ad.
            Assert.DoesNotContain("LevelReset ad", output);
            // Returning to the menu shows the BackToMenu interstitial, printed as a combined ad in
            // its static form.
            Assert.Contains("SHOW combined - static!", output);
            Assert.Contains("Heyzap: showing rewarded ad", output);
            Assert.Contains("displayAllLives active at 0 0 0\n  label: 33", output);
        }
    }

    [Fact]
    public void BadgeCountsRewardsCollectingGrantsLivesDismissingHidesAndCooldownsHold()
    {
        using (var game = new GameRun())
        {
            game.Pref("ints", "HelpDialogWasViewed", 1);
            game.Pref("floats", "totalPlayTime", 700f);
            // A saved notification is one semicolon-separated string; this seeds DailyReward
            // before the first start.
            game.Pref("strings", "settings_notifications_DailyReward", "DailyReward;1.00:00:00;-1;20;False;0;0;2020-01-01 00:00:00");
            string first = game.Play("wait 2", "show buttonNotifications", "tap UI OnButtonNotifications", "wait 1", "show dialogNotifications",
                "tap dialogNotifications OnNotification notificationLives", "wait 3", "show displayAllLives",
                "tap dialogNotifications OnNotificationClose notificationRewardedAd", "wait 1", "show dialogNotifications", "show buttonNotifications");
            // Two notifications are ready at start, so the badge reads 2.
            Assert.Contains("badgeLabel: 2", first);
            Assert.Contains("notificationLives/labelDescription: tap to collect", first);
            Assert.Contains("notificationRewardedAd/labelQuantity: 5", first);
            // Collecting notificationLives lifts the lives to 50.
            Assert.Contains("label: 50", first);
            // After closing it, the rewarded-ad entry stays in the dialog but inactive. The empty
            // message shows and the badge sprite turns off.
            Assert.Contains("notificationRewardedAd/labelQuantity (inactive): 5", first);
            Assert.Contains("textNoNotifications: ", first);
            Assert.Contains("imageSelf: [spriteBadgeOff]", first);

            // A second start in the same folder keeps the badge off, so the collected and
            // dismissed states carry over between sessions.
            Assert.Contains("imageSelf: [spriteBadgeOff]", game.Play("wait 2", "show buttonNotifications"));
        }
    }

    [Fact]
    public void NewerShippedSettingsShowBonusPointsAndAreAppliedAndSaved()
    {
        using (var game = new GameRun())
        {
            game.Pref("ints", "HelpDialogWasViewed", 1);
            // Level 1 holds 2 points and a 20.5 s record under saved times 30, 25, 22, 20, 15. The
            // saved settings are dated and versioned before the shipped ones, so the start shows
            // dialogDataUpdated.
            game.Pref("ints", "level1_points", 2);
            game.Pref("floats", "level1_record", 20.5f);
            game.Pref("strings", "settings_date_", "2016-01-01T00:00:00.0000000");
            game.Pref("strings", "applicationVersion", "0.9");
            game.Pref("strings", "settings_levelTimes_", "1;30,25,22,20,15");
            string output = game.Play("wait 2", "show dialogDataUpdated", "show displayAllPoints", "tap dialogDataUpdated OnButtonOk",
                "wait 1", playLevel1, "wait 1", "show dialogPlayPoints");
            // Under the shipped times 36, 29, 24, 21, 18, the 20.5 s record is at or under the
            // first four, giving 4 points. 4 minus the saved 2 is the 2 bonus points, and 18
            // becomes the next time to beat.
            Assert.Contains("textQuantity: 2\n  infoLine2: bonus points.", output);
            Assert.Contains("displayAllPoints active at 0 0 0\n  label: 4", output);
            Assert.Contains("nextTimeMinSec: 00:18.", output);

            JsonNode prefs = JsonNode.Parse(File.ReadAllText(Path.Combine(game.dataPath, "playerprefs.json")));
            Assert.Equal(4, (int)prefs["ints"]["level1_points"]);
            Assert.Equal("1.0", (string)prefs["strings"]["applicationVersion"]);
            Assert.StartsWith("2016-06-01", (string)prefs["strings"]["settings_date_"]);
            // The shipped times replace the saved ones, in the same level;times form.
            Assert.StartsWith("1;36,29,24,21,18|", (string)prefs["strings"]["settings_levelTimes_"]);

            // A second start finds nothing newer, so the dialog stays closed.
            Assert.Contains("dialogDataUpdated inactive", game.Play("wait 2", "show dialogDataUpdated"));

            // Saved times with fractions load and save alike on a device whose locale uses comma decimals.
            game.Pref("strings", "settings_levelTimes_", "1;36,29,24,21,18.5");
            game.culture = "fr_FR.UTF-8";
            output = game.Play("wait 2", playLevel1, "wait 1", "show dialogPlayPoints");
            // Under fr_FR, 18.5 must still read as 18 s and 50 hundredths and be saved back with a
            // dot.
            Assert.Contains("nextTimeMinSec: 00:18.\n  nextTimeHundreds: 50", output);
            prefs = JsonNode.Parse(File.ReadAllText(Path.Combine(game.dataPath, "playerprefs.json")));
            Assert.StartsWith("1;36,29,24,21,18.5|", (string)prefs["strings"]["settings_levelTimes_"]);
        }
    }

    [Fact]
    public void SharingAResultWritesTheScreenshotAndClearsTheLoadingScreen()
    {
        using (var game = new GameRun())
        {
            game.Pref("ints", "HelpDialogWasViewed", 1);
            string output = game.Play("wait 2", playLevel1, "wait 1", "tap dialogPlayPoints OnButtonPlay", "wait 3",
                "swipe 640 200 640 600", "wait 1", "enter \"Level Finish\"", "wait 4",
                "tap dialogFinish OnButtonShareOther", "wait 1", "show loadingImage");
            // The screenshot is expected at share_screenshot.png in this run's data folder; the
            // output must name that path and report that the file exists.
            string screenshot = Path.Combine(game.dataPath, "share_screenshot.png");
            Assert.Matches("Share to Other: \".+\" .* image: " + Regex.Escape(screenshot) + " \\(exists\\)", output);
            // The loading screen must be off again after sharing.
            Assert.Contains("loadingImage inactive", output);
        }
    }
}
