/*
 * Builds a delivery runsheet on an Android device. When the page appears, it downloads the pending
 * shipments for the stored origin. It then moves shipments matching entered AWB numbers from that
 * pending list into selectedDRS, keeping the count and total weight labels in step. AWB numbers
 * passed to the constructor are replayed through the same find handler once the pending list has
 * loaded. The next button and row taps hand selectedDRS and the same label controls to popup
 * pages.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using Android.Content;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Connectivity;
using Logistics.Model;
using Android.Widget;

namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GenerateDRS : ContentPage
    {
        readonly HttpClient client = new HttpClient();
        /// <summary>
        /// Public and used directly as the list view's ItemsSource, so adding to it updates the
        /// displayed rows.
        /// </summary>
        public ObservableCollection<RunsheetPackage> selectedDRS = new ObservableCollection<RunsheetPackage>();
        ObservableCollection<RunsheetPackage> RecievAwbList = new ObservableCollection<RunsheetPackage>();
        bool Connection = false;
        private RemovePopup awb;
        private string ind = "Updating...";
        /// <summary>
        /// Relative endpoint, joined as CompanyURL + this + Origin to fetch pending shipments.
        /// </summary>
        private const string pending = "getpendingdrs?Origin=";
        string url = "";
        string OriginName = "";
        List<RunsheetPackage> lstRunsheet;
        decimal ActualWt = 0;
        ObservableCollection<RunsheetPackage> pendingDRS;
        string user = "";
        string Origin = "";
        ObservableCollection<string> selectedList = new ObservableCollection<string>();
        /// <summary>
        /// Reads the logged-in context from application properties, which must already be stored; a
        /// missing key makes the dictionary indexer throw, and a non-string value becomes null.
        /// </summary>
        public GenerateDRS(ObservableCollection<string> selected)
        {
            InitializeComponent();
            selectedList = selected;
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
            OriginName = Application.Current.Properties["OrignName"] as string;
            user = Application.Current.Properties["lbluser"] as string;
            Origin = Application.Current.Properties["Origin"] as string;
            url = Application.Current.Properties["CompanyURL"] as string;
        }
        /// <summary>
        /// Reports only whether the device has a network connection, not whether the server
        /// answers.
        /// </summary>
        public Boolean IsBlogReachableAndRunning()
        {
            var connectivity = CrossConnectivity.Current;
            if (!connectivity.IsConnected)
                return false;
            else
                return true;
        }
        protected override async void OnAppearing()
        {
            Connection = IsBlogReachableAndRunning();

            if (Connection == true)
            {
                lblHeading.Text = "Runsheet From " + OriginName;
                // The busy indicator pushed here is popped on both the failure and the success
                // path below.
                await Navigation.PushPopupAsync(new Indicator(ind));

                string content = "";
                try
                {
                    content = await client.GetStringAsync(url + pending + Origin);
                }
                catch (HttpRequestException httpe)
                {
                    try
                    {
                        // Popping can fail if no popup is open; the error is swallowed so the
                        // Network page is still shown.
                        await PopupNavigation.Instance.PopAsync(true);
                    }
                    catch (Exception) { }
                    await Navigation.PushAsync(new Network(httpe.Message));
                    return;
                }

                lstRunsheet = JsonConvert.DeserializeObject<List<RunsheetPackage>>(content);
                pendingDRS = new ObservableCollection<RunsheetPackage>(lstRunsheet);

                // Each preselected AWB is written into the search bar before calling the handler
                // synchronously, because BtnFind_Clicked reads its input from sbAwbno.Text.
                foreach (var i in selectedList)
                {
                    sbAwbno.Text = i;
                    BtnFind_Clicked(null, null);
                }
                // Cleared so a later OnAppearing does not replay the same numbers; repeats would
                // otherwise only raise "Already Added" toasts.
                selectedList = new ObservableCollection<string>();
                await PopupNavigation.Instance.PopAsync(true);
            }
            else
            {
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
            base.OnAppearing();
        }
        private void BtnFind_Clicked(object sender, EventArgs e)
        {
            Connection = IsBlogReachableAndRunning();

            if (Connection == true)
            {
                string awbno = sbAwbno.Text;
                try
                {
                    Boolean found = false;

                    // Duplicate check uses exact, case-sensitive string equality on AwbNo.
                    var added = from selectedDRS in this.selectedDRS where selectedDRS.AwbNo.Equals(awbno) select selectedDRS;
                    if (added.Count() != 0)
                    {
                        Toast.MakeText(Android.App.Application.Context, "Already Added", ToastLength.Short).Show();

                        sbAwbno.Text = "";
                        sbAwbno.Focus();
                        return;
                    }

                    var matches = from pendingDRS in this.pendingDRS where pendingDRS.AwbNo.Equals(awbno) select pendingDRS;

                    // The break means only the first pending shipment with this AWB is added.
                    foreach (var i in matches)
                    {
                        this.selectedDRS.Add(i);

                        // Requires lblWeight to hold a parseable decimal. For example, "1.250"
                        // plus a weight of 0.5 gives "1.750"; the format keeps at least one
                        // integer digit and three decimals.
                        lblWeight.Text = (decimal.Parse(lblWeight.Text) + i.ActualWt).ToString("###########0.000");
                        found = true;
                        sbAwbno.Text = "";
                        sbAwbno.Focus();
                        break;
                    }
                    CountAwb.Text = this.selectedDRS.Count.ToString();
                    lstViewList.ItemsSource = this.selectedDRS;

                    if (found == false)
                    {
                        // Not awaited, so the search bar is cleared while the alert is still
                        // showing.
                        DisplayAlert("Search", "Shipment not found", "ok");

                        sbAwbno.Text = "";
                        sbAwbno.Focus();
                    }
                }
                catch (Exception ex)
                {
                    DisplayAlert("Error", ex.Message, "ok");
                }
            }
            else
            {
                DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
        }
        
        private void BtnNext_Clicked(object sender, EventArgs e)
        {
            Connection = IsBlogReachableAndRunning();

            if (Connection == true)
            {
                // The popup receives the selection and the labels it may need to reset, plus this
                // page.
                if (selectedDRS.Count > 0)
                    Navigation.PushPopupAsync(new RunsheetPopup(selectedDRS, lstViewList, CountAwb, lblWeight, this));
                else
                    DisplayAlert("Oops !", "Find At Least One Shipment Number", "ok");
            }
            else
            {
                DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Uses the connection state from the last check rather than testing again.
            if (Connection == true)
            {
                // The tap parameter carries the AWB number bound to the tapped row.
                string Awbno = ((TappedEventArgs)e).Parameter.ToString();
                int ModPkg = 2;
                Navigation.PushPopupAsync(new DRSModifyPOPUP(ModPkg, Awbno, lstViewList, CountAwb, selectedDRS, lblWeight, 0));
            }
            else
            {
                DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            } 
        }
    }
}
