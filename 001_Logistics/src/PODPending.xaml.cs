/*
 * Lists run sheet entries awaiting proof of delivery. Each time the page appears, it checks
 * connectivity and fetches the company permission record. It then uses that record's flags to pick
 * one of four run sheet endpoints and binds the deserialized list, with its count, to the view.
 * Tap handlers dial or text a contact number, or open the POD page for the tapped AWB, and the
 * search bar filters the loaded list. The posts field is shared by loading, update and search, so
 * those handlers only act on data from the latest completed OnAppearing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using Brinovo;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Logistics.Model;

namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PODPending : ContentPage
    {
        #region Declaration
        /// <summary>
        /// Origin is read once in the constructor and sent as the DestManifest query value; ind is
        /// the text shown in the loading popup.
        /// </summary>
        private string Origin = "", ind= "Data loading...", url = "";
        bool Connection = false;
        private PermissionMast mast;
        /// <summary>
        /// client serves only the permission service, while _client serves the company run sheet
        /// endpoints built from url.
        /// </summary>
        readonly HttpClient client = new HttpClient();
        const string QualevioUrl = "http://permissions.example/webapi/Mobile.svc/QualevioApi/GetPermission?CompanyID=";
        readonly HttpClient _client = new HttpClient();
        /// <summary>
        /// _posts is the collection bound to the list, and posts is the raw list used for lookup
        /// and search.
        /// </summary>
        ObservableCollection<Brinovo.RunSheet> _posts;
        List<Brinovo.RunSheet> posts;
        #endregion

        #region Constructor
        public PODPending()
        {
            InitializeComponent();
            NavigationPage.SetHasBackButton(this, false);
            NavigationPage.SetHasNavigationBar(this, false);
            // The indexer throws if the Origin key is absent, and "as string" yields null if the
            // stored value is not a string.
            Origin = Application.Current.Properties["Origin"] as string;
        }
        #endregion

        #region InternetConnection
        public bool IsBlogReachableAndRunning()
        {
            var connection = CrossConnectivity.Current;
            // Reflects only the plugin's connection state and contacts no server.
            if (connection.IsConnected==false)
            {
                return false;
            }
            return true;
        }
        #endregion

        #region Appearing
        protected override async void OnAppearing()
        {
            url = Application.Current.Properties["CompanyURL"] as string;
            var user = Application.Current.Properties["lbluser"] as string;
            Connection = IsBlogReachableAndRunning();
            if (Connection)
            {
                var code = Application.Current.Properties["CompanyCode"] as string;
                // This popup is popped on the success path and in both failure branches before
                // leaving, so it does not stay on screen.
                await Navigation.PushPopupAsync(new Indicator(ind), true);
                try
                {
                    var contnt = await client.GetStringAsync(QualevioUrl + code);
                    mast = JsonConvert.DeserializeObject<PermissionMast>(contnt);
                }
                catch (Exception ex)
                {
                    await PopupNavigation.Instance.PopAsync(true);
                    await Navigation.PushAsync(new Network(ex.Message));
                    return;
                }
                var BookToPod = mast.BookingToPod;
                var ManToPod = mast.ManifestToPod;
                var InToPod = mast.InscanToPod;
                string content="";
                #region Runsheet
                try
                {
                    // The flags are tested in order and the first equal to 1 wins; for example,
                    // BookingToPod 0 with ManifestToPod 1 and InscanToPod 1 requests RunSheet1
                    // with Origin. If none is 1, the list is fetched per user mobile.
                    if (BookToPod.Equals(1))
                    {
                        content = await _client.GetStringAsync(url + "RunSheet");
                    }
                    else if (ManToPod.Equals(1))
                    {
                        content = await _client.GetStringAsync(url + "RunSheet1?DestManifest=" + Origin);
                    }
                    else if (InToPod.Equals(1))
                    {
                        content = await _client.GetStringAsync(url + "RunSheet2?DestManifest=" + Origin);
                    }
                    else
                    content = await _client.GetStringAsync(url + "Runsheet?mobile=" + user);
                }
                catch (HttpRequestException ex)
                {
                    // The pop is wrapped separately so a failed pop shows an alert but still lets
                    // the page navigate to the Network page.
                    try
                    {
                        await PopupNavigation.Instance.PopAsync(true);
                    }
                    catch (Exception ex1)
                    {
                        await DisplayAlert("LoginError", ex1.Message, "OK");
                    }
                    await Navigation.PushAsync(new Network(ex.Message));
                    base.OnAppearing();
                    return;
                }
                // posts is replaced on every appearance, so earlier search or update state refers
                // to the new list afterwards.
                posts = JsonConvert.DeserializeObject<List<Brinovo.RunSheet>>(content);
                #endregion
                _posts = new ObservableCollection<Brinovo.RunSheet>(posts);
                lstViewList.ItemsSource = _posts;
                // The count shows the full loaded list and is not changed by search filtering.
                CountAwb.Text = posts.Count.ToString();
                await PopupNavigation.Instance.PopAsync(true);
            }
            else
            {
                // The Retry button only dismisses the alert, and loading runs again on the next
                // appearance.
                await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
            base.OnAppearing();
        }
        #endregion

        #region Event_Events
        private async void OnCallClick(Object sender, EventArgs e)
        {
            var phone = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Phone);
            if (phone != PermissionStatus.Granted)
            {
                await CrossPermissions.Current.RequestPermissionsAsync(Permission.Phone);
            }
            // The tap gesture's parameter carries the contact number, which is prefixed with +91
            // before dialing.
            string contactno = ((TappedEventArgs)e).Parameter.ToString();
            Device.OpenUri(new Uri("tel:+91" + contactno));
        }
        private async void OnMessageClick(Object sender, EventArgs e)
        {
            var phone = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Phone);
            if (phone != PermissionStatus.Granted)
            {
                await CrossPermissions.Current.RequestPermissionsAsync(Permission.Phone);
            }
            string contactno = ((TappedEventArgs)e).Parameter.ToString();
            // Opens the messaging app with the number and a prefilled body.
            Device.OpenUri(new Uri("sms:+91" + contactno + "?body=Hello Qualevio"));
        }
        private void OnUpdateClick(Object sender, EventArgs e)
        {
            var clicked = ((TappedEventArgs)e).Parameter.ToString();
            // The first AWB match wins and break stops the scan, so duplicate AWB numbers open
            // only the earliest entry. Connectivity is checked only once a match is found.
            foreach (var item in posts)
            {
                if (item.AWBNumber.Equals(clicked))
                {
                    Connection = IsBlogReachableAndRunning();
                    if (Connection)
                    {
                        Navigation.PushAsync(new POD(item));
                    }
                    else
                    {
                        DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
                    }
                    break;
                }
            }
        }
        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            // posts stays null until OnAppearing has loaded it; typing before that does nothing.
            if (posts == null)
                return;
            string keyword = sbAwbNo.Text;
            // The filter uses case-sensitive substring matching, and an empty keyword matches
            // every entry. The bound source becomes a plain sequence rather than _posts.
            lstViewList.ItemsSource = this.posts.Where(posts => posts.AWBNumber.Contains(keyword));
        }
        #endregion
    }
}
