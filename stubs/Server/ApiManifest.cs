// Part of the backend stand-in: manifests (shipments sent from one branch to another) and the
// inscan that records their arrival.
namespace Server
{
    public partial class Api
    {
        void ManifestRoutes()
        {
            routes["PendingManifest"] = q => Reply.Json(PendingForManifest(q["Location"]).Select(Row));
            routes["GetBranch"] = q => Reply.Json(store.Locations.Select(l => new { Location = l.Code + "-" + l.Name }));
            routes["GetVendor"] = q => Reply.Json(store.Vendors.Select(v => new { Vendor = v.Code + "-" + v.Name }));
            routes["Manifest"] = q => MakeManifest(q);
            routes["ManifestPrint"] = q =>
            {
                var m = store.Manifest(q["ManifestNo"]);
                if (m == null)
                    return Reply.Error(404, "Manifest " + q["ManifestNo"] + " does not exist");
                return Pdf.Make("Manifest " + m.No, new[]
                {
                    "Date: " + m.Date.ToString("yyyy-MM-dd") + "    From: " + m.Origin + " " + m.OriginName + "    To: " + m.ToBranch + " " + m.ToBranchName,
                    "Mode: " + m.Mode + "    Vehicle: " + m.VehicleType + " " + m.VehicleNo + "    Vendor: " + m.VendorCode + " " + m.VendorAwbNo,
                    "Remark: " + m.Remark, ""
                }.Concat(m.Awbs.Select(store.Shipment).Select(s => s.AwbNo + "  " + s.Consignee + "  " + s.Destination + "  pieces " + s.Qty + "  weight " + s.ActualWt)));
            };
            routes["SearchShipment"] = q =>
            {
                var m = store.Manifest(q["Manifestno"]);
                return Reply.Json(m == null || !Same(m.Origin, q["Location"]) ? new object[0] : m.Awbs.Select(store.Shipment).Select(Row).ToArray());
            };
            routes["ModifyManifest"] = q => ChangeManifest(q, add: true);
            routes["RemoveManifest"] = q => ChangeManifest(q, add: false);
            routes["SearchManifest"] = q => Reply.Json(store.Manifests
                .Where(m => Same(m.Origin, q["Origin"]) && !Arrived(m).Any())
                .Where(m => q["ManifestNo"] == "" || m.No.ToString() == q["ManifestNo"])
                .Where(m => q["Date"] == "" || m.Date.ToString("yyyy-MM-dd") == q["Date"])
                .Where(m => q["Dest"] == "" || Same(m.ToBranch, q["Dest"]))
                .Select(Summary));
            routes["DeleteManifest"] = q =>
            {
                var m = store.Manifest(q["Manifest"]);
                if (m == null || !Same(m.Origin, q["Origin"]))
                    return Result("Manifest " + q["Manifest"] + " does not exist at " + q["Origin"], true);
                if (Arrived(m).Any())
                    return Result("Manifest " + m.No + " has arrived at " + m.ToBranchName + " and cannot be deleted", true, m.No);
                foreach (var s in m.Awbs.Select(store.Shipment))
                {
                    s.ManifestNo = null;
                    s.Record("Manifest " + m.No + " deleted", m.Origin);
                }
                store.Manifests.Remove(m);
                return Result("Manifest Deleted Successfully", false, m.No);
            };
            routes["ViewManifest"] = q => Reply.Json(store.Manifests
                .Where(m => Same(m.Origin, q["Location"]) && m.Date.Date >= Day(q["Fromdt"]) && m.Date.Date <= Day(q["Todate"]))
                .Select(Summary));
            routes["GetPendingInscan"] = q => Reply.Json(Inbound(q["Location"]).SelectMany(m => NotArrived(m)).Select(s => new
            {
                s.AwbNo, BookDate = s.BookDate.ToString("yyyy-MM-dd"), Consignor = store.Customer(s.Customer)?.Name, s.Consignee,
                Destination_Code = s.Destination, Destination = store.Destination(s.Destination)?.Name, s.Qty, AtualWt = s.ActualWt, DataMem = ""
            }));
            routes["GetInscanSum"] = q => Reply.Json(Inbound(q["Location"]).Select(m => new
            {
                ManifestDate = m.Date.ToString("yyyy-MM-dd"), m.Remark, ManifestNo = m.No + "-" + m.Origin,
                Shipment = NotArrived(m).Count(), SumQty = NotArrived(m).Sum(s => s.Qty), SumAtualWt = NotArrived(m).Sum(s => s.ActualWt)
            }));
            routes["InscanByAwb"] = q =>
            {
                var s = store.Shipment(q["Awbno"]);
                var m = s?.ManifestNo == null ? null : store.Manifest(s.ManifestNo.ToString());
                if (m == null || !Same(m.ToBranch, q["Origin"]) || Same(s.Branch, m.ToBranch))
                    return Text("Shipment " + q["Awbno"] + " is not on its way to " + q["Origin"]);
                Arrive(s, m, q["remark"]);
                return Text("Shipment " + s.AwbNo + " inscanned at " + m.ToBranchName);
            };
            routes["InscanBySum"] = q =>
            {
                var m = store.Manifest(q["Manifest"]);
                if (m == null || !Same(m.Origin, q["Origin"]) || !Same(m.ToBranch, q["Dest"]) || !NotArrived(m).Any())
                    return Text("Manifest " + q["Manifest"] + " is not on its way to " + q["Dest"]);
                var count = 0;
                foreach (var s in NotArrived(m).ToList())
                {
                    Arrive(s, m, q["remark"]);
                    count++;
                }
                return Text("Manifest " + m.No + " inscanned at " + m.ToBranchName + ": " + count + " shipments");
            };
        }

