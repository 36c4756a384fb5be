/*
 * Writes byte arrays to files and reads them back as text, in an Android folder chosen by OS
 * version. Spaces in save names become dashes. If the first write fails for any reason, the data
 * is written again under a tick-based name, and the path actually used is returned. Load and
 * exists checks use the name unchanged, so a file saved as "a b.csv" is found only as "a-b.csv".
 * The assembly attribute here exports UnderlineEffect under the name "UnderlineEffect".
 */
using System;
using System.Threading.Tasks;
using System.IO;
using Xamarin.Forms;
using Student360Mobile.Interfaces;

[assembly: ExportEffect(typeof(Student360Mobile.Droid.UnderlineEffect), "UnderlineEffect")]

namespace Student360Mobile.Droid
{
    public class SaveAndLoadAndroid : ISaveAndLoad
    {
        public async Task<string> SaveTextAsync(string filename, byte[] text)
        {
            string path = "";

            try
            {
                // For example, "my report.csv" becomes "my-report.csv".
                path = CreatePathToFile(filename.Replace(' ', '-'));
                Utilities.DebugTrace("Exporting file to " + path);

                // File.Create overwrites any existing file at the path.
                using (FileStream sw = File.Create(path))
                {
                    await sw.WriteAsync(text, 0, text.Length);
                    
                }
            }
            catch (System.Exception)
            {
                // If the first write fails, the ticks become the name and the text after the
                // last dot the extension: "a b.csv" gives "<ticks>.csv". A name with
                // no dot gets no extension.
                path = CreatePathToFile(DateTime.Now.Ticks.ToString() + Path.GetExtension(filename));
                Utilities.DebugTrace("Exporting file to " + path);

                // A second failure is not caught and propagates to the caller.
                using (FileStream sw = File.Create(path))
                {
                    await sw.WriteAsync(text, 0, text.Length);
                    
                }
            }
            return path;

        }

        public async Task<string> LoadTextAsync(string filename)
        {
            string filepath = CreatePathToFile(filename);
            // File.OpenText throws when the file is missing; callers can check FileExists first.
            using (StreamReader sr = File.OpenText(filepath))
            {
                string s = await sr.ReadToEndAsync();

                return s;
            }
        }

        public bool FileExists(string filename)
        {
            return File.Exists(CreatePathToFile(filename));
        }

        private string CreatePathToFile(string filename)
        {
            // Below Android 10 (Q) the public Downloads folder is used. From Q on, the app's own
            // external files folder is used.
            if (Android.OS.Build.VERSION.SdkInt < Android.OS.BuildVersionCodes.Q)
            {
                var externalFilesDir = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads);
                // CreateDirectory does nothing when the folder already exists.
                Directory.CreateDirectory(externalFilesDir.ToString());
                return Path.Combine(externalFilesDir.ToString(), filename);
            }
            else
            {
                var externalFilesDir = global::Android.App.Application.Context.GetExternalFilesDir(null).AbsolutePath;
                Directory.CreateDirectory(externalFilesDir);
                return Path.Combine(externalFilesDir, filename);
            }
        }
    }
}
