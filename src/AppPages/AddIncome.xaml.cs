/*
 * Lets the user add or edit an income entry for one project through a Xamarin.Forms page. A
 * non-null entry passed to the constructor puts the page in edit mode: it sets the title, fills
 * the fields and picks the category from that entry, and saving calls the update service with the
 * entry's ID instead of the add service. Categories come from the web service each time the page
 * appears. Every service reply is handled the same way: status "100" succeeds, "106" or "109" asks
 * the user to restart, and anything else shows a generic service error.
 */
using FinanceManager.Helpers;
using FinanceManager.WebService;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FinanceManager.AppPages {

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddIncome : ContentPage {

        int ProjectID;
        /// <summary>
        /// A null value means add mode. Otherwise this is the entry being edited, and its ID is
        /// sent with the update.
        /// </summary>
        IncomeList IncomeObjEdit;
        public AddIncome(int projectid, IncomeList obj, DateTime dt) {

            InitializeComponent();

            ProjectID = projectid;
            IncomeObjEdit = obj;

            // The given date is applied only in edit mode. In add mode the picker keeps its
            // default date.
            if (IncomeObjEdit != null) {
                pickDate.Date = dt;
            }
        }


        /// <summary>
        /// This runs on every appearance, so categories are fetched again and the edit fields are
        /// refilled from the stored entry each time.
        /// </summary>
        protected override void OnAppearing() {

            Title = "Add Income";
            // The call is not awaited, so the title and text fields are set before the category
            // list arrives.
            LoadCategory();

            if (IncomeObjEdit != null) {
                Title = "Edit Income";
                txtAmount.Text = IncomeObjEdit.IncomeAmount.ToString();
                txtDesc.Text = IncomeObjEdit.IncomeDesc;
            }
        }

        async void LoadCategory() {

            overlay.IsVisible = true;

            ServiceHelper serviceHelper = new ServiceHelper();
            ServiceResponse s = await serviceHelper.GetIncomeCategory(Helper.getInstance.GetUserDBID(),
                                            ProjectID);

            // The overlay is hidden before the status is checked, so every outcome leaves it off.
            overlay.IsVisible = false;

            if (s.Status.Equals("100")) {

                List<AddCategory> categories = JsonConvert.DeserializeObject<List<AddCategory>>(s.Data);

                pickCategory.ItemsSource = categories;
                pickCategory.ItemDisplayBinding = new Binding(nameof(AddCategory.Name));

                // The matching category is found by name, not ID, and the first match wins.
                if(IncomeObjEdit != null) {

                    // When no category name matches the edited entry, the loop runs off the end
                    // and i equals categories.Count, so no category is selected.
                    int i = 0;
                    foreach(AddCategory item in categories) {

                        if(item.Name == IncomeObjEdit.CategoryName) {
                            break;
                        }

                        i++;
                    }

                    // Example: categories A, B, C with edited name B stops at i = 1 and selects B.
                    // A name of D ends with i = 3 = Count, which gives -1.
                    pickCategory.SelectedIndex = i < categories.Count ? i : -1;
                }
            }
            else if (s.Status.Equals("106") ||
                     s.Status.Equals("109")) {

                overlayMessage.ShowMessage ("Please close and start App again.", false, true, false);
            }
            else {

                overlayMessage.ShowMessage (MessageHelper.ServiceError, false, true);
            }
        }

        /// <summary>
        /// The checks run in order (category, then amount, then parse) and each failure returns
        /// before the overlay is shown.
        /// </summary>
        async void btnSave_Clicked(object sender, EventArgs e) {

            try {

                // A null Text throws here, and the outer catch then shows the generic service
                // error.
                string Amount = txtAmount.Text.Trim();
                string Desc = txtDesc.Text.Trim();

                if (pickCategory.SelectedIndex < 0) {

                    overlayMessage.ShowMessage("Select income category.", false, true);
                    return;
                }

                if (string.IsNullOrEmpty(Amount)) {

                    overlayMessage.ShowMessage("Enter amount.", false, true);
                    return;
                }

                Decimal AmountValue = 0;
                try {

                    // Decimal.Parse uses the current culture. Any format or overflow failure shows
                    // the amount message instead of the generic error.
                    AmountValue = Decimal.Parse(Amount);
                }
                catch (Exception) {

                    overlayMessage.ShowMessage("Invalid income amount.", false, true);
                    return;
                }


                string incomedate = CommonFun.getDateInDDMMMyyy(pickDate.Date);

                // SelectedIndex was checked to be non-negative above, so this index is in range.
                AddCategory categoryobj = pickCategory.ItemsSource[pickCategory.SelectedIndex] as AddCategory;
                int CategoryID = categoryobj.ID;

                overlay.IsVisible = true;

                ServiceHelper serviceHelper = new ServiceHelper();
                ServiceResponse response;

                if (IncomeObjEdit == null) {

                    response = await serviceHelper.AddIncome (Helper.getInstance.GetUserDBID(), Desc,
                                                    CategoryID, incomedate, AmountValue);

                } else {

                    response = await serviceHelper.UpdateIncome (Helper.getInstance.GetUserDBID(), Desc,
                                                    CategoryID, incomedate, AmountValue, IncomeObjEdit.ID);
                }

                overlay.IsVisible = false;

                if (response.Status.Equals("100")) {

                    overlayMessage.ShowMessage ("Income data saved.", true, false, false);

                } else if (response.Status.Equals("106") ||
                    response.Status.Equals("109")) {

                    overlayMessage.ShowMessage ("Please close and start App again.", false, true, false);
                }
                else {

                    overlayMessage.ShowMessage (MessageHelper.ServiceError, false, true);
                }

            }
            catch (Exception) {

                // An exception may come after the overlay was shown, so it is hidden here too.
                overlay.IsVisible = false;
                overlayMessage.ShowMessage (MessageHelper.ServiceError, false, true);
            }
           
        }
    }
}
