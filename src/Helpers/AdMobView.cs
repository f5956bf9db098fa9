using Xamarin.Forms;

namespace FinanceManager.Helpers
{
    /// <summary>
    /// Place of the banner ad; the platform's AdMobRenderer draws the ad into it.
    /// </summary>
    public class AdMobView : View
    {
    }
}
