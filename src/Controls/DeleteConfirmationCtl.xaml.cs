/*
 * Show makes the overlay visible, and either answer hides it again; a caller subscribes to
 * DeleteButtonEvent to do the delete after Yes.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FinanceManager.Controls
{
    /// <summary>
    /// Asks before a delete; DeleteButtonEvent is raised only when the user answers Yes.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeleteConfirmationCtl : ContentView
    {
        public event EventHandler DeleteButtonEvent;

        public DeleteConfirmationCtl()
        {
            InitializeComponent();
        }

        public void Show()
        {
            IsVisible = true;
        }

        void btnYes_Clicked(object sender, EventArgs e)
        {
            // Hiding comes before the event, so a handler that calls Show again leaves the overlay
            // visible.
            IsVisible = false;
            // With no subscriber, Yes only hides the overlay.
            DeleteButtonEvent?.Invoke(this, e);
        }

        void btnNo_Clicked(object sender, EventArgs e)
        {
            IsVisible = false;
        }
    }
}
