/*
 * Builds the home menu of a logistics app. Each time the page appears, it fetches a company-wide
 * permission record and a per-user permission record over HTTP, shows or hides menu tiles from the
 * company flags, and loads the last saved profile picture from a local SQLite file. Each tile
 * handler then checks three things in order: the company flag (otherwise an "under construction"
 * toast), device connectivity (otherwise an alert), and the user flag (otherwise a "permission
 * required" toast). Only then does it push the target page. The constructor reads login values
 * that must already be stored in Application.Current.Properties.
 */
using Logistics.Model;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using SQLite;
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeDetail : ContentPage
    {
        /// <summary>
        /// One HttpClient instance is shared by both permission requests in OnAppearing and reused
        /// on every appearance.
        /// </summary>
        private readonly HttpClient client = new HttpClient();
        /// <summary>
        /// Opened anew in OnAppearing each time the page appears. It is only used to read the
        /// profile picture.
        /// </summary>
        private SQLiteConnection con;
        /// <summary>
        /// Shared by all tap handlers. It holds the result of the most recent connectivity check
        /// and is overwritten before each use.
        /// </summary>
        Boolean Connetion = false;
        /// <summary>
        /// Company-level feature flags, set in OnAppearing. A value of 1 enables a tile; any other
        /// value hides it and makes its handler show the "under construction" message.
        /// </summary>
        PermissionMast mast;
        /// <summary>
        /// Per-user flags, set in OnAppearing. A value of 1 lets the user open a feature the
        /// company has enabled; anything else shows the "permission required" toast.
        /// </summary>
        UserPermission user;
        string username = "";
        string Origin = "";
        string ind = "Data loading...";
        /// <summary>
        /// The company code is escaped and appended directly after the trailing "CompanyID=".
        /// </summary>
        const string url = "http://www.logistics-api.example/webapi/Mobile.svc/QualevioApi/GetPermission?CompanyID=";
        /// <summary>
        /// Base address taken from the "CompanyURL" property. It is concatenated directly with
        /// urlPermit, so it must already end with whatever separator the route needs.
        /// </summary>
        string url1 = "";
        const string urlPermit = "getUserPermission?Location=";
        /// <summary>
        /// The application context, rather than an activity context, is what every Toast.MakeText
        /// call here uses.
        /// </summary>
        Android.Content.Context context = Android.App.Application.Context;
        /// <summary>
        /// Shown when the company flag for a feature is not 1.
        /// </summary>
        private string message = "Sorry, This is under construction";
        /// <summary>
        /// Shown when the company has the feature enabled but the user's flag is not 1.
        /// </summary>
        private string message1 = "Permission required from branch admin";
        Android.Widget.ToastLength duration = Android.Widget.ToastLength.Short;
        const int BadgeNotificationId = int.MinValue;
        public HomeDetail()
        {
            InitializeComponent();
            // The indexer throws if "Name" was never stored, and ToString throws if it is null, so
            // this page must only be created after those values are set. Using "as string" on the
            // next lines yields null for a non-string value instead of throwing.
            this.lblName.Text = (Application.Current.Properties["Name"]).ToString().ToUpper();
            url1 = Application.Current.Properties["CompanyURL"] as string;
            username = Application.Current.Properties["lbluser"] as string;
            Origin = Application.Current.Properties["Origin"] as string;
        }
        protected override bool OnBackButtonPressed()
        {
            // The override must return synchronously, so the confirmation dialog is queued on the
            // main thread. Returning true below consumes the back press, so the page is never
            // popped by the hardware back button.
            Device.BeginInvokeOnMainThread(async () =>
            {
                var result = await DisplayAlert("Alert!", "Do you really want to exit the application ?", "Yes", "No");
                if (result)
                {
                    // Choosing "Yes" ends the whole app process rather than navigating back.
                    Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
                }
            });
            return true;
        }
        /// <summary>
        /// Runs on every appearance, including when returning from a feature page, so both
        /// permission records and tile visibility are refreshed each time.
        /// </summary>
        protected async override void OnAppearing()
        {
            var code = Application.Current.Properties["CompanyCode"] as string;
            // Shows a popup with "Data loading..." while the requests run. Every exit path below
            // pops it again before leaving.
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Indicator(ind));
            try
            {
                // A null company code is sent as an empty value. For example, code "AB 1" becomes
                // "...CompanyID=AB%201".
                var response = await client.GetStringAsync(url + Uri.EscapeDataString(code ?? ""));
                mast = JsonConvert.DeserializeObject<PermissionMast>(response);
                // Escaping keeps characters such as "&" in the origin or user name from splitting
                // the query. For example, Origin "DEL" and user "u1" give
                // "getUserPermission?Location=DEL&User=u1" after the base address.
                var uri = Uri.EscapeDataString(Origin ?? "") + "&User=" + Uri.EscapeDataString(username ?? "");
                var res = await client.GetStringAsync(url1 + urlPermit + uri);
                user = JsonConvert.DeserializeObject<UserPermission>(res);
            }
            catch (Exception ex)
            {
                await PopupNavigation.Instance.PopAsync(true);
                await Navigation.PushAsync(new Network(ex.Message));
                return;
            }
            // Clears any AWB number typed before leaving the page.
            etrAwbNo.Text = "";
            // POD and RTO tiles share the PODUpdate flag. Booking, cash booking and print share
            // the Booking flag.
            if (mast.PODUpdate.Equals(1))
            {
                frmPod.IsVisible = true;
                frmRTO.IsVisible = true;

            }
            else
            {
                frmPod.IsVisible = false;
                frmRTO.IsVisible = false;
            }
            if (mast.Booking.Equals(1))
            {
                frmCashBooking.IsVisible = true;
                frmBooking.IsVisible = true;
                frmPrint.IsVisible = true;

            }
            else
            {
                frmCashBooking.IsVisible = false;
                frmBooking.IsVisible = false;
                frmPrint.IsVisible = false;
            }
            if (mast.Inscan.Equals(1))
            {
                frmInscan.IsVisible = true;
            }
            else
            {
                frmInscan.IsVisible = false;
            }
            if (mast.Manifest.Equals(1))
            {
                frmManifest.IsVisible = true;
            }
            else
            {
                frmManifest.IsVisible = false;
            }
            if (mast.Runsheet.Equals(1))
            {
                frmDRS.IsVisible = true;
            }
            else
            {
                frmDRS.IsVisible = false;
            }
            if (mast.Report.Equals(1))
            {
                frmReport.IsVisible = true;
            }
            else
            {
                frmReport.IsVisible = false;
            }
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            try
            {
                var path1 = Path.Combine(folder, "sqlite1.db3");
                // The database file lives in the app's local data folder. The same file name must
                // be used wherever the profile picture is saved.
                con = new SQLiteConnection(path1, true);
                try
                {
                    // Creating the table first means the query below has a table to read even on a
                    // fresh install. Any error here is ignored so loading continues.
                    con.CreateTable<ProfileDP>();
                }
                catch (Exception ex)
                {

                }
                ProfileDP profileDP = new ProfileDP();
                try
                {
                    // Takes the most recently stored row. On an empty table this is null, the next
                    // line throws, and the exception is swallowed, leaving the default image in
                    // place.
                    profileDP = con.Table<ProfileDP>().LastOrDefault();
                    if (profileDP.GetImage != null)
                    {
                        // Wraps the stored bytes in a stream that the image source hands out
                        // through its factory.
                        Stream ms = new MemoryStream(profileDP.GetImage);
                        dp.Source = ImageSource.FromStream(() => ms);
                    }
                }
                catch (Exception e)
                {

                }
            }
            catch (Exception ex)
            {
            }
            // The popup is removed only after picture loading, whether or not that loading
            // succeeded.
            await PopupNavigation.Instance.PopAsync(true);
            base.OnAppearing();
        }

        /// <summary>
        /// Reports only whether the device has a network connection, as seen by the connectivity
        /// plugin. No host is contacted.
        /// </summary>
        public bool IsBlogReachableAndRunning()
        {
            var connectivity = Plugin.Connectivity.CrossConnectivity.Current;

            if (!connectivity.IsConnected)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// The only handler that awaits its navigation and alert. The order of checks matches all
        /// gated handlers: company flag, then connectivity, then user flag.
        /// </summary>
        async void POD_Handler(object sender, EventArgs e)
        {
            if (mast.PODUpdate.Equals(1))
            {
                Connetion = IsBlogReachableAndRunning();
                if (Connetion == true)
                {
                    // The user-level flag for both POD and RTO is PodUpdate.
                    if (user.PodUpdate.Equals(1))
                    {
                        await Navigation.PushAsync(new PODPending());
                    }
                    else
                    {
                        Android.Widget.Toast.MakeText(context, message1,
                            duration).Show();
                    }
                }
                else
                {
                    await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
                }
            }
            else
            {
                Android.Widget.Toast.MakeText(context, message,
                    duration).Show();
            }
        }
        /// <summary>
        /// Booking, CashBooking_Tapped and Print_Tapped apply identical checks (mast.Booking, then
        /// user.Booking) and differ only in the page they open.
        /// </summary>
        void booking_Tapped(object sender, EventArgs e)
        {
            if (mast.Booking.Equals(1))
            {
                Connetion = IsBlogReachableAndRunning();
                if (Connetion == true)
                {
                    if (user.Booking.Equals(1))
                    {
                        Navigation.PushAsync(new Booking());
                    }
                    else
                    {
                        Android.Widget.Toast.MakeText(context, message1,
                            duration).Show();
                    }
                }
                else
                {
                     DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
                }
            }
            else
            {
                Android.Widget.Toast.MakeText(context, message,
                    duration).Show();
            }
        }
        void CashBooking_Tapped(object sender, EventArgs e)
        {
            if (mast.Booking.Equals(1))
            {
                Connetion = IsBlogReachableAndRunning();
                if (Connetion == true)
                {
                    if (user.Booking.Equals(1))
                    {
                        Navigation.PushAsync(new CashBooking());
                    }
                    else
                    {
                        Android.Widget.Toast.MakeText(context, message1,
                            duration).Show();
                    }
                }
                else
                {
                    DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
                }
            }
            else
            {
                Android.Widget.Toast.MakeText(context, message,
                    duration).Show();
            }
        }
        void RTO_Tapped(object sender, EventArgs e)
        {
            if (mast.PODUpdate.Equals(1))
            {
                Connetion = IsBlogReachableAndRunning();
                if (Connetion == true)
                {
                    if (user.PodUpdate.Equals(1))
                    {
                        Navigation.PushAsync(new RTOPending());
                    }
                    else
                    {
                        Android.Widget.Toast.MakeText(context, message1,
                            duration).Show();
                    }
                }
                else
                {
                    DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
                }
            }
            else
            {
                Android.Widget.Toast.MakeText(context, message,
                    duration).Show();
            }
        }
        /// <summary>
        /// Tracking is not gated by any permission flag, only by connectivity and a non-empty
        /// entry.
        /// </summary>
        void Track_Tapped(object sender, EventArgs e)
        {
            Connetion = IsBlogReachableAndRunning();
            if (Connetion == true)
            {
                // Any character counts, so an entry containing only spaces is still sent to the
                // tracking page.
                if (etrAwbNo.Text.Length > 0)
                {
                    Navigation.PushAsync(new Tracking(etrAwbNo.Text));
                    // The entry is cleared right after requesting navigation, so the box is empty
                    // when the user comes back.
                    etrAwbNo.Text = "";
                }
                else
                {
                    DisplayAlert("Message", "Please Enter AWB Number", "ok");
                    // Returns the cursor to the entry so the user can type the number at once.
                    etrAwbNo.Focus();
                }
            }
            else
            {
                DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
            }
        }
        void Print_Tapped(object sender, EventArgs e)
        {
            if (mast.Booking.Equals(1))
            {
                Connetion = IsBlogReachableAndRunning();
                if (Connetion == true)
                {
                    if (user.Booking.Equals(1))
                    {
                        Navigation.PushAsync(new PrintPage());
                    }
                    else
                    {
                        Android.Widget.Toast.MakeText(context, message1,
                            duration).Show();
                    }
                }
                else
                {
                    DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
                }
            }
            else
            {
                Android.Widget.Toast.MakeText(context, message,
                    duration).Show();
            }
        }
        void Inscan_Tapped(object sender, EventArgs e)
        {
            if (mast.Inscan.Equals(1))
            {
                Connetion = IsBlogReachableAndRunning();
                if (Connetion == true)
                {
                    if (user.Inscan.Equals(1))
                    {
                        Navigation.PushAsync(new Inscan());
                    }
                    else
                    {
                        Android.Widget.Toast.MakeText(context, message1,
                            duration).Show();
                    }
                }
                else
                {
                    DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
                }
            }
            else
            {
                Android.Widget.Toast.MakeText(context, message,
                    duration).Show();
            }
        }
        void Manifest_Tapped(object sender, EventArgs e)
        {
            if (mast.Manifest.Equals(1))
            {
                Connetion = IsBlogReachableAndRunning();
                if (Connetion == true)
                {
                    if (user.Manifest.Equals(1))
                    {
                        Navigation.PushAsync(new ManifestHome());
                    }
                    else
                    {
                        Android.Widget.Toast.MakeText(context, message1,
                            duration).Show();
                    }
                }
                else
                {
                    DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
                }
            }
            else
            {
                Android.Widget.Toast.MakeText(context, message,
                    duration).Show();
            }
        }
        /// <summary>
        /// The company flag is named Runsheet, but the matching user flag is DRS.
        /// </summary>
        void Runsheet_Tapped(object sender, EventArgs e)
        {
            if (mast.Runsheet.Equals(1))
            {
                Connetion = IsBlogReachableAndRunning();
                if (Connetion == true)
                {
                    if (user.DRS.Equals(1))
                    {
                        Navigation.PushAsync(new RunsheetHome());
                    }
                    else
                    {
                        Android.Widget.Toast.MakeText(context, message1,
                            duration).Show();
                    }
                }
                else
                {
                    DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
                }
            }
            else
            {
                Android.Widget.Toast.MakeText(context, message,
                    duration).Show();
            }
        }
        /// <summary>
        /// Same three-step gate using the Report flags at company and user level.
        /// </summary>
        void Report_Tapped(object sender, EventArgs e)
        {

            if (mast.Report.Equals(1))
            {
                Connetion = IsBlogReachableAndRunning();
                if (Connetion == true)
                {
                    if (user.Report.Equals(1))
                    {
                        Navigation.PushAsync(new Report());
                    }
                    else
                    {
                        Android.Widget.Toast.MakeText(context, message1,
                            duration).Show();
                    }
                }
                else
                {
                    DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
                }
            }
            else
            {
                Android.Widget.Toast.MakeText(context, message,
                    duration).Show();
            }
        }
    }
}
