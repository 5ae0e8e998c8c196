/*
 * Shows the shipments pending a delivery run sheet for the current origin and lets the user pick
 * some to pass on to GenerateDRS. The constructor reads the origin, user and base URL from
 * Application.Current.Properties. OnAppearing fetches the list as JSON each time the page appears,
 * binds it and starts a new empty selection. Taps toggle waybill numbers in selectedlist, the
 * search box filters the shown rows while keeping selected ones highlighted, and Ok_Tapped hands
 * selectedlist to the next page.
 */
#pragma warning disable CA1416
#pragma warning disable XAOBS002 // Obsolete
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Logistics.Model;
using Plugin.Clipboard;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using Android.Widget;
using Android.Content;
using Android.OS;
using Android.Views;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;

namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PendingDRS : ContentPage
    {
        /// <summary>
        /// One HttpClient is kept for the page's lifetime and reused on every appearance.
        /// </summary>
        private readonly HttpClient client = new HttpClient();
        /// <summary>
        /// The request URL is CompanyURL, then this path, then the Origin value, joined with no
        /// separator, so any separator has to come from CompanyURL itself.
        /// </summary>
        private const string pending = "getpendingdrs?Origin=";
        List<RunsheetPackage> lstRunsheet;
        /// <summary>
        /// Holds the full fetched list; the search filter always starts from it.
        /// </summary>
        ObservableCollection<RunsheetPackage> pendingDrs;
        string ind = "Updating...";
        string url = "";
        string OriginName = "";
        bool Connetion = false;
        string user = "";
        string Origin = "";
        /// <summary>
        /// Holds the waybill numbers the user has tapped; each successful load replaces it with a
        /// new empty collection.
        /// </summary>
        ObservableCollection<string> selectedlist = new ObservableCollection<string>();
        public PendingDRS()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            // The Properties indexer throws if a key is absent, while `as` gives null when the
            // stored value is not a string; a null name prints as empty in the title.
            OriginName = Application.Current.Properties["OrignName"] as string;
            user = Application.Current.Properties["lbluser"] as string;
            Origin = Application.Current.Properties["Origin"] as string;
            url = Application.Current.Properties["CompanyURL"] as string;
            Title = "PENDING DRS FROM " + OriginName + "";
        }
        public bool IsBlogReachableAndRunning()
        {
            // This only asks whether the device reports a network connection; the server itself is
            // not contacted.
            var cc = Plugin.Connectivity.CrossConnectivity.Current;
            if (cc.IsConnected == false)
            {
                return false;
            }
            else
                return true;
        }
        protected async override void OnAppearing()
        {
            // The check runs before the indicator is pushed, so the offline path shows only the
            // alert.
            Connetion = IsBlogReachableAndRunning();
            if (Connetion == true)
            {
                await Navigation.PushPopupAsync(new Indicator(ind));
                string json = "";
                try
                {
                    // On failure the indicator is popped, the Network page is shown with the
                    // exception message, and the method returns before base.OnAppearing.
                    json = await client.GetStringAsync(url + pending + Origin);
                }
                catch (Exception httpRequestException)
                {
                    try
                    {
                        // Popping is wrapped so that an error here still lets the Network page
                        // open.
                        await PopupNavigation.Instance.PopAsync();
                    }
                    catch (Exception ex)
                    {
                    }
                    await Navigation.PushAsync(new Network(httpRequestException.Message));
                    return;
                }
                lstRunsheet = JsonConvert.DeserializeObject<List<RunsheetPackage>>(json);
                pendingDrs = new ObservableCollection<RunsheetPackage>(lstRunsheet);
                selectedlist = new ObservableCollection<string>();
                lstViewList.ItemsSource = pendingDrs;
                // The label shows the total until the first tap, after which it shows the selected
                // count instead.
                CountAwb.Text = " Shipment Total Count = " + pendingDrs.Count + "";
                await PopupNavigation.Instance.PopAsync();
            }
            else
            {
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
            base.OnAppearing();
        }
        private void Ok_Tapped(object sender, EventArgs e)
        {
            Connetion = IsBlogReachableAndRunning();
            if (Connetion == true)
            {
                // GenerateDRS receives this same collection instance, which is empty if nothing
                // was tapped.
                Navigation.PushAsync(new GenerateDRS(selectedlist));
            }
            else
            {
                DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
        }
        void SbAwbNo_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            // Text can change before the first load finishes, when there is no list to filter yet.
            if (pendingDrs == null)
                return;
            var awbno = sbAwbNo.Text;
            // The filter always runs over the full pendingDrs list, not the filtered one, so
            // clearing the search text restores every row. Contains is case-sensitive and matches
            // anywhere in the waybill number: "123" matches both "A1234" and "9123". The rows are
            // built anew, so those already selected are coloured again.
            lstViewList.ItemsSource = pendingDrs.Where(pendingDrs => pendingDrs.AwbNo.Contains(awbno));
            // The casts expect each cell's View to be a ScrollView whose Content is a Frame.
            foreach (ViewCell cell in ((ITemplatedItemsView<Cell>)lstViewList).TemplatedItems)
                if (selectedlist.Contains(((RunsheetPackage)cell.BindingContext).AwbNo))
                    ((Frame)((ScrollView)cell.View).Content).BackgroundColor = Color.FromHex("#FABDA6");
        }
        void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            // The gesture's parameter, turned into text, is the key stored in selectedlist.
            String shid = ((TappedEventArgs)e).Parameter.ToString();
            // Both branches copy the number to the clipboard, show an Android toast and refresh
            // the label; only the colour and the list change differ.
            if (selectedlist.Contains(shid))
            {
                selectedlist.Remove(shid);
                ((Frame)sender).BackgroundColor = Color.FromHex("#FFFFFF");
                CrossClipboard.Current.SetText(shid);
                Android.Content.Context context = Android.App.Application.Context;
                string text = "Shipment unselected";
                ToastLength duration = ToastLength.Short;
                Toast.MakeText(context, text, duration).Show();
                // For example, tapping three different rows and then one of them again gives "2
                // Selected, Click Me".
                CountAwb.Text = "" + selectedlist.Count + " Selected, Click Me" + "";
            }
            else
            {
                selectedlist.Add(shid);
                ((Frame)sender).BackgroundColor = Color.FromHex("#FABDA6");
                CrossClipboard.Current.SetText(shid);
                Android.Content.Context context = Android.App.Application.Context;
                string text = "Shipment selected";
                ToastLength duration = ToastLength.Short;
                Toast.MakeText(context, text, duration).Show();
                CountAwb.Text = "" + selectedlist.Count + " Selected, Click Me" + "";
            }
        }
    }
}
