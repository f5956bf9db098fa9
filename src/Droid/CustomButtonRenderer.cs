/*
 * Draws the custom button on Android with no shadow at all. After base setup it sets elevation to
 * zero, drops the state list animator that changes elevation on press, and sets a zero-radius text
 * shadow in the element's shadow color.
 */
using Android.Content;
using FinanceManager.Controls;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(FinanceManager.Controls.CustomButton), typeof(FinanceManager.Droid.CustomButtonRenderer))]

namespace FinanceManager.Droid
{
    //Remove button shadow
    public class CustomButtonRenderer : ButtonRenderer
    {
        public CustomButtonRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Button> e)
        {
            base.OnElementChanged(e);
            // Returns on detach, when there is no new element to style.
            if (e.NewElement == null)
                return;

            Control.Elevation = 0f;
            Control.StateListAnimator = null;
            Control.SetShadowLayer(0, 0, 0, ((CustomButton)Element).TextShadowColor.ToAndroid());
        }
    }

}
