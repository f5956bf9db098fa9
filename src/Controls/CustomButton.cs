using Xamarin.Forms;

namespace FinanceManager.Controls
{
    /// <summary>
    /// A Button whose text shadow colour the platform renderer applies.
    /// </summary>
    public class CustomButton : Button
    {
        public static readonly BindableProperty TextShadowColorProperty =
            BindableProperty.Create(nameof(TextShadowColor), typeof(Color), typeof(CustomButton), Color.Transparent);

        public Color TextShadowColor
        {
            get { return (Color)GetValue(TextShadowColorProperty); }
            set { SetValue(TextShadowColorProperty, value); }
        }
    }
}
