/*
 * Obtains a bearer token from a district directory service, then reads the district list, one
 * district by number and the current version from it as JSON. GetLookupToken stores the token in a
 * shared field that ServiceCall attaches to each authenticated request, so it must finish first.
 * Before that the field is null, and reading it throws inside ServiceCall's try, where it is
 * handled like a failed request. Each public method catches its own errors and returns a
 * placeholder or default object instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Student360Mobile.Models;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Student360Mobile.Services
{
    public class GetVelneVoHostsService
    {
        public List<HostType> SisHosts { get; set; }

        private const String DEFAULTURI = "https://districts.example";
        // S360_DIRECTORY_URL points the app at another directory (the start script points it at this machine).
        private static readonly String URI = Environment.GetEnvironmentVariable("S360_DIRECTORY_URL") ?? DEFAULTURI;
        private const String PAYLOADSTRING = "grant_type=password&username={0}&password={1}&scope=";
        private const String GETALLDISTRICTS = "/api/District/GetAllDistricts";
        private const string GETDISTRICTBYNUMBER = "/api/District/GetDistrictByNumber?DistrictNumber={0}";
        private const string GETCURRENTVERSION = "/api/District/GetCurrentVersion";
        private const string HOSTLOOKUPUSERNAME = "LOOKUP_USERNAME";
        private const string PASSWORD = "LOOKUP_PASSWORD";

        /// <summary>
        /// Replaced by GetLookupToken and read by ServiceCall for every request made with useAuth.
        /// </summary>
        LookupToken token;

        /// <summary>
        /// Used only for the token response: null JSON values and unknown fields are skipped rather
        /// than causing a failure.
        /// </summary>
        private static readonly JsonSerializerSettings jsonSettings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            MissingMemberHandling = MissingMemberHandling.Ignore,
        };




        public async Task GetLookupToken()
        {
            // Replaced first so that a failed or empty token request still leaves a non-null
            // token, just without an access_token.
            token = new LookupToken();

            try
            {
                string tokenRequestUri = URI + "/token";
                string postData = string.Format(PAYLOADSTRING, HOSTLOOKUPUSERNAME, PASSWORD);
                // No auth is sent because no token exists yet, and isLogin makes a failure return
                // an empty string at once, with no retry.
                var responseString = await ServiceCall(tokenRequestUri, postData, false, true, 0);
                if (!String.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        token = JsonConvert.DeserializeObject<LookupToken>(responseString, jsonSettings);
                    });
                }
                Utilities.DebugTrace("Token: " + (String.IsNullOrEmpty(token.access_token) ? "missing" : "received"));

            }
            catch (Exception ex)
            {
                Utilities.DebugTrace($"Login error {ex.Message}");
            }

        }

        public async Task<List<HostType>> GetAllDistricts()
        {
            List<HostType> sisHosts = new List<HostType>();
            try
            {
                // call for list
                string requestUri = URI + GETALLDISTRICTS;
                // trace url
                Utilities.DebugTrace(requestUri);
                // call service
                var responseString = await ServiceCall(requestUri, null, true, false, 0);
                // parse result
                await Task.Run(() =>
                {
                    // An empty body, which ServiceCall returns after failures or without
                    // connectivity, deserializes to null and is turned into an exception so that
                    // it reaches the catch.
                    sisHosts = JsonConvert.DeserializeObject<List<HostType>>(responseString) ?? throw new InvalidOperationException("Empty hosts response.");
                });
            }
            catch (Exception e)
            {
                Utilities.DebugTrace(e.Message);
                // sisHosts is still the empty list here, so on failure the caller gets exactly one
                // entry, HostId 0, whose name is the message to show.
                sisHosts.Add(new HostType() { HostId = 0, name = "Error getting hosts. Please try again." });
            }
            return sisHosts;

        }

        public async Task<HostType> GetHost(int hostId)
        {
            HostType host = new HostType();
            try
            {
                string requestUri = URI + String.Format(GETDISTRICTBYNUMBER, hostId);
                // trace url
                Utilities.DebugTrace(requestUri);
                // call service
                var responseString = await ServiceCall(requestUri, null, true, false, 0);
                // parse result
                await Task.Run(() =>
                {
                    host = JsonConvert.DeserializeObject<HostType>(responseString);
                });
            }
            catch (Exception e)
            {
                Utilities.DebugTrace(e.Message);
                // This fallback is used only when an exception is thrown, not when the body is
                // empty, and it keeps the requested id with an empty name.
                host = new HostType() { HostId = hostId, name = String.Empty, };
            }
            return host;

        }

        public async Task<CurrentVersion> GetCurrentVersion()
        {
            CurrentVersion currentVersion = new CurrentVersion();
            try
            {
                string requestUri = URI + GETCURRENTVERSION;
                // trace url
                Utilities.DebugTrace(requestUri);
                // call service
                var responseString = await ServiceCall(requestUri, null, true, false, 0);
                // parse result
                await Task.Run(() =>
                {
                    // Both a null result and any exception leave a CurrentVersion object, so this
                    // method never returns null.
                    currentVersion = JsonConvert.DeserializeObject<CurrentVersion>(responseString) ?? new CurrentVersion();
                });
            }
            catch
            {
                Utilities.DebugTrace("error getting current version.");
            }
            return currentVersion;

        }

        /// <summary>
        /// Sends a GET when postData is null and a POST otherwise, and returns the body as text
        /// whatever the HTTP status, since the status is never checked. Returns an empty string
        /// when there is no internet access or once the attempts run out.
        /// </summary>
        async Task<string> ServiceCall(string url, string postData = null, bool useAuth = true, bool isLogin = false, int retries = 0)
        {
			if (Connectivity.NetworkAccess == NetworkAccess.Internet)
			{
                try
                {
                    using (var httpClient = new HttpClient() { Timeout = TimeSpan.FromSeconds(30) })
                    {
                        if (useAuth)
                        {
                            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token.access_token);
                        }
                        HttpResponseMessage httpResponseMessage;
                        if (postData == null)
                        {
                            httpResponseMessage = await httpClient.GetAsync(url);
                        }
                        else
                        {
                            using (StringContent content = new StringContent(postData, System.Text.Encoding.UTF8, "application/json"))
                            {
                                httpResponseMessage = await httpClient.PostAsync(url, content);
                            }
                        }

                        return await httpResponseMessage.Content.ReadAsStringAsync();
                    }
                }
                catch (Exception ex)
                {
                    Utilities.DebugTrace(ex.Message);

                    Utilities.TrackEvent(ex.Message);
                    //// retry logic
                    if (retries >= 3 | isLogin)
                    {
                        // Login calls give up after one failure. Other calls retry with retries at
                        // 1, 2 and 3, so a call that keeps failing makes four attempts of up to 30
                        // seconds each, with three 5-second waits, before returning an empty
                        // string.
                        return "";
                    }
                    await Task.Delay(5000);
                    retries++;
                    return await ServiceCall(url, postData, useAuth, false, retries);
                }
			}
			else
			{
                // Reports lost connectivity under the message key NOTC with this service as
                // sender, then returns an empty string just as a failed request would.
                MessagingCenter.Send(this, "NOTC");
                return "";
			}

        }

    }
}
