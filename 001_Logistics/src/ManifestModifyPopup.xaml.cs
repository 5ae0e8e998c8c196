/*
 * Confirms and performs removal of one AWB from a pending manifest, using list, count and weight
 * controls handed in by the calling page so that changes show up there directly. The constructor
 * stores those controls and reads origin, user and service address from application properties.
 * The remove handler checks connectivity, shows an Indicator popup and calls the RemoveManifest
 * endpoint. It then parses the reply as GManifest and, on success, drops the first matching entry,
 * subtracts its weight, refreshes the count and opens ManifestResult. Cancel just closes the
 * popup.
 */
using System;
using System.Net.Http;
using System.Collections.ObjectModel;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Extensions;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using Logistics.Model;

namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManifestModifyPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Text passed to the Indicator popup shown while the remove request is running.
        /// </summary>
        string ind = "Updating...";
        bool Connection = false;
        string url = "";
        string OriginName = "";
        decimal ActualWt = 0;
        string user = "";
        int ManifestNO = 0;
        /// <summary>
        /// Appended to url, so the query string starts with the Origin value and strplus supplies
        /// the remaining parameters.
        /// </summary>
        const string remove = "RemoveManifest?Origin=";
        string Origin = "";
        ListView lstdata = new ListView();
        Label lblcount = new Label();
        Label wt;
        /// <summary>
        /// Replaced in the constructor by the caller's collection, so removals here also change the
        /// caller's list.
        /// </summary>
        private ObservableCollection<PendingManifestData> objdata = new ObservableCollection<PendingManifestData>();
        readonly HttpClient client = new HttpClient();
        private GManifest response;


        /// <summary>
        /// The Label parameter named ActualWt is kept in wt, not in the decimal field of the same
        /// name. Properties indexing throws if a key is absent, and "as string" yields null for
        /// non-string values.
        /// </summary>
        public ManifestModifyPopup(string awb, ListView lst, Label count, ObservableCollection<PendingManifestData> objManifest, Label ActualWt, int Manifest)
        {
            InitializeComponent();
            lblAwbno.Text = awb;
            lstdata = lst;
            lblcount = count;
            this.objdata = objManifest;
            wt = ActualWt;
            ManifestNO = Manifest;
            OriginName = Application.Current.Properties["OrignName"] as string;
            user = Application.Current.Properties["lbluser"] as string;
            Origin = Application.Current.Properties["Origin"] as string;
            url = Application.Current.Properties["CompanyURL"] as string;
        }

        /// <summary>
        /// Reports only the connectivity plugin's IsConnected flag; it does not contact the server.
        /// </summary>
        public bool IsBlogReachableAndRunning()
        {
            //Check the network connection 
            var connectivity = Plugin.Connectivity.CrossConnectivity.Current;
            if (!connectivity.IsConnected) return false;
            return true;
        }

        private async void BtnRemove_Clicked(object sender, EventArgs e)
        {
            Connection = IsBlogReachableAndRunning();
            if (Connection)
            {
                try
                {

                    string message = "";
                    bool Error = true;
                    string data = lblAwbno.Text;
                    await Navigation.PushPopupAsync(new Indicator(ind), true);
                    // Example: Origin "DEL", user "u1", manifest 12 and AWB "123" give
                    // "DEL&UserName=u1&Manifest=12&AWBNO=123".
                    string strplus = Origin + "&UserName=" + user + "&Manifest=" + ManifestNO + "&AWBNO=" + lblAwbno.Text;
                    string str = "";
                    try
                    {
                        // GetStringAsync throws HttpRequestException on a non-success status,
                        // which leads to the Network page instead.
                        str = await client.GetStringAsync(url + remove + strplus);
                    }
                    catch (HttpRequestException exception)
                    {
                        // Any failure while closing the indicator is ignored so the Network page
                        // still opens.
                        try
                        {
                            await PopupNavigation.Instance.PopAsync(true);
                        }
                        catch (Exception)
                        {
                        }
                        await Navigation.PushAsync(new Network(exception.Message));
                        // This popup closes too, so the error page is in view.
                        await PopupNavigation.Instance.PopAsync(true);
                        return;
                    }
                    response = JsonConvert.DeserializeObject<GManifest>(str);
                    await PopupNavigation.Instance.PopAsync(true);

                    Error = response.HasError;
                    message = response.Message;
                    // The count is refreshed here before the reply is checked, and again after a
                    // successful removal.
                    this.lstdata.ItemsSource = this.objdata;
                    lblcount.Text = this.objdata.Count.ToString();
                    if (Error == true)
                    {

                        await DisplayAlert("Error", message, "Try Again");
                    }
                    else
                    {
                        // Only the first entry whose AwbNo matches is removed. The break is
                        // required because removing from the collection being enumerated would
                        // make the next iteration throw.
                        foreach (var selected in from objdata in this.objdata
                                                 where  objdata.AwbNo.Equals(lblAwbno.Text)
                                                 select objdata)
                        {
                            this.objdata.Remove(selected);
                            // Example: "25.500" minus 2.250 gives "23.250", always with three
                            // decimals. A non-numeric label makes Decimal.Parse throw, which the
                            // outer catch reports.
                            wt.Text = (Decimal.Parse(wt.Text) - selected.AtualWt).ToString("###########0.000");
                            break;
                        }
                        lblcount.Text = this.objdata.Count().ToString();

                        // If the connection is lost at this point, the entry is already removed
                        // locally but the result page is not shown.
                        Connection = IsBlogReachableAndRunning();
                        if (Connection)
                        {
                            await Navigation.PushAsync(new ManifestResult(data, Error, message));
                            // The indicator was closed earlier, so this pops the current popup
                            // after the result page is pushed.
                            await PopupNavigation.Instance.PopAsync(true);

                        }
                        else
                        {
                            await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
                        }
                    }
                }
                catch (Exception ex)
                {
                    await DisplayAlert("Error", ex.Message, "ok");
                }
            }
            else
            {
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");

            }
        }

        private void BtnCancelRemove_Clicked(object sender, EventArgs e)
        {
            // Closes the top popup without awaiting and without touching any data.
            PopupNavigation.Instance.PopAsync(true);
        }
    }
}
