// Part of the backend stand-in: bookings (credit and cash), their images, the lookups the booking
// pages make, and the printed consignment note and label.
using System.Globalization;

namespace Server
{
    public partial class Api
    {
        void BookingRoutes()
        {
            routes["product"] = q => Reply.Json(store.Products.Select(p => new { Getproduct = p.Code + "-" + p.Name }));
            routes["Destination"] = q => Reply.Json(store.Destinations.Select(d => new { Getdestination = d.Code + "-" + d.Name }));
            routes["consignor"] = q => Reply.Json(store.Customers
                .Where(c => c.Type.Equals(q["T_flag"], StringComparison.OrdinalIgnoreCase) && c.Location.Equals(q["Location"], StringComparison.OrdinalIgnoreCase))
                .Select(c => new { Consigner = c.Code + "-" + c.Name, Location_Code = c.Location }));
            // A user's mobile number gives the user's branch, a customer code the customer's.
            routes["GetLocation"] = q =>
            {
                var location = store.Location(store.User(q["mobile"])?.Location ?? store.Customer(q["mobile"])?.Location);
                return Reply.Json(new { Location_Code = location?.Code ?? "", Location_Name = location?.Name ?? "" });
            };
            routes["checkDuplicate"] = q => Reply.Json(store.Shipment(q["AwbNo"]) != null ? "Airwaybill " + q["AwbNo"] + " is already booked" : "");
            routes["AwbNumber"] = q => Reply.Json(store.NextAwb(q["Location"]));
            routes["GetDestManifest"] = q => Reply.Json(new { DestManifest = store.Product(q["Product_Code"]) != null ? "Y" : "N", Status = "Booked" });
            routes["GetGST"] = q => Reply.Json(store.Product(q["Modecode"])?.Gst ?? 0);
            routes["GetStateCode"] = q => Reply.Json(new
            {
                LocationState = State(store.Location(q["LocationState"])?.State),
                DestinationState = State(store.Destination(q["DestinationState"])?.State)
            });
            routes["Booking"] = q => Book(q, "Credit", q["Consignor"], q["Destination"]);
            routes["CashBooking"] = q => Book(q, "Cash", q["Cust"], q["Dest"]);
            routes["PostInvoice"] = q => Images(q, "InvoiceImage", s => s.Invoices);
            routes["PostKYC"] = q => Images(q, "KYCImage", s => s.Kyc);
            routes["Print"] = q => Note(q["AwbNo"]);
            routes["print"] = q => Note(q["Awbno"]);
            routes["getLabelPrint"] = q =>
            {
                var s = store.Shipment(q["AwbNo"]);
                if (s == null)
                    return Reply.Error(404, "Airwaybill " + q["AwbNo"] + " is not booked");
                return Pdf.Make("Label " + s.AwbNo, new[] { "AWB: " + s.AwbNo, "From: " + s.Origin + " " + s.OriginName, "To: " + s.Destination,
                    "Consignee: " + s.Consignee, "Pin code: " + s.Pincode, "Phone: " + s.Phone, "Pieces: " + s.Qty, "Mode: " + s.Mode });
            };
        }

        static string State(string state) => string.IsNullOrEmpty(state) ? "-" : state;

        static decimal Number(string text) => decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out var n) ? n : 0;

        static Reply Booked(string message, string awb = "", bool error = false) => Reply.Json(new { Message = message, HasError = error, AwbNo = awb });

