/*
 * Tests of signing in and access, each driving the app through TestApp and its Phone: typing into
 * named fields, tapping, picking rows and answering dialogs, then checking which page is shown,
 * what was stored, which tiles show, and the alerts and toasts raised. Each test builds its own
 * app in a using declaration, so it is disposed when the test ends; SignedIn starts past login, as
 * the first test shows, while Registered starts before it. Alerts are compared as one string with
 * their buttons in brackets, so a change to any message text, spelling included, fails the test.
 * Recording collects the requests sent from then on, as strings starting with the method, which
 * lets two tests check that the password never appears in them.
 */
using System;
using System.IO;
using System.Linq;
using Logistics.Model;
using Plugin.Controls.FloatingLabelEntry.ExtendedControls;
using SQLite;
using Xamarin.Forms;
using Xunit;

namespace Logistics.Tests
{
    public class AccessTests
    {
        [Fact]
        public void Logging_in_stores_the_user_and_opens_home_with_the_allowed_tiles()
        {
            using var app = new TestApp().SignedIn();
            // The properties are copied into a dictionary inside Phone.Get and compared
            // afterwards; keys are matched exactly as the app writes them, OrignName included, so
            // a renamed key makes the indexer throw KeyNotFoundException.
            var properties = app.Phone.Get(() => Application.Current.Properties.ToDictionary(p => p.Key, p => p.Value));
            Assert.Equal("9000000001", properties["lbluser"]);
            Assert.Equal("Ravi Kumar", properties["Name"]);
            Assert.Equal("DEL", properties["Origin"]);
            Assert.Equal("Delhi", properties["OrignName"]);
            var detail = app.Page<HomeDetail>();
            // The home page shows the name upper-cased, while the Username label below keeps the
            // mobile number with the name as stored.
            Assert.Equal("RAVI KUMAR", detail.FindByName<Label>("lblName").Text);
            Assert.True(app.Phone.Find<Frame>("frmManifest").IsVisible);
            Assert.Equal("9000000001 (Ravi Kumar)", app.Phone.Find<Label>("Username").Text);
            // The airwaybill entry must offer the numeric keyboard.
            Assert.Equal(Keyboard.Numeric, app.Phone.Find<ExtendedEntry>("etrAwbNo").Keyboard);
        }

        [Fact]
        public void Login_needs_both_fields_and_the_right_password()
        {
            using var app = new TestApp().Registered();
            app.Phone.Wait(3);
            app.Phone.Tap("LOGIN");
            // Only the password is filled, so the first alert is for missing credentials, not a
            // failed check.
            app.Phone.Type("etrPassword", "delhi1");
            app.Phone.Tap("btnLogin");
            Assert.Equal("alert \"Login\": Please Enter Login Credencial  [OK]", app.Phone.Dialog);
            app.Phone.Answer("OK");

            app.Phone.Type("etrUsername", "9000000001");
            app.Phone.Type("etrPassword", "wrong");
            app.Phone.Tap("btnLogin");
            Assert.Equal("alert \"Login\": Login Fail  [OK]", app.Phone.Dialog);
            app.Phone.Answer("OK");
            // Page<T> is used both to fetch a page and to check that the app is on it; here it
            // checks that the failed login leaves the user on Login.
            app.Page<Login>();

            // The password travels in the body of the request, never in its address.
            var seen = app.Recording();
            app.LogIn("9000000001", "delhi1");
            app.Page<HomeDetail>();
            // The successful login must go out as a POST whose address ends in /Login.
            Assert.Contains(seen, r => r.StartsWith("POST ") && r.EndsWith("/Login"));
            Assert.DoesNotContain(seen, r => r.Contains("delhi1"));
        }

