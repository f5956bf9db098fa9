/*
 * Drives the sign-in screen: it reads the email and password fields, checks them against the
 * page's validators and length rules, records the remember-me choice, and then calls
 * ServiceHelper.Login. The email is kept in Application.Current.Properties and the password in
 * SecureStorage, with Helper.getInstance holding the in-memory copies that the page reads back.
 * The constructor moves any password found in Properties into SecureStorage and deletes it from
 * Properties. OnAppearing fills the fields from Helper and falls back to SecureStorage. A
 * successful login swaps the app's MainPage to Home, and the labels and buttons open mail,
 * forgot-password, help and register screens.
 */
using FinanceManager.AppPages;
using FinanceManager.Helpers;
using FinanceManager.Repos;
using FinanceManager.WebService;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FinanceManager
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Login : ContentPage
    {
        /// <summary>
        /// Wires the tap handlers and restores the remembered credentials into Helper before
        /// OnAppearing copies them into the text fields; any failure here only raises an alert.
        /// </summary>
        public Login()
        {
            try
            {
                InitializeComponent();
                var tapGestureRecognizerContactUs = new TapGestureRecognizer();
                tapGestureRecognizerContactUs.Tapped += (s, e) =>
                {
                    Device.OpenUri(new Uri("mailto:support@mail.example"));
                };
                lblContactus.GestureRecognizers.Add(tapGestureRecognizerContactUs);
                var tapGestureRecognizerForgotPass = new TapGestureRecognizer();
                tapGestureRecognizerForgotPass.Tapped += (s, e) =>
                {
                    Navigation.PushModalAsync(new ForgotPass());
                };
                lblForgot.GestureRecognizers.Add(tapGestureRecognizerForgotPass);



                if (Application.Current.Properties.ContainsKey("EmailID"))
                {
                    Helper.getInstance.EmailID = Application.Current.Properties["EmailID"].ToString();
                }
                if (Application.Current.Properties.ContainsKey("Password"))
                {
                    string storedPassword = Application.Current.Properties["Password"].ToString();
                    Helper.getInstance.Password = storedPassword;
                    // The key is removed from Properties before the value is written to
                    // SecureStorage, so the password stays only in SecureStorage.
                    Application.Current.Properties.Remove("Password");
                    if (!String.IsNullOrEmpty(storedPassword))
                    {
                        // The write is discarded rather than awaited because a constructor cannot
                        // await; StoreRememberedPasswordAsync swallows its own errors.
                        _ = StoreRememberedPasswordAsync(storedPassword);
                    }
                }
            }
            catch(Exception e)
            {
                DisplayAlert("Error", "Unable to load page.", "ok");
            }
        }
        /// <summary>
        /// Runs each time the page is shown, so the fields are refilled from Helper whenever the
        /// user returns to this page.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            txtEmail.Text = Helper.getInstance.EmailID;
            txtPass.Text = Helper.getInstance.Password;
            if (String.IsNullOrEmpty(Helper.getInstance.Password))
            {
                try
                {
                    string rememberedPassword = await Xamarin.Essentials.SecureStorage.GetAsync("Password");
                    // txtPass is checked again after the await, so a password the user typed while
                    // the read was pending is not overwritten.
                    if (!String.IsNullOrEmpty(rememberedPassword) && String.IsNullOrEmpty(txtPass.Text))
                    {
                        Helper.getInstance.Password = rememberedPassword;
                        txtPass.Text = rememberedPassword;
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// An empty or null password deletes the stored entry instead of saving it; storage errors
        /// are ignored, so remembering can fail without stopping login.
        /// </summary>
        private static async Task StoreRememberedPasswordAsync(string password)
        {
            try
            {
                if (String.IsNullOrEmpty(password))
                {
                    Xamarin.Essentials.SecureStorage.Remove("Password");
                }
                else
                {
                    await Xamarin.Essentials.SecureStorage.SetAsync("Password", password);
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// The checks run in order, and the first one that fails shows its message and returns
        /// before anything is saved or sent.
        /// </summary>
        private async void btnLogin_Clicked(object sender, EventArgs e)
        {
            try
            {
                string email = txtEmail.Text?.Trim();
                string password = txtPass.Text?.Trim();
                if(emailRequire.IsValid==false)
                {
                    overlayMessage.ShowMessage("Enter Email ID.", false);
                    return;
                }
                if (emailValidator.IsValid == false)
                {
                    overlayMessage.ShowMessage("Enter Valid Email ID.", false);
                    return;
                }
               
                
                if (String.IsNullOrEmpty(password))
                {
                    overlayMessage.ShowMessage("Enter Password.", false);
                    return;
                }
                // Only lengths below 4 are rejected. For example, "abc" (3) is stopped here, while
                // "abcd" (4) passes.
                if(password.Length<4)
                {
                    overlayMessage.ShowMessage("Password length should be greater than 4 character.", false);
                    return;
                }
                // The remember-me choice is saved before the service call, so it is kept even when
                // the login then fails.
                if (btnRememberME.IsToggled)
                {
                    Application.Current.Properties["EmailID"] = txtEmail.Text.Trim();
                    Application.Current.Properties.Remove("Password");
                    await StoreRememberedPasswordAsync(txtPass.Text.Trim());
                    Helper.getInstance.Password = txtPass.Text.Trim();
                    Helper.getInstance.EmailID = txtEmail.Text.Trim();
                }
                else
                {
                    // Turning remember-me off blanks the stored email, the SecureStorage password
                    // and the Helper copies, so OnAppearing shows empty fields later.
                    Application.Current.Properties["EmailID"] = "";
                    Application.Current.Properties.Remove("Password");
                    await StoreRememberedPasswordAsync("");
                    Helper.getInstance.Password = "";
                    Helper.getInstance.EmailID = "";
                }
                // The overlay stays up during the await; the catch block hides it again if the
                // call throws.
                overlay.IsVisible = true;
                ServiceHelper serviceHelper = new ServiceHelper();
                var res = await serviceHelper.Login(email, password);
                overlay.IsVisible = false;
                // Only status "100" counts as success, and only then is res.Data parsed as JSON;
                // the listed failure codes get their own messages.
                if (res.Status.Equals("100"))
                {
                    var loginData = JsonConvert.DeserializeObject<LoginOutPutEntitiy>(res.Data);
                    Helper.getInstance.InitializeData(loginData.UserName, loginData.Token,loginData.UserID);
                    // Replacing MainPage instead of pushing a page removes the login page from
                    // navigation, so Back cannot return to it.
                    Application.Current.MainPage = new NavigationPage(new Home()
                    {
                        Title = "Home",
                        BackgroundColor = Color.White
                    });
                }
                else if (res.Status.Equals("101"))
                {
                    overlayMessage.ShowMessage("Invalid Credential ", false);
                }
                else if(res.Status.Equals("115"))
                {
                    overlayMessage.ShowMessage("Invalid Password", false);
                }
                else if(res.Status.Equals("111"))
                {
                    overlayMessage.ShowMessage("Email ID not found. Pelase register", false);
                }
                else
                {
                    // Any status not matched above falls through to the generic service error
                    // text.
                    overlayMessage.ShowMessage(MessageHelper.ServiceError, false);
                }
            }
            catch(Exception ex)
            {
                // Any exception is shown to the user as its raw message.
                overlay.IsVisible = false;
                overlayMessage.ShowMessage(ex.Message,false);
            }
        }
        /// <summary>
        /// Opens Help modally on top of the login page.
        /// </summary>
        private void btnHelp_Clicked(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new Help());
        }

        /// <summary>
        /// Opens Register modally, leaving the login page underneath.
        /// </summary>
        void btnRegister_Clicked(System.Object sender, System.EventArgs e)
        {
            Navigation.PushModalAsync(new Register());
        }
    }
}
