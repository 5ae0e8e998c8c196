/*
 * Exercises the manifest menu on a simulated phone: listing and selecting pending shipments,
 * generating a manifest to a branch, and editing, deleting, viewing and reprinting manifests. It
 * also covers inscanning arrivals at the receiving branch. AtManifests signs in at the Delhi
 * branch, books the given numbers and opens the menu. app.Manifest and app.Inscan change the store
 * directly, behind the phone's back, so a test can make the phone's list stale before it acts.
 * Results are read from the phone's dialogs and labels, the opened print URLs and the store.
 */
using System.Linq;
using Xamarin.Forms;
using Xunit;

namespace Logistics.Tests
{
    public class ManifestTests
    {
        /// <summary>
        /// The caller owns the returned app and disposes of it through using.
        /// </summary>
        static TestApp AtManifests(params string[] booked)
        {
            var app = new TestApp().SignedIn();
            foreach (var awb in booked)
                app.Book(awb);
            app.Phone.Tap("Manifest");
            return app;
        }

        [Fact]
        public void Pending_shipments_are_listed_searched_and_selected_for_a_manifest()
        {
            using var app = AtManifests("5001", "5002", "5003");
            // A shipment whose destination is the signed-in branch DEL is not pending for a
            // manifest, so only three are counted.
            app.Book("5009", destination: "DEL");
            app.Phone.Tap("Pending Manifest");
            Assert.Equal(" Shipment Total Count = 3", app.Phone.Find<Label>("CountAwb").Text);
            app.Phone.Type("sbAwbNo", "5002");
            Assert.Single(app.Phone.Find<ListView>("lstViewList").ItemsSource.Cast<object>());
            app.Phone.Type("sbAwbNo", "");
            // Rows 0 and 2 are selected, and each tap gives one toast. The clipboard holds the
            // number of the last tapped row, 5003.
            app.Phone.Row("lstViewList", 0);
            app.Phone.Row("lstViewList", 2);
            Assert.Equal(new[] { "toast: Shipment Selected", "toast: Shipment Selected" }, app.Phone.TakeNotices());
            Assert.Equal("5003", Plugin.Clipboard.CrossClipboard.Current.Text);
            // The filter "500" matches all three rows, so Colours reads every row: the two
            // selected rows are peach and the middle one is white.
            app.Phone.Type("sbAwbNo", "500");
            Assert.Equal(new[] { "#FFFABDA6", "#FFFFFFFF", "#FFFABDA6" }, Colours(app));
            app.Phone.Tap("2 Selected, Click Me");
            var create = app.Page<CreateManifest>();
            Assert.Equal(new[] { "5001", "5003" }, create.selectedManifests.Select(m => m.AwbNo));
        }

        /// <summary>The background of each row of the list: the selected ones are peach.</summary>
        public static string[] Colours(TestApp app)
        {
            var list = app.Phone.Find<ListView>("lstViewList");
            // The casts follow the row template, ViewCell then ScrollView then Frame. A change to
            // that layout makes this throw InvalidCastException. ToHex gives the "#AARRGGBB" form
            // compared in the test.
            return app.Phone.Get(() => ((ITemplatedItemsView<Cell>)list).TemplatedItems.Select(c => ((Frame)((ScrollView)((ViewCell)c).View).Content).BackgroundColor.ToHex()).ToArray());
        }

