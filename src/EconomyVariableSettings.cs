/*
 * Holds one dated snapshot of tunable economy values (per-level time lists, ad placement rules,
 * notification rules, product price strings and a lives count) and moves it between a decoded JSON
 * object, a set of UserPrefs keys and another instance. LoadJson and LoadFromJson check the JSON
 * section by section and stop at the first missing or malformed one. LoadFromPlayerPrefs and
 * SaveToPlayerPrefs read and write one or more keys per section, each starting with the instance's
 * prefix, and fall back to defaults from EconomySettings, AdManager, NotificationsManager and
 * IAPManager where nothing is stored. Overwrite merges a strictly newer instance into this one
 * while keeping locally tracked ad display dates. GetTimesForLevel returns null until levelTimes
 * has been filled by a loader or by Overwrite.
 */
using System.Collections.Generic;
using System.Text;
using System;
using System.Globalization;
using Prime31;
using UnityEngine;

public class EconomyVariableSettings
{
    /// <summary>
    /// Separates a level number from its comma-separated times inside one entry of the custom
    /// level-times string, e.g. "3;30,45".
    /// </summary>
    const char valueSeperator = ';';
    /// <summary>
    /// Separates level entries in the custom level-times string, and is also the list separator
    /// handed to the Utils time-span list helpers.
    /// </summary>
    const char arraySeperator = '|';
    
    /// <summary>
    /// Version stamp of the whole snapshot: Overwrite only accepts an instance whose date is
    /// strictly later, and LoadJson fails without one.
    /// </summary>
    public DateTime date;
    /// <summary>
    /// Keyed by 1-based level number; each list holds that level's times and defaults to
    /// EconomySettings.timesForLevel for the same number.
    /// </summary>
    public Dictionary<int, List<float>> levelTimes;
    public Dictionary<AdManager.AdLocationName, AdManager.AdLocation> adLocations;
    public Dictionary<NotificationsManager.NotificationName, NotificationsManager.Notification> notifications;
    /// <summary>
    /// Formatted price strings kept as text; LoadJson never reads them, so they only come from
    /// UserPrefs, IAPManager defaults or Overwrite.
    /// </summary>
    public Dictionary<IAPManager.ProductType, string> productPrices;
    public int livesForRecord;

    // We save this setting in PlayerPrefs
    string prefix = string.Empty;
    /// <summary>
    /// These fragments double as UserPrefs key parts and JSON keys. The section keys and ad
    /// location suffixes are looked up in JSON as they stand. For UserPrefs they are combined as
    /// prefix + section + enum name + suffix, e.g. prefix + "adLocations_" + "PlayerDeath" +
    /// "_cooldown".
    /// </summary>
    string datePPKey                            = "date_";
    string levelTimesPPKey                      = "levelTimes_";
    string adLocationsPPKey                     = "adLocations_";
    string adLocationsNamePPKey                  = "_name";
    string adLocationEnabledPPKey              = "_enabled";
    string adLocationCooldownPPKey             = "_cooldown";
    string adLocationDelayPPKey             = "_delay";
    string adLocationTypePPKey             = "_type";
    string adLocationLastDateShownPPKey        = "_lastDate";
    string notificationsPPKey                   = "notifications_";
    /// <summary>
    /// The notification fragments are only keys inside each notification's JSON object. UserPrefs
    /// stores a whole notification under prefix + notificationsPPKey + name, as the string from
    /// Notification.Encode.
    /// </summary>
    string notificationsNameJSONKey           = "_name";
    string notificationsCooldownsJSONKey         = "_cooldowns";
    string notificationsDailyLimitJSONKey          = "_dailyLimit";
    string notificationsRewardJSONKey = "_reward";
    string productPriceKeyPrefix                = "productPrices_";
    /// <summary>
    /// Same text as livesForRecordJSONKey: one names the UserPrefs key (after the prefix), the
    /// other the JSON key.
    /// </summary>
    string livesForRecordPPKey                  = "livesForRecord";
    string livesForRecordJSONKey = "livesForRecord";


    public EconomyVariableSettings()
    {
    }
    /// <summary>
    /// Every UserPrefs key this instance reads, writes or deletes starts with keyPrefix, so
    /// instances with different prefixes keep separate stored copies.
    /// </summary>
    public EconomyVariableSettings(string keyPrefix)
    {
        this.prefix = keyPrefix;
    }

    /// <summary>
    /// Clears the date and all four dictionaries; livesForRecord keeps its value.
    /// </summary>
    public void Reset()
    {
        date = new DateTime();
        levelTimes = null;
        adLocations = null;
        productPrices = null;
        notifications = null;
    }

