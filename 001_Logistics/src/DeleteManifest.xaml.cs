/*
 * Lets a user find manifests for the origin branch stored in application properties, then open a
 * delete popup for one of them. When the page appears, it loads the branch list from the server
 * into the destination autosuggest box. Each of the three search buttons builds a query for the
 * manifest number, the date or the destination, shows an indicator popup, fetches JSON and binds
 * the rows to the list. Device connectivity is checked before each network action, and a failed
 * request closes the indicator and navigates to a Network page showing the exception message.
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
    public partial class DeleteManifest : ContentPage
    {
        /// <summary>
        /// Every search URL is url + View + parameters, so manifest "M12" at origin "BLR" becomes
        /// "SearchManifest?ManifestNo=M12&amp;Date=&amp;Origin=BLR&amp;Dest=" after the company
        /// URL.
        /// </summary>
        private const string View = "SearchManifest?ManifestNo=";
        private const string UrlDest = "GetBranch";
        private List<ViewManifestData> lstView;
        private ObservableCollection<ViewManifestData> ViewManifests;
        private List<Branch> lstBranch;
        private ObservableCollection<Branch> Objbranch;

        private bool Connection = false;
        private string ind = "Updating...";
        string url = "";
        string OriginName = "";
        string user = "";
        string Origin = "";

        private readonly HttpClient client = new HttpClient();

        public DeleteManifest()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            // Properties is a dictionary read by key, so each of these keys must already be set
            // before the page is built; the "as string" casts give null for non-string values.
            OriginName = Application.Current.Properties["OrignName"] as string;
            user = Application.Current.Properties["lbluser"] as string;
            Origin = Application.Current.Properties["Origin"] as string;
            url = Application.Current.Properties["CompanyURL"] as string;
            this.Title = "Delete Manifest from " + OriginName;
        }

        /// <summary>
        /// Reports only whether the device has a network connection; it does not contact the
        /// server.
        /// </summary>
        public bool IsBlogReachableAndRunning()
        {
            var conn = Plugin.Connectivity.CrossConnectivity.Current;
            if (!conn.IsConnected)
                return false;
            return true;
        }

        protected async override void OnAppearing()
        {
            Connection = IsBlogReachableAndRunning();
            if (Connection)
            {
                string Pcontent1 = "";
                try
                {
                    // Only HttpRequestException is caught here, and the JSON is deserialized after
                    // the try block.
                    Pcontent1 = await client.GetStringAsync(url + UrlDest);
                }
                catch (HttpRequestException httpException)
                {
                    try
                    {
                        // OnAppearing pushes no indicator, so this pop may find nothing to close;
                        // the empty catch absorbs that.
                        await PopupNavigation.Instance.PopAsync();
                    }
                    catch (Exception) { }
                    await Navigation.PushAsync(new Network(httpException.Message));
                    return;
                }
                lstBranch = JsonConvert.DeserializeObject<List<Branch>>(Pcontent1);
                Objbranch = new ObservableCollection<Branch>(lstBranch);
                // The autosuggest box starts with every branch Location; EtrDest_TextChanged later
                // narrows this list.
                etrDest.ItemsSource = Objbranch.Select(a => a.Location).ToList();
                // The list and both inputs are reset every time the page appears, including on
                // return from the Network or POPUP pages.
                lstManifest.ItemsSource = null;
                etrDest.Text = "";
                etrManifest.Text = "";
            }
            else
            {
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
            // This runs after the alert when offline and after loading when online, but not when a
            // request fails, because that path returns early.
            base.OnAppearing();

        }

        private async void BtnFindManifest_Clicked(object sender, EventArgs e)
        {
            Connection = IsBlogReachableAndRunning();
            if (Connection)
            {
                await Navigation.PushPopupAsync(new Indicator(ind));
                // A manifest-number search sends Date and Dest empty.
                string date = etrManifest.Text + "&Date=&Origin=" + Origin + "&Dest=";
                string Pcontent2 = "";
                try
                {
                    Pcontent2 = await client.GetStringAsync(url + View + date);
                    // A malformed body fails like a lost connection; a null one lists nothing.
                    lstView = JsonConvert.DeserializeObject<List<ViewManifestData>>(Pcontent2) ?? new List<ViewManifestData>();
                }
                catch (Exception httpException)
                {
                    try
                    {
                        await PopupNavigation.Instance.PopAsync();
                    }
                    catch (Exception) { }
                    await Navigation.PushAsync(new Network(httpException.Message));
                    return;
                }
                // Each search replaces the bound collection rather than adding to the previous
                // results.
                ViewManifests = new ObservableCollection<ViewManifestData>(lstView);
                lstManifest.ItemsSource = ViewManifests;
                await PopupNavigation.Instance.PopAsync();
            }
            else
            {
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
        }

        private async void BtnDateFind_Clicked(object sender, EventArgs e)
        {
            Connection = IsBlogReachableAndRunning();
            if (Connection)
            {
                await Navigation.PushPopupAsync(new Indicator(ind));
                // The query starts with "&Date=" directly after "ManifestNo=", which leaves the
                // manifest number empty, and the date is sent as yyyy-MM-dd.
                string date = "&Date=" + Convert.ToDateTime(dpDate.Date).ToString("yyyy-MM-dd") + "&Origin=" + Origin + "&Dest=";
                string Pcontent3 = "";
                try
                {
                    Pcontent3 = await client.GetStringAsync(url + View + date);
                    lstView = JsonConvert.DeserializeObject<List<ViewManifestData>>(Pcontent3) ?? new List<ViewManifestData>();
                }
                catch (Exception httpException)
                {
                    try
                    {
                        await PopupNavigation.Instance.PopAsync();
                    }
                    catch (Exception) { }
                    await Navigation.PushAsync(new Network(httpException.Message));
                    return;
                }
                ViewManifests = new ObservableCollection<ViewManifestData>(lstView);
                lstManifest.ItemsSource = ViewManifests;
                await PopupNavigation.Instance.PopAsync();
            }
            else
            {
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
        }

        private async void BtnDestFind_Clicked(object sender, EventArgs e)
        {
            Connection = IsBlogReachableAndRunning();
            if (Connection)
            {
                await Navigation.PushPopupAsync(new Indicator(ind));
                // Only the text before the first hyphen is sent, so "12-North" sends Dest=12; text
                // with no hyphen is sent whole.
                string date = "&Date=&Origin=" + Origin + "&Dest=" + etrDest.Text.Split('-')[0];
                string Pcontent4 = "";
                try
                {
                    Pcontent4 = await client.GetStringAsync(url + View + date);
                    lstView = JsonConvert.DeserializeObject<List<ViewManifestData>>(Pcontent4) ?? new List<ViewManifestData>();
                }
                catch (Exception httpException)
                {
                    try
                    {
                        await PopupNavigation.Instance.PopAsync();
                    }
                    catch (Exception) { }
                    await Navigation.PushAsync(new Network(httpException.Message));
                    return;
                }
                ViewManifests = new ObservableCollection<ViewManifestData>(lstView);
                lstManifest.ItemsSource = ViewManifests;
                await PopupNavigation.Instance.PopAsync();
            }
            else
            {
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
        }

        private void Delete_Tapped(object sender, EventArgs e)
        {
            Connection = IsBlogReachableAndRunning();
            if (Connection)
            {
                // The row's tap gesture supplies the manifest number as its parameter.
                var ManifestNo = ((TappedEventArgs)e).Parameter.ToString();
                int CMD = 1;
                // The handler is synchronous, so the popup push is not awaited; CMD 1 is passed to
                // POPUP along with the manifest number.
                Navigation.PushPopupAsync(new POPUP(ManifestNo, CMD));
            }
            else
            {
                DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
        }

        private void EtrDest_TextChanged(object sender, dotMorten.Xamarin.Forms.AutoSuggestBoxTextChangedEventArgs e)
        {
            // Until OnAppearing has loaded branches, typing leaves the suggestions unchanged.
            if (Objbranch == null)
                return;
            // Matches the typed text, case-insensitively, against the part of each Location after
            // the first hyphen, so typing "nor" keeps "12-North".
            etrDest.ItemsSource = Objbranch.Where(a=>a.Location.Split('-')[1].ToLower().Contains(etrDest.Text.ToLower())).Select(b => b.Location).ToList();
        }

        private void BtnClear_Clicked(object sender, EventArgs e)
        {
            // Suggestions are emptied here, and the next text change rebuilds them from Objbranch;
            // the manifest list keeps its current rows.
            etrDest.ItemsSource = new ObservableCollection<ViewManifestData>();
            etrManifest.Text = "";
            etrDest.Text = "";
        }
    }
}