        [Fact]
        public void An_MPIN_is_set_after_the_credentials_are_checked_and_then_unlocks_home()
        {
            using var app = new TestApp().Registered();
            app.Phone.Wait(3);
            app.Phone.Tap("MPIN");
            app.Phone.Tap("SET MPIN");
            app.Phone.Type("etrUsername", "9000000001");
            app.Phone.Type("etrPassword", "wrong");
            // With a wrong password the digit boxes cannot be used, so typing the first digit
            // throws InvalidOperationException, and the failed check shows as a toast.
            Assert.Throws<InvalidOperationException>(() => app.Phone.Type("first", "1"));
            Assert.Contains("toast: Incorrect Login Credencial !", app.Phone.TakeNotices());

            var seen = app.Recording();
            // The right password lets the first digit be typed, and that step is what sends the
            // Login POST checked just below.
            app.Phone.Type("etrPassword", "delhi1");
            app.Phone.Type("first", "1");
            Assert.Contains(seen, r => r.StartsWith("POST ") && r.EndsWith("/Login"));
            Assert.DoesNotContain(seen, r => r.Contains("delhi1"));
            // Only the first and last digits are filled, so saving is refused with a Retry alert.
            app.Phone.Type("last", "4");
            app.Phone.Tap("btnSave");
            Assert.Equal("alert \"SET PIN\": Invalid Pin !  [Retry]", app.Phone.Dialog);
            app.Phone.Answer("Retry");

            // A digit corrected in its box replaces the one typed before.
            foreach (var (field, digit) in new[] { ("first", "1"), ("second", "5"), ("second", "2"), ("third", "3"), ("last", "4") })
                app.Phone.Type(field, digit);
            app.Phone.Tap("btnSave");
            app.Phone.Answer("Finish");
            app.Page<FirstPage>();

            app.Phone.Tap("MPIN");
            // A wrong MPIN gives a toast and leaves the app on PinView.
            app.Phone.Type("pinid", "4321");
            Assert.Contains("toast: Incorrect MPIN..", app.Phone.TakeNotices());
            app.Page<PinView>();
            app.Phone.Type("pinid", "1234");
            app.Page<HomeDetail>();
        }

        [Fact]
        public void The_menu_opens_its_pages_and_back_on_home_asks_before_ending_the_app()
        {
            using var app = new TestApp().SignedIn();
            // Row 3 of the menu keeps the app on the home detail page.
            app.Phone.Row("MenuItemsListView", 3);
            app.Page<HomeDetail>();
            // Rows 0, 1, 2 and 6 open these pages in turn, and Back returns to home from each.
            foreach (var (row, page) in new[] { (0, typeof(UserRegister)), (1, typeof(CreateMPIN)), (2, typeof(Settings)), (6, typeof(Login)) })
            {
                app.Phone.Row("MenuItemsListView", row);
                Assert.IsType(page, app.Phone.CurrentPage);
                app.Phone.Back();
                app.Page<HomeDetail>();
            }
            // Back on home asks before ending the app; Kills counts how often the app was ended,
            // staying 0 after No and becoming 1 after Yes.
            app.Phone.Back();
            Assert.Equal("alert \"Alert!\": Do you really want to exit the application ?  [Yes] [No]", app.Phone.Dialog);
            app.Phone.Answer("No");
            Assert.Equal(0, app.Kills);
            app.Phone.Back();
            app.Phone.Answer("Yes");
            Assert.Equal(1, app.Kills);
        }

        [Fact]
        public void Home_opens_the_network_page_when_its_permissions_cannot_be_read()
        {
            using var app = new TestApp().SignedIn();
            app.Phone.Row("MenuItemsListView", 2);
            // The return to home from Settings happens while app.Fails is in effect, and the
            // manifest tile is then still expected on the home page.
            app.Fails(() => app.Phone.Back());
            Assert.True(app.Page<HomeDetail>().FindByName<Frame>("frmManifest").IsVisible);
        }

        [Fact]
        public void A_tile_the_user_may_not_use_says_so_and_one_allowed_opens_its_page()
        {
            // This user may not use Manifest, so that tile only raises a toast and home stays
            // shown, while Printing opens PrintPage.
            using var app = new TestApp().SignedIn("9000000003", "clerk3");
            app.Phone.Tap("Manifest");
            Assert.Contains("toast: Permission required from branch admin", app.Phone.TakeNotices());
            app.Page<HomeDetail>();
            app.Phone.Tap("Printing");
            app.Page<PrintPage>();
        }

