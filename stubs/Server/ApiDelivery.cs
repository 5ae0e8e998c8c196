// Part of the backend stand-in: the delivery person's lists, proof of delivery, returns (RTO) and
// pending attempts, and tracking with the stored POD photo and signature.
using System.Text.Json;

namespace Server
{
    public partial class Api
    {
        /// <summary>The proof types of the POD page's picker, by index.</summary>
        static readonly string[] Proofs = { "", "BARCODE", "SIGN ONLY", "SIGN WITH NUMBER", "SIGN WITH STAMP", "STAMP ONLY", "THUMB IMPATATION" };

        void DeliveryRoutes()
        {
            // The company's permission picks the list the app asks for: every undelivered
            // shipment, those manifested to the branch, those arrived there, or the delivery
            // person's own run sheets.
            routes["RunSheet"] = q => RunSheets(store.Shipments.Where(s => !Finished(s)));
            routes["RunSheet1"] = q => RunSheets(store.Shipments.Where(s => !Finished(s) && Same(ManifestOf(s)?.ToBranch, q["DestManifest"])));
            routes["RunSheet2"] = q => RunSheets(store.Shipments.Where(s => !Finished(s) && s.ManifestNo != null && Same(s.Branch, q["DestManifest"]) && Same(ManifestOf(s)?.ToBranch, s.Branch)));
            routes["Runsheet"] = q => RunSheets(store.Shipments.Where(s => s.Status == "Out for delivery" && store.Drs(s.DrsNo.ToString())?.Mobile == q["mobile"]));
            routes["GetReason"] = q => Reply.Json(store.Reasons.Select(r => new { Reason = r }));
            routes["Tracking"] = q => Reply.Json(Track(store.Shipment(q["AwbNo"])));
            routes["URunSheet"] = q =>
            {
                var s = store.Shipment(q["awbno"]);
                if (s == null || Finished(s))
                    return Reply.Json("Airwaybill " + q["awbno"] + " cannot be updated");
                if (q["status"] != "Delivered" && q["status"] != "Pending" && q["status"] != "RTO")
                    return Reply.Json("Unknown status " + q["status"]);
                s.Remark = q["receRemark"];
                s.StatusDate = DateTime.Now;
                if (q["status"] == "Delivered")
                {
                    s.ReceiverName = q["receName"];
                    s.ReceiverPhone = q["receNumber"];
                    s.Proof = int.TryParse(q["sign"], out var proof) && proof > 0 && proof < Proofs.Length ? Proofs[proof] : "";
                }
                else
                {
                    s.Reason = q["Reason"];
                    // A pending shipment waits at its branch for the next run sheet.
                    if (q["status"] == "Pending")
                        s.DrsNo = null;
                }
                s.Record(q["status"], s.Branch);
                return Reply.Json("Airwaybill " + s.AwbNo + " updated as " + q["status"]);
            };
            routes["postPOD"] = q => Keep(q, "podIMage", (s, image) => s.PodImage = image);
            routes["PostRTO"] = q => Keep(q, "RTO", (s, image) => s.PodImage = image);
            routes["postSign"] = q => Keep(q, "podIMage", (s, image) => s.Sign = image);
            routes["getSign"] = routes["GetSign"] = q => Image(store.Shipment(q["awbno"])?.Sign);
            routes["GetPodImages"] = q => store.Shipment(q["awbno"])?.PodImage == null ? Text("") : Text(baseUrl() + "PodImage?awbno=" + q["awbno"]);
            routes["PodImage"] = q => Image(store.Shipment(q["awbno"])?.PodImage);
        }

        Manifest ManifestOf(Shipment s) => s?.ManifestNo == null ? null : store.Manifest(s.ManifestNo.ToString());

        Reply RunSheets(IEnumerable<Shipment> shipments) => Reply.Json(shipments.Select(s =>
        {
            var d = store.Drs(s.DrsNo.ToString());
            return new
            {
                AWBNumber = s.AwbNo, Bookdate = s.BookDate.ToString("yyyy-MM-dd"), s.Consignee,
                ConsigneeAddress = s.Pincode + " " + store.Destination(s.Destination)?.Name, ConsigneeContact = s.Phone, ConsigneePINCode = s.Pincode,
                DRSDate = d?.Date.ToString("yyyy-MM-dd") ?? "", DRSNumber = d?.No.ToString() ?? "", PODDate = "", PODName = ""
            };
        }));

        static Reply Image(byte[] image) => Reply.Bytes(image ?? new byte[0], "image/png");

        /// <summary>Stores a Base64 image posted for a shipment.</summary>
        Reply Keep(Request q, string field, Action<Shipment, byte[]> keep)
        {
            var body = q.Json;
            var s = store.Shipment(body.TryGetProperty("awbno", out var awb) ? awb.GetString() : "");
            if (s == null || !body.TryGetProperty(field, out var image) || image.ValueKind != JsonValueKind.String)
                return Reply.Error(404, "No shipment or image");
            keep(s, Convert.FromBase64String(image.GetString()));
            return Reply.Json("Image saved for " + s.AwbNo);
        }

        /// <summary>The tracking of a shipment; an unknown one has no status and no steps.</summary>
        object Track(Shipment s)
        {
            var delivered = s?.Status == "Delivered" ? s.StatusDate : null;
            var vendorAwb = ManifestOf(s)?.VendorAwbNo ?? "";
            return new
            {
                VendorAwbNo = vendorAwb, Product = s == null ? "" : store.Product(s.Mode)?.Name ?? "", Client = s?.Type ?? "",
                Volumetric = s?.VolWt.ToString() ?? "", DelvTime = delivered?.ToString("HH:mm") ?? "", ServiceType = s?.Mode ?? "",
                ForwardNo = vendorAwb, Signatory = s?.Proof ?? "", DeliveryDate = delivered?.ToString("yyyy-MM-dd") ?? "",
                DeliveryTime = delivered?.ToString("HH:mm") ?? "", ReceiverName = s?.ReceiverName ?? "", TelNo = s?.ReceiverPhone ?? "", Remarks = s?.Remark ?? "",
                AWBNo = s?.AwbNo ?? "", BookingDate = s?.BookDate.ToString("yyyy-MM-dd") ?? "", Origin = s?.OriginName ?? "",
                Destination = s == null ? "" : store.Destination(s.Destination)?.Name ?? "", Consignor = s == null ? "" : store.Customer(s.Customer)?.Name ?? "",
                Consignee = s?.Consignee ?? "", Qty = s?.Qty.ToString() ?? "", Weight = s?.ActualWt.ToString() ?? "", Status = s?.Status ?? "",
                PODDetails = (s?.History ?? new List<Step>()).Select(h => new
                {
                    Location = store.Location(h.Location)?.Name ?? h.Location, TimeStamp = h.Date.ToString("yyyy-MM-dd"), h.Status, PodTime = h.Date.ToString("HH:mm")
                })
            };
        }
    }
}
