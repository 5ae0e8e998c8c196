// Part of the backend stand-in: the answers to the app's requests, computed from the store. Each
// endpoint is found by its exact name (the app calls Print and print, RunSheet and Runsheet).
namespace Server
{
    public partial class Api
    {
        readonly Store store;
        readonly string files;
        readonly Func<string> baseUrl;
        readonly Dictionary<string, Func<Request, Reply>> routes = new(StringComparer.Ordinal);

        public Api(Store store, string files, Func<string> baseUrl)
        {
            this.store = store;
            this.files = files;
            this.baseUrl = baseUrl;
            StartRoutes();
            AccessRoutes();
            BookingRoutes();
            ManifestRoutes();
            DrsRoutes();
            DeliveryRoutes();
            ReportRoutes();
        }

        public Reply Handle(string name, Request q) => routes.TryGetValue(name, out var route) ? route(q) : File(name);

        void StartRoutes()
        {
            routes["GetCompanyurl"] = q => Reply.Json(store.Companies.Any(c => c.Code == q["CompanyID"]) ? baseUrl() : "");
            routes["getVersion"] = q => Reply.Json(store.Version);
            routes["getBanner"] = q => Reply.Json(new { Banner1 = baseUrl() + store.Banners[0], Banner2 = baseUrl() + store.Banners[1], Banner3 = baseUrl() + store.Banners[2] });
            routes["getaddress"] = q => Reply.Json(store.Addresses);
            routes["Getlogo"] = routes["GetLogo"] = q => File("logo.png");
        }

        void AccessRoutes()
        {
            routes["Login"] = q =>
            {
                var user = store.User(q["Username"]);
                var origin = user != null && user.Password == q["password"] ? store.Location(user.Location) : null;
                return Reply.Json(new { Name = origin != null ? user.Name : "", Origin_Code = origin?.Code ?? "", Origin_Name = origin?.Name ?? "" });
            };
            routes["GetPermission"] = q => Reply.Json(store.Companies.FirstOrDefault(c => c.Code == q["CompanyID"])?.Permission ?? new Permissions());
            routes["getUserPermission"] = q =>
            {
                var user = store.User(q["User"]);
                return user != null && string.Equals(user.Location, q["Location"], StringComparison.OrdinalIgnoreCase)
                    ? Reply.Json(new { user.Booking, user.Manifest, user.DRS, user.Inscan, user.PodUpdate, user.Report, Error = "" })
                    : Reply.Json(new { Error = "User not found at this location" });
            };
            routes["Location"] = q => Reply.Json(store.Locations.Select(l => new { Location_Code = l.Code, Location_Name = l.Name }));
            routes["Createuser"] = q => Reply.Json(CreateUser(q));
        }

        /// <summary>A file of the server's data folder (the update package, banners), else 404.</summary>
        Reply File(string name)
        {
            var path = Path.Combine(files, name.EndsWith(".apk") ? "update.apk" : Path.GetFileName(name));
            if (name == "" || !System.IO.File.Exists(path))
                return Reply.Error(404, "no such endpoint or file: " + name);
            var type = name.EndsWith(".png") ? "image/png" : name.EndsWith(".apk") ? "application/vnd.android.package-archive" : "application/octet-stream";
            return Reply.Bytes(System.IO.File.ReadAllBytes(path), type);
        }

        string CreateUser(Request q)
        {
            if (q["mobile"].Length != 10 || q["Pass"] == "")
                return "Mobile number and password are required";
            if (store.Location(q["Location"]) == null)
                return "Unknown branch " + q["Location"];
            if (store.User(q["mobile"]) != null)
                return "Mobile number " + q["mobile"] + " is already registered";
            store.Users.Add(new User { Mobile = q["mobile"], Name = q["Name"] == "" ? q["mobile"] : q["Name"], Password = q["Pass"], Hint = q["hint"], Location = q["Location"].ToUpperInvariant() });
            return "User " + q["mobile"] + " registered successfully";
        }
    }
}
