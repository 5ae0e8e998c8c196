/*
 * Gates navigation from a manifest menu page on network availability. Each tap handler asks
 * IsBlogReachableAndRunning for the device's connection state and stores the answer in the shared
 * Connection field. It then either pushes a newly built manifest page onto the navigation stack or
 * shows an alert and stays on this page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Connectivity.Abstractions;
using Plugin.Connectivity;

using System.Collections.ObjectModel;

namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManifestHome : ContentPage
    {
        /// <summary>
        /// Each tap handler overwrites this before reading it, so it only holds the result of the
        /// latest check.
        /// </summary>
        bool Connection = false;
        public ManifestHome()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Returns the connectivity plugin's IsConnected flag, so true means the device reports
        /// some network, not that any particular server answers.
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


        void ViewManifest_Tapped(Object sender, EventArgs e)
        {
            //checking for connectivity
            Connection = IsBlogReachableAndRunning();
            if (Connection == true)
            {
                Navigation.PushAsync(new ViewManifest());

            }
            else
            {
                // The alert has a single button and leaves the user here; tapping the menu item
                // again repeats the check.
                DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");

            }

        }
        void PendingManifest_Tapped(Object sender, EventArgs e)
        {
            Connection = IsBlogReachableAndRunning();
            if (Connection == true)
            {
                Navigation.PushAsync(new PendingManifest());

            }
            else
            {
                DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");

            }
        }
        void CreateManifest_Tapped(Object sender, EventArgs e)
        {
            Connection = IsBlogReachableAndRunning();
            if (Connection == true)
            {
                // Each tap builds a new empty collection, so no strings carry over from an earlier
                // visit to the create page.
                Navigation.PushAsync(new CreateManifest(new ObservableCollection<string>()));

            }
            else
            {
                DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");

            }

        }
        void Modify_Tapped(Object sender, EventArgs e)
        {
            Connection = IsBlogReachableAndRunning();
            if (Connection == true)
            {
                Navigation.PushAsync(new ModifyManifest());

            }
            else
            {
                DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");

            }
        }
        void DeleteManifest_Tapped(Object sender, EventArgs e)
        {
            Connection = IsBlogReachableAndRunning();
            if (Connection == true)
            {
                Navigation.PushAsync(new DeleteManifest());

            }
            else
            {
                DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");

            }
        }
    }
}
