/*
 * Ledger page whose layout comes entirely from its compiled XAML; the constructor only builds that
 * markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FinanceManager.AppPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Ledger : ContentPage
    {
        public Ledger()
        {
            InitializeComponent();
        }
    }
}
