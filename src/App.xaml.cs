/*
 * Sets up the Xamarin.Forms app: loads its XAML, opens on the Login page, and prepares an
 * interstitial ad when the app starts.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FinanceManager
{
    public partial class App : Application
    {
        public  App ()
        {
            // Runs before Login is created, so resources declared in App.xaml already exist when
            // that page is built.
            this.InitializeComponent();
            this.MainPage = new Login();
        }
        protected override void OnStart()
        {
            FinanceManager.Helpers.GetDeviceInfo.PrepareInterstitialAd();
        }
        protected override void OnSleep()
        {
        }
        protected override void OnResume()
        {
        }
    }
}
