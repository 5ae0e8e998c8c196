/*
 * Shows the shipments on one manifest, adds a shipment to it and opens a popup to remove one, all
 * through a web service at a base URL read from app properties. FIND parses the typed manifest
 * number, fetches its shipments as JSON, and shows the list, the count and the summed weight. ADD
 * sends origin, user, manifest and AWB number, reports the service's message, then reruns FIND to
 * refresh. The manifest number and list that FIND stores are what ADD, removal and the search box
 * act on, so FIND must come first.
 */
using Logistics.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ModifyManifest : ContentPage
    {
        List<PendingManifestData> lstManifest;
        /// <summary>
        /// Last list loaded by FIND; null until the first FIND, which the search filter checks for.
        /// </summary>
        ObservableCollection<PendingManifestData> pendingManifests;
        private const string search = "SearchShipment?Manifestno=";
        private const string addition = "ModifyManifest?Origin=";
        private string ind = "Updating...";
        private bool Connection = false;
        private string url = "";
        private string OriginName = "";
        private decimal ActualWt = 0;
        private string user = "";
        GManifest result;
        /// <summary>
        /// Set by FIND, then sent with ADD and passed to the removal popup.
        /// </summary>
        private int Manifest = 0;
        private string Origin = "";
        /// <summary>
        /// A single client instance serves every request the page makes.
        /// </summary>
        readonly HttpClient client = new HttpClient();
        ObservableCollection<PendingManifestData> list = new ObservableCollection<PendingManifestData>();
        public ModifyManifest()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            // These property keys must be stored before the page is built; as string yields null
            // when a stored value is not a string.
            OriginName = Application.Current.Properties["OrignName"] as string;
            user = Application.Current.Properties["lbluser"] as string;
            Origin = Application.Current.Properties["Origin"] as string;
            url = Application.Current.Properties["CompanyURL"] as string;
        }

        /// <summary>
        /// Asks only whether the device reports a connection; no server is contacted.
        /// </summary>
        public bool IsBlogReachableAndRunning()
        {          
            var current = Plugin.Connectivity.CrossConnectivity.Current;
            if (!current.IsConnected)
            {
                return false;
            }

            return true;
            
        }
        private async void BtnFind_Clicked(object sender, EventArgs e)
        {
            Connection = IsBlogReachableAndRunning();
            if (Connection)
            {

                decimal weight = 0;
                // Empty or non-numeric text searches manifest 0, which lists nothing; the numeric
                // keyboard limits what can be typed but does not guarantee a value.
                Int32.TryParse(etrManifestNo.Text, out Manifest);
                await Navigation.PushPopupAsync(new Indicator(ind));
                // For example, manifest 1203 at origin ORG requests url +
                // "SearchShipment?Manifestno=1203&Location=ORG".
                string strpluse = Manifest + "&Location=" + Origin;
                var content = "";                
                try
                {
                     content = await client.GetStringAsync(url + search + strpluse);
                }
                catch (HttpRequestException ex)
                {
                    // The loading popup may already be gone, so an error from popping it is
                    // swallowed and the Network page still opens.
                    try
                    {
                        await PopupNavigation.Instance.PopAsync();
                    }
                    catch (Exception)
                    {

                    }
                    await Navigation.PushAsync(new Network(ex.Message));
                    return;
                }
                lstManifest = JsonConvert.DeserializeObject<List<PendingManifestData>>(content);
                pendingManifests = new ObservableCollection<PendingManifestData>(lstManifest);
                
                lstViewList.ItemsSource = pendingManifests;
                CountAwb.Text = pendingManifests.Count.ToString();
                // Sums AtualWt over all loaded shipments: weights 1.5 and 2.25 give 3.75, which
                // the format shows as "3.750" (at least one integer digit, three decimals).
                foreach (decimal selected in pendingManifests.Select(a => a.AtualWt))
                {
                     weight += selected;
                }
                
                lblWeight.Text = weight.ToString("####0.000");
                await PopupNavigation.Instance.PopAsync();
            }
            else
            {
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
        }
        private async void BtnAdd_Clicked(object sender, EventArgs e)
        {
            Connection = IsBlogReachableAndRunning();
            if (Connection)
            {
                // Compares the entry text to each loaded AwbNo as strings, so the match must be
                // exact; a shipment already in the loaded list is rejected before any request is
                // sent. Before any FIND there is nothing to compare, and the service refuses
                // manifest 0.
                var awbno = (pendingManifests ?? new ObservableCollection<PendingManifestData>()).Where(a => a.AwbNo.ToString().Equals(etrAwbno.Text));
                if (awbno.Any())
                {
                    await DisplayAlert("Search", "This shipment already added bellow !", "ok");
                    return;
                }
                // Origin, names, manifest and the typed AWB are appended to the query as they are.
                string add = Origin + "&OriginName=" + OriginName + "&UserName=" + user + "&Manifest=" + Manifest + "&AWBNO=" + etrAwbno.Text;
                var content = "";

                try
                {
                    content = await client.GetStringAsync(url + addition + add);
                }
                catch (HttpRequestException ex)
                {
                    try
                    {
                        await PopupNavigation.Instance.PopAsync();
                    }
                    catch (Exception)
                    {

                    }
                    await Navigation.PushAsync(new Network(ex.Message));
                    return;
                }

                result = JsonConvert.DeserializeObject<GManifest>(content);
                // A refusal leaves the AWB entry filled so the user can correct it.
                if (result.HasError)
                {

                    await DisplayAlert("Error", result.Message, "Ok");
                    return;

                }
                etrAwbno.Text = "";
                await DisplayAlert("Success", result.Message, "Ok");
                // Reruns the FIND handler with null arguments to reload list, count and weight; it
                // is not awaited, so this handler returns before the refresh ends.
                BtnFind_Clicked(null, null);

            }
            else
            {
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
        }
        void Remove_Tapped(object sender, EventArgs e)
        {
            Connection = IsBlogReachableAndRunning();
            if (Connection)
            {
                // The tap gesture's parameter carries the AWB number of the tapped row.
                var awbno = ((TappedEventArgs)e).Parameter.ToString();

                // The popup gets the list view, labels, collection and manifest so it can update
                // this page itself after a removal.
                Navigation.PushPopupAsync(new ManifestModifyPopup(awbno,lstViewList, CountAwb, pendingManifests,lblWeight,Manifest));
            }
            else
            {
                DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }

        }

        private void BtnClear_Clicked(object sender, EventArgs e)
        {
            etrAwbno.Text = "";
            etrManifestNo.Text = "";
            sbAwbNo.Text = "";
            // Set after clearing the search box, because that change raises TextChanged, which
            // would otherwise put the loaded list back on screen.
            lstViewList.ItemsSource = new ObservableCollection<PendingManifestData>();
            lblWeight.Text = "0";
            CountAwb.Text = "0";
            // A cleared form has no manifest, so ADD cannot reach the last one found.
            Manifest = 0;
        }

        void SbAwbNo_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            if (pendingManifests == null)
            {
                return;
            }

            // Case-sensitive substring match on AwbNo, so "12" matches "A1203"; an empty search
            // text shows every loaded shipment.
            lstViewList.ItemsSource = pendingManifests.Where(a=>a.AwbNo.Contains(sbAwbNo.Text));
        }
    }
}