        [Fact]
        public void A_manifest_is_generated_to_a_branch_and_printed()
        {
            using var app = AtManifests("5001", "5002");
            app.Phone.Tap("Generate Manifest");
            // NEXT with no shipment found is refused.
            app.Phone.Tap("NEXT");
            Assert.Equal("alert \"Oops !\": Find At Least One Shipment Number  [ok]", app.Phone.Dialog);
            app.Phone.Answer("ok");
            // 5001 and 5002 are added. 5001 a second time only raises an "Already Added" toast,
            // and "404", which was never booked, raises a "Shipment not found" alert.
            foreach (var awb in new[] { "5001", "5002", "5001", "404" })
            {
                app.Phone.Type("sbAwbno", awb);
                app.Phone.Tap("FIND");
            }
            Assert.Equal(new[] { "toast: Already Added" }, app.Phone.TakeNotices());
            Assert.Equal("alert \"Search\": Shipment not found  [ok]", app.Phone.Dialog);
            app.Phone.Answer("ok");
            // Two shipments weigh 5.000 in all, and one weighs 2.500 in the edit test.
            Assert.Equal(("2", "5.000"), (app.Phone.Find<Label>("CountAwb").Text, app.Phone.Find<Label>("lblWeight").Text));

            app.Phone.Tap("NEXT");
            Assert.IsType<ManifestPopup>(app.Phone.TopPopup);
            // The popup refuses to generate until a destination branch is picked.
            app.Phone.Tap("GENERATE MANIFEST");
            Assert.Equal("alert \"Error\": Requird To Branch  [ok]", app.Phone.Dialog);
            app.Phone.Answer("ok");
            app.Phone.Type("etrdest", "Mum");
            app.Phone.Pick("etrdest", "BOM-Mumbai");
            app.Phone.Pick("etrMode", "AIR-Air Express");
            app.Phone.Pick("etrVehicleType", "Owner Vehicle");
            app.Phone.Type("etrVehicleNo", "DL01AB1234");
            app.Phone.Tap("GENERATE MANIFEST");
            Assert.Equal("alert \"Manifest Generated\": Manifest 101 generated to Mumbai with 2 shipments  [Close]", app.Phone.Dialog);
            app.Phone.Answer("Close");
            // "Close" ends the result, and "Yes" opens the print URL with the manifest number and
            // branch. The popup is closed afterwards.
            app.Phone.Answer("Yes");
            Assert.Equal(app.Url + "ManifestPrint?ManifestNo=101&Location=DEL", app.StartedActivity());
            Assert.Null(app.Phone.TopPopup);
            Assert.Equal(new[] { "5001", "5002" }, app.Store.Manifest("101").Awbs);
            Assert.Equal("Manifested to Mumbai", app.Store.Shipment("5002").Status);
        }

        [Fact]
        public void Generating_a_manifest_stops_at_the_network_page_when_the_backend_fails_and_sends_the_fields_as_typed()
        {
            using var app = AtManifests("5001");
            // The menu step fails, so the popup's lookup lists never load.
            app.Fails(() => app.Phone.Tap("Generate Manifest"));
            app.Phone.Type("sbAwbno", "5001");
            app.Phone.Tap("FIND");

            // The popup's lists failed to load: typing in its boxes offers nothing.
            app.Unreachable();
            app.Phone.Tap("NEXT");
            app.Phone.Type("etrMode", "Ai");
            app.Phone.Type("etrVendor", "Bl");
            app.Phone.Type("etrdest", "Mu");
            app.Reachable();
            app.Phone.Back();
            // Reconnecting from the network page returns to the manifest screen.
            app.Phone.Tap("btnReconnect");

            // The first pass ends in a failed GENERATE. The second pass opens the popup again and
            // fills every field anew before the final GENERATE.
            for (var tries = 0; tries < 2; tries++)
            {
                app.Phone.Tap("NEXT");
                app.Phone.Pick("etrdest", "BOM-Mumbai");
                app.Phone.Pick("etrMode", "AIR-Air Express");
                app.Phone.Pick("etrVehicleType", "Hired Vehicle");
                app.Phone.Type("etrVehicleNo", "DL 1&2");
                app.Phone.Type("etrRemark", "fragile #1");
                if (tries == 0)
                    app.Fails(() => app.Phone.Tap("GENERATE MANIFEST"));
            }
            app.Phone.Tap("GENERATE MANIFEST");
            app.Phone.Answer("Close");
            app.Phone.Answer("No");
            var manifest = app.Store.Manifest("101");
            // The vehicle number and the remark contain '&' and '#', and they must be stored
            // exactly as typed.
            Assert.Equal(("DL 1&2", "fragile #1"), (manifest.VehicleNo, manifest.Remark));
        }

