// Stand-in for the Xamarin.Essentials library (whose package only throws off a phone), with the
// members the app calls, working on this host: connectivity is measured, the device reports
// Android, app version and name come from the entry assembly, outside apps (browser, launcher,
// e-mail, dialer, maps, device settings) are "opened" by writing "[open] URL" to
// Acr.UserDialogs.UserDialogs.Output, the file picker asks for paths on the current page, and
// SecureStorage and VersionTracking keep their values in the Plugin.Settings stand-in's file.
// Web sign-in (Google) is not available here: it says so on the output and ends as cancelled.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Plugin.Settings;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        None,
        Internet
    }

    public static class Connectivity
    {
        // Internet when any network interface is up. The loopback interface counts: the app's
        // servers are reached over loopback on this host.
        public static NetworkAccess NetworkAccess
        {
            get
            {
                return NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up) ? NetworkAccess.Internet : NetworkAccess.None;
            }
        }
    }

    public struct DevicePlatform : IEquatable<DevicePlatform>
    {
        readonly string name;

        DevicePlatform(string name)
        {
            this.name = name;
        }

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");

        public bool Equals(DevicePlatform other) => name == other.name;
        public override bool Equals(object obj) => obj is DevicePlatform other && Equals(other);
        public override int GetHashCode() => name?.GetHashCode() ?? 0;
        public override string ToString() => name ?? string.Empty;
        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);
        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
    }

    public static class DeviceInfo
    {
        // The host stands in for an Android phone; the OS version and machine name are its own.
        public static DevicePlatform Platform => DevicePlatform.Android;
        public static Version Version => Environment.OSVersion.Version;
        public static string VersionString => Version.ToString();
        public static string Model => Environment.MachineName;
        public static string Idiom => "Phone";
    }

    public static class AppInfo
    {
        public static string PackageName => Assembly.GetEntryAssembly().GetName().Name;
        public static string VersionString => Assembly.GetEntryAssembly().GetName().Version.ToString(3);

        public static void ShowSettingsUI()
        {
            UserDialogs.Output.WriteLine("[open] package:" + PackageName);
        }
    }

    public static class VersionTracking
    {
        const string VersionsKey = "VersionTracking.Versions";

        // Adds the running version to the versions seen, kept in the settings file.
        public static void Track()
        {
            List<string> versions = (SettingsFile.Get(VersionsKey) ?? "").Split('|', StringSplitOptions.RemoveEmptyEntries).ToList();
            if (!versions.Contains(AppInfo.VersionString))
            {
                versions.Add(AppInfo.VersionString);
                SettingsFile.Set(VersionsKey, string.Join("|", versions));
            }
        }
    }

    public enum PermissionStatus
    {
        Denied,
        Granted
    }

    // The camera and photo library stand-ins read files the user names, which this host allows.
    public static class Permissions
    {
        public abstract class BasePermission
        {
        }

        public class Camera : BasePermission
        {
        }

        public class Photos : BasePermission
        {
        }

        public class StorageRead : BasePermission
        {
        }

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission
        {
            return Task.FromResult(PermissionStatus.Granted);
        }

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission
        {
            return Task.FromResult(PermissionStatus.Granted);
        }
    }

    public static class Launcher
    {
        public static Task OpenAsync(Uri uri)
        {
            return TryOpenAsync(uri);
        }

        public static Task<bool> TryOpenAsync(Uri uri)
        {
            UserDialogs.Output.WriteLine("[open] " + uri.OriginalString);
            return Task.FromResult(true);
        }
    }

    public static class Browser
    {
        public static Task OpenAsync(Uri uri)
        {
            return Launcher.TryOpenAsync(uri);
        }
    }

    public class EmailMessage
    {
        public EmailMessage(string subject, string body, params string[] to)
        {
            Subject = subject;
            Body = body;
            To = to.ToList();
        }

        public string Subject { get; set; }
        public string Body { get; set; }
        public List<string> To { get; set; }
    }

    public static class Email
    {
        public static Task ComposeAsync(EmailMessage message)
        {
            return Launcher.TryOpenAsync(new Uri("mailto:" + string.Join(",", message.To) + "?subject=" + Uri.EscapeDataString(message.Subject ?? "") + "&body=" + Uri.EscapeDataString(message.Body ?? "")));
        }
    }

    public static class PhoneDialer
    {
        public static void Open(string number)
        {
            Launcher.TryOpenAsync(new Uri("tel:" + number));
        }
    }

    public class Placemark
    {
        public string Thoroughfare { get; set; }
    }

    public static class Map
    {
        public static Task OpenAsync(Placemark placemark)
        {
            return Launcher.TryOpenAsync(new Uri("geo:0,0?q=" + Uri.EscapeDataString(placemark.Thoroughfare ?? "")));
        }
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
    }

    public static class MainThread
    {
        public static void BeginInvokeOnMainThread(Action action)
        {
            Device.BeginInvokeOnMainThread(action);
        }
    }

    public class FilePickerFileType
    {
        public static FilePickerFileType Images { get; } = new FilePickerFileType();
    }

    public class PickOptions
    {
        public string PickerTitle { get; set; }
        public FilePickerFileType FileTypes { get; set; }
    }

    public class FileResult
    {
        public FileResult(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }
    }

    public static class FilePicker
    {
        // Null when the user cancels or names no file.
        public static async Task<IEnumerable<FileResult>> PickMultipleAsync(PickOptions options)
        {
            string[] paths = await UserDialogs.AskFilesAsync(options?.PickerTitle ?? "Pick files", "Paths of the files (separate several with ;)");
            return paths?.Select(p => new FileResult(p)).ToList();
        }
    }

    public static class SecureStorage
    {
        public static Task<string> GetAsync(string key)
        {
            return Task.FromResult(SettingsFile.Get(key));
        }

        public static Task SetAsync(string key, string value)
        {
            SettingsFile.Set(key, value);
            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            return SettingsFile.Set(key, null);
        }
    }

    public class WebAuthenticatorResult
    {
        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();
        public string AccessToken => Properties.TryGetValue("access_token", out string value) ? value : null;
        public string IdToken => Properties.TryGetValue("id_token", out string value) ? value : null;
    }

    public static class WebAuthenticator
    {
        // Callers treat TaskCanceledException as a sign-in the user cancelled.
        public static Task<WebAuthenticatorResult> AuthenticateAsync(Uri url, Uri callbackUrl)
        {
            UserDialogs.Output.WriteLine("[sign-in] Google sign-in is not available on this host");
            return Task.FromCanceled<WebAuthenticatorResult>(new CancellationToken(true));
        }
    }
}