    /// <summary>
    /// Serialises the instance with Json.encode and logs the result on every call.
    /// </summary>
    public string ToJson()
    {
        var result = Json.encode(this);
        Debug.Log("ToJson:\n" + result);
        return result;
    }
    /// <summary>
    /// Fills fields from a decoded JSON object in the fixed order date, levelTimes, adLocations,
    /// notifications, livesForRecord, returning false at the first missing or malformed section.
    /// Sections parsed before a failure stay set, and adLocations, notifications and productPrices
    /// are not cleared first, so a false result can leave old and new values mixed. A non-numeric
    /// level key or time throws rather than returning false.
    /// </summary>
    public bool LoadJson(string encodedJson, bool log = false)
    {
        date = new DateTime();
        levelTimes = null;

        var data = Json.decode(encodedJson);
        if (data == null)
        {
            if (log)
                Debug.Log("Failed decoding json!");
            return false;
        }

        var jsonData = data as Dictionary<string, object>;
        if (jsonData == null)
        {
            if (log)
                Debug.Log("json response is null!");
            return false;
        }

        // The date is required: a missing key or text DateTime.TryParse cannot read with the
        // current culture aborts the whole load.
        if (jsonData.ContainsKey (datePPKey))
        {
            if (!DateTime.TryParse((string)jsonData[datePPKey], out date))
            {
                if (log)
                    Debug.Log("Could not parse date");
                return false;
            }
        }
        else
        {
            if (log)
                Debug.Log("Could not parse date");
            return false;
        }

        if (log)
            Debug.Log("Decoding " + levelTimesPPKey);
        if (!jsonData.ContainsKey(levelTimesPPKey))
        {
            if (log)
                Debug.Log("Could not load "+ levelTimesPPKey);
            return false;
        }
        var sectionValue = jsonData[levelTimesPPKey];
        var jsonLevelTimes = sectionValue as Dictionary<string, object>;
        if (jsonLevelTimes == null)
        {
            if (log)
                Debug.Log("Could not load " + levelTimesPPKey);
            return false;
        }
        // Seeds every level 1..Globals.levelsCount with its defaults first, so the JSON only needs
        // to list levels that differ. For example, {"2": [20, 35]} leaves level 1 at its defaults
        // and sets level 2 to [20, 35]. A key outside that range is added as an extra level.
        levelTimes = new Dictionary<int, List<float>>();
        for (int i=1; i<=Globals.levelsCount; i++)
        {
            levelTimes[i] = new List<float>();
            foreach (var value in EconomySettings.timesForLevel[i])
            {
                levelTimes[i].Add(value);
            }
        }
        // Keys arrive as strings and are read with int.Parse; a value that is not a list aborts
        // the load, and each entry replaces the whole default list for that level.
        foreach (var pair in jsonLevelTimes)
        {
            int key = int.Parse(pair.Key);
            var objList = pair.Value as List<object>;
            if (objList == null)
            {
                if (log)
                    Debug.Log("no level times for " + key);
                return false;
            }
            var list = new List<float>();
            foreach (object obj in objList)
            {
                list.Add(float.Parse(obj.ToString()));
            }
            levelTimes[key] = list;
        }

        if (log)
            Debug.Log("Decoding " + adLocationsPPKey);
        if (!jsonData.ContainsKey(adLocationsPPKey))
        {
            if (log)
                Debug.Log("Could not load " + adLocationsPPKey);
            return false;
        }
        sectionValue = jsonData[adLocationsPPKey];
        // The field itself is the out argument, so a failed parse leaves adLocations null.
        if (!TryParseAdLocations(sectionValue, out adLocations, log))
        {
            if (log)
                Debug.Log("Could not parse " + adLocationsPPKey);
            return false;
        }

        if (log)
            Debug.Log("Decoding " + notificationsPPKey);
        if (!jsonData.ContainsKey(notificationsPPKey))
        {
            if (log)
                Debug.Log("Could not load " + notificationsPPKey);
            return false;
        }
        sectionValue = jsonData[notificationsPPKey];
        // As with adLocations, the out argument is the field itself, so a failed parse sets
        // notifications to null.
        if (!TryParseNotifications(sectionValue, out notifications, log))
        {
            if (log)
                Debug.Log("Could not parse " + notificationsPPKey);
            return false;
        }

        if (log)
            Debug.Log("Decoding " + livesForRecordJSONKey);
        if (!jsonData.ContainsKey(livesForRecordJSONKey))
        {
            if (log)
                Debug.Log("Could not load " + livesForRecordJSONKey);
            return false;
        }
        sectionValue = jsonData[livesForRecordJSONKey];
        // The value is parsed from its text, so text "3" is accepted and "3.5" fails the load.
        if (!int.TryParse(sectionValue.ToString(), out livesForRecord))
        {
            if (log)
                Debug.Log("Could not parse " + livesForRecordJSONKey);
            return false;
        }

        return true;
    }
    /// <summary>
    /// Returns the new instance with the given prefix only when LoadJson succeeds; otherwise the
    /// partly filled instance is dropped and null returned.
    /// </summary>
    public static EconomyVariableSettings LoadFromJson(string keyPrefix, string encodedJson, bool log = false)
    {
        var result = new EconomyVariableSettings(keyPrefix);
        if (result.LoadJson(encodedJson, log))
            return result;
        else
            return null;
    }
    /// <summary>
    /// Merges newSettings into this instance and returns true only when it was applied. Null, the
    /// same instance, or a date that is equal or earlier are rejected, so equal dates return false.
    /// levelTimes and productPrices are replaced by new dictionaries holding the same values, with
    /// the level lists shared rather than copied. Ad locations and notifications are merged name by
    /// name, and names present only here are kept.
    /// </summary>
    public bool Overwrite(EconomyVariableSettings newSettings)
    {
        if (newSettings == null || this == newSettings)
            return false;

        int comparedDates = this.date.CompareTo(newSettings.date);
        if (comparedDates >= 0)
            return false;

        this.date = newSettings.date;

        if (newSettings.levelTimes != null)
            this.levelTimes = new Dictionary<int, List<float>>(newSettings.levelTimes);

        if (newSettings.productPrices != null)
            this.productPrices = new Dictionary<IAPManager.ProductType, string>(newSettings.productPrices);

        // Known locations take the new enabled, cooldown, delay and type but keep this instance's
        // lastDateShown. A freshly parsed location (whose date is the default) therefore does not
        // reset when an ad was last shown. New names are added as newSettings' own AdLocation
        // value.
        if (newSettings.adLocations != null)
        {
            if (adLocations == null)
                adLocations = new Dictionary<AdManager.AdLocationName, AdManager.AdLocation>();
            foreach (var pair in newSettings.adLocations)
            {
                if (adLocations.ContainsKey(pair.Key))
                    adLocations[pair.Key] = new AdManager.AdLocation(pair.Value.enabled, pair.Value.cooldown, pair.Value.appFocusDelay, pair.Value.type, adLocations[pair.Key].lastDateShown);
                else
                    adLocations.Add(pair.Key, pair.Value);
            }
        }

        // Existing notifications are updated in place through Notification.Overwrite, keeping the
        // same object. New names are added as newSettings' own instance, which both settings
        // objects then share.
        if (newSettings.notifications != null)
        {
            if (notifications == null)
                notifications = new Dictionary<NotificationsManager.NotificationName, NotificationsManager.Notification>();
            foreach (var pair in newSettings.notifications)
            {
                if (notifications.ContainsKey(pair.Key))
                    notifications[pair.Key].Overwrite(pair.Value);
                else
                    notifications.Add(pair.Key, pair.Value);
            }
        }

        // livesForRecord is taken unconditionally, even when it is zero.
        livesForRecord = newSettings.livesForRecord;

        return true;
    }

