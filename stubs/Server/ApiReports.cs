// Part of the backend stand-in: the reports, read from the stored shipments and their history;
// both dates of a range count.
namespace Server
{
    public partial class Api
    {
        void ReportRoutes()
        {
            routes["getBookingReport"] = q => Reply.Json(store.Shipments
                .Where(s => s.User == q["Username"] && InRange(s.BookDate, q))
                .Select(s => new
                {
                    AWBNumber = s.AwbNo, BookDate = s.BookDate.ToString("yyyy-MM-dd"), s.Consignee, Consignor = store.Customer(s.Customer)?.Name,
                    Destination = store.Destination(s.Destination)?.Name, s.Qty, s.Mode, s.ActualWt, Volwt = s.VolWt, Amount = s.TotalAmt, Clints = s.Type
                }));
            routes["getDeliveryReport"] = q => Reply.Json(AtUsersBranch(q, "Delivered").Select(Reported));
            routes["getRTOReport"] = q => Reply.Json(AtUsersBranch(q, "RTO", "Pending").Select(Reported));
        }

        static bool InRange(DateTime day, Request q) => day.Date >= Day(q["FromDate"]) && day.Date <= Day(q["Todate"]);

        /// <summary>The shipments of the user's branch whose status is one of these and was set in the range.</summary>
        IEnumerable<Shipment> AtUsersBranch(Request q, params string[] statuses) => store.Shipments.Where(s =>
            statuses.Contains(s.Status) && Same(s.Branch, store.User(q["Username"])?.Location) && s.StatusDate != null && InRange(s.StatusDate.Value, q));

        object Reported(Shipment s) => new
        {
            AWBNumber = s.AwbNo, BookDate = s.BookDate.ToString("yyyy-MM-dd"), DRSDate = s.DrsDate?.ToString("yyyy-MM-dd") ?? "",
            DelvDate = s.StatusDate?.ToString("yyyy-MM-dd") ?? "", s.Consignee, Consignor = store.Customer(s.Customer)?.Name,
            Destination = store.Destination(s.Destination)?.Name, s.Qty, s.Mode, s.ActualWt, Volwt = s.VolWt, Amount = s.TotalAmt,
            RecvName = s.ReceiverName ?? "", Remark = s.Status == "Delivered" ? s.Remark ?? "" : (s.Reason + " " + s.Remark).Trim(), s.Status,
            Sign = s.Sign != null ? "Yes" : "No", Stamp = s.Proof != null && s.Proof.Contains("STAMP") ? "Yes" : "No"
        };
    }
}
