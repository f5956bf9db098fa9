/*
 * Shows the current user's project income and expense totals for the month and year chosen in the
 * picker, fetched from a web service. Each time the page appears, and each time the picker
 * refreshes, a new load starts. The load resets the totals, shows an overlay and awaits the
 * service. Only the most recent load updates the labels and the list.
 */
using FinanceManager.Helpers;
using FinanceManager.WebService;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FinanceManager.AppPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Summary : ContentPage
    {
        private List<GetUserProjectExpenseIncome_Result> lst = new List<GetUserProjectExpenseIncome_Result>();
        /// <summary>
        /// Counts the loads started so far; each load keeps its own number to compare against this
        /// count after the await.
        /// </summary>
        int loads = 0;
        public Summary()
        {
            InitializeComponent();
        }
        protected override void OnAppearing()
        {

            this.Title = "Finance Manager";
            loadProjectIncomeExpenseData();

        }
        private void picker_RefreshData(object sender, EventArgs e)
        {
            loadProjectIncomeExpenseData();
        }
        private async void loadProjectIncomeExpenseData()
        {
            lst.Clear();
            lblTotalExpense.Text = "0.00";
            lblTotalIncome.Text = "0.00";
            overlay.IsVisible = true;
            int load = ++loads;
            ServiceHelper webService = new ServiceHelper();
            ServiceResponse objResponse = await webService.GetProjectMonthlyIncomeExpense(Helper.getInstance.GetUserDBID(), picker.Month, picker.Year);
            // A load started after this one shows its own month, so this answer is dropped.
            if (load != loads)
                return;
            // Only the newest load reaches this line, so a load that has been replaced never hides
            // the overlay of the load that replaced it.
            overlay.IsVisible = false;
            if (objResponse.Status.Equals("100"))
            {
                // The totals add up every row in decimal and are shown to two places. For example,
                // expenses of 10.50 and 4.25 show as 14.75.
                decimal totalIn = 0.0M, totalOut = 0.0M;
                List<GetUserProjectExpenseIncome_Result> data = JsonConvert.DeserializeObject<List<GetUserProjectExpenseIncome_Result>>(objResponse.Data);
                foreach (GetUserProjectExpenseIncome_Result d in data)
                {
                    totalOut = totalOut + d.TotalExpense;
                    totalIn = totalIn + d.TotalIncome;
                }
                lblTotalExpense.Text =  string.Format("{0:0.00}", totalOut);
                lblTotalIncome.Text = string.Format("{0:0.00}", totalIn);
                ItemsListView.ItemsSource = null;
                ItemsListView.ItemsSource = data;
            }
            else
            {

                // On failure the totals stay at the 0.00 set above, and the list keeps whatever
                // rows it had before.
                overlayMessage.ShowMessage(MessageHelper.ServiceError, false, true);

            }
        }

    }
}
