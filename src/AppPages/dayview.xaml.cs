/*
 * Shows one project's expenses or incomes for the picked date, one tab at a time, with a running
 * total for that tab. Both loaders share one counter, so a tab switch or date change supersedes
 * any load still waiting on the service. Delete taps store the tapped row and open a confirm
 * control, and that control's delete event calls the service and reloads the list on success. Edit
 * taps push an entry page for the tapped row.
 */
using FinanceManager.WebService;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FinanceManager.AppPages {
	[XamlCompilation(XamlCompilationOptions.Compile)] public partial class dayview : ContentPage {
		private int ProjectID;
		/// <summary>
		/// Set by the delete tap and read later when the confirm control fires, because that event
		/// carries no row.
		/// </summary>
		private ExpList DeletedExpenseObj;
		private IncomeList DeletedIncomeObj;
		private List<ExpList> lstExpense = new List<ExpList>(); private List<IncomeList> lstIncome = new List<IncomeList>();
		/// <summary>
		/// Tells picker_RefreshData which loader to rerun when the date changes.
		/// </summary>
		private bool isExpenseTabSelected = true;
		/// <summary>
		/// Shared by both loaders: each load takes the next number and keeps its answer only if no
		/// later load has started since.
		/// </summary>
		private int loads = 0;
		public dayview(int projectID) { InitializeComponent();
			ProjectID = projectID;
			// The page opens on the expense tab and starts its first load here.
			CustomButtonExpense_Clicked(null, null);
		}
		protected override void OnAppearing() {
			Title = "Day View";
		}
		private void picker_RefreshData(object sender, EventArgs e) {
			if(isExpenseTabSelected) { CustomButtonExpense_Clicked(null,null); } else { CustomButtonIncome_Clicked(null, null); }
		}

		private async void loadExpenseListData() {
			lstExpense.Clear(); overlay.IsVisible = true;
			decimal expense = 0;
			// The total is reset to 0.00 before the call, so the previous day's figure is not
			// shown while loading.
			lblTotalExpense.Text = string.Format("{0:0.00}", expense);

			// For example, if loads is 3, this load is 4; switching tab during the call makes
			// loads 5, and this answer is then discarded.
			int load = ++loads;
			var obj = new ServiceHelper(); ServiceResponse s = await obj.GetProjectDaillyExpense(Helper.getInstance.GetUserDBID(), ProjectID, picker.SelectedDate);
			// A load started after this one shows its own day or tab, so this answer is dropped.
			if (load != loads) { return; }
			// Only the latest load hides the overlay, so it stays up while a newer request is
			// pending.
			overlay.IsVisible = false;
			// The code treats status "100" as success; any other status shows the generic service
			// error.
			if (s.Status.Equals("100")) {
				List<ExpList> lst = JsonConvert.DeserializeObject<List<ExpList>>(s.Data);
				// The total is the sum of ExpenseAmount, so rows of 12.50 and 7.25 show 19.75.
				listviewExpenes.ItemsSource = lst; foreach (var dt in lst) { expense = expense + dt.ExpenseAmount; }
				lblTotalExpense.Text = string.Format("{0:0.00}", expense);
				// An empty list still shows 0.00 alongside the info message.
				if (lst.Count <= 0) { overlayMessage.ShowMessage("No expense found.", false, "Info"); }
			} else { overlayMessage.ShowMessage(MessageHelper.ServiceError, false, true); }
		}
		private async void loadIncomeListData() {
			lstIncome.Clear();
			decimal income = 0; lblTotalIncome.Text = string.Format("{0:0.00}", income);
			overlay.IsVisible = true;

			int load = ++loads;
			var obj = new ServiceHelper(); ServiceResponse s = await obj.GetProjectDaillyIncome(Helper.getInstance.GetUserDBID(), ProjectID, picker.SelectedDate);
			// Because the counter is shared, an expense load started meanwhile also makes this
			// income answer stale.
			if (load != loads) { return; }
			overlay.IsVisible = false;
			if (s.Status.Equals("100")) {
				List<IncomeList> lst = JsonConvert.DeserializeObject<List<IncomeList>>(s.Data);
				listviewIncome.ItemsSource = lst; foreach (var dt in lst) { income = income + dt.IncomeAmount; }
				lblTotalIncome.Text = string.Format("{0:0.00}", income);
				if (lst.Count <= 0) { overlayMessage.ShowMessage("No income found.", false, "Info"); }
			} else { overlayMessage.ShowMessage(MessageHelper.ServiceError, false, true); }
		}
		/// <summary>
		/// Also called directly with null arguments by the constructor and by the date refresh.
		/// </summary>
		private void CustomButtonExpense_Clicked(object sender,EventArgs e) { isExpenseTabSelected = true;
			lblExpenseCol.BackgroundColor = Color.Red;
			lblIncomeCol.BackgroundColor = Color.Transparent;
			ctnIncome.IsVisible = false; ctnExpense.IsVisible = true;

			loadExpenseListData();
		}
		private void CustomButtonIncome_Clicked(object sender, EventArgs e) { isExpenseTabSelected = false;
			lblExpenseCol.BackgroundColor = Color.Transparent;
			lblIncomeCol.BackgroundColor = Color.Red;
			ctnIncome.IsVisible = true; ctnExpense.IsVisible = false;

			loadIncomeListData();
		}
		private async void TapGestureEditExpense_Tapped(object sender, EventArgs e) {
			Image bt = (Image)sender; ExpList expObj = bt.BindingContext as ExpList;
			await Navigation.PushAsync(new AddExpense(this.ProjectID, expObj, picker.SelDate) { Title = "Edit Expense" });
		}
		private async void TapGestureEditIncome_Tapped(object sender, EventArgs e) {
			Image bt = (Image)sender;
			IncomeList incObj = bt.BindingContext as IncomeList;
			await Navigation.PushAsync(new AddIncome(this.ProjectID, incObj, picker.SelDate) { Title = "Edit Income" });
		}
		private void TapGestureDeleteExpense_Tapped(object sender, EventArgs e) {
			Image bt = (Image)sender;
			DeletedExpenseObj= bt.BindingContext as ExpList;
			DeleteExpenseConfirmCtl.Show();
		}
		private async void DeleteConfirmExpenseCtl_DeleteButtonEvent(object sender, EventArgs e) {
			// Any exception from the call hides the overlay and shows the generic service error
			// instead of the delete message.
			try {
				overlay.IsVisible = true;
				var obj = new ServiceHelper(); ServiceResponse s = await obj.DeleteExpense(Helper.getInstance.GetUserDBID(), ProjectID,DeletedExpenseObj.ID);
				overlay.IsVisible = false;
				if (s.Status.Equals("100")) { //Service call success
					// The reload takes a new load number, so it also supersedes any load that was
					// still pending.
					loadExpenseListData();
				} else { overlayMessage.ShowMessage("Unable to delete.", false, true); }
			} catch (Exception) { overlay.IsVisible = false; overlayMessage.ShowMessage(MessageHelper.ServiceError, false, true); }
		}
		private void TapGestureIncomeDelete_Tapped(object sender, EventArgs e) {
			Image bt = (Image)sender;
			DeletedIncomeObj = bt.BindingContext as IncomeList;
			DeleteIncomeConfirmCtl.Show();
		}
		private async void DeleteConfirmIncomeCtl_DeleteButtonEvent(object sender, EventArgs e) {
			try {
				overlay.IsVisible = true;
				// The ID comes from the row stored by the last income delete tap.
				var obj = new ServiceHelper(); ServiceResponse s = await obj.DeleteIncome(Helper.getInstance.GetUserDBID(), ProjectID, DeletedIncomeObj.ID);
				overlay.IsVisible = false;
				if (s.Status.Equals("100")) { //Service call success
					loadIncomeListData();
				} else { overlayMessage.ShowMessage("Unable to delete.",false,true); }
			} catch (Exception) { overlay.IsVisible = false; overlayMessage.ShowMessage(MessageHelper.ServiceError, false, true); }
		}
	}
}