    /// <summary>
    /// Reads every section from UserPrefs under this prefix. With useDefaults false, a missing date
    /// (read back as default(DateTime)) returns false before any other field is touched. Otherwise
    /// each section loader substitutes defaults for anything not stored, and the method returns
    /// true.
    /// </summary>
    public bool LoadFromPlayerPrefs(bool useDefaults = true)
    {
        var key = prefix + datePPKey;
        date = UserPrefs.getDate(key, default(DateTime));
        if (date == default(DateTime) && !useDefaults)
            return false;
        
        LoadLevelTimes_CustomEncoding();
        LoadProductPrices();
        LoadAdLocations();
        LoadNotifications();
        
        key = prefix + livesForRecordPPKey;
        // Falls back to EconomySettings.livesForRecord when the key is absent.
        livesForRecord = UserPrefs.getInt(key, EconomySettings.livesForRecord);

        return true;
    }

    /// <summary>
    /// Reads levelTimes from the single string written by SaveLevelTimes_CustomEncoding, e.g.
    /// "1;30,45.5|2;60" gives level 1 = [30, 45.5] and level 2 = [60]. Times are parsed with the
    /// invariant culture to match how they were written.
    /// </summary>
    void LoadLevelTimes_CustomEncoding()
    {
        var key = prefix + levelTimesPPKey;
        var encoded = UserPrefs.getString(key, string.Empty);

        // Init
        levelTimes = new Dictionary<int, List<float>>();

        var levelsCount = Globals.levelsCount;
        // Used only for defaults: each default level takes the first timesCount entries of its
        // EconomySettings.timesForLevel list.
        var timesCount = EconomySettings.timesCountForEachLevel;

        // Default
        if (encoded == null || encoded == string.Empty)
        {
            List<float> timesForThisLevel;
            // levelNo counts from 0, while the dictionary key and the timesForLevel index are
            // levelNo + 1.
            for (int levelNo=0; levelNo < levelsCount; levelNo++)
            {
                timesForThisLevel = new List<float>();
                for (int timeNo=0; timeNo<timesCount; timeNo++)
                {
                    timesForThisLevel.Add(EconomySettings.timesForLevel[levelNo+1][timeNo]);
                }
                levelTimes.Add(levelNo + 1, timesForThisLevel);
            }
            
            return;
        }

        // Read from PP
        var levelVariations = encoded.Split(arraySeperator); 
        if (levelVariations != null && levelVariations.Length > 0)
        {
            List<float> timesForThisLevel;
            
            for (int levelIndex=0; levelIndex<levelVariations.Length; levelIndex++)
            {
                var varyingLevelSettings = levelVariations[levelIndex].Split(valueSeperator);
                // Entries that do not split into exactly a level number and a times part are
                // skipped; a non-numeric level or time throws.
                if (varyingLevelSettings != null && varyingLevelSettings.Length == 2)
                {
                    var levelNo = int.Parse(varyingLevelSettings[0]);
                    timesForThisLevel = new List<float>();
                    var times = varyingLevelSettings[1].Split(',');
                    for (int timeNo=0; timeNo<times.Length; timeNo++)
                    {
                        timesForThisLevel.Add(float.Parse(times[timeNo], CultureInfo.InvariantCulture));
                    }

                    // Add throws if the same level number appears twice in the stored string.
                    levelTimes.Add(levelNo, timesForThisLevel);
                }
            }

            // Levels past the number of stored entries get defaults, counting entries rather than
            // reading their level numbers. With 3 stored entries and levelsCount 5, levels 4 and 5
            // get defaults. Keys line up only when the stored entries are levels 1 to N.
            for (int levelNo=levelVariations.Length; levelNo < levelsCount; levelNo++)
            {
                timesForThisLevel = new List<float>();
                for (int timeNo=0; timeNo<timesCount; timeNo++)
                {
                    timesForThisLevel.Add(EconomySettings.timesForLevel[levelNo+1][timeNo]);
                }

                levelTimes.Add(levelNo + 1, timesForThisLevel);
            }
        }
    }
    /// <summary>
    /// Builds a price string for every ProductType except None. After an application version
    /// change, IAPManager defaults are used and stored strings are ignored. Otherwise the stored
    /// string is read, with the default as fallback when the key is absent.
    /// </summary>
    void LoadProductPrices()
    {
        var key = string.Empty;
        var stringValue = string.Empty;

        productPrices = new Dictionary<IAPManager.ProductType, string>();
        foreach (IAPManager.ProductType productType in Enum.GetValues(typeof(IAPManager.ProductType)))
        {
            if (productType == IAPManager.ProductType.None)
                continue;
            
            key = prefix + productPriceKeyPrefix + productType.ToString();

            if (Economy.applicationVersionChanged)
            {
                stringValue = IAPManager.GetDefaultFormattedPrice(productType);
            }
            else
            {
                stringValue = UserPrefs.getString(key, IAPManager.GetDefaultFormattedPrice(productType));
            }

            productPrices.Add(productType, stringValue);
        }
    }
    /// <summary>
    /// Rebuilds adLocations for every location name except None. A stored cooldown marks that the
    /// location was saved. When the cooldown reads back as -1, the entry in
    /// AdManager.defaultAdLocations is used instead, so a stored cooldown of exactly -1 also
    /// selects the defaults.
    /// </summary>
    void LoadAdLocations()
    {
        adLocations = new Dictionary<AdManager.AdLocationName, AdManager.AdLocation>();

        var key = string.Empty;
        foreach (AdManager.AdLocationName loc in Enum.GetValues(typeof(AdManager.AdLocationName)))
        {
            if (loc == AdManager.AdLocationName.None)
                continue;

            key = prefix + adLocationsPPKey + loc.ToString() + adLocationCooldownPPKey;
            var cooldown = UserPrefs.getInt(key, -1);
            if (cooldown != -1)
            {
                // If only some keys exist, the remaining fields fall back to false, -1, -1 and
                // default(DateTime).
                key = prefix + adLocationsPPKey + loc.ToString() + adLocationEnabledPPKey;
                var enabled = UserPrefs.getBool(key, false);

                key = prefix + adLocationsPPKey + loc.ToString() + adLocationTypePPKey;
                // SaveAdLocations stores the enum as its int value, and it is cast back here
                // without a range check.
                var type = (AdManager.InterstitialAdType) UserPrefs.getInt(key, -1);
                
                key = prefix + adLocationsPPKey + loc.ToString() + adLocationLastDateShownPPKey;
                var lastDateShown = UserPrefs.getDate(key, default(DateTime));

                key = prefix + adLocationsPPKey + loc.ToString() + adLocationDelayPPKey;
                var appFocueDelay = UserPrefs.getInt(key, -1);

                if (!adLocations.ContainsKey(loc))
                    adLocations.Add(loc, new AdManager.AdLocation(enabled, cooldown, appFocueDelay, type, lastDateShown));
                else
                    adLocations[loc] = new AdManager.AdLocation(enabled, cooldown, appFocueDelay, type, lastDateShown);
            }
            else
            {
                if (!adLocations.ContainsKey(loc))
                    adLocations.Add(loc, AdManager.defaultAdLocations[loc]);
                else
                    adLocations[loc] = AdManager.defaultAdLocations[loc];
            }
        }
    }
    /// <summary>
    /// Rebuilds notifications for every name except None. A stored JSON string is decoded into a
    /// fresh Notification. If the key is absent or decoding fails, the entry from
    /// NotificationsManager.defaultNotifications is used.
    /// </summary>
    void LoadNotifications()
    {
        notifications = new Dictionary<NotificationsManager.NotificationName, NotificationsManager.Notification>();

        string key, json;
        foreach (NotificationsManager.NotificationName name in Enum.GetValues(typeof(NotificationsManager.NotificationName)))
        {
            if (name == NotificationsManager.NotificationName.None)
                continue;

            bool useDefaults = true;

            key = prefix + notificationsPPKey + name.ToString();
            if (UserPrefs.HasKey(key))
            {
                json = UserPrefs.getString(key, string.Empty);
                // The dictionary is new for this call, so an existing entry is only found if
                // Enum.GetValues yields the same name twice; that object is then decoded into
                // again.
                if (!notifications.ContainsKey(name))
                    notifications.Add(name, new NotificationsManager.Notification());
                else
                    Debug.Log("LoadNotifications: notification already exists for key: " + key);
                if (notifications[name].Decode(json))
                    useDefaults = false;
                else
                    Debug.Log("LoadNotifications: notification decoding failed for key: " + key);
            }

            // The default object itself is stored, not a copy, so it is shared with
            // NotificationsManager.defaultNotifications.
            if (useDefaults)
            {
                if (!notifications.ContainsKey(name))
                    notifications.Add(name, NotificationsManager.defaultNotifications[name]);
                else
                    notifications[name] = NotificationsManager.defaultNotifications[name];
                // For the DailyReward default, lastCompleted is set to the current UTC time.
                // Because the object is the shared default, this also changes the value held in
                // defaultNotifications.
                if (name == NotificationsManager.NotificationName.DailyReward)
                    notifications[name].lastCompleted = DateTime.UtcNow;
            }
        }
    }

