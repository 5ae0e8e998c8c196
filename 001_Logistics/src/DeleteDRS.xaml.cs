/*
 * A page that finds runsheets for the user's origin and lists them, with a tap on a listed item
 * opening a popup. When shown, it fetches the origin's employees to feed name suggestions and
 * clears earlier results. Three buttons query the same endpoint by runsheet number, by date or by
 * delivery boy name, each filling one parameter and leaving the others empty. Every request first
 * checks connectivity, shows an indicator popup, deserializes the JSON reply into a list and binds
 * it. On an HTTP error it pops the indicator and opens the Network page with the error message.
 */
using Logistics.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using dotMorten.Xamarin.Forms;

namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeleteDRS : ContentPage
    {
        bool Connection = false;
        /// <summary>
        /// Text shown in the Indicator popup during each search.
        /// </summary>
        string ind = "Updating...";

        string url = "";
        string OriginName = "";
        string user = "";
        string Origin = "";

        /// <summary>
        /// Query prefix shared by all three searches, which append the DrsNo value and then the
        /// Date, Origin and DeliveryBoy parameters. For example, with DRS number 123 and origin X
        /// the request is url + "DRSFordelete?DrsNo=123&amp;Date=&amp;Origin=X&amp;DeliveryBoy=".
        /// </summary>
        private const string View = "DRSFordelete?DrsNo=";
        private const string UrlDest = "employee?Origin=";

        /// <summary>
        /// One client is reused for every request this page makes.
        /// </summary>
        readonly HttpClient client = new HttpClient();

        List<RunsheetPackage> lstView;
        ObservableCollection<RunsheetPackage> ViewManifests;

        List<DeliveryBoy> lstBranch;
        ObservableCollection<DeliveryBoy> ObjEmp;

        public DeleteDRS()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            // These values are read once, when the page is built. The Properties indexer throws if
            // a key is absent, and "as string" yields null for a non-string value.
            OriginName = Application.Current.Properties["OrignName"] as string;
            user = Application.Current.Properties["lbluser"] as string;
            Origin = Application.Current.Properties["Origin"] as string;
            url = Application.Current.Properties["CompanyURL"] as string;

            this.Title = "Delete DRS from " + OriginName;
        }

        //internet connection
        public bool IsBlogReachableAndRunning()
        {
            // IsConnected reports only that the device has a network, not that the company server
            // answers.
            var connection = Plugin.Connectivity.CrossConnectivity.Current;

            if (!connection.IsConnected)
            {
                return false;
            }

            return true;
        }

        protected override async void OnAppearing()
        {
            // OnAppearing runs each time the page is shown, so the employee list is refetched and
            // the entries are cleared on every return.
            Connection = IsBlogReachableAndRunning();
            if (Connection)
            {
                string Pcontent1 = "";
                try
                {
                    Pcontent1 = await client.GetStringAsync(url + UrlDest + Origin);
                }
                catch (HttpRequestException hre)
                {
                    try
                    {
                        // No indicator was pushed in this method, so the pop may find nothing to
                        // remove. Any exception is caught and ignored so the Network page still
                        // opens.
                        await PopupNavigation.Instance.PopAsync(true);

                    }
                    catch (System.Exception)
                    {

                    }
                    await Navigation.PushAsync(new Network(hre.Message));
                    return;
                }
                lstBranch = JsonConvert.DeserializeObject<List<DeliveryBoy>>(Pcontent1);
                ObjEmp = new ObservableCollection<DeliveryBoy>(lstBranch);
                // The suggestion box gets only the names; EtrDeliveryBoy_TextChanged later filters
                // ObjEmp by prefix.
                etrDeliveryBoy.ItemsSource = ObjEmp.Select(a => a.Name).ToList();



                // Clears results and inputs left from an earlier visit.
                lstManifest.ItemsSource = null;
                etrDRS.Text = "";
                this.etrDeliveryBoy.Text = "";
            }
            else
            {
                // The single button only dismisses the alert; the load is tried again the next
                // time the page appears.
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
            base.OnAppearing();
        }

        private async void BtnFindDRS_Clicked(object sender, EventArgs e)
        {
            Connection = IsBlogReachableAndRunning();
            if (Connection)
            {
                await Navigation.PushPopupAsync(new Indicator(ind), true);
                // The entry text goes right after DrsNo=, with Date and DeliveryBoy left empty.
                string date = this.etrDRS.Text + "&Date=&Origin=" + Origin + "&DeliveryBoy=";

                string ret = "";
                try
                {
                    ret = await client.GetStringAsync(url + View + date);
                }
                catch (HttpRequestException hre)
                {
                    try
                    {
                        await PopupNavigation.Instance.PopAsync(true);

                    }
                    catch (System.Exception)
                    {

                    }
                    await Navigation.PushAsync(new Network(hre.Message));
                    return;
                }

                // The reply replaces the bound list wholesale; earlier results are not merged.
                lstView = JsonConvert.DeserializeObject<List<RunsheetPackage>>(ret);
                ViewManifests = new ObservableCollection<RunsheetPackage>(lstView);

                lstManifest.ItemsSource = ViewManifests;
                // The indicator is removed only after the list is bound; on failure the catch
                // block has already popped it.
                await PopupNavigation.Instance.PopAsync(true);
            }
            else
            {
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
        }

        private async void BtnDateFind_Clicked(object sender, EventArgs e)
        {
            Connection = IsBlogReachableAndRunning();
            if (Connection)
            {
                await Navigation.PushPopupAsync(new Indicator(ind), true);
                // The string starts with "&Date=", so DrsNo stays empty. The picked date is sent
                // in yyyy-MM-dd form, e.g. DrsNo=&Date=yyyy-MM-dd&Origin=X&DeliveryBoy=.
                string date = "&Date=" + Convert.ToDateTime(this.dpDate.Date).ToString("yyyy-MM-dd") + "&Origin=" + Origin + "&DeliveryBoy=";

                string ret = "";
                try
                {
                    ret = await client.GetStringAsync(url + View + date);
                }
                catch (HttpRequestException hre)
                {
                    try
                    {
                        await PopupNavigation.Instance.PopAsync(true);

                    }
                    catch (System.Exception)
                    {

                    }
                    await Navigation.PushAsync(new Network(hre.Message));
                    return;
                }


                lstView = JsonConvert.DeserializeObject<List<RunsheetPackage>>(ret);
                ViewManifests = new ObservableCollection<RunsheetPackage>(lstView);

                lstManifest.ItemsSource = ViewManifests;
                await PopupNavigation.Instance.PopAsync(true);
            }
            else
            {
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
        }

        private async void BtnDeliveryBoyFind_Clicked(object sender, EventArgs e)
        {
            Connection = IsBlogReachableAndRunning();
            if (Connection)
            {
                await Navigation.PushPopupAsync(new Indicator(ind), true);
                // Sends the name typed or picked in the suggestion box, with DrsNo and Date empty.
                // The name need not match a loaded employee.
                string date = "&Date=&Origin=" + Origin + "&DeliveryBoy=" + this.etrDeliveryBoy.Text;

                string ret = "";
                try
                {
                    ret = await client.GetStringAsync(url + View + date);
                }
                catch (HttpRequestException hre)
                {
                    try
                    {
                        await PopupNavigation.Instance.PopAsync(true);

                    }
                    catch (System.Exception)
                    {

                    }
                    await Navigation.PushAsync(new Network(hre.Message));
                    return;
                }


                lstView = JsonConvert.DeserializeObject<List<RunsheetPackage>>(ret);
                ViewManifests = new ObservableCollection<RunsheetPackage>(lstView);

                lstManifest.ItemsSource = ViewManifests;
                await PopupNavigation.Instance.PopAsync(true);
            }
            else
            {
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            Connection = IsBlogReachableAndRunning();
            if (Connection)
            {
                // The tap parameter is set on the gesture in the page markup and is passed as text
                // to POPUP together with type 2. The push is not awaited, so the handler returns
                // at once.
                var urlparm = ((TappedEventArgs)e).Parameter.ToString();
                int PopUpType = 2;

                Navigation.PushPopupAsync(new POPUP(urlparm, PopUpType), true);
            }
            else
            {
                DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
        }

        private void EtrDeliveryBoy_TextChanged(object sender, AutoSuggestBoxTextChangedEventArgs e)
        {
            // Suggestions are names from the loaded list that start with the typed text, ignoring
            // case; before the list has loaded (or after a failed load) there are none.
            if (ObjEmp == null)
                return;
            this.etrDeliveryBoy.ItemsSource = ObjEmp.Where(a => a.Name.ToLower().StartsWith(etrDeliveryBoy.Text.ToLower())).Select(a => a.Name).ToList();
        }

        private void BtnNext_Clicked(object sender, EventArgs e)
        {
            // Binds an empty collection rather than null and clears both entries. The date picker
            // keeps its value.
            lstManifest.ItemsSource = new ObservableCollection<RunsheetPackage>();
            etrDRS.Text = "";
            etrDeliveryBoy.Text = "";
        }
    }
}
