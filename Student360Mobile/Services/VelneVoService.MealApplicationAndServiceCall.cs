/*
 * Service calls for free and reduced meal applications and household parents, all sent through
 * ServiceCall, the shared HTTP helper at the end of the file. Each public method builds a URL from
 * SERVICEURI and a route, awaits ServiceCall, and parses a non-empty reply with jsonSettings on a
 * thread pool task. On an exception it logs the message and returns the value it started with,
 * usually an empty list or a new object. ServiceCall sends a GET when there is no body and a JSON
 * POST when there is. It returns an empty string when offline, on 401 and on failed posts, and
 * retries failed GETs. Calls made with useCache share a static reply cache.
 */
using Acr.UserDialogs;
using Newtonsoft.Json;
using Plugin.Settings;
using Student360Mobile.Models;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Globalization;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Student360Mobile.Services
{
    public partial class VelneVoService
    {
        /// <summary>
        /// Shared by every reader in this class. Null values in a reply leave the model's own
        /// defaults in place, and reply members with no matching property are skipped instead of
        /// raising an error.
        /// </summary>
        private static readonly JsonSerializerSettings jsonSettings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            MissingMemberHandling = MissingMemberHandling.Ignore
        };

        public async Task<List<FreeReducedMealAppChild>> GetFrmaPreviousChildren(int familyId, int yearId)
        {
            var returnData = new List<FreeReducedMealAppChild>();
            try
            {
                // ADMIN supplies the controller segment, so familyId 12 and yearId 3 give
                // SERVICEURI + ADMIN + "/GetFrmaPreviousChildren?familyId=12&yearId=3".
                var url = SERVICEURI + ADMIN + string.Format("/GetFrmaPreviousChildren?familyId={0}&yearId={1}", familyId, yearId);
                var responseString = await ServiceCall(url);
                // An empty reply comes from ServiceCall when it was offline, got a 401 or gave up
                // after retries. The empty list is returned in those cases. A JSON null reply sets
                // the result to null.
                if (!string.IsNullOrEmpty(responseString))
                    await Task.Run(() => { returnData = JsonConvert.DeserializeObject<List<FreeReducedMealAppChild>>(responseString, jsonSettings); });
                return returnData;
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("GetFrmaPreviousChildren-" + ex.Message);
                return returnData;
            }
        }
        public async Task<FreeReducedMealApp> SaveFRMAApplication(FreeReducedMealApp data)
        {
            var returnData = new FreeReducedMealApp();
            try
            {
                // Any PeopleID of zero or below is sent as null, so the server receives no id for
                // that person. Positive ids and nulls pass unchanged. The caller's object is
                // changed in place. A null Adults or Children list throws into the catch.
                foreach (var adult in data.Adults)
                {
                    if (adult.PeopleID != null)
                    {
                        if (adult.PeopleID <= 0)
                        {
                            adult.PeopleID = null;
                        }
                    }
                }

                foreach (var child in data.Children)
                {
                    if (child.PeopleID != null)
                    {
                        if (child.PeopleID <= 0)
                        {
                            child.PeopleID = null;
                        }
                    }
                }

                var postData = JsonConvert.SerializeObject(data);
                var url = SERVICEURI + "Admin/SaveFrmaApplication";
                // Because a body is passed, ServiceCall POSTs it and never retries. A failed save
                // yields an empty reply, and the method then returns the fresh empty
                // FreeReducedMealApp, not null.
                var responseString = await ServiceCall(url, postData);
                if (!string.IsNullOrEmpty(responseString))
                    await Task.Run(() => { returnData = JsonConvert.DeserializeObject<FreeReducedMealApp>(responseString, jsonSettings); });
                return returnData;
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("SaveFRMAApplication-" + ex.Message);
                return returnData;
            }
        }

        public async Task<List<PrimaryContact>> GetHouseholdParentsByFamilyID(int familyId)
        {
            var returnData = new List<PrimaryContact>();
            try
            {
                var url = SERVICEURI + STUDENT + string.Format("/GetHouseholdParentsByFamilyID?familyId={0}", familyId);
                var responseString = await ServiceCall(url);
                if (!string.IsNullOrEmpty(responseString))
                    await Task.Run(() => { returnData = JsonConvert.DeserializeObject<List<PrimaryContact>>(responseString, jsonSettings); });
                return returnData;
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("GetHouseholdParentsByFamilyID-" + ex.Message);
                return returnData;
            }
        }

        public async Task<List<FreeReducedMealAppAdult>> GetFrmaPreviousAdults(int familyId, int yearId)
        {
            var returnData = new List<FreeReducedMealAppAdult>();
            try
            {
                var url = SERVICEURI + ADMIN + string.Format("/GetFrmaPreviousAdults?familyId={0}&yearId={1}", familyId, yearId);
                var responseString = await ServiceCall(url);
                if (!string.IsNullOrEmpty(responseString))
                    await Task.Run(() => { returnData = JsonConvert.DeserializeObject<List<FreeReducedMealAppAdult>>(responseString, jsonSettings); });
                return returnData;
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("GetFrmaPreviousAdults-" + ex.Message);
                return returnData;
            }
        }

        /// <summary>
        /// The delete is sent as a GET with no body, so ServiceCall retries it on failure. The
        /// reply is discarded, so the caller cannot tell whether it succeeded.
        /// </summary>
        public async Task DeleteFrmaApplication(int appid)
        {
            try
            {
                var url = SERVICEURI + ADMIN + string.Format("/DeleteFrmaApplication?appid={0}", appid);
                await ServiceCall(url);
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("Error deleting frma application " + ex.Message);
            }
        }

        public async Task<FreeReducedMealApp> GetFrmaAppWithPdf(int appId)
        {
            var returnData = new FreeReducedMealApp();
            try
            {
                var url = SERVICEURI + ADMIN + string.Format("/GetFrmaAppWithPdf?appId={0}", appId);
                var responseString = await ServiceCall(url);
                if (!string.IsNullOrEmpty(responseString))
                    await Task.Run(() => { returnData = JsonConvert.DeserializeObject<FreeReducedMealApp>(responseString, jsonSettings); });
                return returnData;
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("GetFrmaAppWithPdf-" + ex.Message);
                return returnData;
            }
        }

        public async Task<List<Year>> GetFRMAYearsForParent(int familyId)
        {
            string responseString = "";
            List<Year> years = new List<Year>();
            try
            {
                var url = SERVICEURI + ADMIN + string.Format("/GetFRMAYearsForParent?familyId={0}", familyId);
                responseString = await ServiceCall(url);
                if (!string.IsNullOrEmpty(responseString))
                    await Task.Run(() => { years = JsonConvert.DeserializeObject<List<Year>>(responseString, jsonSettings); });
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("Error getting years " + ex.Message);
            }
            return years;
        }

        public async Task<List<Student>> GetFRMAStudentsByFamilyId(int familyId, int yearId)
        {
            string responseString = "";
            List<Student> students = new List<Student>();
            try
            {
                var url = SERVICEURI + ADMIN + string.Format("/GetFRMAStudentsByFamilyId?familyId={0}&yearId={1}", familyId, yearId);
                responseString = await ServiceCall(url);
                if (!string.IsNullOrEmpty(responseString))
                    await Task.Run(() => { students = JsonConvert.DeserializeObject<List<Student>>(responseString, jsonSettings); });
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("Error getting years " + ex.Message);
            }
            return students;
        }

        public async Task<List<DateTime>> GetSchoolDaysBetweenDates(int siteYearId, DateTime startDate, DateTime endDate)
        {
            string responseString = "";
            List<DateTime> dates = new List<DateTime>();
            try
            {
                // Dates are written in the invariant culture as two-digit month, two-digit day and
                // four-digit year with slashes, whatever the phone's culture. The slashes are not
                // escaped. The student id is read from Globals.SelectedStudent at call time.
                var url = SERVICEURI + ADMIN + string.Format("/GetSchoolDaysBetweenDates?siteYearId={0}", siteYearId) +
                                        string.Format(CultureInfo.InvariantCulture, "&startDate={0:MM/dd/yyyy}", startDate) +
                                        string.Format(CultureInfo.InvariantCulture, "&endDate={0:MM/dd/yyyy}", endDate) +
                                        string.Format("&studentId={0}", Globals.SelectedStudent.Id);
                responseString = await ServiceCall(url);
                if (!string.IsNullOrEmpty(responseString))
                    await Task.Run(() => { dates = JsonConvert.DeserializeObject<List<DateTime>>(responseString, jsonSettings); });
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("Error getting years " + ex.Message);
            }
            return dates;
        }

        // Last good reply of each call made with useCache, answered again while the phone is offline.
        static readonly Dictionary<string, string> responseCache = new Dictionary<string, string>();

        /// <summary>
        /// Returns the reply body of one request as text. The method sends a GET when postData is
        /// null, and otherwise POSTs postData as UTF-8 JSON. When useAuth is set, it adds a Bearer
        /// header from Token.Login. An empty string means one of these: offline, 401, a failed
        /// POST, a failed login call, or a GET that failed on every attempt. Any status other than
        /// 401 and 404 returns its body as read.
        /// </summary>
        async Task<string> ServiceCall(string url, string postData = null, bool useAuth = true, bool isLogin = false, int retries = 0, bool useCache = false)
        {
            if (useCache)
            {
                // The newline separates the URL from the body so that different pairs give
                // different keys. For a GET the body is null, which adds nothing after the
                // newline.
                var cacheKey = url + "\n" + postData;
                lock (responseCache)
                {
                    // Cached text is served only when there is no internet access. Online, the
                    // request always goes to the server. The lock guards the shared dictionary
                    // against concurrent calls.
                    if (Connectivity.NetworkAccess != NetworkAccess.Internet && responseCache.TryGetValue(cacheKey, out var cached))
                        return cached;
                }
                // The inner call leaves useCache at false, so it takes the normal path below. Only
                // non-empty replies are stored, so an offline or failed call never overwrites a
                // good entry.
                var body = await ServiceCall(url, postData, useAuth, isLogin, retries);
                if (!string.IsNullOrEmpty(body))
                    lock (responseCache) responseCache[cacheKey] = body;
                return body;
            }
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    // A new client is made for each call, with a 99-second timeout. A timeout
                    // surfaces as an exception and is handled by the catch below.
                    using (var httpClient = new HttpClient { Timeout = TimeSpan.FromSeconds(99) })
                    {
                        if (useAuth)
                        {
                            // With no login token the header carries the Bearer scheme with no
                            // token value.
                            httpClient.DefaultRequestHeaders.Authorization =
                                new AuthenticationHeaderValue("Bearer", Token.Login?.access_token);
                        }

                        HttpResponseMessage response;
                        if (postData == null)
                        {
                            response = await httpClient.GetAsync(url);
                        }
                        else
                        {
                            using (var stringContent = new StringContent(postData, Encoding.UTF8, "application/json"))
                            {
                                response = await httpClient.PostAsync(url, stringContent);
                            }
                        }
                        // A 401 clears global state through Globals.Clear and returns empty
                        // without a retry. Callers then fall back to their defaults.
                        if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                        {
                            Utilities.DebugTrace("Unauthorize Call... Clearing Global ..-" + url);
                            Globals.Clear();
                            return "";
                        }

                        var responseBody = await response.Content.ReadAsStringAsync();

                        // A 404 becomes an exception carrying the reply body. The catch logs it
                        // and, for a GET, retries it like any other failure.
                        if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                        {
                            throw new Exception(responseBody);
                        }

                        return responseBody;
                    }
                }
                catch (Exception ex)
                {


                    Utilities.DebugTrace(ex.Message);
                    Utilities.TrackEvent(ex.Message, "Ixrolia SISService", url.Replace(SERVICEURI, ""), 0);
                    // Only GETs are retried, so a POST is never sent twice. A GET that keeps
                    // failing is tried at retries 0, 1, 2 and 3, with a 5-second wait before each
                    // of the last three. That makes four attempts and 15 seconds of waiting before
                    // it returns empty. isLogin stops after the first failure.
                    if (postData == null)
                    {
                        if (retries >= 3 || isLogin)
                        {
                            return "";
                        }
                        else
                        {
                            await Task.Delay(5000);
                            retries++;

                            return await ServiceCall(url, postData, useAuth, false, retries);
                        }
                    }
                    else
                    {
                        return "";
                    }
                }
            }
            else
            {
                // Offline: the method sends the "NOTC" message with this service as sender and
                // returns empty at once. This path neither retries nor reads the cache.
                MessagingCenter.Send(this, "NOTC");
                return "";
            }


        }
    }
}
