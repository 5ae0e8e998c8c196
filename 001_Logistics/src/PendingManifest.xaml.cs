/*
 * Loads the shipments pending at the stored origin from a web service, lists them, and lets the
 * user pick shipments by tapping before passing the picked air waybill numbers to a CreateManifest
 * page. The constructor reads the service URL and origin from Application.Current.Properties.
 * OnAppearing fetches and binds the list each time the page shows. The search box filters that
 * list, row taps add or remove entries in selectedlist, and a tap on the count label hands
 * selectedlist on. A successful load replaces selectedlist, so picks are dropped when the page is
 * shown again.
 */
using System;
using System.Net.Http;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Logistics.Model;
using System.Collections.Generic;
using Rg.Plugins.Popup.Services;
using Plugin.Clipboard;
using System.Linq;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using Rg.Plugins.Popup.Extensions;
using Android;

namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PendingManifest : ContentPage
    {
        /// <summary>
        /// The request is built as url + this text + Origin, so the stored CompanyURL has to end
        /// where this path can follow it directly.
        /// </summary>
        const string pending = "PendingManifest?Location=";

        /// <summary>
        /// ind is the text of the loading popup, and Connetion keeps the result of the latest
        /// connectivity check.
        /// </summary>
        string ind = "Data loading..."; string url = ""; string OriginName = ""; bool Connetion = false; string user = ""; string Origin = "";
        List<PendingManifestData> lstManifest;
        ObservableCollection<PendingManifestData> pendingManifests;
        readonly HttpClient client = new HttpClient();
        /// <summary>
        /// Holds the picked AwbNo values, each at most once, because CopyManifest_Tapped adds a
        /// value only when it is absent.
        /// </summary>
        ObservableCollection<string> selectedlist = new ObservableCollection<string>();

        public PendingManifest()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();

            // The as casts leave a field null when the stored value is not a string.
            OriginName = Application.Current.Properties["OrignName"] as string;
            user = Application.Current.Properties["lbluser"] as string;
            Origin = Application.Current.Properties["Origin"] as string;
            url = Application.Current.Properties["CompanyURL"] as string;
            Title = "PENDING FROM " + OriginName;

        }
        /// <summary>
        /// Only asks whether the device reports a network connection; the server itself is not
        /// contacted, so the request in OnAppearing can still fail.
        /// </summary>
        public bool IsBlogReachableAndRunning()
        {
            IConnectivity connectivity = CrossConnectivity.Current;
            if (!connectivity.IsConnected)
                return false;

            return true;
        }
        protected async override void OnAppearing()
        {
            Connetion = IsBlogReachableAndRunning();
            if (Connetion)
            {
                // The loading popup must be closed on every path. On failure it is popped in the
                // inner try, whose errors are ignored so the Network page still opens.
                await Navigation.PushPopupAsync(new Indicator(ind), true);
                string response = "";
                try
                {
                    response = await client.GetStringAsync(url + pending + Origin);
                }
                catch (Exception exception)
                {
                    try
                    {
                        await PopupNavigation.Instance.PopAsync(true);
                    }
                    catch (Exception)
                    {

                    }
                    await Navigation.PushAsync(new Network(exception.Message));
                    base.OnAppearing();
                    return;
                }
                lstManifest = JsonConvert.DeserializeObject<List<PendingManifestData>>(response);
                pendingManifests = new ObservableCollection<PendingManifestData>(lstManifest);
                // Starting a fresh selection on each load keeps selectedlist to shipments of the
                // current list, and the label goes back to the total count.
                selectedlist = new ObservableCollection<string>();
                lstViewList.ItemsSource = pendingManifests;
                CountAwb.Text = " Shipment Total Count = " + pendingManifests.Count;
                await PopupNavigation.Instance.PopAsync(true);
            }
            else
            {
                // Offline, the alert only closes and the previously bound list, if any, stays as
                // it was.
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
            base.OnAppearing();
        }
        private void SbAwbNo_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Typing before the list has loaded (or after a failed load) does nothing.
            if (pendingManifests == null)
                return;
            var awbno = sbAwbNo.Text;
            // Filters by a case-sensitive substring of AwbNo over the full list loaded in
            // OnAppearing; an empty search text matches every shipment. The rows are built anew,
            // so those already selected are coloured again.
            lstViewList.ItemsSource = pendingManifests.Where(pendingManifests => pendingManifests.AwbNo.Contains(awbno));
            foreach (ViewCell cell in ((ITemplatedItemsView<Cell>)lstViewList).TemplatedItems)
                if (selectedlist.Contains(((PendingManifestData)cell.BindingContext).AwbNo))
                    ((Frame)((ScrollView)cell.View).Content).BackgroundColor = Color.FromHex("#FABDA6");
        }
        private void CopyManifest_Tapped(object sender, EventArgs e)
        {
            // The tap parameter, as a string, is the key kept in selectedlist and matched against
            // AwbNo when the search rebuilds rows.
            var data = (e as TappedEventArgs).Parameter.ToString();
            // A first tap adds and highlights the row, and a second tap removes it and turns it
            // white; either way the value is copied to the clipboard. Tapping two rows and then
            // one of them again leaves "1 Selected, Click Me".
            if (!selectedlist.Contains(data))
            {
                selectedlist.Add(data);
                (sender as Frame).BackgroundColor = Color.FromHex("#FABDA6");
                CrossClipboard.Current.SetText(data);
                // The toast uses Android APIs directly, so this handler runs only on Android.
                Android.Content.Context context = Android.App.Application.Context;
                string text = "Shipment Selected";
                Android.Widget.ToastLength duration = Android.Widget.ToastLength.Short;
                Android.Widget.Toast.MakeText(context, text, duration).Show();
                CountAwb.Text = selectedlist.Count + " Selected, Click Me";
            }
            else
            {
                selectedlist.Remove(data);
                (sender as Frame).BackgroundColor = Color.FromHex("#FFFFFF");
                CrossClipboard.Current.SetText(data);
                Android.Content.Context context = Android.App.Application.Context;
                string text = "Shipment Unselected";
                Android.Widget.ToastLength duration = Android.Widget.ToastLength.Short;
                Android.Widget.Toast.MakeText(context, text, duration).Show();
                CountAwb.Text = selectedlist.Count + " Selected, Click Me";
            }



        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            Connetion = IsBlogReachableAndRunning();
            if (Connetion)
            {
                // Hands over the live collection. A later OnAppearing assigns a new one here, so
                // the opened page keeps the earlier instance.
                Navigation.PushAsync(new CreateManifest(selectedlist));

            }
            else
            {
                DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
        }
    }
}