    /// <summary>
    /// Writes the date, then each section, then livesForRecord, all under this prefix. A section
    /// whose dictionary is null (or, for level times, empty) is skipped, and its previously stored
    /// keys stay as they were.
    /// </summary>
    public void SaveToPlayerPrefs()
    {
        var key = prefix + datePPKey;
        UserPrefs.setDate(key, date);

        SaveLevelTimes_CustomEncoding();
        SaveAdLocations();
        SaveNotifications();
        SaveProductPrices();

        key = prefix + livesForRecordPPKey;
        UserPrefs.setInt(key, livesForRecord);
    }
    /// <summary>
    /// Writes each time as its own float key, prefix + "levelTimes_" + (level - 1) + "_" + index;
    /// with an empty prefix, level 3 time 1 gives "levelTimes_2_1". DeleteFromPlayerPrefs removes
    /// keys of this shape.
    /// </summary>
    void SaveLevelTimes()
    {
        if (levelTimes == null)
            return;
        
        StringBuilder sb = new StringBuilder ();
        int length;
        
        sb.Append(prefix);
        sb.Append(levelTimesPPKey);

        foreach (var levelTimesPair in levelTimes)
        {
            // The builder is trimmed back after each key so the shared prefix is reused: the index
            // digits are cut inside the loop, and the level part is cut by restoring length.
            length = sb.Length;
            sb.Append((levelTimesPair.Key - 1).ToString());
            sb.Append("_");
            for (int i=0; i<levelTimesPair.Value.Count; i++)
            {
                sb.Append(i.ToString());
                UserPrefs.setFloat(sb.ToString(), levelTimesPair.Value[i]);
                sb.Length = sb.Length - i.ToString().Length;
            }
            sb.Length = length;
        }
    }
    /// <summary>
    /// Writes all levels into one string, level;t1,t2,...|level;..., using invariant-culture
    /// numbers so the decimal point never clashes with the comma separator. For example, {1: [30,
    /// 45.5], 2: [60]} becomes "1;30,45.5|2;60", the format LoadLevelTimes_CustomEncoding reads.
    /// </summary>
    void SaveLevelTimes_CustomEncoding()
    {
        // Write PP if we have stuff to write
        if (levelTimes == null || levelTimes.Count == 0)
            return;

        StringBuilder sb = new StringBuilder();
        foreach (var levelTimesPair in levelTimes)
        {
            sb.Append(levelTimesPair.Key.ToString());
            sb.Append(valueSeperator);
            var times = levelTimesPair.Value;
            for (int i=0; i<times.Count; i++)
            {
                sb.Append(times[i].ToString(CultureInfo.InvariantCulture));
                sb.Append(",");
            }
            sb.Length--; // remove last comma
            sb.Append(arraySeperator);
        }
        sb.Length--; // remove last separator

        var key = prefix + levelTimesPPKey;
        UserPrefs.setString(key, sb.ToString());
    }
    /// <summary>
    /// Writes five keys per location, prefix + "adLocations_" + name + suffix, cutting each suffix
    /// back off the shared builder. The type is stored as its int value and lastDateShown through
    /// UserPrefs.setDate.
    /// </summary>
    void SaveAdLocations()
    {
        if (adLocations == null)
            return;
        
        StringBuilder sb = new StringBuilder ();

        sb.Append(prefix);
        sb.Append(adLocationsPPKey);
        var length = sb.Length;

        foreach (var pair in adLocations)
        {
            sb.Append(pair.Key.ToString());
            sb.Append(adLocationEnabledPPKey);
            UserPrefs.setBool(sb.ToString(), pair.Value.enabled);
            sb.Length -= adLocationEnabledPPKey.Length;

            sb.Append(adLocationCooldownPPKey);
            UserPrefs.setInt(sb.ToString(), pair.Value.cooldown);
            sb.Length -= adLocationCooldownPPKey.Length;

            sb.Append(adLocationDelayPPKey);
            UserPrefs.setInt(sb.ToString(), pair.Value.appFocusDelay);
            sb.Length -= adLocationDelayPPKey.Length;

            sb.Append(adLocationTypePPKey);
            UserPrefs.setInt(sb.ToString(), (int)pair.Value.type);
            sb.Length -= adLocationTypePPKey.Length;
            
            sb.Append(adLocationLastDateShownPPKey);
            UserPrefs.setDate(sb.ToString(), pair.Value.lastDateShown);
            sb.Length -= adLocationLastDateShownPPKey.Length;

            // Drops the location name so the next pair starts again from prefix + "adLocations_".
            sb.Length = length;
        }
    }
    /// <summary>
    /// Each notification is stored as one string from Notification.Encode, which LoadNotifications
    /// passes back to Notification.Decode.
    /// </summary>
    void SaveNotifications()
    {
        if (notifications == null)
            return;
        
        string key;
        string json;
        foreach (var pair in notifications)
        {
            key = prefix + notificationsPPKey + pair.Key.ToString();
            json = pair.Value.Encode();
            UserPrefs.setString(key, json);
        }
    }
    /// <summary>
    /// One string key per product type, skipping None to match LoadProductPrices.
    /// </summary>
    void SaveProductPrices()
    {
        if (productPrices == null)
            return;

        StringBuilder sb = new StringBuilder();
        sb.Append(prefix);
        sb.Append(productPriceKeyPrefix);
        var length = sb.Length;

        foreach (var pair in productPrices)
        {
            if (pair.Key == IAPManager.ProductType.None)
                continue;

            sb.Append(pair.Key.ToString());
            UserPrefs.setString(sb.ToString(), pair.Value);
            sb.Length = length;
        }
    }

