using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using Host;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Logistics.Tests
{
    /// <summary>
    /// The backend replacement on a loopback port as every request's proxy, and the app started on
    /// the phone stand-in with a fresh data folder, as the host starts it.
    /// </summary>
    public sealed class TestApp : IDisposable
    {
        static readonly Plugin.Connectivity.Abstractions.IConnectivity machine = Plugin.Connectivity.CrossConnectivity.Current;
        readonly WebApplication server;
        readonly WebProxy proxy;
        WebApplication failing;

        public Phone Phone => Phone.Current;
        public Server.Store Store => server.Services.GetRequiredService<Server.Store>();
        public string Url { get; }
        public string Data { get; } = Path.Combine(Path.GetTempPath(), "logistics-test-" + Guid.NewGuid().ToString("N"));
        public int Kills { get; private set; }

        public TestApp(params string[] serverArgs) : this(10, serverArgs)
        {
        }

        /// <summary>timeScale: how much faster than real time the app's timers run.</summary>
        public TestApp(double timeScale, params string[] serverArgs)
        {
            Phone.TimeScale = timeScale;
            server = Server.Program.Create(serverArgs);
            server.Urls.Add("http://127.0.0.1:0");
            server.StartAsync().GetAwaiter().GetResult();
            Url = Address(server);
            HttpClient.DefaultProxy = WebRequest.DefaultWebProxy = proxy = new WebProxy(Url);
            Android.OS.Process.Kill = pid => Kills++;
            Connected(true);
            Phone.Crashes.Clear();
            Launch();
        }

        public void Launch(params (string, string)[] notifications) => Phone.Launch(Data, false, notifications);

        /// <summary>Starts the app with a registered company, as a second start after registration finds it.</summary>
        public TestApp Registered(string code = "DEMO")
        {
            File.WriteAllText(Path.Combine(Data, "properties.json"), "{\"CompanyURL\":\"" + Url + "\",\"CompanyCode\":\"" + code + "\"}");
            Launch();
            return this;
        }

        /// <summary>Logs in from the landing page, as a user does, and lands on Home.</summary>
        public TestApp SignedIn(string mobile = "9000000001", string password = "delhi1", string code = "DEMO")
        {
            Registered(code);
            Phone.Wait(3);
            Phone.Tap("LOGIN");
            LogIn(mobile, password);
            Page<HomeDetail>();
            return this;
        }

        /// <summary>Fills the login page and logs in.</summary>
        public void LogIn(string mobile, string password)
        {
            Phone.Type("etrUsername", mobile);
            Phone.Type("etrPassword", password);
            Phone.Tap("btnLogin");
            Phone.Answer("OK");
        }

        /// <summary>A request to the backend as another user of the company would make it.</summary>
        public string Call(string pathAndQuery) => new HttpClient().GetStringAsync(Url + pathAndQuery).Result;

        /// <summary>Books a credit shipment at a branch, as another booking clerk would.</summary>
        public void Book(string awb, string origin = "DEL", string destination = "BOM", string date = null) =>
            Call("Booking?awbno=" + awb + "&Origin=" + origin + "&OriginName=" + origin + "&Destination=" + destination + "&BookDate=" + (date ?? DateTime.Today.ToString("yyyy-MM-dd")) +
                 "&Consignor=" + (origin == "BOM" ? "C201" : "C101") + "&Shipper=&Consignee=Consignee " + awb + "&Phone=98" + awb.PadLeft(8, '0') + "&Mode=AIR&Pincode=400069&Qty=1&ActualWt=2.5&VolWt=3&Location=" + origin + "&UserName=9000000001&DestManifest=Y&Status=Booked");

        /// <summary>Sends booked shipments from their branch to another on a new manifest; returns its number.</summary>
        public string Manifest(string origin, string to, params string[] awbs) =>
            Call("Manifest?Origin=" + origin + "&OriginName=" + origin + "&ToBranch=" + to + "&TobranchName=" + to + "&Mode=AIR&VehicleType=Owner Vehicle&VehicleNo=DL1&VendorCode=&VendorAwbNo=&Remark=&UserName=9000000001&AWBLIST=" + string.Join(",", awbs))
            .Split("\"ManifestNo\":")[1].TrimEnd('}');

        /// <summary>Records the arrival of a manifested shipment at the branch it was sent to.</summary>
        public void Inscan(string awb, string branch) => Call("InscanByAwb?Awbno=" + awb + "&Origin=" + branch + "&Locationname=" + branch + "&remark=");

        /// <summary>Puts shipments waiting at a branch on a new run sheet; returns its number.</summary>
        public string Runsheet(string branch, string boy, string mobile, params string[] awbs) =>
            Call("CreateRunshit?Origin=" + branch + "&OriginName=" + branch + "&UserName=9000000001&Vehicle=MH1&Boy=" + boy + "&Mobile=" + mobile + "&Remark=&AWBNO=" + string.Join(",", awbs))
            .Split("\"ManifestNo\":")[1].TrimEnd('}');

        /// <summary>A shipment booked at Delhi for Mumbai, manifested, arrived and on a run sheet of the Mumbai rider 9000000004.</summary>
        public void OutForDelivery(params string[] awbs)
        {
            foreach (var awb in awbs)
                Book(awb);
            var manifest = Manifest("DEL", "BOM", awbs);
            Call("InscanBySum?Manifest=" + manifest + "&Origin=DEL&Dest=BOM&Destname=Mumbai&remark=");
            Runsheet("BOM", "Vijay Shinde", "9000000004", awbs);
        }

        /// <summary>Puts a picture where the camera and the gallery take theirs from; returns its bytes.</summary>
        public byte[] Picture()
        {
            var picture = Path.Combine(Data, "Pictures", "parcel.png");
            File.Copy(Path.Combine(AppContext.BaseDirectory, "files", "logo.png"), picture, true);
            return File.ReadAllBytes(picture);
        }

        /// <summary>The last activity the app started (a PDF to view), by its URL.</summary>
        public string StartedActivity() => Phone.TakeNotices().Last(n => n.StartsWith("activity: ")).Split(' ').Last();

        public T Page<T>() where T : Xamarin.Forms.Page => Assert.IsType<T>(Phone.CurrentPage);

        static string Address(WebApplication web) => web.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First().TrimEnd('/') + "/";

        /// <summary>The phone goes out of coverage (false) or back in (true).</summary>
        public void Connected(bool connected) => Plugin.Connectivity.CrossConnectivity.Current = connected ? machine : new NoNetwork();

        class NoNetwork : Plugin.Connectivity.Abstractions.IConnectivity
        {
            public bool IsConnected => false;
        }

        /// <summary>From now on no request reaches the backend: each connection is refused.</summary>
        public void Unreachable()
        {
            var closed = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            proxy.Address = new Uri("http://127.0.0.1:" + ((IPEndPoint)closed.LocalEndpoint).Port);
            closed.Stop();
        }

        /// <summary>
        /// From now on a failing backend answers each request (or each whose method and address
        /// contain only) with this status and body; others go on to the backend. The requests it saw.
        /// </summary>
        public List<string> Answering(int status, string body, string only = null)
        {
            var seen = new List<string>();
            var backend = new HttpClient(new HttpClientHandler { UseProxy = false });
            failing?.StopAsync().GetAwaiter().GetResult();
            failing = WebApplication.Create();
            failing.Urls.Add("http://127.0.0.1:0");
            failing.Run(async context =>
            {
                var request = context.Request.Method + " " + context.Request.GetDisplayUrl();
                lock (seen)
                    seen.Add(request);
                if (only != null && !request.Contains(only))
                {
                    var passed = new HttpRequestMessage(new HttpMethod(context.Request.Method), Url.TrimEnd('/') + context.Request.Path + context.Request.QueryString);
                    if (context.Request.ContentType != null)
                        passed.Content = new StreamContent(context.Request.Body) { Headers = { { "Content-Type", context.Request.ContentType } } };
                    var answer = await backend.SendAsync(passed);
                    context.Response.StatusCode = (int)answer.StatusCode;
                    context.Response.ContentType = answer.Content.Headers.ContentType?.ToString();
                    await answer.Content.CopyToAsync(context.Response.Body);
                    return;
                }
                context.Response.StatusCode = status;
                await context.Response.WriteAsync(body);
            });
            failing.StartAsync().GetAwaiter().GetResult();
            proxy.Address = new Uri(Address(failing));
            return seen;
        }

        /// <summary>From now on the requests pass a recorder on their way to the backend; the requests it saw.</summary>
        public List<string> Recording() => Answering(0, null, "\0");

        /// <summary>The backend answers again.</summary>
        public void Reachable() => proxy.Address = new Uri(Url);

        /// <summary>
        /// The step, taken while the backend is out of reach (or answers as Answering), ends on
        /// the Network page with no popup or alert left; then the backend is back and RETRY returns.
        /// </summary>
        public void Fails(Action step, int status = 0, string body = "", string only = null)
        {
            if (status == 0)
                Unreachable();
            else
                Answering(status, body, only);
            step();
            Page<Network>();
            Assert.Null(Phone.TopPopup);
            Assert.Null(Phone.Dialog);
            Reachable();
            Phone.Tap("btnReconnect");
        }

        public void Dispose()
        {
            Connected(true);
            failing?.StopAsync().GetAwaiter().GetResult();
            server.StopAsync().GetAwaiter().GetResult();
            Assert.Empty(Phone.Crashes);
        }
    }
}
