using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using Host;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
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
        readonly WebApplication server;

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
            Url = server.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First().TrimEnd('/') + "/";
            HttpClient.DefaultProxy = new WebProxy(Url);
            WebRequest.DefaultWebProxy = new WebProxy(Url);
            Android.OS.Process.Kill = pid => Kills++;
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
            Phone.Type("etrUsername", mobile);
            Phone.Type("etrPassword", password);
            Phone.Tap("btnLogin");
            Phone.Answer("OK");
            Page<HomeDetail>();
            return this;
        }

        /// <summary>The last activity the app started (a PDF to view), by its URL.</summary>
        public string StartedActivity() => Phone.TakeNotices().Last(n => n.StartsWith("activity: ")).Split(' ').Last();

        public T Page<T>() where T : Xamarin.Forms.Page => Assert.IsType<T>(Phone.CurrentPage);

        public void Dispose()
        {
            server.StopAsync().GetAwaiter().GetResult();
            Assert.Empty(Phone.Crashes);
        }
    }
}
