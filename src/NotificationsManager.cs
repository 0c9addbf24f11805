/*
 * Tracks in-game prompts (daily reward, social posts, rewarded ad) that become available again on
 * cooldown timers. LoadSettings copies the settings into notifications, and it has to run first
 * because nearly every other instance method indexes that dictionary. RefreshActiveNotifications
 * moves ready notifications into activeNotifications, except DailyReward, which is counted
 * separately by GetActiveNotificationsCount. Complete counts toward a daily limit and restarts the
 * cooldown chain at its first entry, while Dismiss moves to the next cooldown in the chain. The
 * nested Notification holds both configuration and per-user state and serialises them to a
 * semicolon-separated string. Analytics events record availability, collection, dismissal and
 * clock rollback, and the ever flags make each "User Count" event fire once per notification.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class NotificationsManager
{
    /// <summary>
    /// Built-in configurations. Each one has its cooldown chain, a daily limit (-1 for none) and a
    /// reward; RewardedAd, for example, waits 1 minute, then 30 minutes, then 48 hours, allows 10 a
    /// day and rewards 5.
    /// </summary>
    public static Dictionary<NotificationName, Notification> defaultNotifications = new Dictionary<NotificationName, Notification>
                                                                        {
		                                                                    { NotificationName.DailyReward , new Notification(NotificationName.DailyReward, new List<TimeSpan> {new TimeSpan(24,0,0)}, -1, 20)},
		                                                                    { NotificationName.Facebook , new Notification(NotificationName.Facebook, new List<TimeSpan> {new TimeSpan(48,0,0), new TimeSpan(72,0,0), new TimeSpan(168,0,0)}, -1, 10)},
		                                                                    { NotificationName.Twitter , new Notification(NotificationName.Twitter, new List<TimeSpan> {new TimeSpan(48,0,0), new TimeSpan(72,0,0), new TimeSpan(168,0,0)}, -1, 10)},
		                                                                    { NotificationName.RewardedAd , new Notification(NotificationName.RewardedAd, new List<TimeSpan> {new TimeSpan(0,1,0), new TimeSpan(0,30,0), new TimeSpan(48,0,0)}, 10, 5)}
	                                                                    };

    /// <summary>
    /// Null until LoadSettings receives settings with notifications; the Notification objects are
    /// shared with the settings, not copied.
    /// </summary>
    private Dictionary<NotificationName, Notification> notifications;

    /// <summary>
    /// Names currently offered to the player; rebuilt by RefreshActiveNotifications and trimmed by
    /// Complete and Dismiss.
    /// </summary>
    public List<NotificationName> activeNotifications;

	public NotificationsManager()
	{
        activeNotifications = new List<NotificationName>();
    }

    public static void ScheduleDailyRewardLocalNotification(DateTime fireDate)
    {
    }

    public static void CancelAllLocalNotifications()
    {
    }

    public static void ResetAppBadgeIcon()
    {
    }

    public static void RegisterForLocalNotification()
    {

    }

    /// <summary>
    /// Null settings, or settings without notifications, leave the current dictionary unchanged.
    /// </summary>
    public void LoadSettings(EconomyVariableSettings settings)
	{
		if (settings != null && settings.notifications != null)
		{
			notifications = new Dictionary<NotificationName, Notification>();

			foreach (KeyValuePair<NotificationName, Notification> pair in settings.notifications)
				notifications.Add(pair.Key, pair.Value);
		}
	}

    /// <summary>
    /// Go through every notification and update it's state
    /// </summary>
    /// <returns>TRUE = the list changed (a notification has just become active)</returns>
    public bool RefreshActiveNotifications()
    {
        bool output = false;

        // Snapshot of the previous list so that newly active names can be detected after the list
        // is cleared.
        List<NotificationName> lastActiveNotifications = new List<NotificationName>();
        foreach (NotificationName nn in activeNotifications)
            lastActiveNotifications.Add(nn);
        activeNotifications.Clear();

        foreach (KeyValuePair<NotificationName, Notification> kv in notifications)
        {
            // A notification already flagged available is re-added without checking its timer
            // again; it stays active until Complete, Dismiss or CheckForCheating clears the flag.
            if (kv.Value.available)
            {
                // DailyReward is never placed in the list; GetActiveNotificationsCount counts it
                // separately.
                if (kv.Key == NotificationName.DailyReward)
                    continue;

                if (!activeNotifications.Contains(kv.Key))
                {
                    activeNotifications.Add(kv.Key);
                    if (!lastActiveNotifications.Contains(kv.Key))
                        output = true;
                }
            }
            else
            {
                // Setting available here means the next refresh takes the first branch, so the
                // availability analytics fire only once per transition.
                if (IsReadyAndAvailable(kv.Key))
                {
                    kv.Value.available = true;
                    if (kv.Key != NotificationName.DailyReward)
                        if (!activeNotifications.Contains(kv.Key))
                        {
                            activeNotifications.Add(kv.Key);
                            if (!lastActiveNotifications.Contains(kv.Key))
                                output = true;
                        }
                    CustomAnalytics.LogNotificationsEvent("Count", kv.Key.ToString() + " - Available");
                    if (!kv.Value.everAvailable)
                    {
                        kv.Value.everAvailable = true;
                        CustomAnalytics.LogNotificationsEvent("User Count", kv.Key.ToString() + " - Available");
                    }
                }
            }
        }

        // Also reports a change when the list shrank, for example after CheckForCheating cleared
        // an available flag. If the list grows from [Facebook] to [Facebook, RewardedAd], output
        // has already been set to true by the new name.
        if (lastActiveNotifications.Count != activeNotifications.Count)
            output = true;

        return output;
    }

    /// <summary>
    /// Number of currently available notifications
    /// </summary>
    /// <returns></returns>
    public int GetActiveNotificationsCount()
    {
        // DailyReward adds one whenever its timer and daily limit allow it, and its first ready
        // check after each completion also flags it available and logs the analytics events.
        int count = activeNotifications.Count;
        if (notifications[NotificationName.DailyReward].IsReady())
        {
            count++;
            if(!notifications[NotificationName.DailyReward].available)
            {
                notifications[NotificationName.DailyReward].available = true;
                CustomAnalytics.LogNotificationsEvent("Count", NotificationName.DailyReward.ToString() + " - Available");
                if (!notifications[NotificationName.DailyReward].everAvailable)
                {
                    notifications[NotificationName.DailyReward].everAvailable = true;
                    CustomAnalytics.LogNotificationsEvent("User Count", NotificationName.DailyReward.ToString() + " - Available");
                }
            }
        }

        return count;
    }

    /// <summary>
    /// Tests for time manipulation
    /// </summary>
    /// <returns>TRUE = time manipulation detected</returns>
    public bool CheckForCheating()
    {
        bool output = false;

        foreach (KeyValuePair<NotificationName, Notification> kv in notifications)
        {
            // A current time earlier than lastCompleted means the clock went backwards. The timer
            // restarts from now and availability is withdrawn; a never-completed notification
            // (default lastCompleted) can never trip this check.
            if (DateTime.UtcNow.CompareTo(kv.Value.lastCompleted) < 0)
            {
                output = true;
                kv.Value.available = false;
                kv.Value.lastCompleted = DateTime.UtcNow;
                CustomAnalytics.LogNotificationsEvent("Count", kv.Key.ToString() + " - Cheat");
                if (!kv.Value.everCheated)
                {
                    kv.Value.everCheated = true;
                    CustomAnalytics.LogNotificationsEvent("User Count", kv.Key.ToString() + " - Cheat");
                }
            }
        }
        return output;
    }

    /// <summary>
    /// Additional checks for notification that need to be true before anything else
    /// </summary>
	public bool IsReadyAndAvailable(NotificationName notificationName)
	{
        // Facebook and Twitter never become available through this check, although a decoded
        // available flag can still list them. RewardedAd also needs Economy.GetTotalPlayTime() of
        // at least 10 * 60 and a loaded rewarded ad. Other names go straight to the timer check,
        // and every name must be a key in notifications.
        switch (notificationName)
        {
            case NotificationName.Facebook:
                return false;
            case NotificationName.Twitter:
                return false;
            case NotificationName.RewardedAd:
                if (Economy.GetTotalPlayTime() < 10 * 60)
                    return false;
                if (Economy.isRewardedAdAvailable == false)
                return false;
            break;
        }
        return notifications[notificationName].IsReady();
	}

    /// <summary>
    /// Henceforth return Notification to as ready
    /// </summary>
    public void Complete(NotificationName notificationName)
    {
        // Throws KeyNotFoundException for a name that LoadSettings did not supply.
        notifications[notificationName].Complete();
        activeNotifications.Remove(notificationName);
        CustomAnalytics.LogNotificationsEvent("Count", notificationName.ToString() + " - Collected");
        if (!notifications[notificationName].everCollected)
        {
            notifications[notificationName].everCollected = true;
            CustomAnalytics.LogNotificationsEvent("User Count", notificationName.ToString() + " - Collected");
        }
    }

    /// <summary>
    /// If user dismissed notification henceforth return notification to as ready
    /// </summary>
	public void Dismiss(NotificationName notificationName)
	{
        notifications[notificationName].Dismiss();
		activeNotifications.Remove(notificationName);
        // Counts after Dismiss: with three cooldowns, a first dismissal after a completion leaves
        // 1 ("Closed Once"), a second leaves 2 ("Closed Twice"), and a third wraps to 0 and logs
        // nothing. A single-cooldown chain always wraps to 0, so it never logs these events.
        if (notifications[notificationName].currentCooldown == 1)
        {
            CustomAnalytics.LogNotificationsEvent("Count", notificationName.ToString() + " - Closed Once");
            if (!notifications[notificationName].everClosedOnce)
            {
                notifications[notificationName].everClosedOnce = true;
                CustomAnalytics.LogNotificationsEvent("User Count", notificationName.ToString() + " - Closed once");
            }
        }
        if (notifications[notificationName].currentCooldown == 2)
        {
            CustomAnalytics.LogNotificationsEvent("Count", notificationName.ToString() + " - Closed Twice");
            if (!notifications[notificationName].everClosedTwice)
            {
                notifications[notificationName].everClosedTwice = true;
                CustomAnalytics.LogNotificationsEvent("User Count", notificationName.ToString() + " - Closed Twice");
            }
        }
    }

    /// <summary>
    /// Unlike the other lookups, this one returns null and logs instead of throwing for a missing
    /// name.
    /// </summary>
    public Notification GetNotification(NotificationName notificationName)
    {
		if (notifications.ContainsKey(notificationName))
			return notifications[notificationName];

        Debug.Log("WTF : " + notificationName + " not found for NotificationsManager->GetNotification");
		return null;
    }

    /// <summary>
    /// Gets the remaining time until notification is ready
    /// </summary>
    /// <param name="notificationName">Notification name/type</param>
    /// <returns>Remaining seconds</returns>
	public int GetRemainingSeconds(NotificationName notificationName)
    {
        // Negative once the notification is ready; see Notification.GetRemainingSeconds.
        return notifications[notificationName].GetRemainingSeconds();
    }

    /// <summary>
    /// Get the reward for notification type
    /// </summary>
    /// <param name="notificationName">Notification name/type</param>
    /// <returns>Reward</returns>
    public int GetReward(NotificationName notificationName)
    {
        return notifications[notificationName].reward;
    }

    public enum NotificationName
	{
		None = 0,
		DailyReward,
		Facebook,
		Twitter,
		RewardedAd,
	}

	/// <summary>
	/// name, cooldowns, dailyLimit and reward are configuration, and the remaining fields are
	/// per-user state that Overwrite leaves alone and Encode persists.
	/// </summary>
	public class Notification
	{
		public NotificationName name;
		public List<TimeSpan> cooldowns;
        public int dailyLimit = -1;
        public int reward;

		//user data
		public bool available;
		/// <summary>
		/// The default value (DateTime.MinValue) means never completed, so the first cooldown check
		/// passes at once.
		/// </summary>
		public DateTime lastCompleted = new DateTime();
        /// <summary>
        /// Index into cooldowns of the wait that applies now; Complete resets it to 0 and Dismiss
        /// advances it.
        /// </summary>
        public int currentCooldown;
        public int dailyCount;
        public bool everAvailable;
        public bool everCollected;
        public bool everClosedOnce;
        public bool everClosedTwice;
        public bool everCheated;
        /// <summary>
        /// Separates top-level fields in Encode; arraySeperator separates the entries of the
        /// cooldown list inside one field.
        /// </summary>
        private const Char valueSeparator = ';';
		private const Char arraySeperator = '|';

		public Notification()
		{
		}

		public Notification(NotificationName name_, List<TimeSpan> cooldowns_, int dailyLimit_, int reward_, int currentCooldown_ = 0, int dailyCount_ = 0)
		{
			name = name_;
			cooldowns = cooldowns_;
			dailyLimit = dailyLimit_;
			reward = reward_;
			currentCooldown = currentCooldown_;
			dailyCount = dailyCount_;
		}

		/// <summary>
		/// Overwrite global variables without overwriting user data
		/// </summary>
		/// <param name="newNotification">new global variables</param>
		public void Overwrite(Notification newNotification)
		{
			name = newNotification.name;
			cooldowns = newNotification.cooldowns;
			dailyLimit = newNotification.dailyLimit;
			reward = newNotification.reward;
		}

		/// <summary>
		/// Field order must match Decode.
		/// </summary>
		public string Encode()
		{		
			// Writes 13 fields in this order: name, cooldowns, dailyLimit, reward, available,
			// currentCooldown, dailyCount, lastCompleted, then the five ever flags. Booleans are
			// written as True/False, and lastCompleted uses the invariant general format, which
			// keeps only whole seconds.
			System.Text.StringBuilder bodyString = new System.Text.StringBuilder();
			
			bodyString.Append(name.ToString());
			bodyString.Append(valueSeparator);

            bodyString.Append(Utils.EncodeTimeSpanList(cooldowns, arraySeperator));
			bodyString.Append(valueSeparator);

            bodyString.Append(dailyLimit.ToString());
            bodyString.Append(valueSeparator);

            bodyString.Append(reward.ToString());
            bodyString.Append(valueSeparator);

			bodyString.Append(available.ToString());
			bodyString.Append(valueSeparator);

			bodyString.Append(currentCooldown.ToString());
			bodyString.Append(valueSeparator);

            bodyString.Append(dailyCount.ToString());
            bodyString.Append(valueSeparator);

            bodyString.Append(lastCompleted.ToString(CultureInfo.InvariantCulture));
            bodyString.Append(valueSeparator);

            bodyString.Append(everAvailable.ToString());
            bodyString.Append(valueSeparator);

            bodyString.Append(everCollected.ToString());
            bodyString.Append(valueSeparator);

            bodyString.Append(everClosedOnce.ToString());
            bodyString.Append(valueSeparator);

            bodyString.Append(everClosedTwice.ToString());
            bodyString.Append(valueSeparator);

            bodyString.Append(everCheated.ToString());

            return bodyString.ToString();
		}

		public bool Decode(string encoded)
		{	
			// A null or empty string decodes nothing and leaves every field unchanged.
			if (encoded == null || encoded == string.Empty)
			{
                Debug.Log("Notification->Decode : encoded is empty");
				return false;
			}
			
			string[] values = encoded.Split(valueSeparator);

			if (values == null)
			{
                Debug.Log("Notification->Decode : values is null");
				return false;
			}

			int i = 0;

			// The first four fields are mandatory and the rest are optional, so a shorter string
			// still decodes and keeps the current values for the missing fields. Fields parsed
			// before a failure stay overwritten even when false is returned.
			if (i < values.Length)
			{
				try
				{
					// Enum.Parse throws ArgumentException for an unknown name, which becomes a
					// false return.
					name = (NotificationName)Enum.Parse(typeof(NotificationName), values[i]);
				}
				catch (ArgumentException)
				{				
                    Debug.Log("Notification->Decode : could not decode name");
					return false;
				}
			}
			else
			{
                Debug.Log("Notification->Decode : mandatory value not found at index " + i);
				return false;
			}
			i++;
			
			if (i < values.Length)
			{
				// Decoded with the same separator that Encode used for the list.
				if (!Utils.DecodeTimeSpanList(values[i], out cooldowns, arraySeperator))
				{
                    Debug.Log("Notification->Decode : could not decode cooldowns");
					return false;
				}
			}
			else
			{
                Debug.Log("Notification->Decode : mandatory value not found at index " + i);
				return false;
			}
			i++;
						
			if (i < values.Length)
			{
				if (!Int32.TryParse(values[i], out dailyLimit))
				{
                    Debug.Log("Notification->Decode : could not decode dailyLimit");
					return false;
				}
			}
			else
			{
                Debug.Log("Notification->Decode : mandatory value not found at index " + i);
				return false;
			}
			i++;

            if (i < values.Length)
		    {
			    if (!Int32.TryParse(values[i], out reward))
			    {
                    Debug.Log("Notification->Decode : could not decode reward");
				    return false;
			    }
		    }
		    else
		    {
                Debug.Log("Notification->Decode : mandatory value not found at index " + i);
			    return false;
		    }
            i++;
			
			if (i < values.Length)
			{
				if (!Boolean.TryParse(values[i], out available))
				{
                    Debug.Log("Notification->Decode : could not decode available");
					return false;
				}
			}
			i++;	

			if (i < values.Length)
			{
				if (!Int32.TryParse(values[i], out currentCooldown))
				{
                    Debug.Log("Notification->Decode : could not decode currentCooldown");
					return false;
				}
			}
			i++;

            if (i < values.Length)
            {
                if (!Int32.TryParse(values[i], out dailyCount))
                {
                    Debug.Log("Notification->Decode : could not decode dailyCount");
                    return false;
                }
            }
            i++;

            if (i < values.Length)
            {
                // Parsed with the invariant culture to match Encode, so the saved value reads back
                // the same on any device locale.
                if (!DateTime.TryParse(values[i], CultureInfo.InvariantCulture, DateTimeStyles.None, out lastCompleted))
                {
                    Debug.Log("Notification->Decode : could not decode lastCompleted");
                    return false;
                }
            }
            i++;

            if (i < values.Length)
            {
                if (!Boolean.TryParse(values[i], out everAvailable))
                {
                    Debug.Log("Notification->Decode : could not decode everAvailable");
                    return false;
                }
            }
            i++;

            if (i < values.Length)
            {
                if (!Boolean.TryParse(values[i], out everCollected))
                {
                    Debug.Log("Notification->Decode : could not decode everCollected");
                    return false;
                }
            }
            i++;

            if (i < values.Length)
            {
                if (!Boolean.TryParse(values[i], out everClosedOnce))
                {
                    Debug.Log("Notification->Decode : could not decode everClosedOnce");
                    return false;
                }
            }
            i++;

            if (i < values.Length)
            {
                if (!Boolean.TryParse(values[i], out everClosedTwice))
                {
                    Debug.Log("Notification->Decode : could not decode everClosedTwice");
                    return false;
                }
            }
            i++;

            if (i < values.Length)
            {
                if (!Boolean.TryParse(values[i], out everCheated))
                {
                    Debug.Log("Notification->Decode : could not decode everCheated");
                    return false;
                }
            }
            i++;

            // Success also covers strings with extra trailing fields, which are ignored.
            return true;
		}

		/// <summary>
		/// Debug dump; TrimEnd drops the trailing ", " after the last cooldown. lastCompleted is
		/// formatted in the current culture here, unlike in Encode.
		/// </summary>
		public override string ToString()
		{
			string output = "\n    Notification:";
			output += "\n\t name: " + name;
			output += "\n\t cooldowns:";
            if (cooldowns != null)
            {
                foreach (TimeSpan time in cooldowns)
                    output += time.ToString() + ", ";
            }
            else
                output += "NULL";
			char[] chars = {',', ' '};
			output = output.TrimEnd(chars);
            output += "\n\t dailyLimit: " + dailyLimit;
            output += "\n\t reward: " + reward;
			output += "\n\t\t USER DATA:";
			
			output += "\n\t\t available: " + available;

			output += "\n\t\t currentCooldown: " + currentCooldown;

            output += "\n\t\t dailyCount: " + dailyCount;

			output += "\n\t\t lastCompleted: " + lastCompleted.ToString();

            output += "\n\t\t everAvailable: " + everAvailable.ToString();

            output += "\n\t\t everCollected: " + everCollected.ToString();

            output += "\n\t\t everClosedOnce: " + everClosedOnce.ToString();

            output += "\n\t\t everClosedTwice: " + everClosedTwice.ToString();

            output += "\n\t\t everCheated: " + everCheated.ToString();

            output += "\n ";
			return output;
		}

        /// <summary>
        /// Returns the time needed to wait for the next performing of notification's action
        /// </summary>
        /// <returns></returns>
        public TimeSpan GetCooldown()
		{
            // Before its first collection, DailyReward waits a fixed 15 minutes whatever its chain
            // says. Otherwise currentCooldown must index into cooldowns, which IsReady ensures
            // before calling this.
            if (!everCollected && name == NotificationName.DailyReward)
                return TimeSpan.FromMinutes(15.0d);
            return cooldowns[currentCooldown];
		}

        /// <summary>
        /// Checks cooldown and daily limits
        /// </summary>
        /// <returns>TRUE if under available and daily limit is not reached</returns>
		public bool IsReady ()
		{
            // A dailyLimit of zero or less means no limit. The stored count is reset first when
            // the last completion was on an earlier day.
            CheckForDailyLimitReset();
            // With RewardedAd's limit of 10, the tenth completion of a UTC day blocks it until
            // CheckForDailyLimitReset sees a later date.
            if (dailyLimit > 0 && dailyCount >= dailyLimit)
                return false;

            // Keeps the index valid when the stored index exceeds the current chain, for example
            // after Overwrite shortened it.
            if (currentCooldown >= cooldowns.Count)
                currentCooldown = 0;

            if(cooldowns.Count > 0)
            {
                // Ready once now reaches lastCompleted plus the cooldown: a completion at 12:00
                // UTC with a 30-minute cooldown is ready from 12:30 UTC. An empty chain skips the
                // timer.
                if (DateTime.UtcNow.CompareTo(lastCompleted.Add(GetCooldown())) < 0)
                    return false;
            }

			return true;
		}

        /// <summary>
        /// Invoke when notification action has been completed
        /// </summary>
        public void Complete()
        {
            // Clearing available makes RefreshActiveNotifications run the full readiness check
            // again.
            available = false;

            //DAILY LIMIT RESET
            CheckForDailyLimitReset();

            // The reset check runs first, so the first completion on a new day counts as 1, not as
            // one more on top of yesterday's total.
            dailyCount++;
            lastCompleted = DateTime.UtcNow;
            // A completion restarts the chain at its shortest, first wait.
            currentCooldown = 0;
        }

        /// <summary>
        /// Invoke when user dismisses notification
        /// </summary>
        public void Dismiss()
        {
            available = false;

            // Each dismissal moves to the next wait and wraps at the end. For RewardedAd,
            // dismissing at index 0 gives 30 minutes, then 48 hours, then 1 minute again. A
            // dismissal restarts the timer but does not count toward the daily limit.
            currentCooldown++;
            if (currentCooldown >= cooldowns.Count)
                currentCooldown = 0;
            lastCompleted = DateTime.UtcNow;
        }

        /// <summary>
        /// Gets remaining time until notification is ready (last completed + cooldown - now)
        /// </summary>
        /// <returns>Remaining seconds</returns>
        public int GetRemainingSeconds()
		{
            // The result is floored: 90.4 seconds left gives 90, and a notification already past
            // its cooldown gives a negative value. An empty chain returns 0.
            if (cooldowns.Count > 0)
                return Mathf.FloorToInt((float)lastCompleted.Add(GetCooldown()).Subtract(DateTime.UtcNow).TotalSeconds);
            else
                return 0;
        }

        /// <summary>
        /// Reset daily counter if it's the next day
        /// </summary>
		public void CheckForDailyLimitReset()
		{
			// Nothing to reset when there is no count or no recorded completion.
			if (dailyCount == 0)
				return;
			if (lastCompleted == default(DateTime))
				return;
			
			DateTime now = DateTime.UtcNow.Date;
			// Dates are compared as UTC days. The count resets only when the last completion falls
			// on an earlier day; a completion dated in the future keeps the count.
			if (lastCompleted.Date != now)
			{
				if (lastCompleted.Date.CompareTo(now) < 0)
				{
					dailyCount = 0;
				}
			}
		}
	}
}
