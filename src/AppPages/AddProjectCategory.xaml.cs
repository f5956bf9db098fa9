/*
 * Lets the user create a new income or expense category for a project, or edit an existing one.
 * The constructor sets the mode: a supplied category prefills the name, description and icon, and
 * later turns saving into an update. On save, the inputs are checked, a progress overlay covers
 * the service call, and the returned status picks the message shown.
 */
using FinanceManager.WebService;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using FinanceManager.Helpers;
namespace FinanceManager.AppPages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AddProjectCategory : ContentPage
	{
		bool isExpenseCategory;
		int ProjectID;
		AddCategory CategoryObj;

		public AddProjectCategory(int projectId, bool isExpense, AddCategory categoryObj)
		{
			InitializeComponent();
			grdImages.BuildTiles(5);
			isExpenseCategory = isExpense;
			ProjectID = projectId;
			CategoryObj = categoryObj;
			if (CategoryObj != null)
			{
				txtCatName.Text = CategoryObj.Name;
				txtDesc.Text = categoryObj.Description;
				grdImages.SelectedIcon = CategoryObj.IconID;
			}
		}

		private async void btnSaveCat_Clicked(object sender, EventArgs e)
		{
			try
			{
				// Both fields are trimmed, so whitespace-only input counts as empty and is
				// rejected before any service call.
				string catName = txtCatName.Text.Trim();
				string catDesc = txtDesc.Text.Trim();
				if (string.IsNullOrEmpty(catName))
				{
					overlayMessage.ShowMessage("Enter category name", false, true);
					return;
				}
				if (string.IsNullOrEmpty(catDesc))
				{
					overlayMessage.ShowMessage("Enter category description", false, true);
					return;
				}
				// The progress overlay stays up across the service call.
				overlay.IsVisible = true;
				var serviceHelper = new ServiceHelper();
				ServiceResponse res;
				// Edit versus new and expense versus income choose one of four service calls, and
				// updates also pass the existing category's ID.
				if (CategoryObj != null)
				{
					if (isExpenseCategory)
						res = await serviceHelper.UpdateExpenseCategory(Helper.getInstance.GetUserDBID(), ProjectID, catName, catDesc, grdImages.SelectedIcon, CategoryObj.ID);
					else
						res = await serviceHelper.UpdateIncomeCategory(Helper.getInstance.GetUserDBID(), ProjectID, catName, catDesc, grdImages.SelectedIcon, CategoryObj.ID);
				}
				else
				{
					if (isExpenseCategory)
						res = await serviceHelper.AddExpenseCategory(Helper.getInstance.GetUserDBID(), ProjectID, catName, catDesc, grdImages.SelectedIcon);
					else
						res = await serviceHelper.AddIncomeCategory(Helper.getInstance.GetUserDBID(), ProjectID, catName, catDesc, grdImages.SelectedIcon);
				}
				overlay.IsVisible = false;
				// Only status "100" reports the category as saved. "106" or "109" asks for a
				// restart, and any other status shows the generic service error.
				if (res.Status.Equals("100"))
				{
					overlayMessage.ShowMessage("Category Saved.", true);
				}
				else if (res.Status.Equals("106") || res.Status.Equals("109"))
				{
					overlayMessage.ShowMessage("Please close and start App again.", false, true);
				}
				else
				{
					overlayMessage.ShowMessage(MessageHelper.ServiceError, false, true);
				}
			}
			catch (Exception)
			{
				// An exception from validation or the service call also hides the progress
				// overlay, so it does not stay visible.
				overlay.IsVisible = false;
				overlayMessage.ShowMessage(MessageHelper.ServiceError, false, true);
			}
		}
	}
}
