/*
 * A page that records a return-to-origin or pending status for one air waybill from a run sheet.
 * The constructor stores the run-sheet entry, shows its AWB number and sets the static first flag.
 * On the first connected appearance, OnAppearing reads the company base URL, origin name and user
 * from application properties, then loads the reason list and tracking details for the labels. The
 * submit handler uses that URL and origin name to send the status as a GET query. If Image_Tapped
 * has captured a photo, the handler then posts it as base64 JSON to a separate endpoint, and any
 * failed request opens the Network page with the error message.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.ComponentModel.DataAnnotations;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using Plugin.Media;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RTO : ContentPage
    {
    
        /// <summary>
        /// Static, so every RTO instance shares it; the constructor sets it and OnAppearing clears
        /// it, which limits loading to the first appearance after a page is built.
        /// </summary>
        public static bool first;

        /// <summary>
        /// Endpoint names appended to the company base URL; Url takes the status update by GET,
        /// sUrl receives the photo by POST, and trackUrl expects the AWB number appended after its
        /// equals sign.
        /// </summary>
        private  const string Url = "URunSheet";
        private const string urlLocation = "GetLocation?mobile=";
        private const string sUrl = "PostRTO";
        private const string trackUrl = "Tracking?AwbNo=";
        private const string reason = "GetReason";
        /// <summary>
        /// Wraps the reasons in re; the picker shows only their Reason strings, in the same order.
        /// </summary>
        ObservableCollection<Model.ReasonMast> reso;
      
        Brinovo.RunSheet _awb;
        Model.TrackResult track;
        Model.LocationMast loc;
        List<Model.ReasonMast> re;

        bool Connection = false;
        /// <summary>
        /// Text shown by the busy indicator popup pushed before each network step.
        /// </summary>
        string ind = "Updating...";
        /// <summary>
        /// Company base URL, empty until the first connected appearance fills it; every request
        /// concatenates an endpoint name onto it.
        /// </summary>
        string url = "";
        string Location_Name = "";
        string Loc = "";
        string user = "";
        string OriginName = "";

          /// <summary>
          /// Photo from the last Image_Tapped; while it is null, submitting sends no photo.
          /// </summary>
          Plugin.Media.Abstractions.MediaFile file;

         /// <summary>
         /// Shared by this page's GET requests; the photo upload creates its own client.
         /// </summary>
         readonly HttpClient client = new HttpClient();


        public RTO(Brinovo.RunSheet awb)
        {
            InitializeComponent();
            _awb = awb;
            lblAwbNo.Text = _awb.AWBNumber;
            first = true;
        }

        protected override async void OnAppearing()
        {
            // Only asks whether the device reports a connection; it does not test that the server
            // answers.
            Connection = IsBlogReachableAndRunning();
            if (Connection)
            {
                if (first)
                {
                    
                    OriginName = Application.Current.Properties["OrignName"] as string;
                    url = Application.Current.Properties["CompanyURL"] as string;
                    imgCompany.Source = Application.Current.Properties["CompanyURL"] + "Getlogo";
                    user = Application.Current.Properties["lbluser"] as string;
                    // The indicator stays up until popped, so each exit path below pops it before
                    // leaving or navigating to the error page.
                    await Navigation.PushPopupAsync(new Indicator(ind));

                    string res = "";
                    try
                    {
                        res = await client.GetStringAsync(url + reason);
                    }
                    catch (HttpRequestException ex)
                    {
                        try
                        {
                            // Popping has its own try so a failed pop cannot stop the move to the
                            // Network page.
                            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                        }
                        catch (Exception ex1)
                        {
                            // ignored
                        }

                        await Navigation.PushAsync(new Network(ex.Message));
                        return;
                    }
                    // The reply is read as a JSON array of reasons.
                    re = JsonConvert.DeserializeObject<List<Model.ReasonMast>>(res);

                    reso = new ObservableCollection<Model.ReasonMast>(re);

                  pReason.ItemsSource = reso.Select(a => a.Reason).ToList();

                    string content;
                    try
                    {
                        // Tracking details for this AWB; the number is appended to the query
                        // without escaping.
                        content = await client.GetStringAsync(url + trackUrl + _awb.AWBNumber);
                    }
                    catch (Exception ex)
                    {
                        // Any exception here, not only an HTTP failure, takes the error-page path.
                        await PopupNavigation.Instance.PopAsync();
                        await Navigation.PushAsync(new Network(ex.Message));
                        return;
                    }

                    track = JsonConvert.DeserializeObject<Model.TrackResult>(content);

                    // Fills the detail labels from the tracking result field by field.
                    lblConsignee.Text = track.Consignee.ToString();
                    lblRefNO.Text = track.VendorAwbNo.ToString();
                    lblTflag.Text = track.Client.ToString();
                    lblProduct.Text = track.Product.ToString();
                    lblactWt.Text = track.Weight.ToString();
                    lblvolWt.Text = track.Volumetric.ToString();
                    lblOrigin.Text = track.Origin.ToString();
                    lblDesti.Text = track.Destination.ToString();


                    await PopupNavigation.Instance.PopAsync();
                    // Reached only after both loads succeed on a first pass.
                    base.OnAppearing();
                }
            
            }
            else
            {
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
            // Cleared on every pass, even when offline, so later appearances do not reload; a
            // failed request returns before this, so the page loads again when it reappears.
            // This includes coming back from the camera or a popup, which would otherwise
            // overwrite the picked reason and details.
            first = false;
        }
         /// <summary>
         /// Returns the plugin's current connectivity flag.
         /// </summary>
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

        /// <summary>
        /// Sends the chosen status, reason and remark, then uploads the photo if one was taken.
        /// </summary>
        private async void BtnRTOOK_Clicked(object sender, EventArgs e)
        {
            Connection = IsBlogReachableAndRunning();
            if (Connection)
            {
                try
                {

                    string reason = "";
                    // With no reason picked the server receives "-" in its place.
                    if (pReason.SelectedIndex < 0)
                    {
                        reason = "-";
                    }
                    else
                    {
                        reason = pReason.SelectedItem.ToString();
                    }
                    await Navigation.PushPopupAsync(new Indicator(ind));

                    // With AWB 123, origin X, status RTO, no remark and no reason this yields
                    // "?awbno=123&OriginName=X&status=RTO&receName=&receNumber=&sign=&mobile=&receRemark=&Reason=-";
                    // only the remark and reason are escaped, and the receiver fields go empty.
                    string strUri = "?awbno=" + lblAwbNo.Text + "&OriginName=" + OriginName.ToString() + "&status=" + pStatus.SelectedItem.ToString() + "&receName=" +
                                    "&receNumber=" + "&sign=" + "&mobile=" + "" + "&receRemark=" + Uri.EscapeDataString(edtRemark.Text ?? "")
                        + "&Reason=" + Uri.EscapeDataString(reason);


                    string content="";
                    try
                    {
                         // The reply body is not inspected; only an exception stops the flow here.
                         content= await client.GetStringAsync(url+Url  + strUri);
                    }
                    catch (HttpRequestException ex)
                    {
                        try
                        {
                            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                        }
                        catch (Exception ex1)
                        {
                            // ignored
                        }

                        await Navigation.PushAsync(new Network(ex.Message));
                        return;
                    }

                    // The photo goes out only after the status request has succeeded, so a failed
                    // upload leaves the status already sent.
                    if (file != null)
                    {

                        Myimage.Source = ImageSource.FromStream(() => file.GetStream());

                        var pi = new PodImage();

                    pi.awbno = lblAwbNo.Text;
                    // A buffer sized to the stream length is filled from a fresh stream and then
                    // encoded as base64 with default flags.
                    var b = new byte[file.GetStream().Length];
                        file.GetStream().Read(b, 0, b.Length);

                        pi.RTO = Android.Util.Base64.EncodeToString(b, Android.Util.Base64Flags.Default);

                        // The body carries two fields, awbno and RTO, the latter holding the
                        // encoded photo.
                        JObject oJsonObject = new JObject();
                        oJsonObject.Add("awbno", pi.awbno);
                        oJsonObject.Add("RTO", pi.RTO);

                        // Send the JsonObject as the body of the request.
                        HttpClient oHttpClient = new HttpClient();
                        string sContentType = "application/json";

                        try
                        {
                            // Only the status is read: a refused photo fails like a lost connection.
                            var oTaskPostAsync = await oHttpClient.PostAsync(url + sUrl, new StringContent(oJsonObject.ToString(), Encoding.UTF8, sContentType));
                            oTaskPostAsync.EnsureSuccessStatusCode();
                        }
                        catch (HttpRequestException ex)
                        {
                            try
                            {
                                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                            }
                            catch (Exception ex1)
                            {
                                // ignored
                            }

                            await Navigation.PushAsync(new Network(ex.Message));
                            return;
                        }
                    }

                    // Puts the placeholder back once the status and any photo have been sent.
                    Myimage.Source = "Camera.png";

                    await PopupNavigation.Instance.PopAsync();


                    await DisplayAlert("RTO/Pending", "Updated Successfully", "ok");
                    // Runs after the user dismisses the success alert, taking this page off the
                    // navigation stack.
                    Navigation.RemovePage(this);
                }
                catch (Exception ex)
                {
                    await PopupNavigation.Instance.PopAsync();
                    await DisplayAlert("Message", ex.Message, "ok");
                }
            }
            else
            {
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
        }
        /// <summary>
        /// Captures a photo for the upload, replacing any earlier one.
        /// </summary>
        private async void Image_Tapped(object sender, EventArgs e)
        {
            try
            {
                await CrossMedia.Current.Initialize();

                // Gives up only when the device can neither take nor pick photos.
                if (!CrossMedia.Current.IsTakePhotoSupported && !CrossMedia.Current.IsPickPhotoSupported)
                {
                    await DisplayAlert("Message", "Photo Capture And Pick Not Supported", "ok");
                    return;
                }

                var cameraResult = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
                // Asks for camera permission when it is not already granted, before the capture.
                if (cameraResult != PermissionStatus.Granted)
                {
                    await CrossPermissions.Current.RequestPermissionsAsync(Plugin.Permissions.Abstractions.Permission.Camera);
                }


                await Navigation.PushPopupAsync(new Indicator(ind));


                 // Takes a photo at the small size preset and keeps it in file for the submit
                 // handler.
                 file = await CrossMedia.Current.TakePhotoAsync(
                    new Plugin.Media.Abstractions.StoreCameraMediaOptions
                    {
                        PhotoSize = Plugin.Media.Abstractions.PhotoSize.Small
                    }
                    );

                // A null result, as when the user cancels, closes the indicator and leaves the
                // preview as it was.
                if (file == null)
                {
                    await PopupNavigation.Instance.PopAsync();
                    return;
                }

                // The preview reopens the file's stream each time the image source is read.
                Myimage.Source = ImageSource.FromStream(() => file.GetStream());
                await PopupNavigation.Instance.PopAsync();
            }
            catch (Exception ex)
            {
                await PopupNavigation.Instance.PopAsync();
                await DisplayAlert("Message", ex.Message, "ok");
            }


        }
        /// <summary>
        /// Clears the remark, restores both picker titles and shows the placeholder image again.
        /// </summary>
        private void BtnPODReset_Clicked(object sender, EventArgs e)
        {
            edtRemark.Text = "";
            pReason.Title = "Select One";
            pStatus.Title = "Select One";
            Myimage.Source = "Camera.png";
        }

    }
}
