using Xamarin.Forms;

namespace FinanceManager.Helpers
{
    /// <summary>
    /// Hands the ad calls to the platform's IDeviceHelper; with none registered they do nothing.
    /// </summary>
    public static class GetDeviceInfo
    {
        public static void PrepareInterstitialAd()
        {
            DependencyService.Get<IDeviceHelper>()?.PrepareInterstitialAd();
        }

        public static void ShowInterstitialAds()
        {
            DependencyService.Get<IDeviceHelper>()?.ShowInterstitialAd();
        }
    }
}
