/*
 * Captures a hand-drawn signature and uploads it for the shipment number shown on the calling
 * page. When online, the save handler shows a progress popup and turns the pad's PNG image into
 * Base64. It posts that with the number as JSON to the stored company address, then fetches the
 * saved signature back into the caller's image. It finishes by closing the popup and removing
 * itself, or opens an error page if a request fails.
 */
using System;
using Plugin.Connectivity;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using System.Text;
using Android.Util;
using SignaturePad.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;

namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DigiSign : ContentPage
    {
        bool Connection = false;
        string ind = "Updating...";
        ContentPage _parent;
        string url = "";
        const string sUrl = "postSign";
        const string s1Url = "getSign";

        public DigiSign()
        {
            NavigationPage.SetHasBackButton(this, false);
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
        }
        public DigiSign(ContentPage parent)
        {
            // The save handler reads the number label and the signature image from this parent
            // page, so it needs this constructor rather than the parameterless one.
            _parent = parent;
            NavigationPage.SetHasBackButton(this, false);
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
        }

        public bool IsBlogReachableAndRunning()
        {
            var connectivity = CrossConnectivity.Current;
            if (!connectivity.IsConnected)
            {
                return false;
            }
            else
                return true;
        }

        async void BtnSave_Clicked(object sender, EventArgs e)
        {
            // An offline device skips the upload and only shows a retry alert.
            Connection = IsBlogReachableAndRunning();
            if (Connection)
            {
                await Navigation.PushPopupAsync(new Indicator(ind), true);
                // Black strokes on a white background give a PNG stream whose whole length is
                // copied into a byte array below.
                var bitmap = await signatureView.GetImageStreamAsync(SignatureImageFormat.Png, Color.Black, Color.White, 1f, true, true);
                PodImage image = new PodImage();
                image.awbno = _parent.FindByName<Label>("lblAwbNo").Text;
                var imageA = new byte[bitmap.Length];
                bitmap.Read(imageA, 0, imageA.Length);
                image.podIMage = Base64.EncodeToString(imageA, Base64Flags.Default);

                JObject oJsonObject = new JObject();
                oJsonObject.Add("awbno", image.awbno);
                oJsonObject.Add("podIMage", image.podIMage);

                HttpClient oHttpClient = new HttpClient();
                string sContentType = "application/json";
                // Endpoint names are appended directly, so the stored base must end with its own
                // separator.
                url = Application.Current.Properties["CompanyURL"] as string;
                try
                {
                    HttpResponseMessage oHttpResponseMessage = await oHttpClient.PostAsync(url + sUrl, new StringContent(oJsonObject.ToString(), Encoding.UTF8, sContentType));
                    // A refused upload fails like a lost connection.
                    oHttpResponseMessage.EnsureSuccessStatusCode();
                    // The round trip returns the server's copy, not the local drawing, for
                    // display.
                    var images = await oHttpClient.GetStreamAsync(url + s1Url + @"?awbno=" + image.awbno);
                    _parent.FindByName<Image>("SignImage").Source = ImageSource.FromStream(() =>
                       images
                    );
                }
                catch (HttpRequestException he)
                {
                    // If the popup cannot be closed, the error page is still shown.
                    try { await PopupNavigation.Instance.PopAsync(true); } catch (Exception ex) { }
                    await Navigation.PushAsync(new Network(he.Message));
                    return;
                }
                await PopupNavigation.Instance.PopAsync(true);
                // Removing this page returns the user to the parent page.
                Navigation.RemovePage(this);
            }
            else
            {
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
        }
    }
}