        /// <summary>Stores a new shipment; without an airwaybill number it takes the branch's next one.</summary>
        Reply Book(Request q, string type, string customerCode, string destination)
        {
            var awb = q["awbno"] == "" ? store.NextAwb(q["Origin"]) : q["awbno"];
            var customer = store.Customer(customerCode);
            if (store.Shipment(awb) != null)
                return Booked("Airwaybill " + awb + " is already booked", awb, true);
            if (store.Location(q["Origin"]) == null)
                return Booked("Unknown booking branch " + q["Origin"], "", true);
            if (customer == null || customer.Type != type)
                return Booked("Unknown " + type.ToLowerInvariant() + " customer " + customerCode, "", true);
            if (store.Destination(destination) == null)
                return Booked("Unknown destination " + destination, "", true);
            if (store.Product(q["Mode"]) == null)
                return Booked("Unknown mode " + q["Mode"], "", true);
            if (q["Consignee"] == "")
                return Booked("Consignee is required", "", true);
            if (!int.TryParse(q["Qty"], out var qty) || qty < 1)
                return Booked("At least one piece is required", "", true);
            var shipment = new Shipment
            {
                AwbNo = awb, Type = type, Origin = q["Origin"].ToUpperInvariant(), OriginName = q["OriginName"], Destination = destination.ToUpperInvariant(),
                BookDate = DateTime.TryParse(q["BookDate"], CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ? date : DateTime.Today,
                Customer = customer.Code, CustomerLocation = q["Location"], Shipper = q["Shipper"], Consignee = q["Consignee"], Phone = q["Phone"],
                Mode = store.Product(q["Mode"]).Code, Pincode = q["Pincode"], Qty = qty, ActualWt = Number(q["ActualWt"]), VolWt = Number(q["VolWt"]),
                User = q["UserName"], DestManifest = q["DestManifest"], Branch = q["Origin"].ToUpperInvariant(),
                GstPer = Number(q["GSTper"]), CGST = Number(q["CGST"]), SGST = Number(q["SGST"]), IGST = Number(q["IGST"]), TotalGST = Number(q["TotalGST"]),
                TotalAmt = Number(q["TotalAmt"]), Received = Number(q["RecvdAmt"]), Outstanding = Number(q["Outstanding"]),
                PaymentDate = q["PaymentDate"], PaymentRemark = q["PaymtRemark"]
            };
            shipment.Record(q["Status"] == "" ? "Booked" : q["Status"], shipment.Origin, shipment.BookDate.Date + DateTime.Now.TimeOfDay);
            store.Shipments.Add(shipment);
            return Booked("Booking Saved Successfully", awb);
        }

        /// <summary>Keeps the Base64 images posted for a booked shipment.</summary>
        Reply Images(Request q, string field, Func<Shipment, List<string>> images)
        {
            var body = q.Json;
            var shipment = store.Shipment(body.TryGetProperty("AwbNo", out var awb) ? awb.GetString() : "");
            if (shipment == null)
                return Reply.Error(404, "Airwaybill " + awb + " is not booked");
            var posted = body.TryGetProperty(field, out var list) ? list.EnumerateArray().Select(i => i.GetString()).ToList() : new List<string>();
            images(shipment).AddRange(posted);
            return Reply.Json(posted.Count + " images saved for " + shipment.AwbNo);
        }

        /// <summary>The consignment note of a booked shipment.</summary>
        Reply Note(string awb)
        {
            var s = store.Shipment(awb);
            if (s == null)
                return Reply.Error(404, "Airwaybill " + awb + " is not booked");
            var customer = store.Customer(s.Customer);
            return Pdf.Make("Consignment Note " + s.AwbNo, new[]
            {
                "AWB: " + s.AwbNo + "    Date: " + s.BookDate.ToString("yyyy-MM-dd") + "    " + s.Type,
                "Origin: " + s.Origin + " " + s.OriginName + "    Destination: " + s.Destination + " " + store.Destination(s.Destination)?.Name,
                "Customer: " + s.Customer + " " + customer?.Name, "Shipper: " + s.Shipper,
                "Consignee: " + s.Consignee + "    Phone: " + s.Phone + "    Pin code: " + s.Pincode,
                "Mode: " + s.Mode + "    Pieces: " + s.Qty + "    Actual weight: " + s.ActualWt + "    Charged weight: " + s.VolWt,
                "Amount: " + s.TotalAmt + "    CGST: " + s.CGST + "    SGST: " + s.SGST + "    IGST: " + s.IGST,
                "Received: " + s.Received + "    Outstanding: " + s.Outstanding
            });
        }
    }
}
