/*
 * Covers the delivery user's flow on a simulated phone: the pending run-sheet list, recording a
 * delivery with a photo and signature, failed attempts and returns, and tracking. TestApp puts
 * shipments out for delivery or books them, and signs in as a delivery user. The tests then tap
 * through the list rows and read back the phone's pages, its notices and the shipment in the
 * store. Several steps are made to fail first, to show that nothing is stored and that the same
 * page can be retried.
 */
using System.Linq;
using Xamarin.Forms;
using Xunit;

namespace Logistics.Tests
{
    public class DeliveryTests
    {
        [Fact]
        public void The_delivery_person_sees_his_run_sheets_calls_messages_and_opens_the_update()
        {
            using var app = new TestApp().SignedIn("9000000004", "rider4");
            app.OutForDelivery("7001", "7002");
            app.Book("7003");
            app.Phone.Tap("POD Update");
            // Only the two shipments out for delivery are counted; the merely booked 7003 is left
            // out.
            Assert.Equal("2", app.Phone.Find<Label>("CountAwb").Text);
            app.Phone.Type("sbAwbNo", "7002");
            Assert.Single(app.Phone.Find<ListView>("lstViewList").ItemsSource.Cast<object>());
            app.Phone.Row("lstViewList", 0, "imgbtnCall");
            app.Phone.Row("lstViewList", 0, "imgbtnMessage");
            // The call and message buttons on a row open tel: and sms: links to that shipment's
            // consignee number, in that order.
            Assert.Collection(app.Phone.TakeNotices(),
                call => Assert.Equal("opened: tel:+919800007002", call),
                message => Assert.StartsWith("opened: sms:+919800007002?body=", message));
            app.Phone.Row("lstViewList", 0, "imgbtnUpdate");
            Assert.Equal("7002", app.Page<POD>().FindByName<Label>("lblAwbNo").Text);

            // A company that delivers straight from booking lists every undelivered shipment.
            app.SignedIn("9000000004", "rider4", "LITE");
            app.Phone.Tap("POD Update");
            Assert.Equal("3", app.Phone.Find<Label>("CountAwb").Text);
        }

        [Fact]
        public void A_delivery_is_recorded_with_receiver_photo_and_signature()
        {
            using var app = new TestApp().SignedIn("9000000004", "rider4");
            var picture = app.Picture();
            app.OutForDelivery("7001", "7002");
            app.Fails(() => app.Phone.Tap("POD Update"), 500, "down", "GetPermission");
            app.Fails(() => app.Phone.Row("lstViewList", 0, "imgbtnUpdate"));
            // The update page opened from the first row shows that shipment's consignee and
            // destination.
            Assert.Equal(("Consignee 7001", "Mumbai"), (app.Phone.Find<Label>("lblConsignee").Text, app.Phone.Find<Label>("lblDesti").Text));
            app.Phone.Type("etrReceiver", "Sunil");
            app.Phone.Type("etrPhone", "9822000000");
            app.Phone.Pick("pickSignProof", "SIGN ONLY");
            app.Phone.Tap("Myimage");
            app.Phone.Tap("SignImage");
            app.Phone.Sign("signatureView");
            // The signature save fails once as a whole and once at /postSign. The third attempt
            // succeeds and shows the drawn signature as a stream image.
            app.Fails(() => app.Phone.Tap("Save"));
            app.Fails(() => app.Phone.Tap("Save"), 500, "full", "/postSign");
            app.Phone.Tap("Save");
            Assert.IsType<StreamImageSource>(app.Page<POD>().FindByName<Image>("SignImage").Source);
            app.Fails(() => app.Phone.Tap("SAVE"));
            app.Fails(() => app.Phone.Tap("SAVE"), 500, "full", "/postPOD");
            // Two failed POD saves store nothing, so the shipment has no POD image yet.
            Assert.Null(app.Store.Shipment("7001").PodImage);
            app.Phone.Tap("SAVE");
            app.Phone.Answer("ok");
            // After the delivery is saved, the list is shown again with only the other shipment
            // left, a count of 1.
            Assert.Equal("1", app.Page<PODPending>().FindByName<Label>("CountAwb").Text);
            var s = app.Store.Shipment("7001");
            Assert.Equal(("Delivered", "Sunil", "9822000000", "SIGN ONLY"), (s.Status, s.ReceiverName, s.ReceiverPhone, s.Proof));
            Assert.Equal(picture, s.PodImage);
            Assert.Equal(new byte[] { 137, 80, 78, 71 }, s.Sign.Take(4));

            // Without a photo the delivery is recorded all the same, with no POD image.
            app.Phone.Row("lstViewList", 0, "imgbtnUpdate");
            app.Phone.Type("etrReceiver", "Guard");
            app.Phone.Tap("SAVE");
            app.Phone.Answer("ok");
            Assert.Equal(("Delivered", null), (app.Store.Shipment("7002").Status, app.Store.Shipment("7002").PodImage));
        }

