/*
 * Holds one selected date, shows it as day, month name and year, and lets the user step it a day
 * back or forward or pick one from a date picker opened by a tap. Every change made through the UI
 * rewrites the label and raises RefreshData so the host can reload; setting SelDate from code
 * updates only the label.
 */
using FinanceManager.Helpers;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FinanceManager.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NextPreDayCtl : ContentView
    {
        /// <summary>
        /// Starts at DateTime.Now, time of day included; AddDays keeps that time.
        /// </summary>
        DateTime dt;

        public NextPreDayCtl()
        {
            InitializeComponent();
            dt = DateTime.Now;

            lblDate.Text = string.Format("{0} {1} {2}", dt.Day, CommonFun.GetMonthName(dt.Month), dt.Year);
            datePicker.Date = dt;
        }

        public event EventHandler RefreshData;

        /// <summary>
        /// Raises no RefreshData and leaves the picker unchanged.
        /// </summary>
        public DateTime SelDate { get { return dt; } set { dt = value; lblDate.Text = string.Format("{0} {1} {2}", dt.Day, CommonFun.GetMonthName(dt.Month), dt.Year); } }

        public string SelectedDate
        {
            get
            {
                // Same parts as the label but joined by hyphens, with day unpadded.
                return string.Format("{0}-{1}-{2}", dt.Day, CommonFun.GetMonthName(dt.Month), dt.Year);
            }
        }

        private void TapGestureRecognizerLeft_Tapped(object sender, EventArgs e)
        {
            dt = dt.AddDays(-1);
            lblDate.Text = string.Format("{0} {1} {2}", dt.Day, CommonFun.GetMonthName(dt.Month), dt.Year); 
            RefreshData?.Invoke(sender, e);
        }

        private void TapGestureRecognizerRight_Tapped(object sender, EventArgs e)
        {
            dt = dt.AddDays(1);
            lblDate.Text = string.Format("{0} {1} {2}", dt.Day, CommonFun.GetMonthName(dt.Month), dt.Year);
            RefreshData?.Invoke(sender, e);
        }

        private void TapGestureRecognizerCal_Tapped(object sender, EventArgs e)
        {
            // Arrow taps and SelDate change dt without touching the picker, so it is resynced
            // before it opens.
            datePicker.Date = dt;
            datePicker.Focus();
        }

        private void datePicker_DateSelected(object sender, DateChangedEventArgs e)
        {
            dt = datePicker.Date;
            lblDate.Text = string.Format("{0} {1} {2}", dt.Day, CommonFun.GetMonthName(dt.Month), dt.Year);
            RefreshData?.Invoke(sender, e);
        }
    }
}