        static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        static DateTime Day(string text) => DateTime.TryParse(text, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var day) ? day.Date : DateTime.Today;

        static Reply Text(string text) => Reply.Bytes(System.Text.Encoding.UTF8.GetBytes(text), "text/plain; charset=utf-8");

        static Reply Result(string message, bool error, int no = 0) => Reply.Json(new { Message = message, HasError = error, ManifestNo = no });

        /// <summary>Shipments booked at the branch for another place that no manifest holds yet.</summary>
        IEnumerable<Shipment> PendingForManifest(string branch) =>
            store.Shipments.Where(s => Same(s.Branch, branch) && Same(s.Origin, branch) && s.ManifestNo == null && s.DrsNo == null && !Finished(s) && !Same(s.Destination, branch));

        static bool Finished(Shipment s) => s.Status == "Delivered" || s.Status == "RTO";

        object Row(Shipment s) => new
        {
            s.AwbNo, BookDate = s.BookDate.ToString("yyyy-MM-dd"), Consignor = store.Customer(s.Customer)?.Name, s.Consignee, s.Mode,
            BookingFrom = s.OriginName, Destination = store.Destination(s.Destination)?.Name, s.Qty, AtualWt = s.ActualWt
        };

        object Summary(Manifest m) => new
        {
            ManifestDate = m.Date.ToString("yyyy-MM-dd"), m.Remark, ManifestNo = m.No, Shipment = m.Awbs.Count,
            SumQty = m.Awbs.Select(store.Shipment).Sum(s => s.Qty), SumAtualWt = m.Awbs.Select(store.Shipment).Sum(s => s.ActualWt),
            m.Mode, Destination = m.ToBranchName, Vehicle = m.VehicleType + " " + m.VehicleNo
        };

        IEnumerable<Shipment> Arrived(Manifest m) => m.Awbs.Select(store.Shipment).Where(s => Same(s.Branch, m.ToBranch));

        IEnumerable<Shipment> NotArrived(Manifest m) => m.Awbs.Select(store.Shipment).Where(s => !Same(s.Branch, m.ToBranch));

        IEnumerable<Manifest> Inbound(string branch) => store.Manifests.Where(m => Same(m.ToBranch, branch) && NotArrived(m).Any());

        static void Arrive(Shipment s, Manifest m, string remark)
        {
            s.Branch = m.ToBranch;
            s.Remark = remark;
            s.Record("Inscanned at " + m.ToBranchName, m.ToBranch);
        }

        Reply MakeManifest(Request q)
        {
            var awbs = q["AWBLIST"].Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            var pending = PendingForManifest(q["Origin"]).ToList();
            if (awbs.Length == 0)
                return Result("No shipment to manifest", true);
            if (awbs.FirstOrDefault(a => pending.All(s => s.AwbNo != a)) is string missing)
                return Result("Airwaybill " + missing + " is not pending for manifest at " + q["Origin"], true);
            var to = store.Location(q["ToBranch"]);
            if (to == null || Same(to.Code, q["Origin"]))
                return Result("Choose another branch to send to", true);
            var m = new Manifest
            {
                No = store.Manifests.Select(x => x.No).DefaultIfEmpty(100).Max() + 1, Date = DateTime.Now, Origin = q["Origin"].ToUpperInvariant(),
                OriginName = q["OriginName"], ToBranch = to.Code, ToBranchName = to.Name, Mode = q["Mode"], VehicleType = q["VehicleType"],
                VehicleNo = q["VehicleNo"], VendorCode = q["VendorCode"], VendorAwbNo = q["VendorAwbNo"], Remark = q["Remark"], User = q["UserName"],
                Awbs = awbs.ToList()
            };
            store.Manifests.Add(m);
            foreach (var s in awbs.Select(store.Shipment))
            {
                s.ManifestNo = m.No;
                s.Record("Manifested to " + m.ToBranchName, m.Origin);
            }
            return Result("Manifest " + m.No + " generated to " + to.Name + " with " + awbs.Length + " shipments", false, m.No);
        }

        /// <summary>Puts a pending shipment on a manifest that has not arrived, or takes one off.</summary>
        Reply ChangeManifest(Request q, bool add)
        {
            var m = store.Manifest(q["Manifest"]);
            if (m == null || !Same(m.Origin, q["Origin"]) || Arrived(m).Any())
                return Result("Manifest " + q["Manifest"] + " cannot be changed at " + q["Origin"], true);
            var s = store.Shipment(q["AWBNO"]);
            if (add)
            {
                if (!PendingForManifest(m.Origin).Contains(s))
                    return Result("Airwaybill " + q["AWBNO"] + " is not pending for manifest at " + m.Origin, true, m.No);
                m.Awbs.Add(s.AwbNo);
                s.ManifestNo = m.No;
                s.Record("Manifested to " + m.ToBranchName, m.Origin);
                return Result("Airwaybill " + s.AwbNo + " added to manifest " + m.No, false, m.No);
            }
            if (s == null || !m.Awbs.Remove(s.AwbNo))
                return Result("Airwaybill " + q["AWBNO"] + " is not on manifest " + m.No, true, m.No);
            s.ManifestNo = null;
            s.Record("Removed from manifest " + m.No, m.Origin);
            return Result("Airwaybill " + s.AwbNo + " removed from manifest " + m.No, false, m.No);
        }
    }
}
