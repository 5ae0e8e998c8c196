// Part of the backend stand-in: delivery run sheets (DRS), the shipments a branch sends out for
// delivery with one delivery person.
namespace Server
{
    public partial class Api
    {
        void DrsRoutes()
        {
            routes["getpendingdrs"] = q => Reply.Json(PendingForDrs(q["Origin"]).Select(s => Package(s, null)));
            routes["employee"] = q => Reply.Json(store.Employees.Where(e => Same(e.Location, q["Origin"]))
                .Select(e => new { e.EmployeeCode, e.Name, e.Mobile, Password = "" }));
            routes["CreateRunshit"] = q =>
            {
                var awbs = q["AWBNO"].Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                var pending = PendingForDrs(q["Origin"]).ToList();
                if (awbs.Length == 0)
                    return Result("No shipment for the run sheet", true);
                if (awbs.FirstOrDefault(a => pending.All(s => s.AwbNo != a)) is string missing)
                    return Result("Airwaybill " + missing + " is not pending for delivery at " + q["Origin"], true);
                if (q["Vehicle"] == "" || q["Boy"] == "")
                    return Result("Vehicle and delivery person are required", true);
                var drs = new Drs
                {
                    No = store.Runsheets.Select(d => d.No).DefaultIfEmpty(500).Max() + 1, Date = DateTime.Now, Branch = q["Origin"].ToUpperInvariant(),
                    BranchName = q["OriginName"], Vehicle = q["Vehicle"], Boy = q["Boy"], Mobile = q["Mobile"], Remark = q["Remark"], User = q["UserName"]
                };
                store.Runsheets.Add(drs);
                foreach (var s in awbs.Select(store.Shipment))
                    PutOn(drs, s);
                return Result("Runsheet " + drs.No + " generated for " + drs.Boy + " with " + awbs.Length + " shipments", false, drs.No);
            };
            routes["Drsprint"] = q =>
            {
                var d = store.Drs(q["DrsNo"]);
                if (d == null)
                    return Reply.Error(404, "Runsheet " + q["DrsNo"] + " does not exist");
                return Pdf.Make("Delivery Run Sheet " + d.No, new[]
                {
                    "Date: " + d.Date.ToString("yyyy-MM-dd") + "    Branch: " + d.Branch + " " + d.BranchName,
                    "Delivery person: " + d.Boy + " " + d.Mobile + "    Vehicle: " + d.Vehicle + "    Driver: " + d.Remark, ""
                }.Concat(d.Awbs.Select(store.Shipment).Select(s => s.AwbNo + "  " + s.Consignee + "  " + s.Phone + "  " + s.Pincode + "  pieces " + s.Qty)));
            };
            routes["SearchDRS"] = q =>
            {
                var d = store.Drs(q["DrsNo"]);
                return Reply.Json(d == null || !Same(d.Branch, q["Origin"]) ? new object[0] : d.Awbs.Select(store.Shipment).Select(s => Package(s, d)).ToArray());
            };
            routes["EditRunsheet"] = q =>
            {
                var d = Changeable(q["DRSNO"], q["Origin"]);
                var s = store.Shipment(q["AWBNO"]);
                if (d == null)
                    return Result("Runsheet " + q["DRSNO"] + " cannot be changed at " + q["Origin"], true);
                if (!PendingForDrs(d.Branch).Contains(s))
                    return Result("Airwaybill " + q["AWBNO"] + " is not pending for delivery at " + d.Branch, true, d.No);
                PutOn(d, s);
                return Result("Airwaybill " + s.AwbNo + " added to runsheet " + d.No, false, d.No);
            };
            routes["RemoveDRS"] = q =>
            {
                var d = Changeable(q["DRSNO"], q["Origin"]);
                var s = store.Shipment(q["AWBNO"]);
                if (d == null || s == null || !d.Awbs.Remove(s.AwbNo))
                    return Result("Airwaybill " + q["AWBNO"] + " is not on runsheet " + q["DRSNO"], true);
                s.DrsNo = null;
                s.Record("Removed from runsheet " + d.No, d.Branch);
                return Result("Airwaybill " + s.AwbNo + " removed from runsheet " + d.No, false, d.No);
            };
            routes["DRSFordelete"] = q => Reply.Json(store.Runsheets
                .Where(d => Changeable(d.No.ToString(), q["Origin"]) != null)
                .Where(d => q["DrsNo"] == "" || d.No.ToString() == q["DrsNo"])
                .Where(d => q["Date"] == "" || d.Date.ToString("yyyy-MM-dd") == q["Date"])
                .Where(d => q["DeliveryBoy"] == "" || Same(d.Boy, q["DeliveryBoy"]))
                .Select(DrsSummary));
            routes["DeleteRunsheet"] = q =>
            {
                var d = Changeable(q["DrsNo"], q["Origin"]);
                if (d == null)
                    return Result("Runsheet " + q["DrsNo"] + " cannot be deleted at " + q["Origin"], true);
                foreach (var s in d.Awbs.Select(store.Shipment))
                {
                    s.DrsNo = null;
                    s.Record("Runsheet " + d.No + " deleted", d.Branch);
                }
                store.Runsheets.Remove(d);
                return Result("Runsheet Deleted Successfully", false, d.No);
            };
            routes["ViewRunsheet"] = q => Reply.Json(store.Runsheets
                .Where(d => Same(d.Branch, q["Location"]) && d.Date.Date >= Day(q["Fromdt"]) && d.Date.Date <= Day(q["Todate"]))
                .Select(DrsSummary));
        }

