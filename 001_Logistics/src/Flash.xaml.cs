/*
 * Acts as a start-up splash page that checks the server version each time it appears. It first
 * tests connectivity, then fetches a version string from the stored company URL and compares it
 * with the version passed in. A match shows the version and moves on to the first page after two
 * seconds. A mismatch opens an update popup.
 */
using Newtonsoft.Json;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Logistics
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Flash : ContentPage
	{
        bool Connection = false;
        string version = "";
        private readonly HttpClient client = new HttpClient();

        public Flash (string ver)
		{
            NavigationPage.SetHasNavigationBar(this, false);
            version = ver;
            InitializeComponent ();
		}

        public bool IsBlogReachableAndRunning()
        {
            var connectivity = CrossConnectivity.Current;

            if (!connectivity.IsConnected)
            {
                return false;
            }
            return true;
        }

        protected override async void OnAppearing()
        {
            Connection = IsBlogReachableAndRunning();
          
            if (Connection)
            {
                // Indexing Properties throws if "CompanyURL" was never stored; the value is joined
                // directly to "getVersion", so it must end with the path separator.
                String data = Application.Current.Properties["CompanyURL"] as string;

                
                string ver;
                try
                {
                    ver = await client.GetStringAsync(data + "getVersion");
                }
                catch (Exception ex)
                {
                    // The error page's Retry brings this page back, and the check runs again.
                    await Navigation.PushAsync(new Network(ex.Message));
                    return;
                }
                // Strips the quotes from a JSON-quoted reply, so "\"1.2\"" becomes 1.2 before the
                // exact, case-sensitive match.
                var current = ver.ToString().Replace("\"", string.Empty);

                if (version.Equals(current))
                {
                    lblVersion.Text = "Version : " + version;
                    // Returning false runs the callback once; removing this page after the push
                    // keeps Back from returning to the splash.
                    Device.StartTimer(TimeSpan.FromSeconds(2), () =>
                    {
                        Navigation.PushAsync(new FirstPage());
                        Navigation.RemovePage(this);
                        return false;
                    });
                }
                else
                {
                    await Navigation.PushPopupAsync(new UpdatePopup(),true);
                }
            }
            else
            {
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
        }

    }
}
