/*
 * Shows a project's expense and income categories under two tabs, lets the user add, edit or
 * delete them, and loads each list from the web service. A tab click records which tab is active,
 * swaps the highlight and the visible container, and reloads that tab's list. OnAppearing replays
 * the recorded tab, so the data is fetched again each time the page reappears, for example after
 * returning from the add or edit page. A delete tap stores the row's item in a field and shows a
 * confirmation control. That control's delete event sends the stored item's ID to the service and
 * reloads the list when the status is "100".
 */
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
    public partial class ManageCategory : ContentPage
    {
        /// <summary>
        /// Project whose categories are shown; it is passed to every service call and to each
        /// AddProjectCategory page pushed from here.
        /// </summary>
        int ProjectID = 0;

        List<AddCategory> lstExpense = new List<AddCategory>();
        List<AddCategory> lstIncome = new List<AddCategory>();

        /// <summary>
        /// Set by the delete tap just before the confirmation control is shown, then read by its
        /// delete event, so it always holds the row tapped most recently.
        /// </summary>
        AddCategory DeletedExpenseObj;
        AddCategory DeletedIncomeObj;
        /// <summary>
        /// Starts true, so the first OnAppearing opens the expense tab; afterwards it keeps the
        /// user's last tab.
        /// </summary>
        bool isExpenseTabSelected = true;

        public ManageCategory(int projectID)
        {
            InitializeComponent();
            ProjectID = projectID;
        }

        protected override void OnAppearing()
        {
            this.Title = "Manage Category";
            
            // The click handlers ignore sender and args, so calling them with nulls performs a
            // full tab switch and reload.
            if (isExpenseTabSelected)
                CustomButtonExpense_Clicked(null, null);
            else
                CustomButtonIncome_Clicked(null, null);
        }

        #region Click event of Expense and Income tab

        private void CustomButtonExpense_Clicked(object sender, EventArgs e)
        {
            isExpenseTabSelected = true;
            lblExpenseCol.BackgroundColor = Color.Red;
            lblIncomeCol.BackgroundColor = Color.Transparent;

            ctnIncome.IsVisible = false;
            ctnExpense.IsVisible = true;

            loadExpenseCategory();
        }

        private void CustomButtonIncome_Clicked(object sender, EventArgs e)
        {
            isExpenseTabSelected = false;
            lblExpenseCol.BackgroundColor = Color.Transparent;
            lblIncomeCol.BackgroundColor = Color.Red;
            ctnIncome.IsVisible = true;
            ctnExpense.IsVisible = false;
            loadIncomeCategory();
        }

        #endregion

        #region Load Expense and Income Categories

        async void loadExpenseCategory()
        {
            // The overlay stays up while the request is awaited and is hidden before the status is
            // checked, so it clears on both success and failure.
            lstExpense.Clear();
            overlay.IsVisible = true;

            ServiceHelper serviceHelper = new ServiceHelper();
            var response = await serviceHelper.GetExpenseCategory(Helper.getInstance.GetUserDBID(), ProjectID);

            overlay.IsVisible = false;
            // Only status "100" counts as success; any other status shows the generic service
            // error and leaves the current list bound.
            if (response.Status.Equals("100"))
            {
                // Data is a JSON array; an empty array still replaces the list, and then the info
                // message is shown.
                var list = JsonConvert.DeserializeObject<List<AddCategory>>(response.Data);
                listviewExpenes.ItemsSource = list;
                if (list.Count <= 0)
                    overlayMessage.ShowMessage("No expense category found.", false, "Info");
            }
            else
            {
                overlayMessage.ShowMessage(MessageHelper.ServiceError, false, true);
            }
        }

        async void loadIncomeCategory()
        {
            lstIncome.Clear();
            overlay.IsVisible = true;

            ServiceHelper serviceHelper = new ServiceHelper();
            var objResponse = await serviceHelper.GetIncomeCategory(Helper.getInstance.GetUserDBID(), ProjectID);

            overlay.IsVisible = false;
            // Same flow as the expense load, bound to the income list view.
            if (objResponse.Status.Equals("100"))
            {
                var list = JsonConvert.DeserializeObject<List<AddCategory>>(objResponse.Data);
                listviewIncome.ItemsSource = list;
                if (list.Count <= 0)
                    overlayMessage.ShowMessage("No income category found.", false, "Info");
            }
            else
            {
                overlayMessage.ShowMessage(MessageHelper.ServiceError, false, true);
            }
        }

        #endregion

        #region Click event of expense delete and edit

        private void TapGestureDeleteExpense_Tapped(object sender, EventArgs e)
        {
            var image = (Image)sender;
            // The tapped image's BindingContext is the row's AddCategory; the "as" cast gives null
            // if the context is anything else.
            DeletedExpenseObj = image.BindingContext as AddCategory;
            DeleteExpenseConfirmCtl.Show();
        }

        async void TapGestureEditExpense_Tapped(object sender, EventArgs e)
        {
            var image = (Image)sender;
            var obj = image.BindingContext as AddCategory;
            // True selects expense mode; passing the row's object makes AddProjectCategory edit it
            // rather than create one.
            await Navigation.PushAsync(new AddProjectCategory(ProjectID, true, obj) { Title = "Expense Category" });
        }

        #endregion

        #region Click event of income delete and edit

        async void TapGestureEditIncome_Tapped(object sender, EventArgs e)
        {
            var image = (Image)sender;
            var obj = image.BindingContext as AddCategory;
            // False selects income mode for the same add or edit page.
            await Navigation.PushAsync(new AddProjectCategory(ProjectID, false, obj) { Title = "Income Category" });
        }

        private void TapGestureIncomeDelete_Tapped(object sender, EventArgs e)
        {
            var image = (Image)sender;
            DeletedIncomeObj = image.BindingContext as AddCategory;
            DeleteIncomeConfirmCtl.Show();
        }

        #endregion

        #region Click event of Delete control

        private async void DeleteConfirmExpenseCtl_DeleteButtonEvent(object sender, EventArgs e)
        {
            try
            {
                overlay.IsVisible = true;

                ServiceHelper serviceHelper = new ServiceHelper();
                // The stored row's ID selects the category; on success loadExpenseCategory shows
                // the overlay again while it refetches.
                var objResponse = await serviceHelper.DeleteExpenseCategory(Helper.getInstance.GetUserDBID(), ProjectID, DeletedExpenseObj.ID);

                overlay.IsVisible = false;
                if (objResponse.Status.Equals("100"))
                    loadExpenseCategory();
                else
                    overlayMessage.ShowMessage("Unable to delete.", false, true);
            }
            catch (Exception ex)
            {
                overlay.IsVisible = false;
                overlayMessage.ShowMessage(MessageHelper.ServiceError, false, true);
            }
        }

        private async void DeleteConfirmIncomeCtl_DeleteButtonEvent(object sender, EventArgs e)
        {
            try
            {
                overlay.IsVisible = true;

                ServiceHelper serviceHelper = new ServiceHelper();
                // Same as the expense delete, using the income row stored by the income delete
                // tap.
                var objResponse = await serviceHelper.DeleteIncomeCategory(Helper.getInstance.GetUserDBID(), ProjectID, DeletedIncomeObj.ID);

                overlay.IsVisible = false;
                if (objResponse.Status.Equals("100"))
                    loadIncomeCategory();
                else
                    overlayMessage.ShowMessage("Unable to delete.", false, true);
            }
            catch (Exception ex)
            {
                overlay.IsVisible = false;
                overlayMessage.ShowMessage(MessageHelper.ServiceError, false, true);
            }
        }

        #endregion

        #region Click Event of Add Expense and Income Button

        private async void btnEpenseCat_Clicked(object sender, EventArgs e)
        {
            // A null object opens AddProjectCategory to create a new expense category; OnAppearing
            // reloads the list after it returns.
            await Navigation.PushAsync(new AddProjectCategory(ProjectID, true, null) { Title = "Expense Category" });
        }

        private async void btnIncomeCat_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new AddProjectCategory(ProjectID, false, null) { Title = "Income Category" });
        }

        #endregion
        
    }
}
