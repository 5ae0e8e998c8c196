using Android.Widget;
using Logistics.Model;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliveryReport : TabbedPage
    {
        /// <summary>
        /// Each endpoint constant ends in "FromDate=" so the date/user query tail built in the
        /// handlers can be appended directly after it.
        /// </summary>
        const string strdelivery = "getDeliveryReport?FromDate=";
        const string strrtoreport = "getRTOReport?FromDate=";
        List<DeliveryReportData> lstReport;
        ObservableCollection<DeliveryReportData> objReport;
        List<DeliveryReportData> lstRTO;
        ObservableCollection<DeliveryReportData> objRTO;
        string ind = "Data Loading...";
        string url = "";
        string username = "";
        bool Connetion = false;
        /// <summary>
        /// Separate clients serve the delivery and RTO tabs; both live as long as the page and are
        /// never disposed here.
        /// </summary>
        private readonly HttpClient client = new HttpClient();
        private readonly HttpClient clientRTO = new HttpClient();
        string message = "Sorry, Data not found";
        ToastLength duration = ToastLength.Short;
        /// <summary>
        /// Reads CompanyURL and lbluser from Application.Current.Properties; both must be set
        /// before this page is built, since every request URL is built from url + endpoint.
        /// </summary>
        public DeliveryReport()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            url = Application.Current.Properties["CompanyURL"] as string;
            username = Application.Current.Properties["lbluser"] as string;
        }
        public bool IsBlogReachableAndRunning()
        {
            // Only checks that the device reports a connection; it does not contact the service,
            // so a reachable network with a down server still reaches GetStringAsync.
            var isconnect = Plugin.Connectivity.CrossConnectivity.Current;
            if (!isconnect.IsConnected)
            {
                return false;
            }
            return true;
        }
        private async void Delivery_Appearing(object sender, EventArgs e)
        {
            Connetion = IsBlogReachableAndRunning();
            if (Connetion)
            {
                // Dates go out as yyyy-MM-dd, e.g. 2 March gives "FromDate=2024-03-02&Todate=...".
                // The username is appended unescaped, so a name containing & or spaces changes the
                // query.
                string report = Convert.ToDateTime(dpFromDate.Date).ToString("yyyy-MM-dd") + "&Todate=" + Convert.ToDateTime(dpToDate.Date).ToString("yyyy-MM-dd") + "&Username=" + username;
                // The loading popup pushed here must be popped on every path that continues; the
                // catch and the success path each pop it once.
                await Navigation.PushPopupAsync(new Indicator(ind), true);
                string data = "";
                try
                {
                    data = await client.GetStringAsync(url + strdelivery + report);
                }
                catch (HttpRequestException ex)
                {
                    // The pop is wrapped so a missing popup cannot stop the Network page from
                    // being shown.
                    try
                    {
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                    }
                    catch (Exception)
                    {
                    }
                    await Navigation.PushAsync(new Network(ex.Message));
                    return;
                }
                // If the service returns "null", lstReport is null and the ObservableCollection
                // constructor throws.
                lstReport = JsonConvert.DeserializeObject<List<DeliveryReportData>>(data);
                objReport = new ObservableCollection<DeliveryReportData>(lstReport);
                lstDeliveryReport.ItemsSource = objReport;
                // The count reflects the rows returned for the current date range; an empty list
                // shows "Total Count 0".
                lblTotalDelivery.Text = "Total Count " + objReport.Count.ToString() + "  Download";
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
            }
            else
            {
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
        }
        /// <summary>
        /// Mirrors Delivery_Appearing for the RTO tab, using clientRTO, lstRTOReport and CountAwb.
        /// </summary>
        private async void RTO_Appearing(object sender, EventArgs e)
        {
            Connetion = IsBlogReachableAndRunning();
            if (Connetion)
            {
                string rto = Convert.ToDateTime(dpFromDate.Date).ToString("yyyy-MM-dd") + "&Todate=" + Convert.ToDateTime(dpToDate.Date).ToString("yyyy-MM-dd") + "&Username=" + username;
                await Navigation.PushPopupAsync(new Indicator(ind), true);
                string data1 = "";
                try
                {
                    data1 = await clientRTO.GetStringAsync(url + strrtoreport + rto);
                }
                catch (HttpRequestException ex)
                {
                    try
                    {
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                    }
                    catch (Exception)
                    {
                    }
                    await Navigation.PushAsync(new Network(ex.Message));
                    return;
                }
                lstRTO = JsonConvert.DeserializeObject<List<DeliveryReportData>>(data1);
                objRTO = new ObservableCollection<DeliveryReportData>(lstRTO);
                lstRTOReport.ItemsSource = objRTO;
                CountAwb.Text = "Total Count " + objRTO.Count.ToString() + "  Download";
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
            }
            else
            {
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
        }

        /// <summary>
        /// Same fetch as Delivery_Appearing, run on tap so a changed date range can be reloaded
        /// without leaving the tab; edits to one copy must be repeated in the other.
        /// </summary>
        private async void Delivery_Tapped(object sender, EventArgs e)
        {
            Connetion = IsBlogReachableAndRunning();
            if (Connetion)
            {
                string report = Convert.ToDateTime(dpFromDate.Date).ToString("yyyy-MM-dd") + "&Todate=" + Convert.ToDateTime(dpToDate.Date).ToString("yyyy-MM-dd") + "&Username=" + username;
                await Navigation.PushPopupAsync(new Indicator(ind), true);
                string data = "";
                try
                {
                    data = await client.GetStringAsync(url + strdelivery + report);
                }
                catch (HttpRequestException ex)
                {
                    try
                    {
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                    }
                    catch (Exception)
                    {
                    }
                    await Navigation.PushAsync(new Network(ex.Message));
                    return;
                }
                lstReport = JsonConvert.DeserializeObject<List<DeliveryReportData>>(data);
                objReport = new ObservableCollection<DeliveryReportData>(lstReport);
                lstDeliveryReport.ItemsSource = objReport;
                lblTotalDelivery.Text = "Total Count " + objReport.Count.ToString() + "  Download";
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
            }
            else
            {
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
        }

        /// <summary>
        /// Same fetch as RTO_Appearing, triggered by tap; keep both copies in step.
        /// </summary>
        private async void RTO_Tapped(object sender, EventArgs e)
        {
            Connetion = IsBlogReachableAndRunning();
            if (Connetion)
            {
                string rto = Convert.ToDateTime(dpFromDate.Date).ToString("yyyy-MM-dd") + "&Todate=" + Convert.ToDateTime(dpToDate.Date).ToString("yyyy-MM-dd") + "&Username=" + username;
                await Navigation.PushPopupAsync(new Indicator(ind), true);
                string data1 = "";
                try
                {
                    data1 = await clientRTO.GetStringAsync(url + strrtoreport + rto);
                }
                catch (HttpRequestException ex)
                {
                    try
                    {
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                    }
                    catch (Exception)
                    {
                    }
                    await Navigation.PushAsync(new Network(ex.Message));
                    return;
                }
                lstRTO = JsonConvert.DeserializeObject<List<DeliveryReportData>>(data1);
                objRTO = new ObservableCollection<DeliveryReportData>(lstRTO);
                lstRTOReport.ItemsSource = objRTO;

                CountAwb.Text = "Total Count " + objRTO.Count.ToString() + "  Download";
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
            }
            else
            {
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
        }
    }
}
