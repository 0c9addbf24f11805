/*
 * Wraps the Heyzap SDK to decide when and which ads to show at named places in the game, and turns
 * SDK callbacks into game events. The constructor starts the SDK, registers one display listener
 * per ad kind and prefetches video and rewarded ads. LoadSettings must then supply the
 * per-location rules before CanShowAd or ShowAd are used. Each AdLocation holds its enable flag,
 * cooldown and focus delay, and for Combined locations the type that ShowAd will show next,
 * flipped on every call. The listeners set the shared Globals.appBackgroundReason while an ad
 * covers the game, and raise the public delegate fields when something is subscribed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdManager
{
    /// <summary>
    /// Per-location rules, filled only by LoadSettings. The field stays null until settings with a
    /// non-null adLocations arrive; until then CanShowAd answers false and ShowAd throws.
    /// </summary>
    private Dictionary<AdLocationName, AdLocation> adLocations;

    /// <summary>
    /// These public delegate fields act as events, and every raise below checks for null first, so
    /// leaving one unsubscribed is allowed. They are plain fields, so assigning with = replaces
    /// earlier subscribers while += adds to them.
    /// </summary>
    public InterstitialAdFetchSuccessEventListener InterstitialAdFetchSuccessEvent;
    public VideoAdFetchSuccessEventListener VideoAdFetchSuccessEvent;
    public RewardedVideoFetchSuccessEventListener RewardedVideoFetchSuccessEvent;
    public RewardedVideoFinishedEventListener RewardedVideoFinishedEvent;
    public AdAudioStartedEventListener AdAudioStartedEvent;
    public AdAudioFinishedEventListener AdAudioFinishedEvent;
    /// <summary>
    /// Raised when an interstitial or video is hidden or fails, when a rewarded ad fails, and by
    /// ShowRewardedAd when no rewarded ad is ready.
    /// </summary>
    public FinishedWatchingAdEventListener FinishedWatchingAdEvent;

    private string publisherId = "YOUR_HEYZAP_PUBLISHER_ID";

    public AdManager ()
	{
        // The SDK is started first, then the three display listeners are set, and only then are
        // video and rewarded ads fetched, so the "available" callbacks those fetches produce reach
        // VideoAdListener and RewardVideoAdListener. No explicit fetch is made here for static
        // interstitials.
        Heyzap.HeyzapAds.Start (publisherId, Heyzap.HeyzapAds.FLAG_NO_OPTIONS);

        Heyzap.HZInterstitialAd.AdDisplayListener staticAdDelegate = new Heyzap.HZInterstitialAd.AdDisplayListener (InterstitialAdListener);
        Heyzap.HZInterstitialAd.SetDisplayListener (staticAdDelegate);

        Heyzap.HZVideoAd.AdDisplayListener videoAdDelegate = new Heyzap.HZVideoAd.AdDisplayListener (VideoAdListener);
        Heyzap.HZVideoAd.SetDisplayListener (videoAdDelegate);

        Heyzap.HZIncentivizedAd.AdDisplayListener rewardAdDelegate = new Heyzap.HZIncentivizedAd.AdDisplayListener (RewardVideoAdListener);
        Heyzap.HZIncentivizedAd.SetDisplayListener (rewardAdDelegate);

        Heyzap.HZVideoAd.Fetch ();
        Heyzap.HZIncentivizedAd.Fetch ();
	}

    #region default locations

    /// <summary>
    /// Ready-made rules keyed by location; the numbers are cooldown seconds and focus-delay
    /// seconds. PlayerDeath, for example, waits 480 s since its last ad and 240 s since the app
    /// regained focus. These objects are static and shared, so if they are handed to LoadSettings,
    /// the lastDateShown and typeToShow changes that ShowAd makes stay on them.
    /// </summary>
    public static Dictionary<AdLocationName, AdLocation> defaultAdLocations = new Dictionary<AdLocationName, AdLocation>()
    {
        { AdLocationName.PlayerDeath,   new AdLocation  (true,    480,    240,    InterstitialAdType.Static) },
        { AdLocationName.BackToMenu,    new AdLocation  (true,    240,    90,     InterstitialAdType.Combined) },
        { AdLocationName.LevelReset,    new AdLocation  (true,    360,    120,    InterstitialAdType.Static) },
    };

    #endregion

    /// <summary>
    /// Mutable rule and state for one location. AdLocation is a class, so LoadSettings copies
    /// references, and the updates ShowAd makes are visible to every holder of the same object.
    /// </summary>
    public class AdLocation
    {
        public bool enabled;
        /*
         *  cooldown - ad doesn't show if user had a ad on the same location in the past 'cooldown' seconds
         */
        public int cooldown;
        /*
         * AppFocusDelay - ad doesn't show if app focus was not taken by plugin for 'AppFocusDelay' seconds
         */
        public int appFocusDelay;
        /*
         *  if 'type' = InterstitialAdType.Combined - 'typeToShow' toggles between 'Static' and 'Video' on each usage
         *            = InterstitialAdType.Video or InterstitialAdType.Static - 'typeToShow' = 'type'
         */
        public InterstitialAdType type;
        /// <summary>
        /// Set to DateTime.UtcNow by ShowAd only on the branches that actually call Show, so an
        /// unavailable ad leaves it unchanged.
        /// </summary>
        public DateTime lastDateShown;
        /// <summary>
        /// Type to show next. For a Combined location it is Static or Video, as set by the
        /// constructor and flipped by ShowAd.
        /// </summary>
        public InterstitialAdType typeToShow;


        /// <summary>
        /// Leaves every field at its default: disabled, zero cooldown and delay, type Static (enum
        /// value 0), and DateTime.MinValue. Such a location fails CanShowAd until enabled is set.
        /// </summary>
        public AdLocation ()
        {

        }

        /// <summary>
        /// lastDate defaults to default(DateTime), which is DateTime.MinValue, so a new location
        /// carries no record of a past show.
        /// </summary>
        public AdLocation (bool isEnabled, int cd, int delay, InterstitialAdType adType = InterstitialAdType.Static, DateTime lastDate = default(DateTime))
        {
            this.enabled = isEnabled;
            this.cooldown = cd;
            this.appFocusDelay = delay;
            this.type = adType;
            this.typeToShow = adType;
            this.lastDateShown = lastDate;

            // A Combined location starts on Static, so its first ShowAd tries a static
            // interstitial and then switches to Video.
            if (this.type == InterstitialAdType.Combined)
                this.typeToShow = InterstitialAdType.Static;
        }
    }

    #region public methods
    /// <summary>
    /// Replaces the whole table with a fresh dictionary built from settings. Null settings or a
    /// null list leave the previous table, possibly null, in place. Entries go in with Add, so a
    /// repeated key, if the source holds one, throws ArgumentException after the table has already
    /// been swapped and partly filled.
    /// </summary>
    public void LoadSettings (EconomyVariableSettings settings)
    {
        if (settings != null)
        {
            if (settings.adLocations != null)
            {
                adLocations = new Dictionary<AdLocationName, AdLocation>();
                foreach (KeyValuePair<AdLocationName, AdLocation> kvp in settings.adLocations)
                {
                    adLocations.Add(kvp.Key, kvp.Value);
                }
            }
        }
    }

    /// <summary>
    /// Every check must pass: the table is loaded, the network is reachable, the location is known
    /// and enabled, the SDK has the ad type in typeToShow ready, and both time windows have
    /// elapsed. The first failing check returns false.
    /// </summary>
    public bool CanShowAd(AdLocationName adLocationName, DateTime lastTimeShown, DateTime timeAppReceivedFocus)
    {
        if (adLocations == null)
        {
            Debug.Log("No ad locations!");
            return false;
        }

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.Log("No network connection!");
            return false;
        }

        // A location missing from the loaded table gives false, including None unless settings
        // list it.
        if (adLocations.ContainsKey (adLocationName))
        {
            if (!adLocations[adLocationName].enabled)
                return false;

            // Availability is checked for typeToShow, which for a Combined location is the type
            // its next ShowAd will use. Any value other than Static or Video skips the SDK check.
            InterstitialAdType adToShow = adLocations[adLocationName].typeToShow;
            if (adToShow == InterstitialAdType.Static)
            {
                if (!Heyzap.HZInterstitialAd.IsAvailable ())
                {
                    return false;
                }
            } 
            else if (adToShow == InterstitialAdType.Video)
            {
                if (!Heyzap.HZVideoAd.IsAvailable ())
                {
                    return false;
                }
            }
        } 
        else
        {
            return false;
        }

        // -1 is lower, 0 is equal, 1 bigger
        // The cooldown uses the caller's lastTimeShown, not the stored lastDateShown. Example:
        // shown at 12:00:00 with a cooldown of 480 means allowed from 12:08:00. Equal times count
        // as elapsed.
        int cooldownCmp = DateTime.UtcNow.CompareTo (lastTimeShown.AddSeconds (adLocations[adLocationName].cooldown));

        // The focus delay uses the same rule. For example, with focus regained at 10:00:00 and
        // appFocusDelay 240, the ad is allowed from 10:04:00. Both comparisons are against
        // DateTime.UtcNow, so an argument in local time shifts the windows by the UTC offset.
        int appFocusDelayTimeCmp = DateTime.UtcNow.CompareTo (timeAppReceivedFocus.AddSeconds (adLocations [adLocationName].appFocusDelay));

        // Both windows must be open at once; if either comparison is still negative, the answer is
        // false.
        return (cooldownCmp >= 0 && appFocusDelayTimeCmp >= 0);
    }

    /// <summary>
    /// Shows directly, without location rules or lastDateShown updates; nothing happens when the
    /// SDK has no ad ready. The two methods below work the same way.
    /// </summary>
    public void JustShowInterstitialAd()
    {
        if (Heyzap.HZInterstitialAd.IsAvailable())
            Heyzap.HZInterstitialAd.Show();
    }

    public void JustShowVideoAd()
    {
        if (Heyzap.HZVideoAd.IsAvailable())
            Heyzap.HZVideoAd.Show();
    }

    public void JustShowIncentivizedAd()
    {
        if (Heyzap.HZIncentivizedAd.IsAvailable())
            Heyzap.HZIncentivizedAd.Show();
    }

    /// <summary>
    /// Precondition: adLocations is loaded and contains the name, otherwise the indexer throws. The
    /// Static and Video branches go by type and do nothing when the SDK has no ad ready.
    /// </summary>
    public void ShowAd (AdLocationName adLocationName)
    {
        InterstitialAdType interstitialType = adLocations [adLocationName].type;
        switch (interstitialType)
        {
            case InterstitialAdType.Static:
                if (Heyzap.HZInterstitialAd.IsAvailable())
                {
                    adLocations[adLocationName].lastDateShown = DateTime.UtcNow;
                    Heyzap.HZInterstitialAd.Show();
                }
                break;
            case InterstitialAdType.Video:
                if (Heyzap.HZVideoAd.IsAvailable())
                {
                    adLocations[adLocationName].lastDateShown = DateTime.UtcNow;
                    Heyzap.HZVideoAd.Show();
                }
                break;
            // Combined flips typeToShow after every call, whether or not the ad was available, so
            // a missing ad is skipped rather than retried. Example: typeToShow Static,
            // interstitial unavailable, nothing shown, and the next call tries Video.
            case InterstitialAdType.Combined:
                if (adLocations[adLocationName].typeToShow == InterstitialAdType.Static)
                {
                    if (Heyzap.HZInterstitialAd.IsAvailable())
                    {
                        Debug.Log("SHOW combined - static!");
                        adLocations[adLocationName].lastDateShown = DateTime.UtcNow;
                        Heyzap.HZInterstitialAd.Show();

                    }
                    else
                    {
                        Debug.Log("SHOW combined - static : not available!");
                    }

                    adLocations[adLocationName].typeToShow = InterstitialAdType.Video;
                }
                else
                {
                    if (Heyzap.HZVideoAd.IsAvailable())
                    {
                        Debug.Log("SHOW combined - Video!");
                        adLocations[adLocationName].lastDateShown = DateTime.UtcNow;
                        Heyzap.HZVideoAd.Show();
                    }
                    else
                    {
                        Debug.Log("SHOW combined - video : not available!");
                    }

                    adLocations[adLocationName].typeToShow = InterstitialAdType.Static;
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// When the network is up but no rewarded ad is ready, a fetch is requested so a later call may
    /// succeed. Offline it returns false without fetching.
    /// </summary>
    public bool CanShowRewardedAd()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.Log("No network connection!");
            return false;
        }

        bool available = Heyzap.HZIncentivizedAd.IsAvailable();

        if (!available)
        {
            Heyzap.HZIncentivizedAd.Fetch();
        }
        return available;
    }

    /// <summary>
    /// If nothing can be shown, FinishedWatchingAdEvent is raised at once, so a caller waiting to
    /// resume still gets it. RewardedVideoFinishedEvent is not raised on this path.
    /// </summary>
    public void ShowRewardedAd()
    {
        if (CanShowRewardedAd())
        {
            Heyzap.HZIncentivizedAd.Show();
        }
        else
        {
            if (FinishedWatchingAdEvent != null)
            {
                FinishedWatchingAdEvent();
            }
        }
   
    }

    #endregion

    #region ad events

    /// <summary>
    /// Each state string is tested separately against SDK callback names; "click" and
    /// "fetch_failed" match but do nothing.
    /// </summary>
    void InterstitialAdListener (string adState, string adTag)
    {
        if (adState.Equals ("show"))
        {
            // Records in the shared Globals.appBackgroundReason that an ad now covers the app.
            // "hide" and "failed" set it back to Unknown.
            Globals.appBackgroundReason = AppBackgroundReason.Ad;
        }
        if (adState.Equals ("hide"))
        {
            Globals.appBackgroundReason = AppBackgroundReason.Unknown;
            
            if (FinishedWatchingAdEvent != null)
            {
                FinishedWatchingAdEvent();
            }
        }
        if (adState.Equals ("click"))
        {
        }
        if (adState.Equals ("failed"))
        {
            Globals.appBackgroundReason = AppBackgroundReason.Unknown;

            if (FinishedWatchingAdEvent != null)
            {
                FinishedWatchingAdEvent();
            }
        }
        // Raised when the SDK reports an interstitial ready, whether or not anything asked for it
        // here.
        if (adState.Equals ("available"))
        {
            if (InterstitialAdFetchSuccessEvent != null)
            {
                InterstitialAdFetchSuccessEvent();
            }
        }
        if (adState.Equals ("fetch_failed"))
        {
        }
        if (adState.Equals ("audio_starting"))
        {
            if (AdAudioStartedEvent != null)
            {
                AdAudioStartedEvent();
            }
        }
        if (adState.Equals ("audio_finished"))
        {
            if (AdAudioFinishedEvent != null)
            {
                AdAudioFinishedEvent();
            }
        }
    }

    /// <summary>
    /// Same state handling as the interstitial listener, except that "available" raises
    /// VideoAdFetchSuccessEvent and "hide" also requests a fetch.
    /// </summary>
    private void VideoAdListener (string adState, string adTag)
    {
        if (adState.Equals ("show"))
        {
            Globals.appBackgroundReason = AppBackgroundReason.Ad;
        }
        if (adState.Equals ("hide"))
        {
            // Requests the next video as soon as one closes, so one is loading before the
            // following ShowAd needs it.
            Heyzap.HZVideoAd.Fetch ();
            Globals.appBackgroundReason = AppBackgroundReason.Unknown;

            if (FinishedWatchingAdEvent != null)
            {
                FinishedWatchingAdEvent();
            }
        }
        if (adState.Equals ("click"))
        {
        }
        if (adState.Equals ("failed"))
        {
            Globals.appBackgroundReason = AppBackgroundReason.Unknown;

            if (FinishedWatchingAdEvent != null)
            {
                FinishedWatchingAdEvent();
            }
        }
        if (adState.Equals ("available"))
        {
            if (VideoAdFetchSuccessEvent != null)
            {
                VideoAdFetchSuccessEvent();
            }
        }
        if (adState.Equals ("fetch_failed"))
        {
        }
        if (adState.Equals ("audio_starting"))
        {
            if (AdAudioStartedEvent != null)
            {
                AdAudioStartedEvent();
            }
        }
        if (adState.Equals ("audio_finished"))
        {
            if (AdAudioFinishedEvent != null)
            {
                AdAudioFinishedEvent();
            }
        }
    }

    /// <summary>
    /// Rewarded states differ from the other two. "hide" only refetches, while resetting the
    /// background reason and reporting the outcome happen on the incentivized_result states: true
    /// for complete, false for incomplete. "failed" still raises FinishedWatchingAdEvent.
    /// </summary>
    private void RewardVideoAdListener (string adState, string adTag)
    {
        if (adState.Equals ("show"))
        {
            // Uses RewardedAd rather than Ad, so other code reading Globals can tell a rewarded ad
            // from an interstitial.
            Globals.appBackgroundReason = AppBackgroundReason.RewardedAd;
        }
        if (adState.Equals ("hide"))
        {
            Heyzap.HZIncentivizedAd.Fetch ();
        }
        if (adState.Equals ("click"))
        {
        }
        if (adState.Equals ("failed"))
        {
            Globals.appBackgroundReason = AppBackgroundReason.Unknown;

            if (FinishedWatchingAdEvent != null)
            {
                FinishedWatchingAdEvent();
            }
        }
        if (adState.Equals ("available"))
        {
            Debug.Log("Video ad fetch !  ");
            if (RewardedVideoFetchSuccessEvent != null)
            {
                RewardedVideoFetchSuccessEvent();
            }

        }
        if (adState.Equals ("fetch_failed"))
        {
        }

        if (adState.Equals ("incentivized_result_complete"))
        {
            Globals.appBackgroundReason = AppBackgroundReason.Unknown;

            if (RewardedVideoFinishedEvent != null)
            {
                RewardedVideoFinishedEvent(true);
            }
        }
        if (adState.Equals ("incentivized_result_incomplete"))
        {
            Globals.appBackgroundReason = AppBackgroundReason.Unknown;

            if (RewardedVideoFinishedEvent != null)
            {
                RewardedVideoFinishedEvent(false);
            }
        }
        if (adState.Equals ("audio_starting"))
        {
            Debug.Log("Rewarded video : " + adState);
            if (AdAudioStartedEvent != null)
            {
                AdAudioStartedEvent();
            }
        }
        if (adState.Equals ("audio_finished"))
        {
            Debug.Log("Rewarded video : " + adState);
            if (AdAudioFinishedEvent != null)
            {
                AdAudioFinishedEvent();
            }
        }
    }
    #endregion

    public delegate void AdAudioFinishedEventListener();
    public delegate void AdAudioStartedEventListener();

    public enum AdLocationName
    {
        None = 0,
        PlayerDeath = 1,
        BackToMenu = 2,
        LevelReset = 3,
    }

    public delegate void FinishedWatchingAdEventListener();
    public delegate void InterstitialAdFetchSuccessEventListener();

    /// <summary>
    /// Static uses HZInterstitialAd and Video uses HZVideoAd. Combined alternates between the two
    /// in ShowAd, starting with Static.
    /// </summary>
    public enum InterstitialAdType
    {
        Static = 0,
        Video = 1,
        Combined = 2,
    }

    public delegate void RewardedVideoFetchSuccessEventListener();
    /// <summary>
    /// success is true only for incentivized_result_complete and false for
    /// incentivized_result_incomplete.
    /// </summary>
    public delegate void RewardedVideoFinishedEventListener(bool success);
    public delegate void VideoAdFetchSuccessEventListener();
}
