/*
 * A page for creating or editing a project. The constructor takes an existing project or null; the
 * save handler validates the two text fields, sends an edit or an add request through the web
 * service with the user's database id, and reports the response status through an overlay message.
 * An existing project fills the fields and hides the default-category toggle, whose state is sent
 * only when adding.
 */
using System;
using FinanceManager.Helpers;
using FinanceManager.WebService;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FinanceManager.AppPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Project : ContentPage
    {
        /// <summary>
        /// Null means a new project; on save it decides between the add and the edit request.
        /// </summary>
        readonly ProjectEntity projectEntity;

        public Project(ProjectEntity project)
        {
            InitializeComponent();
            projectEntity = project;
            if (project != null)
            {
                txtName.Text = project.Name;
                txtDetail.Text = project.Description;
                btnDefaultCategory.IsVisible = false;
            }
        }

        async void btnSave_Clicked(object sender, EventArgs e)
        {
            try
            {
                string name = txtName.Text.Trim();
                string detail = txtDetail.Text.Trim();

                // A missing name shows a modal alert, while a missing detail uses the overlay
                // message instead.
                if (!NameRequire.IsValid)
                {
                    await DisplayAlert("Error", "Enter project name.", "OK");
                }
                else if (!DetailRequire.IsValid)
                {
                    overlayMessage.ShowMessage("Enter project detail.", false, true);
                }
                else
                {
                    overlay.IsVisible = true;

                    ServiceHelper service = new ServiceHelper();

                    ServiceResponse serviceResponse;
                    if (projectEntity != null)
                    {
                        serviceResponse = await service.EditProject(Helper.getInstance.GetUserDBID(),
                                                 name, detail, projectEntity.ProjectID);
                    }
                    else
                    {
                        serviceResponse = await service.AddProject(Helper.getInstance.GetUserDBID(),
                         name, detail,
                        btnDefaultCategory.IsToggled);
                    }

                    // The progress overlay is hidden before the status is checked.
                    overlay.IsVisible = false;

                    // Only status "100" counts as success; "106" and "109" ask for an app restart,
                    // and any other status shows the generic service error.
                    if (serviceResponse.Status.Equals("100"))
                    {
                        overlayMessage.ShowMessage("Project Saved.", true, false, false);
                    }
                    else if (serviceResponse.Status.Equals("106") ||
                        serviceResponse.Status.Equals("109"))
                    {
                        overlayMessage.ShowMessage("Please close and start App again.", false, true, false);
                    }
                    else
                    {
                        overlayMessage.ShowMessage(MessageHelper.ServiceError, false, true);
                    }
                }
            }
            catch (Exception)
            {
                // Any exception, including one from the service call, hides the progress overlay
                // so the page stays usable, then shows the service error.
                overlay.IsVisible = false;
                overlayMessage.ShowMessage(MessageHelper.ServiceError, false, true);
            }
        }
    }
}
