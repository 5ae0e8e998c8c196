using Logistics.Model;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CashBooking : ContentPage
    {
        bool Connection = false;
        string Awb = "";
        bool click = false;
        string user = "";
        string url = "";
        private Model.State statecode;
        string Location_Name = "";
        private const string UrlConsignor = "consignor?mobile=";
        private const string urlLocation = "GetLocation?mobile=";
        private const string UrlDest = "Destination";
        private const string UrlProduct = "product";
        private const string UrlState = "GetStateCode";
        private const string urlGetMaxAwbno = "AwbNumber?Location=";
        private const string urlGetStatus = "GetDestManifest?Product_Code=";
        private const string urlBooking = "CashBooking?awbno=";
        private const string urlInvoiceImage = "PostInvoice";
        private const string urlKYCImage = "PostKYC";
        private const string urlGetGST = "GetGST?Modecode=";
        private const string print = "Print?";
        private ObservableCollection<BindingData> _posts;
        private ObservableCollection<BindingData> dest;
        private ObservableCollection<BindingData> prod;
        string ind = "Booking Updating...";
        List<BindingData> posts;
        LocationMast local;
        PopupData pData = new PopupData();
        BookingInfo info;
        decimal GST = 0;

        string Loc = "";
        string LocationName = "";
        LocationMast loc;
        string LocationState = "";
        string DestState = "";
        string Origin = "";
        private PostAwb postAwb;

        private readonly HttpClient client = new HttpClient();
        public CashBooking()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
        }
        /// <summary>
        /// This only reports whether the device has a network connection. It does not contact any
        /// server.
        /// </summary>
        public bool IsBlogReachableAndRunning()
        {
            var con = CrossConnectivity.Current;
            if (!con.IsConnected)
            {
                return false;
            }
            return true;
        }
        BookingPOD autoAwb = new BookingPOD();
        protected override async void OnAppearing()
        {
            Connection = IsBlogReachableAndRunning();
            if (Connection)
            {
                click = false;
                // Calling the toggle handler with null sender and args resets the AWB switch state
                // every time the page appears. Click is cleared first, so the handler sees the
                // unclicked state.
                Switchawbno_Toggled(null, null);
                // These Properties entries are read with "as string". A missing key throws
                // KeyNotFoundException, and a non-string value gives null, which would make every
                // request URL malformed.
                user = Application.Current.Properties["lbluser"] as string;
                Origin = Application.Current.Properties["Origin"] as string;
                url = Application.Current.Properties["CompanyURL"] as string;
                await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(Navigation, new Indicator(ind));
                try
                {
                    // The load order matters because posts is reused for products, destinations
                    // and consignors, so each suggestion list is built from posts right after its
                    // own fetch and before posts is overwritten.
                    var Pcontent = await client.GetStringAsync(url + UrlProduct);
                    posts = JsonConvert.DeserializeObject<List<BindingData>>(Pcontent);
                    prod = new ObservableCollection<BindingData>(posts);
                    etrMode.ItemsSource = prod.Select(a => a.Getproduct).ToList();

                    var loca = await client.GetStringAsync(url + urlLocation + user);
                    local = JsonConvert.DeserializeObject<LocationMast>(loca);
                    // A null Location_Code or Location_Name in the response throws
                    // NullReferenceException here. That exception is not caught below, so the
                    // popup stays open.
                    Loc = local.Location_Code.ToString();
                    LocationName = local.Location_Name.ToString();

                    var content = await client.GetStringAsync(url + UrlDest);
                    posts = JsonConvert.DeserializeObject<List<BindingData>>(content);
                    dest = new ObservableCollection<BindingData>(posts);
                    etrDest.ItemsSource = dest.Select(a => a.Getdestination).ToList();

                    // The consignor lookup is restricted to cash customers of the stored Origin
                    // location. For example, Origin "DEL" gives "&T_flag=Cash&Location=DEL".
                    var custom = $"&T_flag={"Cash"}&Location={Origin}";
                    var Ccontent = await client.GetStringAsync(url + UrlConsignor + user + custom);

                    posts = JsonConvert.DeserializeObject<List<BindingData>>(Ccontent);
                    _posts = new ObservableCollection<BindingData>(posts);
                    etrConsignor.ItemsSource = _posts.Select(a => a.Consigner).ToList();
                }
                catch (HttpRequestException ex)
                {
                    try
                    {
                        // The indicator is popped before the Network page is pushed, so the error
                        // page is not covered by the loading popup.
                        await PopupNavigation.Instance.PopAsync();
                    }
                    catch (Exception ex1)
                    {
                        await DisplayAlert("LoginError", ex1.Message, "OK");
                    }
                    await Navigation.PushAsync(new Network(ex.Message));
                }
                // This pop runs on both the success path and the HttpRequestException path. After
                // a failure the catch has already tried one pop, so a second pop is attempted. Any
                // other exception type skips the catch and leaves the indicator popup open.
                await PopupNavigation.Instance.PopAsync();
            }
            else
            {
                // When offline, nothing is loaded and the form keeps whatever lists it had before.
                // The check runs again on the next appearance.
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
            base.OnAppearing();
        }
        MediaFile file = null;
        List<Invoice> lstInvFile = new List<Invoice>();
        List<String> count = new List<string>();
        int imgID = 1;
        MediaFile file1 = null;
        List<KYC> lstFile = new List<KYC>();
        List<String> countKYC = new List<string>();
        int imgKYCID = 1;
    }
}
