/*
 * Removes one consignment, identified by the AWB number shown in the popup, from a runsheet list
 * that belongs to the calling page. The constructor takes the caller's list view, count label,
 * weight label and collection, so any change made here shows up on the caller's screen. It also
 * reads the origin, user name and server base URL from application properties. When key is 1, the
 * remove button first asks the server to drop the AWB from the DRS and edits the local list only
 * if the JSON reply reports no error. For any other key it edits the local list alone and shows a
 * toast.
 */
using Logistics.Model;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using System.Net.Http;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Application = Xamarin.Forms.Application;

namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DRSModifyPOPUP : PopupPage
    {
        /// <summary>
        /// Weight label of the calling page; its text is parsed as a decimal and reduced by the
        /// weight of the removed package.
        /// </summary>
        Label wt;
        ListView lstdata = new ListView();
        Label lblcount = new Label();
        readonly HttpClient client = new HttpClient();
        bool Connection = false;
        string ind = "Updating...";
        /// <summary>
        /// Chooses the removal path in BtnRemove_Clicked: 1 calls the server first, and any other
        /// value removes only locally.
        /// </summary>
        int KEY = 0;
        string url = "";
        string OriginName = "";
        decimal ActualWt = 0;
        string user = "";
        int DRS = 0;
        string Origin = "";
        /// <summary>
        /// Endpoint prefix appended to the base URL; the query then continues with the origin, user
        /// name, DRS number and AWB number.
        /// </summary>
        const string remove = "RemoveDRS?Origin=";

        ObservableCollection<RunsheetPackage> objdata = new ObservableCollection<RunsheetPackage>();
        GManifest response;

        public DRSModifyPOPUP(int key, string awb, ListView lst, Label count, ObservableCollection<RunsheetPackage> objManifest, Label ActualWt, int drs)
        {
            InitializeComponent();
            lblAwbno.Text = awb;
            lstdata = lst;
            lblcount = count;
            objdata = objManifest;
            wt = ActualWt;
            DRS = drs;

            // These keys must exist in Application.Current.Properties, because the dictionary
            // indexer throws on a missing key.
            OriginName = Application.Current.Properties["OrignName"] as string;
            user = Application.Current.Properties["lbluser"] as string;
            Origin = Application.Current.Properties["Origin"] as string;
            url = Application.Current.Properties["CompanyURL"] as string;

            KEY = key;
        }

        /// <summary>
        /// Reports only whether the device has a network connection, not whether any server
        /// answers.
        /// </summary>
        public bool IsBlogReachableAndRunning()
        {
            var connectionProfiles = CrossConnectivity.Current;

            if (!connectionProfiles.IsConnected)
            {
                return /*Network Access Not Allowed*/false;
            }
            return /*Network Access Allowed*/true;
        }

        private async void BtnRemove_Clicked(object sender, EventArgs e)
        {
            // Without a connection nothing is changed and only an alert is shown.
            Connection = IsBlogReachableAndRunning();

            if (Connection == true)
            {
                try
                {
                    if (KEY == 1)
                    {
                        string message = "";
                        bool Error = true;
                        string data = lblAwbno.Text;

                        // Example: origin X, user u, DRS 12 and AWB A1 give the query ending
                        // RemoveDRS?Origin=X&UserName=u&DRSNO=12&AWBNO=A1.
                        string strplus = Origin + "&UserName=" + user + "&DRSNO=" + DRS + "&AWBNO=" + lblAwbno.Text + "";
                        string res = "";

                        try
                        {
                            res = await client.GetStringAsync(url + remove + strplus);
                        }
                        catch (HttpRequestException ex)
                        {
                            // On a transport failure the popup is closed, with errors ignored if
                            // it is already gone, and a Network page shows the exception message.
                            try
                            {
                                await PopupNavigation.Instance.PopAsync(true);
                            }
                            catch (Exception) { }
                            await Navigation.PushAsync(new Network(ex.Message));
                            return;
                        }

                        // The reply's HasError and Message fields decide which branch runs below.
                        response = JsonConvert.DeserializeObject<GManifest>(res);
                        Error = response.HasError;
                        message = response.Message;

                        lstdata.ItemsSource = this.objdata;
                        lblcount.Text = this.objdata.Count.ToString();

                        if (Error)
                        {
                            // On a server error the local list, count and weight stay unchanged.
                            await DisplayAlert("Error", message, "Try Again");
                            await PopupNavigation.Instance.PopAsync(true);
                            return;
                        }
                        else
                        {
                            // Matches on the exact AWB text; the loop removes only the first match
                            // and breaks at once, so it stops enumerating a collection it has just
                            // modified.
                            var deletemanifest = this.objdata.Where(objdata => objdata.AwbNo.Equals(lblAwbno.Text));

                            foreach (var selected in deletemanifest)
                            {
                                this.objdata.Remove(selected);
                                // Example: weight text 10.500 minus a package weight of 2.25 gives
                                // 8.250; the format keeps at least one integer digit and three
                                // decimals.
                                wt.Text = (decimal.Parse(wt.Text) - selected.ActualWt).ToString("###########0.000");
                                break;
                            }

                            lblcount.Text = this.objdata.Count().ToString();

                            // ManifestResult receives the AWB, the error flag (false on this
                            // branch) and the server message.
                            await Navigation.PushAsync(new ManifestResult(data, Error, message));
                        }
                        // Closes this popup after a removal; the error branch has closed it already.
                        await PopupNavigation.Instance.PopAsync(true);
                    }
                    else
                    {
                        try
                        {
                            Android.Content.Context context = Android.App.Application.Context;
                            string tostMessage = "Removed Successfully";
                            var durtion = Android.Widget.ToastLength.Short;

                            var deletemanifest = this.objdata.Where(objdata => objdata.AwbNo.Equals(lblAwbno.Text));

                            foreach (var selected in deletemanifest)
                            {
                                this.objdata.Remove(selected);
                                wt.Text = (decimal.Parse(wt.Text) - selected.ActualWt).ToString("###########0.000");
                                break;
                            }

                            lstdata.ItemsSource = this.objdata;
                            lblcount.Text = this.objdata.Count.ToString();

                            Android.Widget.Toast.MakeText(context, tostMessage, durtion).Show();
                        }
                        catch (Exception ex)
                        {
                            // After an exception the popup is popped here, and the pop after the
                            // catch block runs as well.
                            await DisplayAlert("Error", ex.Message, "ok");
                            await PopupNavigation.Instance.PopAsync(true);
                        }
                        await PopupNavigation.Instance.PopAsync(true);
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
            // Closes the popup without touching the list; the returned task is not awaited.
            PopupNavigation.Instance.PopAsync(true);
        }
    }
}