        [Fact]
        public void A_manifest_without_a_vehicle_number_or_with_a_shipment_no_longer_pending_is_refused()
        {
            using var app = AtManifests("5001");
            app.Phone.Tap("Generate Manifest");
            app.Phone.Type("sbAwbno", "5001");
            app.Phone.Tap("FIND");
            // After FIND, 5001 is put on another manifest directly, so the phone's list is stale
            // when it generates.
            app.Manifest("DEL", "BLR", "5001");
            app.Phone.Tap("NEXT");
            app.Phone.Pick("etrdest", "BOM-Mumbai");
            app.Phone.Pick("etrMode", "AIR-Air Express");
            app.Phone.Pick("etrVehicleType", "Hired Vehicle");
            app.Phone.Tap("GENERATE MANIFEST");
            // A hired vehicle needs a vehicle number before the manifest can be generated.
            Assert.Equal("alert \"Error\": Required Vehicle No  [ok]", app.Phone.Dialog);
            app.Phone.Answer("ok");
            app.Phone.Type("etrVehicleNo", "MH02CD5678");
            app.Phone.Tap("GENERATE MANIFEST");
            Assert.Equal("alert \"Error\": Airwaybill 5001 is not pending for manifest at DEL  [Try Again]", app.Phone.Dialog);
            // Only the manifest made directly exists; the refused generation added none.
            Assert.Single(app.Store.Manifests);
        }

        [Fact]
        public void A_manifest_is_edited_by_adding_and_removing_shipments()
        {
            using var app = AtManifests("5001", "5002");
            // app.Manifest returns the new manifest number, which is used to search for it.
            var no = app.Manifest("DEL", "BOM", "5001");
            app.Phone.Tap("Edit Manifest");
            app.Phone.Type("etrManifestNo", no);
            app.Phone.Tap("FIND");
            Assert.Equal(("1", "2.500"), (app.Phone.Find<Label>("CountAwb").Text, app.Phone.Find<Label>("lblWeight").Text));
            app.Phone.Type("etrAwbno", "5001");
            // Adding a shipment that is already on the manifest is refused on the phone.
            app.Phone.Tap("ADD");
            Assert.Equal("alert \"Search\": This shipment already added bellow !  [ok]", app.Phone.Dialog);
            app.Phone.Answer("ok");
            app.Phone.Type("etrAwbno", "5002");
            app.Phone.Tap("ADD");
            Assert.Equal("alert \"Success\": Airwaybill 5002 added to manifest 101  [Ok]", app.Phone.Dialog);
            app.Phone.Answer("Ok");
            Assert.Equal("2", app.Phone.Find<Label>("CountAwb").Text);

            // A removal refused (another phone took the shipment off first) leaves the popup for another try.
            var change = "Manifest?Origin=DEL&UserName=9000000001&Manifest=" + no + "&AWBNO=5002";
            app.Call("Remove" + change);
            app.Phone.Row("lstViewList", 1);
            app.Phone.Tap("Yes");
            Assert.Equal("alert \"Error\": Airwaybill 5002 is not on manifest 101  [Try Again]", app.Phone.Dialog);
            app.Phone.Answer("Try Again");
            Assert.IsType<ManifestModifyPopup>(app.Phone.TopPopup);
            app.Phone.Back();
            // Modify puts 5002 back on the manifest, since 5002 is the only number left after 5001
            // is removed below.
            app.Call("Modify" + change);
            app.Phone.Row("lstViewList", 0);
            // The first removal fails, so the row must be picked again before the second "Yes".
            app.Fails(() => app.Phone.Tap("Yes"));
            app.Phone.Row("lstViewList", 0);
            app.Phone.Tap("Yes");
            var result = app.Page<ManifestResult>();
            Assert.Equal("Airwaybill 5001 removed from manifest 101", result.FindByName<Label>("lblMessage").Text);
            Assert.Null(app.Phone.TopPopup);
            app.Phone.Tap("Done");
            Assert.Equal(new[] { "5002" }, app.Store.Manifest(no).Awbs);
            Assert.Equal("Removed from manifest 101", app.Store.Shipment("5001").Status);
        }

