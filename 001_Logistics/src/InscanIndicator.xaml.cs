/*
 * Confirms the inscan of one AWB from a popup. On scan it checks connectivity and sends a GET to
 * the company URL with the AWB, origin code, location name and remark. It then removes that AWB
 * from the caller's collection and updates the caller's ListView and count label, so the change
 * shows on the page that opened the popup. The origin, name and base URL come from
 * Application.Current.Properties. If the request fails, the popup closes and a Network page is
 * pushed.
 */
using Plugin.Connectivity.Abstractions;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Logistics.Model;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.ObjectModel;
using Plugin.Media;
using Plugin.Media.Abstractions;

namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InscanIndicator : Rg.Plugins.Popup.Pages.PopupPage
    {
        const string InscanAwb = "InscanByAwb?Awbno=";

        string ind = "Updating...";
        bool Connection = false;
        string awbno = "", desti = "", Location_Code = "", LocationName = "", url = "";
        HttpClient client = new HttpClient();
        ObservableCollection<InscanAwb> inscanByAwb = new ObservableCollection<InscanAwb>();
        ListView lst = new ListView();
        Label lblCount = new Label();
        public InscanIndicator(ObservableCollection<InscanAwb> inscanAwbs, ListView list, Label count, string awb)
        {
            InitializeComponent();
            awbno = awb;
            lblAwb.Text = awb;
            inscanByAwb = inscanAwbs;
            lst = list;
            lblCount = count;
            Location_Code = Xamarin.Forms.Application.Current.Properties["Origin"] as string;
            LocationName = Xamarin.Forms.Application.Current.Properties["OrignName"] as string;
            url = Xamarin.Forms.Application.Current.Properties["CompanyURL"] as string;
        }

        #region Network Connection
        /// <summary>
        /// Only reads the device's connection state; no host is actually contacted.
        /// </summary>
        public bool IsBlogReachableAndRunning()
        {
            var connectivity = CrossConnectivity.Current;

            if (!connectivity.IsConnected)
                return false;

            return true;
        }

        #endregion


        private async void BtnScan_Clicked(object sender, EventArgs e)
        {
            // Swaps the buttons for the activity indicator while the request runs; only the
            // offline branch swaps them back.
            stlbutton.IsVisible = false;
            stlActivity.IsVisible = true;
            Connection = IsBlogReachableAndRunning();
            if (Connection)
            {
                string _result = "";
                // Only the free-text remark is escaped, so a remark like "a b" is sent as "a%20b".
                string byawbno = awbno + "&Origin=" + Location_Code + "&Locationname=" + LocationName + "&remark=" + Uri.EscapeDataString(etrRemark.Text ?? "");
                try
                {
                    _result = await client.GetStringAsync(url + InscanAwb + byawbno);

                    // Runs only after the server answered, removing the first entry whose AwbNo
                    // equals the scanned number.
                    inscanByAwb.Remove(inscanByAwb.Where(a=>a.AwbNo.Equals(awbno)).ToList().First());

                    lst.ItemsSource = inscanByAwb;
                    lblCount.Text = " Total Count = " + inscanByAwb.Count().ToString();
                }
                catch (HttpRequestException ex)
                {
                    // Any error while closing the popup is swallowed so the Network page is still
                    // shown.
                    try
                    {
                        await PopupNavigation.Instance.PopAsync(true);
                    }
                    catch (Exception) { }
                    await Navigation.PushAsync(new Network(ex.Message));
                    return;
                }
                    await DisplayAlert("Confirmation", _result.ToString(), "Close");
                    await PopupNavigation.Instance.PopAsync(true);
            }
            else
            {
                // Restores the buttons so the user can retry once connected.
                stlbutton.IsVisible = true;
                stlActivity.IsVisible = false;
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
        }
        private void BtnCancel_Clicked(object sender, EventArgs e)
        {
            // Not awaited, so the handler returns before the popup finishes closing.
            PopupNavigation.Instance.PopAsync(true);
        }
    }
}
