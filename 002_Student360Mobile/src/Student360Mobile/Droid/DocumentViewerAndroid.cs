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
            Android.Net.Uri path = Android.Net.Uri.Parse("file://" + filepath);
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
            catch (System.Exception x)
            {
                // When no app handles the MIME type or the start fails, the error is only logged.
                Utilities.DebugTrace("Could not open the file: " + x.Message);
            }
        }

    }
}
