using Android.App;
using Android.Content;
using Android.Content.PM;

namespace Student360Mobile.Droid
{
    // Hands the browser's answer to the Google sign-in in LoginPage (callback "tylerxamarinessentials://") back to WebAuthenticator.
    [Activity(NoHistory = true, LaunchMode = LaunchMode.SingleTop, Exported = true)]
    [IntentFilter(new[] { Intent.ActionView },
        Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable },
        DataScheme = "tylerxamarinessentials")]
    public class WebAuthenticationCallbackActivity : Xamarin.Essentials.WebAuthenticatorCallbackActivity
    {
    }
}
