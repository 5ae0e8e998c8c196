/*
 * Lists the runsheets for the stored origin between two picked dates, filters them by number as
 * the user types, and on a tap offers to open that runsheet's print PDF through an Android view
 * intent. The origin, user and server address come from Application.Current.Properties, read once
 * in the constructor. Each time the page appears the search reruns: it shows a loading popup,
 * fetches JSON, binds the list and count, then pops the popup. Filtering works over the last
 * fetched collection, so it does nothing until a search has succeeded.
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
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewDRS : ContentPage
    {
        bool Connection = false;
        List<RunsheetPackage> lstView;
        ObservableCollection<RunsheetPackage> ViewDrs;
        string ind = "Data loading...";
        string url = "";
        const string View = "ViewRunsheet?Location=";
        const string print = "Drsprint?DrsNo=";
        string OriginName = "";
        string user = "";
        string Origin = "";
       
        private readonly HttpClient client = new HttpClient();
        public ViewDRS()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);

            // A stored value of another type becomes null here rather than throwing; url and
            // Origin feed every request built below.
            OriginName = Application.Current.Properties["OrignName"] as string;
            user = Application.Current.Properties["lbluser"] as string;
            Origin = Application.Current.Properties["Origin"] as string;
            url = Application.Current.Properties["CompanyURL"] as string;
            Title = "SHOW RUNSHEET";
        }

        /// <summary>
        /// This only checks that the device reports a connection; whether the server answers is
        /// found out when the request fails.
        /// </summary>
        public bool IsBlogReachableAndRunning()
        {
            var status = Plugin.Connectivity.CrossConnectivity.Current;
            if (status.IsConnected == false)
            {
                return false;
            }
            return true;
        }

        protected override void OnAppearing()
        {
            // Passing nulls works because the handler never reads sender or e.
            BtnSearch_Clicked(null, null);
            base.OnAppearing();
        }

        private async void BtnSearch_Clicked(object sender, EventArgs e)
        {
            Connection = IsBlogReachableAndRunning();
            if (Connection == true)
            {
                await Navigation.PushPopupAsync(new Indicator(ind), true);

                // Both dates are sent as yyyy-MM-dd and appended after the origin, so the query
                // reads ViewRunsheet?Location=<origin>&Fromdt=<from>&Todate=<to>.
                string date = "&Fromdt=" + Convert.ToDateTime(dpFromDate.Date).ToString("yyyy-MM-dd") +
                    "&Todate=" + Convert.ToDateTime(dpToDate.Date).ToString("yyyy-MM-dd");
                string getdata = "";
                try
                {
                    getdata = await client.GetStringAsync(url + View + Origin + date);
                    // A malformed body fails like a lost connection; a null one lists nothing.
                    lstView = JsonConvert.DeserializeObject<List<RunsheetPackage>>(getdata) ?? new List<RunsheetPackage>();
                }
                catch (Exception ex)
                {
                    try
                    {
                        // Popping sits in its own try so a failed pop can't stop the Network page
                        // from showing the error.
                        await PopupNavigation.Instance.PopAsync(true);
                    }
                    catch (Exception) { }
                    await Navigation.PushAsync(new Network(ex.Message));
                    return;
                }
                
                // A fresh collection replaces the previous results each search, and the filter
                // reads from it.
                ViewDrs = new ObservableCollection<RunsheetPackage>(lstView);
                lstManifest.ItemsSource = ViewDrs;
                CountAwb.Text = " Total Count = " + ViewDrs.Count;
                await PopupNavigation.Instance.PopAsync(true);
            }
            else
            {
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The tapped item's parameter is the runsheet number, placed after DrsNo= with the
            // origin as Location.
            string runshit = (e as TappedEventArgs).Parameter.ToString();
            string action = await DisplayActionSheet("Do you want print ?", "Cancel", null, "Yes", "No");
            if (action == "Yes")
            {
                string getdata = runshit + "&Location=" + Origin;
                var uri = Android.Net.Uri.Parse(url + print + getdata);   //Android
                Android.Content.Intent intent = new Android.Content.Intent(Android.Content.Intent.ActionView);
                intent.SetDataAndType(uri, "application/pdf");
                // NewTask is needed because the activity is started from the application context,
                // not from an activity.
                intent.SetFlags(Android.Content.ActivityFlags.NewTask | Android.Content.ActivityFlags.ClearWhenTaskReset);
                try
                {
                    // If no installed app can show a PDF, StartActivity throws and the message
                    // appears in an alert.
                    Android.App.Application.Context.StartActivity(intent);
                }
                catch (Exception ex)
                {
                    await DisplayAlert("Error", ex.Message, "Close");
                }

            }
        }

        private void SbViewDRS_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (ViewDrs == null)
                return;

            var runshit = sbViewDRS.Text;
            // The match is a substring test on the number's text, so typing 12 keeps 120 and 312,
            // and empty text keeps every row. The list is bound to a lazy query, and the count
            // label keeps the unfiltered total.
            lstManifest.ItemsSource = ViewDrs.Where(ViewDrs => ViewDrs.DRSNO.ToString().Contains(runshit));
        }
    }
}
