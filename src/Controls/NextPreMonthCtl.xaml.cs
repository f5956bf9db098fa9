/*
 * Shows a month and year label that starts at the current date and steps back or forward one month
 * when either side is tapped. After each step it raises RefreshData so the host can reload data
 * for the new Month and Year.
 */
using FinanceManager.Helpers;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FinanceManager.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NextPreMonthCtl : ContentView
    {
        /// <summary>
        /// Keeps the day, so AddMonths clamps it: January 31 becomes February 28, and the day then
        /// stays 28.
        /// </summary>
        private DateTime dt;

        public event EventHandler RefreshData;

        public NextPreMonthCtl()
        {
            InitializeComponent();
            dt = DateTime.Now;
            lblDate.Text = $"{CommonFun.GetMonthName(dt.Month)} {dt.Year}";
        }

        public int Month { get { return dt.Month; } }
        public int Year { get { return dt.Year; } }

        void TapGestureRecognizerLeft_Tapped(object sender, EventArgs e)
        {
            dt = dt.AddMonths(-1);
            lblDate.Text = $"{CommonFun.GetMonthName(dt.Month)} {dt.Year}";
            // Raised after dt changes, so handlers reading Month and Year see the new month; the
            // sender passed on is the tapped recognizer.
            RefreshData?.Invoke(sender, e);
        }

        void TapGestureRecognizerRight_Tapped(object sender, EventArgs e)
        {
            dt = dt.AddMonths(1);
            lblDate.Text = $"{CommonFun.GetMonthName(dt.Month)} {dt.Year}";
            RefreshData?.Invoke(sender, e);
        }
    }
}
