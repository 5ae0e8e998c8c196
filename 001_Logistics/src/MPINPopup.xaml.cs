/*
 * A popup page with two buttons: one dismisses the popup and opens the CreateMPIN page, the other
 * only dismisses the popup.
 */
using Plugin.Connectivity;
using Rg.Plugins.Popup.Pages;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MPINPopup : PopupPage
    {
        public MPINPopup()
        {
            InitializeComponent();
        }

        #region "Events"
        private void BtnMpin_Clicked(object sender, EventArgs e)
        {
            // Neither call is awaited, so the CreateMPIN push starts while the animated popup
            // dismissal is still running.
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
            Navigation.PushAsync(new CreateMPIN());
        }

        private void BtnCancel_Clicked(object sender, EventArgs e)
        {
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }
        #endregion
    }
}
