/*
 * Lets the user create a new expense or edit an existing one. The constructor stores the project
 * ID and any expense to edit. Each time the page appears, it fills the payment-mode picker and
 * starts loading categories from the web service, preselecting values from that expense. Saving
 * checks the inputs, then calls the service's add or edit method depending on whether an expense
 * was passed in.
 */
using FinanceManager.Helpers;
using FinanceManager.WebService;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FinanceManager.AppPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddExpense : ContentPage
    {
        int ProjectID =0;
        List<string> lstPaymentMod = new List<string>();
        /// <summary>
        /// A null value means the page adds a new expense; otherwise the page edits this expense
        /// and uses its ID when saving.
        /// </summary>
        ExpList ExpenseObjEdit = null;
        public AddExpense(int projectID,ExpList ExpenseObj,DateTime dt)
        {
            InitializeComponent();
            ProjectID = projectID;
            ExpenseObjEdit = ExpenseObj;
            // The date is set only when editing, so a new expense keeps the picker's default date.
            if (ExpenseObj!=null)
            {
                pickDate.Date = dt;
            }
        }
        protected override void OnAppearing()
        {
            this.Title = "Add Expense";
            // OnAppearing runs each time the page is shown again, so the list is emptied before
            // the modes are added, and each is listed once.
            lstPaymentMod.Clear();
            lstPaymentMod.Add("Cash");
            lstPaymentMod.Add("Credit Card");
            lstPaymentMod.Add("Debit Card");
            lstPaymentMod.Add("Bank Transfer");
            lstPaymentMod.Add("Other");
            // The order of this list matters, because a payment type ID is its index plus one,
            // both when loading and when saving. For example, PaymentTypeID 3 selects index 2,
            // "Debit Card".
            pickPaymentMod.ItemsSource = lstPaymentMod;
            // LoadCategory is not awaited, so the edit fields below are filled before the
            // categories arrive.
            LoadCategory();
            if (ExpenseObjEdit!=null)
            {
                txtAmount.Text = ExpenseObjEdit.ExpenseAmount.ToString();
                txtDesc.Text = ExpenseObjEdit.ExpenseDesc;
                pickPaymentMod.SelectedIndex = ExpenseObjEdit.PaymentTypeID-1;
            }
        }
        private async void LoadCategory()
        {
            overlay.IsVisible = true;
            ServiceHelper objService = new ServiceHelper();
            // The overlay stays visible while the categories are fetched for the current user and
            // the project given to the constructor.
            ServiceResponse objServiceRes = await objService.GetExpenseCategory(Helper.getInstance.GetUserDBID(), ProjectID);
            overlay.IsVisible = false;
            if (objServiceRes.Status.Equals("100"))
            {
                List<AddCategory> lstCategories=JsonConvert.DeserializeObject<List<AddCategory>>(objServiceRes.Data);
                pickCategory.ItemsSource = lstCategories;
                // The picker shows each category's Name property, while the whole AddCategory
                // object stays in ItemsSource so its ID can be read on save.
                pickCategory.ItemDisplayBinding = new Binding("Name");
                if (ExpenseObjEdit!=null)
                {
                    int index=0;
                    foreach (var item in lstCategories)
                    {
                        // Categories are matched by display name, not by ID. When no name matches,
                        // index ends equal to the list count, and no category is selected.
                        if (item.Name==ExpenseObjEdit.CategoryName)
                        {
                            break;
                        }
                        index++;
                    }
                    pickCategory.SelectedIndex = index < lstCategories.Count ? index : -1;
                }
            }
            else if (objServiceRes.Status.Equals("106") || objServiceRes.Status.Equals("109"))
            {
                // Status "106" or "109" gets a separate message from other failures.
                overlayMessage.ShowMessage("Please close and start App again.", false, true,false);
            }
            else
            {
                overlayMessage.ShowMessage(MessageHelper.ServiceError, false,true);
            }
        }

        async void btnSave_Clicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                var Amount = txtAmount.Text.Trim();
                var Description = txtDesc.Text.Trim();
                // The checks run in order (category, payment mode, amount), and only the first
                // failure is shown before returning.
                if (pickCategory.SelectedIndex<0)
                {
                    overlayMessage.ShowMessage("Select expense category.", false,true);
                    return;
                }
                if (pickPaymentMod.SelectedIndex < 0)
                {
                    overlayMessage.ShowMessage("Select payment mode.", false, true);
                    return;
                }
                if (string.IsNullOrEmpty(Amount))
                {
                    overlayMessage.ShowMessage("Enter expense amount.", false,true);
                    return;
                }
                decimal objAmount;
                try
                {
                    // decimal.Parse uses the current culture, so text that fails to parse in that
                    // format shows the invalid-amount message and nothing is sent.
                    objAmount = decimal.Parse(Amount);
                }
                catch (Exception)
                {
                    overlayMessage.ShowMessage("Invalid expense amount.", false, true);
                    return;
                }
                var date = CommonFun.getDateInDDMMMyyy(pickDate.Date);
                // The selected item is read back from ItemsSource and cast to AddCategory, so its
                // ID can be sent instead of the displayed name.
                AddCategory objectCategory = pickCategory.ItemsSource[pickCategory.SelectedIndex] as AddCategory;
                var objCategId = objectCategory.ID;
                overlay.IsVisible = true;
                ServiceHelper objService = new ServiceHelper();
                ServiceResponse objServiceRes;
                // The same inputs go to AddExpense or EditExpense, and only the edit call also
                // passes the existing expense's ID.
                if (ExpenseObjEdit == null)
                {
                    objServiceRes = await objService.AddExpense(Helper.getInstance.GetUserDBID(),
                       pickPaymentMod.SelectedIndex + 1,
                       Description, objCategId, date, objAmount);
                }
                else
                {
                    objServiceRes = await objService.EditExpense(Helper.getInstance.GetUserDBID(),
                         pickPaymentMod.SelectedIndex +1 ,
                        Description, objCategId, date, objAmount, ExpenseObjEdit.ID);
                }
                overlay.IsVisible = false;
                if (objServiceRes.Status.Equals("100"))
                {
                    overlayMessage.ShowMessage("Expense saved.", true, false,false);
                }
                else if (objServiceRes.Status.Equals("106") || objServiceRes.Status.Equals("109"))
                {
                    overlayMessage.ShowMessage("Please close and start App again.", false, true, false);
                }
                else
                {
                    overlayMessage.ShowMessage(MessageHelper.ServiceError, false,true);
                }
            }
            catch (Exception)
            {
                // The outer catch hides the overlay as well, because the exception may be thrown
                // after the overlay was shown for the service call.
                overlay.IsVisible = false;
                overlayMessage.ShowMessage(MessageHelper.ServiceError, false, true);
            }
        }
    }
}
