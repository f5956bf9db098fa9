/*
 * Starts the app as the launcher activity, locked to portrait, which handles screen size and
 * orientation changes itself instead of being recreated. On creation it sets the toolbar layout,
 * runs base setup, initializes Xamarin.Forms and the OxyPlot renderers, and then loads the shared
 * application. The banner renderer and the interstitial service read the activity's static ad unit
 * ids.
 */
using Android.App;
using Android.Widget;
using Android.OS;
using FinanceManager.Droid;
using Android.Animation;
using Android;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.Provider;
using FinanceManager.Helpers;

namespace FinanceManager.Droid
{
    [Activity(Label = "Finance Manager", 
              Icon = "@drawable/icon", 
              Theme = "@style/MyTheme",
              MainLauncher = true,
              ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, ScreenOrientation = ScreenOrientation.Portrait)]
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        public static Activity activity;
        public static string AdmobBanner = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
        public static string AdMobINI = "ca-app-pub-XXXXXXXXXXXXXXXX/YYYYYYYYYY";        
        protected override void OnCreate(Bundle bundle)
        {
            // Set before base.OnCreate, which uses this layout to build the toolbar.
            Xamarin.Forms.Platform.Android.FormsAppCompatActivity.ToolbarResource = Resource.Layout.toolbar;

            base.OnCreate(bundle);
            Xamarin.Forms.Forms.Init(this, bundle);
            OxyPlot.Xamarin.Forms.Platform.Android.PlotViewRenderer.Init();

            LoadApplication(new App());
        }

    }
}
