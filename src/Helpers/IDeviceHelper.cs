namespace FinanceManager.Helpers
{
    /// <summary>
    /// Device services that the platform registers in DependencyService.
    /// </summary>
    public interface IDeviceHelper
    {
        void PrepareInterstitialAd();
        void ShowInterstitialAd();
    }
}