        /// <summary>
        /// Shipments at the branch waiting to go out for delivery: arrived there on a manifest, or
        /// booked there for its own area, or back after a failed attempt; none on a run sheet.
        /// </summary>
        IEnumerable<Shipment> PendingForDrs(string branch) => store.Shipments.Where(s =>
            Same(s.Branch, branch) && s.DrsNo == null && !Finished(s) &&
            (s.ManifestNo == null ? Same(s.Destination, branch) : Same(store.Manifest(s.ManifestNo.ToString())?.ToBranch, branch)));

        /// <summary>A run sheet of the branch whose shipments are all still out for delivery.</summary>
        Drs Changeable(string no, string branch)
        {
            var d = store.Drs(no);
            return d != null && Same(d.Branch, branch) && d.Awbs.All(a => store.Shipment(a).Status == "Out for delivery") ? d : null;
        }

        static void PutOn(Drs d, Shipment s)
        {
            d.Awbs.Add(s.AwbNo);
            s.DrsNo = d.No;
            s.DrsDate = d.Date;
            s.Reason = null;
            s.Record("Out for delivery", d.Branch);
        }

        object Package(Shipment s, Drs d) => new
        {
            DRSDate = d?.Date.ToString("yyyy-MM-dd") ?? "", s.AwbNo, s.Consignee, BookingFrom = s.OriginName,
            Destination = store.Destination(s.Destination)?.Name, s.Qty, s.ActualWt, Reason = s.Reason ?? "",
            DRSNO = d?.No ?? 0, DeliveryBoy = d?.Boy ?? "", VehicleNo = d?.Vehicle ?? "", Mobile = d?.Mobile ?? "", SumQty = s.Qty, SumActualWt = s.ActualWt, Shipment = 1
        };

        object DrsSummary(Drs d) => new
        {
            DRSDate = d.Date.ToString("yyyy-MM-dd"), AwbNo = "", Consignee = "", BookingFrom = d.BranchName, Destination = "", Qty = 0, ActualWt = 0m, Reason = "",
            DRSNO = d.No, DeliveryBoy = d.Boy, VehicleNo = d.Vehicle, d.Mobile, SumQty = d.Awbs.Select(store.Shipment).Sum(s => s.Qty),
            SumActualWt = d.Awbs.Select(store.Shipment).Sum(s => s.ActualWt), Shipment = d.Awbs.Count
        };
    }
}