        [Fact]
        public void A_failed_attempt_waits_for_the_next_run_sheet_and_a_return_is_marked_rto()
        {
            using var app = new TestApp().SignedIn("9000000004", "rider4");
            var picture = app.Picture();
            app.OutForDelivery("7001", "7002");
            app.Fails(() => app.Phone.Tap("RTO"), 500, "down", "GetPermission");
            // The failed permission request still lets the RTO list load both shipments.
            Assert.Equal("2", app.Phone.Find<Label>("CountAwb").Text);
            // Each lookup of the update page fails in turn. The RTO page still opens, and Back
            // returns to the list.
            foreach (var request in new[] { "/GetReason", "/Tracking" })
            {
                app.Fails(() => app.Phone.Row("lstViewList", 0, "imgbtnUpdate"), 500, "down", request);
                app.Page<RTO>();
                app.Phone.Back();
            }
            app.Phone.Row("lstViewList", 0, "imgbtnUpdate");
            app.Phone.Tap("SAVE");
            Assert.Equal("alert \"Message\": Object reference not set to an instance of an object.  [ok]", app.Phone.Dialog);
            app.Phone.Answer("ok");

            // A pending attempt with a reason keeps the shipment in the branch's pending run-sheet
            // list, with that reason in the returned JSON.
            app.Phone.Pick("pStatus", "Pending");
            app.Phone.Pick("pReason", "Door locked");
            app.Phone.Type("edtRemark", "come tomorrow");
            app.Phone.Tap("Myimage");
            app.Fails(() => app.Phone.Tap("SAVE"));
            app.Fails(() => app.Phone.Tap("SAVE"), 500, "full", "/PostRTO");
            app.Phone.Tap("SAVE");
            Assert.Equal("alert \"RTO/Pending\": Updated Successfully  [ok]", app.Phone.Dialog);
            app.Phone.Answer("ok");
            var pending = app.Store.Shipment("7001");
            Assert.Equal(("Pending", "Door locked"), (pending.Status, pending.Reason));
            Assert.Equal(picture, pending.PodImage);
            Assert.Contains("\"Reason\":\"Door locked\"", app.Call("getpendingdrs?Origin=BOM"));

            app.Phone.Row("lstViewList", 0, "imgbtnUpdate");
            app.Phone.Pick("pStatus", "RTO");
            app.Phone.Pick("pReason", "Refused by consignee");
            app.Phone.Tap("SAVE");
            app.Phone.Answer("ok");
            Assert.Equal("RTO", app.Store.Shipment("7002").Status);
            // A shipment marked RTO is no longer returned as pending.
            Assert.DoesNotContain("7002", app.Call("getpendingdrs?Origin=BOM"));
        }

        [Fact]
        public void Tracking_shows_every_step_with_the_pod_image_and_signature()
        {
            using var app = new TestApp().SignedIn("9000000004", "rider4");
            app.Picture();
            app.OutForDelivery("7001");
            app.Phone.Tap("POD Update");
            app.Phone.Row("lstViewList", 0, "imgbtnUpdate");
            app.Phone.Type("etrReceiver", "Sunil");
            app.Phone.Tap("Myimage");
            app.Phone.Tap("SignImage");
            app.Phone.Sign("signatureView");
            app.Phone.Tap("Save");
            app.Phone.Tap("SAVE");
            app.Phone.Answer("ok");
            app.Phone.Back();

            // Tracking with no number is refused before any request is made.
            app.Phone.Tap("track1.png");
            Assert.Equal("alert \"Message\": Please Enter AWB Number  [ok]", app.Phone.Dialog);
            app.Phone.Answer("ok");
            app.Phone.Type("etrAwbNo", "7001");
            app.Phone.Tap("track1.png");
            var tracking = app.Page<Tracking>();
            Assert.Equal(("Delivered", "Sunil", "Mumbai"), (tracking.FindByName<Label>("lblStatus").Text, tracking.FindByName<Label>("lblreciever").Text, tracking.FindByName<Label>("lblDest").Text));
            var steps = ((Model.PODDetails[])tracking.FindByName<ListView>("lstTrack").ItemsSource).Select(d => d.Status);
            // The history lists every step from booking to delivery, in order.
            Assert.Equal(new[] { "Booked", "Manifested to Mumbai", "Inscanned at Mumbai", "Out for delivery", "Delivered" }, steps);
            app.Phone.Tap("Pod Image");
            // The POD image is loaded from a URL built from the server URL and the airwaybill
            // number.
            Assert.Equal(app.Url + "PodImage?awbno=7001", ((UriImageSource)app.Page<Proof>().FindByName<Image>("img").Source).Uri.ToString());
            app.Phone.Back();
            app.Phone.Tap("Signature");
            Assert.IsType<StreamImageSource>(app.Page<SignImage>().FindByName<Image>("Sign").Source);
        }

        [Fact]
        public void Tracking_from_the_landing_page_needs_a_number_and_shows_no_pictures_for_an_unknown_or_undelivered_one()
        {
            // Registered reaches the landing page without signing in. Its tracking uses the
            // etrAWBNo field and the track.png button.
            using var app = new TestApp().Registered();
            app.Book("7001");
            app.Phone.Wait(3);
            app.Phone.Tap("track.png");
            Assert.Equal("alert \"Message\": Please Enter Airwaybil Number  [ok]", app.Phone.Dialog);
            app.Phone.Answer("ok");
            app.Phone.Type("etrAWBNo", "404");
            // For a number never booked, the lookup fails but the Tracking page still opens, with
            // an empty status and no steps.
            app.Fails(() => app.Phone.Tap("track.png"));
            var tracking = app.Page<Tracking>();
            Assert.Equal("", tracking.FindByName<Label>("lblStatus").Text);
            Assert.Empty((Model.PODDetails[])tracking.FindByName<ListView>("lstTrack").ItemsSource);
            app.Phone.Back();
            app.Phone.Type("etrAWBNo", "7001");
            app.Phone.Tap("track.png");
            // When the POD image request fails, an "Image Not Available" alert is shown.
            app.Fails(() => app.Phone.Tap("Pod Image"), 500, "down", "/GetPodImages");
            Assert.Equal("alert \"Message\": Image Not Available  [ok]", app.Phone.Dialog);
            app.Phone.Answer("ok");
            app.Phone.Back();
            app.Phone.Tap("Signature");
            // The signature page still opens for a shipment that was never delivered, and Back
            // returns to Tracking.
            app.Page<SignImage>();
            app.Phone.Back();
            app.Page<Tracking>();
        }
    }
}
