using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FinanceManager.Controls
{
    /// <summary>
    /// Overlay with a title, a message and OK. OK hides it and, when the caller asked for it,
    /// closes the page: from the modal stack for a modal page, else from the navigation stack.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopupMessageCtl : ContentView
    {
        bool closePage;
        bool isModal;

        public PopupMessageCtl()
        {
            InitializeComponent();
        }

        public void ShowMessage(string message, bool closePage)
        {
            ShowMessage(message, closePage, false);
        }

        public void ShowMessage(string message, bool closePage, bool isError)
        {
            ShowMessage(message, closePage, isError, false);
        }

        public void ShowMessage(string message, bool closePage, bool isError, bool isModal)
        {
            Show(message, closePage, isModal, isError ? "Error" : "Message");
        }

        public void ShowMessage(string message, bool closePage, string title)
        {
            Show(message, closePage, false, title);
        }

        void Show(string message, bool closePage, bool isModal, string title)
        {
            this.closePage = closePage;
            this.isModal = isModal;
            lblTitle.Text = title;
            lblMessage.Text = message;
            IsVisible = true;
        }

        async void btnOK_Clicked(object sender, EventArgs e)
        {
            IsVisible = false;
            if (!closePage)
                return;
            if (isModal)
                await Navigation.PopModalAsync();
            else
                await Navigation.PopAsync();
        }
    }
}
