/*
 * Submits the packages picked on a GenerateDRS page to the company server as one run sheet, shows
 * the server's verdict, and can then open that run sheet as a PDF. The constructor reads session
 * values from Application.Current.Properties and keeps references to the caller's list view, count
 * and weight labels and page. OnAppearing joins the AWB numbers into a query, sends one GET
 * request, reads the GManifest reply and colours the result panel. On success it also empties the
 * caller's selection and resets its totals. BtnPrint_Clicked builds its link from the number
 * OnAppearing stored, so it is only meaningful after a successful reply.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using Logistics.Model;
using System.Collections.Generic;
using Android.Content;
using Plugin.Connectivity;
namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResultPage : ContentPage
    {
        /// <summary>
        /// Appended to the company URL, with the query text built in OnAppearing after it.
        /// </summary>
        private const string strdrs = "CreateRunshit?Origin=";
        private const string drs = "Drsprint?DrsNo=";
        private bool Connection = false;
        /// <summary>
        /// Set only from the server reply in OnAppearing; until then it stays 0, and the print link
        /// is built from it.
        /// </summary>
        private int DrsNo = 0;
        private Label Weight;
        private Label Count;
        private string Data = "", Vehicle = "", BoyName = "", Mobile = "", Area = "", user = "", url = "",
            Origin = "", OriginName = "", UserName = "";
        private readonly HttpClient client = new HttpClient();
        ObservableCollection<RunsheetPackage> AwbList = new ObservableCollection<RunsheetPackage>();
        GManifest response = new GManifest();
        List<RunsheetPackage> lstDrs = new List<RunsheetPackage>();
        ListView listVeiw = new ListView();
        GenerateDRS Page;
        public ResultPage(ListView lst, ObservableCollection<RunsheetPackage> list, string vehicle, string boyname, string number, string area,Label count,Label wt,GenerateDRS page)
        {
            InitializeComponent();
            // Each key must already be in Properties, because the dictionary indexer throws when a
            // key is missing; a value that is not a string becomes null through as.
            UserName = Application.Current.Properties["Name"] as string;
            user = Application.Current.Properties["lbluser"] as string;
            Origin = Application.Current.Properties["Origin"] as string;
            url = Application.Current.Properties["CompanyURL"] as string;
            OriginName = Application.Current.Properties["OrignName"] as string;
            // These caller-owned controls are kept so that a successful submission can clear them
            // from this page.
            listVeiw= lst;
            Vehicle = vehicle;
            BoyName = boyname;
            Mobile = number;
            Area = area;
            AwbList = list;
            Count = count;
            Weight = wt;
            Page = page;
        }

        /// <summary>
        /// Checks only whether the device reports a network connection; no request is sent to any
        /// server.
        /// </summary>
        public bool IsBlogReachableAndRunning()
        {
            var info = CrossConnectivity.Current;
            if (!info.IsConnected)
                return false;
            return true;
        }

        protected override async void OnAppearing()
        {
            lblMessage.Text = "Processing...";
            bool Error = true;
            string Message = "";
            string strAwblst = "";
            Connection = IsBlogReachableAndRunning();
            if (Connection)
            {
                foreach (RunsheetPackage awb in AwbList)
                {
                    strAwblst = strAwblst + awb.AwbNo + ",";
                }
                // For AWBs 101 and 102 the loop builds "101,102,", and the trailing comma is then
                // cut to give "101,102".
                strAwblst = strAwblst.Substring(0,strAwblst.Length-1);
                // The typed vehicle, name and remark are escaped, so a '&', '=' or '#' in them
                // reaches the server as typed.
                string Create = Origin + "&OriginName=" + OriginName + "&UserName=" + user + "&Vehicle=" + Uri.EscapeDataString(Vehicle ?? "") +
                    "&Boy=" + Uri.EscapeDataString(BoyName ?? "") + "&Mobile=" + Mobile + "&Remark=" + Uri.EscapeDataString(Area ?? "") + "&AWBNO=" + strAwblst;
                string Generate = "";
                try
                {
                    // A lost connection, a timeout or a non-JSON body sends the user to the
                    // Network page.
                    Generate = await client.GetStringAsync(url + strdrs + Create);
                    response = JsonConvert.DeserializeObject<GManifest>(Generate);
                }
                catch (Exception ex)
                {
                    // Returning here leaves the progress indicator running and the label reading
                    // "Processing...".
                    await Navigation.PushAsync(new Network(ex.Message));
                    return;
                }
                Error = response.HasError;
                DrsNo = response.ManifestNo;
                Message = response.Message;
                // Strips double quotes from the server message, so a reply of "\"Saved\"" is shown
                // as Saved.
                string resultMessage = Message.ToString().Replace("\"", string.Empty);
                if (Error)
                {
                    imgOk.Source = "Error.png";
                    lblData.IsVisible = false;
                    stlResult.BackgroundColor = Color.FromHex("#F5A624");
                    ACTProgress.IsVisible = false;
                    ACTProgress.IsRunning = false;
                    ACTProgress.IsEnabled = false;
                    lblMessage.Text = resultMessage;
                    ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = stlResult.BackgroundColor;
                }
                else
                {
                    // Giving the caller's selection and list new empty collections clears them, so
                    // the submitted packages no longer show on the previous page.
                    Page.selectedDRS = new ObservableCollection<RunsheetPackage> ();
                    listVeiw.ItemsSource = new ObservableCollection<RunsheetPackage>();
                    imgOk.Source = "Ok1.png";
                    lblData.IsVisible = true;
                    lblData.Text = "DRS Number  =  " + DrsNo.ToString();
                    stlResult.BackgroundColor = Color.FromHex("#88B14B");
                    ACTProgress.IsVisible = false;
                    ACTProgress.IsRunning = false;
                    ACTProgress.IsEnabled = false;
                    lblMessage.Text = resultMessage;
                    // The caller's totals go back to zero to match its now-empty list.
                    Weight.Text = "0";
                    Count.Text = "0";
                    ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = stlResult.BackgroundColor;
                }
            }
            else
            {
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
        }
        private async void BtnPrint_Clicked(object sender, EventArgs e)
        {
            Connection = IsBlogReachableAndRunning();
            if (Connection)
            {
                // With DrsNo 57 and origin X, the URI becomes the company URL followed by
                // "Drsprint?DrsNo=57&Location=X".
                string getdata = DrsNo + "&Location=" + Origin;
                Android.Net.Uri uri = Android.Net.Uri.Parse(url + drs + getdata);
                Intent intent = new Intent(Intent.ActionView);
                intent.SetDataAndType(uri, "application/pdf");
                // NewTask is needed because the activity is started from the application context
                // rather than from an activity.
                intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.NewDocument);
                try
                {
                    Android.App.Application.Context.StartActivity(intent);
                }
                catch (Exception ex)
                {
                    await DisplayAlert("Error", ex.Message, "Close");
                }
                // The page is removed whether or not a PDF viewer could be started.
                Navigation.RemovePage(this);
            }
            else
            {
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
        }

        private void BtnOk_Clicked(object sender, EventArgs e)
        {
            // Closes the result page and returns to the page below it on the navigation stack.
            Navigation.RemovePage(this);
        }
    }
}
