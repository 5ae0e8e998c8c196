/*
 * Page that shows tracking details for one AWB number and opens the image pages for it. Each time
 * it appears, it checks connectivity and shows a loading popup. It then fetches the tracking JSON
 * from the stored CompanyURL and fills the labels and list from the TrackResult. The popup is
 * closed on both the success and the error path. The two buttons push Proof or SignImage with the
 * same AWB number, but only when the device reports a connection.
 */
using Logistics.Model;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Tracking : ContentPage
    {
        string url, awbno;
        /// <summary>
        /// Relative path joined after CompanyURL; the AWB number is appended without encoding.
        /// </summary>
        const string Url = "Tracking?AwbNo=";
        TrackResult track;
        bool Connection = false;
        string ind = "Data loading...";
        /// <summary>
        /// A single HttpClient per page instance, reused every time the page appears.
        /// </summary>
        readonly HttpClient _client = new HttpClient();
        public Tracking()
        {
            InitializeComponent();
        }
        public Tracking(string _Awbno)
        {
            InitializeComponent();
            awbno = _Awbno;
            // The parameterless constructor never sets the label or awbno, so the request then
            // ends in an empty AwbNo.
            lblDocketNo.Text = _Awbno.ToString();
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

                // The logo address is built by string concatenation, so CompanyURL must end with a
                // separator before "Getlogo".
                imgCompany.Source = Application.Current.Properties["CompanyURL"] + "Getlogo";
                url = Application.Current.Properties["CompanyURL"] as string;
                // If the request or parsing throws, the loading popup is closed and the error
                // page opens.
                await Navigation.PushPopupAsync(new Indicator(ind), true);
                try
                {
                    // A non-success status code makes GetStringAsync throw, which sends control to
                    // the catch below.
                    var content =  await _client.GetStringAsync(url + Url + awbno);
                    // A reply of JSON "null" gives a null track, and the next line then throws
                    // into the catch, which closes the popup and shows the error page.
                    track = JsonConvert.DeserializeObject<TrackResult>(content);

                    lblRefNo.Text = track.ForwardNo;
                    lblStatus.Text = track.Status;
                    lblreciever.Text = track.ReceiverName;
                    lblDest.Text = track.Destination;
                    // PODDetails feeds the list directly; a null value leaves the list empty.
                    lstTrack.ItemsSource = track.PODDetails;
                }
                catch (Exception ex)
                {
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                    await Navigation.PushAsync(new Network(ex.Message));
                    return;
                }
                // This pop runs only on success; the catch has its own pop, so the popup is
                // removed exactly once on either path.
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
            }
            else
            {
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
            // Runs after both the success path and the no-connection alert, but not after the
            // error path, which returns early.
            base.OnAppearing();
        }
        private void Btnpod_Clicked(object sender, EventArgs e)
        {

            Connection = IsBlogReachableAndRunning();
            if (Connection)
            {
                // Connectivity is checked again at tap time, because it may have changed since the
                // page appeared.
                Navigation.PushAsync(new Proof(awbno));
            }
            else
            {
                DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
        }
        private void Btnsign_Clicked(object sender, EventArgs e)
        {
            Connection = IsBlogReachableAndRunning();
            if (Connection)
            {
                Navigation.PushAsync(new SignImage(awbno));
            }
            else
            {
                DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
        }

    }
}
