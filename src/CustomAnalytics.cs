/*
 * Sends game analytics to Flurry through the Prime31 plugin as named events with string
 * parameters. Each public Log method builds a parameter dictionary for one event, and many group
 * events per level under names such as "Level 007". All of them pass through LogEvent, which can
 * echo to the Unity console and then calls FlurryAnalytics.logEvent. Numbers are bucketed by
 * GetRoundedValues or GetFloatRoundedValues against the static roundingValues tables and
 * zero-padded, so parameter values fall into a small set of categories. Init must open the Flurry
 * session before events are reported.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Prime31;

public class CustomAnalytics
{
    // IMPORTANT you must call Init or the user will not be reported in the Flurry Event Log
    private static bool enableLogs  = false;
    #region data

    /// <summary>
    /// Each table is a list of (x = upper bound, y = step) pairs in ascending x order, read by the
    /// rounding methods. Below the first x, values round to multiples of the first y. Inside a
    /// later band they round in that band's step, counted from its upper bound. At or above the
    /// last x, they are reported as the last x. Here: under 15 exact, 15 to 50 by 5, 100 or more as
    /// 100.
    /// </summary>
    public  static Vector2[] roundingValues_LivesSpentBetweenCheckpoints = new Vector2[] {
                                            new Vector2(15f, 1f),
                                            new Vector2(50f, 5f),
                                            new Vector2(100f, 25f),
                                            };

    /// <summary>
    /// Attempts under 30 are exact; between 100 and 1000 they round by 25 from 1000. Example: 42
    /// falls in the 30 to 100 band, (42 - 100) / 5 = -11.6 rounds to -12, and 100 - 60 = 40.
    /// </summary>
    public  static Vector2[] roundingValues_PointsEarnedByAttempts = new Vector2[] {
                                            new Vector2(30f, 1f),
                                            new Vector2(100f, 5f),
                                            new Vector2(1000f, 25f),
                                            };

    /// <summary>
    /// Five bands up to a cap of 100000, so lifetime totals stay readable even for very long play.
    /// </summary>
    public  static Vector2[] roundingValues_LivesSpentToLevel = new Vector2[] {
                                            new Vector2(50f, 1f),
                                            new Vector2(500f, 5f),
                                            new Vector2(5000, 50f),
                                            new Vector2(50000, 250f),
                                            new Vector2(100000, 1000f),
                                            };

    /// <summary>
    /// Below 1000, purchased lives round to the nearest 5: 12 gives 12 / 5 = 2.4, which rounds to
    /// 2, so 10 is reported.
    /// </summary>
    public  static Vector2[] roundingValues_LivesPurchasedToLevel = new Vector2[] {
                                            new Vector2(1000f, 5f),
                                            new Vector2(10000f, 50f),
                                            new Vector2(50000f, 500f),
                                            };

    public  static Vector2[] roundingValues_LivesRewardedToLevel = new Vector2[] {
                                            new Vector2(500f, 5f),
                                            new Vector2(10000f, 50f),
                                            new Vector2(100000f, 500f),
                                            };

    public  static Vector2[] roundingValues_WildcardsSpentToLevel = new Vector2[] {
                                            new Vector2(100f, 1f),
                                            new Vector2(1000f, 5f),
                                            new Vector2(10000f, 50f),
                                            };

    /// <summary>
    /// Totals under 100 round to tens, and anything from 2500 upward is reported as 2500.
    /// </summary>
    public static Vector2[] roundingValues_TotalLives = new Vector2[] {
                                            new Vector2(100f, 10f),
                                            new Vector2(500f, 50f),
                                            new Vector2(2500, 250f),
                                            };

    /// <summary>
    /// Ratio table with fractional steps. 1.26 is below 2, so 12.6 rounds to 13 steps of 0.1,
    /// giving 1.3. For 2.73, (2.73 - 4) / 0.5 = -2.54 rounds to -3, and 4 - 1.5 = 2.5.
    /// </summary>
    public static Vector2[] roundingValues_LivesRewardedSpentRatio = new Vector2[] {
                                            new Vector2(2f, 0.1f),
                                            new Vector2(4f, 0.5f),
                                            };

    /// <summary>
    /// Shared by both purchase counts in LogPlayTimeTrigger: under 10 exact, 10 to 80 by 5, and 80
    /// or more as 80.
    /// </summary>
    public static Vector2[] roundingValues_LivesPurchases = new Vector2[] {
                                            new Vector2(10f, 1f),
                                            new Vector2(80f, 5f),
                                            };
    public static Vector2[] roundingValues_PointsEarned = new Vector2[] {
                                            new Vector2(30f, 5f),
                                            new Vector2(120f, 10f),
                                            new Vector2(300f, 20f),
                                            };

    /// <summary>
    /// Applied to days since first run: the first 10 days are exact, and 120 or more is reported as
    /// 120.
    /// </summary>
    public static Vector2[] roundingValues_ActualTimePassed = new Vector2[] {
                                            new Vector2(10f, 1f),
                                            new Vector2(40f, 5f),
                                            new Vector2(120, 10f),
                                            };

    /// <summary>
    /// Attempt counts under 150 are exact, and 1000 or more is reported as 1000.
    /// </summary>
    public static Vector2[] roundingValues_recordAttempts = new Vector2[] {
                                            new Vector2(150f, 1f),
                                            new Vector2(1000, 25f),
                                            };


    /// <summary>
    /// Used for lives available by both LogWildcardUse overloads and by LogRecordAttemptStarted.
    /// </summary>
    public static Vector2[] roundingValues_AdByLivesAvailable = new Vector2[] {
                                            new Vector2(100f, 1f),
                                            new Vector2(10000, 25f),
                                            };

    public static Vector2[] roundingValues_WildcardsByWildcardsAvailable = new Vector2[] {
                                            new Vector2(100f, 1f),
                                            new Vector2(1000, 3f),
                                            };

    public static Vector2[] roundingValues_WildcardUseByLivesSpent = new Vector2[] {
                                            new Vector2(200f, 1f),
                                            new Vector2(3000, 10f),
                                            };

    /// <summary>
    /// Finish times in seconds: exact under 5 minutes, to 10 s up to 1800, and 1800 or more as
    /// 1800.
    /// </summary>
    public static Vector2[] roundingValues_FinishTime = new Vector2[] {
                                            new Vector2(300f, 1f),
                                            new Vector2(1800, 10f),
                                            };

    /// <summary>
    /// Passed to FlurryAnalytics.startSession by Init.
    /// </summary>
    private static string apiKey  = "YOUR_FLURRY_API_KEY";
    #endregion


    #region Public Methods

    // data parser method
    public static string GetRoundedValues (int value, Vector2[] roundingValues, int stringLength = 6)
    {
        // Buckets value with the table, then zero-pads to at least stringLength digits; longer
        // numbers print in full. A null or empty table skips bucketing. Bands are checked from the
        // top: first the cap, then the lowest band, then the bands in between.
        try
        {
            if (value != 0)
            {
                if (roundingValues == null || roundingValues.Length == 0)
                {
                    return value.ToString ("D" + stringLength);
                }

                float divisionValue;
                int roundedValue;

                // check if it's greater than the max (last element)
                int index = roundingValues.Length - 1;
                // Cap: recordAttempts with 1234 returns "1000", since the width of 3 is only a
                // minimum.
                if (value >= roundingValues[index].x)
                {
                    return ((int)roundingValues[index].x).ToString ("D" + stringLength);
                }
                // If it's only one (or less) don't search and round it
                else if (roundingValues.Length == 1 || value < roundingValues[0].x)
                {
                    // Covers values below the first bound, including negatives. Mathf.RoundToInt
                    // sends .5 to the even integer, so with the TotalLives step of 10, 25 becomes
                    // 20 and 35 becomes 40.
                    divisionValue = (float)value;
                    divisionValue /= roundingValues[0].y;

                    roundedValue = Mathf.RoundToInt (divisionValue) * (int)roundingValues[0].y;

                    return roundedValue.ToString ("D" + stringLength);
                }
                // search for the right value to round by
                else
                {
                    // Walks the inner bands from the highest down and rounds relative to the
                    // band's upper bound. With LivesSpentToLevel, 1234 lies between 500 and 5000:
                    // (1234 - 5000) / 50 = -75.32 rounds to -75, and 5000 - 3750 = 1250 gives
                    // "001250".
                    index = roundingValues.Length - 2;
                    for (; index >= 0; index--)
                    {
                        // Both comparisons are strict, so a value exactly on an inner bound
                        // matches no band. For example, 500 in LivesSpentToLevel leaves the loop
                        // and is returned unrounded by the fallback below as "000500".
                        if (value > roundingValues [index].x && value < roundingValues [index + 1].x)
                        {   // we found where the value should be, so round it there
                            divisionValue = (float)value - roundingValues [index + 1].x;
                            divisionValue /= roundingValues [index + 1].y;

                            roundedValue = (int)roundingValues [index + 1].x + Mathf.RoundToInt (divisionValue) * (int)roundingValues [index + 1].y;

                            return roundedValue.ToString ("D" + stringLength);
                        }
                    }
                }  
            }
            // it's 0 or it didn't find value in ranges
            {
                // Also formats zero, which gives "000000" at the default width of 6. A negative
                // value would be padded after its sign, but negatives are already handled by the
                // lowest-band branch.
                return value.ToString("D" + stringLength);
            }
            
        }
        catch (Exception e)
        {
            // Any exception is logged and turned into an empty string, so the event is still sent
            // with an empty parameter rather than the Log method throwing.
            Debug.Log ("GetRoundedValues failed for '" + value + "' : " + e.Message);
            return string.Empty;
        }   
    }

    /// <summary>
    /// Same banding as GetRoundedValues, but the arithmetic stays in float and the result is
    /// printed with decimalPoints decimals instead of zero-padding. Steps such as 0.1 can produce
    /// values like 1.3000001; the F format hides the extra digits.
    /// </summary>
    public static string GetFloatRoundedValues(float value, Vector2[] roundingValues, int decimalPoints = 1)
    {  
        try
        {
            if (value != 0f)
            {
                if (roundingValues == null || roundingValues.Length == 0)
                {
                    return value.ToString("F" + decimalPoints);
                }

                float divisionValue;
                float roundedValue;

                // check if it's greater than the max (last element)
                int index = roundingValues.Length - 1;
                if (value >= roundingValues[index].x)
                {
                    // The cap is printed with decimals, so a ratio of 100 with the ratio table
                    // becomes "4.0".
                    return roundingValues[index].x.ToString("F" + decimalPoints);
                }
                // If it's only one (or less) don't search and round it
                else if (roundingValues.Length == 1 || value < roundingValues[0].x)
                {
                    divisionValue = value / roundingValues[0].y;

                    roundedValue = Mathf.RoundToInt(divisionValue) * roundingValues[0].y;

                    return roundedValue.ToString("F" + decimalPoints);
                }
                // search for the right value to round by
                else
                {
                    index = roundingValues.Length - 2;
                    for (; index >= 0; index--)
                    {
                        // As in the integer version, a value exactly on an inner bound such as 2.0
                        // skips every band and is printed unrounded.
                        if (value > roundingValues[index].x && value < roundingValues[index + 1].x)
                        {   // we found where the value should be, so round it there
                            divisionValue = value - roundingValues[index + 1].x;
                            divisionValue /= roundingValues[index + 1].y;

                            roundedValue = roundingValues[index + 1].x + Mathf.RoundToInt(divisionValue) * roundingValues[index + 1].y;

                            return roundedValue.ToString("F" + decimalPoints);
                        }
                    }
                }  
            }
            // it's 0 or it didn't find value in ranges
            {
                return value.ToString("F" + decimalPoints);
            }
            
        }
        catch (Exception e)
        {
            // Logs only the message and returns an empty string, matching the integer version's
            // fallback.
            Debug.Log (e.Message);
            return string.Empty;
        }  
    }
    // initialize Flurry
    public static void Init ()
    {
        // This is the only call that opens a session; the Log methods do not check whether it has
        // run.
        FlurryAnalytics.startSession (apiKey, false);
    }

    public static void LogLivesSpentBetweenCheckpoints (int levelNumber, int fromCheckPointNumber, int toCheckPointNumber, int livesSpent)
    {
        // D3 pads the level to three digits, so 7 gives "Level 007"; all per-level events share
        // this name, so their parameters gather under one event per level.
        string eventName = "Level " + levelNumber.ToString ("D3");

        Dictionary<string, string> dict = new Dictionary<string, string>();
        // The value joins the checkpoint pair with the bucketed lives. From 3 to 4 with 37 lives:
        // 37 is in the 15 to 50 band, (37 - 50) / 5 = -2.6 rounds to -3, and 50 - 15 = 35, giving
        // "03-04:035".
        dict.Add("Lives Spent between Checkpoints", fromCheckPointNumber.ToString("D2") + "-" + toCheckPointNumber.ToString ("D2") + ":" + GetRoundedValues (livesSpent, roundingValues_LivesSpentBetweenCheckpoints, 3));

        LogEvent(eventName, dict);
    }

    public static void LogLivesSpentCheckpointToExit (int levelNumber, int checkPointNumber, int livesSpent)
    {
        string eventName = "Level " + levelNumber.ToString ("D3");

        Dictionary<string, string> dict = new Dictionary<string, string>();
        // Reuses the between-checkpoints table with a width of 4. Checkpoint 5 with 120 lives hits
        // the 100 cap, giving "05:0100".
        dict.Add("Lives Spent - Checkpoint to Exit", checkPointNumber.ToString("D2") + ":" + GetRoundedValues (livesSpent, roundingValues_LivesSpentBetweenCheckpoints, 4));

        LogEvent(eventName, dict);
    }

    public static void LogPointsEarnedByAttempts (int levelNumber, int points, int numberOfTries)
    {
        string eventName = "Level " + levelNumber.ToString ("D3");

        Dictionary<string, string> dict = new Dictionary<string, string>();
        // Points stay raw while tries are bucketed, so 120 points in 42 tries gives "120:0040".
        dict.Add("Points Earned by Attemps", points.ToString() + ":" + GetRoundedValues (numberOfTries, roundingValues_PointsEarnedByAttempts, 4));

        LogEvent(eventName, dict);
    }

    public static void LogFirstLevelPlay (int levelNumber)
    {
        string eventName = "Level " + levelNumber.ToString ("D3");

        Dictionary<string, string> dict = new Dictionary<string, string>();
        // Reads running totals from Economy at the moment of the call. The purchased and rewarded
        // wildcard counts get a null table, so they are only zero-padded.
        dict.Add("Lives Spent to Level", GetRoundedValues (Economy.totalLivesSpent, roundingValues_LivesSpentToLevel, 6));
        dict.Add("Lives Purchased to Level", GetRoundedValues (Economy.totalLivesPurchased, roundingValues_LivesPurchasedToLevel, 6));
        dict.Add("Lives Rewarded to Level", GetRoundedValues (Economy.totalLivesRewarded, roundingValues_LivesRewardedToLevel, 6));
        dict.Add("Wildcards Spent to Level", GetRoundedValues (Economy.totalWildcardsSpent, roundingValues_WildcardsSpentToLevel, 6));
        dict.Add("Wildcards Purchased to Level", GetRoundedValues (Economy.totalWildcardsPurchased, null, 6));
        dict.Add("Wildcards Rewarded to Level", GetRoundedValues (Economy.totalWildcardsRewarded, null, 6));

        LogEvent(eventName, dict);
    }

    public static void LogWildcardUse (int levelNumber)
    {
        string eventNameLevel = "Level " + levelNumber.ToString ("D3");

        Dictionary<string, string> dict = new Dictionary<string, string>();

        // Here the level is a parameter value, not the event name, so every wildcard use gathers
        // under one "Wildcard Use" event.
        dict.Add("Per level", eventNameLevel);
        dict.Add("By lives available", GetRoundedValues (Economy.lives, roundingValues_AdByLivesAvailable, 4));
        dict.Add("By lives spent", GetRoundedValues (Economy.livesSpentPerWildcard, roundingValues_WildcardUseByLivesSpent, 4));

        LogEvent("Wildcard Use", dict);
    }

    /// <summary>
    /// Same event as the overload above, with the caller's numbers instead of Economy's current
    /// values.
    /// </summary>
    public static void LogWildcardUse (int levelNumber, int availableLives, int spentLives)
    {
        string eventNameLevel = "Level " + levelNumber.ToString ("D3");

        Dictionary<string, string> dict = new Dictionary<string, string>();

        dict.Add("Per level", eventNameLevel);
        dict.Add("By lives available", GetRoundedValues (availableLives, roundingValues_AdByLivesAvailable, 4));
        dict.Add("By lives spent", GetRoundedValues (spentLives, roundingValues_WildcardUseByLivesSpent, 4));

        LogEvent("Wildcard Use", dict);
    }

    public static void LogRecordAttemptStarted (int levelNumber, int livesAvailable, int attemptsStarted)
    {
        Dictionary<string, string> dict = new Dictionary<string, string>();

        // Started and Achieved records share the event name and the "By Level" and "Count By
        // Users" keys. The " - Started" and " - Achieved" suffixes keep the two kinds apart in the
        // values.
        dict.Add("By Level", levelNumber.ToString ("D3") + " - Started");
        dict.Add("Started by Lives Available", GetRoundedValues (livesAvailable, roundingValues_AdByLivesAvailable, 4));
        dict.Add("Count By Users", GetRoundedValues (attemptsStarted, roundingValues_recordAttempts, 3) + " - Started");

        LogEvent("Record", dict);
    }

    public static void LogRecordAttemptAchieved (int levelNumber, int atemptsCount, int attemptsAchieved)
    {
        Dictionary<string, string> dict = new Dictionary<string, string>();

        dict.Add("By Level", levelNumber.ToString ("D3") + " - Achieved");
        // The attempt count is sent raw, not bucketed.
        dict.Add("Achieved by Attempts", atemptsCount.ToString());
        dict.Add("Count By Users", GetRoundedValues (attemptsAchieved, roundingValues_recordAttempts, 3) + " - Achieved");

        LogEvent("Record", dict);
    }

    public static void LogPlayTimeTrigger (string playTimeFormatted, int livesRewardedPerPlayTime, int livesSpentPerPlayTime, int totalLivesRewarded, int totalLivesSpent, int totalLivesPurchases, int totalWildcardsPurchases, bool removeAdsPurchased, bool unlockArenasPurchased, int points, int daysSinceFirstRun)
    {
        Dictionary<string, string> dict = new Dictionary<string, string>();

        // 100 stands in when no lives were spent and is capped to "4.0" by the ratio table. So
        // zero spent and any ratio of 4 or more report the same value.
        float ratio = 100f;
        if (livesSpentPerPlayTime != 0)
            ratio = (float)livesRewardedPerPlayTime / (float)livesSpentPerPlayTime;

        dict.Add("Lives - Rewarded / Spent Ratio", playTimeFormatted + ":" + GetFloatRoundedValues (ratio, roundingValues_LivesRewardedSpentRatio, 1));

        ratio = 100f;
        if (totalLivesSpent != 0)
            ratio = (float)totalLivesRewarded / (float)totalLivesSpent;

        dict.Add("Total Lives - Rewarded / Spent Ratio", playTimeFormatted + ":" + GetFloatRoundedValues (ratio, roundingValues_LivesRewardedSpentRatio, 1));
        dict.Add("Total Lives Spent", playTimeFormatted + ":" + GetRoundedValues (totalLivesSpent, roundingValues_TotalLives, 4));
        dict.Add("Total Lives Rewarded", playTimeFormatted + ":" + GetRoundedValues (totalLivesRewarded, roundingValues_TotalLives, 4));
        // The custom format "000" pads to three digits like D3.
        dict.Add("Level Reached", playTimeFormatted + ":" + Economy.GetHighestFinishedLevel (true).ToString ("000"));
        // Purchase counts use a width of 2: 83 purchases hit the 80 cap and give "80".
        dict.Add("Lives Purchases", playTimeFormatted + ":" + GetRoundedValues (totalLivesPurchases, roundingValues_LivesPurchases, 2));
        dict.Add("Wildcards Purchases", playTimeFormatted + ":" + GetRoundedValues (totalWildcardsPurchases, roundingValues_LivesPurchases, 2));
        dict.Add("Points Earned", playTimeFormatted + ":" + GetRoundedValues (points, roundingValues_PointsEarned, 3));
        dict.Add("Actual Time Passed", playTimeFormatted + ":" + GetRoundedValues (daysSinceFirstRun, roundingValues_ActualTimePassed, 3));

        LogEvent("Play Time", dict);
    }

    public static void LogFinishTime (int levelNumber, float levelTimeInSeconds)
    {
        string eventName = "Level " + levelNumber.ToString ("D3");

        Dictionary<string, string> dict = new Dictionary<string, string>();
        // Seconds are rounded to whole numbers before bucketing. 412.6 becomes 413, then (413 -
        // 1800) / 10 = -138.7 rounds to -139, and 1800 - 1390 = 410 gives "0410".
        dict.Add("Finish Time", GetRoundedValues (Mathf.RoundToInt(levelTimeInSeconds), roundingValues_FinishTime, 4));

        LogEvent(eventName, dict);
    }

    public static void LogIAPByPlayTime (IAPManager.ProductType pType, string playTimeFormatted)
    {
        Dictionary<string, string> dict = new Dictionary<string, string>();

        string title = string.Empty;
        // A product type not listed here leaves title as string.Empty, so only the play time and
        // colon are sent.
        switch (pType)
        {
            case IAPManager.ProductType.LivesPack1:
                title = "spheres pack 1";
                break;
            case IAPManager.ProductType.LivesPack2:
                title = "spheres pack 2";
                break;
            case IAPManager.ProductType.LivesPack3:
                title = "spheres pack 3";
                break;
            case IAPManager.ProductType.WildcardsPack1:
                title = "wildcards pack 1";
                break;
            case IAPManager.ProductType.WildcardsPack2:
                title = "wildcards pack 2";
                break;
            case IAPManager.ProductType.WildcardsPack3:
                title = "wildcards pack 3";
                break;
            case IAPManager.ProductType.RemoveAds:
                title = "remove ads";
                break;
            case IAPManager.ProductType.Unlock:
                title = "unlock all";
                break;
        }
        dict.Add("Purchase by Play Time", playTimeFormatted + ":" + title);

        LogEvent("In-App Purchase", dict);
    }


    public static void LogNotificationsEvent (string parameterName, string parameterValue)
    {
        // A null name or value sends nothing; a null name could not be a dictionary key in any
        // case.
        if (parameterName == null)
            return;
        if (parameterValue == null)
            return;

        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict.Add(parameterName, parameterValue);

        LogEvent("Notifications", dict);
    }

    public static void LogUIEvent (string parameterName, string parameterValue)
    {
        // Same null guards as LogNotificationsEvent, sent under the "UI" event instead.
        if (parameterName == null)
            return;
        if (parameterValue == null)
            return;

        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict.Add(parameterName, parameterValue);

        LogEvent("UI", dict);
    }

    #endregion

    #region Private Methods
   
    /// <summary>
    /// The single exit for all public Log methods. With enableLogs on, it first prints the event
    /// and its parameters to the Unity console. A null dict sends the event without parameters, and
    /// the false argument is what StartTimedEvent sets to true.
    /// </summary>
    private static void LogEvent(string eventName, Dictionary<string, string> dict)
    {
        if (enableLogs)
        {
            Debug.Log("Logging event " + eventName + " with params");
            Prime31.Utils.logObject(dict);
        }
     
        // log the event and show in the dashboard
        if (dict != null)
            FlurryAnalytics.logEvent(eventName, dict, false);
        else
            FlurryAnalytics.logEvent(eventName, false);
    }

    /// <summary>
    /// Same call as LogEvent with the flag set to true; EndTimedEvent closes an event of the same
    /// name.
    /// </summary>
    private static void StartTimedEvent(string eventName, Dictionary<string, string> dict)
    {
        if (enableLogs)
        {
            Debug.Log("Starting event " + eventName + " with params");
            Prime31.Utils.logObject(dict);
        }
        
        // log the event and show in the dashboard
        if (dict != null)
            FlurryAnalytics.logEvent(eventName, dict, true);
        else
            FlurryAnalytics.logEvent(eventName, true);
    }

    /// <summary>
    /// Ends the event through FlurryAnalytics.endTimedEvent, with or without parameters depending
    /// on whether dict is null.
    /// </summary>
    private static void EndTimedEvent(string eventName, Dictionary<string, string> dict)
    {
        if (enableLogs)
        {
            Debug.Log("Ending event " + eventName + " with params");
            Prime31.Utils.logObject(dict);
        }
        
        // log the event and show in the dashboard
        if (dict != null)
            FlurryAnalytics.endTimedEvent(eventName, dict);
        else
            FlurryAnalytics.endTimedEvent(eventName);
    }

    #endregion
}
