using Android.Content;
using Android.Net;
using Plugin.CurrentActivity;
using Student360Mobile.Interfaces;

namespace Student360Mobile.Droid
{
    public class DocumentViewerAndroid : IDocumentViewer
    {
        private static Context CurrentContext => CrossCurrentActivity.Current.Activity;

        public void ShowDocumentFile(string filepath, string mimeType)
        {
            // A content:// URI from the FileProvider (AndroidManifest.xml); file:// URIs are refused from Android 7 on.
            Android.Net.Uri path = AndroidX.Core.Content.FileProvider.GetUriForFile(CurrentContext, CurrentContext.PackageName + ".provider", new Java.IO.File(filepath));
            Utilities.DebugTrace(string.Format("opening file at {0}", path));

            Intent intent = new Intent();
            intent.SetDataAndType(path, mimeType);
            // NewDocument opens the viewer as its own recents entry. GrantReadUriPermission lets
            // the receiving app read the data URI.
            intent.SetFlags(ActivityFlags.NewTask
                            | ActivityFlags.NewDocument
                            | ActivityFlags.GrantReadUriPermission);
            intent.SetAction(Intent.ActionView);
            try
            {
                Utilities.DebugTrace("Shoowing chooser");
                CurrentContext.StartActivity(intent);
            }
            catch (ActivityNotFoundException)
            {
                // No app views this MIME type: the pages answer "NOVIEWER" with their no-viewer alert.
                Xamarin.Forms.MessagingCenter.Send<string>(filepath, "NOVIEWER");
            }
            catch (System.Exception x)
            {
                // When the start fails otherwise, the error is only logged.
                Utilities.DebugTrace("Could not open the file: " + x.Message);
            }
        }

    }
}
