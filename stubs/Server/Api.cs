// Part of the backend stand-in: the answers to the app's requests, computed from the store.
namespace Server
{
    public partial class Api
    {
        readonly Store store;
        readonly string files;
        readonly Func<string> baseUrl;

        public Api(Store store, string files, Func<string> baseUrl)
        {
            this.store = store;
            this.files = files;
            this.baseUrl = baseUrl;
        }

        public Reply Handle(string name, Request q)
        {
            switch (name)
            {
                // start-up
                case "GetCompanyurl":
                    return Reply.Json(store.Companies.Any(c => c.Code == q["CompanyID"]) ? baseUrl() : "");
                case "getVersion":
                    return Reply.Json(store.Version);
                case "getBanner":
                    return Reply.Json(new { Banner1 = baseUrl() + store.Banners[0], Banner2 = baseUrl() + store.Banners[1], Banner3 = baseUrl() + store.Banners[2] });
                case "getaddress":
                    return Reply.Json(store.Addresses);
                case "Getlogo":
                    return File("logo.png");

                // access
                case "Login":
                    var user = store.User(q["Username"]);
                    var origin = user != null && user.Password == q["password"] ? store.Location(user.Location) : null;
                    return Reply.Json(new { Name = origin != null ? user.Name : "", Origin_Code = origin?.Code ?? "", Origin_Name = origin?.Name ?? "" });
                case "GetPermission":
                    var company = store.Companies.FirstOrDefault(c => c.Code == q["CompanyID"]);
                    return Reply.Json(company?.Permission ?? new Permissions());
                case "getUserPermission":
                    var member = store.User(q["User"]);
                    return member != null && string.Equals(member.Location, q["Location"], StringComparison.OrdinalIgnoreCase)
                        ? Reply.Json(new { member.Booking, member.Manifest, member.DRS, member.Inscan, member.PodUpdate, member.Report, Error = "" })
                        : Reply.Json(new { Error = "User not found at this location" });
                case "Location":
                    return Reply.Json(store.Locations.Select(l => new { Location_Code = l.Code, Location_Name = l.Name }));
                case "Createuser":
                    return Reply.Json(CreateUser(q));
            }
            return File(name);
        }

        /// <summary>A file of the server's data folder (the update package, banners), else 404.</summary>
        Reply File(string name)
        {
            var path = Path.Combine(files, Path.GetFileName(name));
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
