/*
 * Checks the economy rules in two ways. One test plays the game through GameRun and reads the
 * playerprefs.json the run leaves behind. The others build AdManager, Notification,
 * EconomyVariableSettings and IAPManager directly and feed them chosen times. Times are passed in,
 * or written into lastCompleted, relative to DateTime.UtcNow, so cooldowns and day limits are
 * tested without waiting. The store test advances the engine by hand with EngineLoop.Frame and
 * reaches a private field by reflection to arm a test purchase.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;
using Notification = NotificationsManager.Notification;

// The rules the economy jobs rest on: points for a time, records and their lives, ad cooldowns,
// reward cooldowns and daily limits, settings JSON, and paid purchases.
public class EconomyRuleTests
{
    /// <summary>
    /// Builds one run from the menu. It taps the level, presses Play in the given dialog
    /// (dialogPlayRecord for a level with all five points, as LevelChoiceTests shows, otherwise
    /// dialogPlayPoints), swipes and waits the given seconds. It then enters the Level Finish
    /// trigger and goes back to the menu. The measured time comes out a little above seconds: 26
    /// gives about 26.2 and 1 about 1.1.
    /// </summary>
    static string[] PlayLevel(int level, string playDialog, string swipe, int seconds)
    {
        return new[] { "tap UI OnLevelTap " + level + " Normal", "wait 1", "tap " + playDialog + " OnButtonPlay", "wait 3",
            swipe, "wait " + seconds, "enter \"Level Finish\"", "wait 4", "tap dialogFinish OnButtonMenu", "wait 5" };
    }

    [Fact]
    public void FinishTimesEarnPointsThatNeverDropAndARecordAtFivePointsGivesLives()
    {
        using (var game = new GameRun())
        {
            game.Pref("ints", "HelpDialogWasViewed", 1);
            // Level 1 starts with all five points and a 10 s record, so only a time under 10 s can
            // change it; level 2 has nothing saved.
            game.Pref("ints", "level1_points", 5);
            game.Pref("floats", "level1_record", 10f);
            const string sideways = "swipe 600 360 680 360", forward = "swipe 640 200 640 600";
            var commands = new List<string> { "wait 2" };
            commands.AddRange(PlayLevel(2, "dialogPlayPoints", sideways, 26));   // ~26.2 s: 3 points (27 s or less)
            commands.AddRange(PlayLevel(1, "dialogPlayRecord", forward, 1));     // ~1.1 s: a record, +5 lives
            commands.AddRange(PlayLevel(1, "dialogPlayRecord", sideways, 30));   // slower: no record, points kept
            commands.Add("show displayAllLives");
            string output = game.Play(commands.ToArray());
            // 35 fits the 30 lives a fresh start shows in EconomyTests plus the single +5 record;
            // the slower third run must add nothing.
            Assert.Contains("displayAllLives active at 0 0 0\n  label: 35", output);

            JsonNode prefs = JsonNode.Parse(File.ReadAllText(Path.Combine(game.dataPath, "playerprefs.json")));
            // Level 2 keeps the 3 points of its run and level 1 keeps its 5. The record is the
            // fast run, compared to two decimals because it is measured, not set.
            Assert.Equal(3, (int)prefs["ints"]["level2_points"]);
            Assert.Equal(5, (int)prefs["ints"]["level1_points"]);
            Assert.Equal(1.1f, (float)prefs["floats"]["level1_record"], 2);
        }
    }

    [Fact]
    public void AnAdNeedsItsLocationEnabledItsCooldownAndFocusDelayPassedAndCombinedAlternates()
    {
        var ads = new AdManager();
        var settings = new EconomyVariableSettings();
        // Arguments read enabled, cooldown seconds, delay seconds and an optional type.
        // PlayerDeath waits 60 s between ads and 30 s after focus, LevelReset is off, and
        // BackToMenu uses the Combined type.
        settings.adLocations = new Dictionary<AdManager.AdLocationName, AdManager.AdLocation>
        {
            { AdManager.AdLocationName.PlayerDeath, new AdManager.AdLocation(true, 60, 30) },
            { AdManager.AdLocationName.LevelReset, new AdManager.AdLocation(false, 0, 0) },
            { AdManager.AdLocationName.BackToMenu, new AdManager.AdLocation(true, 0, 0, AdManager.InterstitialAdType.Combined) },
        };
        ads.LoadSettings(settings);
        DateTime now = DateTime.UtcNow, longAgo = now.AddHours(-1);

        // The first time is the last showing and the second is when focus was gained. 61 s back
        // clears the 60 s cooldown and 31 s back clears the 30 s delay; swapped, 31 s would fail
        // the cooldown.
        Assert.True(ads.CanShowAd(AdManager.AdLocationName.PlayerDeath, now.AddSeconds(-61), now.AddSeconds(-31)));
        // A showing 10 s back is still inside the 60 s cooldown.
        Assert.False(ads.CanShowAd(AdManager.AdLocationName.PlayerDeath, now.AddSeconds(-10), longAgo));
        // default(DateTime) lies far in the past, so the cooldown is clear, but focus gained 10 s
        // ago is inside the 30 s delay.
        Assert.False(ads.CanShowAd(AdManager.AdLocationName.PlayerDeath, default(DateTime), now.AddSeconds(-10)));
        // A disabled location refuses even with both times long past.
        Assert.False(ads.CanShowAd(AdManager.AdLocationName.LevelReset, default(DateTime), longAgo));

        // The entry is read from the test's own settings object, so the checks below pass only if
        // ads works on this same AdLocation instance.
        AdManager.AdLocation combined = settings.adLocations[AdManager.AdLocationName.BackToMenu];
        ads.ShowAd(AdManager.AdLocationName.BackToMenu);
        // Successive ShowAd calls switch typeToShow between Video and Static, and each stamps
        // lastDateShown with the current time.
        Assert.Equal(AdManager.InterstitialAdType.Video, combined.typeToShow);
        Assert.True(combined.lastDateShown >= now);
        ads.ShowAd(AdManager.AdLocationName.BackToMenu);
        Assert.Equal(AdManager.InterstitialAdType.Static, combined.typeToShow);
    }

    [Fact]
    public void RewardsWaitTheirCooldownAndDailyLimitWhichEndsWithTheDay()
    {
        // As the checks below show, the 1-minute cooldown follows a completion and the 30-minute
        // one follows a dismissal.
        var cooldowns = new List<TimeSpan> { TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(30) };
        var reward = new Notification(NotificationsManager.NotificationName.RewardedAd, cooldowns, 2, 5);
        Assert.True(reward.IsReady());
        reward.Complete();
        Assert.False(reward.IsReady());
        // Moving lastCompleted two minutes back lets the 1-minute cooldown lapse without waiting.
        reward.lastCompleted = DateTime.UtcNow.AddMinutes(-2);
        Assert.True(reward.IsReady());
        reward.Complete();
        reward.lastCompleted = DateTime.UtcNow.AddMinutes(-2);
        Assert.False(reward.IsReady());                      // two today: the daily limit
        reward.lastCompleted = DateTime.UtcNow.AddDays(-1);
        Assert.True(reward.IsReady());                       // a new day

        var dismissed = new Notification(NotificationsManager.NotificationName.RewardedAd, cooldowns, -1, 5);
        dismissed.Dismiss();
        dismissed.lastCompleted = DateTime.UtcNow.AddMinutes(-2);
        Assert.False(dismissed.IsReady());                   // the next, longer cooldown
        dismissed.lastCompleted = DateTime.UtcNow.AddMinutes(-31);
        Assert.True(dismissed.IsReady());
    }

    [Fact]
    public void SettingsJsonLoadsFullyOrNotAtAllAndOnlyNewerSettingsOverwriteKeepingAdTimes()
    {
        // Top-level keys end in an underscore and item fields start with one. levelTimes_ maps a
        // level number to five falling times.
        string json = "{\"date_\":\"2017-01-01 00:00:00\",\"levelTimes_\":{\"2\":[50,40,30,20,10]},"
            + "\"adLocations_\":[{\"_name\":\"PlayerDeath\",\"_enabled\":false,\"_cooldown\":100,\"_delay\":5,\"_type\":1}],"
            + "\"notifications_\":[{\"_name\":\"RewardedAd\",\"_cooldowns\":[\"00:05:00\"],\"_dailyLimit\":3,\"_reward\":7}],\"livesForRecord\":8}";
        EconomyVariableSettings shipped = EconomyVariableSettings.LoadFromJson("t_", json);
        Assert.Equal(new float[] { 50, 40, 30, 20, 10 }, shipped.GetTimesForLevel(2));
        // Level 1 is absent from the JSON yet reads 36, 29, 24, 21, 18, so levels the JSON leaves
        // out keep times it did not supply.
        Assert.Equal(new float[] { 36, 29, 24, 21, 18 }, shipped.GetTimesForLevel(1));
        Assert.Equal(100, shipped.adLocations[AdManager.AdLocationName.PlayerDeath].cooldown);
        Assert.Equal(7, shipped.notifications[NotificationsManager.NotificationName.RewardedAd].reward);
        Assert.Equal(8, shipped.livesForRecord);
        // Each edit breaks one field: an unknown location name, a string for a bool, a missing
        // livesForRecord, or a number in place of the times array. Each must give null rather than
        // a partly filled object.
        Assert.Null(EconomyVariableSettings.LoadFromJson("t_", json.Replace("PlayerDeath", "Nowhere")));
        Assert.Null(EconomyVariableSettings.LoadFromJson("t_", json.Replace("false", "\"no\"")));
        Assert.Null(EconomyVariableSettings.LoadFromJson("t_", json.Replace(",\"livesForRecord\":8", "")));
        Assert.Null(EconomyVariableSettings.LoadFromJson("t_", json.Replace("[50,40,30,20,10]", "50")));

        DateTime shown = new DateTime(2016, 5, 1, 0, 0, 0, DateTimeKind.Utc);
        var saved = new EconomyVariableSettings("t_");
        saved.date = new DateTime(2016, 6, 1);
        saved.adLocations = new Dictionary<AdManager.AdLocationName, AdManager.AdLocation>
        {
            { AdManager.AdLocationName.PlayerDeath, new AdManager.AdLocation(true, 480, 240, AdManager.InterstitialAdType.Static, shown) },
        };
        // saved is dated before shipped, so Overwrite returns true and takes the cooldown 100 and
        // livesForRecord 8. The ad location still keeps its own lastDateShown.
        Assert.True(saved.Overwrite(shipped));
        Assert.Equal(100, saved.adLocations[AdManager.AdLocationName.PlayerDeath].cooldown);
        Assert.Equal(shown, saved.adLocations[AdManager.AdLocationName.PlayerDeath].lastDateShown);
        Assert.Equal(8, saved.livesForRecord);
        // A shipped copy dated before saved is refused: Overwrite returns false and livesForRecord
        // stays 8 instead of taking 1.
        shipped.date = new DateTime(2016, 1, 1);
        shipped.livesForRecord = 1;
        Assert.False(saved.Overwrite(shipped));
        Assert.Equal(8, saved.livesForRecord);
    }

    [Fact]
    public void APackIsGrantedOnlyOnceThePaidPurchaseIsConsumed()
    {
        var store = new IAPManager();
        var granted = new List<IAPManager.ProductType>();
        int failures = 0;
        store.PurchaseSuccessEvent += type => granted.Add(type);
        store.PurchaseFailedEvent += () => failures++;
        // Results arrive on frames, so each check below follows an EngineLoop.Frame call.
        for (int i = 0; i < 3; i++)
            EngineLoop.Frame();

        // No test purchase is armed for LivesPack1, so one frame later it has failed once and
        // granted nothing.
        store.Purchase(IAPManager.ProductType.LivesPack1);
        EngineLoop.Frame();
        Assert.Equal(1, failures);
        Assert.Empty(granted);

        // Reads the private productIds map by reflection to get WildcardsPack2's store id for
        // SetTestPurchase; renaming or retyping that field breaks this line.
        var productIds = (Dictionary<IAPManager.ProductType, string>)typeof(IAPManager)
            .GetField("productIds", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(store);
        GoogleIAB.SetTestPurchase(productIds[IAPManager.ProductType.WildcardsPack2]);
        store.Purchase(IAPManager.ProductType.WildcardsPack2);
        EngineLoop.Frame();
        Assert.Empty(granted);                               // paid, not yet consumed
        EngineLoop.Frame();
        // The grant lands one frame after payment. 12 is also the quantity the shop shows for this
        // pack in EconomyTests.
        Assert.Equal(new[] { IAPManager.ProductType.WildcardsPack2 }, granted);
        Assert.Equal(12, store.GetQuantityForProductId(IAPManager.ProductType.WildcardsPack2));
    }
}
