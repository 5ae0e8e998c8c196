/*
 * Loads two lists for the current origin location from a web service, pending shipments and a
 * manifest summary, and binds each to a list view with a count label. OnAppearing copies the base
 * URL, user and origin out of Application.Current.Properties into fields, and the appearing
 * handlers build their request URLs from those fields. Each load checks connectivity and shows a
 * busy popup. On any fetch or parse failure it dismisses the popup and navigates to a Network page
 * carrying the exception message. Tapping a row opens a popup handed the page's bound collection,
 * list view, count label and the tapped number, while the search bars filter the loaded
 * collections by substring.
 */
using Logistics.Model;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Inscan : TabbedPage
    {
        /// <summary>
        /// Holds the result of the most recent connectivity check and is overwritten at the start
        /// of every handler.
        /// </summary>
        bool Connection = false;
        /// <summary>
        /// Text shown by the busy Indicator popup during loads.
        /// </summary>
        string ind = "Updating...";
        string OriginName = "";
        /// <summary>
        /// Shipment requests go through client and manifest requests through client1.
        /// </summary>
        readonly System.Net.Http.HttpClient client = new System.Net.Http.HttpClient();
        readonly System.Net.Http.HttpClient client1 = new System.Net.Http.HttpClient();
        ObservableCollection<InscanAwb> inscanAwbs;
        ObservableCollection<InscanManifest> inscanManifests;
        List<InscanAwb> lstAwb;
        List<InscanManifest> lstinscan;
        string url = "";
        string user = "";
        string Origin = "";
        /// <summary>
        /// Query prefixes that are appended to url and followed by Origin, so a manifest request is
        /// url + "GetInscanSum?Location=" + Origin.
        /// </summary>
        private const string InscanAwb = "GetPendingInscan?Location=";
        private const string InscanManifest = "GetInscanSum?Location=";
        /// <summary>
        /// Reports only whether the device says it is connected; it never contacts the server.
        /// </summary>
        public bool IsBlogReachableAndRunning()
        {
            var connectivity = Plugin.Connectivity.CrossConnectivity.Current;
            if (!connectivity.IsConnected)
                return false;
            return true;
        }
        public Inscan()
        {

            InitializeComponent();

        }

        protected override void OnAppearing()
        {
            // The "OrignName" key is used exactly as spelled. The as-casts give null for a value
            // of another type.
            OriginName = Application.Current.Properties["OrignName"] as string;

            user = Application.Current.Properties["lbluser"] as string;
            Origin = Application.Current.Properties["Origin"] as string;
            // Unlike the other reads, this calls ToString, so a stored null throws here instead of
            // leaving an empty field.
            url = Application.Current.Properties["CompanyURL"].ToString();
            this.Title = "INSCAN TO " + OriginName;

            base.OnAppearing();

        }

        private async void ContentPage_Appearing(object sender, EventArgs e)
        {
            Connection = IsBlogReachableAndRunning();
            if (Connection == true)
            {
                // The popup pushed here must be popped on every exit path, and both catch blocks
                // pop it before leaving.
                await Navigation.PushPopupAsync(new Indicator(ind));
                string shipmentInscan = "";
                try
                {
                    shipmentInscan = await client.GetStringAsync(url + InscanAwb + Origin);
                    // A malformed body fails like a lost connection; a null one lists nothing.
                    lstAwb = JsonConvert.DeserializeObject<List<InscanAwb>>(shipmentInscan) ?? new List<InscanAwb>();
                }
                catch (Exception ex)
                {
                    try
                    {

                        // A failure to pop is swallowed so that navigation to the error page still
                        // happens.
                        await PopupNavigation.Instance.PopAsync(true);
                    }
                    catch (Exception re)
                    {

                    }
                    await Navigation.PushAsync(new Network(ex.Message));
                    return;

                }
                // Shipments are bound before the manifest request starts, so a manifest failure
                // leaves the shipment tab filled.
                inscanAwbs = new ObservableCollection<Model.InscanAwb>(lstAwb);
                lstShipment.ItemsSource = inscanAwbs;
                CountAwb.Text = " Total Count = " + inscanAwbs.Count;

                string inscan2 = "";
                try
                {
                    inscan2 = await client1.GetStringAsync(url + InscanManifest + Origin);
                    lstinscan = JsonConvert.DeserializeObject<List<Model.InscanManifest>>(inscan2) ?? new List<Model.InscanManifest>();
                }
                catch (Exception ex)
                {
                    try
                    {

                        await PopupNavigation.Instance.PopAsync(true);
                    }
                    catch (Exception re)
                    {

                    }
                    await Navigation.PushAsync(new Network(ex.Message));
                    return;

                }

                inscanManifests = new ObservableCollection<Model.InscanManifest>(lstinscan);
                lstManifest.ItemsSource = inscanManifests;
                CountManifest.Text = " Total Count = " + inscanManifests.Count;
                // The busy popup is dismissed here only after both lists have loaded.
                await PopupNavigation.Instance.PopAsync(true);


            }
            else
            {
                
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
        }

        /// <summary>
        /// Refreshes only the manifest list, using the same fetch, bind and error steps as the
        /// second half of ContentPage_Appearing.
        /// </summary>
        private async void ContentPage_Appearing_1(object sender, EventArgs e)
        {
            Connection = IsBlogReachableAndRunning();
            if (Connection == true)
            {
                await Navigation.PushPopupAsync(new Indicator(ind));

                string inscan2 ="";
                try
                {
                    inscan2 = await client1.GetStringAsync(url + InscanManifest + Origin);
                    lstinscan = JsonConvert.DeserializeObject<List<Model.InscanManifest>>(inscan2) ?? new List<Model.InscanManifest>();
                }
                catch (Exception ex)
                {
                    try
                    {

                        await PopupNavigation.Instance.PopAsync(true);
                    }
                    catch (Exception)
                    {

                    }
                    await Navigation.PushAsync(new Network(ex.Message));
                    return;

                }
                   

                inscanManifests = new ObservableCollection<Model.InscanManifest>(lstinscan);
                lstManifest.ItemsSource = inscanManifests;
                CountManifest.Text = " Total Count = " + inscanManifests.Count;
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
            if (Connection == true)
            {
                try
                {
                    // A missing parameter or non-tap args makes this line throw, and the catch
                    // below shows that exception as an alert.
                    string consNo = (e as TappedEventArgs).Parameter.ToString();
                    // The push is not awaited, so the handler returns while the popup opens, and
                    // errors raised later are not caught here.
                    Navigation.PushPopupAsync(new InscanIndicator(inscanAwbs, lstShipment, CountAwb, consNo));
                }

                catch (Exception ex)
                {
                    DisplayAlert("Error", ex.Message, "ok");
                }
            }
            else
            {

                DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
        }

        private void TapGestureManifest_Tapped(object sender, EventArgs e)
        {
            Connection = IsBlogReachableAndRunning();
            if (Connection == true)
            {

                // The tap parameter is taken as the manifest number and passed to the popup
                // together with the page's bound objects.
                string consNo = (e as TappedEventArgs).Parameter.ToString();
                Navigation.PushPopupAsync(new InscanPopManifest(inscanManifests, lstManifest, CountManifest, consNo));
            }
            else
            {

                DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
        }

        private void SbAwbno_TextChanged(object sender, TextChangedEventArgs e)
        {
            string keyword = sbAwbno.Text;
            // Contains is an ordinal, case-sensitive match, so keyword "12" matches "A123" but
            // "a1" does not match "A123". An empty keyword matches every item. The lazy Where is
            // re-run over inscanAwbs whenever the list enumerates it.
            lstShipment.ItemsSource = inscanAwbs.Where(inscanAwbs => inscanAwbs.AwbNo.Contains(keyword));
        }

        private void SbManifest_TextChanged(object sender, TextChangedEventArgs e)
        {
            string keyword = sbManifest.Text;
            // Filters manifests by ManifestNo with the same substring rule, replacing the bound
            // collection with a filtered view until the next reload.
            lstManifest.ItemsSource = inscanManifests.Where(inscanManifests => inscanManifests.ManifestNo.Contains(keyword));

        }
    }
}
