// Stands in for the Android project's (002) DependencyService implementations on the phone host: device culture,
// base URL, files saved in the host's files folder, the document viewer, biometrics (none), push registration
// (none) and the multi-photo picker (asks for file paths).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Student360Mobile.Helpers;
using Student360Mobile.Interfaces;
using Xamarin.Forms;

namespace PhoneHost
{
    public static class Droid
    {
        internal static Screen Screen;
        internal static string FilesDir;

        /// <summary>Registers what the Android project registers, with files kept in filesDir.</summary>
        public static void Register(Screen screen, string filesDir)
        {
            Screen = screen;
            FilesDir = filesDir;
            Directory.CreateDirectory(filesDir);
            DependencyService.Register<ILocalize, Localize>();
            DependencyService.Register<IBaseUrl, BaseUrl>();
            DependencyService.Register<ISaveAndLoad, SaveAndLoad>();
            DependencyService.Register<IDocumentViewer, DocumentViewer>();
            DependencyService.Register<IBiometricPopupInterface, Biometrics>();
            DependencyService.Register<IAzureHandler, AzureHandler>();
            DependencyService.Register<IMultiMediaPickerService, MediaPicker>();
        }
    }

    class Localize : ILocalize
    {
        // The machine's language and region stand for the device's; with none, US English (a phone always has a region).
        public CultureInfo GetCurrentCultureInfo() => string.IsNullOrEmpty(CultureInfo.CurrentUICulture.Name) ? new CultureInfo("en-US") : CultureInfo.CurrentUICulture;

        public void SetLocale(CultureInfo ci)
        {
            Thread.CurrentThread.CurrentCulture = ci;
            Thread.CurrentThread.CurrentUICulture = ci;
        }
    }

    class BaseUrl : IBaseUrl
    {
        // The app's bundled files: the host's own folder.
        public string Get() => new Uri(AppContext.BaseDirectory).AbsoluteUri;
    }

    class SaveAndLoad : ISaveAndLoad
    {
        public async Task<string> SaveTextAsync(string filename, byte[] text)
        {
            try
            {
                return await Write(filename.Replace(' ', '-'), text);
            }
            catch (Exception)
            {
                return await Write(DateTime.Now.Ticks + "." + filename.Split(".")[1], text);
            }
        }

        static async Task<string> Write(string filename, byte[] text)
        {
            var path = PathOf(filename);
            using (var file = File.Create(path))
            {
                await file.WriteAsync(text, 0, text.Length);
            }
            return path;
        }

        public async Task<string> LoadTextAsync(string filename)
        {
            using (var reader = File.OpenText(PathOf(filename)))
            {
                return await reader.ReadToEndAsync();
            }
        }

        public bool FileExists(string filename) => File.Exists(PathOf(filename));

        static string PathOf(string filename) => Path.Combine(Droid.FilesDir, filename);
    }

    class DocumentViewer : IDocumentViewer
    {
        // No viewer app here: the document is kept in the files folder and its place printed.
        public void ShowDocumentFile(string filepath, string mimeType)
        {
            try
            {
                var kept = Path.Combine(Droid.FilesDir, Path.GetFileName(filepath));
                if (Path.GetFullPath(filepath) != Path.GetFullPath(kept)) File.Copy(filepath, kept, true);
                Droid.Screen.Log.WriteLine($"[document] {mimeType} saved at {kept}");
            }
            catch (Exception x)
            {
                Droid.Screen.Log.WriteLine("[document] could not open the file: " + x.Message);
            }
        }
    }

    class Biometrics : IBiometricPopupInterface
    {
        public bool IsAuthenticated { get; set; }

        public bool BiometricAvailable()
        {
            Droid.Screen.Log.WriteLine("[biometric] not available on this phone");
            return false;
        }

        /// <summary>
        /// Title, SubTitle, Description and CancelText are ignored and no dialog is shown; a phone
        /// with biometric hardware would show them in its prompt.
        /// </summary>
        public Task<bool> Authenticate(string Title = "", string SubTitle = "", string Description = "", string CancelText = "Cancel")
        {
            Droid.Screen.Log.WriteLine("[biometric] no fingerprint hardware: not authenticated");
            return Task.FromResult(false);
        }
    }

    class AzureHandler : IAzureHandler
    {
        public Task SaveRegistrationToAzure(int userId)
        {
            Droid.Screen.Log.WriteLine($"[push] no notification hub here: registration of user {userId} skipped");
            return Task.CompletedTask;
        }
    }

    class MediaPicker : IMultiMediaPickerService
    {
        public event EventHandler<MediaFile> OnMediaPicked;
        public event EventHandler<IList<MediaFile>> OnMediaPickedCompleted;

        public Task<IList<MediaFile>> PickPhotosAsync() => Pick(MediaFileType.Image);
        public Task<IList<MediaFile>> PickVideosAsync() => Pick(MediaFileType.Video);
        public void Clean() { }

        // The gallery is a prompt for file paths (separated by ';'); each becomes a picked file.
        async Task<IList<MediaFile>> Pick(MediaFileType type)
        {
            var answer = await Device.InvokeOnMainThreadAsync(() => Droid.Screen.CurrentPage.DisplayPromptAsync("Pick " + type, "File paths, separated by ';'", "Select", "Cancel"));
            var picked = new List<MediaFile>();
            foreach (var path in (answer ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                var file = new MediaFile { Path = Path.GetFullPath(path), PreviewPath = Path.GetFullPath(path), Type = type, HTMLText = "" };
                picked.Add(file);
                OnMediaPicked?.Invoke(this, file);
            }
            OnMediaPickedCompleted?.Invoke(this, picked);
            return picked;
        }
    }
}
