/*
 * Asks the user to confirm deleting a record and shows its identifier, labelled as a manifest
 * number for key 1 or a DRS number for key 2. On confirm, if the device reports a connection, it
 * pushes a ManifestDeletePopup with the same key and identifier; otherwise it shows an alert.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Logistics;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Services;

namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class POPUP : Rg.Plugins.Popup.Pages.PopupPage
    {
        private bool Connection = false;
        string Data = "";
        int key = 0;

        public POPUP(string data,int key)
        {
            InitializeComponent();
            Data = data;
            this.key = key;
            lblAwbno.Text = Data;

            // Any key other than 1 or 2 leaves lblDataName's text unchanged.
            if (key == 1)
            {
                lblDataName.Text = "Manifest No. = ";
            }
            if (key == 2)
            {
                lblDataName.Text = "DRS Number = ";
            }

            lblMessage.Text = "Do you want delete ?";
        }

        /// <summary>
        /// Only reads the connectivity plugin's IsConnected flag and does not contact any host.
        /// </summary>
        public bool IsBlogReachableAndRunning()
        {
            IConnectivity connectivity = CrossConnectivity.Current;
            if (!connectivity.IsConnected)
            {
                return false;
            }
            return true;
        }

        void BtnRemove_Clicked(object sender, EventArgs e)
        {
            Connection = IsBlogReachableAndRunning();
            if (Connection)
            {
                Navigation.PushAsync(new ManifestDeletePopup(key,Data));
            }
            else
            {
                DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
            // Runs after either branch, so the popup closes even when the connection alert is
            // shown.
            PopupNavigation.Instance.PopAsync(true);
        }

        void BtnCancelRemove_Clicked(object sender, EventArgs e)
        {
            PopupNavigation.Instance.PopAsync(true);
        }
    }
}
