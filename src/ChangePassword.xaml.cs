/*
 * Validates the three password fields, sends the change to a web service and reports the outcome
 * through an overlay message. Validation stops at the first failing rule, so only one message
 * shows per tap. A busy overlay is shown while the service call runs. On a success status, the new
 * password is also stored in the application properties and the shared helper.
 */
using System;
using System.Runtime.CompilerServices;
using FinanceManager.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FinanceManager
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class ChangePassword : ContentPage
    {
        public ChangePassword()
        {
            InitializeComponent();
        }

        private async void btnChangePass_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Each field is trimmed before checking, so " abc " counts as three characters; a
                // null Text makes Trim throw, and the catch turns that into the generic error
                // message.
                string oldPassword = txtOldPass.Text.Trim();
                string newPassword = txtNewPass.Text.Trim();
                string newConfirmPassword = txtConfirmNewPass.Text.Trim();
                if (string.IsNullOrEmpty(oldPassword))
                {
                    overlayMessage.ShowMessage("Enter old password.", false, true);
                    return;
                }
                if (string.IsNullOrEmpty(newPassword))
                {
                    overlayMessage.ShowMessage("Enter new password.", false, true);
                    return;
                }
                if (string.IsNullOrEmpty(newConfirmPassword))
                {
                    overlayMessage.ShowMessage("Enter confirm password.", false, true);
                    return;
                }
                // The match is checked before the length, so mismatched inputs never get a length
                // message.
                if (newConfirmPassword != newPassword)
                {
                    overlayMessage.ShowMessage("Confirm Password and New Password should be same.", false, true);
                    return;
                }
                else if (newPassword.Length < 4 || newPassword.Length > 12)
                {
                    // The bounds are inclusive: lengths 4 and 12 pass, while 3 or 13 fail.
                    overlayMessage.ShowMessage("New password length should be between 4 to 12 char.", false, true);
                    return;
                }
                // The overlay is hidden again on both the normal path and the exception path, so a
                // failed call does not leave it showing.
                overlay.IsVisible = true;
                WebService.ServiceHelper serviceHelper = new WebService.ServiceHelper();
                int userId = WebService.Helper.getInstance.GetUserDBID();
                WebService.ServiceResponse serviceResponse = await serviceHelper.ChangePassword(userId, newPassword, oldPassword);
                overlay.IsVisible = false;
                // Only status "100" updates the stored password; "101" and "102" get fixed
                // messages, and any other status text is shown as it is.
                if (serviceResponse.Status.Equals("100"))
                {
                    Application.Current.Properties["Password"] = newPassword;
                    WebService.Helper.getInstance.Password = newPassword;
                    overlayMessage.ShowMessage(WebService.MessageHelper.ChangePass, true, false, false);
                }
                else if (serviceResponse.Status.Equals("101"))
                {
                    overlayMessage.ShowMessage("Old Password is not correct.", false, true);
                }
                else if (serviceResponse.Status.Equals("102"))
                {
                    overlayMessage.ShowMessage("Unable to change password.", false, true);
                }
                else
                {
                    overlayMessage.ShowMessage(serviceResponse.Status, false, true);
                }
            }
            catch (Exception)
            {
                overlay.IsVisible = false;
                overlayMessage.ShowMessage("Error! Unable to change password.", false, true);
            }
        }
    }
}
