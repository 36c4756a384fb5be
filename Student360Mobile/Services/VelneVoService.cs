/*
 * Wraps the mobile app's HTTP calls to the VelneVo web API: it builds request URLs from the
 * address passed to the constructor, hands them to ServiceCall, and turns the JSON replies into
 * model objects. Most getters follow one pattern: start from a default object, fetch, deserialize
 * on a worker thread through Task.Run with jsonSettings, and on any exception log through
 * Utilities.DebugTrace and return the default or a marker object whose name or term is "Error".
 * Many methods read session state from Globals (user, selected year, selected student, district
 * login flags), so that state must be loaded first. Login produces the token, then GetUser, years
 * and enrollments fill the state that later calls read.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Student360Mobile.Models;
using static System.Math;

namespace Student360Mobile.Services
{
    public partial class VelneVoService
    {
        /// <summary>
        /// Route segments placed right after SERVICEURI to pick a controller, for example
        /// SERVICEURI + STUDENT + "/GetUser".
        /// </summary>
        private const string STUDENT = "Student";
        private const string CLASSROOM = "Classroom";
        private const string COUNSELOR = "Counselor";
        private const string ADMIN = "Admin";
        private const string MANAGEMENT = "Management";

        /// <summary>
        /// Root address exactly as given to the constructor; token requests go to BASEURI +
        /// "/token", while every other call goes under SERVICEURI.
        /// </summary>
        public readonly string BASEURI;
        public string SERVICEURI { get; private set; }

        /// <summary>
        /// Percent-encodes only the characters listed in reservedCharacters, so that user names and
        /// passwords can go into a form body without breaking it; every other character, including
        /// letters and non-ASCII text, is copied unchanged.
        /// </summary>
        public string DoUrlEncoding(string value)
        {
            // Null and empty input both return an empty string, so callers never get null back.
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            StringBuilder encoded = new StringBuilder();
            foreach (var symbol in value)
            {
                // A character found in the reserved set becomes "%" plus its code as two uppercase
                // hex digits: a space becomes "%20", "@" becomes "%40" and "&" becomes "%26".
                if (reservedCharacters.IndexOf(symbol) == -1)
                    encoded.Append(symbol);
                else
                    encoded.AppendFormat("%{0:X2}", (int)symbol);
            }
            return encoded.ToString();
        }

        /// <summary>
        /// The characters that DoUrlEncoding escapes. The list includes "%" itself, so an existing
        /// "%" in the input is encoded again and not passed through as an escape.
        /// </summary>
        readonly string reservedCharacters = "!*'();:@&=+$,/?%#[] -";

        public VelneVoService(string uri)
        {
            // The uri must end with a separator, because the API prefix is appended directly: "X/"
            // gives SERVICEURI "X/AppApi/VelneVo/".
            SERVICEURI = uri + "AppApi/VelneVo/";
            BASEURI = uri;
        }

        /// <summary>
        /// Returns the year text from the server, or the device's current year if the call throws,
        /// so the caller always has something to display.
        /// </summary>
        public async Task<string> GetCopyrightYear()
        {
            var uri = SERVICEURI + "Student/GetCopyrightYear";

            try
            {
                return await ServiceCall(uri);
            }
            catch 
            {
                return DateTime.Now.Year.ToString();
            }

        }
        /// <summary>
        /// The retries argument counts attempts already made. Callers pass nothing and start at 0.
        /// </summary>
        public async Task<LoginDistrictSettings> GetLoginDistrictSettings(int retries = 0)
        {
            LoginDistrictSettings settings = new LoginDistrictSettings();

            var uri = SERVICEURI + "Student/GetLoginDistrictSettings";

            try
            {
                var responseString = await ServiceCall(uri);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        // Parsing runs inside the try, so malformed JSON also triggers the retry
                        // path, not only network errors.
                        settings = JsonConvert.DeserializeObject<LoginDistrictSettings>(responseString, jsonSettings);
                    });
                }
            }
            catch (Exception e)
            {
                Utilities.DebugTrace("Error getting and deserializing Login District Settings " + e.Message);
                // With a start of 0, attempts run at retries 0 through 6, which is seven calls in
                // all, with a five-second wait before each of the six retries (about 30 seconds).
                // After the seventh failure, the default settings object is returned.
                if (retries >= 6)
                {
                    return settings;
                }
                await Task.Delay(5000); // wait five seconds then retry
                retries++;
                // The retry is a recursive await. Its result replaces settings, and the outer call
                // returns it.
                settings = await GetLoginDistrictSettings(retries);
            }

            return settings;
        }

        /// <summary>
        /// Posts an OAuth-style password grant and returns the deserialized token. On any failure
        /// it returns an empty AppToken, so callers must check access_token instead of null.
        /// </summary>
        public async Task<AppToken> LogOn(string user, string pass, int scope)
        {
            // Without internet access, a "NOTC" message is sent through MessagingCenter with this
            // service as sender, so subscribers can react, and an empty token is returned without
            // a request.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                MessagingCenter.Send(this, "NOTC");
                return new AppToken();
            }

            AppToken token = new AppToken();

            try
            {
                string uri = BASEURI + "/token";

                // Credentials are encoded before being placed into the form body; otherwise a
                // password containing "&" or "=" would split into extra form fields.
                user = DoUrlEncoding(user);
                pass = DoUrlEncoding(pass);

                // The body is form-encoded: for example user "a b", pass "x&y", scope 2 gives
                // "grant_type=password&username=a%20b&password=x%26y&scope=2".
                string postData = string.Format("grant_type=password&username={0}&password={1}&scope={2}", user, pass, scope);

                var responseString = await ServiceCall(uri, postData, false, true);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        token = JsonConvert.DeserializeObject<AppToken>(responseString, jsonSettings);
                    });
                }

                // Logs only whether an access token came back, never the token itself.
                Utilities.DebugTrace("Token received: " + !string.IsNullOrEmpty(token.access_token));
            }
            catch (Exception e)
            {
                Utilities.DebugTrace("Login error " + e.Message);
            }

            return token;
        }

        /// <summary>
        /// Same token endpoint as LogOn, but with a google_oAuth grant carrying the Google ID token
        /// and user type. It has no connectivity check, and the token is inserted into the body as
        /// given.
        /// </summary>
        public async Task<AppToken> GoogleLogOn(string googleAuthToken, int userType)
        {
            AppToken token = new AppToken();

            try
            {
                string uri = BASEURI + "/token";

                string postData = string.Format("grant_type=google_oAuth&idToken={0}&userType={1}", googleAuthToken, userType);

                var responseString = await ServiceCall(uri, postData, false, true);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        token = JsonConvert.DeserializeObject<AppToken>(responseString, jsonSettings);
                    });
                }

                Utilities.DebugTrace("GoogleLogOn Token received: " + !string.IsNullOrEmpty(token.access_token));
            }
            catch (Exception e)
            {
                Utilities.DebugTrace("GoogleLogOn Login error " + e.Message);
            }

            return token;
        }

        /// <summary>
        /// Loads the signed-in user. For UserType 1, a second request fetches the staff ID into
        /// FacultyStaffId.
        /// </summary>
        public async Task<UserInfo> GetUser()
        {
            UserInfo user = new UserInfo();

            try
            {
                var uri = SERVICEURI + STUDENT + "/GetUser";
                var responseString = await ServiceCall(uri, useCache: true);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        user = JsonConvert.DeserializeObject<UserInfo>(responseString, jsonSettings);
                    });
                }

                // If the first reply deserializes to null, reading UserType throws, and the catch
                // returns the "Error" user.
                if (user.UserType == 1)
                {
                    uri = SERVICEURI + "Student/GetStaffIdByUserId";
                    responseString = await ServiceCall(uri, useCache: true);
                    if (!string.IsNullOrEmpty(responseString))
                    {
                        await Task.Run(() =>
                        {
                            user.FacultyStaffId = JsonConvert.DeserializeObject<int>(responseString, jsonSettings);
                        });
                    }

                }
            }
            catch (Exception e)
            {
                Utilities.DebugTrace(e.Message);
                // Marker user with Id 0 and UserName "Error", so callers can tell a failure from
                // an empty reply.
                user = new UserInfo() { Id = 0, UserName = "Error" };
                return user;
            }

            return user;
        }

        /// <summary>
        /// Sends Globals.CurrentHost.HostId to the server, which stores it in the user's session.
        /// The reply is ignored and failures are only logged.
        /// </summary>
        public async Task SaveHostID()
        {
            try
            {
                //Save hostID of the user to backend session
                var uri = SERVICEURI + "Admin/SaveHostID?hostId=" + Globals.CurrentHost.HostId.ToString();
                await ServiceCall(uri, useCache: true);
            }
            catch (Exception e)
            {
                Utilities.DebugTrace("Couldn't save host ID: " + e.Message);
            }
        }

        /// <summary>
        /// Needs Globals.SelectedYear and the selected student's CurrentEnrollment. If either is
        /// missing, the exception is caught and an empty policies object is returned.
        /// </summary>
        public async Task<SchoolYearPolicies> GetUserSchoolYearPolicies()
        {
            SchoolYearPolicies policies = new SchoolYearPolicies();

            try
            {
                var uri = SERVICEURI + "Student/GetUserSchoolYearPolicies" + string.Format("?yearId={0}", Globals.SelectedYear.Id) + string.Format("&schoolId={0}", Globals.SelectedStudent.CurrentEnrollment.SchoolId);
                var responseString = await ServiceCall(uri, useCache: true);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        policies = JsonConvert.DeserializeObject<SchoolYearPolicies>(responseString, jsonSettings);
                    });
                }
            }
            catch (Exception e)
            {
                Utilities.DebugTrace(e.Message);
            }

            return policies;
        }

        /// <summary>
        /// Reads the general preferences page (studentId 0) for the current user. The "undefined"
        /// query values are sent literally.
        /// </summary>
        public async Task<GeneralPreferences> GetStaffGeneralUserPreferences()
        {
            GeneralPreferences prefs = new GeneralPreferences();

            try
            {
                var uri = SERVICEURI + STUDENT + "/GetUserPreferences?studentId=0&pageURL=/OneSISGeneralPreferences&subjectListId=undefined&subjectSection=undefined";
                var responseString = await ServiceCall(uri, useCache: true);
                if (!string.IsNullOrEmpty(responseString))
                {
                    // The reply is a JSON array. The text of its first element is parsed as a JSON
                    // object and then mapped to GeneralPreferences. An empty array throws on index
                    // 0 and falls back to default preferences.
                    JToken jToken = JToken.Parse(responseString);
                    var jObject = JObject.Parse(jToken[0].ToString());
                    await Task.Run(() =>
                    {
                        prefs = JsonConvert.DeserializeObject<GeneralPreferences>(jObject.ToString(), jsonSettings);
                    });
                }
            }
            catch (Exception e)
            {
                Utilities.DebugTrace("Couldn't parse preferences json: " + e.Message);
            }

            return prefs;
        }

        /// <summary>
        /// Same preferences endpoint as the general preferences, for the attendance page. The reply
        /// is read as a list of strings whose first entry holds the preferences JSON.
        /// </summary>
        public async Task<Student360Mobile.Models.UserPreferences.OneSISAttendance> GetOneSISAttendancePreferences()
        {
            Student360Mobile.Models.UserPreferences.OneSISAttendance prefs = new Student360Mobile.Models.UserPreferences.OneSISAttendance();

            try
            {
                var uri = SERVICEURI + STUDENT + "/GetUserPreferences?studentId=0&pageURL=/OneSISAttendance&subjectListId=undefined&subjectSection=undefined";
                var responseString = await ServiceCall(uri, useCache: true);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        // Get response as list
                        var responseStringList = JsonConvert.DeserializeObject<List<string>>(responseString, jsonSettings);
                        // First json item is the content we want here
                        prefs = JsonConvert.DeserializeObject<Student360Mobile.Models.UserPreferences.OneSISAttendance>(responseStringList[0], jsonSettings);
                    });
                }
            }
            catch (Exception e)
            {
                Utilities.DebugTrace(e.Message);
            }

            return prefs;
        }

        /// <summary>
        /// Same shape as the attendance preferences, but both deserializations skip jsonSettings,
        /// so the library defaults apply to this page.
        /// </summary>
        public async Task<Student360Mobile.Models.UserPreferences.CommunicationLogPreferences> GetCommunicationLogPreferences()
        {
            Student360Mobile.Models.UserPreferences.CommunicationLogPreferences prefs = new Student360Mobile.Models.UserPreferences.CommunicationLogPreferences();

            try
            {
                var uri = SERVICEURI + STUDENT + "/GetUserPreferences?studentId=0&pageURL=/OneSISCommunicationLog&subjectListId=undefined&subjectSection=undefined&isDefaultPreferences=undefined";
                var responseString = await ServiceCall(uri, useCache: true);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        // Get response as list
                        var responseStringList = JsonConvert.DeserializeObject<List<string>>(responseString);
                        // First json item is the content we want here
                        prefs = JsonConvert.DeserializeObject<Student360Mobile.Models.UserPreferences.CommunicationLogPreferences>(responseStringList[0]);
                    });
                }
            }
            catch (Exception e)
            {
                Utilities.DebugTrace(e.Message);
            }

            return prefs;
        }

        /// <summary>
        /// The body mirrors the shape the getters read: the preferences are serialized to a JSON
        /// string, wrapped in a one-item list, and serialized again into an array holding that
        /// string. Being async void, the call cannot be awaited by callers, so every exception is
        /// caught inside.
        /// </summary>
        public async void SaveOneSISAttendancePreferences(Student360Mobile.Models.UserPreferences.OneSISAttendance pref)
        {
            try
            {
                var postData = JsonConvert.SerializeObject(new List<string>{ JsonConvert.SerializeObject(pref) });
                var uri = SERVICEURI + STUDENT + "/SaveUserPreferences?studentId=0&pageURL=/OneSISAttendance&subjectListId=undefined&subjectSection=undefined";
                await ServiceCall(uri, postData, true);
            }
            catch (Exception e)
            {
                Utilities.DebugTrace(e.Message);
            }

        }

        /// <summary>
        /// Same double-serialized, single-item array body as the attendance save, posted to the
        /// communication log page with the extra isDefaultPreferences value.
        /// </summary>
        public async void SaveOneSISCommunicationLogPreferences(Student360Mobile.Models.UserPreferences.CommunicationLogPreferences pref)
        {
            try
            {
                var postData = JsonConvert.SerializeObject(new List<string> { JsonConvert.SerializeObject(pref) });
                var uri = SERVICEURI + STUDENT + "/SaveUserPreferences?studentId=0&pageURL=/OneSISCommunicationLog&subjectListId=undefined&subjectSection=undefined&isDefaultPreferences=undefined";
                await ServiceCall(uri, postData, true);
            }
            catch (Exception e)
            {
                Utilities.DebugTrace(e.Message);
            }

        }

        /// <summary>
        /// Needs the selected year, the student's enrollment site, the student and the user type
        /// from Globals. Returns an empty string on failure.
        /// </summary>
        public async Task<string> GetLunchPinForStudentAndStaff()
        {
            string LunchPin = "";

            try
            {
                var uri = SERVICEURI + STUDENT + "/GetLunchPinForStudentAndStaff" + string.Format("?yearId={0}", Globals.SelectedYear.Id) + string.Format("&siteId={0}", Globals.SelectedStudent.CurrentEnrollment.SiteYearId) + string.Format("&studentId={0}", Globals.SelectedStudent.Id) + string.Format("&userType={0}", Globals.User.UserType);
                var responseString = await ServiceCall(uri, useCache: true);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        // The reply is a JSON string literal, so every double quote is stripped to
                        // get the bare value: "\"1234\"" becomes "1234".
                        LunchPin = responseString.Replace("\"", "");
                    });
                }
            }
            catch (Exception e)
            {
                Utilities.DebugTrace(e.Message);
            }

            return LunchPin;
        }

        /// <summary>
        /// Returns the server's client information array. SaveUserLoginInfo reads index 0 as client
        /// IP and index 2 as server IP.
        /// </summary>
        public async Task<string[]> GetClientInformation()
        {
            // Both the initial value and the error value hold three elements, so indexes 0 and 2
            // exist when the request fails or returns an empty reply.
            string[] clientInfo = new string[] { "new", "array", "here" };

            try
            {
                var uri = SERVICEURI + "Student/GetClientInformation";
                var responseString = await ServiceCall(uri);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        clientInfo = JsonConvert.DeserializeObject<string[]>(responseString, jsonSettings);
                    });
                }
            }
            catch (Exception e)
            {
                Utilities.DebugTrace(e.Message);
                clientInfo = new string[] { "Error", "Processing", "Request" };
            }

            return clientInfo;
        }

        /// <summary>
        /// Records a login event. clientInfo must come from GetClientInformation and have at least
        /// three entries. Globals.User and Application.Current.MainPage must be set.
        /// </summary>
        public async Task SaveUserLoginInfo(string[] clientInfo)
        {
            try
            {
                // Produces "Model,Platform,Version", which is appended after "SISMobile-" and the
                // app version to form clientMachineName.
                string deviceType = DeviceInfo.Model + "," + DeviceInfo.Platform + "," + DeviceInfo.Version;
                // Falls back to StudentId when the user record has Id 0.
                int tempUser = Globals.User.Id == 0 ? Globals.User.StudentId : Globals.User.Id;
                // Page height and width are truncated to whole numbers, and loginAction is fixed
                // at 1.
                var uri = SERVICEURI + STUDENT + string.Format("/SaveUserLoginInfo?userId={0}", tempUser)+ string.Format("&userType={0}", Globals.User.UserType) + "&clientIP=" + clientInfo[0] + "&clientMachineName=SISMobile-" + Utilities.GetVersionString() + "," + deviceType + "&serverIP=" + clientInfo[2] + string.Format("&screenHeight={0}", (int)Application.Current.MainPage.Height) + string.Format("&screenWidth={0}", (int)Application.Current.MainPage.Width) + "&loginAction=1";
                await ServiceCall(uri, useCache: true);
            }
            catch (Exception e)
            {
                Utilities.DebugTrace(e.Message);
            }

        }

        /// <summary>
        /// Fetches the default year for Globals.User.Id. On failure it returns a marker Year with
        /// Id 0 and Term "Error".
        /// </summary>
        public async Task<Year> GetDefaultYear()
        {
            Year year = new Year();

            try
            {
                var uri = SERVICEURI + STUDENT + string.Format("/GetDefaultYear?userId={0}", Globals.User.Id);
                var responseString = await ServiceCall(uri, useCache: true);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        year = JsonConvert.DeserializeObject<Year>(responseString, jsonSettings);
                    });
                }

                Utilities.DebugTrace(string.Format("Year is ID {0}", year.Id));
            }
            catch (Exception e)
            {
                Utilities.DebugTrace(e.Message);
                year = new Year() { Id = 0, Term = "Error" };
                return year;
            }

            return year;
        }

        /// <summary>
        /// Returns Globals.YearList whenever it is non-null, even if it is empty. Only a null list
        /// leads to GetUserYears.
        /// </summary>
        public async Task<List<Year>> GetYears()
        {
            if (Globals.YearList != null)
            {
                return Globals.YearList;
            }

            return await GetUserYears();
        }

        /// <summary>
        /// Fetches years only when the cached list is null or empty, and stores the result in
        /// Globals.YearList so later calls reuse it.
        /// </summary>
        public async Task<List<Year>> GetUserYears()
        {
            List<Year> years = new List<Year>();

            try
            {
                if (Globals.YearList == null || (Globals.YearList != null && !Globals.YearList.Any()))
                {
                    // With no selected student, studentId 0 is sent.
                    int studentId = 0;
                    if (Globals.SelectedStudent != null)
                        studentId = Globals.SelectedStudent.Id;

                    var uri = SERVICEURI + STUDENT + string.Format("/GetUserYears?userId={0}&usertype={1}&studentId={2}", Globals.User.Id, Globals.User.UserType, studentId);
                    var responseString = await ServiceCall(uri, useCache: true);
                    if (!string.IsNullOrEmpty(responseString))
                    {
                        await Task.Run(() =>
                        {
                            years = JsonConvert.DeserializeObject<List<Year>>(responseString, jsonSettings);
                        });
                    }

                    // The cache is written even when the reply was empty. An empty cached list
                    // makes the next GetUserYears call fetch again.
                    Globals.YearList = years;

                    return years;
                }
                else
                {
                    return Globals.YearList;
                }
            }
            catch (Exception e)
            {
                Utilities.DebugTrace("Error getting years " + e.Message);
                // On failure the cache is left as it was, and the caller gets a one-item list
                // whose only Year has Term "Error".
                years.Add(new Year() { Id = 0, Term = "Error" });
            }

            return years;
        }

        /// <summary>
        /// Posts the ids as a JSON array body. The array is read before the try block, so a null
        /// array throws to the caller.
        /// </summary>
        public async Task<List<Year>> GetYearByIds(int[] ids)
        {
            StringBuilder builder = new StringBuilder("[");

            foreach (int id in ids)
            {
                builder.Append(id.ToString() + ",");
            }
            // Drops the trailing comma: ids {3, 5} give "[3,5]". An empty array skips the removal
            // and posts "[]".
            if (ids.Length > 0)
                builder.Remove(builder.Length - 1, 1);
            builder.Append("]");
            string postData = builder.ToString();

            List<Year> years = new List<Year>();

            try
            {
                var uri = SERVICEURI + STUDENT + "/GetYearByIds?studentId=0";
                var responseString = await ServiceCall(uri, postData, useCache: true);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        years = JsonConvert.DeserializeObject<List<Year>>(responseString, jsonSettings);
                    });
                }

                Utilities.DebugTrace(string.Format("List of years has {0} items.", years.Count));
            }
            catch
            {
                Utilities.DebugTrace("Error getting years by IDs");
            }

            return years;
        }

        /// <summary>
        /// Returns the user's school-year list. On failure it returns an empty list, with no marker
        /// item.
        /// </summary>
        public async Task<List<UserSchoolYear>> GetUserSchoolYear()
        {
            List<UserSchoolYear> userSchoolYears = new List<UserSchoolYear>();

            try
            {
                var uri = SERVICEURI + STUDENT + "/GetUserSchoolYear";
                var responseString = await ServiceCall(uri, useCache: true);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        userSchoolYears = JsonConvert.DeserializeObject<List<UserSchoolYear>>(responseString, jsonSettings);
                    });
                }

                Utilities.DebugTrace(string.Format("List of User School Years has {0}", userSchoolYears.Count));
            }
            catch
            {
                Utilities.DebugTrace("Error getting user school years");
            }

            return userSchoolYears;
        }

        /// <summary>
        /// Uses the selected year and the selected student's enrollment school. A missing one
        /// throws, and default settings are returned.
        /// </summary>
        public async Task<SchoolYearSettings> GetSchoolYearSettings()
        {
            SchoolYearSettings settings = new SchoolYearSettings();

            try
            {
                int currYear = Globals.SelectedYear.Id;
                int currSchool = Globals.SelectedStudent.CurrentEnrollment.SchoolId;

                var uri = SERVICEURI + STUDENT + string.Format("/GetSchoolYearSettings?yearId={0}&schoolId={1}", currYear, currSchool);
                var responseString = await ServiceCall(uri, useCache: true);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        settings = JsonConvert.DeserializeObject<SchoolYearSettings>(responseString, jsonSettings);
                    });
                }
            }
            catch (Exception e)
            {
                Utilities.DebugTrace("GetSchoolYearSettings: " + e.Message);
            }

            return settings;
        }

        /// <summary>
        /// Lists the students linked to the login for a year. A yearId of 0 means
        /// Globals.SelectedYear.
        /// </summary>
        public async Task<List<Student>> GetParentAssignedStudents(int yearId = 0)
        {
            List<Student> students = new List<Student>();
            try
            {
                int userId = Globals.User.Id;
                // Outside the V10 login mode, a user record with Id 0 falls back to StudentId. In
                // V10 mode, 0 is sent as is.
                if (userId == 0 && !Globals.DistrictLogin.V10)
                {
                    userId = Globals.User.StudentId;
                }

                if (yearId == 0)
                {
                    yearId = Globals.SelectedYear.Id;
                }

                var uri = SERVICEURI + STUDENT + string.Format("/GetParentAssignedStudents?loginId={0}", userId) + string.Format("&yearId={0}", yearId) + string.Format("&userType={0}", Globals.User.UserType);
                var responseString = await ServiceCall(uri, useCache: true);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        students = JsonConvert.DeserializeObject<List<Student>>(responseString, jsonSettings);
                    });
                }
            }
            catch (Exception e)
            {
                Utilities.DebugTrace(e.Message);
                // On failure the list gets one marker Student with Id 0 and LastName "Error".
                Student item = new Student();
                item.Id = 0;
                item.LastName = "Error";
                students.Add(item);
            }

            return students;
        }

        /// <summary>
        /// Zero for either argument means the selected student or selected year from Globals.
        /// </summary>
        public async Task<StudentEnrollment> GetStudentEnrollment(int studentId = 0, int yearId = 0)
        {
            StudentEnrollment enrollment = new StudentEnrollment();
            try
            {
                if (yearId == 0)
                {
                    yearId = Globals.SelectedYear.Id;
                }

                if (studentId == 0)
                {
                    studentId = Globals.SelectedStudent.Id;
                }

                var uri = SERVICEURI + STUDENT + string.Format("/GetStudentEnrollment?studentId={0}&academicYearId={1}", studentId, yearId);
                var responseString = await ServiceCall(uri, useCache: true);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        enrollment = JsonConvert.DeserializeObject<StudentEnrollment>(responseString, jsonSettings);
                    });
                }
            }
            catch
            {
                Utilities.DebugTrace("Error getting current enrollment.");
                // Unlike most getters here, failure returns null instead of an empty object, so
                // callers must null-check.
                return null;
            }

            return enrollment;
        }

        /// <summary>
        /// Posts the IDs of every student in Globals.StudentList as a JSON array for the selected
        /// year.
        /// </summary>
        public async Task<List<StudentEnrollment>> GetStudentEnrollmentsByStudentIds()
        {
            List<StudentEnrollment> studentEnrollments = new List<StudentEnrollment>();
            try
            {
                var uri = SERVICEURI + STUDENT + string.Format("/GetStudentEnrollmentsByStudentIds?yearId={0}", Globals.SelectedYear.Id);

                StringBuilder builder = new StringBuilder("[");

                foreach (Student student in Globals.StudentList)
                {
                    builder.Append(student.Id.ToString() + ",");
                }

                // A length above 1 means at least one ID was added, so the trailing comma is
                // removed: students 7 and 9 give "[7,9]", and no students gives "[]".
                if (builder.Length > 1)
                    builder.Remove(builder.Length - 1, 1);
                builder.Append("]");

                string postData = builder.ToString();
                Utilities.DebugTrace("postData: " + postData);

                var responseString = await ServiceCall(uri, postData, useCache: true);

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        studentEnrollments = JsonConvert.DeserializeObject<List<StudentEnrollment>>(responseString, jsonSettings);
                    });
                }
            }
            catch (Exception e)
            {
                Utilities.DebugTrace(e.Message);
                // Marker enrollment with Id 0 and GradeLevel "Error" on failure.
                studentEnrollments.Add(new StudentEnrollment() { Id = 0, GradeLevel = "Error" });
            }

            return studentEnrollments;
        }

        /// <summary>
        /// Builds the list of portal tiles for the home screen. The server list comes first, and
        /// then fixed tiles are appended based on login mode and user type. An id of 0 means the
        /// selected student, and a missing user or year sends 0.
        /// </summary>
        public async Task<List<AssignedPortal>> GetParentAssignedPortals(int id = 0)
        {
            List<AssignedPortal> portals = new List<AssignedPortal>();

            try
            {
                if (id == 0 && Globals.SelectedStudent != null)
                {
                    id = Globals.SelectedStudent.Id;
                }

                int userId = 0;
                if (Globals.User != null)
                {
                    userId = Globals.User.Id;
                }

                int yearId = 0;
                if (Globals.SelectedYear != null)
                {
                    yearId = Globals.SelectedYear.Id;
                }

                string uri = "";
                // In V10 mode a different endpoint is used, which takes no student id; its reply
                // is narrowed by student further down.
                if (!Globals.DistrictLogin.V10)
                {
                    uri = SERVICEURI + STUDENT +string.Format("/GetParentAssignedPortals?parentId={0}", userId) + string.Format("&studentId={0}", id) + string.Format("&yearId={0}", yearId);
                }
                else
                {
                    uri = SERVICEURI + STUDENT +string.Format("/GetParentStudentPortals?parentId={0}", userId) + string.Format("&yearId={0}", yearId);
                }

                var responseString = await ServiceCall(uri, useCache: true);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                    {
                        // A null deserialization result is replaced by an empty list, so the Any
                        // and Count checks below do not throw.
                        portals = JsonConvert.DeserializeObject<List<AssignedPortal>>(responseString, jsonSettings) ?? new List<AssignedPortal>();
                    });
                }

                // Is this a user with no school policy / w000 page assigned to any school year (only has the available years, not any students)
                bool isWithNoSchoolPolicies = false;
                // In V10 mode, a reply of exactly one portal flagged NoSchoolPolicy means the user
                // has no school policy, and no extra tiles are appended.
                if (Globals.DistrictLogin.V10 && portals != null && portals.Count() == 1 && portals.FirstOrDefault().NoSchoolPolicy)
                {
                    isWithNoSchoolPolicies = true;
                }

                // Extra tiles are added only when the server returned at least one portal, so an
                // empty reply stays empty.
                if (!isWithNoSchoolPolicies && portals.Any() && Globals.User != null)
                {
                    // Keeps shared portals (Student_ID 0) and those of the chosen student: for id
                    // 12, portals for students 0 and 12 stay and those for student 15 are dropped.
                    if (portals != null && portals.Count() > 1 && Globals.DistrictLogin.V10 && id > 0)
                    {
                        portals = portals.Where(o => o.Student_ID == 0 || o.Student_ID == id).ToList();
                    }

                    //Add ID card
                    if (Globals.User != null && Globals.User.UserType == 3)
                    {
                        // UserType 3 gets an ID card tile.
                        AssignedPortal idCardPortal = new AssignedPortal() { PortalDescription = "/idcard", TileIcon = "idcard.png", TileColor = Color.Transparent.ToHex().ToString() };
                        portals.Add(idCardPortal);
                    }

                    // Staff in non-V10 mode (UserType 1) and teachers in V10 mode may get a
                    // Referrals tile.
                    if ((!Globals.DistrictLogin.V10 && Globals.User.UserType == 1) || (Globals.DistrictLogin.V10 && Globals.User.UserIsTeacher))
                    {
                        //Add Referral module
                        await GetStaffAssignedPortals();
                        // Globals.StaffAssignedPortal is read after GetStaffAssignedPortals has
                        // been awaited. The tile is added if a staff portal is named "Referrals"
                        // or "Behavior Referral".
                        if (Globals.StaffAssignedPortal.Where(o => o.PortalName == "Referrals" || o.PortalName == "Behavior Referral").Any())
                        {
                            portals.Add(new AssignedPortal() { BackgroundColor = Color.Transparent, LabelColor = IxroliaColors.FontColor, PortalName = "Referrals", PortalDescription = "/behaviorreferrallist", IconColor = IxroliaColors.IconColor, MaterialIconName = "\uE90E", Implemented = true });
                        }
                    }

                    //Add External links
                    AssignedPortal externalLinkPortal = new AssignedPortal() { PortalDescription = "/externallinks", TileIcon = "links.png", TileColor = Color.Transparent.ToHex().ToString() };
                    // The external links tile is added last, whenever the block runs.
                    portals.Add(externalLinkPortal);
                }
            }
            catch (Exception e)
            {
                Utilities.DebugTrace("GetParentAssignedPortals-" + e.Message);
                // On failure a marker portal named "Error" is appended to whatever list exists at
                // that point, which may already hold server or added tiles.
                AssignedPortal item = new AssignedPortal();
                item.Id = 0;
                item.PortalName = "Error";
                portals.Add(item);
            }

            return portals;
        }
    }
}
