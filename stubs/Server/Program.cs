// Stand-in for the courier company's backend (its web API is not available here): every endpoint
// the app calls, answered by the last segment of the path whatever the host name, so it serves the
// fixed hosts the app names too when it is used as the app's HTTP proxy. State lives in memory,
// seeded from seed.json.
using System.Text;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using System.Text.Json;
using Microsoft.AspNetCore.WebUtilities;

namespace Server
{
    public static class Program
    {
        public static void Main(string[] args) => Create(args).Run();

        /// <summary>Builds the server; seedPath defaults to the seed.json beside the program.</summary>
        public static WebApplication Create(string[] args, string seedPath = null)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            var store = Store.Load(seedPath ?? Path.Combine(AppContext.BaseDirectory, "seed.json"));
            builder.Services.AddSingleton(store);
            var app = builder.Build();
            if (app.Configuration["AppVersion"] is string version)
                store.Version = version;
            // The company URL handed out at registration is this server's own address.
            var api = new Api(store, Path.Combine(AppContext.BaseDirectory, "files"), () =>
                app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First().TrimEnd('/') + "/");
            app.Run(async context =>
            {
                var name = context.Request.Path.Value?.Split('/').LastOrDefault() ?? "";
                var request = new Request(context.Request.Query, await new StreamReader(context.Request.Body).ReadToEndAsync(), context.Request.HasFormContentType);
                Reply reply;
                lock (store)
                    reply = api.Handle(name, request);
                context.Response.StatusCode = reply.Status;
                context.Response.ContentType = reply.ContentType;
                await context.Response.Body.WriteAsync(reply.Body);
            });
            return app;
        }
    }

    /// <summary>One request's query and body (with a form's fields), read case-insensitively by name.</summary>
    public class Request
    {
        readonly Dictionary<string, string> query;

        public Request(IQueryCollection query, string body, bool form = false)
        {
            this.query = query.ToDictionary(q => q.Key, q => q.Value.ToString(), StringComparer.OrdinalIgnoreCase);
            if (form)
                foreach (var field in QueryHelpers.ParseQuery(body))
                    this.query[field.Key] = field.Value.ToString();
            Body = body;
        }

        public string Body { get; }

        public string this[string name] => query.TryGetValue(name, out var value) ? value.Trim() : "";

        public JsonElement Json => JsonDocument.Parse(Body ?? "{}").RootElement;
    }

    public class Reply
    {
        public int Status = 200;
        public string ContentType = "application/json; charset=utf-8";
        public byte[] Body = Array.Empty<byte>();

        static readonly JsonSerializerOptions exact = new JsonSerializerOptions { IncludeFields = true };

        public static Reply Json(object value) => new Reply { Body = JsonSerializer.SerializeToUtf8Bytes(value, exact) };
        public static Reply Bytes(byte[] body, string contentType) => new Reply { Body = body, ContentType = contentType };
        public static Reply Error(int status, string text) => new Reply { Status = status, ContentType = "text/plain", Body = Encoding.UTF8.GetBytes(text) };
    }
}
