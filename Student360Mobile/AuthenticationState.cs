/*
 * Holds one process-wide Xamarin.Auth OAuth2 authenticator in a static field.
 */
using Xamarin.Auth;

namespace Student360Mobile
{
    public class AuthenticationState
    {
        public static OAuth2Authenticator Authenticator;
    }
}
