/*
 * Runs a cash booking screen. On each appearance it loads products, the user's location,
 * destinations and consignors (filtered by a Cash flag and the origin) from the company web API
 * into auto-suggest boxes. The user then picks a consignor, destination and mode, enters payment
 * through a popup, attaches invoice and KYC photos, and submits. Choosing a destination fetches
 * origin and destination state codes, and choosing a mode fetches a GST rate; the submit handler
 * uses both to split the GST amount into CGST and SGST or IGST. Submitting requests status and
 * manifest, sends the booking as a GET query, posts the images as base64 JSON, then offers a PDF
 * print. Shared fields such as Loc, GST, LocationState, DestState, click and the image lists carry
 * state between handlers, so the order consignor, destination and mode, payment, submit matters.
 */
using Android.Content;
using dotMorten.Xamarin.Forms;
using Logistics.Model;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using PermissionStatus = Plugin.Permissions.Abstractions.PermissionStatus;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CashBooking : ContentPage
    {
        /// <summary>
        /// Holds the last connectivity result. OnAppearing, the booking button and the payment
        /// button refresh it before they call the API.
        /// </summary>
        bool Connection = false;
        string Awb = "";
        /// <summary>
        /// Payment flag. The payment button sets it to true once mode and destination are filled.
        /// The booking button refuses to submit while it is false. OnAppearing, the reset button
        /// and the clear-down after a booking set it back to false.
        /// </summary>
        bool click = false;
        string user = "";
        /// <summary>
        /// Base address of the company API, read from application properties in OnAppearing. Every
        /// endpoint constant below is appended to it, and query values are concatenated directly
        /// after that.
        /// </summary>
        string url = "";
        private Model.State statecode;
        string Location_Name = "";
        /// <summary>
        /// Relative endpoint paths. Those ending in '=' or '?' expect their first query value to be
        /// appended straight after them.
        /// </summary>
        private const string UrlConsignor = "consignor?mobile=";
        private const string urlLocation = "GetLocation?mobile=";
        internal const string UrlDest = "Destination";
        private const string UrlProduct = "product";
        /// <summary>
        /// Has no '?', so EtrDest_SuggestionChosen starts its own query with one.
        /// </summary>
        private const string UrlState = "GetStateCode";
        private const string urlGetMaxAwbno = "AwbNumber?Location=";
        private const string urlGetStatus = "GetDestManifest?Product_Code=";
        private const string urlBooking = "CashBooking?awbno=";
        private const string urlInvoiceImage = "PostInvoice";
        private const string urlKYCImage = "PostKYC";
        private const string urlGetGST = "GetGST?Modecode=";
        private const string print = "Print?";
        /// <summary>
        /// Consignor suggestions. When typing, the part after the first '-' is matched; when
        /// booking or looking up, the part before it is sent as the code.
        /// </summary>
        private ObservableCollection<BindingData> _posts;
        private ObservableCollection<BindingData> dest;
        private ObservableCollection<BindingData> prod;
        /// <summary>
        /// Text shown by every loading indicator this page pushes.
        /// </summary>
        string ind = "Booking Updating...";
        /// <summary>
        /// Scratch list reused for each suggestion list deserialized in OnAppearing. The observable
        /// copies (prod, dest, _posts) keep each separate result.
        /// </summary>
        List<BindingData> posts;
        /// <summary>
        /// Location of the logged-in user, loaded in OnAppearing from the user name.
        /// </summary>
        LocationMast local;
        /// <summary>
        /// Shared payment object handed to the payment popup. The booking handler reads its date,
        /// mode, amounts, remark and GST amount, and the mode handler writes the GST rate text into
        /// it.
        /// </summary>
        PopupData pData = new PopupData();
        BookingInfo info;
        /// <summary>
        /// GST rate from the last successful mode choice, 0 until then. A zero rate always routes
        /// the booking into the IGST branch, with every percentage at 0.
        /// </summary>
        decimal GST = 0;

        /// <summary>
        /// Location code sent as Location in the booking and as LocationState to the state lookup.
        /// OnAppearing sets it to the user's location, and choosing a consignor replaces it with
        /// that consignor's location.
        /// </summary>
        string Loc = "";
        /// <summary>
        /// User's location name from OnAppearing. Location_Name above holds the consignor's
        /// location name instead.
        /// </summary>
        string LocationName = "";
        LocationMast loc;
        /// <summary>
        /// State codes from the last destination lookup that found both codes. The booking handler
        /// compares them; both start as empty strings until a destination is chosen.
        /// </summary>
        string LocationState = "";
        string DestState = "";
        /// <summary>
        /// Origin read from application properties. It is used in the consignor, status, booking
        /// and print requests; the auto-number booking branch reads its own local copy.
        /// </summary>
        string Origin = "";
        private PostAwb postAwb;

        /// <summary>
        /// One HttpClient shared by all lookups and the booking call. Each image upload creates its
        /// own client instead.
        /// </summary>
        private readonly HttpClient client = new HttpClient();
        /// <summary>
        /// The item templates are set before any list is assigned, so every image added later
        /// renders through them.
        /// </summary>
        public CashBooking()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            lstInvoice.ItemTemplate = CreateInvoiceItemTemplate();
            lstKYCList.ItemTemplate = CreateKYCItemTemplate();
        }
        /// <summary>
        /// Reports only whether the device has a network connection, through the connectivity
        /// plugin. It does not contact the server.
        /// </summary>
        public bool IsBlogReachableAndRunning()
        {
            var con = CrossConnectivity.Current;
            if (!con.IsConnected)
            {
                return false;
            }
            return true;
        }
        BookingPOD autoAwb = new BookingPOD();
        /// <summary>
        /// Runs on every appearance, so coming back from another page reloads all suggestion lists
        /// and resets the payment flag. Typed entries keep their text, but payment must be opened
        /// again before submitting.
        /// </summary>
        protected override async void OnAppearing()
        {
            Connection = IsBlogReachableAndRunning();
            if (Connection)
            {
                click = false;
                // Called with null arguments only to match the AWB row's visibility to the switch.
                // The handler reads IsToggled, not its arguments.
                Switchawbno_Toggled(null, null);
                // These three keys must be set before the page appears. The Properties indexer
                // throws on a missing key, and the 'as' cast gives null for a value that is not a
                // string.
                user = Application.Current.Properties["lbluser"] as string;
                Origin = Application.Current.Properties["Origin"] as string;
                url = Application.Current.Properties["CompanyURL"] as string;
                // One indicator covers all four requests below and is popped once after the last
                // one succeeds.
                await Navigation.PushPopupAsync(new Indicator(ind));
                try
                {
                    var Pcontent = await client.GetStringAsync(url + UrlProduct);
                    // Products become the mode suggestions. prod keeps the full list so that
                    // typing can filter it.
                    posts = JsonConvert.DeserializeObject<List<BindingData>>(Pcontent);
                    prod = new ObservableCollection<BindingData>(posts);
                    etrMode.ItemsSource = prod.Select(a => a.Getproduct).ToList();

                    // The user name is sent as the mobile value. Loc and LocationName come from
                    // the reply and hold until a consignor is chosen.
                    var loca = await client.GetStringAsync(url + urlLocation + user);
                    local = JsonConvert.DeserializeObject<LocationMast>(loca);
                    Loc = local.Location_Code.ToString();
                    LocationName = local.Location_Name.ToString();

                    // Destinations are loaded in full. dest keeps them for filtering, and the box
                    // starts with every Getdestination string.
                    var content = await client.GetStringAsync(url + UrlDest);
                    posts = JsonConvert.DeserializeObject<List<BindingData>>(content);
                    dest = new ObservableCollection<BindingData>(posts);
                    etrDest.ItemsSource = dest.Select(a => a.Getdestination).ToList();

                    // For a user "u1" and Origin "O1", the request is url +
                    // "consignor?mobile=u1&T_flag=Cash&Location=O1".
                    var custom = $"&T_flag=Cash&Location={Origin}";
                    var Ccontent = await client.GetStringAsync(url + UrlConsignor + user + custom);

                    posts = JsonConvert.DeserializeObject<List<BindingData>>(Ccontent);
                    _posts = new ObservableCollection<BindingData>(posts);
                    // The consignor box is filled from the Consigner strings; _posts keeps the
                    // full list for filtering.
                    etrConsignor.ItemsSource = _posts.Select(a => a.Consigner).ToList();
                }
                catch (HttpRequestException ex)
                {
                    // Popping is guarded because the indicator may not be on top. A failure to pop
                    // is shown as an alert before the Network page opens.
                    try
                    {
                        await PopupNavigation.Instance.PopAsync();
                    }
                    catch (Exception ex1)
                    {
                        await DisplayAlert("LoginError", ex1.Message, "OK");
                    }
                    // Returning here skips base.OnAppearing, which otherwise runs only after all
                    // loading finishes or the offline alert closes.
                    await Navigation.PushAsync(new Network(ex.Message));
                    return;
                }
                // This pop closes the indicator on the success path; the HttpRequestException path
                // has already popped it and returned. Any other exception type skips the catch and
                // leaves the indicator popup open.
                await PopupNavigation.Instance.PopAsync();
            }
            else
            {
                // When offline, nothing is loaded, and the suggestion lists keep whatever an
                // earlier appearance loaded.
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
            base.OnAppearing();
        }
        MediaFile file = null;
        /// <summary>
        /// Display list for the invoice strip. It stays in step with count, which holds the same
        /// images as base64 strings for upload.
        /// </summary>
        List<Invoice> lstInvFile = new List<Invoice>();
        List<String> count = new List<string>();
        /// <summary>
        /// Next display id for an invoice image. It only grows, because resets clear the image
        /// lists but never this counter.
        /// </summary>
        int imgID = 1;
        MediaFile file1 = null;
        /// <summary>
        /// KYC counterparts of lstInvFile, count and imgID, filled and reset the same way.
        /// </summary>
        List<KYC> lstFile = new List<KYC>();
        List<String> countKYC = new List<string>();
        int imgKYCID = 1;

        /// <summary>
        /// Submits the booking. The AWB switch picks one of two near-identical branches: when on,
        /// the typed airwaybill number is sent and reused for the uploads and the print; when off,
        /// the number returned by the server is used. Each branch validates the entries, requests
        /// status and manifest for the mode, builds the GST fields, calls the booking endpoint,
        /// uploads the images and offers printing.
        /// </summary>
        private async void BtnCashBooking_Clicked(object sender, EventArgs e)
        {
            Connection = IsBlogReachableAndRunning();
            if (Connection)
            {
                // Only the flag is checked, not whether any payment amount was entered. Opening
                // the payment popup is enough to pass.
                if (click == false)
                {
                    await DisplayAlert("Error", "Please Enter Payment Details", "ok");
                    btnpmt.Focus();
                    return;
                }
                // An empty weight entry is sent as "0"; any other text is passed through
                // unchanged.
                string actWt = etrActualwt.Text.Equals("") ? "0" : etrActualwt.Text;
                string VoluWt = etrVolWt.Text.Equals("") ? "0" : etrVolWt.Text;
                // The remark is escaped later, when the query is built. An empty remark is sent as
                // an empty value.
                string pymntremark = pData.Remark.Equals("") ? "" : pData.Remark.ToString();
                //start payment popup and start booking webapi calling  
                if (switchawbno.IsToggled)
                {
                    etrAwbNo.Focus();
                    // The checks run in order: AWB, destination, mode, consignee, pieces, shipper,
                    // consignor. Each stops at the first empty entry with an alert.
                    if (string.IsNullOrEmpty(etrAwbNo.Text))
                    {
                        await DisplayAlert("Error", "Enter Airwaybill Number", "ok");
                        etrDest.Focus();
                        return;
                    }
                    if (string.IsNullOrEmpty(etrDest.Text))
                    {
                        await DisplayAlert("Error", "Select Destination", "ok");
                        etrDest.Focus();
                        return;
                    }
                    if (string.IsNullOrEmpty(etrMode.Text))
                    {
                        await DisplayAlert("Error", "Select Mode", "ok");
                        etrMode.Focus();
                        return;
                    }
                    if (string.IsNullOrEmpty(etrConsignee.Text))
                    {
                        await DisplayAlert("Error", "Required Consignee", "ok");
                        etrConsignee.Focus();
                        return;
                    }
                    if (string.IsNullOrEmpty(etrPcs.Text))
                    {
                        await DisplayAlert("Error", "Required At Least One Quantity", "ok");
                        etrPcs.Focus();
                        return;
                    }
                    if (string.IsNullOrEmpty(etrShipper.Text))
                    {
                        await DisplayAlert("Error", "Enter Shipper", "ok");
                        etrShipper.Focus();
                        return;
                    }
                    if (string.IsNullOrEmpty(etrConsignor.Text))
                    {
                        await DisplayAlert("Error", "Select Consignor", "ok");
                        etrConsignor.Focus();
                        return;
                    }
                    // Any exception the inner HTTP catches do not take, such as a failed parse or
                    // a JSON error, lands in the outer catch. That catch pops the top popup and
                    // shows the message.
                    try
                    {
                        string date = "";
                        string PymntMode = "";
                        string frightAmt = "";
                        string totalamt = "";
                        string recvdamt = "";
                        string outstanding = "";
                        Decimal cgst = 0;
                        Decimal cgstper = 0;
                        Decimal igst = 0;
                        Decimal igstper = 0;
                        Decimal sgst = 0;
                        Decimal sgstper = 0;
                        string OriginName = "";
                        Decimal getdataAmt = 0;
                        // Payment values are turned into text exactly as ToString formats them and
                        // are placed in the query unescaped.
                        date = pData.PymntDate.ToString();
                        PymntMode = (pData.PymntMode).ToString();
                        frightAmt = (pData.FrightAmt).ToString();
                        totalamt = (pData.TotalAmt).ToString();
                        recvdamt = (pData.RecvdAmt).ToString();
                        outstanding = (pData.Outstanding).ToString();
                        // GSTAmt is text. Decimal.Parse throws on empty or non-numeric text, and
                        // that ends in the outer catch.
                        Decimal totalGST = Decimal.Parse(pData.GSTAmt);
                        OriginName = App.Current.Properties["OrignName"] as string;
                        // The indicator is pushed after the local parsing, so each HTTP catch
                        // below pops it before leaving the method.
                        await Navigation.PushPopupAsync(new Indicator(ind));
                        //-------get status and manifest
                        string attache = etrMode.Text.Split('-')[0] + "&Location=" + Origin;
                        string Mode = "";
                        try
                        {
                            Mode = await client.GetStringAsync(url + urlGetStatus + attache);
                        }
                        catch (HttpRequestException ex)
                        {
                            try
                            {
                                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                            }
                            catch (Exception ex1) {
                            }
                            // After a network failure the Network page is shown and the booking
                            // stops there.
                            await Navigation.PushAsync(new Network(ex.Message));
                            return;
                        }
                        // The reply's Status and DestManifest are sent back unchanged in the
                        // booking query.
                        postAwb = JsonConvert.DeserializeObject<PostAwb>(Mode);
                        string status = postAwb.Status;
                        string Manifest = postAwb.DestManifest;
                        //---------------------end
                        Decimal totalGSTPer, getdata;
                        // Same state with a nonzero rate splits both rate and amount in half. For
                        // example, GST 18 and GSTAmt 36 give CGSTPer 9, SGSTPer 9, CGST 18, SGST
                        // 18 and IGST 0. Different states, or a zero rate, put everything in IGST:
                        // IGSTper 18 and IGST 36. GSTper and TotalGST carry the full values in
                        // both cases.
                        if (LocationState.Equals(DestState) && GST != 0)
                        {
                            getdata = GST / 2;
                            cgstper = getdata;
                            sgstper = getdata;
                            totalGSTPer = GST;
                            getdataAmt = totalGST / 2;
                            cgst = getdataAmt;
                            sgst = getdataAmt;
                        }
                        else
                        {
                            getdata = GST;
                            igstper = getdata;
                            totalGSTPer = GST;
                            igst = totalGST;
                        }
                        // Codes are taken from the text before the first '-' of each chosen
                        // suggestion. The booking date is sent as yyyy-MM-dd. The shipper,
                        // consignee and payment remark are escaped as typed.
                        string strUri = etrAwbNo.Text + "&Origin=" + Origin + "&Dest=" + etrDest.Text.Split('-')[0] + "&BookDate=" + Convert.ToDateTime(dpBookDate.Date).ToString("yyyy-MM-dd") + "&Cust=" + etrConsignor.Text.Split('-')[0] + "&Shipper=" + Uri.EscapeDataString(etrShipper.Text) + "&Consignee=" + Uri.EscapeDataString(etrConsignee.Text) + "&Phone=" + etrPhone.Text + "&Mode=" + etrMode.Text.Split('-')[0] + "&Pincode=" + etrPinCode.Text + "&Qty=" + etrPcs.Text + "&ActualWt=" + actWt + "&VolWt=" + VoluWt + "&Location=" + Loc.ToString() + "&UserName=" + user + "&DestManifest=" + Manifest.ToString() + "&Status=" + status.ToString() + "&GSTper=" + totalGSTPer.ToString() + "&IGSTper=" + igstper.ToString() + "&CGSTPer=" + cgstper.ToString() + "&SGSTper=" + sgstper.ToString() + "&IGST=" + igst.ToString() + "&CGST=" + cgst.ToString() + "&SGST=" + sgst.ToString() + "&TotalGST=" + totalGST.ToString() + "&TotalAmt=" + totalamt + "&PaymentDate=" + date + "&RecvdAmt=" + recvdamt + "&Outstanding=" + outstanding + "&PaymtRemark=" + Uri.EscapeDataString(pymntremark)+"&OriginName="+OriginName??"";
                        string str = "";
                        try
                        {
                            str = await client.GetStringAsync(url + urlBooking + strUri);
                        }
                        catch (HttpRequestException ex)
                        {
                            try
                            {
                                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                            }
                            catch (Exception ex1) { }
                            await Navigation.PushAsync(new Network(ex.Message));
                            return;
                        }
                        // The booking reply carries a message, an airwaybill number and an error
                        // flag. This branch shows the message but keeps using the typed number.
                        info = JsonConvert.DeserializeObject<BookingInfo>(str);
                        string message = info.Message;
                        string AwbNo = info.AwbNo;
                        bool Error = info.HasError;
                        // A booking the server rejects skips both image uploads and the print
                        // prompt and only shows the server message; the form is kept.
                        if(Error==true)
                        {
                            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                            await DisplayAlert("Error ", message.ToString(), "ok");
                            return;
                        }
                        else
                        {
                            //***********************Start Invoice Image****************
                            Invoice inv = new Invoice();
                            inv.AwbNo = etrAwbNo.Text;
                            inv.InvoiceImage = count.ToArray();
                            string json = JsonConvert.SerializeObject(inv);
                            HttpClient hpclient = new HttpClient();
                            var scontest = "Application/json";
                            try
                            {
                                // Only an HttpRequestException changes the flow here; the status
                                // of the returned response is not checked.
                                await hpclient.PostAsync(url + urlInvoiceImage, new StringContent(json.ToString(), Encoding.UTF8, scontest));
                            }
                            catch (HttpRequestException ex)
                            {
                                try
                                {
                                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                                }
                                catch (Exception ex1) { }
                                await Navigation.PushAsync(new Network(ex.Message));
                                return;
                            }
                            //***************End Invoice Image*********************************
                            //***********************Start KYC Image*******************************
                            KYC kYC = new KYC();
                            kYC.AwbNo = etrAwbNo.Text;
                            kYC.KYCImage = countKYC.ToArray();
                            string jsonKYC = JsonConvert.SerializeObject(kYC);
                            HttpClient hpclient1 = new HttpClient();
                            var scontest1 = "Application/json";
                            try
                            {
                                await hpclient1.PostAsync(url + urlKYCImage, new StringContent(jsonKYC.ToString(), Encoding.UTF8, scontest1));
                            }
                            catch (HttpRequestException ex)
                            {
                                try
                                {
                                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                                }
                                catch (Exception ex1) { }
                                await Navigation.PushAsync(new Network(ex.Message));
                                return;
                            }
                            //***************End KYC Image*********************************
                        }
                        // Reached only when the booking was accepted.
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                        // The success alert shows only the server message. The auto-number branch
                        // appends the airwaybill number to its alert instead.
                        await DisplayAlert("Booking ", message.ToString(), "ok");
                        // Any answer other than Yes, including Cancel, clears the form. Yes opens
                        // the PDF and leaves every entry filled.
                        string action = await DisplayActionSheet("Do you want print?", "Cancel", null, "Yes", "No");
                        if (action == "Yes")
                        {
                            // For number "A1" and Origin "O1", the print URL is url +
                            // "Print?&AwbNo=A1&Location=O1&LogoUrl=" + url + "GetLogo".
                            string attaches = "&AwbNo=" + etrAwbNo.Text + "&Location=" + Origin + "&LogoUrl=" + url + "GetLogo";
                            Android.Net.Uri path = Android.Net.Uri.Parse(url + print + attaches);
                            Intent intent = new Intent(Intent.ActionView);
                            intent.SetDataAndType(path, "application/pdf");
                            // Android requires NewTask when an activity is started from the
                            // application context rather than from an activity.
                            intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearWhenTaskReset);
                            try
                            {
                                // If no installed app can open the PDF URL, starting the activity
                                // throws, and the message is shown instead.
                                Android.App.Application.Context.StartActivity(intent);
                            }
                            catch (Exception ex)
                            {
                                await DisplayAlert("Error", ex.Message, "Close");
                            }
                        }
                        else
                        {
                            // Clearing the form leaves the AWB switch, the date picker, the GST
                            // rate, the state codes and Loc unchanged.
                            date = "";
                            PymntMode = "";
                            frightAmt = "";
                            totalamt = "";
                            recvdamt = "";
                            outstanding = "";
                            etrAwbNo.Text = "";
                           
                            click = false;
                            pData.Remark = "";
                            etrActualwt.Text = "";
                            etrConsignee.Text = "";
                            etrPcs.Text = "";
                            etrPinCode.Text = "";
                            etrVolWt.Text = "";
                            etrDest.Text = "";
                            etrShipper.Text = "";
                            etrMode.Text = "";
                            // Dropping the collected images keeps them from being attached to the
                            // next booking.
                            file = null;
                            file1 = null;
                            // Fresh lists replace the old ones, so the cleared views and the next
                            // uploads start empty while imgID keeps counting.
                            count = new List<string>();
                            lstInvFile = new List<Invoice>();
                            lstInvoice.ItemsSource = new List<Invoice>();
                            countKYC = new List<string>();
                            lstFile = new List<KYC>();
                            lstKYCList.ItemsSource = new List<KYC>();
                            etrConsignor.Text = "";
                            etrPhone.Text = "";
                        }
                    }
                    catch (Exception ex)
                    {
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                        await DisplayAlert("Error", ex.Message, "ok");
                    }
                }
                else
                {
                    // In this branch the AWB entry is not validated, and the number used
                    // afterwards comes from the booking reply.
                    etrConsignor.Focus();
                    if (string.IsNullOrEmpty(etrDest.Text))
                    {
                        await DisplayAlert("Error", "Select Destination", "ok");
                        etrDest.Focus();
                        return;
                    }
                    if (string.IsNullOrEmpty(etrMode.Text))
                    {
                        await DisplayAlert("Error", "Select Mode", "ok");
                        etrMode.Focus();
                        return;
                    }
                    if (string.IsNullOrEmpty(etrConsignee.Text))
                    {
                        await DisplayAlert("Error", "Required Consignee", "ok");
                        etrConsignee.Focus();
                        return;
                    }
                    if (string.IsNullOrEmpty(etrPcs.Text))
                    {
                        await DisplayAlert("Error", "Required At Least One Quantity", "ok");
                        etrPcs.Focus();
                        return;
                    }
                    if (string.IsNullOrEmpty(etrShipper.Text))
                    {
                        await DisplayAlert("Error", "Enter Shipper", "ok");
                        etrShipper.Focus();
                        return;
                    }
                    if (string.IsNullOrEmpty(etrConsignor.Text))
                    {
                        await DisplayAlert("Error", "Select Consignor", "ok");
                        etrConsignor.Focus();
                        return;
                    }
                    try
                    {
                        //-------------------Start GST Caluclation-------------------
                        string date = "";
                        string PymntMode = "";
                        string frightAmt = "";
                        string totalamt = "";
                        string recvdamt = "";
                        string outstanding = "";
                        Decimal cgst = 0;
                        Decimal cgstper = 0;
                        Decimal igst = 0;
                        Decimal igstper = 0;
                        Decimal sgst = 0;
                        Decimal sgstper = 0;
                        Decimal getdataAmt = 0;

                        //--------get Required data by appp properites ---------------------
                        string Origin = App.Current.Properties["Origin"] as string;
                        string OriginName = App.Current.Properties["OrignName"] as string;
                        //---------------------end here-------------------------------------

                        date = pData.PymntDate.ToString();
                        PymntMode = (pData.PymntMode).ToString();
                        frightAmt = (pData.FrightAmt).ToString();
                        totalamt = (pData.TotalAmt).ToString();
                        recvdamt = (pData.RecvdAmt).ToString();
                        outstanding = (pData.Outstanding).ToString();
                        // As in the typed-number branch, unparsable GSTAmt text throws here and is
                        // reported by the outer catch.
                        Decimal totalGST = Decimal.Parse(pData.GSTAmt);
                        //---------------------------end here--------------------------------

                        //--------------------------Start here Booking Postalservices
                        await Navigation.PushPopupAsync(new Indicator(ind));       //loading page
                        //-----------------------Get Status and manifest
                        string attache = etrMode.Text.Split('-')[0] + "&Location=" + Origin;
                        string Mode = "";
                        try
                        {
                            Mode = await client.GetStringAsync(url + urlGetStatus + attache);
                        }
                        catch (HttpRequestException ex)
                        {
                            try
                            {
                                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                            }
                            catch (Exception ex1) { }
                            await Navigation.PushAsync(new Network(ex.Message));
                            return;
                        }
                        // Status and manifest are taken from the reply for the chosen mode code
                        // and the origin read above.
                        postAwb = JsonConvert.DeserializeObject<PostAwb>(Mode);
                        string status = postAwb.Status;
                        string Manifest = postAwb.DestManifest;

                        //-----------------------end here
                        Decimal totalGSTPer, getdata;
                        //-----------------check state is same for GST calculation-------------
                        if (LocationState.Equals(DestState) && GST != 0)
                        {
                            getdata = GST / 2; cgstper = getdata; sgstper = getdata; totalGSTPer = GST;
                            getdataAmt = totalGST / 2; cgst = getdataAmt; sgst = getdataAmt;
                        }
                        else
                        {
                            getdata = GST; igstper = getdata; totalGSTPer = GST; igst = totalGST;
                        }
                        // The query still begins with whatever etrAwbNo holds, usually nothing
                        // while its row is hidden; the uploads and print then use the number from
                        // the reply.
                        string strUri = etrAwbNo.Text + "&Origin=" + Origin + "&Dest=" + etrDest.Text.Split('-')[0] + "&BookDate=" + Convert.ToDateTime(dpBookDate.Date).ToString("yyyy-MM-dd") + "&Cust=" + etrConsignor.Text.Split('-')[0] + "&Shipper=" + Uri.EscapeDataString(etrShipper.Text) + "&Consignee=" + Uri.EscapeDataString(etrConsignee.Text) + "&Phone=" + etrPhone.Text + "&Mode=" + etrMode.Text.Split('-')[0] + "&Pincode=" + etrPinCode.Text + "&Qty=" + etrPcs.Text + "&ActualWt=" + actWt + "&VolWt=" + VoluWt + "&Location=" + Loc.ToString() + "&UserName=" + user + "&DestManifest=" + Manifest.ToString() + "&Status=" + status.ToString() + "&GSTper=" + totalGSTPer.ToString() + "&IGSTper=" + igstper.ToString() + "&CGSTPer=" + cgstper.ToString() + "&SGSTper=" + sgstper.ToString() + "&IGST=" + igst.ToString() + "&CGST=" + cgst.ToString() + "&SGST=" + sgst.ToString() + "&TotalGST=" + totalGST.ToString() + "&TotalAmt=" + totalamt + "&PaymentDate=" + date + "&RecvdAmt=" + recvdamt + "&Outstanding=" + outstanding+"&PaymtRemark="+Uri.EscapeDataString(pymntremark)+"&OriginName="+OriginName??"";
                        
                        string str = "";
                        try
                        {
                            str = await client.GetStringAsync(url + urlBooking + strUri);
                        }
                        catch (HttpRequestException ex)
                        {
                            try
                            {
                                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                            }
                            catch (Exception ex1) { }
                            await Navigation.PushAsync(new Network(ex.Message));
                            return;
                        }
                        info = JsonConvert.DeserializeObject<BookingInfo>(str);
                        string message = info.Message;
                        string AwbNo = info.AwbNo;
                        // The returned AwbNo drives everything that follows in this branch.
                        bool Error = info.HasError;
                        // On a server error the uploads, the success message and the print prompt
                        // are skipped; the form is kept.
                        if (Error == true)
                        {
                            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                            await DisplayAlert("Error ", message.ToString(), "ok");
                            return;
                        }
                        else
                        {
                            //----------------------Start Booking Invoice Image------------------
                            Invoice inv = new Invoice();
                            // Uploads are keyed by the returned number, not by the entry.
                            inv.AwbNo = AwbNo;
                            inv.InvoiceImage = count.ToArray();
                            string json = JsonConvert.SerializeObject(inv);
                            HttpClient hpclient = new HttpClient();
                            var scontest = "Application/json";
                            try
                            {
                                await hpclient.PostAsync(url + urlInvoiceImage, new StringContent(json.ToString(), Encoding.UTF8, scontest));
                            }
                            catch (HttpRequestException ex)
                            {
                                try
                                {
                                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                                }
                                catch (Exception ex1) { }
                                await Navigation.PushAsync(new Network(ex.Message));
                                return;
                            }
                            //-------------------End Booking Invoice image----------------
                            //-----------------Start KYC Image --------------------
                            KYC kYC = new KYC();
                            kYC.AwbNo = AwbNo;
                            kYC.KYCImage = countKYC.ToArray();
                            string jsonKYC = JsonConvert.SerializeObject(kYC);
                            HttpClient hpclient1 = new HttpClient();
                            var scontest1 = "Application/json";
                            try
                            {
                                await hpclient1.PostAsync(url + urlKYCImage, new StringContent(jsonKYC.ToString(), Encoding.UTF8, scontest1));
                            }
                            catch (HttpRequestException ex)
                            {
                                try
                                {
                                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                                }
                                catch (Exception ex1) { }
                                await Navigation.PushAsync(new Network(ex.Message));
                                return;
                            }
                            //-----------------End KYC Image-----------------
                            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                            // The success alert appends the airwaybill number the server returned,
                            // which the user may need since none was typed.
                            await DisplayAlert("Booking ", message.ToString() + " For Airwaybill Number Of " + AwbNo.ToString(), "ok");
                        }
                        // The print prompt sits outside the else here, but a server error has
                        // already returned, so it still follows only a successful booking.
                        string action = await DisplayActionSheet("Do you want print?", "Cancel", null, "Yes", "No");
                        if (action == "Yes")
                        {
                            // Prints by the returned number, with the same URL shape as the
                            // typed-number branch.
                            string attaches = "&AwbNo=" + AwbNo.ToString() + "&Location=" + Origin+"&LogoUrl="+ url + "GetLogo";
                            Android.Net.Uri path = Android.Net.Uri.Parse(url+print+attaches);
                            Intent intent = new Intent(Intent.ActionView);
                            intent.SetDataAndType(path, "application/pdf");
                            intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearWhenTaskReset);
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
                            //clear data
                            date = "";
                            PymntMode = "";
                            frightAmt = "";
                            totalamt = "";
                            recvdamt = "";
                            outstanding = "";
                            etrAwbNo.Text = "";
                            click = false;
                            pData.Remark = "";
                            etrActualwt.Text = "";
                            etrConsignee.Text = "";
                            etrPcs.Text = "";
                            etrPinCode.Text = "";
                            etrVolWt.Text = "";
                            etrDest.Text = "";
                            etrShipper.Text = "";
                            etrMode.Text = "";
                            // These resets match the other branch, so both leave the page ready
                            // for a new booking with an empty image strip.
                            file = null;
                            file1 = null;
                            count = new List<string>();
                            lstInvFile = new List<Invoice>();
                            lstInvoice.ItemsSource = new List<Invoice>();
                            countKYC = new List<string>();
                            lstFile = new List<KYC>();
                            lstKYCList.ItemsSource = new List<KYC>();
                            etrConsignor.Text = "";
                            etrPhone.Text = "";
                        }
                    }
                    catch (Exception ex)
                    {
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                        await DisplayAlert("Error", ex.Message, "ok");
                    }
                }
            }
            else
            {
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
        }

        /// <summary>
        /// Opens the payment popup with the shared pData. Mode and destination must be filled
        /// first. click becomes true at that point, whether or not the popup then opens.
        /// </summary>
        private async void Btnpmt_Clicked(object sender, EventArgs e)
        {
            //check mode and destination is empty
            if (string.IsNullOrEmpty(etrMode.Text) || string.IsNullOrEmpty(etrDest.Text))
            {
                await DisplayAlert("Error", "Please Select Mode & Destination ", "ok");
                etrMode.Focus();
                return;
            }
            click = true;
            Connection = IsBlogReachableAndRunning();
            if (Connection)
            {
                //start payment popup
                await Navigation.PushPopupAsync(new MyPopup(pData));
            }
            else
            {
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
        }

        /// <summary>
        /// When on, shows the AWB row and focuses it; when off, hides the row and moves focus to
        /// the shipper. The switch also decides which branch BtnCashBooking_Clicked takes.
        /// </summary>
        private void Switchawbno_Toggled(object sender, ToggledEventArgs e)
        {
            if(switchawbno.IsToggled)
            {
                stlAwbno.IsVisible = true;
             etrAwbNo.Focus();
            }
            else
            {
                stlAwbno.IsVisible = false;
                etrShipper.Focus();
            }
           
        }

        /// <summary>
        /// Only typed input refilters; choosing a suggestion leaves the list as it is. An item
        /// matches when its part after the first '-' starts with the typed text, ignoring case. For
        /// example, typing "ex" matches "A1-Express" but not "EX-Air".
        /// </summary>
        private void EtrMode_TextChanged(object sender, AutoSuggestBoxTextChangedEventArgs e) //Autosuggest for mode
        {
            if (e.Reason == AutoSuggestionBoxTextChangeReason.UserInput)
            {
                etrMode.ItemsSource = prod.Where(a =>a.Getproduct.Split('-')[1].ToString().ToLower().StartsWith(etrMode.Text.ToLower())).Select(a => a.Getproduct).ToList();
            }
        }

        /// <summary>
        /// Destinations use the same match on the part after the first '-', filtering the full list
        /// kept in dest.
        /// </summary>
        private void EtrDest_TextChanged(object sender, AutoSuggestBoxTextChangedEventArgs e) //Autosuggest for destination
        {
            if (e.Reason == AutoSuggestionBoxTextChangeReason.UserInput)
            {
                etrDest.ItemsSource = dest.Where(a =>a.Getdestination.Split('-')[1].ToString().ToLower().StartsWith(etrDest.Text.ToLower())).Select(a => a.Getdestination).ToList();
            }
        }

        /// <summary>
        /// Fetches the GST rate for the chosen mode and consignor. Mode "A1-Air" with consignor
        /// "C7-Name" requests GetGST?Modecode=A1&amp;Cust=C7. If the mode is chosen while the
        /// consignor box is empty, the Cust value is empty.
        /// </summary>
        private async void EtrMode_SuggestionChosen(object sender, AutoSuggestBoxSuggestionChosenEventArgs e)  //for GST value based on Mode by using Consignor
        {
            await Navigation.PushPopupAsync(new Indicator(ind));
            try
            {
                string data = etrMode.Text.Split('-')[0] + "&Cust=" + etrConsignor.Text.Split('-')[0];
                string getGST = "";
                try
                {
                    getGST = await client.GetStringAsync(url + urlGetGST + data);
                }
                catch (HttpRequestException ex)
                {
                    try
                    {
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                    }
                    catch (Exception ex1) { }
                    await Navigation.PushAsync(new Network(ex.Message));
                    return;
                }

                // The response body is stored as the rate text. Convert.ToDecimal throws on a
                // non-numeric body, and that is caught below; a failed request has returned.
                pData.GST = getGST.ToString();
                // The rate is kept both as text in pData and as a decimal in GST; a reply of "18"
                // gives GST 18.
                GST = Convert.ToDecimal(pData.GST);
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
            }
            catch (Exception ex)
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                await DisplayAlert("Error", ex.Message, "ok");
            }
      }

        /// <summary>
        /// Looks up state codes for Loc and the chosen destination code. For example, Loc "L5" with
        /// destination "D2-City" requests GetStateCode?LocationState=L5&amp;DestinationState=D2.
        /// Because Loc changes when a consignor is chosen, choosing the consignor first makes this
        /// lookup use the consignor's location.
        /// </summary>
        private async void EtrDest_SuggestionChosen(object sender, AutoSuggestBoxSuggestionChosenEventArgs e)
        {
            await Navigation.PushPopupAsync(new Indicator(ind));
            string attache = "?LocationState=" + Loc + "&DestinationState=" + etrDest.Text.Split('-')[0];
            string state = "";
            try
            {
                state = await client.GetStringAsync(url + UrlState + attache);
            }
            catch (HttpRequestException ex)
            {
                try
                {
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                }
                catch (Exception ex1) { }
                await Navigation.PushAsync(new Network(ex.Message));
                return;
            }
            statecode = JsonConvert.DeserializeObject<State>(state);
            // The server marks an unknown code with "-". On either marker, an alert is shown, the
            // indicator is popped, and LocationState and DestState keep their previous values.
            if (statecode.LocationState.Equals("-"))
            {
                await DisplayAlert("Error", "State Code Not Found Please Check LocationMast in Database", "ok");
                etrDest.Focus();
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                return;
            }
            if (statecode.DestinationState.Equals("-"))
            {
                await DisplayAlert("Error", "State Code Not Found Please Check DestinationMast in Database", "ok");
                etrDest.Focus();
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                return;
            }
            // Both states are stored only when both codes were found.
            LocationState = statecode.LocationState.ToString();
            DestState = statecode.DestinationState.ToString();
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }

        /// <summary>
        /// Consignors use the same match on the part after the first '-', filtering the full list
        /// kept in _posts.
        /// </summary>
        private void EtrConsignor_TextChanged(object sender, AutoSuggestBoxTextChangedEventArgs e)  //Autosuggest for Consignor
        {
            if (e.Reason == AutoSuggestionBoxTextChangeReason.UserInput)
            {
                etrConsignor.ItemsSource = _posts.Where(a =>a.Consigner.Split('-')[1].ToString().ToLower().StartsWith(etrConsignor.Text.ToLower())).Select(a => a.Consigner).ToList();
            }
        }

        /// <summary>
        /// When the chosen consignor text is longer than one character, its code is sent as the
        /// mobile value to GetLocation; for example, "C7-Name" requests GetLocation?mobile=C7. Loc
        /// and Location_Name then switch to that location for later state lookups and the booking.
        /// Shorter text leaves Loc unchanged, and the indicator is still popped.
        /// </summary>
        private async void EtrConsignor_SuggestionChosen(object sender, AutoSuggestBoxSuggestionChosenEventArgs e) //For Location based on Consignor
        {
            await Navigation.PushPopupAsync(new Indicator(ind));
            if (etrConsignor.Text.Length > 1)
            {
                var getcustomer = "";
                try
                {
                    getcustomer = await client.GetStringAsync(url + urlLocation + etrConsignor.Text.Split('-')[0]);
                }
                catch (HttpRequestException ex)
                {
                    try
                    {
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                    }
                    catch (Exception ex1) { }
                    await Navigation.PushAsync(new Network(ex.Message));
                    return;
                }
                loc = JsonConvert.DeserializeObject<LocationMast>(getcustomer);
                Loc = loc.Location_Code.ToString();
                Location_Name = loc.Location_Name.ToString();
            }
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }
        /// <summary>
        /// Only the entries, the picked files and collected images, the remark and the payment
        /// flag are reset. GST, LocationState, DestState and Loc keep their last values.
        /// </summary>
        private void BtnCashBookingReset_Clicked(object sender, EventArgs e)
        {
            etrAwbNo.Text = "";
            etrPcs.Text = "";
            etrPinCode.Text = "";
            etrConsignor.Text = "";
            etrPhone.Text = "";
            file = null;
            file1 = null;
            pData.Remark = "";
            etrActualwt.Text = "";
            etrConsignee.Text = "";
            etrVolWt.Text = "";
            etrDest.Text = "";
            etrShipper.Text = "";
            etrMode.Text = "";
            click = false;
            count = new List<string>();
            lstInvFile = new List<Invoice>();
            lstInvoice.ItemsSource = new List<Invoice>();
            countKYC = new List<string>();
            lstFile = new List<KYC>();
            lstKYCList.ItemsSource = new List<KYC>();
        }

    

        /// <summary>
        /// Collects one or more invoice photos, from the camera or the gallery, until the user
        /// answers No to the add-more question or cancels a capture or pick. Each image is appended
        /// to count as base64 for upload and to lstInvFile for display under the next imgID, so
        /// images from earlier taps are kept.
        /// </summary>
        private async void InvoiceImage_Tapped(object sender, EventArgs e)
        {
            try
            {
                string action = await DisplayActionSheet("Add Invoice", "Cancel", null, "Take Photo", "Choose Existing");
                if (action == "Take Photo")
                {

                    await CrossMedia.Current.Initialize();
                    if (!CrossMedia.Current.IsTakePhotoSupported && !CrossMedia.Current.IsPickPhotoSupported)
                    {
                        await DisplayAlert("Message", "Photo Capture And Pick Not Support", "ok");
                        return;
                    }

                    // Camera and storage permissions are requested only when not already granted.
                    // The capture is attempted whatever the answers are.
                    var camera = await CrossPermissions.Current.CheckPermissionStatusAsync(Plugin.Permissions.Abstractions.Permission.Camera);
                    var storage = await CrossPermissions.Current.CheckPermissionStatusAsync(Plugin.Permissions.Abstractions.Permission.Storage);
                    if (camera != PermissionStatus.Granted)
                    {
                        await CrossPermissions.Current.RequestPermissionsAsync(Plugin.Permissions.Abstractions.Permission.Camera);
                    }
                    if (storage != PermissionStatus.Granted)
                    {
                        await CrossPermissions.Current.RequestPermissionsAsync(Plugin.Permissions.Abstractions.Permission.Storage);
                    }

                    Boolean addmore = true;
                    do
                    {
                        await CrossMedia.Current.Initialize();
                        // This local file hides the field of the same name; the field is not set
                        // here.
                        MediaFile file = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
                        {
                            PhotoSize = PhotoSize.Small
                        });

                        if (file != null)
                        {
                            // The whole stream is read into memory and base64-encoded.
                            // PhotoSize.Small keeps these strings smaller, since they all travel
                            // in one JSON post.
                            FileStream fs = (FileStream)file.GetStream();

                            byte[] bytes = new byte[fs.Length];
                            fs.Read(bytes, 0, (int)fs.Length);
                            fs.Close();

                            String strb = Convert.ToBase64String(bytes);
                            count.Add(strb);


                            Invoice inv = new Invoice();
                            inv.ImageID = imgID.ToString();
                            // The image source reopens the media file's stream each time it loads,
                            // so it does not depend on the stream closed above.
                            inv.invoiceImg = ImageSource.FromStream(() => { return file.GetStream(); });


                            lstInvFile.Add(inv);
                            imgID++;
                        }
                        else
                        {
                            break;
                        }

                        // Only No ends the loop; Yes and Cancel both lead to another capture.
                        var more = await DisplayActionSheet("Do you want to add more ?", "Cancel", null, "Yes", "No");

                        if (more == "No")
                        {
                            addmore = false;
                        }

                    } while (addmore);

                    // Assigning an empty list first makes the view see the change. lstInvFile is a
                    // plain List and may be the same instance the view already holds, which raises
                    // no change events.
                    lstInvoice.ItemsSource = new List<Invoice>();
                    lstInvoice.ItemsSource = lstInvFile;
                }
                else if (action == "Choose Existing")
                {
                    // Unlike the camera path, no permissions are requested before picking.
                    if (!CrossMedia.Current.IsTakePhotoSupported && !CrossMedia.Current.IsPickPhotoSupported)
                    {
                        await DisplayAlert("Message", "Photo Capture And Pick Not Support", "ok");
                        return;
                    }

                    Boolean addmore = true;

                    do
                    {
                        await CrossMedia.Current.Initialize();
                        MediaFile file = await CrossMedia.Current.PickPhotoAsync(new Plugin.Media.Abstractions.PickMediaOptions
                        {
                            PhotoSize = PhotoSize.Small
                        });


                        // A cancelled pick returns null and ends the loop without the add-more
                        // question.
                        if (file != null)
                        {
                            FileStream fs = (FileStream)file.GetStream();

                            byte[] bytes = new byte[fs.Length];
                            fs.Read(bytes, 0, (int)fs.Length);
                            fs.Close();

                            String strb = Convert.ToBase64String(bytes);

                            count.Add(strb);



                            Invoice inv = new Invoice();
                            inv.ImageID = imgID.ToString();
                            inv.invoiceImg = ImageSource.FromStream(() => { return file.GetStream(); });

                            lstInvFile.Add(inv);
                            imgID++;
                        }
                        else
                        {
                            break;
                        }

                        var more = await DisplayActionSheet("Do you want to add more ?", "Cancel", null, "Yes", "No");

                        if (more == "No")
                        {
                            addmore = false;
                        }

                    } while (addmore);

                    lstInvoice.ItemsSource = new List<Invoice>();
                    lstInvoice.ItemsSource = lstInvFile;
                }
                else if (action == "Cancel")
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                // Errors from the media or permission calls are shown as alerts. Images gathered
                // before the error stay in count and lstInvFile, but the view shows them only
                // after a later run reassigns its source.
                await DisplayAlert("Message", ex.Message, "ok");
            }
        }

        /// <summary>
        /// Follows the same collection flow as for invoices, filling countKYC and lstFile under
        /// imgKYCID. On the camera path, a cancelled capture does not end the loop; the add-more
        /// question is still asked.
        /// </summary>
        private async void KYCImage_Tapped(object sender, EventArgs e)
        {
            try
            {
                string action = await DisplayActionSheet("Add KYC", "Cancel", null, "Take Photo", "Choose Existing");
                if (action == "Take Photo")
                {
                    if (!CrossMedia.Current.IsTakePhotoSupported && !CrossMedia.Current.IsPickPhotoSupported)
                    {
                        await DisplayAlert("Message", "Photo Capture And Pick Not Support", "ok");
                        return;
                    }

                    var camera = await CrossPermissions.Current.CheckPermissionStatusAsync(Plugin.Permissions.Abstractions.Permission.Camera);
                    var storage = await CrossPermissions.Current.CheckPermissionStatusAsync(Plugin.Permissions.Abstractions.Permission.Storage);
                    if (camera != PermissionStatus.Granted)
                    {
                        await CrossPermissions.Current.RequestPermissionsAsync(Plugin.Permissions.Abstractions.Permission.Camera);
                    }
                    if (storage != PermissionStatus.Granted)
                    {
                        await CrossPermissions.Current.RequestPermissionsAsync(Plugin.Permissions.Abstractions.Permission.Storage);
                    }

                    Boolean addmore = true;
                    do
                    {

                        await CrossMedia.Current.Initialize();
                        MediaFile file1 = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
                        {
                            PhotoSize = PhotoSize.Small
                        });

                        if (file1 != null)
                        {
                            FileStream fs = (FileStream)file1.GetStream();

                            byte[] bytes = new byte[fs.Length];
                            fs.Read(bytes, 0, (int)fs.Length);
                            fs.Close();

                            String strb = Convert.ToBase64String(bytes);

                            countKYC.Add(strb);


                            KYC kyc = new KYC();
                            kyc.ImageID = imgKYCID.ToString();
                            // The source reopens the picked file's stream each time it loads,
                            // independent of the stream closed above.
                            kyc.imagesrc = ImageSource.FromStream(() => { return file1.GetStream(); });

                            lstFile.Add(kyc);
                            imgKYCID++;
                        }
                        var more = await DisplayActionSheet("Do you want to add more ?", "Cancel", null, "Yes", "No");

                        if (more == "No")
                        {
                            addmore = false;
                        }

                    } while (addmore);

                    // The empty list is assigned first so the view sees lstFile's new contents, as
                    // with invoices.
                    lstKYCList.ItemsSource = new List<KYC>();
                    lstKYCList.ItemsSource = lstFile;
                }

                else if (action == "Choose Existing")
                {

                    await CrossMedia.Current.Initialize();
                    if (!CrossMedia.Current.IsTakePhotoSupported && !CrossMedia.Current.IsPickPhotoSupported)
                    {
                        await DisplayAlert("Message", "Photo Capture And Pick Not Support", "ok");
                        return;
                    }

                    Boolean addmore = true;

                    do
                    {
                        await CrossMedia.Current.Initialize();
                        // A cancelled pick adds nothing, and the add-more question still follows.
                        MediaFile file1 = await CrossMedia.Current.PickPhotoAsync(new Plugin.Media.Abstractions.PickMediaOptions
                        {
                            PhotoSize = PhotoSize.Small
                        });


                        if (file1 != null)
                        {
                            FileStream fs = (FileStream)file1.GetStream();

                            byte[] bytes = new byte[fs.Length];
                            fs.Read(bytes, 0, (int)fs.Length);
                            fs.Close();

                            String strb = Convert.ToBase64String(bytes);

                            countKYC.Add(strb);



                            KYC kyc = new KYC();
                            kyc.ImageID = imgKYCID.ToString();
                            kyc.imagesrc = ImageSource.FromStream(() => { return file1.GetStream(); });

                            lstFile.Add(kyc);
                            imgKYCID++;
                        }

                        var more = await DisplayActionSheet("Do you want to add more ?", "Cancel", null, "Yes", "No");

                        if (more == "No")
                        {
                            addmore = false;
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
        /// Tapping any invoice thumbnail offers to drop all collected invoice images, both the
        /// base64 strings and the display items. imgID keeps counting.
        /// </summary>
        private async void InvoiceImageClick_Tapped(object sender, EventArgs e)
        {
            var action = await DisplayActionSheet("Do you want to reset document ?", "Cancel", null, "Yes", "No");
            if (action == "Yes")
            {
                count = new List<String>();
                lstInvFile = new List<Invoice>();
                lstInvoice.ItemsSource = new List<Invoice>();
            }
        }

        /// <summary>
        /// Tapping any KYC thumbnail offers to drop all collected KYC images the same way. imgKYCID
        /// keeps counting.
        /// </summary>
        private async void KYCImageClick_Tapped(object sender, EventArgs e)
        {
            var action = await DisplayActionSheet("Do you want to reset document ?", "Cancel", null, "Yes", "No");
            if (action == "Yes")
            {
                countKYC = new List<String>();
                lstFile = new List<KYC>();
                lstKYCList.ItemsSource = new List<KYC>();
            }
        }

        /// <summary>
        /// Checks a typed airwaybill number against the server when the entry loses focus. It runs
        /// for every unfocus, including when the entry is empty.
        /// </summary>
        private async void EtrAwbNo_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                var response = await client.GetStringAsync(url + "checkDuplicate?AwbNo=" + etrAwbNo.Text);
                // Quotes are stripped from the reply. An empty result means no conflict; any other
                // text is shown as the message and focus returns to the entry.
                var result = response.Replace("\"", string.Empty);
                if(result == "")
                {
                 
                }
                else
                {
                    await DisplayAlert("Oops !", result, "ok");
                    etrAwbNo.Focus();
                    return;
                }

            }
            catch (Exception)
            {
            }
        }

    

        /// <summary>
        /// Builds each invoice thumbnail: an image bound to invoiceImg inside a 60-wide stack, in a
        /// cell 200 high. Tapping it asks whether to reset all invoice images.
        /// </summary>
        private DataTemplate CreateInvoiceItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var tapGesture = new TapGestureRecognizer();
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, "ImageID");
                tapGesture.Tapped += InvoiceImageClick_Tapped;

                var image = new Image();
                image.SetBinding(Image.SourceProperty, "invoiceImg");

                var stack = new StackLayout
                {
                    WidthRequest = 60,
                    Margin = new Thickness(5, 2, 5, 2)
                };
                stack.GestureRecognizers.Add(tapGesture);
                stack.Children.Add(image);

                return new ContentView
                {
                    HeightRequest = 200,
                    Content = stack
                };
            });
        }

        /// <summary>
        /// Builds each KYC thumbnail the same way, with the image bound to imagesrc. Tapping it
        /// asks whether to reset all KYC images.
        /// </summary>
        private DataTemplate CreateKYCItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var tapGesture = new TapGestureRecognizer();
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, "ImageID");
                tapGesture.Tapped += KYCImageClick_Tapped;

                var image = new Image();
                image.SetBinding(Image.SourceProperty, "imagesrc");

                var stack = new StackLayout
                {
                    WidthRequest = 60,
                    Margin = new Thickness(5, 2, 5, 2)
                };
                stack.GestureRecognizers.Add(tapGesture);
                stack.Children.Add(image);

                return new ContentView
                {
                    HeightRequest = 200,
                    Content = stack
                };
            });
        }
    }
}