        [Fact]
        public void Editing_adds_only_to_a_manifest_found_and_not_cleared()
        {
            using var app = AtManifests("5001", "5002");
            var no = app.Manifest("DEL", "BOM", "5001");
            app.Phone.Tap("Edit Manifest");
            app.Phone.Type("etrAwbno", "5002");
            // ADD before any FIND has no manifest loaded, so it is refused for manifest 0.
            app.Phone.Tap("ADD");
            Assert.Equal("alert \"Error\": Manifest 0 cannot be changed at DEL  [Ok]", app.Phone.Dialog);
            app.Phone.Answer("Ok");
            app.Phone.Tap("FIND");
            // FIND with no manifest number loads nothing.
            Assert.Equal("0", app.Phone.Find<Label>("CountAwb").Text);

            app.Phone.Type("etrManifestNo", no);
            app.Phone.Tap("FIND");
            // "Done" clears the found manifest, so ADD is refused again and the stored manifest is
            // unchanged.
            app.Phone.Tap("Done");
            app.Phone.Type("etrAwbno", "5002");
            app.Phone.Tap("ADD");
            Assert.Equal("alert \"Error\": Manifest 0 cannot be changed at DEL  [Ok]", app.Phone.Dialog);
            Assert.Equal(new[] { "5001" }, app.Store.Manifest(no).Awbs);
        }

        [Fact]
        public void A_manifest_found_by_destination_is_deleted_and_its_shipments_are_pending_again()
        {
            using var app = AtManifests("5001", "5002");
            var no = app.Manifest("DEL", "BOM", "5001", "5002");
            app.Phone.Tap("Delete Manifest");
            app.Phone.Type("etrDest", "Mum");
            app.Phone.Pick("etrDest", "BOM-Mumbai");
            // The first search gets an HTML page and fails, and the second finds the manifest.
            app.Fails(() => app.Phone.Tap("btnDestFind"), 200, "<html>busy</html>");
            app.Phone.Tap("btnDestFind");
            app.Phone.Row("lstManifest", 0);
            Assert.Equal("Do you want delete ?", app.Phone.Find<Label>("lblMessage").Text);
            app.Phone.Tap("Yes");
            Assert.Equal("Manifest Deleted Successfully", app.Page<ManifestDeletePopup>().FindByName<Label>("lblMessage").Text);
            Assert.Null(app.Store.Manifest(no));
            // Split gives one more part than the count of "AwbNo", so 2 means that both shipments
            // are pending again.
            Assert.Equal(2, app.Call("PendingManifest?Location=DEL").Split("AwbNo").Length - 1);
        }

        [Fact]
        public void Manifests_of_the_date_range_are_viewed_searched_and_reprinted()
        {
            using var app = AtManifests("5001", "5002");
            app.Manifest("DEL", "BOM", "5001");
            app.Manifest("DEL", "BLR", "5002");
            // A "null" body makes the first load show no manifests.
            app.Answering(200, "null");
            app.Phone.Tap("View Manifest");
            Assert.Equal(" Total Count = 0", app.Phone.Find<Label>("CountAwb").Text);
            app.Fails(() => app.Phone.Tap("SEARCH"), 200, "<html>busy</html>");
            Assert.Equal(" Total Count = 2", app.Phone.Find<Label>("CountAwb").Text);
            // The filter keeps only the second manifest, 102, whose row then offers a reprint.
            app.Phone.Type("sbViewManifest", "102");
            Assert.Single(app.Phone.Find<ListView>("lstManifest").ItemsSource.Cast<object>());
            app.Phone.Row("lstManifest", 0);
            app.Phone.Answer("Yes");
            Assert.Equal(app.Url + "ManifestPrint?ManifestNo=102&Location=DEL", app.StartedActivity());
            // A range starting tomorrow holds none of today's manifests.
            app.Phone.Date("dpFromDate", System.DateTime.Today.AddDays(1));
            app.Phone.Date("dpToDate", System.DateTime.Today.AddDays(2));
            app.Phone.Tap("SEARCH");
            Assert.Equal(" Total Count = 0", app.Phone.Find<Label>("CountAwb").Text);
        }

