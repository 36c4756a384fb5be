/*
 * Gathers the settings for Google OAuth 2.0 sign-in: the app name, per-platform client ids, the
 * requested scope, the authorization, token and user-info endpoints, and the per-platform redirect
 * URIs.
 */
namespace Student360Mobile
{
    public static class GoogleAuthConstants
    {
        /// <summary>
        /// The only const member, fixed at compile time. The rest are mutable static fields that
        /// can be reassigned while the app runs.
        /// </summary>
        public const string GoogleAuthRedirectCallBackScheme = "tylerxamarinessentials";
        public static string AppName = "Ixrolia SIS Student 360 Mobile";
        public static string iOSClientId = "YOUR_IOS_CLIENT_ID.apps.googleusercontent.com";
        public static string AndroidClientId = "YOUR_ANDROID_CLIENT_ID.apps.googleusercontent.com";
        /// <summary>
        /// Asks Google only for the user's email address.
        /// </summary>
        public static string Scope = "https://www.googleapis.com/auth/userinfo.email";
        public static string AuthorizeUrl = "https://accounts.google.com/o/oauth2/auth";
        public static string AccessTokenUrl = "https://www.googleapis.com/oauth2/v4/token";
        public static string UserInfoUrl = "https://www.googleapis.com/oauth2/v2/userinfo";
        /// <summary>
        /// Google's installed-app redirects use the reversed client id as the URI scheme, so each
        /// redirect URI must match its platform's client id above.
        /// </summary>
        public static string iOSRedirectUrl = "com.googleusercontent.apps.YOUR_IOS_CLIENT_ID:/oauth2redirect";
        public static string AndroidRedirectUrl = "com.googleusercontent.apps.YOUR_ANDROID_CLIENT_ID:/oauth2redirect";
    }
}