    /// <summary>
    /// Deletes this settings set's keys, then calls UserPrefs.Save. Level times are deleted in both
    /// layouts: the per-time float keys for levelNo 0..levelsCount-1 and time indices
    /// 0..timesCount-1, and the single encoded string. Price, ad and notification keys are deleted
    /// only for names in the in-memory dictionaries, so a null dictionary leaves its stored keys in
    /// place.
    /// </summary>
    public void DeleteFromPlayerPrefs()
    {
        int levelsCount = Globals.levelsCount;
        int timesCount = EconomySettings.timesCountForEachLevel;

        var key = prefix + datePPKey;
        UserPrefs.DeleteKey(key);

        for (int levelNo=0; levelNo<levelsCount; levelNo++)
        {
            for (int timeIndex = 0; timeIndex < timesCount; timeIndex++)
            {
                key = prefix + levelTimesPPKey + levelNo.ToString() + "_" + timeIndex.ToString();
                UserPrefs.DeleteKey(key);
            }
        }

        key = prefix + levelTimesPPKey;
        UserPrefs.DeleteKey(key);

        if (productPrices != null)
        {
            foreach (var pair in productPrices)
            {
                if (pair.Key == IAPManager.ProductType.None)
                    continue;

                key = prefix + productPriceKeyPrefix + pair.Key.ToString();
                UserPrefs.DeleteKey(key);
            }
        }

        if (adLocations != null)
        {
            foreach (var pair in adLocations)
            {
                key = prefix + adLocationsPPKey + pair.Key.ToString() + adLocationEnabledPPKey;
                UserPrefs.DeleteKey(key);
                key = prefix + adLocationsPPKey + pair.Key.ToString() + adLocationCooldownPPKey;
                UserPrefs.DeleteKey(key);
                key = prefix + adLocationsPPKey + pair.Key.ToString() + adLocationDelayPPKey;
                UserPrefs.DeleteKey(key);
                key = prefix + adLocationsPPKey + pair.Key.ToString() + adLocationTypePPKey;
                UserPrefs.DeleteKey(key);
                key = prefix + adLocationsPPKey + pair.Key.ToString() + adLocationLastDateShownPPKey;
                UserPrefs.DeleteKey(key);
            }
        }

        if (notifications != null)
        {
            foreach (var pair in notifications)
            {
                key = prefix + notificationsPPKey + pair.Key.ToString();
                UserPrefs.DeleteKey(key);
            }
        }

        UserPrefs.Save();
    }

