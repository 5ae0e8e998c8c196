/*
 * Page that shows one image for the AWB number passed in. When it appears, it checks connectivity
 * and then asks the server under the stored CompanyURL for the image address. It strips carets
 * from the reply and gives the text to the image control. A failed request opens the Network page
 * with the error message, and no connection only shows an alert.
 */
using Logistics.Model;
using Plugin.Clipboard;
using Plugin.Connectivity;
using System;
using System.IO;
using System.Net;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Proof : ContentPage
    {
        /// <summary>
        /// awbno stays null when the parameterless constructor is used, and the request then ends
        /// in "awbno=" with nothing after it.
        /// </summary>
        string awbno, url;
        bool Connection = false;
        public Proof()
        {
            InitializeComponent();
        }
        public Proof(string _Awbno)
        {
            InitializeComponent();
            awbno = _Awbno;
        }

        /// <summary>
        /// Reads only the device's connected flag; no request is sent, so a reachable network does
        /// not prove the server answers.
        /// </summary>
        public bool IsBlogReachableAndRunning()
        {
            var connectivity = CrossConnectivity.Current;

            if (!connectivity.IsConnected)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Each time the page shows, it fetches the image address again; a failed request opens
        /// the error page.
        /// </summary>
        protected override async void OnAppearing()
        {
            Connection = IsBlogReachableAndRunning();
            if (!Connection)
            {
                // The alert is not awaited, so the method returns without waiting for the user to
                // press Retry.
                DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
                base.OnAppearing();
                return;
            }
            // The dictionary lookup sits outside the try, so a missing "CompanyURL" key throws
            // here rather than opening the error page.
            url = Application.Current.Properties["CompanyURL"] as string;
            string result;
            try
            {
                // The AWB number is appended without URL encoding; with awbno "123" the query ends
                // in "GetPodImages?awbno=123", and CompanyURL must end with the separator itself.
                System.Net.HttpWebRequest httpWebRequest = (HttpWebRequest)HttpWebRequest.Create(url + "GetPodImages?awbno=" + awbno);
                httpWebRequest.Method = "GET";
                HttpWebResponse httpWebResponse = (HttpWebResponse)await httpWebRequest.GetResponseAsync();
                using (var reader = new StreamReader(httpWebResponse.GetResponseStream()))
                {
                    // Every caret is removed from the whole reply, not only at its ends.
                    result = reader.ReadToEnd().Replace("^", "");
                }
            }
            catch (Exception ex)
            {
                await Navigation.PushAsync(new Network(ex.Message));
                return;
            }
            // An empty reply only raises an alert; the code goes on to set the image source
            // anyway.
            if (string.IsNullOrEmpty(result))
            {
                DisplayAlert("Message", "Image Not Available", "ok");
            }

            try
            {
                // Xamarin converts the string into an ImageSource, as a URI when it is an absolute
                // non-file URI and as a file otherwise; failures here are swallowed.
                img.Source = result;
            }
            catch (Exception ex)
            {

            }

            base.OnAppearing();
        }
    }
}
