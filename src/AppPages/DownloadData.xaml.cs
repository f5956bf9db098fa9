/*
 * Lets the user pick a month and a year for one project, fetches that month's records from the web
 * service, writes them to an Excel file and opens the device email composer with the file
 * attached. The constructor fills both pickers and preselects the current month and year. The
 * download handler validates the picks, shows a busy overlay around the service call, then
 * deserializes, exports and emails the data. Errors at any step are reported through the page's
 * message overlay.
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
    public partial class DownloadData : ContentPage
    {
        List<string> lstMonth = new List<string>();
        /// <summary>
        /// Holds the current year and the three before it, newest first, so a year's index equals
        /// how many years it lies before now.
        /// </summary>
        List<string> lstYear = new List<string>();
        string ProjectName = "";

        int ProjectID;
        public DownloadData(int projectID, string name)
        {
            InitializeComponent();
            ProjectID = projectID;
            ProjectName = name;
            lblPRojectName.Text = name;

            lstMonth.Add("January");
            lstMonth.Add("February");
            lstMonth.Add("March");
            lstMonth.Add("April");
            lstMonth.Add("May");
            lstMonth.Add("June");
            lstMonth.Add("July");
            lstMonth.Add("August");
            lstMonth.Add("September");
            lstMonth.Add("October");
            lstMonth.Add("November");
            lstMonth.Add("December");

            lstYear.Add(DateTime.Now.Year.ToString());
            lstYear.Add(string.Format("{0}", DateTime.Now.Year - 1));
            lstYear.Add(string.Format("{0}", DateTime.Now.Year - 2));
            lstYear.Add(string.Format("{0}", DateTime.Now.Year - 3));

            pickMonth.ItemsSource = lstMonth;
            pickyear.ItemsSource = lstYear;
            // Index 0 is the current year because of the descending order built above.
            pickyear.SelectedIndex = 0;
            // DateTime.Month runs 1 to 12, so subtracting one gives the matching zero-based index
            // in lstMonth.
            pickMonth.SelectedIndex = DateTime.Now.Month - 1;
        }
        private void picker_RefreshData(object sender, EventArgs e)
        {
            
        }
        private async void btnDownload_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (pickMonth.SelectedIndex < 0)
                {
                    overlayMessage.ShowMessage("Please select month", false, true);
                    return;
                }
                if (pickyear.SelectedIndex < 0)
                {
                    overlayMessage.ShowMessage("Please select year", false, true);
                    return;
                }
                // Converts the zero-based index back to a 1 to 12 month number, for example index
                // 2 gives 3 for March.
                int month = pickMonth.SelectedIndex + 1;
                // Rebuilds the year from the index instead of parsing the picker text, relying on
                // lstYear's descending order: index 1 gives last year.
                int year = DateTime.Now.Year - pickyear.SelectedIndex;
                overlay.IsVisible = true;

                ServiceHelper helper = new ServiceHelper();
                var result = await helper.GetExcelData(Helper.getInstance.GetUserDBID(), ProjectID, month, year);
                // Hidden before the status check so the overlay clears on both the success and
                // error branches.
                overlay.IsVisible = false;

                // Only the status string "100" counts as success; anything else shows the generic
                // service error.
                if (result.Status.Equals("100"))
                {
                    var xls = JsonConvert.DeserializeObject<List<GetUserProjectMonthlyDataDateWiseResult>>(result.Data);
                    // An empty result stops here with an alert, so no file is written and no email
                    // is composed.
                    if (xls.Count == 0)
                    {
                        await DisplayAlert("Data", "No recored found.", "Ok");
                        return;
                    }
                    ExcelHelper ex = new ExcelHelper();
                    var  path = ex.GetFilePath();
                    // The file must be fully written before the attachment below points at the
                    // same path.
                    await ex.ExportDataToExcelAsync(path, xls);


                    var message = new EmailMessage
                    {
                        Subject = "Monthly Data for " + ProjectName,
                        Body = "Attached is your data."
                    };

                    // Attach your XLSX file
                    message.Attachments.Add(new EmailAttachment(path));

                    // Open the email client with pre-filled details
                    await Email.ComposeAsync(message);
                    return;
                }
                else
                    overlayMessage.ShowMessage(MessageHelper.ServiceError, false, true);
            }
            catch (Exception ex)
            {
                // Reached for failures in the service call, deserialization, export or email
                // composing, so the overlay may still be showing and is hidden here.
                overlay.IsVisible = false;
                overlayMessage.ShowMessage(ex.Message, false, true);
            }

        }
    }
}
