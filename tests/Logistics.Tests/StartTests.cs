/*
 * Covers the app's start. Each TestApp uses a fresh data folder, so the first launch shows
 * Register. Registered writes properties.json with the backend address and company code, so a
 * later launch goes straight to the Flash page. The tests cover registration, the server's version
 * check and update, a failing check, the landing page's rotating banners and branches, and
 * launching with notifications.
 */
using System.IO;
using System.Linq;
using Xamarin.Forms;
using Xunit;

namespace Logistics.Tests
{
    public class StartTests
    {
        [Fact]
        public void A_seeded_company_code_registers_and_opens_the_landing_page_and_the_next_start_goes_to_flash()
        {
            using var app = new TestApp();
            app.Page<Register>();
            // Register Now with no code entered shows no alert and stays on Register.
            app.Phone.Tap("Register Now");
            Assert.Null(app.Phone.Dialog);
            app.Page<Register>();

            app.Phone.Type("etrCompanyCode", "DEMO");
            app.Phone.Tap("Register Now");
            Assert.Equal("Version : 1.0", app.Page<Flash>().FindByName<Label>("lblVersion").Text);
            // Waiting three seconds lets the Flash page move on to the landing page.
            app.Phone.Wait(3);
            app.Page<FirstPage>();

            // Launching again on the same data folder finds the saved registration and skips
            // Register.
            app.Launch();
            app.Page<Flash>();
        }

        [Fact]
        public void An_unknown_company_code_is_refused()
        {
            using var app = new TestApp();
            app.Phone.Type("etrCompanyCode", "NOPE");
            app.Phone.Tap("Register Now");
            Assert.StartsWith("alert \"Error\": Code Does Not Matched", app.Phone.Dialog);
            app.Page<Register>();
            Assert.Null(app.Phone.TopPopup);
        }

        [Fact]
        public void A_newer_server_version_offers_the_update_and_downloads_it()
        {
            // The backend is started with a version of 2.0, newer than the app's 1.0, so the
            // update popup appears.
            using var app = new TestApp("--AppVersion", "2.0");
            app.Registered();
            Assert.IsType<UpdatePopup>(app.Phone.TopPopup);
            app.Phone.Tap("Update Now");
            app.Phone.Settle();
            Assert.StartsWith("alert \"Update\": Application Updated Successfully", app.Phone.Dialog);
            // The update must leave exactly one file, an .apk, in the download folder.
            Assert.EndsWith(".apk", Assert.Single(Directory.GetFiles(Path.Combine(app.Data, "storage", "download"))));
        }

        [Fact]
        public void A_failing_version_check_opens_the_network_page_and_its_retry_checks_again()
        {
            using var app = new TestApp();
            // The version check fails against an unreachable backend and ends on the Network page;
            // the retry checks again and reaches Flash.
            app.Fails(() => app.Registered());
            Assert.Equal("Version : 1.0", app.Page<Flash>().FindByName<Label>("lblVersion").Text);
        }

        [Fact]
        public void The_landing_page_shows_the_logo_banners_and_branches_and_turns_them()
        {
            // A time scale of 1 runs the app's timers in real time, so these waits line up with
            // the banner and branch timers.
            using var app = new TestApp(1);
            app.Registered();
            app.Phone.Wait(2.5);
            var page = app.Page<FirstPage>();
            Assert.Equal(app.Url + "Getlogo", ((UriImageSource)page.FindByName<Image>("imgCompany").Source).Uri.ToString());
            var screen = app.Phone.Render();
            Assert.Contains("image " + app.Url + "banner1.png", screen);
            Assert.Contains("label 12 Ring Road", screen);
            app.Phone.Wait(4.9);
            screen = app.Phone.Render();
            Assert.Contains("image " + app.Url + "banner2.png", screen);
            Assert.Contains("label 4 Dock Street", screen);

            // Back from the login page, once the earlier timers have had their turn, only the
            // banner and branch timers of the new appearance run.
            app.Phone.Tap("LOGIN");
            // Going to the login page and back makes the landing page appear a second time.
            app.Phone.Back();
            app.Phone.Wait(5.5);
            // After the earlier timers have had their turn, exactly the two timers of the new
            // appearance remain.
            Assert.Equal(2, app.Phone.Timers);
        }

        [Fact]
        public void Notifications_open_the_dashboard_which_lists_and_clears_them()
        {
            using var app = new TestApp();
            app.Registered();
            // Each tuple is a notification's title and message; launching with them opens the
            // Dashboard.
            app.Launch(("Parcel 5001", "Out for delivery"), ("Notice", "Branch closed on Sunday"));
            var page = app.Page<Dashboard>();
            var rows = page.FindByName<ListView>("lstNotification").ItemsSource.Cast<Model.NoticeData>().ToList();
            Assert.Equal(new[] { "Parcel 5001", "Notice" }, rows.Select(r => r.Title));
            Assert.Equal("Out for delivery", rows[0].Message);
            // Opening the dashboard clears the phone's active notifications.
            Assert.Empty(app.Phone.Notifications.GetActiveNotifications());
        }
    }
}
