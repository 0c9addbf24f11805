// Stand-in for the Heyzap SDK's HZIncentivizedAd: rewarded ads (available after Fetch; a show completes the reward).
namespace Heyzap
{
    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);

        internal static HZAdStandIn ad = new HZAdStandIn("rewarded", false, "incentivized_result_complete", "hide");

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
