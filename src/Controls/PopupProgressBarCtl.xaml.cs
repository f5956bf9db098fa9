/*
 * Code-behind for a ContentView whose XAML layout is compiled at build time and loaded by its
 * constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FinanceManager.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopupProgressBarCtl : ContentView
    {
        public PopupProgressBarCtl()
        {
            // Builds the child controls declared in the XAML; without this call the view stays
            // empty.
            InitializeComponent();
        }
    }
}