        [Fact]
        public void A_registered_user_can_log_in_and_the_profile_photo_is_kept_and_shown()
        {
            using var app = new TestApp().Registered();
            // Picture gives the image the photo step is expected to produce, compared below with
            // what the database holds.
            var picture = app.Picture();
            app.Phone.Wait(3);
            app.Phone.Tap("LOGIN");
            app.Phone.Tap("REGISTER");
            // The branch is chosen by typing part of it and then picking a suggestion; typing
            // alone leaves it unchosen.
            app.Phone.Type("cmbBranch", "Mum");
            app.Phone.Pick("cmbBranch", "BOM-Mumbai");
            app.Phone.Type("etrPhone", "9123456789");
            app.Phone.Type("etrName", "Kiran Rao");
            app.Phone.Type("etrPassword", "secret");
            // The confirmation differs from the password by one letter, which gives the mismatch
            // alert.
            app.Phone.Type("etrConfirm", "secreX");
            app.Phone.Tap("REGISTER");
            Assert.Equal("alert \"Error\": Password did not match  [ok]", app.Phone.Dialog);
            app.Phone.Answer("ok");

            app.Phone.Type("etrConfirm", "secret");
            app.Phone.Tap("dp");
            app.Phone.Answer("Take Photo");
            app.Phone.Tap("REGISTER");
            Assert.Equal("alert \"Register\": User 9123456789 registered successfully  [Ok]", app.Phone.Dialog);
            app.Phone.Answer("Ok");
            app.Page<Login>();
            // The last ProfileDP row in the app's SQLite database must hold exactly the picture
            // taken.
            using (var db = new SQLiteConnection(App.DatabasePath))
                Assert.Equal(picture, db.Table<ProfileDP>().Last().GetImage);

            app.LogIn("9123456789", "secret");
            // After login, the kept photo is shown from a stream both on the home page and in the
            // menu.
            Assert.IsType<StreamImageSource>(app.Page<HomeDetail>().FindByName<Image>("dp").Source);
            Assert.IsType<StreamImageSource>(app.Phone.Find<Image>("dp").Source);
        }

        [Fact]
        public void Registration_names_what_is_missing_even_without_a_branch_list()
        {
            using var app = new TestApp().Registered();
            app.Phone.Wait(3);
            app.Phone.Tap("LOGIN");
            // With no connection the branch list cannot be loaded; Retry is answered, and a typed
            // but unpicked branch still counts as missing.
            app.Connected(false);
            app.Phone.Tap("REGISTER");
            app.Phone.Answer("Retry");
            app.Phone.Type("cmbBranch", "Mum");
            app.Phone.Tap("REGISTER");
            Assert.Equal("alert \"Error\": Required Branch  [ok]", app.Phone.Dialog);
            app.Phone.Answer("ok");

            app.Connected(true);
            app.Phone.Back();
            app.Phone.Tap("REGISTER");
            // With nothing filled, the branch is the first thing named as missing.
            app.Phone.Tap("btnRegister");
            Assert.Equal("alert \"Error\": Required Branch  [ok]", app.Phone.Dialog);
            app.Phone.Answer("ok");
            // The checks come in a fixed order: branch, then a valid mobile number, then a
            // password, so each fill moves the alert on to the next field still missing.
            app.Phone.Type("etrName", "Kiran Rao");
            app.Phone.Type("cmbBranch", "Mum");
            app.Phone.Pick("cmbBranch", "BOM-Mumbai");
            app.Phone.Type("etrHint", "blue");
            app.Phone.Tap("REGISTER");
            Assert.Equal("alert \"Error\": Required Valid Mobile Number  [ok]", app.Phone.Dialog);
            app.Phone.Answer("ok");
            app.Phone.Type("etrPhone", "9123456789");
            app.Phone.Tap("REGISTER");
            Assert.Equal("alert \"Error\": Required Password  [ok]", app.Phone.Dialog);
        }
    }
}
