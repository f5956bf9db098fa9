/*
 * Shows the shared ad view on Android as a native smart banner ad. The first time the element gets
 * a renderer with no native control yet, it builds the ad view with the banner unit id from the
 * main activity, loads a default request, sets the element's height to match the banner, and
 * installs the ad as the control.
 */
using Android.Content;
using Android.Gms.Ads;
using FinanceManager.Droid;
using Xamarin.Forms.Platform.Android;
using View = Xamarin.Forms.View;

[assembly: Xamarin.Forms.ExportRenderer(typeof(FinanceManager.Helpers.AdMobView), typeof(FinanceManager.Droid.AdMobRenderer))]

namespace FinanceManager.Droid
{
public class AdMobRenderer : ViewRenderer
    {
        public AdMobRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// Converts the screen's pixel height to dp and picks a banner height band. For example,
        /// 1920 px at density 3 gives 640 dp, which falls in the middle band and returns 50.
        /// </summary>
        private int GetSmartBannerDpHeight()
        {
            //determine the screen height in dp
            var dpHeight = Resources.DisplayMetrics.HeightPixels / Resources.DisplayMetrics.Density;

            //determine the ad height for the dp height
            if (dpHeight <= 400)
            {
                return 32;
            }

            if (dpHeight > 400 && dpHeight <= 720)
            {
                return 50;
            }
            return 90;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<View> e)
        {
            // Any exception while building the ad or in the base call is swallowed, so the element
            // is left without an ad.
            try
            {

                string adMobBannerId = MainActivity.AdmobBanner;
                

                if (Control == null)
                {
                    var AdMob = new AdView(this.Context)
                    {
                        AdSize = AdSize.SmartBanner,
                        AdUnitId = adMobBannerId,
                    };

                    var requestbuilder = new AdRequest.Builder();

                    var adRequest = requestbuilder.Build();

                    AdMob.LoadAd(adRequest);
                    // The smart banner's height follows the screen, and the element requests the
                    // same height.
                    e.NewElement.HeightRequest = GetSmartBannerDpHeight();

                    SetNativeControl(AdMob);
                }
                base.OnElementChanged(e);
            }
            catch
            {
                
            }
        }

    }
}
