// Stand-in for the Heyzap SDK's HZInterstitialAd: interstitial ads (available again at once after a show).
namespace Heyzap
{
    public static class HZInterstitialAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);

        internal static HZAdStandIn ad = new HZAdStandIn("interstitial", true, "hide");

        public static void SetDisplayListener(AdDisplayListener listener)
        {
            ad.listener = (adState, adTag) => listener(adState, adTag);
        }

        public static bool IsAvailable()
        {
            return ad.available;
        }

        public static void Show()
        {
            ad.Show();
        }
    }
}
