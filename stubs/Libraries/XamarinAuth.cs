// Stand-in for the Xamarin.Auth library. Google sign-in is not available on this host: no
// authenticator ever completes, and a request says so on Acr.UserDialogs.UserDialogs.Output and
// gets no response (null). Account survives a JSON round trip through its Properties.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Acr.UserDialogs;

namespace Xamarin.Auth
{
    public class Account
    {
        public Dictionary<string, string> Properties { get; set; } = new Dictionary<string, string>();
    }

    public class AuthenticatorCompletedEventArgs : EventArgs
    {
        public Account Account { get; set; }
        public bool IsAuthenticated => Account != null;
    }

    public class AuthenticatorErrorEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class OAuth2Authenticator
    {
        public event EventHandler<AuthenticatorCompletedEventArgs> Completed;
        public event EventHandler<AuthenticatorErrorEventArgs> Error;
    }

    public class Response
    {
        readonly string text;

        public Response(string text)
        {
            this.text = text;
        }

        public Task<string> GetResponseTextAsync()
        {
            return Task.FromResult(text);
        }
    }

    public class OAuth2Request
    {
        public OAuth2Request(string method, Uri url, IDictionary<string, string> parameters, Account account)
        {
        }

        public Task<Response> GetResponseAsync()
        {
            UserDialogs.Output.WriteLine("[sign-in] Google sign-in is not available on this host");
            return Task.FromResult<Response>(null);
        }
    }
}
