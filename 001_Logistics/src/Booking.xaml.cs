/*
 * Runs a shipment booking screen against a company web service whose base address, user and origin
 * OnAppearing reads from application properties, so the other handlers rely on it having run
 * first. It loads product, consignor and destination lists into autocomplete entries, and unfocus
 * handlers set validity flags that the save handler reads and then clears. The photo handlers
 * collect invoice and KYC images twice over: as base64 strings for upload and as thumbnails for
 * the lists on screen. On save, a switch picks a typed waybill number or one the server assigns.
 * The booking is sent as a GET query, the images are posted as JSON, and a printable PDF can then
 * be opened. Service calls that catch HttpRequestException close the busy popup and push a Network
 * page showing the error message.
 */
using Android.Content;
using Logistics.Model;
using Newtonsoft.Json;
using Plugin.Clipboard;
using Plugin.Connectivity;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Xamarin.Forms;
    

namespace Logistics
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
   
    
    public partial class Booking : ContentPage
    {
        /// <summary>
        /// Result of the last connectivity check, refreshed in OnAppearing and at the start of each
        /// save.
        /// </summary>
        bool Connetion = false;
        /// <summary>
        /// Text shown in every Indicator busy popup this page opens.
        /// </summary>
        String ind = "Booking Updating...";
        String Awb = "";
        /// <summary>
        /// Company service base address from the "CompanyURL" property; each endpoint constant
        /// below is appended to it directly, so it must end in whatever separator the endpoints
        /// need.
        /// </summary>
        string url = "";
        string user = "";
        string Location_Name = "";
        /// <summary>
        /// Origin comes from the "Origin" property in OnAppearing; Loc is filled only by
        /// EtrConsignor_ItemSelected and is sent as the Location of a booking, so a booking carries
        /// the location of the last consignor picked from the list.
        /// </summary>
        string Loc = "", Origin = "";
        /// <summary>
        /// Validity flags set by the unfocus handlers and read by BtnBooking_Clicked; each is true
        /// only while the matching entry last passed its check.
        /// </summary>
        bool AWBNO = false, CUST = false, PHONE = false, MODE = false, DEST = false, PIN = false;
        /// <summary>
        /// One shared client for every GET on this page; the image uploads create their own
        /// clients.
        /// </summary>
        readonly HttpClient client = new HttpClient();
        /// <summary>
        /// Source rows behind the consignor, destination and mode suggestion lists; each row holds
        /// a "code-name" string that the text-changed filters split on '-'.
        /// </summary>
        ObservableCollection<Model.BindingData> _posts, dest, mode;
        Model.PrintData getprint;
        /// <summary>
        /// Reused as a scratch list for each of the three downloads in OnAppearing, so it holds the
        /// destination rows once loading finishes.
        /// </summary>
        List<Model.BindingData> posts;
        /// <summary>
        /// loc holds the last consignor location lookup; postAwb holds the last status and manifest
        /// reply used to build a booking query.
        /// </summary>
        Model.LocationMast loc; Model.PostAwb postAwb;
        Model.BookingPOD autoAwb = new Model.BookingPOD();
        /// <summary>
        /// Relative endpoint paths; those ending in "=" or "?" expect their parameter value to be
        /// appended right after them.
        /// </summary>
        private const string urlLocation = "GetLocation?mobile=",

      
        UrlDest = "Destination",

        UrlProduct = "product",

        UrlConsignor = "consignor?mobile=",

        urlGetMaxAwbno = "AwbNumber?Location=",

        urlGetStatus = "GetDestManifest?Product_Code=",

        urlBooking = "Booking?awbno=",

        urlInvoiceImage = "PostInvoice",

        urlKYCImage = "PostKYC",
        print= "Print?";
        
        MediaFile file,file1;
        /// <summary>
        /// KYC thumbnails bound to lstKYCList; kept in step with countKYC by the KYC photo handler.
        /// </summary>
        List<KYC> lstFile = new List<KYC>();
        /// <summary>
        /// Invoice thumbnails bound to lstInvoice; kept in step with count by the invoice photo
        /// handler.
        /// </summary>
        List<Invoice> lstInvFile = new List<Invoice>();
        /// <summary>
        /// Base64 invoice images that are posted after a successful booking; the name does not hold
        /// a number.
        /// </summary>
        List<string> count = new List<string>();
        /// <summary>
        /// Next invoice thumbnail ID; it only counts up and no shown handler resets it, so IDs
        /// continue across bookings, e.g. after three photos the next is "4".
        /// </summary>
        int imgID = 1;
        /// <summary>
        /// Base64 KYC images posted after a successful booking, filled by KycImage_Tapped.
        /// </summary>
        List<string> countKYC = new List<string>();
        int imgKYCID = 1;
        /// <summary>
        /// Last booking reply; its Message, AwbNo and HasError decide which path BtnBooking_Clicked
        /// takes.
        /// </summary>
        Model.BookingInfo info;
        public Booking()
        {
            // The constructor only hides the navigation bar and builds the XAML; all data loading
            // waits for OnAppearing, which runs each time the page is shown.
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            
        }


        /// <summary>
        /// Reloads the three suggestion lists each time the page appears, so a return from the
        /// Network page fetches them again.
        /// </summary>
        protected async override void OnAppearing()
        {

            // Called with null arguments only to make the manual waybill section match the switch
            // state; the handler reads the switch itself and ignores its arguments.
            Switchawbno_Toggled(null, null);
            // With no connection the loads are skipped and only an alert is shown, leaving the
            // suggestion lists empty.
            Connetion = IsBlogReachableAndRunning();
            
            if (Connetion)
            {
                try
                {
                    // These three values are the user, origin and service address used in every
                    // later request on this page.
                    user = Xamarin.Forms.Application.Current.Properties["lbluser"] as string;
                    Origin = Xamarin.Forms.Application.Current.Properties["Origin"] as string;
                    url = Xamarin.Forms.Application.Current.Properties["CompanyURL"] as string;
                    // The busy popup stays open across all three downloads and is closed at the
                    // end only when each of them succeeds.
                    await Navigation.PushPopupAsync(new Indicator(ind));
                    string Pcontent = await client.GetStringAsync(url + UrlProduct);
                    posts = JsonConvert.DeserializeObject<List<Model.BindingData>>(Pcontent);
                    mode = new ObservableCollection<Model.BindingData>(posts);
                    // Suggestions are bound as plain display strings, not rows, so later code
                    // recovers codes by splitting the selected text on '-'.
                    etrMode.ItemsSource = (from a in mode select a.Getproduct).ToList();

                    // Consignors are filtered on the server by the credit flag and this origin;
                    // the full request is url + "consignor?mobile=" + user +
                    // "&T_flag=Credit&Location=" + Origin.
                    string custom = "&T_flag=Credit&Location=" + Origin;
                   
                    string Ccontent = await client.GetStringAsync(url + UrlConsignor + user+ custom);
                    posts = JsonConvert.DeserializeObject<List<Model.BindingData>>(Ccontent);
                    _posts = new ObservableCollection<Model.BindingData>(posts);
                    etrConsignor.ItemsSource = (from a in _posts select a.Consigner).ToList();
                    string content = await client.GetStringAsync(url + UrlDest);
                    posts = JsonConvert.DeserializeObject<List<Model.BindingData>>(content);
                    dest = new ObservableCollection<Model.BindingData>(posts);
                    etrDest.ItemsSource = (from a in dest select a.Getdestination).ToList();

                    // Closing the popup before the keyboards are set means an HTTP failure never
                    // reaches that setup.
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                    // Shipper and consignee names are typed in capitals; the keyboard flag only
                    // shapes input and does not change text that is pasted in.
                    etrShipper.Keyboard = Keyboard.Create(KeyboardFlags.CapitalizeCharacter);
                    etrConsignee.Keyboard = Keyboard.Create(KeyboardFlags.CapitalizeCharacter);
                }
                catch (HttpRequestException huh)
                {
                    // Any failure while closing the busy popup is ignored, so the Network page
                    // still opens.
                    try
                    {
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                    }
                    catch (Exception ex)
                    {

                    }
                    await Navigation.PushAsync(new Network(huh.Message));
                }
            }
            else
            {
                // The page stays as it is after this alert; the lists load again on the next
                // OnAppearing.
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
            // The base call runs only after every await above has finished.
            base.OnAppearing();
        }
        /// <summary>
        /// Reports only whether the device has a network connection; it does not contact the
        /// service.
        /// </summary>
        public bool IsBlogReachableAndRunning()
        {
            var connectivity = CrossConnectivity.Current;
            if (!connectivity.IsConnected)
                return false;
            return true;
        }
        /// <summary>
        /// Adds invoice photos from the camera or the gallery. Each accepted image goes into count
        /// as base64 for upload and into lstInvFile as a thumbnail with a running ID.
        /// </summary>
        private async void InvoiceImage_Tapped(object sender, EventArgs e)
        {
            


            try
            {
                // The sheet returns the button text; Cancel or a dismissed sheet falls to the
                // final else and leaves without changes.
                string action = await DisplayActionSheet("Add Invoice", "Cancel", null, "Take Photo", "Choose Existing");
                if (action == "Take Photo")
                {

                    // The plugin must be initialised before its support flags are read; the check
                    // below stops only when the device can neither take nor pick photos.
                    await CrossMedia.Current.Initialize();

                    if (!CrossMedia.Current.IsTakePhotoSupported && !CrossMedia.Current.IsPickPhotoSupported)
                    {
                        await DisplayAlert("Message", "Photo Capture And Pick Not Support", "ok");
                        return;
                    }


                    // Camera and storage access are requested only when not already granted.
                    var camera = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
                    var storage = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);
                    if (camera != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                    {
                        await CrossPermissions.Current.RequestPermissionsAsync(Permission.Camera);
                    }

                    if (storage != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                    {
                        await CrossPermissions.Current.RequestPermissionsAsync(Permission.Storage);
                    }



                    // Repeats capture until the user answers "No" or cancels the camera; a
                    // cancelled shot returns null and breaks out at once.
                    Boolean addmore = true;
                    do
                    {
                        await CrossMedia.Current.Initialize();
                        {
                            // This local shadows the field file, so the field is not set by the
                            // photo loop.
                            var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                            {
                                PhotoSize = PhotoSize.Small
                            });
                            if (file != null)
                            {
                                // The whole image is read into memory in one call and the stream
                                // is closed before encoding.
                                FileStream fs = (FileStream)file.GetStream();
                                Byte[] b = new Byte[fs.Length];
                                fs.Read(b, 0, (int)fs.Length);
                                fs.Close();
                                // Base64 text is what the invoice upload sends, in the order the
                                // photos were taken.
                                string Img = Convert.ToBase64String(b);
                                count.Add(Img);

                                Invoice inv = new Invoice();

                                inv.ImageID = imgID.ToString();
                                // The thumbnail reopens the media file each time it is loaded, so
                                // it depends on the captured file staying on disk.
                                inv.invoiceImg = ImageSource.FromStream(() => file.GetStream());
                                lstInvFile.Add(inv);
                                imgID += 1;
                            }
                            else
                                break;


                            // Only "No" ends the loop; "Yes", Cancel or a dismissed sheet all take
                            // another photo.
                            string more = await DisplayActionSheet("Do you want to add more ?", "Cancel", null, "Yes", "No");
                            if (more == "No")
                            {
                                addmore = false;
                            }


                        }
                    }
                    while (addmore);
                    // Setting an empty list first forces the list view to rebind, because
                    // lstInvFile is the same plain List every time and raises no change events.
                    lstInvoice.ItemsSource = new List<Invoice>();
                    lstInvoice.ItemsSource = lstInvFile;
                }
                else if (action == "Choose Existing")
                {
                    // Unlike the camera branch, this one requests no permissions before opening
                    // the gallery.
                    if (!CrossMedia.Current.IsTakePhotoSupported && !CrossMedia.Current.IsPickPhotoSupported)
                    {
                        await DisplayAlert("Message", "Photo Capture And Pick Not Support", "ok");
                        return;
                    }
                    Boolean addmore = true;
                    do
                    {
                        await CrossMedia.Current.Initialize();

                        {
                            // Picking from the gallery uses the same small photo size, so uploads
                            // and thumbnails match the camera path.
                            var file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
                            {
                                PhotoSize = PhotoSize.Small
                            });


                            if (file != null)
                            {
                                FileStream fs = (FileStream)file.GetStream();
                                Byte[] b = new Byte[fs.Length];
                                fs.Read(b, 0, (int)fs.Length);
                                fs.Close();
                                string Img = Convert.ToBase64String(b);
                                count.Add(Img);
                                Invoice inv = new Invoice();
                                inv.ImageID = imgID.ToString();
                                inv.invoiceImg = ImageSource.FromStream(() => file.GetStream());
                                lstInvFile.Add(inv);
                                imgID += 1;

                            }
                            else
                                break;
                            string more = await DisplayActionSheet("Do you want to add more ?", "Cancel", null, "Yes", "No");
                            if (more == "No")
                            {
                                addmore = false;
                            }


                        }
                    } while (addmore);
                    // Same rebind step as in the camera branch, so newly picked images appear in
                    // the list.
                    lstInvoice.ItemsSource = new List<Invoice>();
                    lstInvoice.ItemsSource = lstInvFile;
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Message", ex.Message, "ok");
            }
        }

        /// <summary>
        /// Validates the form, asks the service for the status and manifest of the chosen mode at
        /// this origin, books the shipment through a GET query and uploads the collected images. It
        /// then offers to print and clears the form. The switch chooses between a typed waybill
        /// number and a number assigned by the server.
        /// </summary>
        private async void BtnBooking_Clicked(object sender, EventArgs e)
        {
            
            try
            {
                // The connection is checked again here because it may have dropped since the page
                // appeared.
                Connetion = IsBlogReachableAndRunning();
                if (Connetion)
                {
                    string actWt = etrActualwt.Text.Length < 0 ? "0" : etrActualwt.Text;
                    string VoluWt = etrVolWt.Text.Length < 0 ? "0" : etrVolWt.Text;
                    // Switch on: the user supplies the waybill number, so AWBNO must be true as
                    // well as the other flags.
                    if (switchawbno.IsToggled)
                    {
                        // AWBNO is set only by EtrAwbNo_Unfocused, so the user must have left the
                        // waybill entry since the last save attempt.
                        if(!AWBNO)
                        {
                            await DisplayAlert("Error", "Enter Valid Airwaybil Number", "ok");
                            etrAwbNo.Focus(); return;
                        }
                        if (string.IsNullOrEmpty(etrPcs.Text) || !etrPcs.Focus())
                        {
                            await DisplayAlert("Error", "Required at least one", "ok");
                            etrPcs.Focus(); return;
                        }
                        // DEST, MODE and CUST are true only when the entry held a '-', that is,
                        // text that looks like a picked "code-name" suggestion.
                        if (!DEST)
                        {
                            await DisplayAlert("Error", "Enter Valid Destination", "ok");
                            etrDest.Focus(); return;
                        }
                        if(!MODE)
                        {
                            await DisplayAlert("Error", "Enter Valid Mode", "ok");
                            etrMode.Focus(); return;
                        }
                        if(!CUST)
                        {
                            await DisplayAlert("Error", "Enter Valid Customer", "ok");
                            etrConsignor.Focus(); return;
                        }




                        try
                        {
                            // The origin name is read from application properties at each save
                            // rather than kept in a field.
                            string OriginName = Xamarin.Forms.Application.Current.Properties["OrignName"] as string;


                            // The busy popup opened here is closed on each later exit path,
                            // whether error, network failure or success.
                            await Navigation.PushPopupAsync(new Indicator(ind));
                            // Only the product code goes to the status lookup; for a mode text
                            // "P1-FAST" the request ends in "P1&Location=" plus Origin.
                            string attache = etrMode.Text.Split('-')[0] + "&Location=" + this.Origin;
                            string Mode = "";
                            try
                            {
                                // A failure here stops the save before any booking request is
                                // sent.
                                Mode = await client.GetStringAsync(url + urlGetStatus + attache);
                            }
                            catch (HttpRequestException huh)
                            {


                             
                                try
                                {
                                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                                }
                                catch (Exception ex)
                                {

                                }
                                await Navigation.PushAsync(new Network(huh.Message));
                                return;
                            }

                            // Status and DestManifest are passed on unchanged as the last two
                            // booking parameters.
                            postAwb = JsonConvert.DeserializeObject<Model.PostAwb>(Mode);
                            string status = postAwb.Status;
                            string Manifest = postAwb.DestManifest;
                            // The typed shipper and consignee are escaped, so a '&', '#' or space
                            // cannot split or cut the parameters. Customer, destination and mode
                            // send only their code part.
                            string strUri = etrAwbNo.Text +
                            "&Origin=" + this.Origin +

                            "&OriginName=" + OriginName +
                            "&Destination=" + etrDest.Text.Split('-')[0] +

                            "&BookDate=" + Convert.ToDateTime(dpBookDate.Date).ToString("yyyy-MM-dd") +
                            "&Consignor=" + etrConsignor.Text.Split('-')[0] +
                            "&Shipper=" + Uri.EscapeDataString(etrShipper.Text ?? "") +
                            "&Consignee=" + Uri.EscapeDataString(etrConsignee.Text ?? "") +
                            "&Phone=" + etrPhone.Text +
                            "&Mode=" + etrMode.Text.Split('-')[0] +
                            "&Pincode=" + etrPinCode.Text +
                            "&Qty=" + etrPcs.Text +
                            "&ActualWt=" + actWt +
                            "&VolWt=" + VoluWt +
                            "&Location=" + Loc.ToString() +
                            "&UserName=" + user +
                            "&DestManifest=" + Manifest.ToString() +
                            "&Status=" + status.ToString();
                            // Stays empty unless the booking request returns; a network failure
                            // leaves the method before it is parsed.
                            string content1 = "";
                            try
                            {
                                // The whole booking travels in the query string of a GET, built
                                // from the typed waybill number plus the parameters above.
                                content1 = await client.GetStringAsync(url + urlBooking + strUri);
                            }
                            catch (HttpRequestException huh)
                            {


                                 
                                try
                                {
                                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                                }
                                catch (Exception ex)
                                {

                                }
                                await Navigation.PushAsync(new Network(huh.Message));
                                return;
                            }

                            // The reply's HasError flag decides between showing the server message
                            // and going on to the uploads.
                            info = JsonConvert.DeserializeObject<Model.BookingInfo>(content1);

                            string message = info.Message;
                            string AwbNo = info.AwbNo;
                            bool Error = info.HasError;
                            // On a server-side rejection the popup closes and the message is
                            // shown; the fields and images are kept so the user can correct and
                            // try again.
                            if (Error == true)
                            {
                                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                                await DisplayAlert("Error ", message.ToString(), "ok");
                            }
                            else
                            {

                               

                                // The invoice upload is sent after every successful booking, even
                                // when count is empty, and is keyed by the waybill number the user
                                // typed.
                                Invoice inv = new Invoice();

                                inv.AwbNo = etrAwbNo.Text;
                                inv.InvoiceImage = count.ToArray();
                                string json = JsonConvert.SerializeObject(inv);
                                // Only an HttpRequestException stops the flow here; the response
                                // is not read, so the KYC upload follows whatever status the
                                // server returns.
                                var httpClient = new HttpClient();
                                var contests = "Application/json";
                                try
                                {
                                    await httpClient.PostAsync(url + urlInvoiceImage, new StringContent(json.ToString(), System.Text.Encoding.UTF8, contests));
                                }
                                catch (HttpRequestException huh)
                                {


                                 
                                    try
                                    {
                                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                                    }
                                    catch (Exception ex)
                                    {

                                    }
                                    await Navigation.PushAsync(new Network(huh.Message));
                                    return;
                                }
                                // In this branch the KYC upload is sent even when no KYC photo was
                                // collected.
                                KYC kYC = new KYC();
                                kYC.AwbNo = etrAwbNo.Text;
                                kYC.KYCImage = countKYC.ToArray();
                                string jsonKYC = JsonConvert.SerializeObject(kYC);
                                var httpClient1 = new HttpClient();
                                var contests1 = "Application/json";
                                try
                                {
                                    await httpClient1.PostAsync(url + urlKYCImage, new StringContent(jsonKYC.ToString(), System.Text.Encoding.UTF8, contests1));
                                }
                                catch (HttpRequestException huh)
                                {


                                 
                                    try
                                    {
                                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                                    }
                                    catch (Exception ex)
                                    {

                                    }
                                    await Navigation.PushAsync(new Network(huh.Message));
                                    return;
                                }

                                    // The busy popup closes only after both uploads have returned.
                                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                                await DisplayAlert("Booking ", message, "ok");

                                // "Yes" opens the printout; any other answer, including Cancel,
                                // only clears the form.
                                string action = await DisplayActionSheet("Do you want print?", "Cancel", null, "Yes", "No");

                                if(action=="Yes")
                                {
                                    // The print endpoint ends in "?", so the query becomes url +
                                    // "Print?&AwbNo=" + number + "&Location=" + Origin +
                                    // "&LogoUrl=" + url + "GetLogo".
                                    string getdata = "&AwbNo=" + etrAwbNo.Text +
                                    "&Location=" + this.Origin +
                                    "&LogoUrl="+ url + "GetLogo";
                                    // The PDF is not downloaded by the app; an external viewer is
                                    // asked to open the service address.
                                    var uri1 = Android.Net.Uri.Parse(url + print + getdata);
                                    var intent = new Intent(Intent.ActionView);
                                    intent.SetDataAndType(uri1, "application/pdf");
                                    // NewTask is required because the activity is started from the
                                    // application context rather than from an Activity.
                                    intent.SetFlags(ActivityFlags.ClearWhenTaskReset | ActivityFlags.NewTask);

                                    // If no installed app can handle the intent, StartActivity
                                    // throws; the error is shown and the form is still cleared
                                    // below.
                                    try
                                    {

                                        Android.App.Application.Context.StartActivity(intent);
                                    }
                                    catch (Exception ex)
                                    {
                                        await DisplayAlert("Error", ex.Message, "Close");
                                    }
                                    // This branch also clears the waybill number, since the user
                                    // types a new one for each manual booking.
                                    etrShipper.Text = "";
                                    etrAwbNo.Text = "";
                                    etrActualwt.Text = "";


                                    etrConsignee.Text = "";
                                    etrPcs.Text = "";
                                    etrPinCode.Text = "";
                                    etrVolWt.Text = "";
                                    etrDest.Text = "";
                                    etrConsignor.Text = "";
                                    etrMode.Text = "";
                                    etrPhone.Text = "";


                                    file = null; file1 = null;

                                    // Replacing the base64 lists means these images are not posted
                                    // again with the next booking.
                                    lstInvoice.ItemsSource = new List<Invoice>();
                                    count = new List<string>();
                                    
                                    lstKYCList.ItemsSource = new List<KYC>();
                                    countKYC = new List<string>();
                                }
                                else
                                {
                                    // Same clearing as after printing, so the form is reset
                                    // whatever the print answer.
                                    etrShipper.Text = "";
                                    etrAwbNo.Text = "";
                                    etrActualwt.Text = "";


                                    etrConsignee.Text = "";
                                    etrPcs.Text = "";
                                    etrPinCode.Text = "";
                                    etrVolWt.Text = "";
                                    etrDest.Text = "";
                                    etrConsignor.Text = "";
                                    etrMode.Text = "";
                                    etrPhone.Text = "";


                                    

                                    file = null; file1 = null;

                                    lstInvoice.ItemsSource = new List<Invoice>();
                                    count = new List<string>();
                                    
                                    lstKYCList.ItemsSource = new List<KYC>();
                                    countKYC = new List<string>();
                                }
                            }

                        }
                        catch (Exception ex)
                        {
                            // Covers failures such as unparseable replies or missing fields after
                            // the busy popup was opened; it closes the popup and shows the
                            // exception message.
                            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                            await DisplayAlert("Error", ex.Message, "ok");
                        }
                    }
                    else
                    {
                        //// Auto airwaybil
                        if (string.IsNullOrEmpty(etrPcs.Text) || !etrPcs.Focus())
                        {
                            await DisplayAlert("Error", "Required at least one", "ok");
                            etrPcs.Focus(); return;
                        }
                        // The server assigns the number in this branch, so AWBNO is not required;
                        // the other checks match the manual branch.
                        if (!DEST)
                        {
                            await DisplayAlert("Error", "Enter Valid Destination", "ok");
                            etrDest.Focus(); return;
                        }
                        if (!MODE)
                        {
                            await DisplayAlert("Error", "Enter Valid Mode", "ok");
                            etrMode.Focus(); return;
                        }
                        if (!CUST)
                        {
                            await DisplayAlert("Error", "Enter Valid Customer", "ok");
                            etrConsignor.Focus(); return;
                        }

                        try
                        {
                            // This local shadows the Origin field and takes a fresh value from the
                            // properties at each save.
                            string Origin = Xamarin.Forms.Application.Current.Properties["Origin"] as string;
                            string OriginName = Xamarin.Forms.Application.Current.Properties["OrignName"] as string;
                            await Navigation.PushPopupAsync(new Indicator(ind));
                            string Airwaybill = await client.GetStringAsync(url + urlGetMaxAwbno + Origin);
                            string Mode = "";
                            // Built the same way as in the manual branch: product code plus this
                            // origin.
                            string attache = etrMode.Text.Split('-')[0] +
                            "&Location=" + Origin;
                            try
                            {
                                Mode = await client.GetStringAsync(url + urlGetStatus + attache);
                            }
                            catch (HttpRequestException huh)
                            {


                
                                try
                                {
                                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                                }
                                catch (Exception ex)
                                {

                                }
                                await Navigation.PushAsync(new Network(huh.Message));
                                return;
                            }
                            postAwb = JsonConvert.DeserializeObject<Model.PostAwb>(Mode);
                            string status = postAwb.Status;
                            string Manifest = postAwb.DestManifest;
                            // Same parameter set as the manual branch, now using the freshly read
                            // origin.
                            string strUri = etrAwbNo.Text +
                            "&Origin=" + Origin +
                            "&OriginName=" + OriginName +
                            "&Destination=" + etrDest.Text.Split('-')[0] +
                            "&BookDate=" + Convert.ToDateTime(dpBookDate.Date).ToString("yyyy-MM-dd") +
                            "&Consignor=" + etrConsignor.Text.Split('-')[0] +
                            "&Shipper=" + Uri.EscapeDataString(etrShipper.Text ?? "") +
                            "&Consignee=" + Uri.EscapeDataString(etrConsignee.Text ?? "") +
                            "&Phone=" + etrPhone.Text +
                            "&Mode=" + etrMode.Text.Split('-')[0] +
                            "&Pincode=" + etrPinCode.Text +
                            "&Qty=" + etrPcs.Text +
                            "&ActualWt=" + actWt+
                            "&VolWt=" + VoluWt +
                            "&Location=" + Loc.ToString() +
                            "&UserName=" + user +
                            "&DestManifest=" + Manifest.ToString() +
                            "&Status=" + status.ToString();

                            string content1 = "";
                            try
                            {
                                content1 = await client.GetStringAsync(url + urlBooking + strUri);
                            }
                            catch (HttpRequestException huh)
                            {


                     
                                try
                                {
                                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                                }
                                catch (Exception ex)
                                {

                                }
                                await Navigation.PushAsync(new Network(huh.Message));
                                return;
                            }

                            // The reply's AwbNo is the number the server assigned, used below for
                            // the uploads, the message and the printout.
                            info = JsonConvert.DeserializeObject<Model.BookingInfo>(content1);

                            string message = info.Message;
                            string AwbNo = info.AwbNo;
                            bool Error = info.HasError;
                            if (Error == true)
                            {
                                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                                await DisplayAlert("Error ", message.ToString(), "ok");
                            }
                            else
                            {

                                Invoice inv = new Invoice();

                                // Images are keyed by the AwbNo the server returned; the hidden
                                // waybill field may still hold an earlier number in this branch.
                                inv.AwbNo = AwbNo;
                                inv.InvoiceImage = count.ToArray();
                                string json = JsonConvert.SerializeObject(inv);
                                var httpClient = new HttpClient();
                                var contests = "Application/json";
                                try
                                {
                                    await httpClient.PostAsync(url + urlInvoiceImage, new StringContent(json.ToString(), System.Text.Encoding.UTF8, contests));
                                }
                                catch (HttpRequestException huh)
                                {


                                    
                                    try
                                    {
                                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                                    }
                                    catch (Exception ex)
                                    {

                                    }
                                    await Navigation.PushAsync(new Network(huh.Message));
                                    return;
                                }
                                // Unlike the manual branch, the KYC upload is skipped when no KYC
                                // photo was collected.
                                if (countKYC.Count > 0)
                                {
                                    KYC kYC = new KYC();
                                    kYC.AwbNo = AwbNo;
                                    kYC.KYCImage = countKYC.ToArray();
                                    string jsonKYC = JsonConvert.SerializeObject(kYC);
                                    var httpClient1 = new HttpClient();
                                    var contests1 = "Application/json";
                                    try
                                    {
                                        await httpClient1.PostAsync(url + urlKYCImage, new StringContent(jsonKYC.ToString(), System.Text.Encoding.UTF8, contests1));
                                    }
                                    catch (HttpRequestException huh)
                                    {


                                    
                                        try
                                        {
                                            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                                        }
                                        catch (Exception ex)
                                        {

                                        }
                                        await Navigation.PushAsync(new Network(huh.Message));
                                        return;
                                    }
                                }
                                
                                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                                // The confirmation adds the server-assigned number, e.g.
                                // "<message> For Airwaybill Number Of " followed by that number.
                                await DisplayAlert("Booking ", message.ToString() + " For Airwaybill Number Of " + AwbNo.ToString(), "ok");
                                string action = await DisplayActionSheet("Do you want print?", "Cancel", null, "Yes", "No");

                                if (action == "Yes")
                                {
                                    // The printout is requested for the server-assigned number,
                                    // not for the text in the hidden waybill entry.
                                    string getdata = "&AwbNo=" + AwbNo.ToString() +
                                    "&Location=" + Origin +
                                    "&LogoUrl=" + url + "GetLogo";
                                    var uri1 = Android.Net.Uri.Parse(url + print + getdata);
                                    var intent = new Intent(Intent.ActionView);
                                    intent.SetDataAndType(uri1, "application/pdf");
                                    intent.SetFlags(ActivityFlags.ClearWhenTaskReset | ActivityFlags.NewTask);

                                    try
                                    {

                                        Android.App.Application.Context.StartActivity(intent);
                                    }
                                    catch (Exception ex)
                                    {
                                        await DisplayAlert("Error", ex.Message, "Close");
                                    }

                                    // The waybill entry is not cleared in this branch, unlike the
                                    // manual branch.
                                    etrShipper.Text = "";
                                    etrActualwt.Text = "";


                                    etrConsignee.Text = "";
                                    etrPcs.Text = "";
                                    etrPinCode.Text = "";
                                    etrVolWt.Text = "";
                                    etrDest.Text = "";
                                    etrConsignor.Text = "";
                                    etrMode.Text = "";
                                    etrPhone.Text = "";


                                 

                                    file = null; file1 = null;

                                    lstInvoice.ItemsSource = new List<Invoice>();
                                    count = new List<string>();
                                    
                                    lstKYCList.ItemsSource = new List<KYC>();
                                    countKYC = new List<string>();
                                }
                                else
                                {
                                    etrShipper.Text = "";
                                    etrActualwt.Text = "";


                                    etrConsignee.Text = "";
                                    etrPcs.Text = "";
                                    etrPinCode.Text = "";
                                    etrVolWt.Text = "";
                                    etrDest.Text = "";
                                    etrConsignor.Text = "";
                                    etrMode.Text = "";
                                    etrPhone.Text = "";


                               

                                    file = null; file1 = null;

                                    lstInvoice.ItemsSource = new List<Invoice>();
                                    count = new List<string>();
                                   
                                    lstKYCList.ItemsSource = new List<KYC>();
                                    countKYC = new List<string>();
                                }
                            }

                        }
                        catch (Exception ex)
                        {
                            // Same handling as the manual branch: the popup is closed and the
                            // exception message shown.
                            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                            await DisplayAlert("Error", ex.Message, "ok");
                        }
                    }
                }
                else
                {
                    // No flags are changed on this path apart from the reset that follows.
                    await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
                }
                // All validity flags are reset after every attempt that reaches this line. A
                // return inside validation or after a network failure skips this reset.
                // After a save, the user must re-leave each field to set its flag again, even if
                // the text is unchanged.
                AWBNO = CUST = PHONE = MODE = DEST = PIN = false;
            }
            catch (Exception ex)
            {
                // Reached when an exception escapes the inner handlers, for example a failing
                // PopAsync inside an inner catch; the flag reset above is then skipped.
                await DisplayAlert("Error", ex.Message, "ok");
            }
            
        }
        
        /// <summary>
        /// Mirrors InvoiceImage_Tapped for KYC documents, filling countKYC with base64 strings and
        /// lstFile with thumbnails numbered by imgKYCID.
        /// </summary>
        private async void KycImage_Tapped(object sender, EventArgs e)
        {
            


            try
            {
                string action = await DisplayActionSheet("Add KYC", "Cancel", null, "Take Photo", "Choose Existing");
                if (action == "Take Photo")
                {
                   
                    // In this camera branch the support flags are read before the first Initialize
                    // call, which happens only inside the loop below.
                    if (!CrossMedia.Current.IsTakePhotoSupported && !CrossMedia.Current.IsPickPhotoSupported)
                    {
                        await DisplayAlert("Message", "Photo Capture And Pick Not Support", "ok");
                        return;
                    }


                    // Camera and storage access are requested only when not already granted.
                    var camera = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
                    var storage = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);
                    if (camera != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                    {
                        await CrossPermissions.Current.RequestPermissionsAsync(Permission.Camera);
                    }

                    if (storage != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                    {
                        await CrossPermissions.Current.RequestPermissionsAsync(Permission.Storage);
                    }




                    // Loops until the user answers "No" or cancels the camera; a null result
                    // breaks out at once.
                    bool addmore = true;
                    do
                    {
                        await CrossMedia.Current.Initialize();
                        {
                            // This local shadows the field file1, so the field is not set by the
                            // photo loop.
                            var file1 = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                            {
                                PhotoSize = PhotoSize.Small
                            });
                            if (file1 != null)
                            {
                                FileStream fs = (FileStream)file1.GetStream();
                                Byte[] b = new Byte[fs.Length];
                                fs.Read(b, 0, (int)fs.Length);
                                fs.Close();
                                string Img = Convert.ToBase64String(b);
                                // KYC images are queued in the order they were taken and sent
                                // together after the booking.
                                countKYC.Add(Img);

                                KYC kyc = new KYC();

                                kyc.ImageID = imgKYCID.ToString();
                                // The thumbnail reopens the captured file whenever it is loaded.
                                kyc.imagesrc = ImageSource.FromStream(() => file1.GetStream());
                                lstFile.Add(kyc);
                                imgKYCID += 1;
                            }
                            else
                                break;


                            string more = await DisplayActionSheet("Do you want to add more ?", "Cancel", null, "Yes", "No");
                            if (more == "No")
                            {
                                addmore = false;
                            }


                        }
                    }
                    while (addmore);
                    // Empty list first so the list view rebinds to the same lstFile instance.
                    lstKYCList.ItemsSource = new List<KYC>();
                    lstKYCList.ItemsSource = lstFile;
                    
                }
                else if (action == "Choose Existing")
                {
                    // As in the invoice handler, the gallery branch requests no permissions.
                    if (!CrossMedia.Current.IsTakePhotoSupported && !CrossMedia.Current.IsPickPhotoSupported)
                    {
                        await DisplayAlert("Message", "Photo Capture And Pick Not Support", "ok");
                        return;
                    }
                    bool addmore = true;
                    do
                    {
                        await CrossMedia.Current.Initialize();

                        {
                            var file1 = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
                            {
                                PhotoSize = PhotoSize.Small
                            });


                            if (file1 != null)
                            {
                                FileStream fs = (FileStream)file1.GetStream();
                                Byte[] b = new Byte[fs.Length];
                                fs.Read(b, 0, (int)fs.Length);
                                fs.Close();
                                string Img = Convert.ToBase64String(b);
                                countKYC.Add(Img);
                                KYC kyc = new KYC();
                                kyc.ImageID = imgKYCID.ToString();
                                kyc.imagesrc = ImageSource.FromStream(() => file1.GetStream());
                                lstFile.Add(kyc);
                                imgKYCID += 1;

                            }
                            else
                                break;
                            string more = await DisplayActionSheet("Do you want to add more ?", "Cancel", null, "Yes", "No");
                            if (more == "No")
                            {
                                addmore = false;
                            }


                        }
                    } while (addmore);
                    lstKYCList.ItemsSource = new List<KYC>();
                    lstKYCList.ItemsSource = lstFile;
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Message", ex.Message, "ok");
            }
        }
    
        /// <summary>
        /// Shows the manual waybill section only while the switch is on; BtnBooking_Clicked reads
        /// the same switch to choose its branch.
        /// </summary>
        private void Switchawbno_Toggled(object sender, ToggledEventArgs e)
        {
            if (switchawbno.IsToggled)
            {
               
                stlAwbno.IsVisible = true;
            }
            else
            {
                
                stlAwbno.IsVisible = false;
            }
        }

        /// <summary>
        /// Clears the text fields and the collected images with their thumbnails, so no photo is
        /// posted with the next booking. Validity flags are kept.
        /// </summary>
        private void BtnBookingReset_Clicked(object sender, EventArgs e)
        {
            
                etrShipper.Text = "";
                etrAwbNo.Text = "";
                etrActualwt.Text = "";


                etrConsignee.Text = "";
                etrPcs.Text = "";
                etrPinCode.Text = "";
                etrVolWt.Text = "";
                etrDest.Text = "";
                etrConsignor.Text = "";
                etrMode.Text = "";
                etrPhone.Text = "";


            

                file = null; file1 = null;
                lstInvoice.ItemsSource = new List<Invoice>();
                count = new List<string>();
                lstInvFile = new List<Invoice>();
                lstKYCList.ItemsSource = new List<KYC>();
                countKYC = new List<string>();
                lstFile = new List<KYC>();
        }

       /// <summary>
       /// After a consignor is picked, looks up that consignor's location by its code and stores it
       /// in Loc for the next booking.
       /// </summary>
       async void EtrConsignor_ItemSelected(object sender, Xfx.XfxSelectedItemChangedEventArgs e)
        {
            // Text of one character or less skips the lookup, and Loc keeps its previous value.
            if (etrConsignor.Text.Length > 1)
            {
                string loca = "";
                await Navigation.PushPopupAsync(new Indicator(ind));
                try
                {
                    // Only the code before the first '-' is sent, e.g. "C01" from "C01-NORTH".
                    loca = await client.GetStringAsync(url + urlLocation + etrConsignor.Text.Split('-')[0]);
                }
                catch (HttpRequestException huh)
                {
                    try
                    {
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                    }
                    catch (Exception ex)
                    {

                    }
                    await Navigation.PushAsync(new Network(huh.Message));
                    return;
                }
                // The location code and name are kept as strings; a reply without them throws
                // here, and this handler has no catch for that.
                loc = JsonConvert.DeserializeObject<Model.LocationMast>(loca);
                Loc = loc.Location_Code.ToString();
                Location_Name = loc.Location_Name.ToString();
            }
            // The popup is closed here on both paths, whether or not a lookup ran.
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
        }
        
        /// <summary>
        /// Marks the consignor valid only when its text holds a '-', which picked suggestions
        /// carry.
        /// </summary>
        void EtrConsignor_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                // Null text throws here; the empty catch then leaves CUST and the error text as
                // they were.
                bool SearchData = etrConsignor.Text.Contains('-');

                if (!SearchData)
                {
                    etrConsignor.ErrorText = "This is not permissible consignor ";
                    CUST = false;
                }
                else
                {
                    etrConsignor.ErrorText = "";
                    CUST = true;
                }
            }
            catch (Exception ex)
            {

            }
        }
        
        /// <summary>
        /// Narrows the consignor suggestions to rows whose name part, after the first '-', starts
        /// with the typed text, ignoring case.
        /// </summary>
        private void EtrConsignor_TextChanged(object sender,TextChangedEventArgs e)
        {
            try
            {
                // For typed "nor", a row "C01-NORTH" matches because "north" starts with "nor". A
                // row with no '-' or null text throws, and the catch keeps the old suggestions.
                etrConsignor.ItemsSource = (from a in _posts where (a.Consigner.Split('-')[1]).ToLower().StartsWith(this.etrConsignor.Text.ToLower()) select a.Consigner).ToList();
            }
            catch(Exception ex)
            {

            }
        }
        
        /// <summary>
        /// Same prefix filter as the consignor list, applied to the product rows.
        /// </summary>
        private void EtrMode_TextChanged(object sender,TextChangedEventArgs e)
        {
            try
            {
                etrMode.ItemsSource = (from a in mode where (a.Getproduct.Split('-')[1]).ToLower().StartsWith(this.etrMode.Text.ToLower()) select a.Getproduct).ToList();
            }
            catch(Exception ex)
            {

            }
        }
       
        private void EtrDest_TextChanged(object sender,TextChangedEventArgs e)
        {
            try
            {
                // The destination filter also sorts matches by the full "code-name" string before
                // binding.
                etrDest.ItemsSource = (from a in dest where (a.Getdestination.Split('-')[1]).ToLower().StartsWith(this.etrDest.Text.ToLower()) orderby a.Getdestination ascending select a.Getdestination).ToList();
            }
            catch(Exception ex)
            {

            }
        }


       /// <summary>
       /// Clears the collected invoice images after confirmation; imgID is not reset, so later
       /// thumbnails keep counting.
       /// </summary>
       async void TapGestureRecognizer_Image(object sender, EventArgs e)
        {
            string action = await DisplayActionSheet("Do you want to reset document ?", "Cancel", null, "Yes", "No");
            if (action=="Yes")
            {
                // The base64 list and the thumbnail list are both replaced, so the dropped images
                // are neither shown nor uploaded.
                count = new List<string>();
                lstInvFile = new List<Invoice>();
                lstInvoice.ItemsSource = new List<Invoice>();
            }
        }

       /// <summary>
       /// The KYC counterpart of the invoice reset; imgKYCID keeps counting.
       /// </summary>
       async void KycImageClick_Tapped(object sender, EventArgs e)
        {
            string action = await DisplayActionSheet("Do you want to reset document ?", "Cancel", null, "Yes", "No");
            if (action == "Yes")
            {
                countKYC = new List<string>();
                lstFile = new List<KYC>();
                lstKYCList.ItemsSource = new List<KYC>();
            }
        }

        /// <summary>
        /// MODE becomes true only when the mode text contains '-', as a picked product suggestion
        /// does.
        /// </summary>
        void EtrMode_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                bool SearchData = etrMode.Text.Contains('-');

                if (!SearchData)
                {
                    etrMode.ErrorText = "This is not valid mode ";
                    MODE = false;
                }
                else
                {
                    etrMode.ErrorText = "";
                    MODE = true;
                }
            }
            catch (Exception ex)
            {

            }
        }

       
       void EtrDest_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                // Same '-' rule for destinations; null text throws, and the catch leaves DEST
                // unchanged.
                bool SearchData = etrDest.Text.Contains('-');

                if (!SearchData)
                {
                    etrDest.ErrorText = "This is not valid destination ";
                    DEST = false;
                }
                else
                {
                    etrDest.ErrorText = "";
                    DEST = true;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// PIN becomes true once the pin code has at least six characters; the length limit below
        /// keeps it at most six.
        /// </summary>
        void EtrPinCode_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                Entry entry = (Entry)sender;
                string val = entry.Text;
                // With the six-character cap, a passing value has exactly six characters.
                if (val.Length < 6)
                {
                    etrPinCode.ErrorText = "Required valid pin code";
                    PIN = false;
                }
                else
                {
                    etrPinCode.ErrorText = "";
                    PIN = true;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Keeps the pin code at six characters by dropping the last character while the text is
        /// longer.
        /// </summary>
        void EtrPinCode_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                Entry ent = (Entry)sender;
                String str = ent.Text;
                if (str.Length > 6)
                {
                    // Setting Text raises TextChanged again, so a pasted "12345678" is cut to
                    // "1234567" and then to "123456".
                    etrPinCode.Text = str.Remove(str.Length - 1);
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Same trimming rule with a ten-character limit; this handler has no try/catch, so null
        /// text throws here.
        /// </summary>
        void EtrPhone_TextChanged(object sender, TextChangedEventArgs e)
        {
            Entry ent = (Entry)sender;
            String str = ent.Text;
            if (str.Length > 10)
            {
                etrPhone.Text = str.Remove(str.Length - 1);
            }
        }

        /// <summary>
        /// Checks the typed waybill number on leaving the entry, then asks the service whether it
        /// is already used; AWBNO ends true only when both checks pass.
        /// </summary>
        async void EtrAwbNo_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                // The pattern allows only ASCII letters and digits and matches an empty string,
                // e.g. "AB12" passes and "AB-12" fails.
                bool check = Regex.IsMatch(etrAwbNo.Text, @"^[a-zA-Z0-9]*$");

                if (etrAwbNo.Text.Length > 1 && etrAwbNo.Text.IndexOf(' ') >= 0)
                {
                    etrAwbNo.ErrorText = "Space not allowed ";
                    AWBNO = false;
                }
                else
                {
                    etrAwbNo.ErrorText = "";
                    AWBNO = true;
                }

                // Both branches of this check overwrite AWBNO and the error text, so this check
                // gives the final local result; a space also fails the pattern, so that case still
                // ends false.
                if (!check)
                {
                    etrAwbNo.ErrorText = "Special characters not allowed ";
                    AWBNO = false;
                }
                else
                {
                    etrAwbNo.ErrorText = "";
                    AWBNO = true;
                }
                // The raw entry text is appended to the query. If this request throws, the catch
                // keeps AWBNO as the pattern check left it.
                string str = await client.GetStringAsync(url+ "checkDuplicate?AwbNo=" + etrAwbNo.Text);
                // The service returns a JSON string, so the surrounding quotes are stripped. An
                // empty result means the number is free; any other text is shown as the reason it
                // cannot be used, and AWBNO is cleared so SAVE refuses the number.
                string result = str.Replace("\"", string.Empty);
                if (result == "")
                {
                   
                }
                else
                {
                    AWBNO = false;
                    await DisplayAlert("Oops !", result, "ok");
                    etrAwbNo.Focus(); return;
                }


            }
            catch (Exception ex)
            {
                
            }
         


        }
    }
}
