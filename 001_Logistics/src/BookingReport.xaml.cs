/*
 * Loads a booking report for the date range chosen in two date pickers and the signed-in user,
 * then shows its rows in a list with a total count. The constructor reads the service base address
 * and user name from the application properties, and the page load and the search tap both repeat
 * one sequence on the shared HttpClient: show a loading popup, check for a connection, fetch JSON,
 * bind the rows, close the popup. A failed request closes the popup and opens a Network page with
 * the error text instead.
 */
using Logistics.Model;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BookingReport : ContentPage
    {
        public BookingReport()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            // The Properties indexer throws if the key is absent, so both keys must have been
            // stored before this page is built; "as string" gives null for a value of another
            // type.
            url = Application.Current.Properties["CompanyURL"] as string;
            username = Application.Current.Properties["lbluser"] as string;
        }

        List<SalesReport> lstReport;
        ObservableCollection<SalesReport> objReport;
        /// <summary>
        /// Text shown in the loading popup on both load paths.
        /// </summary>
        private string ind = "Data loading...";
        string url = "";
        string username = "";
        /// <summary>
        /// Holds the connectivity result of the latest load, read right after it is set.
        /// </summary>
        bool Connetion = false;
        readonly HttpClient client = new HttpClient();
        private string message = "Sorry, Data not found";
        /// <summary>
        /// Query is built as strbooking + from date, then "&amp;Todate=" and "&amp;Username=", so the
        /// service must accept these names exactly.
        /// </summary>
        const string strbooking = "getBookingReport?FromDate=";
        Android.Widget.ToastLength duration = Android.Widget.ToastLength.Short;
        /// <summary>
        /// Reports only whether the device has a network connection; it never contacts the service.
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
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // The popup goes up first, so every path below closes it: success, request failure and
            // no connection.
            await Navigation.PushPopupAsync(new Indicator(ind), true);
            // Dates are formatted as four-digit year, two-digit month and day, and the user name
            // is appended as the final query value.
            string fromdate = Convert.ToDateTime(dpFromDate.Date).ToString("yyyy-MM-dd") + "&Todate=" + Convert.ToDateTime(dpToDate.Date).ToString("yyyy-MM-dd") + "&Username=" + username;
            Connetion = IsBlogReachableAndRunning();
            if (Connetion)
            {
                string data = "";
                try
                {
                    // GetStringAsync throws on a non-success status as well as on a network error,
                    // so both cases land in the catch.
                    data = await client.GetStringAsync(url + strbooking + fromdate);
                }
                catch (Exception hEX)
                {
                    // Closing the popup can throw; that error is swallowed so the Network page
                    // still opens.
                    try
                    {
                        await PopupNavigation.Instance.PopAsync(true);
                    }
                    catch (Exception ex)
                    { }
                    await Navigation.PushAsync(new Network(hEX.Message));
                    return;
                }
                // A JSON "null" body lists nothing.
                lstReport = JsonConvert.DeserializeObject<List<SalesReport>>(data) ?? new List<SalesReport>();
                objReport = new ObservableCollection<SalesReport>(lstReport);
                // A new collection replaces the list source on each load rather than updating the
                // old one.
                lstViewList.ItemsSource = objReport;
                // For example, three rows give "Total Count 3  Download".
                CountAwb.Text = "Total Count " + objReport.Count.ToString() +"  Download";
                await PopupNavigation.Instance.PopAsync(true);
            }
            else
            {
                await PopupNavigation.Instance.PopAsync(true);
                // Pressing Retry only closes the alert; no new request is made until the page
                // appears again or search is tapped.
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }

        }

        /// <summary>
        /// Runs the same steps as OnAppearing, using the dates currently in the pickers.
        /// </summary>
        private async void Search_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushPopupAsync(new Indicator(ind), true);
            string fromdate = Convert.ToDateTime(dpFromDate.Date).ToString("yyyy-MM-dd") + "&Todate=" + Convert.ToDateTime(dpToDate.Date).ToString("yyyy-MM-dd") + "&Username=" + username;
            Connetion = IsBlogReachableAndRunning();
            if (Connetion)
            {
                string data = "";
                try
                {
                    data = await client.GetStringAsync(url + strbooking + fromdate);
                }
                catch (Exception hEX)
                {
                    try
                    {
                        await PopupNavigation.Instance.PopAsync(true);
                    }
                    catch (Exception ex)
                    { }
                    await Navigation.PushAsync(new Network(hEX.Message));
                    return;
                }
                lstReport = JsonConvert.DeserializeObject<List<SalesReport>>(data) ?? new List<SalesReport>();
                objReport = new ObservableCollection<SalesReport>(lstReport);
                lstViewList.ItemsSource = objReport;
                CountAwb.Text = "Total Count " + objReport.Count.ToString() +"  Download";
                await PopupNavigation.Instance.PopAsync(true);
            }
            else
            {
                await PopupNavigation.Instance.PopAsync(true);
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
        }
    }
}
