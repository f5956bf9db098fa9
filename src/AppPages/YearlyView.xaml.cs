/*
 * Shows one project's monthly expense and income for the year chosen in the picker, with summed
 * totals. Each time the page appears or the picker refreshes, loadYearlyData runs: it shows an
 * overlay, zeroes the totals, fetches that year from the web service, and fills the list when the
 * status is "100".
 */
using FinanceManager.Helpers;
using FinanceManager.WebService;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FinanceManager.AppPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class YearlyView : ContentPage
    {
        int ProjectID;
        List<GetUserProjectYearlyData_Result> lstMonths = new List<GetUserProjectYearlyData_Result>();
        /// <summary>
        /// Raised once per load, so after the await a load can tell whether a newer one began.
        /// </summary>
        int loads = 0;
        public YearlyView(int projectID)
        {
            InitializeComponent();
            ProjectID = projectID;
        }
        protected override void OnAppearing()
        {
            Title = "Yearly View";
            loadYearlyData();
        }
        private void picker_RefreshData(object sender, EventArgs e)
        {
            loadYearlyData();
        }
        private async void loadYearlyData()
        {
            lstMonths.Clear();
            overlay.IsVisible = true;
            decimal expense = 0;
            decimal income = 0;
            // Totals show 0.00 while loading, so the previous year's sums never sit beside the new
            // year.
            lblTotalExpense.Text = string.Format("{0:0.00}", expense);
            lblTotalIncome.Text = string.Format("{0:0.00}", income);
            int load = ++loads;
            ServiceHelper serviceHelper = new ServiceHelper();
            var result = await serviceHelper.GetProjectYearlyExpenseIncome(Helper.getInstance.GetUserDBID(),ProjectID,picker.Year,0);
            // A load started after this one shows its own year, so this answer is dropped.
            if (load != loads)
                return;
            // Only the newest load reaches this, so a stale answer never hides the overlay.
            overlay.IsVisible = false;
            if (result.Status.Equals("100"))
            {
                var lstMonths = JsonConvert.DeserializeObject<List<GetUserProjectYearlyData_Result>>(result.Data);
                listviewExpenes.ItemsSource = lstMonths;
                foreach (var item in lstMonths)
                {
                    // For example, months with expenses 100.50 and 200 give a total of 300.50.
                    expense = expense + item.Expense;
                    income = income + item.Income;
                }
                lblTotalExpense.Text = string.Format("{0:0.00}", expense);
                lblTotalIncome.Text = string.Format("{0:0.00}", income);
                // An empty result still clears the list and leaves both totals at 0.00.
                if (lstMonths.Count <= 0)
                {
                    overlayMessage.ShowMessage("No data found.", false, "Info");
                }
            }
            else
            {
                // Any other status leaves the list's previous items in place.
                overlayMessage.ShowMessage(MessageHelper.ServiceError, false, true);
            }
        }
    }
}
