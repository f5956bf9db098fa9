/*
 * Code-behind for a page that lists the signed-in user's projects and routes each row's icons to
 * other pages. Each time the page appears, loadListData fetches the projects through ServiceHelper
 * and binds them to ItemsListView, with an overlay shown while the call runs. Row icons identify
 * their project through the tapped Image's BindingContext. Deleting takes two steps: the delete
 * tap stores the project in DeletedObj and opens a confirm control, and its DeleteButtonEvent
 * handler sends the delete and then reloads the list.
 */
using FinanceManager.WebService;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FinanceManager.AppPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManageProject : ContentPage
    {
        public ManageProject()
        {
            InitializeComponent();
        }
        List<ProjectEntity> lst = new List<ProjectEntity>();

        /// <summary>
        /// Xamarin.Forms calls this whenever the page comes back to the top of the stack, so the
        /// list is fetched again after returning from the add, edit or other pushed pages.
        /// </summary>
        protected override void OnAppearing()
        {
            this.Title = "My Project";
            loadListData();
        }

        /// <summary>
        /// The overlay is shown before awaiting GetMyProjects for the current user's database ID
        /// and hidden as soon as the response arrives, before the status is checked.
        /// </summary>
        private async void loadListData()
        {
            lst.Clear();
            overlay.IsVisible = true;
            ServiceHelper helper = new ServiceHelper();
            ServiceResponse response = await helper.GetMyProjects(Helper.getInstance.GetUserDBID());
            overlay.IsVisible = false;
            // Only a status equal to the string "100" takes the success branch. Any other status
            // shows the generic service error and leaves the previous ItemsSource in place.
            if (response.Status.Equals("100"))
            {
                // This local list shadows the field. The deserialized rows go straight to the
                // ListView, while the field only gets cleared.
                List<ProjectEntity> lst = JsonConvert.DeserializeObject<List<ProjectEntity>>(response.Data);
                // An empty result still runs through to the binding below, so stale rows are
                // replaced by an empty list after the info message.
                if(lst.Count <= 0)
                {
                    overlayMessage.ShowMessage("No project found. Please add project.", false, "Info");
                }
                this.ItemsListView.ItemsSource = null;
                this.ItemsListView.ItemsSource = lst;
                return;
            }
            else
            {
                overlayMessage.ShowMessage(MessageHelper.ServiceError, false, true);
            }
        }

        private async void btnAddProject_Clicked(object sender, EventArgs e)
        {
            // Passing null opens Project for adding. The edit handler passes the tapped row's
            // entity instead.
            await Navigation.PushAsync(new Project(null) { Title = "Add Project" });
        }

        private async void btnSummary_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Summary() { Title = "Summary" });
        }

        private async void TapGestureRecognizerEditProject_Tapped(object sender, EventArgs e)
        {
            // The gesture's sender is the icon Image. Inside a row template it inherits that row's
            // ProjectEntity as its BindingContext, which is how every row handler finds its
            // project.
            Image i = (Image)sender;
            ProjectEntity item = i.BindingContext as ProjectEntity;
            await Navigation.PushAsync(new Project(item) { Title = "Edit Project" });
        }

        /// <summary>
        /// Set by the delete tap and read later by DeleteConfirmCtl_DeleteButtonEvent. The confirm
        /// control must be shown in between, so this field carries the row across the two events.
        /// </summary>
        ProjectEntity DeletedObj;
        private void TapGestureRecognizerDelete_Tapped(object sender, EventArgs e)
        {
            Image i = (Image)sender;
            DeletedObj = i.BindingContext as ProjectEntity;
            DeleteConfirmCtl.Show();
        }

        private async void TapGestureRecognizerDayView_Tapped(object sender, EventArgs e)
        {
            Image i = (Image)sender;
            ProjectEntity pe = i.BindingContext as ProjectEntity;
            await Navigation.PushAsync(new dayview(pe.ProjectID) { Title = "Day View" });
        }

        private async void TapGestureRecognizerYearView_Tapped(object sender, EventArgs e)
        {
            Image i = (Image)sender;
            ProjectEntity pe = i.BindingContext as ProjectEntity;
            await Navigation.PushAsync(new YearlyView(pe.ProjectID) { Title = "Year View" });
        }

        private async void TapGestureRecognizerDownload_Tapped(object sender, EventArgs e)
        {
            Image i = (Image)sender;
            ProjectEntity pe = i.BindingContext as ProjectEntity;
            await Navigation.PushAsync(new DownloadData(pe.ProjectID, pe.Name) {  Title = "Download" });
        }

        private async void TapGestureManageCategory_Tapped(object sender, EventArgs e)
        {
            Image i = (Image)sender;
            ProjectEntity pe = i.BindingContext as ProjectEntity;
            await Navigation.PushAsync(new ManageCategory(pe.ProjectID) { Title = "Manage Category" });
        }

        private async void TapGestureRecognizerMore_Tapped(object sender, EventArgs e)
        {
            // FindByName resolves names in the tapped row's own template namescope, so only that
            // row's menus change. Input is blocked on lessMenu before its 250 ms fade-out and
            // enabled on moreMenu only after its fade-in, so a half-faded menu never takes taps.
            Image item = (Image)sender;
            item.FindByName<Grid>("lessMenu").InputTransparent = true;
            await item.FindByName<Grid>("lessMenu").FadeTo(0, 250);
            await item.FindByName<StackLayout>("moreMenu").FadeTo(1, 250);
            item.FindByName<StackLayout>("moreMenu").InputTransparent = false;
        }

        private async void TapGestureRecognizerLess_Tapped(object sender, EventArgs e)
        {
            // This reverses the "more" handler: moreMenu fades out and stops taking input before
            // lessMenu fades back in and becomes tappable again.
            Image item = (Image)sender;
            await item.FindByName<StackLayout>("moreMenu").FadeTo(0, 250);
            item.FindByName<StackLayout>("moreMenu").InputTransparent = true;
            await item.FindByName<Grid>("lessMenu").FadeTo(1, 250);
            item.FindByName<Grid>("lessMenu").InputTransparent = false;
        }

        private async void DeleteConfirmCtl_DeleteButtonEvent(object sender, EventArgs e)
        {
            try
            {
                overlay.IsVisible = true;
                ServiceHelper helper = new ServiceHelper();
                ServiceResponse response = await helper.DeleteProject(Helper.getInstance.GetUserDBID(), DeletedObj.ProjectID);
                overlay.IsVisible = false;
                if (response.Status.Equals("100"))
                {
                    // On success the list is fetched again from the service, so the deleted
                    // project disappears only if the server no longer returns it.
                    loadListData();
                    return;
                }
                else
                {
                    overlayMessage.ShowMessage("Unable to delete.", false, true);
                }
            }
            catch (Exception ex)
            {
                // The overlay has to be hidden here too, because an exception can skip the hide
                // that follows the awaited call.
                overlay.IsVisible = false;
                overlayMessage.ShowMessage(MessageHelper.ServiceError, false, true);
                return;
            }
        }

        private async void TapGestureAddprojectExpense_Tapped(object sender, EventArgs e)
        {
            Image i = (Image)sender;
            ProjectEntity pe = i.BindingContext as ProjectEntity;
            // The project ID, null and the current time are passed to AddExpense. AddIncome below
            // takes the same arguments.
            await Navigation.PushAsync(new AddExpense(pe.ProjectID, null, DateTime.Now) { Title = "Add Expense" });
        }

        private async void TapGestureAddprojectIncome_Tapped(object sender, EventArgs e)
        {
            Image i = (Image)sender;
            ProjectEntity pe = i.BindingContext as ProjectEntity;
            await Navigation.PushAsync(new AddIncome(pe.ProjectID, null, DateTime.Now) { Title = "Add Income" });
        }

        private void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Clearing the selection removes the highlight, and it lets the same row raise
            // ItemTapped again.
            ItemsListView.SelectedItem = null;
        }
    }
}
