/*
 * Registration page shown modally. It checks the name and email entries against the page's
 * validators in a fixed order and sends the email, name and contact number to the web service. On
 * success it stores the email with an empty password in the application properties and reveals a
 * confirmation panel. Validation or service failures show a message through overlayMessage, and
 * the tap gesture or OK button pops the modal page.
 */
using FinanceManager.Helpers;
using FinanceManager.WebService;
using Newtonsoft.Json;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FinanceManager
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Register : ContentPage
    {
        public Register()
        {
            InitializeComponent();
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            Navigation.PopModalAsync(true);
        }

        async void btnRegister_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Trim is called on each entry's Text, so an entry whose Text is null throws here,
                // and the catch shows that exception's message.
                string emailID = txtEmail.Text.Trim();
                string confirmEmailID = txtConfirmEmail.Text.Trim();
                string Name = txtName.Text.Trim();
                string ContactNo = txtContactNo.Text.Trim();


                // The checks run in order: name, email present, email format, confirm present,
                // confirm format, then equality. The first failure shows its message and returns,
                // so one tap yields at most one message, and ContactNo is never checked.
                if (NameRequire.IsValid == false)
                {
                    overlayMessage.ShowMessage("Enter your name.", false, true);
                    return;
                }


                if (emailRequire.IsValid == false)
                {
                    overlayMessage.ShowMessage("Enter Email ID.", false, true);
                    return;
                }
                if (emailValidator.IsValid == false)
                {
                    overlayMessage.ShowMessage("Invalid Email Address", false, true);
                    return;
                }

                if (emailConfirmRequire.IsValid == false)
                {
                    overlayMessage.ShowMessage("Enter Confirm Email ID.", false, true);
                    return;
                }

                if (emailConfirmValidator.IsValid == false)
                {
                    overlayMessage.ShowMessage("Invalid Confirm Email Address", false, true);
                    return;
                }



                if (confirmEmailID!= emailID)
                {
                    overlayMessage.ShowMessage("Email and Confirm Email should be same.", false, true);
                    return;
                }




                // The overlay covers the page during the awaited call and is hidden again after it
                // returns or in the catch if it throws.
                overlay.IsVisible = true;
                ServiceHelper helper = new ServiceHelper();

                var response = await helper.Register(emailID,Name,ContactNo);
                overlay.IsVisible = false;

                // "100" takes the success path and "110" shows userAlreadyExisit. Any other status
                // shows ServiceError, and a null Status throws into the catch.
                if (response.Status.Equals("100"))
                {
                    Helper.getInstance.EmailID = txtEmail.Text.Trim();

                    // An empty password is persisted together with the email under the "EmailID"
                    // and "Password" property keys.
                    Helper.getInstance.Password = "";

                    Application.Current.Properties["EmailID"] = Helper.getInstance.EmailID;
                    Application.Current.Properties["Password"] = Helper.getInstance.Password;

                    cntConfirmEmail.IsVisible = true;
                    lblConfirmation.Text = Helper.getInstance.EmailID;
                }
                else if (response.Status.Equals("110"))
                {
                    overlayMessage.ShowMessage(FinanceManager.WebService.MessageHelper.userAlreadyExisit, false, true);
                }
                else
                {
                    overlayMessage.ShowMessage(FinanceManager.WebService.MessageHelper.ServiceError, false, true);
                }


            }
            catch (Exception ex)
            {
                overlay.IsVisible = false;
                overlayMessage.ShowMessage(ex.Message, false, true);
            }

        }

        /// <summary>
        /// Pops the modal page with default animation, whereas the tap handler passes true
        /// explicitly.
        /// </summary>
        async void btnOK_Clicked(object sender, EventArgs e)
        {

            await Navigation.PopModalAsync();
        }


    }
}
