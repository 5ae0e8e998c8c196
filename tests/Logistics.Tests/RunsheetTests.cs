/*
 * Tests the run sheet (DRS) pages from the Mumbai branch. AtRunsheets books four shipments: 6001
 * and 6002 are manifested from Delhi and scanned in at Mumbai, 6003 is booked at Mumbai for
 * Mumbai, and 6004 is manifested but never scanned in, so only the first three wait at the branch.
 * The tests then select pending shipments, generate a run sheet from the phone, edit, delete and
 * reprint run sheets, and check the backend's store directly. TestApp.Fails makes a step meet an
 * unreachable or misbehaving backend; the app must land on the Network page, and the step is
 * retried through btnReconnect.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xunit;

namespace Logistics.Tests
{
    public class RunsheetTests
    {
        /// <summary>Mumbai's branch with shipments waiting there: two booked elsewhere that arrived, one booked for Mumbai itself.</summary>
        static TestApp AtRunsheets()
        {
            var app = new TestApp().SignedIn("9000000002", "mumbai2");
            app.Book("6001");
            app.Book("6002");
            // A shipment booked at Mumbai for Mumbai needs no manifest or inscan to be waiting
            // there.
            app.Book("6003", origin: "BOM", destination: "BOM");
            // 6004 is manifested but not scanned in at Mumbai, so it is missing from the pending
            // list and the FIND loop below reports it as not found.
            app.Book("6004");
            app.Manifest("DEL", "BOM", "6001", "6002", "6004");
            app.Inscan("6001", "BOM");
            app.Inscan("6002", "BOM");
            app.Phone.Tap("Runsheet");
            return app;
        }

        [Fact]
        public void Shipments_waiting_at_the_branch_are_listed_and_selected_for_a_run_sheet()
        {
            using var app = AtRunsheets();
            app.Phone.Tap("Pending DRS");
            var rows = app.Phone.Find<ListView>("lstViewList").ItemsSource.Cast<Model.RunsheetPackage>();
            Assert.Equal(new[] { "6001", "6002", "6003" }, rows.Select(r => r.AwbNo));
            // Rows 1 and 2 are 6002 and 6003; tapping a row toggles its selection and the label
            // counts the selected rows.
            app.Phone.Row("lstViewList", 1);
            app.Phone.Row("lstViewList", 2);
            Assert.Equal("2 Selected, Click Me", app.Phone.Find<Label>("CountAwb").Text);
            // The search filter keeps all three rows; the first stays white and the two selected
            // rows keep their tinted background.
            app.Phone.Type("sbAwbNo", "600");
            Assert.Equal(new[] { "#FFFFFFFF", "#FFFABDA6", "#FFFABDA6" }, ManifestTests.Colours(app));
            // Tapping the count label moves the selection on to the GenerateDRS page.
            app.Phone.Tap("2 Selected, Click Me");
            Assert.Equal(new[] { "6002", "6003" }, app.Page<GenerateDRS>().selectedDRS.Select(r => r.AwbNo));
        }

        [Fact]
        public void A_run_sheet_is_generated_for_a_delivery_person_and_printed()
        {
            using var app = AtRunsheets();
            app.Phone.Tap("Generate DRS");
            // NEXT with an empty list is refused before any request is sent.
            app.Phone.Tap("NEXT");
            Assert.Equal("alert \"Oops !\": Find At Least One Shipment Number  [ok]", app.Phone.Dialog);
            app.Phone.Answer("ok");
            // 6001 and 6003 are found and added; 6004 is not waiting at the branch, so the last
            // FIND leaves the "not found" alert.
            foreach (var awb in new[] { "6001", "6003", "6004" })
            {
                app.Phone.Type("sbAwbno", awb);
                app.Phone.Tap("FIND");
            }
            Assert.Equal("alert \"Search\": Shipment not found  [ok]", app.Phone.Dialog);
            app.Phone.Answer("ok");
            // Row 1 is 6003; confirming removes it and leaves only 6001.
            app.Phone.Row("lstViewList", 1);
            app.Phone.Tap("Yes");
            Assert.Contains("toast: Removed Successfully", app.Phone.TakeNotices());
            Assert.Equal("1", app.Phone.Find<Label>("CountAwb").Text);

            // A 200 answer with an HTML body must be treated as a failure and lead to the Network
            // page; after the retry NEXT is tapped again.
            app.Fails(() => app.Phone.Tap("NEXT"), 200, "<html>busy</html>");
            app.Phone.Tap("NEXT");
            app.Phone.Tap("GENERATE RUNSHEET");
            Assert.Equal("alert \"Error\": Requird Vehicle Number  [ok]", app.Phone.Dialog);
            app.Phone.Answer("ok");
            // The '#' here and the '&' in the area must come back unchanged in the stored run
            // sheet, so the app has to escape both in the query it sends.
            app.Phone.Type("etrVehicleNo", "MH02 AB#1");
            app.Phone.Tap("GENERATE RUNSHEET");
            Assert.Equal("alert \"Error\": Requird Delivery Boy  [ok]", app.Phone.Dialog);
            app.Phone.Answer("ok");
            app.Phone.Type("etrDeliveryBoy", "Vij");
            // Typing part of a name offers suggestions; picking one also fills in that rider's
            // mobile number.
            app.Phone.Pick("etrDeliveryBoy", "Vijay Shinde");
            Assert.Equal("9000000004", app.Phone.Find<Entry>("etrMobile").Text);
            app.Phone.Type("etrArea", "Andheri & Juhu");
            // Generation meets a non-JSON answer first and then succeeds through the retry, so
            // exactly one run sheet, 501, holding only 6001, must exist afterwards.
            app.Fails(() => app.Phone.Tap("GENERATE RUNSHEET"), 200, "<html>busy</html>");
            var result = app.Page<ResultPage>();
            Assert.Equal("DRS Number  =  501", result.FindByName<Label>("lblData").Text);
            app.Phone.Tap("Print ?");
            // Printing opens the Drsprint address with the run sheet number and the branch code.
            Assert.Equal(app.Url + "Drsprint?DrsNo=501&Location=BOM", app.StartedActivity());
            Assert.Equal(new[] { "6001" }, app.Store.Drs("501").Awbs);
            Assert.Equal(("MH02 AB#1", "Vijay Shinde", "Andheri & Juhu"), (app.Store.Drs("501").Vehicle, app.Store.Drs("501").Boy, app.Store.Drs("501").Remark));
            Assert.Equal("Out for delivery", app.Store.Shipment("6001").Status);
        }

        [Fact]
        public void A_run_sheet_is_edited_by_adding_and_removing_shipments()
        {
            using var app = AtRunsheets();
            // The run sheet is created straight on the backend; the returned number is typed into
            // the edit page further down.
            var no = app.Runsheet("BOM", "Vijay Shinde", "9000000004", "6001", "6002");
            app.Phone.Tap("Edit DRS");
            // With no run sheet number entered, the app sends number 0, which the backend refuses
            // for this branch.
            app.Phone.Type("etrAwbno", "6003");
            app.Phone.Tap("ADD");
            Assert.Equal("alert \"Error\": Runsheet 0 cannot be changed at BOM  [Ok]", app.Phone.Dialog);
            app.Phone.Answer("Ok");
            // FIND without a number loads nothing.
            app.Phone.Tap("FIND");
            Assert.Equal("0", app.Phone.Find<Label>("CountAwb").Text);
            app.Phone.Type("etrDrsNo", no);
            app.Phone.Tap("FIND");
            app.Phone.Type("etrAwbno", "6001");
            app.Phone.Tap("ADD");
            // A shipment already in the loaded list is refused with an alert.
            Assert.Equal("alert \"Search\": This shipment already added bellow !  [ok]", app.Phone.Dialog);
            app.Phone.Answer("ok");
            app.Phone.Type("etrAwbno", "6003");
            app.Phone.Tap("ADD");
            Assert.Equal("alert \"Success\": Airwaybill 6003 added to runsheet " + no + "  [Ok]", app.Phone.Dialog);
            app.Phone.Answer("Ok");
            Assert.Equal("3", app.Phone.Find<Label>("CountAwb").Text);

            // A removal refused (another phone took the shipment off first) or lost closes the popup once.
            app.Phone.Row("lstViewList", 1);
            // Another user removes 6002 first, so the phone's own removal of that row is refused
            // by the backend.
            app.Call("RemoveDRS?Origin=BOM&UserName=9000000002&DRSNO=" + no + "&AWBNO=6002");
            app.Phone.Tap("Yes");
            Assert.Equal("alert \"Error\": Airwaybill 6002 is not on runsheet " + no + "  [Try Again]", app.Phone.Dialog);
            app.Phone.Answer("Try Again");
            // Answering Try Again closes both the alert and the confirmation popup.
            Assert.Null(app.Phone.Dialog);
            Assert.Null(app.Phone.TopPopup);
            app.Phone.Row("lstViewList", 0);
            // A removal lost to an unreachable backend ends on the Network page; after the retry
            // the row is chosen and confirmed again.
            app.Fails(() => app.Phone.Tap("Yes"));
            app.Phone.Row("lstViewList", 0);
            app.Phone.Tap("Yes");
            // A successful removal opens a result page naming the shipment and the run sheet, and
            // the store keeps only 6003.
            Assert.Equal("Airwaybill 6001 removed from runsheet " + no, app.Page<ManifestResult>().FindByName<Label>("lblMessage").Text);
            Assert.Equal(new[] { "6003" }, app.Store.Drs(no).Awbs);

            // Cleared, the form adds to no run sheet.
            app.Phone.Back();
            app.Phone.Tap("Done");
            app.Phone.Type("etrAwbno", "6001");
            app.Phone.Tap("ADD");
            Assert.Equal("alert \"Error\": Runsheet 0 cannot be changed at BOM  [Ok]", app.Phone.Dialog);
        }

        [Fact]
        public void A_run_sheet_found_by_delivery_person_is_deleted_and_its_shipments_wait_again()
        {
            using var app = AtRunsheets();
            // This time the run sheet is found by its delivery person, not by its number.
            var no = app.Runsheet("BOM", "Vijay Shinde", "9000000004", "6001", "6003");
            app.Phone.Tap("Delete DRS");
            app.Phone.Type("etrDeliveryBoy", "Vij");
            app.Phone.Pick("etrDeliveryBoy", "Vijay Shinde");
            app.Phone.Tap("btnDeliveryBoyFind");
            app.Phone.Row("lstManifest", 0);
            // The confirmation label shows no number after "DRS Number = ".
            Assert.Equal("DRS Number = ", app.Phone.Find<Label>("lblDataName").Text);
            // Confirming deletes the run sheet from the store.
            app.Phone.Tap("Yes");
            Assert.Equal("Runsheet Deleted Successfully", app.Page<ManifestDeletePopup>().FindByName<Label>("lblMessage").Text);
            Assert.Null(app.Store.Drs(no));
            // Splitting on "AwbNo" gives one more piece than the field occurs, so subtracting one
            // counts the listed shipments: 6001 and 6003 wait again alongside 6002.
            Assert.Equal(3, app.Call("getpendingdrs?Origin=BOM").Split("AwbNo").Length - 1);
        }

        [Fact]
        public void Run_sheets_of_the_date_range_are_viewed_and_reprinted()
        {
            using var app = AtRunsheets();
            app.Runsheet("BOM", "Vijay Shinde", "9000000004", "6001");
            app.Runsheet("BOM", "Vijay Shinde", "9000000004", "6002");
            // Opening View DRS while the backend answers "null" must show a count of zero instead
            // of failing.
            app.Answering(200, "null");
            app.Phone.Tap("View DRS");
            Assert.Equal(" Total Count = 0", app.Phone.Find<Label>("CountAwb").Text);
            // The search meets an HTML answer, then the retry lists the two run sheets created
            // above.
            app.Fails(() => app.Phone.Tap("SEARCH"), 200, "<html>busy</html>");
            Assert.Equal(" Total Count = 2", app.Phone.Find<Label>("CountAwb").Text);
            // Row 1 is the second run sheet, 502; answering Yes to the prompt prints it.
            app.Phone.Row("lstManifest", 1);
            app.Phone.Answer("Yes");
            Assert.Equal(app.Url + "Drsprint?DrsNo=502&Location=BOM", app.StartedActivity());
        }
    }
}
