/*
 * Lists the manifests for a stored origin between two picker dates, lets the user filter them by
 * number and opens a print PDF for a tapped manifest. Each time the page appears it reruns the
 * search. The search checks connectivity, shows a loading popup, requests JSON from the company
 * URL, binds the result to the list view and closes the popup. The search box filters the last
 * fetched collection without a new request. Settings are read once from application properties in
 * the constructor.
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
    public partial class ViewManifest : ContentPage
    {
        bool Connection = false;
        string ind = "Data loading...";
        /// <summary>
        /// Query prefixes appended directly to the company URL; the values that follow are inserted
        /// without escaping.
        /// </summary>
        const string View = "ViewManifest?Location=";
        const string print = "ManifestPrint?ManifestNo=";
        string url = "";
        string OriginName = "";
        /// <summary>
        /// One client is reused for every search on this page.
        /// </summary>
        readonly HttpClient client = new HttpClient();
        List<ViewManifestData> lstView;
        ObservableCollection<ViewManifestData> ViewManifests;
        bool Connetion = false;
        string user = "";
        string Origin = "";
        public ViewManifest()
        {
            NavigationPage.SetHasNavigationBar(this, false);

            InitializeComponent();
            // The properties indexer throws if a key is absent; a value that isn't a string
            // becomes null.
            OriginName = Application.Current.Properties["OrignName"] as string;
            user = Application.Current.Properties["lbluser"] as string;
            Origin = Application.Current.Properties["Origin"] as string;
            url = Application.Current.Properties["CompanyURL"] as string;
            Title = "SHOW MANIFEST";

        }
        public bool IsBlogReachableAndRunning()
        {
            var connectivity = Plugin.Connectivity.CrossConnectivity.Current;

            if (!connectivity.IsConnected)
            {
                return false;
            }
            return true;
        }
        protected override void OnAppearing()
        {
            // The handler reads neither argument, so nulls are fine; being async void, it returns
            // to this method at its first await.
            BtnSearch_Clicked(null, null);
            base.OnAppearing();
        }
        private async void BtnSearch_Clicked(object sender, EventArgs e)
        {
            Connetion = IsBlogReachableAndRunning();
            if (Connetion)
            {
                await Navigation.PushPopupAsync(new Indicator(ind), true);
                // Both dates use zero-padded year-month-day, giving a query like
                // &Fromdt=YYYY-MM-DD&Todate=YYYY-MM-DD.
                string date = "&Fromdt=" + Convert.ToDateTime(dpFromDate.Date).ToString("yyyy-MM-dd") + "&Todate=" + Convert.ToDateTime(dpToDate.Date).ToString("yyyy-MM-dd");
                var data = "";
                try
                {
                    data = await client.GetStringAsync(url + View + Origin + date);
                    // A malformed body fails like a lost connection; a null one lists nothing.
                    lstView = JsonConvert.DeserializeObject<List<ViewManifestData>>(data) ?? new List<ViewManifestData>();
                }
                catch (Exception ex)
                {
                    // Closing the popup is guarded so a failure there can't stop the error page
                    // from opening.
                    try
                    {
                        await PopupNavigation.Instance.PopAsync(true);
                    }
                    catch
                    (Exception)
                    {

                    }
                    await Navigation.PushAsync(new Network(ex.Message));
                    // Returning here leaves the previously bound list and count unchanged.
                    return;
                }

                // The collection is kept so that filtering always starts from the full fetched
                // set.
                ViewManifests = new ObservableCollection<ViewManifestData>(lstView);
                lstManifest.ItemsSource = ViewManifests;
                CountAwb.Text = " Total Count = " + ViewManifests.Count.ToString();

                await PopupNavigation.Instance.PopAsync(true);
            }
            else
            {
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
        }
        private void SbViewManifest_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (ViewManifests == null)
                return;

            string manifest = sbViewManifest.Text;
            // An empty search text matches every item and restores the full list; matching is
            // case-sensitive. The result is a lazy query that is evaluated when the list view
            // enumerates it.
            lstManifest.ItemsSource = ViewManifests.Where(ViewManifests => ViewManifests.ManifestNo.ToString().Contains(manifest));
        }


        private async void ViewPrint_Tapped(object sender, EventArgs e)
        {
            // The parameter is the tap gesture's command parameter.
            string manifest = ((TappedEventArgs)e).Parameter.ToString();
            string action = await this.DisplayActionSheet("Do you want print ?", "Cancel", null, "Yes", "No");
            // Only "Yes" continues; "No", "Cancel" or dismissing the sheet does nothing.
            if (action == "Yes")
            {
                var getdata = manifest + "&Location=" + Origin;
                var uri = Android.Net.Uri.Parse(url + print + getdata);
                var intent = new Android.Content.Intent(Android.Content.Intent.ActionView);
                intent.SetDataAndType(uri, "application/pdf");
                // NewTask is needed because the activity is started from the application context
                // rather than from an activity.
                intent.SetFlags(Android.Content.ActivityFlags.NewTask | Android.Content.ActivityFlags.ClearWhenTaskReset);
                try
                {
                    // This throws when no installed app can view a PDF; the catch reports that to
                    // the user.
                    Android.App.Application.Context.StartActivity(intent);
                }
                catch (System.Exception ex)
                {
                    await DisplayAlert("Error", ex.Message, "Close");
                }

            }
        }
    }
}
