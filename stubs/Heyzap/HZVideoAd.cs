// Stand-in for the Heyzap SDK's HZVideoAd: video ads (available after Fetch).
namespace Heyzap
{
    public static class HZVideoAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);

        internal static HZAdStandIn ad = new HZAdStandIn("video", false, "hide");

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

        public static void Fetch()
        {
            ad.Fetch();
        }
    }
}
