/*
 * Handles the password-reset page: a tap closes the modal page, and the button checks two
 * validators before calling the web service's forgot-password request while a busy overlay shows.
 * On status "100" it stores the trimmed email with an empty password in the shared helper and in
 * the app properties, while "111" and every other status show an error message.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FinanceManager
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgotPass : ContentPage
    {
        public ForgotPass()
        {
            InitializeComponent();
        }

        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            Navigation.PopModalAsync(true);
        }

        async void btnGetPassword_Clicked(object sender, EventArgs e)
        {
            string email = txtEmail.Text.Trim();
            // The required check runs before the format check, so an empty entry gets the
            // registered-email prompt, not the format message.
            if (!emailRequire.IsValid)
            {
                overlayMessage.ShowMessage("Enter Registered Email ID.", false, true);
                return;
            }
            if (!emailValidator.IsValid)
            {
                overlayMessage.ShowMessage("Enter Valid Email ID.", false, true);
                return;
            }
            overlay.IsVisible = true;
            var result = await new WebService.ServiceHelper().ForgotPassword(email);
            overlay.IsVisible = false;

            if (result.Status.Equals("100"))
            {
                WebService.Helper.getInstance.EmailID = txtEmail.Text.Trim();
                // Clearing the password means the stored credentials hold only the email after a
                // reset request.
                WebService.Helper.getInstance.Password = "";
                Application.Current.Properties["EmailID"] = WebService.Helper.getInstance.EmailID;
                Application.Current.Properties["Password"] = WebService.Helper.getInstance.Password;
                overlayMessage.ShowMessage(WebService.MessageHelper.Register, true, false, true);
            }
            else if (result.Status.Equals("111")) //Email not registered
            {
                overlayMessage.ShowMessage("Please enter your registered email ID.", false, true);
            }
            else
            {
                overlayMessage.ShowMessage(WebService.MessageHelper.ServiceError, false, true);
            }
        }
    }
}