        [Fact]
        public void Shipments_arrive_by_inscan_one_by_one_or_by_manifest()
        {
            // Signed in at the Mumbai branch, where the shipments manifested from Delhi arrive.
            using var app = new TestApp().SignedIn("9000000002", "mumbai2");
            foreach (var awb in new[] { "5001", "5002", "5003" })
                app.Book(awb);
            var first = app.Manifest("DEL", "BOM", "5001", "5002");
            app.Manifest("DEL", "BOM", "5003");
            app.Answering(200, "null");
            app.Phone.Tap("Inscan");
            Assert.Equal((" Total Count = 0", " Total Count = 0"), (app.Phone.Find<Label>("CountAwb").Text, app.Phone.Find<Label>("CountManifest").Text));
            // Manifest-Wise fails. Leaving the page and reopening Inscan reloads the three
            // shipments.
            app.Fails(() => app.Phone.Tap("Manifest-Wise"), 200, "<html>busy</html>");
            app.Phone.Back();
            app.Phone.Tap("Inscan");
            Assert.Equal(" Total Count = 3", app.Phone.Find<Label>("CountAwb").Text);
            app.Phone.Row("lstShipment", 0);
            app.Fails(() => app.Phone.Tap("Yes"));
            app.Phone.Row("lstShipment", 0);
            // The first inscan fails, and the row is picked again. The success leaves two
            // shipments.
            app.Phone.Tap("Yes");
            Assert.Equal("alert \"Confirmation\": Shipment 5001 inscanned at Mumbai  [Close]", app.Phone.Dialog);
            app.Phone.Answer("Close");
            Assert.Equal(" Total Count = 2", app.Phone.Find<Label>("CountAwb").Text);

            app.Phone.Tap("Manifest-Wise");
            Assert.Equal(" Total Count = 2", app.Phone.Find<Label>("CountManifest").Text);
            app.Phone.Row("lstManifest", 0);
            app.Phone.Tap("Yes");
            // The first manifest held 5001 and 5002. 5001 was already inscanned, so only one
            // shipment arrives with it.
            Assert.Equal("alert \"Confirmation\": Manifest " + first + " inscanned at Mumbai: 1 shipments  [Close]", app.Phone.Dialog);
            app.Phone.Answer("Close");
            Assert.Equal(" Total Count = 1", app.Phone.Find<Label>("CountManifest").Text);
            Assert.Equal(("BOM", "Inscanned at Mumbai"), (app.Store.Shipment("5002").Branch, app.Store.Shipment("5002").Status));
            // 5003 is on the manifest not inscanned, so it stays at DEL.
            Assert.Equal("DEL", app.Store.Shipment("5003").Branch);

            // A list gone stale: another phone inscanned the shipment first.
            app.Phone.Tap("Shipment-Wise");
            // 5003 is inscanned directly, so the phone's list is stale. The phone's scan is
            // refused and leaves no popup open.
            app.Inscan("5003", "BOM");
            app.Phone.Row("lstShipment", 0);
            app.Phone.Tap("btnScan");
            Assert.Equal("alert \"Confirmation\": Shipment 5003 is not on its way to BOM  [Close]", app.Phone.Dialog);
            app.Phone.Answer("Close");
            Assert.Null(app.Phone.TopPopup);
        }
    }
}
