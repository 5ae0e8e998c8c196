/*
 * Lets a user enter an airway bill number into one of two entries and open either a print document
 * or a label as a PDF in another Android app. Each button is enabled only while its entry holds
 * text. The base URL and origin are read once from application properties, so both must be stored
 * before the page is built. Each click first checks that the device reports a network connection
 * and shows a retry alert if not. Otherwise it builds a request URL and hands it to Android as a
 * view intent, and any error from starting that viewer appears in an alert.
 */
using System;
using System.Net.Http;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrintPage : ContentPage
    {
        string ind = "Loading...";
        bool Connection = false;
        string Origin = "";
        string url = "";
        readonly HttpClient client = new HttpClient();
        public PrintPage()
        {
            InitializeComponent();
            // The properties indexer throws if the key was never stored, and "as string" gives
            // null for a non-string value.
            Origin = Application.Current.Properties["Origin"] as string;
            url = Application.Current.Properties["CompanyURL"] as string;
        }
        public bool IsBlogReachableAndRunning()
        {
            var crossConnectivity = CrossConnectivity.Current;
            // This only reports whether the device has a network connection. It never contacts the
            // server.
            if (!crossConnectivity.IsConnected)
                return false;
            return true;
        }
        // check data for print
        private async void BtnPrint_Clicked(object sender, EventArgs e)
        {
            Connection = IsBlogReachableAndRunning();
            if (Connection)
            {
                // For base U, bill 123 and origin X this gives U +
                // "print?Awbno=123&location=X&LogoUrl=" + U + "GetLogo". Values are joined as
                // typed, so U needs its own trailing separator.
                string getdata = "print?Awbno=" + etrAwbNo.Text + "&location=" + Origin + "&LogoUrl=" + url + "GetLogo";
                var uri = Android.Net.Uri.Parse(url + getdata);
                var intent = new Android.Content.Intent(Android.Content.Intent.ActionView);
                intent.SetDataAndType(uri, "application/pdf");
                // NewTask is needed because the activity is started from the application context
                // rather than from an Activity.
                intent.SetFlags(Android.Content.ActivityFlags.ClearWhenTaskReset | Android.Content.ActivityFlags.NewTask);
                try
                {
                    // This throws if no installed app can open a PDF from this URI, and the catch
                    // turns that into an alert.
                    Android.App.Application.Context.StartActivity(intent);
                }
                catch (Exception ex)
                {
                    await DisplayAlert("Error", ex.Message, "Close");
                }
            }
            else
            {
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
        }

        // check print  
        private void EtrAwbNo_TextChanged(object sender, TextChangedEventArgs e)
        {
            // A text length of zero disables the button and dims it to half opacity.
            if (etrAwbNo.Text.Length > 0)
            {
                btnPrint.Opacity = 1;
                btnPrint.IsEnabled = true;
            }
            else
            {
                btnPrint.Opacity = 0.5;
                btnPrint.IsEnabled = false;
            }
        }

        //Label Print function start-----------------------
        private void EtrAwbNoLabel_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (etrAwbNoLabel.Text.Length > 0)
            {
                btnLabelPrint.Opacity = 1;
                btnLabelPrint.IsEnabled = true;
            }
            else
            {
                btnLabelPrint.Opacity = 0.5;
                btnLabelPrint.IsEnabled = false;
            }
        }

        private async void BtnLabelPrint_Clicked(object sender, EventArgs e)
        {
            Connection = IsBlogReachableAndRunning();
            if (Connection)
            {
                // The label endpoint uses its own parameter names, AwbNo and Origin, and passes no
                // logo URL.
                string getdata1 = "getLabelPrint?AwbNo=" + etrAwbNoLabel.Text + "&Origin=" + Origin ?? "";
                var uri = Android.Net.Uri.Parse(url + getdata1);
                var intent = new Android.Content.Intent(Android.Content.Intent.ActionView);
                intent.SetDataAndType(uri, "application/pdf");
                intent.SetFlags(Android.Content.ActivityFlags.ClearWhenTaskReset | Android.Content.ActivityFlags.NewTask);
                try
                {
                    Android.App.Application.Context.StartActivity(intent);
                }
                catch (Exception ex)
                {
                    await DisplayAlert("Error", ex.Message, "Close");
                }
            }
            else
            {
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
        }
        //Label Print function end---------------------------
    }
}
