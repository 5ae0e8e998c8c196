/*
 * Loads and shows a list of runsheet items for a returns page. On appearing, it reads the company
 * URL, user, company code and origin from the application properties and shows a loading popup. It
 * then fetches a permission record for the company and uses its flags to choose which runsheet
 * endpoint to call. The result fills the list view and the count label. Tap handlers dial or text
 * a contact, open the RTO page for a matching AWB, or filter the list by AWB text, all working
 * from the loaded list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System.Linq;
using Rg.Plugins.Popup.Services;
using Newtonsoft.Json;
using Brinovo;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System.Net.Http;
using Plugin.Connectivity;
using Logistics.Model;

namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RTOPending : ContentPage
    {
        /// <summary>
        /// Read once in the constructor, then sent as the DestManifest query value for the
        /// RunSheet1 and RunSheet2 endpoints.
        /// </summary>
        string Origin = "";
        private string ind = "Data loading...";
        string url = "";
        private PermissionMast mast;
        /// <summary>
        /// The company code is URL-escaped and appended to this URL, and the response is
        /// deserialized into PermissionMast.
        /// </summary>
        const string QualevioUrl = "http://www.permission-service.example/webapi/Mobile.svc/QualevioApi/GetPermission?CompanyID=";
        private readonly HttpClient _client = new HttpClient();
        /// <summary>
        /// _posts is the collection bound to the list on load, while posts stays the full list used
        /// for searching and for the AWB lookup in OnUpdateClick.
        /// </summary>
        private ObservableCollection<RunSheet> _posts;
        private List<RunSheet> posts;
        public RTOPending()
        {
            InitializeComponent();

            NavigationPage.SetHasBackButton(this, false);
            NavigationPage.SetHasNavigationBar(this, false);
            Origin = Application.Current.Properties["Origin"] as string;

        }
        protected async override void OnAppearing()
        {
            CheckConnectvity();
            url = Application.Current.Properties["CompanyURL"] as string;
            string user = Application.Current.Properties["lbluser"] as string;
            string code = Application.Current.Properties["CompanyCode"] as string;
            await Navigation.PushPopupAsync(new Indicator(ind), true);
            // The connectivity check above only warns; offline, this request fails and the
            // error page opens.
            try
            {
                var per = await _client.GetStringAsync(QualevioUrl + Uri.EscapeDataString(code ?? ""));
                mast = JsonConvert.DeserializeObject<PermissionMast>(per);
            }
            catch (Exception ex)
            {
                await PopupNavigation.Instance.PopAsync(true);
                await Navigation.PushAsync(new Network(ex.Message));
                return;
            }
            var BookingToPod = mast.BookingToPod;
            var ManifestToPod = mast.ManifestToPod;
            var InscanToPod = mast.InscanToPod;
            var content = "";


            try
            {
                // The flags are checked in order and the first one equal to 1 wins. For example,
                // BookingToPod 0 and ManifestToPod 1 calls RunSheet1 with the origin, whatever
                // InscanToPod holds. If no flag is 1, the runsheet is filtered by the logged-in
                // user.
                if (BookingToPod.Equals(1))
                {
                    content = await _client.GetStringAsync(url + "RunSheet");
                }
                else if (ManifestToPod.Equals(1))
                {
                    content = await _client.GetStringAsync(url + "RunSheet1?DestManifest=" + Uri.EscapeDataString(Origin ?? ""));
                }
                else if (InscanToPod.Equals(1))
                {
                    content = await _client.GetStringAsync(url + "RunSheet2?DestManifest=" + Uri.EscapeDataString(Origin ?? ""));
                }
                else
                    content = await _client.GetStringAsync(url + "Runsheet?mobile=" + Uri.EscapeDataString(user ?? ""));
            }
            catch (HttpRequestException ex)
            {
                try
                {
                    // Closing the popup is wrapped in its own try, so a failed pop shows an alert
                    // and the error page is still pushed.
                    await PopupNavigation.Instance.PopAsync(true);
                }
                catch (Exception e)
                {
                    // Error: Pop page is not support
                    await DisplayAlert("Login Error", e.Message, "OK");
                }
                await Navigation.PushAsync(new Network(ex.Message));
                return;
            }

            // The same deserialized list supplies the bound collection and the number shown in
            // CountAwb.
            posts = JsonConvert.DeserializeObject<List<RunSheet>>(content);
            _posts = new ObservableCollection<RunSheet>(posts);
            lstViewList.ItemsSource = _posts;
            CountAwb.Text = posts.Count.ToString();
            await PopupNavigation.Instance.PopAsync(true);

            base.OnAppearing();
        }

        /// <summary>
        /// DisplayAlert is not awaited here, so OnAppearing carries on at once while the alert is
        /// showing.
        /// </summary>
        void CheckConnectvity()
        {

            if (CrossConnectivity.Current.IsConnected)
            {
            }
            else
            {
                DisplayAlert("Message", "Please Check Internet Connection", "ok");
            }
        }
        private async void OnCallClick(object sender, EventArgs e)
        {
            // If permission isn't granted, a request is made, and the dialer is opened after it
            // returns.
            var phone = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Phone);
            if (phone != PermissionStatus.Granted)
            {
                await CrossPermissions.Current.RequestPermissionsAsync(Permission.Phone);
            }
            // The tap parameter is the contact number. For example, "12345" becomes
            // "tel:+9112345".
            string contactno = ((TappedEventArgs)e).Parameter.ToString();
            Device.OpenUri(new System.Uri("tel:+91" + contactno));
        }
        private async void OnMessageClick(object sender, EventArgs e)
        {
            var phone = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Phone);
            if (phone != PermissionStatus.Granted)
            {
                await CrossPermissions.Current.RequestPermissionsAsync(Permission.Phone);
            }
            string contactno = ((TappedEventArgs)e).Parameter.ToString();
            // Opens the SMS app for the number with a fixed greeting as the message body.
            Device.OpenUri(new System.Uri("sms:+91" + contactno + "?body=Hello Qualevio"));
        }
        private void OnUpdateClick(object sender, EventArgs e)
        {
            // Matches the tapped AWB exactly and opens RTO for the first matching item. If nothing
            // matches, nothing happens.
            var clicked = ((TappedEventArgs)e).Parameter.ToString();
            foreach (var i in posts)
            {
                if (i.AWBNumber.Equals(clicked))
                {
                    Navigation.PushAsync(new RTO(i));
                    break;
                }
            }

        }
        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            var keyword = sbAwbNo.Text;
            // Filters from the full posts list each time, so deleting characters widens the
            // results again. The Contains match is case-sensitive.
            lstViewList.ItemsSource = posts.Where(posts => posts.AWBNumber.Contains(keyword));
        }
    }
}
