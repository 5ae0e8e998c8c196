/*
 * Collects the vehicle number, delivery person, mobile number and area for a delivery runsheet in
 * a popup, then hands them to ResultPage together with the package list and labels supplied by
 * GenerateDRS. Each time the popup appears, it fetches the employees for the stored origin. It
 * fills the auto-suggest box with their names, narrows the suggestions as text is typed, and
 * copies the chosen person's mobile number into its field. The create button checks the three
 * required fields and connectivity before opening ResultPage and closing the popup.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Extensions;
using Logistics.Model;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RunsheetPopup : PopupPage
    {
        private string user = "";
        private string url = "";
        /// <summary>
        /// Refreshed by OnAppearing and again by BtnDRS_Clicked, so each check reflects
        /// connectivity at that moment.
        /// </summary>
        private bool Connection = false;
        private const string UrlEmployee = "employee?Origin=";
        private string Origin = "";
        private string OriginName = "";
        private string UserName = "";
        /// <summary>
        /// Text shown by the busy indicator popup while employees load.
        /// </summary>
        private string ind = "Updating...";
        private const string print = "ManifestPrint?ManifestNo=";
        private const string strmanifest = "Manifest?Origin=";
        private ObservableCollection<RunsheetPackage> AwbList = new ObservableCollection<RunsheetPackage>();
        private ListView lstdata = new ListView();
        private Label lblcount = new Label();
        private ObservableCollection<RunsheetPackage> objdata = new ObservableCollection<RunsheetPackage>();
        private GManifest response;
        private readonly HttpClient client = new HttpClient();
        /// <summary>
        /// Stays null until OnAppearing finishes a fetch, and the text handler returns early until
        /// then.
        /// </summary>
        private ObservableCollection<DeliveryBoy> Objemp;
        private List<DeliveryBoy> lstEmp;
        private Label wt;
        public  GenerateDRS Page;

        /// <summary>
        /// The caller's collection is stored in both AwbList and objdata, so both fields refer to
        /// one object. lblAwb starts with the count label's current text.
        /// </summary>
        public RunsheetPopup(ObservableCollection<RunsheetPackage> list, ListView lst, Label count, Label ActualWt, GenerateDRS page)
        {
            InitializeComponent();
            // These session values are read once per popup, using the property keys exactly as
            // spelled. Each `as string` cast gives null for a non-string value.
            UserName = Application.Current.Properties["Name"] as string;
            user = Application.Current.Properties["lbluser"] as string;
            Origin = Application.Current.Properties["Origin"] as string;
            url = Application.Current.Properties["CompanyURL"] as string;
            OriginName = Application.Current.Properties["OrignName"] as string;
            AwbList = list;
            lstdata = lst;
            lblcount = count;
            lblAwb.Text = lblcount.Text;
            objdata = list;
            wt = ActualWt;
            Page = page;
        }

        /// <summary>
        /// Reports only whether the device has a network connection, and makes no request to any
        /// server.
        /// </summary>
        public bool IsBlogReachableAndRunning()
        {
            var connectivity = Plugin.Connectivity.CrossConnectivity.Current;

            if (!connectivity.IsConnected)
            {
                // No internet connection
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs on every appearance, so the employee list is fetched again each time the popup is
        /// shown.
        /// </summary>
        protected async override void OnAppearing()
        {
            Connection = IsBlogReachableAndRunning();

            if (Connection)
            {

                #region Validate Code
                await Navigation.PushPopupAsync(new Indicator(ind), true);

                var Pcontent = "";
                try
                {
                    // The request URL is CompanyURL, then "employee?Origin=", then the origin; for
                    // origin "D1" the query ends "employee?Origin=D1".
                    Pcontent = await client.GetStringAsync(url + UrlEmployee + Origin);
                    lstEmp = Newtonsoft.Json.JsonConvert.DeserializeObject<List<DeliveryBoy>>(Pcontent);
                }
                catch (System.Exception ex)
                {
                    try
                    {
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                    }
                    catch (System.Exception )
                    {

                    }
                    // On a failed fetch, the exception message is shown on a Network page pushed
                    // onto the navigation stack.
                    await Navigation.PushAsync(new Network(ex.Message));
                }

                // A null reply lists nothing; if the request failed or its body was no JSON list,
                // the list falls back to empty and the box shows no suggestions.
                Objemp = new ObservableCollection<DeliveryBoy>(lstEmp ?? new List<DeliveryBoy>());

                // Starts with every name, before any filtering.
                etrDeliveryBoy.ItemsSource = Objemp.Select(a => a.Name).ToList();
                // This pops the indicator pushed above; on the failure path it was already popped,
                // so this closes this popup and leaves the Network page in view.
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);

                #endregion
            }
            else
            {
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }

            // The base handler runs only after the fetch, or the alert, has been awaited.
            base.OnAppearing();
        }

        private void EtrDeliveryBoy_TextChanged(object sender, dotMorten.Xamarin.Forms.AutoSuggestBoxTextChangedEventArgs e)
        {
            if (Objemp == null)
                return;
            // Matching ignores case and looks for a substring anywhere in the name, so typing "ra"
            // keeps both "Ravi" and "Kiran".
            etrDeliveryBoy.ItemsSource = Objemp.Where(a => a.Name.ToLower().Contains(etrDeliveryBoy.Text.ToLower())).Select(a => a.Name).ToList();
        }

        private void EtrDeliveryBoy_SuggestionChosen(object sender, dotMorten.Xamarin.Forms.AutoSuggestBoxSuggestionChosenEventArgs e)
        {
            // The chosen text is compared to each name ignoring case, and the first full match
            // supplies the mobile number.
            var mobile = Objemp.Where(a => a.Name.ToLower().Equals(etrDeliveryBoy.Text.ToLower())).ToList().First().Mobile;
            etrMobile.Text = mobile.ToString();
        }

        private async void BtnDRS_Clicked(object sender, System.EventArgs e)
        {
            // Checks run in this order and stop at the first empty field, and area is optional.
            if (string.IsNullOrEmpty(etrVehicleNo.Text))
            {
                await DisplayAlert("Error", "Requird Vehicle Number", "ok");
                etrVehicleNo.Focus();
                return;
            }
            if (string.IsNullOrEmpty(etrDeliveryBoy.Text))
            {
                await DisplayAlert("Error", "Requird Delivery Boy", "ok");
                etrDeliveryBoy.Focus();
                return;
            }
            if (string.IsNullOrEmpty(etrMobile.Text))
            {
                await DisplayAlert("Error", "Requird Mobile Number", "ok");
                return;
            }

            var vehicle = etrVehicleNo.Text;
            var boyname = etrDeliveryBoy.Text;
            var number = etrMobile.Text;
            var area = etrArea.Text;
            Connection = IsBlogReachableAndRunning();
            if (Connection)
            {
                // ResultPage gets references to the same list view, collections, labels and
                // GenerateDRS page, not copies. The popup is closed only after that page has been
                // pushed.
                await Navigation.PushAsync(new ResultPage(lstdata, AwbList, vehicle, boyname, number, area, lblcount,wt,Page));
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
            }
            else
            {
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
           
            
        }

        private void BtnCancel_Clicked(object sender, System.EventArgs e)
        {
            // Closes the top popup without awaiting it.
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
         
        }
    }
}
