// Part of the backend stand-in: the server's state, seeded from seed.json and kept in memory.
using System.Text.Json;

namespace Server
{
    public class Permissions
    {
        public int Booking, Manifest, Runsheet, Inscan, PODUpdate, Report, Expence, BookingToPod, ManifestToPod, InscanToPod;
    }

    public class Company
    {
        public string Code, Name;
        public Permissions Permission;
    }

    public class Address
    {
        public string Add1, Add2, Add3, Location, Pin, Phone, GST;
    }

    public class User
    {
        public string Mobile, Password, Name, Hint, Location;
        public int Booking, Manifest, DRS, Inscan, PodUpdate, Report;
    }

    public class Location
    {
        public string Code, Name, State;
        public long AwbStart;
    }

    public class Product
    {
        public string Code, Name;
        public decimal Gst;
    }

    public class Destination
    {
        public string Code, Name, State;
    }

    public class Customer
    {
        public string Code, Name, Type, Location;
    }

    public class Step
    {
        public DateTime Date;
        public string Location, Status;
    }

    /// <summary>One booked shipment, from booking to delivery or return, with its history.</summary>
    public class Shipment
    {
        public string AwbNo, Type, Origin, OriginName, Destination, Customer, CustomerLocation, Shipper, Consignee, Phone, Mode, Pincode, User, DestManifest;
        public DateTime BookDate;
        public int Qty;
        public decimal ActualWt, VolWt, GstPer, CGST, SGST, IGST, TotalGST, TotalAmt, Received, Outstanding;
        public string PaymentDate, PaymentRemark;
        public List<string> Invoices = new(), Kyc = new();
        /// <summary>The branch that holds the shipment now.</summary>
        public string Branch;
        public string Status;
        public int? ManifestNo, DrsNo;
        public List<Step> History = new();
        public string ReceiverName, ReceiverPhone, Proof, Remark, Reason;
        public DateTime? StatusDate, DrsDate;
        public byte[] PodImage, Sign;

        public void Record(string status, string location, DateTime? when = null)
        {
            Status = status;
            History.Add(new Step { Date = when ?? DateTime.Now, Location = location, Status = status });
        }
    }

    public class Vendor
    {
        public string Code, Name;
    }

    /// <summary>A manifest: shipments sent together from one branch to another.</summary>
    public class Manifest
    {
        public int No;
        public DateTime Date;
        public string Origin, OriginName, ToBranch, ToBranchName, Mode, VehicleType, VehicleNo, VendorCode, VendorAwbNo, Remark, User;
        public List<string> Awbs = new();
    }

    public class Employee
    {
        public int EmployeeCode;
        public string Name, Mobile, Location;
    }

    /// <summary>A delivery run sheet: shipments handed to one delivery person of a branch.</summary>
    public class Drs
    {
        public int No;
        public DateTime Date;
        public string Branch, BranchName, Vehicle, Boy, Mobile, Remark, User;
        public List<string> Awbs = new();
    }

    public class Store
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public string Version;
        public List<Company> Companies = new();
        public List<string> Banners = new();
        public List<Address> Addresses = new();
        public List<User> Users = new();
        public List<Location> Locations = new();
        public List<Product> Products = new();
        public List<Destination> Destinations = new();
        public List<Customer> Customers = new();
        public List<Vendor> Vendors = new();
        public List<Shipment> Shipments = new();
        public List<Manifest> Manifests = new();
        public List<Employee> Employees = new();
        public List<Drs> Runsheets = new();
        public List<string> Reasons = new();

        public static Store Load(string path) => JsonSerializer.Deserialize<Store>(File.ReadAllText(path), options);

        public User User(string mobile) => Users.FirstOrDefault(u => u.Mobile == mobile);

        public Shipment Shipment(string awb) => Shipments.FirstOrDefault(s => s.AwbNo == awb);

        public Customer Customer(string code) => Customers.FirstOrDefault(c => string.Equals(c.Code, code, StringComparison.OrdinalIgnoreCase));

        public Product Product(string code) => Products.FirstOrDefault(p => string.Equals(p.Code, code, StringComparison.OrdinalIgnoreCase));

        public Destination Destination(string code) => Destinations.FirstOrDefault(d => string.Equals(d.Code, code, StringComparison.OrdinalIgnoreCase));

        public Drs Drs(string no) => Runsheets.FirstOrDefault(d => d.No.ToString() == no);

        public Manifest Manifest(string no) => Manifests.FirstOrDefault(m => m.No.ToString() == no);

        /// <summary>The next free number of a branch's airwaybill series.</summary>
        public string NextAwb(string location)
        {
            long number = Location(location)?.AwbStart ?? 9000001;
            while (Shipment(number.ToString()) != null)
                number++;
            return number.ToString();
        }

        public Location Location(string code) => Locations.FirstOrDefault(l => string.Equals(l.Code, code, StringComparison.OrdinalIgnoreCase));
    }
}
