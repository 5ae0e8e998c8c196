/*
 * Drives the report screens end to end: TestApp makes bookings and run sheet updates straight
 * against the backend, then the phone opens the Report menu, sets the date pickers, taps
 * track1.png to run the search and reads the count label, the list rows or the rendered screen.
 * The booking report test walks through lost coverage, a backend that answers "null" and a
 * restored backend before it checks the date filter. AtDeliveryReport leaves three Mumbai
 * shipments with different run sheet outcomes, and both the delivery and RTO tests start from it.
 */
using System;
using System.Linq;
using Logistics.Model;
using Xamarin.Forms;
using Xunit;

namespace Logistics.Tests
{
    public class ReportTests
    {
        [Fact]
        public void The_booking_report_lists_what_the_user_booked_in_the_range()
        {
            using var app = new TestApp().SignedIn();
            app.Book("8001");
            app.Book("8002", date: DateTime.Today.AddDays(-3).ToString("yyyy-MM-dd"));
            // Origin BOM also makes Book use consignor C201 instead of C101, so this booking
            // differs from the Delhi ones in branch and customer.
            app.Book("8003", origin: "BOM");
            // This booking carries another UserName, so the signed-in user's report is expected to
            // leave it out.
            app.Call("Booking?awbno=8004&Origin=DEL&OriginName=Delhi&Destination=BOM&Consignor=C101&Consignee=X&Mode=AIR&Qty=1&UserName=9000000003");
            app.Phone.Tap("Report");
            app.Connected(false);
            app.Phone.Tap("Booking Report");
            app.Phone.Answer("Retry");
            app.Phone.Tap("track1.png");
            app.Phone.Answer("Retry");
            Assert.Null(app.Phone.TopPopup);
            app.Connected(true);
            // Answering sends every request to a second server that replies 200 with the body
            // "null"; the report must show a zero count rather than fail.
            app.Answering(200, "null");
            app.Phone.Tap("track1.png");
            Assert.Equal("Total Count 0  Download", app.Phone.Find<Label>("CountAwb").Text);
            // The proxy points at the real backend again, so the same search now counts real
            // bookings.
            app.Reachable();
            app.Phone.Tap("track1.png");
            Assert.Equal("Total Count 2  Download", app.Phone.Find<Label>("CountAwb").Text);
            // With From and To both three days back, only 8002, booked with that date, falls in
            // the range.
            app.Phone.Date("dpFromDate", DateTime.Today.AddDays(-3));
            app.Phone.Date("dpToDate", DateTime.Today.AddDays(-3));
            app.Phone.Tap("track1.png");
            var row = Assert.Single(app.Phone.Find<ListView>("lstViewList").ItemsSource.Cast<SalesReport>());
            Assert.Equal(("8002", "Acme Traders", "Mumbai", "Credit"), (row.AWBNumber, row.Consignor, row.Destination, row.Clints));
        }

        /// <summary>At Mumbai: 8001 delivered, 8002 pending after an attempt, 8003 returned.</summary>
        static TestApp AtDeliveryReport()
        {
            // Signs in as a Mumbai user, whose branch is where these shipments are delivered.
            var app = new TestApp().SignedIn("9000000002", "mumbai2");
            app.OutForDelivery("8001", "8002", "8003");
            // Each URunSheet call records one outcome: 8001 delivered with receiver details, 8002
            // left pending with a reason, 8003 returned (RTO) with a reason.
            app.Call("URunSheet?awbno=8001&status=Delivered&receName=Sunil&receNumber=98&sign=4&mobile=9000000004&receRemark=ok&Reason=");
            app.Call("URunSheet?awbno=8002&status=Pending&receRemark=&Reason=Door locked");
            app.Call("URunSheet?awbno=8003&status=RTO&receRemark=&Reason=Refused by consignee");
            app.Phone.Tap("Report");
            app.Phone.Tap("Delivery Report");
            return app;
        }

        [Fact]
        public void The_delivery_report_lists_the_deliveries_of_the_range_and_refuses_a_reversed_range()
        {
            using var app = AtDeliveryReport();
            // Only the delivered shipment counts toward the delivery report; the pending and
            // returned ones do not.
            Assert.Equal("Total Count 1  Download", app.Phone.Find<Label>("lblTotalDelivery").Text);
            var screen = app.Phone.Render();
            Assert.Contains("[0] 8001 | " + DateTime.Today.ToString("yyyy-MM-dd") + " | Consignee 8001 | Mumbai | AIR | 1 | 2.5 | 3 | 0", screen);
            Assert.Contains("| No | Yes | Sunil | ok", screen);

            // From is moved to tomorrow while To stays at its default, so the range is reversed
            // and the search is refused with an alert instead of being run.
            app.Phone.Date("dpFromDate", DateTime.Today.AddDays(1));
            app.Phone.Tap("track1.png");
            Assert.Equal("alert \"Alert\":  From date must  be Lesser than To date.  [OK]", app.Phone.Dialog);
            app.Phone.Answer("OK");
            // A range that ends yesterday leaves out the deliveries recorded today, so the count
            // drops to zero.
            app.Phone.Date("dpFromDate", DateTime.Today.AddDays(-2));
            app.Phone.Date("dpToDate", DateTime.Today.AddDays(-1));
            app.Phone.Tap("track1.png");
            Assert.Equal("Total Count 0  Download", app.Phone.Find<Label>("lblTotalDelivery").Text);
        }

        [Fact]
        public void The_rto_report_lists_returns_and_pending_attempts_by_its_own_dates()
        {
            using var app = AtDeliveryReport();
            // The delivery report's pickers are set to a past range before switching pages; the
            // RTO page still finds today's entries, which shows it keeps its own dates.
            app.Phone.Date("dpFromDate", DateTime.Today.AddDays(-2));
            app.Phone.Date("dpToDate", DateTime.Today.AddDays(-1));
            app.Phone.Tap("RTO/Pending Report");
            // Two rows: 8002 pending after its attempt and 8003 returned.
            Assert.Equal("Total Count 2  Download", app.Phone.Find<Label>("CountAwb").Text);
            Assert.Contains("[1] 8003 | " + DateTime.Today.ToString("yyyy-MM-dd") + " | " + DateTime.Today.ToString("yyyy-MM-dd") + " | RTO | Acme Traders | Consignee 8003 | Mumbai | AIR | 1 | 2.5 | 3 | Refused by consignee", app.Phone.Render());
            // Only the RTO To date moves back a day, so its From of today is after it and the
            // range is reversed.
            app.Phone.Date("dpRTOToDate", DateTime.Today.AddDays(-1));
            app.Phone.Tap("track1.png");
            Assert.Equal("alert \"Alert\":  From date must  be Lesser than To date.  [OK]", app.Phone.Dialog);
            app.Phone.Answer("OK");
            // With both RTO dates on yesterday, today's returns and attempts are outside the
            // range.
            app.Phone.Date("dpRTOFromDate", DateTime.Today.AddDays(-1));
            app.Phone.Tap("track1.png");
            Assert.Equal("Total Count 0  Download", app.Phone.Find<Label>("CountAwb").Text);
        }
    }
}
