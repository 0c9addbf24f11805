/*
 * Awake loads every saved value, builds the managers and hooks Game's events; each change that
 * matters ends in DoSave, which writes everything back at once. A level's points come from
 * comparing a finish time with the settings' per-level time thresholds, and LoadNewSettings with
 * ApplyNewSettings can regrade saved records against newer thresholds. A finish is handled a frame
 * late in FinishCo, which updates lives, record and points before firing Game's finish event.
 * Purchases, ads, notifications and shares are passed to their managers, and their results come
 * back as lives, wildcards or flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's economy on "_GAME_": lives, wildcards, each level's points and record, totals and
/// purchases, kept in UserPrefs. It owns the settings, ad, purchase, notification and sharing
/// managers and relays their events. Everything is reached through the static face, which forwards
/// to the one instance.
/// </summary>
public class Economy : MonoBehaviour
{
    /// <summary>
    /// Saved progress of one level: the best points earned so far (0 to 5) and the fastest finish
    /// time, where 0 means never finished.
    /// </summary>
    public class LevelData
    {
        public int currentPoints;
        public float record;

        /// <summary>
        /// A shallow field copy; both fields are value types, so changing the copy leaves the
        /// stored data alone.
        /// </summary>
        public LevelData Copy()
        {
            return (LevelData)MemberwiseClone();
        }
    }

    public class TutorialLevelData
    {
    }

    /// <summary>
    /// delta is the signed change, for example -1 when a life is spent.
    /// </summary>
    public delegate void CountChangedEventHandler(int delta);
    public delegate void ResultEventHandler(bool success);
    public delegate void EconomyEventHandler();

    public static event CountChangedEventHandler LivesChangedEvent;
    public static event CountChangedEventHandler WildcardsChangedEvent;
    public static event ResultEventHandler PurchaseFinishedEvent;
    public static event ResultEventHandler RestorePurchasesFinishedEvent;
    public static event ResultEventHandler SharingFinishedEvent;
    public static event ResultEventHandler FinishedWatchingRewardedAdEvent;
    public static event EconomyEventHandler FinishedWatchingAdEvent;
    public static event EconomyEventHandler ActiveNotificationsChangedEvent;

    /// <summary>
    /// Passed to every EconomyVariableSettings this class creates.
    /// </summary>
    const string settingsPrefix = "settings_";
    /// <summary>
    /// Name of the TextAsset in Resources that LoadNewSettings reads.
    /// </summary>
    const string settingsResource = "economy_settings";
    /// <summary>
    /// Start values used only when no saved value exists yet.
    /// </summary>
    const int startLives = 30;
    const int startWildcards = 3;
    const int wildcardsPerArenaUnlock = 2;
    /// <summary>
    /// Thirty minutes in seconds: the interval between play-time analytics logs.
    /// </summary>
    const float playTimeStep = 30 * 60;

    static Economy instance;

    int m_lives, m_wildcards, m_totalPoints, m_totalBonusPoints, m_livesSpentPerWildcard;
    int m_totalLivesSpent, m_totalLivesPurchased, m_totalLivesRewarded;
    int m_totalWildcardsSpent, m_totalWildcardsPurchased, m_totalWildcardsRewarded;
    bool m_adsDisabled, m_arenasPurchased, m_gameDataUpdated, m_applicationVersionChanged;
    /// <summary>
    /// highestFinishedLevel is cached and changed only by RefreshHighestFinishedLevel;
    /// arenasAwarded counts arenas whose wildcards have already been given.
    /// </summary>
    int highestFinishedLevel, arenasAwarded, recordAttempts, recordsAchieved;
    /// <summary>
    /// nextPlayTimeLog is the next multiple of playTimeStep at which Update logs play time.
    /// </summary>
    float totalPlayTime, nextPlayTimeLog;
    /// <summary>
    /// levelAttempts counts starts of attemptsLevel only, and switching level restarts the count;
    /// lastCheckpoint is 0 until a checkpoint is reached in the current run.
    /// </summary>
    int livesSpentPerPlayTime, livesRewardedPerPlayTime, levelAttempts, attemptsLevel, lastCheckpoint;
    /// <summary>
    /// Set when a wildcard is spent before the level is known, so the next game start logs the use.
    /// </summary>
    bool wildcardUseToLog;
    DateTime firstRunDate, timeAppReceivedFocus;
    /// <summary>
    /// Indexed by level number from 1; slot 0 holds no data.
    /// </summary>
    LevelData[] levels;

    /// <summary>
    /// newSettings holds the shipped settings that LoadNewSettings offers, until ApplyNewSettings
    /// takes them.
    /// </summary>
    EconomyVariableSettings settings, newSettings;
    AdManager adManager;
    IAPManager iapManager;
    NotificationsManager notificationsManager;
    SocialManager socialManager;

    public static bool hasInstance { get { return instance != null; } }
    /// <summary>
    /// These properties read the instance directly, so they need one to exist; hasInstance tells
    /// whether it does.
    /// </summary>
    public static int lives { get { return instance.m_lives; } }
    public static int wildcards { get { return instance.m_wildcards; } }
    public static int totalPoints { get { return instance.m_totalPoints; } }
    public static int totalBonusPoints { get { return instance.m_totalBonusPoints; } }
    public static int livesForRecord { get { return instance.settings.livesForRecord; } }
    public static int livesSpentPerWildcard { get { return instance.m_livesSpentPerWildcard; } }
    public static int totalLivesSpent { get { return instance.m_totalLivesSpent; } }
    public static int totalLivesPurchased { get { return instance.m_totalLivesPurchased; } }
    public static int totalLivesRewarded { get { return instance.m_totalLivesRewarded; } }
    public static int totalWildcardsSpent { get { return instance.m_totalWildcardsSpent; } }
    public static int totalWildcardsPurchased { get { return instance.m_totalWildcardsPurchased; } }
    public static int totalWildcardsRewarded { get { return instance.m_totalWildcardsRewarded; } }
    public static bool adsDisabled { get { return instance.m_adsDisabled; } }
    public static bool arenasPurchased { get { return instance.m_arenasPurchased; } }
    public static bool gameDataUpdated { get { return instance.m_gameDataUpdated; } }
    public static bool applicationVersionChanged { get { return instance.m_applicationVersionChanged; } }
    public static bool isFacebookAvailable { get { return instance.socialManager.canUseFB; } }
    public static bool isTwitterAvailable { get { return instance.socialManager.canUseTwitter; } }
    public static bool isRewardedAdAvailable { get { return instance.adManager.CanShowRewardedAd(); } }

    void Awake()
    {
        // Set first because RefreshHighestFinishedLevel, which Load calls, is static and reads the
        // instance.
        instance = this;
        // Focus time starts at launch; CanShowAd passes it to the ad manager.
        timeAppReceivedFocus = DateTime.UtcNow;
        CustomAnalytics.Init();
        // Load runs before the managers exist; LoadManagersSettings then hands them the loaded
        // settings.
        Load();

        adManager = new AdManager();
        adManager.FinishedWatchingAdEvent += OnFinishedWatchingAd;
        adManager.RewardedVideoFinishedEvent += OnRewardedVideoFinished;
        iapManager = new IAPManager();
        iapManager.PurchaseSuccessEvent += OnPurchaseSuccess;
        iapManager.PurchaseFailedEvent += OnPurchaseFailed;
        iapManager.RestorePurchaseFinishedEvent += OnRestorePurchaseFinished;
        notificationsManager = new NotificationsManager();
        socialManager = new SocialManager();
        socialManager.ShareResultEvent += OnShareResult;
        LoadManagersSettings();

        // Game's events are static, so these subscriptions are removed in OnDestroy, or they would
        // keep this object referenced.
        Game.GameStartEvent += OnGameStart;
        Game.WillDieEvent += OnWillDie;
        Game.GameWillFinishEvent += OnGameWillFinish;
        Game.CheckpointActivatedEvent += OnCheckpointActivated;
    }

    void OnDestroy()
    {
        Game.GameStartEvent -= OnGameStart;
        Game.WillDieEvent -= OnWillDie;
        Game.GameWillFinishEvent -= OnGameWillFinish;
        Game.CheckpointActivatedEvent -= OnCheckpointActivated;
        // Clears the static only if it still points here, so a newer instance isn't cleared.
        if (instance == this)
            instance = null;
    }

    void Update()
    {
        // Unscaled time keeps counting while the game is paused through timeScale.
        totalPlayTime += Time.unscaledDeltaTime;
        // With a 1800 s step, passing 3600 s logs once and moves the next log to 5400 s; the
        // per-period life counters then restart.
        if (totalPlayTime >= nextPlayTimeLog)
        {
            nextPlayTimeLog += playTimeStep;
            CustomAnalytics.LogPlayTimeTrigger(PlayTimeFormatted(), livesRewardedPerPlayTime, livesSpentPerPlayTime, m_totalLivesRewarded, m_totalLivesSpent,
                m_totalLivesPurchased, m_totalWildcardsPurchased, m_adsDisabled, m_arenasPurchased, m_totalPoints, (DateTime.UtcNow - firstRunDate).Days);
            livesRewardedPerPlayTime = 0;
            livesSpentPerPlayTime = 0;
        }
    }

    void OnApplicationFocus(bool focus)
    {
        // Marks when the app came to the foreground, the time the ad checks compare against.
        if (focus)
            timeAppReceivedFocus = DateTime.UtcNow;
    }

    void OnApplicationPause(bool paused)
    {
        // Saves on going to the background, since a mobile process can be ended there without a
        // quit call.
        if (paused)
            DoSave();
        else
            timeAppReceivedFocus = DateTime.UtcNow;
    }

    void OnApplicationQuit()
    {
        DoSave();
    }

    #region load and save

    void Load()
    {
        // Read before the settings, which ignore saved prices after a version change
        m_applicationVersionChanged = UserPrefs.getString("applicationVersion", string.Empty) != Application.version;
        settings = new EconomyVariableSettings(settingsPrefix);
        settings.LoadFromPlayerPrefs();

        // Each saved value falls back to its start default on a first run.
        m_lives = UserPrefs.getInt("lives", startLives);
        m_wildcards = UserPrefs.getInt("wildcards", startWildcards);
        m_adsDisabled = UserPrefs.getBool("adsDisabled", false);
        m_arenasPurchased = UserPrefs.getBool("arenasPurchased", false);
        m_livesSpentPerWildcard = UserPrefs.getInt("livesSpentPerWildcard", 0);
        m_totalLivesSpent = UserPrefs.getInt("totalLivesSpent", 0);
        m_totalLivesPurchased = UserPrefs.getInt("totalLivesPurchased", 0);
        m_totalLivesRewarded = UserPrefs.getInt("totalLivesRewarded", 0);
        m_totalWildcardsSpent = UserPrefs.getInt("totalWildcardsSpent", 0);
        m_totalWildcardsPurchased = UserPrefs.getInt("totalWildcardsPurchased", 0);
        m_totalWildcardsRewarded = UserPrefs.getInt("totalWildcardsRewarded", 0);
        arenasAwarded = UserPrefs.getInt("arenasAwarded", 0);
        recordAttempts = UserPrefs.getInt("recordAttempts", 0);
        recordsAchieved = UserPrefs.getInt("recordsAchieved", 0);
        totalPlayTime = UserPrefs.getFloat("totalPlayTime", 0f);
        // For 4000 s played, floor(4000/1800)+1 = 3, so the next log is at 5400 s.
        nextPlayTimeLog = (Mathf.Floor(totalPlayTime / playTimeStep) + 1) * playTimeStep;
        // When absent, the first run date is now, and the next DoSave stores it.
        firstRunDate = UserPrefs.getDate("firstRunDate", DateTime.UtcNow);

        // Length levelsCount+1 so that levels[n] is level n.
        levels = new LevelData[Globals.levelsCount + 1];
        for (int i = 1; i <= Globals.levelsCount; i++)
        {
            levels[i] = new LevelData();
            levels[i].currentPoints = UserPrefs.getInt("level" + i + "_points", 0);
            levels[i].record = UserPrefs.getFloat("level" + i + "_record", 0f);
        }
        // Totals and the highest finished level are derived from the level data rather than saved.
        RefreshTotalPoints();
        RefreshHighestFinishedLevel();
    }

    /// <summary>
    /// The settings shipped in Resources are the settings on a first run. Later they are offered
    /// (gameDataUpdated, with the points they would add) only when they are newer than the saved
    /// ones on a new application version; ApplyNewSettings takes them.
    /// </summary>
    public static void LoadNewSettings()
    {
        Economy e = instance;
        // json.text is read directly, so the economy_settings asset has to exist in Resources.
        TextAsset json = Resources.Load(settingsResource) as TextAsset;
        EconomyVariableSettings shipped = EconomyVariableSettings.LoadFromJson(settingsPrefix, json.text);
        // A default date means no settings were ever saved: a first run takes the shipped ones
        // outright.
        if (e.settings.date == default(DateTime))
        {
            e.settings.Overwrite(shipped);
            e.LoadManagersSettings();
        }
        else if (e.m_applicationVersionChanged && shipped != null && shipped.date > e.settings.date)
        {
            // Held, not applied, until ApplyNewSettings is called.
            e.newSettings = shipped;
            e.m_gameDataUpdated = true;
            // The bonus is what the new times would add: a level at 3 points whose record earns 4
            // under them adds 1; GetPointsForRecord never goes below the current points, so no
            // level adds less than 0.
            e.m_totalBonusPoints = 0;
            for (int i = 1; i <= Globals.levelsCount; i++)
                e.m_totalBonusPoints += e.GetPointsForRecord(i, shipped) - e.levels[i].currentPoints;
        }
        // The version is stored only when no update is pending, so an unapplied update is found
        // again on the next launch, where the version still differs.
        if (!e.m_gameDataUpdated)
            UserPrefs.setString("applicationVersion", Application.version);
        e.DoSave();
    }

    public static void ApplyNewSettings()
    {
        Economy e = instance;
        // Does nothing unless LoadNewSettings found an update.
        if (!e.m_gameDataUpdated)
            return;
        e.settings.Overwrite(e.newSettings);
        e.newSettings = null;
        e.m_gameDataUpdated = false;
        e.LoadManagersSettings();
        // Regrades every level's points from its record under the new times, then totals them.
        for (int i = 1; i <= Globals.levelsCount; i++)
            e.levels[i].currentPoints = e.GetPointsForRecord(i, e.settings);
        e.RefreshTotalPoints();
        // Only now is the version stored, which ends the pending update.
        UserPrefs.setString("applicationVersion", Application.version);
        e.DoSave();
    }

    public static void Save()
    {
        instance.DoSave();
    }

    /// <summary>
    /// Writes every persistent value and the settings, then flushes UserPrefs once.
    /// </summary>
    void DoSave()
    {
        UserPrefs.setInt("lives", m_lives);
        UserPrefs.setInt("wildcards", m_wildcards);
        UserPrefs.setBool("adsDisabled", m_adsDisabled);
        UserPrefs.setBool("arenasPurchased", m_arenasPurchased);
        UserPrefs.setInt("livesSpentPerWildcard", m_livesSpentPerWildcard);
        UserPrefs.setInt("totalLivesSpent", m_totalLivesSpent);
        UserPrefs.setInt("totalLivesPurchased", m_totalLivesPurchased);
        UserPrefs.setInt("totalLivesRewarded", m_totalLivesRewarded);
        UserPrefs.setInt("totalWildcardsSpent", m_totalWildcardsSpent);
        UserPrefs.setInt("totalWildcardsPurchased", m_totalWildcardsPurchased);
        UserPrefs.setInt("totalWildcardsRewarded", m_totalWildcardsRewarded);
        UserPrefs.setInt("arenasAwarded", arenasAwarded);
        UserPrefs.setInt("recordAttempts", recordAttempts);
        UserPrefs.setInt("recordsAchieved", recordsAchieved);
        UserPrefs.setFloat("totalPlayTime", totalPlayTime);
        UserPrefs.setDate("firstRunDate", firstRunDate);
        for (int i = 1; i <= Globals.levelsCount; i++)
        {
            UserPrefs.setInt("level" + i + "_points", levels[i].currentPoints);
            UserPrefs.setFloat("level" + i + "_record", levels[i].record);
        }
        settings.SaveToPlayerPrefs();
        UserPrefs.Save();
    }

    /// <summary>
    /// The ad and notification managers read their tuning from the settings; called again whenever
    /// the settings are replaced.
    /// </summary>
    void LoadManagersSettings()
    {
        adManager.LoadSettings(settings);
        notificationsManager.LoadSettings(settings);
    }

    #endregion

    #region levels and points

    /// <summary>
    /// levelNumber must be from 1 to Globals.levelsCount; slot 0 holds no data.
    /// </summary>
    public static LevelData GetLevelData(int levelNumber)
    {
        return instance.levels[levelNumber];
    }

    public static float[] GetPointTimesForLevel(int levelNumber)
    {
        return instance.settings.GetTimesForLevel(levelNumber);
    }

    public static int GetNumberOfPointsForTime(int levelNumber, float time)
    {
        return GetPointsForTime(GetPointTimesForLevel(levelNumber), time);
    }

    /// <summary>
    /// times[n - 1] is the slowest time that still earns n points.
    /// </summary>
    static int GetPointsForTime(float[] times, float time)
    {
        // Points are the highest i+1 whose threshold the time meets, over the first five
        // thresholds only: times {70,60,50,40,30} and a 45 s finish meet the first three, giving
        // 3; meeting none gives 0.
        int points = 0;
        for (int i = 0; i < times.Length && i < 5; i++)
            if (time <= times[i])
                points = i + 1;
        return points;
    }

    /// <summary>
    /// The points the level's record earns with these settings' times; points are never taken away.
    /// </summary>
    int GetPointsForRecord(int levelNumber, EconomyVariableSettings timesSettings)
    {
        LevelData data = levels[levelNumber];
        // An unfinished level keeps its points, as there is no time to grade.
        if (data.record == 0)
            return data.currentPoints;
        // At 2 points now, a record earning 4 under these times gives 4; a record earning 1 keeps
        // 2.
        return Mathf.Max(data.currentPoints, GetPointsForTime(timesSettings.GetTimesForLevel(levelNumber), data.record));
    }

    void RefreshTotalPoints()
    {
        m_totalPoints = 0;
        for (int i = 1; i <= Globals.levelsCount; i++)
            m_totalPoints += levels[i].currentPoints;
    }

    /// <summary>
    /// The highest level with a finish; with refresh false it is the one known at the last refresh
    /// (start-up or level exit).
    /// </summary>
    public static int GetHighestFinishedLevel(bool refresh)
    {
        if (refresh)
            RefreshHighestFinishedLevel();
        return instance.highestFinishedLevel;
    }

    public static void RefreshHighestFinishedLevel()
    {
        Economy e = instance;
        // The last level with a record wins, so gaps below it don't matter: records on levels 1
        // and 4 give 4.
        e.highestFinishedLevel = 0;
        for (int i = 1; i <= Globals.levelsCount; i++)
            if (e.levels[i].record > 0)
                e.highestFinishedLevel = i;
        // Mirrored into Globals.highestFinishedLevel.
        Globals.highestFinishedLevel = e.highestFinishedLevel;
    }

    public static float GetTotalPlayTime()
    {
        return instance.totalPlayTime;
    }

    string PlayTimeFormatted()
    {
        // Whole 30-minute periods shown as minutes, zero-padded to four digits: 4000 s is 2
        // periods, giving "0060 min".
        return (Mathf.FloorToInt(totalPlayTime / playTimeStep) * 30).ToString("D4") + " min";
    }

    /// <summary>
    /// Wildcards owed for arenas (from the second on) unlocked by points and not yet awarded.
    /// </summary>
    public static int GetWildcardsForArenaUnlock()
    {
        // If the total points reach the thresholds of arenas 2 and 3 and none were awarded yet,
        // (2-0)*2 = 4 wildcards; after AddWildcardsForArenaUnlock it is 0.
        return (instance.GetArenasUnlockedByPoints() - instance.arenasAwarded) * wildcardsPerArenaUnlock;
    }

    public static void AddWildcardsForArenaUnlock()
    {
        Economy e = instance;
        int count = GetWildcardsForArenaUnlock();
        // Records the awarded arenas before adding, so the same wildcards aren't granted twice.
        e.arenasAwarded = e.GetArenasUnlockedByPoints();
        e.m_totalWildcardsRewarded += count;
        e.AddWildcards(count);
        e.DoSave();
    }

    int GetArenasUnlockedByPoints()
    {
        int count = 0;
        // Arena 1 is not counted.
        for (int i = 2; i <= Globals.arenaCount; i++)
            if (EconomySettings.GetUnlockPointsForArena(i) <= m_totalPoints)
                count++;
        return count;
    }

    #endregion

    #region lives and wildcards

    void AddLives(int count)
    {
        // No floor or cap here; callers pass the signed change, which is also what listeners
        // receive.
        m_lives += count;
        if (LivesChangedEvent != null)
            LivesChangedEvent(count);
    }

    void AddWildcards(int count)
    {
        m_wildcards += count;
        if (WildcardsChangedEvent != null)
            WildcardsChangedEvent(count);
    }

    public static void ConsumeWildcard()
    {
        Economy e = instance;
        e.m_totalWildcardsSpent++;
        e.AddWildcards(-1);
        // From the menu the level is known only once it starts
        e.wildcardUseToLog = true;
        // Inside a level the use is logged now; from the menu OnGameStart logs it with the level
        // number.
        if (Game.currentLevelNumber > 0)
            e.LogWildcardUse(Game.currentLevelNumber);
        e.DoSave();
    }

    void LogWildcardUse(int levelNumber)
    {
        CustomAnalytics.LogWildcardUse(levelNumber);
        // Restarts the lives-per-wildcard counter, so it counts lives spent between wildcard uses.
        m_livesSpentPerWildcard = 0;
        wildcardUseToLog = false;
    }

    /// <summary>
    /// Only Normal mode spends lives; a wildcard game (NormalWildcard) is free.
    /// </summary>
    void OnWillDie()
    {
        // Nothing is taken at zero lives, so dying never drives lives below zero.
        if (Game.currentGameMode != GameMode.Normal || m_lives == 0)
            return;
        m_totalLivesSpent++;
        m_livesSpentPerWildcard++;
        livesSpentPerPlayTime++;
        // The counter that OnCheckpointActivated reports and resets.
        Globals.livesSpentPerCheckpoint++;
        AddLives(-1);
    }

    #endregion

    #region game

    void OnGameStart()
    {
        int level = Game.currentLevelNumber;
        // Other game modes skip attempt tracking entirely.
        if (Game.currentGameMode != GameMode.Normal && Game.currentGameMode != GameMode.NormalWildcard)
            return;
        // Attempts count consecutive starts of the same level; a different level restarts the
        // count at 0.
        if (level != attemptsLevel)
        {
            attemptsLevel = level;
            levelAttempts = 0;
        }
        if (wildcardUseToLog)
            LogWildcardUse(level);
        // Logged while the level has no record and the attempt count is 0, which a level switch
        // also brings about.
        if (levelAttempts == 0 && levels[level].record == 0)
            CustomAnalytics.LogFirstLevelPlay(level);
        levelAttempts++;
        lastCheckpoint = 0;
        Globals.livesSpentPerCheckpoint = 0;
        // At 5 points every start counts as a record attempt; recordAttempts is a lifetime count.
        if (levels[level].currentPoints == 5)
            CustomAnalytics.LogRecordAttemptStarted(level, m_lives, ++recordAttempts);
    }

    void OnCheckpointActivated(int checkPointNumber)
    {
        // Entering the same checkpoint again, right after it was reached, isn't logged twice.
        if (Game.currentGameMode != GameMode.Normal || checkPointNumber == lastCheckpoint)
            return;
        CustomAnalytics.LogLivesSpentBetweenCheckpoints(Game.currentLevelNumber, lastCheckpoint, checkPointNumber, Globals.livesSpentPerCheckpoint);
        lastCheckpoint = checkPointNumber;
        Globals.livesSpentPerCheckpoint = 0;
    }

    void OnGameWillFinish()
    {
        StartCoroutine(FinishCo());
    }

    /// <summary>
    /// Runs a frame after the finish, once every finish handler (the UI stops syncing its displays
    /// for the finish dialog's animations) has run.
    /// </summary>
    IEnumerator FinishCo()
    {
        yield return null;

        if (Game.currentGameMode == GameMode.Normal || Game.currentGameMode == GameMode.NormalWildcard)
        {
            int level = Game.currentLevelNumber;
            float time = Game.levelTime;
            LevelData data = levels[level];
            // Points are graded before the record changes.
            int points = GetNumberOfPointsForTime(level, time);
            CustomAnalytics.LogFinishTime(level, time);
            if (Game.currentGameMode == GameMode.Normal)
                CustomAnalytics.LogLivesSpentCheckpointToExit(level, lastCheckpoint, Globals.livesSpentPerCheckpoint);

            // The record reward is only for a level already at 5 points that beats its stored
            // record, and is checked before that record is overwritten.
            if (data.currentPoints == 5 && time < data.record)
            {
                m_totalLivesRewarded += settings.livesForRecord;
                livesRewardedPerPlayTime += settings.livesForRecord;
                AddLives(settings.livesForRecord);
                CustomAnalytics.LogRecordAttemptAchieved(level, levelAttempts, ++recordsAchieved);
                levelAttempts = 0;
            }
            // A first finish (record 0) or a faster one becomes the record.
            if (data.record == 0 || time < data.record)
                data.record = time;
            // Points only go up; a slower run keeps the earlier points, and the attempt count
            // restarts only when points rise.
            if (points > data.currentPoints)
            {
                data.currentPoints = points;
                RefreshTotalPoints();
                CustomAnalytics.LogPointsEarnedByAttempts(level, points, levelAttempts);
                levelAttempts = 0;
            }
        }

        // Fired in every game mode, after any economy update, so finish listeners read the new
        // values.
        Game.FireGameFinishEvent();
    }

    #endregion

    #region purchases

    public static bool CanPurchase(IAPManager.ProductType productType)
    {
        // One-time products already owned are refused before the store is asked.
        if (productType == IAPManager.ProductType.Unlock && instance.m_arenasPurchased)
            return false;
        if (productType == IAPManager.ProductType.RemoveAds && instance.m_adsDisabled)
            return false;
        return instance.iapManager.CanPurchase(productType);
    }

    public static int GetQuantityForProduct(IAPManager.ProductType productType)
    {
        return instance.iapManager.GetQuantityForProductId(productType);
    }

    /// <summary>
    /// The store's price when it has one (kept in the settings), else the last known or default one.
    /// </summary>
    public static string GetFormattedPriceForProduct(IAPManager.ProductType productType)
    {
        string price = instance.iapManager.GetFormattedPrice(productType);
        // An empty store price falls back to the price kept in settings; a real one replaces it
        // there, and the next DoSave keeps it.
        if (price == string.Empty)
            return instance.settings.productPrices[productType];
        instance.settings.productPrices[productType] = price;
        return price;
    }

    public static void PurchaseProduct(IAPManager.ProductType productType)
    {
        // A refused purchase reports failure through the same event as a store failure.
        if (CanPurchase(productType))
            instance.iapManager.Purchase(productType);
        else
            instance.OnPurchaseFailed();
    }

    public static void RestorePurchases()
    {
        instance.iapManager.RestorePurchases();
    }

    /// <summary>
    /// Grants a product only once the store reports it paid (or restores it).
    /// </summary>
    void OnPurchaseSuccess(IAPManager.ProductType productType)
    {
        // Packs add the quantity the store manager gives for the product; the one-time products
        // grant fixed bonus lives instead.
        int quantity = iapManager.GetQuantityForProductId(productType);
        switch (productType)
        {
            case IAPManager.ProductType.LivesPack1:
            case IAPManager.ProductType.LivesPack2:
            case IAPManager.ProductType.LivesPack3:
                m_totalLivesPurchased += quantity;
                AddLives(quantity);
                break;
            case IAPManager.ProductType.WildcardsPack1:
            case IAPManager.ProductType.WildcardsPack2:
            case IAPManager.ProductType.WildcardsPack3:
                m_totalWildcardsPurchased += quantity;
                AddWildcards(quantity);
                break;
            case IAPManager.ProductType.Unlock:
                m_arenasPurchased = true;
                AddLives(EconomySettings.livesBonusForUnlockPurchase);
                break;
            case IAPManager.ProductType.RemoveAds:
                m_adsDisabled = true;
                AddLives(EconomySettings.livesBonusForRemoveAdPurchase);
                break;
        }
        // Any product the store manager marks as removing ads also turns ads off, not only
        // RemoveAds.
        if (IAPManager.DoesPurchaseRemoveAds(productType))
            m_adsDisabled = true;
        CustomAnalytics.LogIAPByPlayTime(productType, PlayTimeFormatted());
        // Saved before listeners hear of the purchase.
        DoSave();

        if (PurchaseFinishedEvent != null)
            PurchaseFinishedEvent(true);
    }

    void OnPurchaseFailed()
    {
        if (PurchaseFinishedEvent != null)
            PurchaseFinishedEvent(false);
    }

    void OnRestorePurchaseFinished(bool success)
    {
        if (RestorePurchasesFinishedEvent != null)
            RestorePurchasesFinishedEvent(success);
    }

    #endregion

    #region ads

    public static bool CanShowAd(AdManager.AdLocationName location)
    {
        Economy e = instance;
        // Ads never show once removed; otherwise the ad manager decides from the location's last
        // shown date and the focus time.
        return !e.m_adsDisabled && e.adManager.CanShowAd(location, e.settings.adLocations[location].lastDateShown, e.timeAppReceivedFocus);
    }

    public static void ShowAd(AdManager.AdLocationName location)
    {
        instance.adManager.ShowAd(location);
        // Saves the settings, which hold each location's last shown date.
        instance.DoSave();
    }

    public static void ShowRewardedAd()
    {
        instance.adManager.ShowRewardedAd();
    }

    void OnFinishedWatchingAd()
    {
        if (FinishedWatchingAdEvent != null)
            FinishedWatchingAdEvent();
    }

    void OnRewardedVideoFinished(bool success)
    {
        if (FinishedWatchingRewardedAdEvent != null)
            FinishedWatchingRewardedAdEvent(success);
    }

    #endregion

    #region notifications

    public static void RefreshActiveNotifications()
    {
        // Run first and on every call, so its result can raise the event even when the refresh
        // changes nothing.
        bool cheated = instance.notificationsManager.CheckForCheating();
        if (instance.notificationsManager.RefreshActiveNotifications() || cheated)
            if (ActiveNotificationsChangedEvent != null)
                ActiveNotificationsChangedEvent();
    }

    public static int GetActiveNotificationsCount()
    {
        return instance.notificationsManager.GetActiveNotificationsCount();
    }

    public static List<NotificationsManager.NotificationName> GetActiveNotifications()
    {
        return instance.notificationsManager.activeNotifications;
    }

    public static bool IsNotificationReadyAndAvailable(NotificationsManager.NotificationName name)
    {
        return instance.notificationsManager.IsReadyAndAvailable(name);
    }

    public static int GetNotificationRemainingSeconds(NotificationsManager.NotificationName name)
    {
        return instance.notificationsManager.GetRemainingSeconds(name);
    }

    public static int GetNotificationReward(NotificationsManager.NotificationName name)
    {
        return instance.notificationsManager.GetReward(name);
    }

    public static void CompleteNotification(NotificationsManager.NotificationName name)
    {
        Economy e = instance;
        // The reward is read, the notification completed, and the same amount is added to lives
        // and both reward counters.
        int reward = e.notificationsManager.GetReward(name);
        e.notificationsManager.Complete(name);
        e.m_totalLivesRewarded += reward;
        e.livesRewardedPerPlayTime += reward;
        e.AddLives(reward);
        e.DoSave();
    }

    public static void DismissNotification(NotificationsManager.NotificationName name)
    {
        instance.notificationsManager.Dismiss(name);
        instance.DoSave();
    }

    public static void ResetOSNotificationBadgeIcon()
    {
        NotificationsManager.ResetAppBadgeIcon();
    }

    public static void ScheduleOSNotificationForDailyReward()
    {
        int seconds = GetNotificationRemainingSeconds(NotificationsManager.NotificationName.DailyReward);
        // Schedules the OS reminder for when the daily reward's remaining time runs out, counted
        // in UTC.
        NotificationsManager.ScheduleDailyRewardLocalNotification(DateTime.UtcNow.AddSeconds(seconds));
    }

    #endregion

    #region sharing

    /// <summary>
    /// A share of a result without an image path posts the screenshot ShareScreenshot wrote last.
    /// </summary>
    public static void Share(SocialManager.SharePlatform platform, bool rewarded = true, string imagePath = "")
    {
        // A rewarded share keeps whatever path it was given, even an empty one.
        if (!rewarded && imagePath == string.Empty)
            imagePath = ShareScreenshot.screenshotImagePath;
        instance.socialManager.Share(platform, rewarded, imagePath);
    }

    void OnShareResult(SocialManager.SharePlatform platform, bool success)
    {
        // The platform is dropped; listeners only learn whether the share succeeded.
        if (SharingFinishedEvent != null)
            SharingFinishedEvent(success);
    }

    #endregion
}
