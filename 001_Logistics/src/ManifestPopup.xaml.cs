/*
 * Collects branch, mode, vehicle and vendor details for a set of pending waybills and asks a
 * server to generate a manifest for them. The constructor reads the user, origin and base URL from
 * the application properties and keeps the calling page's list view, count and weight labels and
 * CreateManifest object, which are reset after success. OnAppearing loads product, branch and
 * vendor lists while an Indicator popup shows, binds them to the auto-suggest boxes, and the
 * TextChanged handlers then filter those lists as the user types. BtnManifest_Clicked validates
 * the fields, joins the waybill numbers into one GET request and, on success, can open the
 * manifest PDF through an Android view intent.
 */
using Logistics.Model;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using dotMorten.Xamarin.Forms;
using Rg.Plugins.Popup.Pages;
using Android.Content;
using Android.Net;
namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManifestPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Waybills whose numbers go into the request; the constructor points both this and objdata
        /// at the caller's collection.
        /// </summary>
        ObservableCollection<PendingManifestData> AwbList = new ObservableCollection<PendingManifestData>();
        ListView lstdata = new ListView();
        Label lblcount = new Label();
        ObservableCollection<PendingManifestData> objdata = new ObservableCollection<PendingManifestData>();
        string user = "";
        string url = "";
        bool Connection = false;
        string Origin = "";
        string OriginName = "";
        string UserName = "";
        /// <summary>
        /// Relative paths appended directly to the base URL with no separator added; print and
        /// strmanifest end in an open query so values follow them at once.
        /// </summary>
        private const string UrlDest = "GetBranch";
        private const string print = "ManifestPrint?ManifestNo=";
        private const string UrlProduct = "product";
        private const string UrlVendor = "GetVendor";
        private const string strmanifest = "Manifest?Origin=";
      
        string ind = "Updating...";
        /// <summary>
        /// A single client serves every request this popup makes.
        /// </summary>
        readonly HttpClient client = new HttpClient();
        GManifest response;
        ObservableCollection<BindingData> prod;
        List<BindingData> posts;
        ObservableCollection<Branch> Objbranch;
        List<Branch> lstBranch;
        ObservableCollection<VendorMast> Objvendor;
        List<VendorMast> lstvendor;
        Label wt = new Label();
        CreateManifest cm1;

        /// <summary>
        /// Each properties lookup uses the dictionary indexer, so a missing key throws, while a
        /// stored value that is not a string becomes null through the as cast.
        /// </summary>
        public ManifestPopup(ObservableCollection<PendingManifestData> list, ListView lst, Label count, Label ActualWt, CreateManifest m)
        {
            InitializeComponent();
            UserName = Application.Current.Properties["Name"] as string;
            user = Application.Current.Properties["lbluser"] as string;
            Origin = Application.Current.Properties["Origin"] as string;
            url = Application.Current.Properties["CompanyURL"] as string;
            OriginName = Application.Current.Properties["OrignName"] as string;
            AwbList = list;
            lstdata = lst;
            lblcount = count;
            // The count shown is copied once at construction and does not follow later changes to
            // the caller's label.
            lblAwb.Text = lblcount.Text;
                objdata = list;
            wt = ActualWt;
            cm1 = m;
        }

        /// <summary>
        /// Checks only whether the device reports a network connection; no server is contacted.
        /// </summary>
        public bool IsBlogReachableAndRunning()
        {
            var connectivity = CrossConnectivity.Current;

            if (connectivity.IsConnected == false)
            {
                return false;
            }
            else
                return true;
        }


        /// <summary>
        /// The three loads run one after another, so an HttpRequestException in any of them skips
        /// the rest. When offline only an alert is shown and the lists stay null, which the
        /// TextChanged handlers check for.
        /// </summary>
        protected override async void OnAppearing()
        {
            Connection = IsBlogReachableAndRunning();
            if (Connection)
            {
                try
                {
                    // The indicator is pushed above this popup, so the PopAsync at the end of the
                    // block removes the indicator and not this page.
                    await PopupNavigation.Instance.PushAsync(new Indicator(ind), true);
                    string Pcontent = await client.GetStringAsync(url + UrlProduct);
                    posts = JsonConvert.DeserializeObject<List<BindingData>>(Pcontent);
                    prod = new ObservableCollection<BindingData>(posts);

                    // Each product string is expected as CODE-Name; the button handler and the
                    // filters split on '-' to get those parts.
                    etrMode.ItemsSource = prod.Select(a => a.Getproduct).ToList();

                    string Pcontent1 = await client.GetStringAsync(url + UrlDest);
                    lstBranch = JsonConvert.DeserializeObject<List<Branch>>(Pcontent1);
                    Objbranch = new ObservableCollection<Branch>(lstBranch);

                    etrdest.ItemsSource = Objbranch.Select(a => a.Location).ToList();

                    string Pcontent2 = await client.GetStringAsync(url + UrlVendor);
                    lstvendor = JsonConvert.DeserializeObject<List<VendorMast>>(Pcontent2);
                    Objvendor = new ObservableCollection<VendorMast>(lstvendor);

                    etrVendor.ItemsSource = Objvendor.Select(a => a.Vendor).ToList();
                    // A fixed choice, sent unescaped as the VehicleType value.
                    List<string> lstVehicle = new List<string>();
                    lstVehicle.Add("Owner Vehicle");
                    lstVehicle.Add("Hired Vehicle");
                    etrVehicleType.ItemsSource = lstVehicle;
                    await PopupNavigation.Instance.PopAsync(true);
                }
                catch (HttpRequestException ex)
                {
                    // The indicator may already be gone when the failure happens, so a failed pop
                    // is ignored before the error page opens.
                    try
                    {
                        await PopupNavigation.Instance.PopAsync(true);
                    }
                    catch (Exception)
                    {

                    }
                    await Navigation.PushAsync(new Network(ex.Message));

                }
            }
            else
            {
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");

            }
            base.OnAppearing();
        }

        /// <summary>
        /// The checks run in order and stop at the first empty field, focusing it; vendor, vendor
        /// waybill and remark are optional.
        /// </summary>
        private async void BtnManifest_Clicked(object sender, EventArgs e)
        {
            if (etrdest.Text.Length < 1)
            {
                await DisplayAlert("Error", "Requird To Branch","ok");
                etrdest.Focus();
                return;
            }
            if (etrMode.Text.Length < 1)
            {
                await DisplayAlert("Error", "Required Mode", "ok");
                etrMode.Focus();
                return;
            }
            if (etrVehicleType.Text.Length < 1)
            {
                await DisplayAlert("Error", "Required Vehicle Type", "ok");
                etrVehicleType.Focus();
                return;
            }
            if (string.IsNullOrEmpty(etrVehicleNo.Text))
            {
                await DisplayAlert("Error", "Required Vehicle No", "ok");
                etrVehicleNo.Focus();
                return;
            }
            try
            {
                bool Error = true;
                String Message = "";
                string strAwblst = "";
                string action = "";
                Connection = IsBlogReachableAndRunning();
                if (Connection)
                {
                    // Example: waybills 101 and 102 build "101,102," and the Substring below trims
                    // the last comma to give "101,102".
                    foreach (PendingManifestData awb in AwbList)
                    {
                        strAwblst = strAwblst + awb.AwbNo + ",";
                    }
                    // An empty list leaves a zero-length string, so Substring(0, -1) throws
                    // ArgumentOutOfRangeException and the outer catch shows its message.
                    strAwblst = strAwblst.Substring(0, strAwblst.Length - 1);
                    // Picks are "CODE-Name": the part before the first '-' is sent as the code
                    // and, for the branch, the part after it as the name. Free text with no '-'
                    // makes Split('-')[1] throw. The typed vehicle number, vendor waybill and
                    // remark are escaped.
                    var Create = Origin + "&OriginName="+OriginName+"&ToBranch=" + etrdest.Text.ToString().Split('-')[0]+ "&TobranchName=" + etrdest.Text.ToString().Split('-')[1] + "&Mode=" + etrMode.Text.Split('-')[0] +
                                    "&VehicleType=" + etrVehicleType.Text + "&VehicleNo=" + System.Uri.EscapeDataString(etrVehicleNo.Text) + "&VendorCode=" + etrVendor.Text.Split('-')[0] + "&VendorAwbNo=" + System.Uri.EscapeDataString(etrVendorAwbNo.Text ?? "") + "&Remark=" + System.Uri.EscapeDataString(etrRemark.Text ?? "") +
                                    "&UserName="+UserName+"&AWBLIST=" + strAwblst + "";
                    string Generate = "";
                    try
                    {
                        // On a failed request this popup is closed and the error page opens.
                        Generate = await client.GetStringAsync(url + strmanifest + Create);
                    }
                    catch (HttpRequestException ex)
                    {
                        try
                        {
                            await PopupNavigation.Instance.PopAsync(true);
                        }
                        catch (Exception)
                        {

                        }
                        await Navigation.PushAsync(new Network(ex.Message));
                        return;
                    }

                    // The reply carries HasError, ManifestNo and Message; ManifestNo is used only
                    // for printing.
                    response = JsonConvert.DeserializeObject<GManifest>(Generate);
                    Error = response.HasError;
                    int ManifestNo = response.ManifestNo;
                    Message = response.Message;
                    if (Error)
                    {
                        await DisplayAlert("Error", Message, "Try Again");
                        action = "";
                        return;
                    }
                    else
                    {

                        // Giving the caller and its list view new empty collections clears the
                        // waybills just manifested from the calling page.
                        cm1.selectedManifests = new ObservableCollection<PendingManifestData>();

                        lstdata.ItemsSource = new ObservableCollection<PendingManifestData>();

                        await DisplayAlert("Manifest Generated", Message, "Close");
                        action = await DisplayActionSheet("Do you want print ?", "Cancel", null, "Yes", "No");
                        if (action == "Yes")
                        {
                            // Example: manifest 57 with origin DEL requests url +
                            // "ManifestPrint?ManifestNo=57&Location=DEL".
                            string getdata = ManifestNo + "&Location=" + Origin + "";
                            var uri = Android.Net.Uri.Parse(url + print + getdata);
                            var intent = new Intent(Intent.ActionView);
                            intent.SetDataAndType(uri, "application/pdf");
                            // NewTask is needed because the activity is started from the
                            // application context rather than from an activity.
                            intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.NewDocument);

                            try
                            {
                                // If no installed app can view the PDF, StartActivity throws and
                                // the message is shown; the form is still reset below.
                                Android.App.Application.Context.StartActivity(intent);
                            }
                            catch (Exception ex)
                            {
                                await DisplayAlert("Error", ex.Message, "Close");
                            }


                            // Both answers to the print question reset the same fields and the
                            // caller's count and weight labels to zero.
                            etrdest.Text = "";
                            etrMode.Text = "";
                            etrRemark.Text = "";
                            etrVehicleNo.Text = "";
                            etrVehicleType.Text = "";
                            etrVendor.Text = "";
                            etrVendorAwbNo.Text = "";
                            lblcount.Text = "0";
                            objdata = null;
                            wt.Text = "0";
                        }
                        else
                        {
                            etrdest.Text = "";
                            etrMode.Text = "";
                            etrRemark.Text = "";
                            etrVehicleNo.Text = "";
                            etrVehicleType.Text = "";
                            etrVendor.Text = "";
                            etrVendorAwbNo.Text = "";
                            lblcount.Text = "0";
                            objdata = null;
                            wt.Text = "0";
                        }


                    }
                }
                else
                {
                    await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
                }
                    
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
            // Runs on every path that leaves the try, closing this popup after success, error or
            // offline alert. The early return on a server error skips it, so the popup stays open
            // for another try; a failed request has closed it already.
            await PopupNavigation.Instance.PopAsync(true);
        }
        /// <summary>
        /// Closes the popup without sending anything; the pop is not awaited.
        /// </summary>
        private void BtnCancel_Clicked(object sender, EventArgs e)
        {
            PopupNavigation.Instance.PopAsync(true);
        }


        private void EtrVendor_TextChanged(object sender, AutoSuggestBoxTextChangedEventArgs e)
        {
            // The lists stay null until OnAppearing has loaded them; typing before that does
            // nothing.
            if (Objvendor == null)
                return;
            string vendor = etrVendor.Text;
            // Matches vendors whose name part, after the first '-', starts with the typed text,
            // ignoring case: "V1-Swift" matches "sw".
            etrVendor.ItemsSource = Objvendor.Where(a => a.Vendor.Split('-')[1].ToLower().StartsWith(vendor.ToLower())).Select(b => b.Vendor).ToList();

        }

        private void EtrMode_TextChanged(object sender, AutoSuggestBoxTextChangedEventArgs e)
        {
            if (prod == null)
                return;
            // Unlike the vendor filter this uses Contains, so typing "air" also matches a name
            // such as "Express Air".
            etrMode.ItemsSource = prod.Where(a => a.Getproduct.Split('-')[1].ToLower().Contains(etrMode.Text.ToLower())).Select(b => b.Getproduct).ToList();
        }

        private void Etrdest_TextChanged(object sender, AutoSuggestBoxTextChangedEventArgs e)
        {
            if (Objbranch == null)
                return;
            // Branch names are matched anywhere in the part after '-', ignoring case, in the same
            // way as products.
            etrdest.ItemsSource = Objbranch.Where(a => a.Location.Split('-')[1].ToLower().Contains(etrdest.Text.ToLower())).Select(b => b.Location).ToList();
        }
    }
}
