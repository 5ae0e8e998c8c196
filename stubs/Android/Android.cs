// Stand-in for the Android device (no Android SDK here): the members of Android.* and Java.* that
// the app calls. What the device would show (toasts, started activities) is handed to the host
// through the static events here; the host sets the context, notifications and storage folder.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Java.Lang
{
    public class Object
    {
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        readonly string path;

        public File(string path) { this.path = path; }

        public override string ToString() => path;
    }
}

namespace Java.Interop
{
    static class JavaInteropNamespace { }
}

namespace Android.Content.PM
{
    public enum PackageInfoFlags { Activities = 1 }

    public class PackageInfo : Java.Lang.Object
    {
        public string VersionName { get; set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        readonly PackageInfo info;

        public PackageManager(string versionName) { info = new PackageInfo { VersionName = versionName }; }

        /// <summary>
        /// Both arguments are ignored and the one PackageInfo built in the constructor comes back,
        /// whereas Android looks the package up and throws NameNotFoundException for an unknown
        /// name.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) => info;
    }
}

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags { NewTask = 0x10000000, ClearWhenTaskReset = 0x80000, NewDocument = 0x80000 }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";

        public Intent(string action) { Action = action; }

        public string Action { get; }
        public Android.Net.Uri Data { get; private set; }
        public string Type { get; private set; }
        public ActivityFlags Flags { get; private set; }

        public Intent SetDataAndType(Android.Net.Uri data, string type)
        {
            Data = data;
            Type = type;
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }
    }

    public class Context : Java.Lang.Object
    {
        public Context(string packageName, string versionName)
        {
            PackageName = packageName;
            PackageManager = new PM.PackageManager(versionName);
        }

        /// <summary>Raised for each activity the app starts; the host shows it.</summary>
        public static event Action<Intent> ActivityStarted;

        public string PackageName { get; }
        public PM.PackageManager PackageManager { get; }

        /// <summary>
        /// Nothing is launched here: the intent only goes to the ActivityStarted handlers, and with
        /// none attached it is dropped.
        /// </summary>
        public void StartActivity(Intent intent) => ActivityStarted?.Invoke(intent);
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string text;

        Uri(string text) { this.text = text; }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public override string ToString() => text;
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, string> values;

        public Bundle(Dictionary<string, string> values) { this.values = values; }

        public Java.Lang.Object Get(string key) => values.TryGetValue(key, out var value) ? new Text(value) : null;

        class Text : Java.Lang.Object
        {
            readonly string value;
            public Text(string value) { this.value = value; }
            public override string ToString() => value;
        }
    }

    public static class Process
    {
        /// <summary>What ends the program; the host may replace it.</summary>
        public static Action<int> Kill { get; set; } = pid => System.Environment.Exit(0);

        public static int MyPid() => System.Diagnostics.Process.GetCurrentProcess().Id;

        /// <summary>
        /// The pid is ignored: by default this ends the whole host process with exit code 0, where
        /// Android kills only the given process.
        /// </summary>
        public static void KillProcess(int pid) => Kill(pid);
    }

    public static class Environment
    {
        public static Java.IO.File ExternalStorageDirectory { get; set; }
    }
}

namespace Android.App
{
    public class Application
    {
        public static Android.Content.Context Context { get; set; }
    }

    public class Notification : Java.Lang.Object
    {
        public Notification(string title, string text)
        {
            Extras = new OS.Bundle(new Dictionary<string, string> { { "android.title", title }, { "android.text", text } });
        }

        public OS.Bundle Extras { get; }
    }

    public class NotificationManager : Java.Lang.Object
    {
        readonly List<Android.Service.Notification.StatusBarNotification> active;

        public NotificationManager(IEnumerable<Notification> notifications)
        {
            active = notifications.Select(n => new Android.Service.Notification.StatusBarNotification(n)).ToList();
        }

        public Android.Service.Notification.StatusBarNotification[] GetActiveNotifications() => active.ToArray();

        public void CancelAll() => active.Clear();
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ServiceAttribute : Attribute
    {
        public string Label { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
    }
}

namespace Android.Service.Notification
{
    public class StatusBarNotification : Java.Lang.Object
    {
        public StatusBarNotification(Android.App.Notification notification) { Notification = notification; }

        public Android.App.Notification Notification { get; }
    }

    public class NotificationListenerService : Android.Content.Context
    {
        /// <summary>
        /// The context built here has a null version name, so its PackageManager reports
        /// VersionName null, unlike the device, which reports the app's version.
        /// </summary>
        public NotificationListenerService() : base(Android.App.Application.Context?.PackageName, null) { }

        public virtual void OnCreate() { }
        public virtual void OnDestroy() { }
        public virtual void OnNotificationPosted(StatusBarNotification sbn) { }
        public virtual void OnNotificationRemoved(StatusBarNotification sbn) { }
    }
}

namespace Android.Util
{
    public enum Base64Flags { Default = 0 }

    public static class Base64
    {
        /// <summary>Android's DEFAULT framing: a line break after every 76 characters and at the end.</summary>
        public static string EncodeToString(byte[] input, Base64Flags flags)
        {
            var plain = Convert.ToBase64String(input);
            var framed = new StringBuilder();
            for (int i = 0; i < plain.Length; i += 76)
                framed.Append(plain, i, Math.Min(76, plain.Length - i)).Append('\n');
            return framed.ToString();
        }
    }
}

namespace Android.Widget
{
    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast : Java.Lang.Object
    {
        readonly string text;

        Toast(string text) { this.text = text; }

        /// <summary>Raised for each toast shown; the host shows its text.</summary>
        public static event Action<string> Shown;

        /// <summary>
        /// Context and duration are ignored, and Show draws nothing; it only hands the text to the
        /// Shown handlers.
        /// </summary>
        public static Toast MakeText(Android.Content.Context context, string text, ToastLength duration) => new Toast(text);

        public void Show() => Shown?.Invoke(text);
    }
}

namespace Android
{
    static class AndroidNamespace { }
}

namespace Android.Runtime { static class RuntimeNamespace { } }
namespace Android.Views { static class ViewsNamespace { } }
namespace Android.Views.InputMethods { static class InputMethodsNamespace { } }
