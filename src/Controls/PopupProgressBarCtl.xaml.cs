using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FinanceManager.Controls
{
    [XamlCompilationAttribute(XamlCompilationOptions.Compile)]
    public partial class PopupProgressBarCtl : global::Xamarin.Forms.ContentView
    {
        /// <summary>
        /// Starts hidden from XAML; callers set IsVisible to show the overlay.
        /// </summary>
        public PopupProgressBarCtl()
        {
            // Builds the XAML tree; the overlay stays empty without this call.
            InitializeComponent();
        }
    }
}