    /// <summary>
    /// Returns a new array copy of the level's times, or null when levelTimes is not loaded or has
    /// no entry; levelNumber is 1-based like the dictionary keys.
    /// </summary>
    public float[] GetTimesForLevel(int levelNumber)
    {
        if (levelTimes == null || !levelTimes.ContainsKey(levelNumber))
            return null;
        return levelTimes[levelNumber].ToArray();
    }

    /// <summary>
    /// Parses the JSON ad location list, where each element is an object with "_name", "_enabled",
    /// "_cooldown", "_delay" and "_type". Any missing key, wrong type or unparseable number sets
    /// the out dictionary to null and returns false, and cast or parse exceptions are caught for
    /// this. The out parameter shadows the field of the same name.
    /// </summary>
    bool TryParseAdLocations(object obj, out Dictionary<AdManager.AdLocationName, AdManager.AdLocation> adLocations, bool log = false)
    {
        adLocations = new Dictionary<AdManager.AdLocationName, AdManager.AdLocation>();
        
        if (obj == null)
        {
            if (log)
                Debug.Log("Data is null");
            adLocations = null;
            return false;
        }

        var list = obj as List<object>;
        if (list == null)
        {
            if (log)
                Debug.Log("Could not cast to object list");
            adLocations = null;
            return false;
        }
        
        int count = 0;
        try
        {
            foreach (var entry in list)
            {
                var dict = entry as Dictionary<string, object>;
                if (dict == null)
                {
                    if (log)
                        Debug.Log("Could not cast to dict");
                    adLocations = null;
                    return false;
                }

                // Name
                if (!dict.ContainsKey(adLocationsNamePPKey))
                {
                    if (log)
                        Debug.Log("Could not find " + adLocationsNamePPKey + " key");
                    adLocations = null;
                    return false;
                }
                var nameText = (string)dict[adLocationsNamePPKey];
                var name = AdManager.AdLocationName.None;
                // Only BackToMenu, PlayerDeath and LevelReset are recognised; any other name fails
                // the whole parse.
                if (nameText == AdManager.AdLocationName.BackToMenu.ToString())
                    name = AdManager.AdLocationName.BackToMenu;
                else if (nameText == AdManager.AdLocationName.PlayerDeath.ToString())
                    name = AdManager.AdLocationName.PlayerDeath;
                else if (nameText == AdManager.AdLocationName.LevelReset.ToString())
                    name = AdManager.AdLocationName.LevelReset;
                if (name == AdManager.AdLocationName.None)
                {
                    if (log)
                        Debug.Log(nameText + " is not a valid ad location name");
                    adLocations = null;
                    return false;
                }

                // Enabled
                if (!dict.ContainsKey(adLocationEnabledPPKey))
                {
                    adLocations = null;
                    return false;
                }
                // A direct cast, so a non-boolean value throws InvalidCastException, which the
                // catch below handles.
                bool enabled = (bool)dict[adLocationEnabledPPKey];
                
                // Cooldown
                if (!dict.ContainsKey(adLocationCooldownPPKey))
                {
                    adLocations = null;
                    return false;
                }
                // Numbers are parsed from the value's text, so an integer works whatever numeric
                // type the decoder produced, while text such as "1.5" throws and is caught.
                int cooldown = int.Parse(dict[adLocationCooldownPPKey].ToString());
                
                // App focus delay
                if (!dict.ContainsKey(adLocationDelayPPKey))
                {
                    adLocations = null;
                    return false;
                }
                int appFocusDelay = int.Parse(dict[adLocationDelayPPKey].ToString());
                
                // Type
                if (!dict.ContainsKey(adLocationTypePPKey))
                {
                    adLocations = null;
                    return false;
                }
                var type = (AdManager.InterstitialAdType)int.Parse(dict[adLocationTypePPKey].ToString());

                // Parsed locations start with a default lastDateShown, which Overwrite replaces
                // with the existing date for known names. A repeated name replaces the earlier
                // entry.
                if (!adLocations.ContainsKey(name))
                    adLocations.Add(name, new AdManager.AdLocation(enabled, cooldown, appFocusDelay, type, new DateTime()));
                else
                    adLocations[name] = new AdManager.AdLocation(enabled, cooldown, appFocusDelay, type, new DateTime());

                // Counts list elements, so a repeated name is counted twice in the log.
                count++;
            }
        }
        catch (Exception e)
        {
            if (log)
                Debug.Log("Could not parse " + e.Message);
            adLocations = null;
            return false;
        }

        if (log)
            Debug.Log("Parsed " + count + " ad locations settings");

        return true;
    }
    /// <summary>
    /// Parses the JSON notification list. Each element needs "_name", "_cooldowns" (a list of
    /// encoded time-span strings), "_dailyLimit" and "_reward". Any failure nulls the out
    /// dictionary and returns false, as in TryParseAdLocations.
    /// </summary>
    bool TryParseNotifications(object obj, out Dictionary<NotificationsManager.NotificationName, NotificationsManager.Notification> notifications, bool log = false)
    {
        notifications = new Dictionary<NotificationsManager.NotificationName, NotificationsManager.Notification>();
        
        if (obj == null)
        {
            if (log)
                Debug.Log("Data is null");
            notifications = null;
            return false;
        }

        var list = obj as List<object>;
        if (list == null)
        {
            if (log)
                Debug.Log("Could not cast to object list");
            notifications = null;
            return false;
        }
        
        int count = 0;
        try
        {
            foreach (var entry in list)
            {
                var dict = entry as Dictionary<string, object>;
                if (dict == null)
                {
                    if (log)
                        Debug.Log("Could not cast to dict");
                    notifications = null;
                    return false;
                }

                // Name
                if (!dict.ContainsKey(notificationsNameJSONKey))
                {
                    if (log)
                        Debug.Log("Could not find " + notificationsNameJSONKey + " key");
                    notifications = null;
                    return false;
                }
                var nameText = (string)dict[notificationsNameJSONKey];
                var name = NotificationsManager.NotificationName.None;
                // Unlike the ad location parser, any NotificationName is matched by its enum text;
                // None is still rejected just below.
                foreach (NotificationsManager.NotificationName n in Enum.GetValues(typeof(NotificationsManager.NotificationName)))
                {
                    if (nameText == n.ToString())
                    {
                        name = n;
                        break;
                    }
                }
                if (name == NotificationsManager.NotificationName.None)
                {
                    if (log)
                        Debug.Log(nameText + " is not a valid notification name");
                    notifications = null;
                    return false;
                }

                // Cooldowns
                if (!dict.ContainsKey(notificationsCooldownsJSONKey))
                {
                    if (log)
                        Debug.Log("Could not find " + notificationsCooldownsJSONKey + " key");
                    notifications = null;
                    return false;
                }
                var cooldownsList = dict[notificationsCooldownsJSONKey] as List<object>;
                if (cooldownsList == null)
                {
                    if (log)
                        Debug.Log("Could not cast " + notificationsCooldownsJSONKey + " to object list");
                    notifications = null;
                    return false;
                }
                var cooldowns = new List<TimeSpan>();
                foreach (var timeSpanObj in cooldownsList)
                {
                    TimeSpan ts;
                    // A non-string element is passed on as null, and the whole parse fails if
                    // Utils.DecodeTimeSpan reports failure.
                    if (!DecodeTimeSpan(timeSpanObj as string, out ts))
                    {
                        if (log)
                            Debug.Log("Could not decode cooldown");
                        notifications = null;
                        return false;
                    }
                    cooldowns.Add(ts);
                }
                
                // Daily limit
                if (!dict.ContainsKey(notificationsDailyLimitJSONKey))
                {
                    notifications = null;
                    return false;
                }
                int dailyLimit = int.Parse(dict[notificationsDailyLimitJSONKey].ToString());

                // Reward
                if (!dict.ContainsKey(notificationsRewardJSONKey))
                {
                    notifications = null;
                    return false;
                }
                int reward = int.Parse(dict[notificationsRewardJSONKey].ToString());

                // Decoded notifications are built with the last two constructor arguments set to
                // 0; a repeated name replaces the earlier one.
                if (!notifications.ContainsKey(name))
                    notifications.Add(name, new NotificationsManager.Notification(name, cooldowns, dailyLimit, reward, 0, 0));
                else
                    notifications[name] = new NotificationsManager.Notification(name, cooldowns, dailyLimit, reward, 0, 0);

                count++;
            }
        }
        catch (Exception e)
        {
            if (log)
                Debug.Log("Could not parse " + e.Message);
            notifications = null;
            return false;
        }

        if (log)
            Debug.Log("Parsed " + count + " notifications settings");

        return true;
    }

    /// <summary>
    /// Thin wrappers over the Utils time-span helpers; the list versions pass arraySeperator as the
    /// list separator.
    /// </summary>
    bool DecodeTimeSpan(string encoded, out TimeSpan timeSpan)
    {
        return Utils.DecodeTimeSpan(encoded, out timeSpan);
    }
    string EncodeTimeSpan(TimeSpan timeSpan)
    {
        // A zero TimeSpan, which is default(TimeSpan), encodes as the empty string instead of
        // going through Utils.
        if (timeSpan != default(TimeSpan))
            return Utils.EncodeTimeSpan(timeSpan);
        else
            return string.Empty;
    }
    bool DecodeTimeSpanList(string encoded, out List<TimeSpan> timeSpanList)
    {
        return Utils.DecodeTimeSpanList(encoded, out timeSpanList, arraySeperator);
    }
    string EncodeTimeSpanList(List<TimeSpan> timeSpanList)
    {
        return Utils.EncodeTimeSpanList(timeSpanList, arraySeperator);
    }
}
