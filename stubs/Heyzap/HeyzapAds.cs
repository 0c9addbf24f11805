// Stand-in for the Heyzap SDK's HeyzapAds (start-up only; interstitials are ready once started).
using UnityEngine;

namespace Heyzap
{
    public static class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;

        public static void Start(string publisherId, int options)
        {
            Debug.Log("HeyzapAds.Start " + publisherId);
            HZInterstitialAd.ad.available = true;
        }
    }
}
