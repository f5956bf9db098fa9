/*
 * Provides the Android side of the device helper through the dependency service. Most members are
 * placeholders: the identity lookups return fixed strings, and the login and notification methods
 * do nothing. The interstitial ad must be prepared before it is shown.
 */
using Android.App;
using FinanceManager.Droid;
using FinanceManager.Helpers;
using System;

[assembly: Xamarin.Forms.Dependency(typeof(DeviceService))]

namespace FinanceManager.Droid
{
    public class DeviceService : IDeviceHelper
    {
        /// <summary>
        /// Static, so an ad prepared through one service instance can be shown through another.
        /// Each call to prepare replaces it with a new ad.
        /// </summary>
        static Android.Gms.Ads.InterstitialAd _ad;

        public void FaceBookLogin()
        {
        }

        public string GetDeviceID()
        {
            return "Android";
        }

        public string GetIMEINumber()
        {
            return "";
        }

        public string GetMyPhoneNumber()
        {
            return "";
        }

        public void GoogleLogin()
        {
        }

        public void MyLocalNotification(string title, string text, DateTime time)
        {
        }

        public void PrepareInterstitialAd()
        {
            Android.Content.Context context = Android.App.Application.Context;

            _ad = new Android.Gms.Ads.InterstitialAd(context);

            _ad.AdUnitId = MainActivity.AdMobINI;

            var adListener = new InterstitialAdListener(_ad);

            adListener.OnAdLoaded();
            _ad.AdListener = adListener;

            var requestbuilder = new Android.Gms.Ads.AdRequest.Builder();
            _ad.LoadAd(requestbuilder.Build());
        }

        /// <summary>
        /// Shows the ad only once it has loaded and catches any exception, so a call made before
        /// preparation does nothing.
        /// </summary>
        public void ShowInterstitialAd()
        {
            try
            {
                if (_ad.IsLoaded)
                {
                    _ad.Show();
                }
            }
            catch (Exception)
            {
                
            }
        }



    }
    /// <summary>
    /// Keeps a reference to its ad and passes only the loaded callback on to the base listener.
    /// </summary>
    internal class InterstitialAdListener : Android.Gms.Ads.AdListener
    {
        readonly Android.Gms.Ads.InterstitialAd _ad;

        public InterstitialAdListener(Android.Gms.Ads.InterstitialAd ad)
        {
            _ad = ad;
        }

        public override void OnAdLoaded()
        {
            base.OnAdLoaded();
        }

    }
}
