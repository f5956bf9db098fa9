/*
 * Help page built from compiled XAML that closes itself on a tap.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FinanceManager.AppPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Help : ContentPage
    {
        public Help()
        {
            InitializeComponent();
        }
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Pops the topmost modal page, meaning this page when it was shown modally.
            Navigation.PopModalAsync();
        }
    }
}
