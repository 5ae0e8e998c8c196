// Stand-ins for the Xamarin plugins the app calls (not served by NuGet here): connectivity reports
// this machine's network state, the camera and the gallery hand back the pictures of one folder in
// turn, permissions are granted, the clipboard keeps its text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;
using Plugin.Permissions.Abstractions;

namespace Plugin.Connectivity.Abstractions
{
    public interface IConnectivity
    {
        bool IsConnected { get; }
    }
}

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        class MachineConnectivity : Abstractions.IConnectivity
        {
            public bool IsConnected => NetworkInterface.GetIsNetworkAvailable();
        }

        /// <summary>This machine's network state; a test may put the phone out of coverage.</summary>
        public static Abstractions.IConnectivity Current { get; set; } = new MachineConnectivity();
    }
}

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize { Small, Medium, Large, Full }

    public class StoreCameraMediaOptions
    {
        public PhotoSize PhotoSize { get; set; }
        public bool AllowCropping { get; set; }
    }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; }
    }

    public class MediaFile
    {
        public MediaFile(string path) { Path = path; }

        public string Path { get; }

        public Stream GetStream() => new FileStream(Path, FileMode.Open, FileAccess.Read, FileShare.Read);
    }
}

namespace Plugin.Media
{
    public class CrossMedia
    {
        int next;

        public static CrossMedia Current { get; } = new CrossMedia();

        /// <summary>The folder whose pictures the camera and the gallery hand back, one after another.</summary>
        public static string PicturesFolder { get; set; }

        public bool IsTakePhotoSupported => true;
        public bool IsPickPhotoSupported => true;

        public Task<bool> Initialize() => Task.FromResult(true);

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) => Task.FromResult(NextPicture());

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null) => Task.FromResult(NextPicture());

        MediaFile NextPicture()
        {
            var pictures = Directory.Exists(PicturesFolder ?? "") ? Directory.GetFiles(PicturesFolder).OrderBy(p => p, StringComparer.Ordinal).ToList() : new List<string>();
            if (pictures.Count == 0)
                return null;
            return new MediaFile(pictures[next++ % pictures.Count]);
        }
    }
}

namespace Plugin.Permissions.Abstractions
{
    public enum Permission { Unknown, Camera, Storage, Phone }

    public enum PermissionStatus { Denied, Disabled, Granted, Restricted, Unknown }
}

namespace Plugin.Permissions
{
    public class CrossPermissions
    {
        public static CrossPermissions Current { get; } = new CrossPermissions();

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission) => Task.FromResult(PermissionStatus.Granted);

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions) =>
            Task.FromResult(permissions.ToDictionary(p => p, p => PermissionStatus.Granted));
    }
}

namespace Plugin.Clipboard
{
    public class CrossClipboard
    {
        public static CrossClipboard Current { get; } = new CrossClipboard();

        public string Text { get; private set; }

        public void SetText(string text) => Text = text;
    }
}
