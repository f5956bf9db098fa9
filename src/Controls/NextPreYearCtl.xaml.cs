/*
 * Holds a year, starting at the current one, that left and right taps step back or forward by one,
 * relabelling and then raising RefreshData so handlers can read the new Year.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FinanceManager.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NextPreYearCtl : ContentView
	{
        DateTime dt;
        public event EventHandler RefreshData;
        public NextPreYearCtl()
        {
            InitializeComponent();
            dt = DateTime.Now;
            lblDate.Text = $"Year {dt.Year}";
        }
        public int Year
        {
            get
            {
                return dt.Year;
            }
        }

        private void TapGestureRecognizerLeft_Tapped(object sender, EventArgs e)
        {
            dt = dt.AddYears(-1);
            lblDate.Text = $"Year {dt.Year}";
            // Forwards the tap's sender and arguments, not this control, so handlers must read
            // Year from the control itself.
            RefreshData?.Invoke(sender, e);
        }

        private void TapGestureRecognizerRight_Tapped(object sender, EventArgs e)
        {
            dt = dt.AddYears(1);
            lblDate.Text = $"Year {dt.Year}";
            RefreshData?.Invoke(sender, e);
        }
    }
}
