/*
 * Drives the main finance page: on each appearance it fetches the user's projects into a picker
 * and reselects the project name saved in application properties, and selecting a project fetches
 * that project's entries for the month and year shown by the month picker. Fetched entries are
 * split into expense (Type 1) and income lists held in fields, totalled into labels, and drawn as
 * a pie chart plus one bar chart per list. Three tab handlers toggle which of the summary, income
 * and expense containers is visible. The tap handlers push other pages for the selected project,
 * showing an interstitial ad first.
 */
using FinanceManager.WebService;
using Newtonsoft.Json;
using OxyPlot;
using OxyPlot.Series;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FinanceManager
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Home : ContentPage
    {
        /// <summary>
        /// Key in Application.Current.Properties under which the last chosen project's name is
        /// stored and read back.
        /// </summary>
        string MyFavouriteProject = "PROJECT";
        List<ProjectEntity> lst = new List<ProjectEntity>();
        /// <summary>
        /// Expense and income entries of the current load; the list views are bound to these same
        /// instances, so they are cleared and refilled rather than replaced.
        /// </summary>
        List<GetUserProjectMonthlyData_Result> lstExpense = new List<GetUserProjectMonthlyData_Result>();
        List<GetUserProjectMonthlyData_Result> lstIncome = new List<GetUserProjectMonthlyData_Result>();
        /// <summary>
        /// Counts the month loads started; each load keeps its own number so its reply can tell
        /// whether a newer load has begun since.
        /// </summary>
        int monthlyLoads = 0;
        public Home()
        {
            InitializeComponent();
            // Starts on the summary tab by running the tab handler directly with no sender.
            CustomButtonSummary_Clicked(null, null);
            Title = "Finance Manager";
        }

        protected override void OnAppearing()
        {
            // Runs every time the page is shown, including after a pushed page is popped, so
            // projects added elsewhere appear in the picker.
            loadListData();
        }

        private async void loadListData()
        {
            lst.Clear();
            overlay.IsVisible = true;
            ServiceHelper service = new ServiceHelper();
            ServiceResponse obj = await service.GetMyProjects(Helper.getInstance.GetUserDBID());
            overlay.IsVisible = false;
            // Only status "100" is treated as success; any other status shows the generic service
            // error and leaves the picker as it was.
            if (obj.Status.Equals("100"))
            {
                List<ProjectEntity> list = JsonConvert.DeserializeObject<List<ProjectEntity>>(obj.Data);

                pickerProjects.ItemsSource = list;
                pickerProjects.ItemDisplayBinding = new Binding("Name");
                // Setting SelectedIndex here fires pickerProjects_SelectedIndexChanged, which
                // starts the monthly load; the loop breaks on the first project whose name
                // matches.
                if (Application.Current.Properties.ContainsKey(MyFavouriteProject))
                {
                    string projeName = Application.Current.Properties[MyFavouriteProject].ToString();
                    int index = 0;
                    foreach (var item in list)
                    {
                        if (item.Name == projeName)
                        {
                            pickerProjects.SelectedIndex = index;
                            break;
                        }
                        index++;
                    }

                }
                if (list.Count > 0)
                {
                    // Falls back to the first project when nothing matched the saved name, so a
                    // non-empty list always ends with a selection and a load.
                    if (pickerProjects.SelectedIndex == -1)
                    {
                        pickerProjects.SelectedIndex = 0;
                    }
                }
                else
                {
                    overlayMessage.ShowMessage("No project found. Please add project.", false, "Info");
                }
            }
            else
            {
                overlayMessage.ShowMessage(MessageHelper.ServiceError, false, true);
            }
        }
        private async void loadProjectIncomeExpenseData(int projectID)
        {
            // Resets the lists and totals before the request so figures from the previous project
            // or month are not shown while the overlay is up.
            lst.Clear();
            lstExpense.Clear();
            lstIncome.Clear();
            lblTotalExpense.Text = "0.00";
            lblTotalIncome.Text = "0.00";
            overlay.IsVisible = true;
            // Example: two month changes in quick succession take numbers 1 and 2; when the reply
            // for 1 arrives monthlyLoads is already 2, so it is discarded and the overlay stays up
            // for load 2 to hide.
            int load = ++monthlyLoads;
            ServiceHelper service = new ServiceHelper();
            ServiceResponse obj = await service.GetProjectMonthlyData(Helper.getInstance.GetUserDBID(), picker.Month, picker.Year, projectID);
            // A load started after this one shows its own month or project, so this answer is
            // dropped.
            if (load != monthlyLoads)
                return;
            overlay.IsVisible = false;
            if (obj.Status.Equals("100"))
            {
                decimal inc = 0;
                decimal exp = 0;
                List<GetUserProjectMonthlyData_Result> list = JsonConvert.DeserializeObject<List<GetUserProjectMonthlyData_Result>>(obj.Data);
                foreach (var item in list)
                {
                    // Type 1 marks an expense; every other type value counts as income.
                    if (item.Type == 1)
                    {
                        lstExpense.Add(item);
                        exp = exp + item.Amount;
                    }
                    else
                    {
                        lstIncome.Add(item);
                        inc = inc + item.Amount;
                    }
                }
                // Totals use two fixed decimals, so 1234.5 shows as 1234.50.
                lblTotalExpense.Text = string.Format("{0:0.00}", exp);
                lblTotalIncome.Text = string.Format("{0:0.00}", inc);

                oxyPie.Model = PieChart((double)inc, (double)exp);
                oxyBarExpense.Model = BarChart(lstExpense);
                oxyBarIncome.Model = BarChart(lstIncome);
                // Clearing ItemsSource first makes the list views re-read the lists, since the
                // same List instances are reassigned and List<T> raises no change events.
                listviewExpenes.ItemsSource = null;
                listviewIncome.ItemsSource = null;
                listviewExpenes.ItemsSource = lstExpense;
                listviewIncome.ItemsSource = lstIncome;
            }
            else
            {
                overlayMessage.ShowMessage(MessageHelper.ServiceError, false, true);
            }
        }

        /// <summary>
        /// Builds a full-circle pie with one income slice and one expense slice, both pulled out
        /// from the centre; sizes are relative, so 300 income and 100 expense give three quarters
        /// and one quarter.
        /// </summary>
        private PlotModel PieChart(double inc, double exp)
        {

            PlotModel plotmodel1 = new PlotModel();
            PieSeries pieSeries = new PieSeries
            {
                StrokeThickness = 0.25,
                InsideLabelPosition = 0.25,
                AngleSpan = 360,
                StartAngle = 0
            };
            pieSeries.Slices.Add(new PieSlice("Income", inc) { IsExploded = true });
            pieSeries.Slices.Add(new PieSlice("Expense", exp) { IsExploded = true });

            plotmodel1.Series.Add(pieSeries);

            return plotmodel1;
        }

        /// <summary>
        /// Draws one column per entry in list order, labelled by category name on a bottom axis
        /// tilted 45 degrees, with zoom and pan turned off on both axes.
        /// </summary>
        public PlotModel BarChart(List<GetUserProjectMonthlyData_Result> lst)
        {
            var xaxis = new OxyPlot.Axes.CategoryAxis ()
            {
                Position = OxyPlot.Axes.AxisPosition.Bottom,
                MajorGridlineStyle = LineStyle.Solid,
                MinorGridlineStyle = LineStyle.Dot,
                Angle = 45
            };
            var yaxis = new OxyPlot.Axes.LinearAxis()
            {
                Position = OxyPlot.Axes.AxisPosition.Left,
                MajorGridlineStyle = LineStyle.Dot,
            };
            xaxis.MinorGridlineStyle = LineStyle.Dot;
            xaxis.IsZoomEnabled = false;
            xaxis.IsPanEnabled = false;
            yaxis.IsZoomEnabled = false;
            yaxis.IsPanEnabled = false;
            var columnseries = new OxyPlot.Series.ColumnSeries();
            columnseries.LabelPlacement = LabelPlacement.Inside;
            // Column labels use the custom format .00, so 3.456 shows as 3.46 and 0.5 shows as .50
            // without a leading zero.
            columnseries.LabelFormatString = "{0:.00}";
            int i = 0;
            decimal max = 0;
            foreach (var item in lst)
            {
                xaxis.Labels.Add(item.CategoryName);
                // Columns are added in the same order as the axis labels, so the column at
                // position i lines up with label i.
                columnseries.Items.Add(new OxyPlot.Series.ColumnItem((double)item.Amount, -1));
                // Tracks the largest amount to cap the value axis; with an empty list it stays 0.
                if(max<item.Amount)
                {
                    max = item.Amount;
                }
                // Colours cycle through five values by position, so entries 0 and 5 share a
                // colour.
                switch (i % 5)
                {
                    case 0:
                        columnseries.Items[i].Color = OxyPlot.OxyColor.Parse("#F44336");
                        break;
                    case 1:
                        columnseries.Items[i].Color = OxyPlot.OxyColor.Parse("#2196F3");
                        break;
                    case 2:
                        columnseries.Items[i].Color = OxyPlot.OxyColor.Parse("#CDDC39");
                        break;
                    case 3:
                        columnseries.Items[i].Color = OxyPlot.OxyColor.Parse("#FF9800");
                        break;
                    case 4:
                        columnseries.Items[i].Color = OxyPlot.OxyColor.Parse("#64DD17");
                        break;
                }
                i++;
            }
            // The value axis ends at the largest amount, so amounts 120 and 45.50 give a top of
            // 120.
            yaxis.Maximum = (double)max;
            // Create plot Model
            var plotModel = new OxyPlot.PlotModel();
            plotModel.Axes.Add(xaxis);
            plotModel.Axes.Add(yaxis);
            plotModel.Series.Add(columnseries);

            return plotModel;
        }

        private void pickerProjects_SelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            int selectedindex = picker.SelectedIndex;
            // The picker reports -1 when nothing is selected, and no load is started then.
            if (selectedindex != -1)
            {
                ProjectEntity item = (ProjectEntity)picker.ItemsSource[selectedindex];
                loadProjectIncomeExpenseData(item.ProjectID);
                // Stores the chosen project's name so the next loadListData call can reselect it.
                Application.Current.Properties[MyFavouriteProject] = item.Name;
            }
        }

        /// <summary>
        /// Each tab handler highlights its own label in red, clears the other two and shows only
        /// its own container.
        /// </summary>
        private void CustomButtonSummary_Clicked(object sender, EventArgs e)
        {
            lblExpenseCol.BackgroundColor = Color.Transparent;
            lblIncomeCol.BackgroundColor = Color.Transparent;
            lblSummaryCol.BackgroundColor = Color.Red;
            ctnSummary.IsVisible = true;
            ctnIncome.IsVisible = false;
            ctnExpense.IsVisible = false;
        }

        private void CustomButtonExpense_Clicked(object sender, EventArgs e)
        {
            lblExpenseCol.BackgroundColor = Color.Red;
            lblIncomeCol.BackgroundColor = Color.Transparent;
            lblSummaryCol.BackgroundColor = Color.Transparent;
            ctnSummary.IsVisible = false;
            ctnIncome.IsVisible = false;
            ctnExpense.IsVisible = true;
        }
        private void CustomButtonIncome_Clicked(object sender, EventArgs e)
        {
            lblExpenseCol.BackgroundColor = Color.Transparent;
            lblIncomeCol.BackgroundColor = Color.Red;
            lblSummaryCol.BackgroundColor = Color.Transparent;
            ctnSummary.IsVisible = false;
            ctnIncome.IsVisible = true;
            ctnExpense.IsVisible = false;
        }

        private void picker_RefreshData(object sender, EventArgs e)
        {
            // Reloads the selected project for the month and year now in the month picker; unlike
            // a project change it does not update the saved favourite.
            int selectedindex = pickerProjects.SelectedIndex;
            if (selectedindex != -1)
            {
                ProjectEntity item = (ProjectEntity)pickerProjects.ItemsSource[selectedindex];
                loadProjectIncomeExpenseData(item.ProjectID);
            }
        }

        private async void TapGestureRecognizerChagnePass_Tapped(object sender, EventArgs e)
        {
            Helpers.GetDeviceInfo.ShowInterstitialAds();
            await Navigation.PushAsync(new ChangePassword() { Title = "Change Password" });
        }

        private void TapGestureRecognizerRateME_Tapped(object sender, EventArgs e)
        {
            try
            {
                string url = string.Empty;
                // Picks a store review address for iOS or Android; any other platform returns
                // without opening anything, and any exception while opening is ignored.
                if (Device.RuntimePlatform.Equals("iOS"))
                {
                    url = "itms-apps://itunes.apple.com/app/idYOUR_IOS_APP_ID?action=write-review";
                }
                else if (Device.RuntimePlatform.Equals("Android"))
                {
                    url = @"https://play.google.com/store/apps/details?id=YOUR_ANDROID_PACKAGE_ID";
                }
                else
                {
                    return;
                }
                Device.OpenUri(new System.Uri(url));
            }
            catch (Exception)
            { }
        }

        private async void TapGestureAddprojectExpense_Tapped(object sender, EventArgs e)
        {
            // The add and day-view handlers need a selected project; without one they show a
            // prompt instead of navigating.
            int selectedindex = pickerProjects.SelectedIndex;
            if (selectedindex != -1)
            {
                Helpers.GetDeviceInfo.ShowInterstitialAds();
                ProjectEntity item = (ProjectEntity)pickerProjects.ItemsSource[selectedindex];
                // The new expense page gets the selected project's ID and the current time.
                await Navigation.PushAsync(new AppPages.AddExpense(item.ProjectID, null, DateTime.Now) { Title = "Add Expense" });
            }
            else
            {
                overlayMessage.ShowMessage("Select Project or Add new project.", false, true);
            }
        }

        private async void TapGestureAddprojectIncome_Tapped(object sender, EventArgs e)
        {
            int selectedindex = pickerProjects.SelectedIndex;
            if (selectedindex != -1)
            {
                Helpers.GetDeviceInfo.ShowInterstitialAds();
                ProjectEntity item = (ProjectEntity)pickerProjects.ItemsSource[selectedindex];
                await Navigation.PushAsync(new AppPages.AddIncome(item.ProjectID, null, DateTime.Now) { Title = "Add Income" });
            }
            else
            {
                overlayMessage.ShowMessage("Select Project or Add new project.", false, true);
            }
        }
        private async void TapGestureRecognizerDayview_Tapped(object sender, EventArgs e)
        {
            int selectedindex = pickerProjects.SelectedIndex;
            if (selectedindex != -1)
            {
                Helpers.GetDeviceInfo.ShowInterstitialAds();
                ProjectEntity item = (ProjectEntity)pickerProjects.ItemsSource[selectedindex];
                await Navigation.PushAsync(new AppPages.dayview(item.ProjectID) { Title = "Day View" });
            }
            else
            {
                overlayMessage.ShowMessage("Select Project or Add new project.", false, true);
            }
        }

        /// <summary>
        /// Opens project management; on return OnAppearing reloads the picker with any changes.
        /// </summary>
        private async void btnAdd_Clicked(object sender, EventArgs e)
        {
            Helpers.GetDeviceInfo.ShowInterstitialAds();
            await Navigation.PushAsync(new AppPages.ManageProject() { Title = "Manage Projects" });
        }
    }
}
