// Stand-in for Xamarin.Forms' Android platform (no Android here): the platform services Forms
// needs, one UI thread with its message loop, timers, the device's screen facts, a folder-backed
// store and the persisted Application.Properties.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host
{
    /// <summary>The single UI thread: work posted to it runs in order, as on the device's main looper.</summary>
    public class UiLoop : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly Thread thread;
        int busy;

        public UiLoop()
        {
            thread = new Thread(Run) { IsBackground = true, Name = "UI" };
            thread.Start();
        }

        public bool IsUiThread => Thread.CurrentThread == thread;

        /// <summary>Runs after each piece of work, while the loop is still on it.</summary>
        public event Action AfterEach;

        public DateTime LastActivity { get; private set; } = DateTime.UtcNow;

        public bool IsIdle => queue.Count == 0 && Volatile.Read(ref busy) == 0;

        int operations;

        /// <summary>The app's async void methods (its handlers) that have started and not yet ended.</summary>
        public int Operations => Volatile.Read(ref operations);

        public override void OperationStarted() => Interlocked.Increment(ref operations);

        public override void OperationCompleted() => Interlocked.Decrement(ref operations);

        public override void Post(SendOrPostCallback d, object state)
        {
            LastActivity = DateTime.UtcNow;
            queue.Add(() => d(state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsUiThread)
                d(state);
            else
                Invoke(() => d(state));
        }

        /// <summary>Runs the action on the UI thread and waits for it; its exception is thrown here.</summary>
        public void Invoke(Action action)
        {
            var done = new TaskCompletionSource<bool>();
            Post(_ =>
            {
                try { action(); done.SetResult(true); }
                catch (Exception ex) { done.SetException(ex); }
            }, null);
            done.Task.GetAwaiter().GetResult();
        }

        void Run()
        {
            SetSynchronizationContext(this);
            foreach (var action in queue.GetConsumingEnumerable())
            {
                Interlocked.Increment(ref busy);
                try
                {
                    action();
                    AfterEach?.Invoke();
                }
                catch (Exception ex)
                {
                    Unhandled?.Invoke(ex);
                }
                finally
                {
                    LastActivity = DateTime.UtcNow;
                    Interlocked.Decrement(ref busy);
                }
            }
        }

        /// <summary>An exception that escaped the app's code on the UI thread (an async void handler, say).</summary>
        public event Action<Exception> Unhandled;
    }

    /// <summary>Sends the ticker's signals at once, so each animation ends inside the call that starts it.</summary>
    class ImmediateTicker : Ticker
    {
        bool enabled;

        protected override void EnableTimer()
        {
            enabled = true;
            while (enabled)
                SendSignals(1000000L);
        }

        protected override void DisableTimer() => enabled = false;
    }

    class PhoneInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    /// <summary>Application.Properties kept in a file of the data folder, as the device keeps them across starts.</summary>
    class PropertiesFile : IDeserializer
    {
        readonly Func<string> path;

        public PropertiesFile(Func<string> path) { this.path = path; }

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            IDictionary<string, object> properties = File.Exists(path())
                ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path()))
                : new Dictionary<string, object>();
            return Task.FromResult(properties);
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            File.WriteAllText(path(), JsonConvert.SerializeObject(properties, Formatting.Indented));
            return Task.CompletedTask;
        }
    }

    class NoSystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    class FolderStore : IIsolatedStorageFile
    {
        readonly string root;

        public FolderStore(string root) { this.root = root; Directory.CreateDirectory(root); }

        string Full(string path) => Path.Combine(root, path);

        public Task CreateDirectoryAsync(string path) { Directory.CreateDirectory(Full(path)); return Task.CompletedTask; }
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(File.Open(Full(path), mode, access));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(File.Open(Full(path), mode, access, share));
    }

    class PlatformServices : IPlatformServices
    {
        static readonly HttpClient http = new HttpClient();
        readonly UiLoop loop;
        readonly string storeFolder;

        public PlatformServices(UiLoop loop, string storeFolder)
        {
            this.loop = loop;
            this.storeFolder = storeFolder;
        }

        /// <summary>Device.OpenUri (the tel: and sms: links): the host shows the URI.</summary>
        public event Action<Uri> UriOpened;

        public bool IsInvokeRequired => !loop.IsUiThread;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => loop.Post(_ => action(), null);

        public Ticker CreateTicker() => new ImmediateTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 12;
                case NamedSize.Medium: return 16;
                case NamedSize.Large: return 20;
                case NamedSize.Header: return 18;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var response = await http.GetAsync(uri, cancellationToken);
            return response.IsSuccessStatusCode ? await response.Content.ReadAsStreamAsync(cancellationToken) : null;
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new FolderStore(storeFolder);

        public void OpenUriAction(Uri uri) => UriOpened?.Invoke(uri);

        /// <summary>How much faster than real time the app's timers run (the tests speed them up).</summary>
        public double TimeScale { get; set; } = 1;

        /// <summary>Each due time posts the callback to the UI thread; it repeats while the callback returns true.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            interval = interval / TimeScale;
            System.Threading.Timer timer = null;
            timer = new System.Threading.Timer(_ => loop.Post(__ =>
            {
                lock (timers)
                    if (!timers.Contains(timer))
                        return;
                if (callback())
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                else
                    lock (timers)
                        timers.Remove(timer);
            }, null));
            lock (timers)
                timers.Add(timer);
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }

        static readonly HashSet<System.Threading.Timer> timers = new HashSet<System.Threading.Timer>();

        /// <summary>How many of the app's timers still run.</summary>
        public static int Running
        {
            get { lock (timers) return timers.Count; }
        }

        public void StopTimers()
        {
            lock (timers)
            {
                foreach (var timer in timers)
                    timer.Dispose();
                timers.Clear();
            }
        }

        public void QuitApplication() => Android.OS.Process.KillProcess(Android.OS.Process.MyPid());

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 20));
    }
}
