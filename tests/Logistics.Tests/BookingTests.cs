/*
 * Drives credit and cash bookings and the print page through a simulated phone, then checks the
 * saved shipment in the test store. Each test signs in with TestApp. It taps, types and picks on
 * the phone, answers each dialog in turn and reads results from the phone's dialog text, its pages
 * and the store. FillCredit and FillCash fill a form up to SAVE. Pay fills the payment popup and
 * checks the GST figures it derives. app.Fails wraps a step whose request is made to fail, so each
 * test can show that the form or page survives the failure.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Logistics.Tests
{
    public class BookingTests
    {
        /// <summary>Fills a credit booking form; each field is left for the next, as the user goes.</summary>
        static void FillCredit(TestApp app, string destination = "BOM-Mumbai")
        {
            // Each lookup field is typed into first and then picked from its suggestions. Pick
            // names the whole "code-name" entry, and the store later holds the code before the
            // dash, such as customer "C101" or destination "BOM".
            app.Phone.Type("etrConsignor", "Acme");
            app.Phone.Pick("etrConsignor", "C101-Acme Traders");
            app.Phone.Type("etrShipper", "Acme #2");
            app.Phone.Type("etrConsignee", "Ram & Sons");
            app.Phone.Type("etrMode", "Air");
            app.Phone.Pick("etrMode", "AIR-Air Express");
            // "BOM-Mumbai" splits on '-', so "Mumbai" is typed and the whole string is picked. The
            // destination must therefore hold a dash with a name after it.
            app.Phone.Type("etrDest", destination.Split('-')[1]);
            app.Phone.Pick("etrDest", destination);
            app.Phone.Type("etrPinCode", "400069");
            // No airwaybill number is set here, so callers type etrAwbNo first or toggle
            // switchawbno to take the branch series.
            app.Phone.Type("etrPcs", "2");
        }

        [Fact]
        public void A_credit_booking_with_its_own_number_keeps_its_images_and_prints()
        {
            using var app = new TestApp().SignedIn();
            // Picture gives the image bytes the phone will return. The store keeps images as
            // Base64 text, so the expected value is converted the same way.
            var picture = Convert.ToBase64String(app.Picture());
            app.Phone.Tap("Booking");
            app.Phone.Type("etrAwbNo", "5550001");
            FillCredit(app);
            // Each image is answered with "Take Photo" and then "No" to the prompt that follows,
            // so both the invoice and the KYC image are attached once.
            foreach (var image in new[] { "imgInvoice", "imgKYC" })
            {
                app.Phone.Tap(image);
                app.Phone.Answer("Take Photo");
                app.Phone.Answer("No");
            }
            // The first SAVE is made to fail and the second succeeds on the same form, so a failed
            // save must keep the typed fields and both images.
            app.Fails(() => app.Phone.Tap("SAVE"));
            app.Phone.Tap("SAVE");
            Assert.Equal("alert \"Booking \": Booking Saved Successfully  [ok]", app.Phone.Dialog);
            app.Phone.Answer("ok");
            // "Yes" to the print prompt opens the note. The URL joins the server URL, the number
            // and the signed-in branch DEL, and it must serve a PDF.
            app.Phone.Answer("Yes");
            var pdf = app.StartedActivity();
            Assert.Equal(app.Url + "Print?&AwbNo=5550001&Location=DEL&LogoUrl=" + app.Url + "GetLogo", pdf);
            Assert.StartsWith("%PDF", new HttpClient().GetStringAsync(pdf).Result);

            var shipment = app.Store.Shipment("5550001");
            // Origin comes from the signed-in branch, and customer and destination come from the
            // picked codes. The shipper and consignee contain '#' and '&' and must be stored
            // exactly as typed.
            Assert.Equal(("DEL", "BOM", "C101", "Acme #2", "Ram & Sons", 2, "Booked"), (shipment.Origin, shipment.Destination, shipment.Customer, shipment.Shipper, shipment.Consignee, shipment.Qty, shipment.Status));
            Assert.Equal(new[] { picture }, shipment.Invoices);
            Assert.Equal(new[] { picture }, shipment.Kyc);
        }

        [Fact]
        public void Without_its_own_number_a_booking_takes_the_branch_series_and_its_images_follow_that_number()
        {
            using var app = new TestApp().SignedIn();
            app.Picture();
            app.Phone.Tap("Booking");
            // With the manual number switched off, SAVE on an empty form is refused before any
            // field is filled.
            app.Phone.Toggle("switchawbno");
            app.Phone.Tap("SAVE");
            Assert.Equal("alert \"Error\": Required at least one  [ok]", app.Phone.Dialog);
            app.Phone.Answer("ok");
            FillCredit(app);
            app.Phone.Tap("imgInvoice");
            app.Phone.Answer("Choose Existing");
            app.Phone.Answer("No");
            app.Phone.Tap("SAVE");
            // The series gives 1000001 here and 1000002 to the next booking. The invoice chosen
            // for this form is posted under the series number, not under a typed one.
            Assert.Equal("alert \"Booking \": Booking Saved Successfully For Airwaybill Number Of 1000001  [ok]", app.Phone.Dialog);
            Assert.Single(app.Store.Shipment("1000001").Invoices);
            app.Phone.Answer("ok");
            app.Phone.Answer("No");

            // A photo dropped by RESET is not posted with the next booking.
            app.Phone.Tap("imgInvoice");
            app.Phone.Answer("Choose Existing");
            app.Phone.Answer("No");
            // RESET drops the chosen photo, so the next booking from the same page posts no
            // invoice.
            app.Phone.Tap("RESET");
            FillCredit(app);
            app.Phone.Tap("SAVE");
            Assert.EndsWith("Number Of 1000002  [ok]", app.Phone.Dialog);
            Assert.Empty(app.Store.Shipment("1000002").Invoices);
        }

        [Fact]
        public void A_customer_whose_branch_cannot_be_looked_up_opens_the_network_page()
        {
            using var app = new TestApp().SignedIn();
            app.Phone.Tap("Booking");
            app.Phone.Type("etrConsignor", "Acme");
            // The consignor lookup is made to fail. The test then expects the Booking page to be
            // shown, not a crash.
            app.Fails(() => app.Phone.Pick("etrConsignor", "C101-Acme Traders"));
            app.Page<Booking>();
        }

        [Fact]
        public void A_manual_number_already_booked_is_refused_when_the_field_is_left()
        {
            using var app = new TestApp().SignedIn();
            app.Phone.Tap("Booking");
            app.Phone.Type("etrAwbNo", "5550009");
            FillCredit(app);
            app.Phone.Tap("SAVE");
            app.Phone.Answer("ok");
            app.Phone.Answer("No");

            // Retyping a booked number and then moving to the date field leaves etrAwbNo, and the
            // check runs when that field is left.
            app.Phone.Type("etrAwbNo", "5550009");
            app.Phone.Date("dpBookDate", DateTime.Today);
            Assert.Equal("alert \"Oops !\": Airwaybill 5550009 is already booked  [ok]", app.Phone.Dialog);
            app.Phone.Answer("ok");
            // Once the number has been refused, SAVE treats it as invalid instead of saving over
            // the earlier booking.
            app.Phone.Tap("SAVE");
            Assert.Equal("alert \"Error\": Enter Valid Airwaybil Number  [ok]", app.Phone.Dialog);
        }

        /// <summary>A cash booking from Delhi; its GST rate comes with the mode, its states with the destination.</summary>
        static void FillCash(TestApp app, string awb, string destination, string consignee = "Gita")
        {
            app.Phone.Type("etrAwbNo", awb);
            app.Phone.Type("etrConsignor", "Walk");
            app.Phone.Pick("etrConsignor", "W101-Walk In Delhi");
            app.Phone.Type("etrShipper", "Counter & Co");
            // A null consignee leaves that field empty so that a test can reach the "Required
            // Consignee" check.
            if (consignee != null)
                app.Phone.Type("etrConsignee", consignee);
            app.Phone.Type("etrMode", "Air");
            app.Phone.Pick("etrMode", "AIR-Air Express");
            app.Phone.Type("etrDest", destination.Split('-')[1]);
            app.Phone.Pick("etrDest", destination);
            app.Phone.Type("etrPcs", "3");
        }

        /// <summary>
        /// Fills the payment popup after the mode has been picked, because the GST rate comes with
        /// the mode. An amount of 1000 at 18% gives 180.00 GST. Receiving 1000 of the 1180 total
        /// leaves a balance of 180.00.
        /// </summary>
        static void Pay(TestApp app)
        {
            app.Phone.Tap("Payment Details");
            app.Phone.Pick("pPymtMode", "CASH");
            app.Phone.Type("etrAmt", "1000");
            Assert.Equal("180.00", app.Phone.Find<Xamarin.Forms.Entry>("etrGST").Text);
            app.Phone.Type("etrReceivedAmt", "1000");
            Assert.Equal("180.00", app.Phone.Find<Xamarin.Forms.Entry>("etrbalAmt").Text);
            app.Phone.Type("etrRemark", "paid #1");
            app.Phone.Tap("Done");
        }

        [Fact]
        public void A_cash_booking_needs_its_payment_and_splits_gst_by_state()
        {
            using var app = new TestApp().SignedIn();
            app.Picture();
            app.Phone.Tap("Cash Booking");
            // Origin and destination are both Delhi, and the consignee is left empty.
            FillCash(app, "7770001", "DEL-Delhi", consignee: null);
            app.Phone.Tap("SAVE");
            // Payment details are checked before the consignee, so the consignee error only
            // appears after Pay.
            Assert.Equal("alert \"Error\": Please Enter Payment Details  [ok]", app.Phone.Dialog);
            app.Phone.Answer("ok");
            Pay(app);
            app.Phone.Tap("SAVE");
            Assert.Equal("alert \"Error\": Required Consignee  [ok]", app.Phone.Dialog);
            app.Phone.Answer("ok");

            app.Phone.Type("etrConsignee", "Gita");
            app.Phone.Tap("imgInvoice");
            app.Phone.Answer("Take Photo");
            app.Phone.Answer("No");
            // Tapping the attached picture offers to reset it. "No" keeps it, as the single stored
            // invoice confirms below.
            app.Phone.Tap("(picture)");
            Assert.Equal("choose \"Do you want to reset document ?\": [Yes] [No] [Cancel]", app.Phone.Dialog);
            app.Phone.Answer("No");
            app.Phone.Tap("SAVE");
            app.Phone.Answer("ok");
            app.Phone.Answer("No");
            var local = app.Store.Shipment("7770001");
            // Within one state the 180 GST splits into 90 CGST and 90 SGST with no IGST. The total
            // is 1000 + 180 = 1180, and 180 is left outstanding after 1000 was received.
            Assert.Equal((90m, 90m, 0m, 1180m, 180m), (local.CGST, local.SGST, local.IGST, local.TotalAmt, local.Outstanding));
            Assert.Equal(("Counter & Co", "Gita", "paid #1"), (local.Shipper, local.Consignee, local.PaymentRemark));
            Assert.Single(local.Invoices);

            FillCash(app, "7770002", "GGN-Gurugram");
            Pay(app);
            app.Phone.Tap("SAVE");
            app.Phone.Answer("ok");
            app.Phone.Answer("No");
            var other = app.Store.Shipment("7770002");
            // Gurugram is in another state than Delhi, so all 180 goes to IGST at 18%. The photo
            // posted with the first booking is not carried over to this one.
            Assert.Equal((0m, 0m, 180m, 18m), (other.CGST, other.SGST, other.IGST, other.GstPer));
            Assert.Empty(other.Invoices);

            // A photo dropped by RESET is not posted either.
            app.Phone.Tap("imgInvoice");
            app.Phone.Answer("Take Photo");
            app.Phone.Answer("No");
            app.Phone.Tap("RESET");
            FillCash(app, "7770003", "GGN-Gurugram");
            Pay(app);
            app.Phone.Tap("SAVE");
            app.Phone.Answer("ok");
            Assert.Empty(app.Store.Shipment("7770003").Invoices);
        }

        [Fact]
        public void Cash_booking_stops_at_the_network_page_when_a_request_fails_and_keeps_a_refused_form()
        {
            using var app = new TestApp().SignedIn();
            // Each failing step must leave the app on the CashBooking page, so the user can carry
            // on with the same form.
            void Fails(Action step)
            {
                app.Fails(step);
                app.Page<CashBooking>();
            }
            Fails(() => app.Phone.Tap("Cash Booking"));
            app.Phone.Type("etrAwbNo", "7770005");
            app.Phone.Type("etrConsignor", "Walk");
            Fails(() => app.Phone.Pick("etrConsignor", "W101-Walk In Delhi"));
            app.Phone.Pick("etrConsignor", "W101-Walk In Delhi");
            app.Phone.Type("etrDest", "Gur");
            Fails(() => app.Phone.Pick("etrDest", "GGN-Gurugram"));
            app.Phone.Pick("etrDest", "GGN-Gurugram");

            app.Phone.Type("etrMode", "Air");
            // When the mode lookup fails no rate is loaded, and the payment popup shows a GST of
            // "0".
            Fails(() => app.Phone.Pick("etrMode", "AIR-Air Express"));
            app.Phone.Tap("Payment Details");
            Assert.Equal("0", app.Phone.Find<Xamarin.Forms.Entry>("etrGST").Text);
            app.Phone.Back();

            // A mode whose rate comes back empty is charged no GST.
            app.Answering(200, "", "/GetGST");
            app.Phone.Pick("etrMode", "AIR-Air Express");
            app.Phone.Answer("ok");
            app.Reachable();
            app.Phone.Type("etrShipper", "Counter");
            app.Phone.Type("etrConsignee", "Gita");
            app.Phone.Type("etrPcs", "1");
            app.Phone.Tap("Payment Details");
            app.Phone.Pick("pPymtMode", "CASH");
            app.Phone.Type("etrAmt", "1000");
            Assert.Null(app.Phone.Dialog);
            // An empty rate adds no GST, so the total equals the amount of 1000 and no error
            // dialog appears.
            Assert.Equal(("0", "1000"), (app.Phone.Find<Xamarin.Forms.Entry>("etrGST").Text, app.Phone.Find<Xamarin.Forms.Entry>("etrTotal").Text));
            app.Phone.Type("etrReceivedAmt", "1000");
            app.Phone.Tap("Done");
            Fails(() => app.Phone.Tap("SAVE"));

            // The mode is picked again so that the 18% rate loads and Pay's figures hold.
            app.Phone.Type("etrMode", "Air");
            app.Phone.Pick("etrMode", "AIR-Air Express");
            Pay(app);
            // The number is booked elsewhere first, so this SAVE is refused. The popup closes, and
            // the CashBooking page keeps the typed consignee.
            app.Book("7770005");
            app.Phone.Tap("SAVE");
            Assert.Equal("alert \"Error \": Airwaybill 7770005 is already booked  [ok]", app.Phone.Dialog);
            app.Phone.Answer("ok");
            Assert.Null(app.Phone.TopPopup);
            app.Page<CashBooking>();
            Assert.Equal("Gita", app.Phone.Find<Xamarin.Forms.Entry>("etrConsignee").Text);
        }

        [Fact]
        public void The_print_page_opens_the_note_and_the_label_of_a_booked_shipment()
        {
            using var app = new TestApp().SignedIn();
            app.Phone.Tap("Booking");
            app.Phone.Type("etrAwbNo", "5550002");
            FillCredit(app);
            app.Phone.Tap("SAVE");
            app.Phone.Answer("ok");
            app.Phone.Answer("No");
            app.Phone.Back();
            app.Phone.Tap("Printing");
            // The print button stays disabled until a number is typed.
            Assert.False(app.Phone.Find<Xamarin.Forms.Button>("btnPrint").IsEnabled);
            app.Phone.Type("etrAwbNo", "5550002");
            app.Phone.Tap("btnPrint");
            Assert.Equal(app.Url + "print?Awbno=5550002&location=DEL&LogoUrl=" + app.Url + "GetLogo", app.StartedActivity());
            app.Phone.Type("etrAwbNoLabel", "5550002");
            app.Phone.Tap("btnLabelPrint");
            var label = app.StartedActivity();
            // The label URL carries the number and the origin branch, and it must be served as
            // application/pdf.
            Assert.Equal(app.Url + "getLabelPrint?AwbNo=5550002&Origin=DEL", label);
            var http = new HttpClient();
            Assert.Equal("application/pdf", http.GetAsync(label).Result.Content.Headers.ContentType.MediaType);
        }
    }
}
