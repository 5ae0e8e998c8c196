/*
 * Shows a signature image fetched from the server for one air waybill number. Each time the page
 * appears, it first checks that the device has a network connection. If it does, it reads the
 * stored company base address, shows a loading popup, downloads the image stream, and closes the
 * popup. A request failure closes the popup and opens the network error page with the exception
 * message.
 */
using Plugin.Connectivity.Abstractions;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignImage : ContentPage
    {
        bool Connection = false;
        /// <summary>
        /// awb stays empty if the parameterless constructor is used, so the request then sends an
        /// empty awbno. ind is the text shown in the loading popup.
        /// </summary>
        string awb = "", ind="Updating...";
        private const string Url = "GetSign";
        string Url1 = "";
        private readonly HttpClient client = new HttpClient();
        public SignImage()
        {
            InitializeComponent();
        }
        public SignImage(string awbno)
        {
            InitializeComponent();
            awb = awbno;
        }
        /// <summary>
        /// Checks only the device's connection state and does not contact any server.
        /// </summary>
        public bool IsBlogReachableAndRunning()
        {
            var connectivity = Plugin.Connectivity.CrossConnectivity.Current;
            if (!connectivity.IsConnected)
            {
                return false;
            }
            return true;
        }

        protected override async void OnAppearing()
        {
            Connection = IsBlogReachableAndRunning();
            if (Connection)
            {
                // The base address is joined directly to "GetSign", so it must end with its own
                // separator.
                Url1 = Application.Current.Properties["CompanyURL"] as string; 
                await Navigation.PushPopupAsync(new Indicator(ind));
                try
                {
                    // For example, base "B/" and awb "123" request "B/GetSign?awbno=123".
                    var stream = await client.GetStreamAsync(Url1 + Url + "?awbno=" + awb);
                    if (stream != null)
                    {
                        Sign.Source = ImageSource.FromStream(() => stream);
                    }
                    else
                    {
                        await DisplayAlert("Message", "Image Not Available", "ok");
                        return;
                    }
                    await PopupNavigation.Instance.PopAsync();
                }
                catch (HttpRequestException ex)
                {
                    try
                    {
                        // A failure to close the popup is ignored so that the error page still
                        // opens.
                        await PopupNavigation.Instance.PopAsync();
                    }
                    catch (Exception) { }
                    await Navigation.PushAsync(new Network(ex.Message));
                }
            }
            else
            {
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
            base.OnAppearing();
        }
    }
}
