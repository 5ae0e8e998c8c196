/*
 * Lets a user look up a run sheet by number for the signed-in origin, list its packages with a
 * count and total weight, add a shipment number to it, filter the rows, and open a popup for a
 * tapped row. Each network action first checks connectivity, then shows a loading popup. It calls
 * the service with GET, deserializes the JSON and pops the popup. The sheet number parsed by Find
 * and the collection it builds are shared state that Add, the filter and the tap popup all read,
 * so Find must run before the others have anything to work with.
 */
using Logistics.Model;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using Plugin.Controls.FloatingLabelEntry.Enumerations;

namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditDRS : ContentPage
    {
        /// <summary>
        /// Each endpoint fragment ends in its first query key, so callers append the value directly
        /// after the base URL from the properties and this constant.
        /// </summary>
        private const string pending = "getpendingdrs?Origin=";
        private const string search = "SearchDRS?DrsNo=";
        private const string addition = "EditRunsheet?Origin=";

        /// <summary>
        /// Rows of the sheet last found; ObjRunsheet wraps them for binding and is what later steps
        /// read.
        /// </summary>
        private List<RunsheetPackage> lstDrs;// local putpose
        private List<RunsheetPackage> pendinglst;
        private ObservableCollection<RunsheetPackage> ObjRunsheet;
        private ObservableCollection<RunsheetPackage> ObjPending;
        private GManifest result;
        /// <summary>
        /// Text shown in the loading popup for every request.
        /// </summary>
        string ind = "Updating...";
        #region CONNECTION CHECK PART ...
        /// <summary>
        /// Refreshed by each handler right before it decides whether to call the service.
        /// </summary>
        bool Connection = false;//false
        #endregion

        string url = "";
        string OriginName = "";
        private decimal ActualWt = 0;
        private string user = "";
        /// <summary>
        /// Set only by Find and reset by Clear; Add and the tap popup use this value, so editing
        /// the number box without pressing Find leaves the previous sheet in effect.
        /// </summary>
        private int DRS = 0;
        private string Origin = "";

        /// <summary>
        /// One client per page, reused for every request it makes.
        /// </summary>
        readonly HttpClient client = new HttpClient();
        private ObservableCollection<RunsheetPackage> list = new ObservableCollection<RunsheetPackage>();
        public EditDRS()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            // The Properties indexer throws when a key is missing, so these entries must be stored
            // before the page is built; a non-string value becomes null.
            OriginName = Application.Current.Properties["OrignName"] as string;
            user = Application.Current.Properties["lbluser"] as string;
            Origin = Application.Current.Properties["Origin"] as string;
            url = Application.Current.Properties["CompanyURL"] as string;
        }

        #region INTERNET CONNECITIVITY CHECK METHOD ...
        /// <summary>
        /// Reports only whether the device has a network connection; it does not contact the
        /// service.
        /// </summary>
        public bool IsBlogReachableAndRunning()
        { 
            var connectivity = Plugin.Connectivity.CrossConnectivity.Current;
            if (!connectivity.IsConnected)
                return false;
         return true;
        }
        #endregion

        /// <summary>
        /// Runs every time the page comes back into view, so the pending list is fetched again each
        /// time.
        /// </summary>
        protected async override void OnAppearing()
        {   
            #region CONNECTION CHECK STATUS WRITE HERE LIKE .....
            Connection = IsBlogReachableAndRunning();
            if (Connection)
            {
                #region INDICATOR PART ......
                await this.Navigation.PushPopupAsync(new Indicator(ind));
                #endregion

                #region FETCHING PENDING AWB FOR ADDITION IN DRS .....
                var pendingoutput = "";
                try
                {
                    pendingoutput = await client.GetStringAsync(url + pending + Origin);
                }
                catch (HttpRequestException httpRequestException)
                {
                    // The popup is popped inside its own try so a failure there cannot stop the
                    // error page from opening.
                    try
                    {
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                    }
                    catch { }
                    await Navigation.PushAsync(new Network(httpRequestException.Message));
                    // Returning here skips base.OnAppearing as well.
                    return;
                }
                pendinglst = JsonConvert.DeserializeObject<List<RunsheetPackage>>(pendingoutput);
                ObjPending = new ObservableCollection<RunsheetPackage>(pendinglst);
                #endregion
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
            }
            else
            {
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
            #endregion
            base.OnAppearing();
        }

        private async void BtnFind_Clicked(object sender, EventArgs e)//BtnFind
        {
            decimal weight = 0;
            // Empty or non-numeric text searches sheet 0, which lists nothing; the numeric
            // keyboard limits input but does not guarantee a parseable value.
            int.TryParse(etrDrsNo.Text, out DRS);
            Connection = IsBlogReachableAndRunning();
            if (Connection)
            {
                #region INDICATOR INTIALIZE PART ....
                await this.Navigation.PushPopupAsync(new Indicator(ind));
                #endregion

                #region LOADING LIST OF RUNSHEET DATA ....
                // With sheet 123 and origin X, the request ends in "SearchDRS?DrsNo=123&Origin=X".
                var strpluse = DRS + "&Origin=" + Origin;
                var output = "";
                try
                {
                    output = await client.GetStringAsync(url + search + strpluse);
                }
                catch (HttpRequestException httpRequestException)
                {
                    try
                    {
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                    }
                    catch { }
                    await Navigation.PushAsync(new Network(httpRequestException.Message));
                    return;
                }
                lstDrs = JsonConvert.DeserializeObject<List<RunsheetPackage>>(output);
                ObjRunsheet = new ObservableCollection<RunsheetPackage>(lstDrs);
                lstViewList.ItemsSource = ObjRunsheet;
                CountAwb.Text = ObjRunsheet.Count.ToString();
                // Sums each row's actual weight; rows of 1.5 and 2.25 give 3.75, shown as "3.750",
                // and an empty sheet shows "0.000".
                foreach (decimal a in ObjRunsheet.Select(a => a.ActualWt))
                {
                    weight += a;
                }
                lblWeight.Text = weight.ToString("####0.000");
                #endregion
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
            }
            else
            {
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
        }

        private async void BtnAdd_Clicked(object sender, EventArgs e)//Btnadd
        {
            Connection = IsBlogReachableAndRunning();
            if (Connection)
            {
                #region CHECK ALREADY IN DRS ....
                // Comparison is an exact, case-sensitive string match against the typed text, so
                // leading or trailing spaces let a duplicate through to the service. Before any
                // search there is nothing to compare, and the service refuses sheet 0.
                var awbno = (ObjRunsheet ?? new ObservableCollection<RunsheetPackage>()).Where(a => a.AwbNo.ToString().Equals(etrAwbno.Text));
                if (awbno.Count() > 0)
                {
                    await DisplayAlert("Search", "This shipment already added bellow !", "ok");
                    return;
                }
                #endregion
                #region ADD NEW AWB NO IN DRS .....
                // The sheet number sent is the one from the last Find, or 0 after Clear or before
                // any search.
                var add = Origin + "&OriginName=" + OriginName + "&UserName=" + user + "&DRSNO=" + DRS + "&AWBNO=" + etrAwbno.Text;
                var output = "";
                try
                {
                    output = await client.GetStringAsync(url + addition + add);
                }
                catch (HttpRequestException httpRequestException)
                {
                    try
                    {
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                    }
                    catch { }
                    await Navigation.PushAsync(new Network(httpRequestException.Message));
                    return;
                }
                result = JsonConvert.DeserializeObject<GManifest>(output);
                // A response with HasError set returns before the entry is cleared, so the typed
                // number stays in place to be corrected.
                if (result.HasError == true)
                {
                    await DisplayAlert("Error", result.Message, "Ok");
                    return;
                }
                etrAwbno.Text = "";
                // Re-runs Find to reload the rows, count and weight; it is not awaited, so the
                // success alert appears while that reload is still running.
                BtnFind_Clicked(null, null);
                await DisplayAlert("Success", result.Message, "Ok");
                #endregion
            }
            else
            {
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
        }
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            #region CONNECTION CHECK STATUS WRITE HERE LIKE .....
            Connection = IsBlogReachableAndRunning();
            if (Connection)
            {
                // The tap parameter is the value bound on the tapped row, used as the shipment
                // number for the popup.
                var awbno = ((TappedEventArgs)e).Parameter.ToString();
                int key = 1;
                // The popup receives the list view, the count and weight labels, the shared
                // collection and the current sheet number; neither this push nor the alert below
                // is awaited since the handler is not async.
                this.Navigation.PushPopupAsync(new DRSModifyPOPUP(key, awbno, lstViewList, CountAwb, ObjRunsheet, lblWeight, DRS));
            }
            else
            {
                DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
            #endregion
        }

        private void BtnClear_Clicked(object sender, EventArgs e)
        {
            etrAwbno.Text = "";
            etrDrsNo.Text = "";
            sbAwbNo.Text = "";
            // Only the bound source is emptied; ObjRunsheet keeps the last sheet's rows, so the
            // filter box and the duplicate check in Add still see them until the next Find.
            lstViewList.ItemsSource = new ObservableCollection<RunsheetPackage>();
            lblWeight.Text = "0";
            CountAwb.Text = "0";
            // A cleared form has no sheet, so ADD cannot reach the last one found.
            DRS = 0;
        }

        private void SbAwbNo_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (ObjRunsheet == null)
                return;
            // Contains is case-sensitive; empty search text matches every row and restores the
            // full list. The result is a plain filtered sequence rather than the observable
            // collection.
            lstViewList.ItemsSource = ObjRunsheet.Where(a => a.AwbNo.Contains(sbAwbNo.Text));
        }
    }
}
