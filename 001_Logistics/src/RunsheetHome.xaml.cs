/*
 * Serves as a menu page whose tap handlers open the DRS pages. Each handler first checks network
 * connectivity through the Connectivity plugin, then either pushes the matching page onto the
 * navigation stack or shows an alert. The Connection field is overwritten on every tap, so it
 * holds only the result of the latest check.
 */
using Plugin.Connectivity;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RunsheetHome : ContentPage
    {
        bool Connection = false;
        public RunsheetHome()
        {
            InitializeComponent();

        }


        /// <summary>
        /// Returns the plugin's IsConnected flag as it is at the moment of the call; no request is
        /// made to any host.
        /// </summary>
        public bool IsBlogReachableAndRunning()
        {
            var connectivity = CrossConnectivity.Current;
            if (!connectivity.IsConnected)
            {
                return false;
            }
            return true;
        }

        private void PendingDRS_Tapped(object sender, EventArgs e)
        {
            Connection = IsBlogReachableAndRunning();
            if (Connection == true)
            {

                // The push is started but not awaited, so the handler returns before navigation
                // finishes.
                Navigation.PushAsync(new PendingDRS());
            }
            else
            {
                // Nothing reads the alert's result, so Retry only closes it; tapping the item
                // again runs the connectivity check again.
                DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
        }

        private void EditDRS_Tapped(object sender, EventArgs e)
        {
            Connection = IsBlogReachableAndRunning();
            if (Connection == true)
            {
                Navigation.PushAsync(new EditDRS());
            }
            else
            {
                DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
        }

        private void GenerateDRS_Tapped(object sender, EventArgs e)
        {
            Connection = IsBlogReachableAndRunning();
            if (Connection == true)
            {
                // A new empty collection is built on every tap, so no two GenerateDRS pages opened
                // from here get the same instance.
                Navigation.PushAsync(new GenerateDRS(new ObservableCollection<string>()));
            }
            else
            {
                DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
        }

        private void ViewDRS_Tapped(object sender, EventArgs e)
        {
            Connection = IsBlogReachableAndRunning();
            if (Connection == true)
            {
                Navigation.PushAsync(new ViewDRS());
            }
            else
            {
                DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
        }

        private void DeleteDRS_Tapped(object sender, EventArgs e)
        {
            Connection = IsBlogReachableAndRunning();
            if (Connection == true)
            {
                Navigation.PushAsync(new DeleteDRS());
            }
            else
            {
                DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
        }

    }
}
