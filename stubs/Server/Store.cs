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

        public static Store Load(string path) => JsonSerializer.Deserialize<Store>(File.ReadAllText(path), options);

        public User User(string mobile) => Users.FirstOrDefault(u => u.Mobile == mobile);

        public Location Location(string code) => Locations.FirstOrDefault(l => string.Equals(l.Code, code, StringComparison.OrdinalIgnoreCase));
    }
}
