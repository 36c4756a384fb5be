/*
 * Hosts the Xamarin.Forms app on Android. The assembly attributes register the platform services
 * for DependencyService and the custom renderers. The activity starts the plugins, loads App with
 * a database path and sets up notifications. A tapped notification reaches ShowNotificationMessage
 * through the launch Intent in OnCreate or, when the activity is already running, through
 * OnNewIntent, and its text is shown in an alert. Permission results go to Xamarin.Essentials
 * before the base class.
 */
using System.IO;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Plugin.CurrentActivity;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Dependency(typeof(Student360Mobile.Droid.Localize))]
[assembly: Dependency(typeof(Student360Mobile.Droid.BiometricHelperAndroid))]
[assembly: Dependency(typeof(Mobile.Platform.AzureHandler))]
[assembly: Dependency(typeof(Student360Mobile.Droid.DocumentViewerAndroid))]
[assembly: Dependency(typeof(Student360Mobile.Droid.SaveAndLoadAndroid))]
[assembly: Dependency(typeof(Student360Mobile.Droid.BaseUrl_Android))]
[assembly: ExportRenderer(typeof(Picker), typeof(Student360Mobile.Droid.CustomPickerRenderer))]
[assembly: ExportRenderer(typeof(Student360Mobile.CustomControls.ExtendedWebView), typeof(Student360Mobile.Droid.ExtendedWebViewRenderer))]
// With the "UnderlineEffect" export in SaveAndLoadAndroid.cs, Effect.Resolve("Student360Mobile.UnderlineEffect") finds UnderlineEffect.
[assembly: ResolutionGroupName("Student360Mobile")]

namespace Student360Mobile.Droid
{
    [Activity(Label = "@string/app_name", Theme = "@style/MainTheme", MainLauncher = true, Exported = true, LaunchMode = LaunchMode.SingleTop,
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize)]
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Both plugins get this activity before Forms starts, so anything App does during
            // LoadApplication can already use them.
            CrossCurrentActivity.Current.Init(this, savedInstanceState);
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            Forms.Init(this, savedInstanceState);

            // Recent districts (SQLite) are kept in the app's private files folder.
            string dbPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "Student360Mobile.db3");
            LoadApplication(new App(dbPath));

            CreateNotificationChannel();
            // Handles a notification that launched the app; MainPage was set by LoadApplication
            // above, so the queued alert has a page to show on.
            ShowNotificationMessage(Intent);
        }

        // A tapped notification reaches the running activity here (single top).
        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            ShowNotificationMessage(intent);
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Essentials completes its own pending permission requests from this result; the base
            // call keeps the normal Android handling.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        // FirebaseService posts to this channel (Android 8.0 on); from Android 13 posting also needs the user's consent.
        void CreateNotificationChannel()
        {
            // NotificationChannel exists only from API 26, so older devices skip both the channel
            // and the permission request.
            if (Build.VERSION.SdkInt < BuildVersionCodes.O)
            {
                return;
            }

            // The ID must match the channel FirebaseService posts to; the app name is the label
            // users see in system settings.
            var channel = new NotificationChannel(NotificationConstants.NotificationChannelID, GetString(Resource.String.app_name), NotificationImportance.Default);
            NotificationManager.FromContext(this).CreateNotificationChannel(channel);

            if (Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu)
            {
                // The answer comes back through OnRequestPermissionsResult with request code 0.
                RequestPermissions(new[] { Android.Manifest.Permission.PostNotifications }, 0);
            }
        }

        // FirebaseService puts the notification's text in the "message" extra; it is shown on the app's page once that is up.
        void ShowNotificationMessage(Intent intent)
        {
            string message = intent?.GetStringExtra("message");
            if (string.IsNullOrEmpty(message))
            {
                return;
            }

            // Removing the extra keeps this Intent from showing the same alert a second time if it
            // is read again.
            intent.RemoveExtra("message");
            // Posted to the UI thread; if there is no current Application or MainPage, nothing is
            // shown. The alert has an empty title.
            Device.BeginInvokeOnMainThread(() => Xamarin.Forms.Application.Current?.MainPage?.DisplayAlert(string.Empty, message, "OK"));
        }
    }
}
