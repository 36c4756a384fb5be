/*
 * Wraps backend endpoints for family self-registration, classroom discipline referrals,
 * check-in/out requests, absent notices, behavior-referral preferences, client error logging and
 * free/reduced meal applications. Each method builds a URL from SERVICEURI plus a route segment
 * and query values, taken either from its arguments or from the Globals selections (year, school,
 * student, family registration). It then sends the URL through ServiceCall, with a JSON body where
 * one is needed, and turns the reply string into a model with Newtonsoft.Json inside an awaited
 * Task.Run. Most methods create a default result first, replace it only when the reply is
 * non-empty, and catch every exception, log it with Utilities.DebugTrace and return that default.
 * As a result, callers see an empty object, empty list, empty string or false instead of an
 * exception. A few methods also reshape the data after parsing: they fill in empty lists, set
 * check-in/out flags, normalize status text or build display names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Plugin.Media;
using Student360Mobile.Models;
using static Student360Mobile.Models.UserPreferences;
using Student360Mobile.Resx;
using Xamarin.Auth;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Student360Mobile.Services
{
    public partial class VelneVoService
    {
        /// <summary>
        /// Fetches the student data for family self-registration. Returns a new, empty
        /// FamilyRegistrationStudentDTO when the reply is empty or the call fails, so callers never
        /// get an exception from this method.
        /// </summary>
        public async System.Threading.Tasks.Task<Models.FamilyRegistrationStudentDTO> GetFamilyRegistrationStudent()
        {
            var returnData = new Models.FamilyRegistrationStudentDTO();

            try
            {
                var uri = SERVICEURI + STUDENT + "/GetFamilyRegistrationStudent";
                // Only the URI is passed here. Most other calls in this class pass a null body and
                // true as well, so this call relies on whatever defaults ServiceCall has for those
                // arguments.
                string responseString = await this.ServiceCall(uri);
                if (!string.IsNullOrEmpty(responseString))
                {
                    // The JSON parsing runs on a thread-pool task, and the lambda writes into the
                    // captured returnData. The await makes sure that write has finished before the
                    // return below. A reply holding the JSON literal null would leave returnData
                    // as null.
                    await System.Threading.Tasks.Task.Run(() => returnData = JsonConvert.DeserializeObject<Models.FamilyRegistrationStudentDTO>(responseString));
                }
                return returnData;
            }
            catch (Exception exc)
            {
                Utilities.DebugTrace("GetFamilyRegistrationStudent-" + exc.Message);
                return returnData;
            }
        }

        /// <summary>
        /// Posts the parent address part of a family registration. Returns the server's raw reply
        /// text without parsing it, or an empty string when the reply is empty or the call throws.
        /// </summary>
        public async System.Threading.Tasks.Task<string> SaveRegisterParentAddress(FamilyRegistrationDTO data)
        {
            var returnData = string.Empty;

            try
            {
                // The whole FamilyRegistrationDTO is serialized as the request body. Every public
                // property goes out under its default Json.NET name.
                var json = JsonConvert.SerializeObject(data);
                string uri = SERVICEURI + "Student/SaveRegisterParentAddress";
                string responseString = await this.ServiceCall(uri, json);
                if (!string.IsNullOrEmpty(responseString))
                {
                    // The task only copies the string, so the reply reaches the caller exactly as
                    // the server sent it.
                    await System.Threading.Tasks.Task.Run(() => returnData = responseString);
                }
                return returnData;
            }
            catch (Exception exc)
            {
                Utilities.DebugTrace("SaveRegisterParentAddress-" + exc.Message);
                return returnData;
            }

        }

        /// <summary>
        /// Saves a new password during parent self-registration. The password goes in the query
        /// string, and the body carries the registration Id and the user name.
        /// </summary>
        public async System.Threading.Tasks.Task<string> SaveForgetPassword(string password, string UserName)
        {
            try
            {
                // The body is a two-element JSON array of strings, in this order: the current
                // Globals.FamilyRegistration Id as text, then the user name. For example, Id 42
                // and user "u1" give ["42","u1"]. The server reads the values by position, so the
                // order must be kept.
                var data = new List<string> { Globals.FamilyRegistration.Id.ToString(), UserName };
                var json = JsonConvert.SerializeObject(data);
                // The password is passed through DoUrlEncoding because it may contain characters
                // that have special meaning in a query string. The area value is already
                // percent-encoded (%20 for the space), so it is appended as it is.
                var uri = SERVICEURI + STUDENT + "/SaveForgetPassword?password=" + DoUrlEncoding(password) + "&area=Parent%20Self-Registration";
                // Whatever ServiceCall returns is handed back unchanged, including an empty
                // string. No default value is substituted on this path.
                return await ServiceCall(uri, json);
            }
            catch (Exception exc)
            {
                Utilities.DebugTrace(exc.Message);
                // On any exception the caller gets the localized AppResources.ErrorSavingPassword
                // text instead of an empty string. Callers therefore have to compare against that
                // resource to detect a failure.
                return AppResources.ErrorSavingPassword;
            }
        }

        /// <summary>
        /// Lists the courses a discipline referral can be filed against, for the student, year and
        /// school currently selected in Globals. All three selections must be set before the call.
        /// </summary>
        public async System.Threading.Tasks.Task<List<LookUpData>> GetClsssroomDisciplineReferralCourses()
        {
            var returnData = new List<LookUpData>();
            try
            {
                // The route segment keeps the "Clsssroom" spelling. It must match the server
                // endpoint as written, so it cannot be corrected on this side alone.
                var uri = SERVICEURI + CLASSROOM + "/GetClsssroomDisciplineReferralCourses?studentId=" + Globals.SelectedStudent.Id.ToString() + "&yearId=" + Globals.SelectedYear.Id.ToString() + "&schoolId=" + Globals.SelectedSchool.Id.ToString();
                string responseString = await this.ServiceCall(uri, null, true);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await System.Threading.Tasks.Task.Run(() => returnData = JsonConvert.DeserializeObject<List<LookUpData>>(responseString));
                }
                return returnData;
            }
            catch (Exception exc)
            {
                Utilities.DebugTrace("GetClsssroomDisciplineReferralCourses-" + exc.Message);
                return returnData;
            }
        }

        /// <summary>
        /// Loads the notes attached to one discipline referral. Returns an empty list when there
        /// are no notes, the reply is empty or the call fails.
        /// </summary>
        public async System.Threading.Tasks.Task<List<ClassroomDisciplineReferralNoteDTO>> GetClsssroomDisciplineReferralNotes(int disciplineReferralId)
        {
            var returnData = new List<ClassroomDisciplineReferralNoteDTO>();
            try
            {
                var uri = SERVICEURI + CLASSROOM + "/GetClsssroomDisciplineReferralNotes?disciplineReferralId=" + disciplineReferralId.ToString();
                string responseString = await this.ServiceCall(uri, null, true);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await System.Threading.Tasks.Task.Run(() => returnData = JsonConvert.DeserializeObject<List<ClassroomDisciplineReferralNoteDTO>>(responseString));
                }
                return returnData;
            }
            catch (Exception exc)
            {
                Utilities.DebugTrace("GetClsssroomDisciplineReferralNotes-" + exc.Message);
                return returnData;
            }
        }

        /// <summary>
        /// Asks the server whether the given student may be used for the selected year and school.
        /// The answer is false by default, so an empty reply or a failed call counts as not valid.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> GetStudentIsValidForUse(int studentId)
        {
            var returnData = false;
            try
            {
                var uri = SERVICEURI + CLASSROOM + "/GetStudentIsValidForUse?yearId=" + Globals.SelectedYear.Id.ToString() + "&schoolId=" + Globals.SelectedSchool.Id.ToString() + "&studentId=" + studentId.ToString();
                string responseString = await this.ServiceCall(uri, null, true);
                if (!string.IsNullOrEmpty(responseString))
                {
                    // The reply is expected to be a bare JSON boolean such as true or false. Any
                    // other text throws here, and the catch then returns false.
                    await System.Threading.Tasks.Task.Run(() => returnData = JsonConvert.DeserializeObject<bool>(responseString));
                }
                return returnData;
            }
            catch (Exception exc)
            {
                Utilities.DebugTrace("GetStudentIsValidForUse-" + exc.Message);
                return returnData;
            }
        }

        /// <summary>
        /// Sends a batch of classroom discipline referrals in one call. Returns the server's raw
        /// reply string, or an empty string on an empty reply or an exception.
        /// </summary>
        public async System.Threading.Tasks.Task<String> SaveClassroomDisciplineReferral(List<ClassroomDisciplineReferralDTO> data)
        {
            var returnData = "";
            try
            {
                var json = JsonConvert.SerializeObject(data);
                // This route is built on the Counselor controller rather than CLASSROOM. It also
                // takes the school from Globals.SelectedSchool.SchoolID, not from the Id property
                // the other calls in this file use.
                var uri = SERVICEURI + "Counselor/SaveClassroomDisciplineReferral?yearId=" + Globals.SelectedYear.Id.ToString() + "&schoolId=" + Globals.SelectedSchool.SchoolID.ToString() + "";
                string responseString = await this.ServiceCall(uri, json, true);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await System.Threading.Tasks.Task.Run(() => returnData = (string)responseString);
                }
                return returnData;
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("SaveClassroomDisciplineReferral-" + ex.Message);
                return returnData;
            }
        }

        /// <summary>
        /// Saves a list of notes for one referral. The referral id goes in the query string and the
        /// notes go in the body.
        /// </summary>
        public async System.Threading.Tasks.Task<String> SaveClsssroomDisciplineReferralNotes(List<ClassroomDisciplineReferralNoteDTO> data, int disciplineReferralId)
        {
            var returnData = "";
            try
            {
                var json = JsonConvert.SerializeObject(data);
                var uri = SERVICEURI + CLASSROOM + "/SaveClsssroomDisciplineReferralNotes?disciplineReferralId=" + disciplineReferralId.ToString();
                string responseString = await this.ServiceCall(uri, json, true);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await System.Threading.Tasks.Task.Run(() => returnData = (string)responseString);
                }
                return returnData;
            }
            catch (Exception exc)
            {
                // The log prefix matches the one in SaveClassroomDisciplineReferral. Searching the
                // trace for that prefix therefore turns up failures from both methods.
                Utilities.DebugTrace("SaveClassroomDisciplineReferral-" + exc.Message);
                return returnData;
            }
        }

        /// <summary>
        /// Reads which check-in/out buttons apply to a student in the selected year. Returns a
        /// default settings object when nothing comes back.
        /// </summary>
        public async System.Threading.Tasks.Task<CheckInOutButtonSettingsDTO> GetCheckInOutButtonSettings(int studentId)
        {
            var returnData = new Models.CheckInOutButtonSettingsDTO();
            try
            {
                string uri = SERVICEURI + STUDENT + "/GetCheckInOutButtonSettings?studentId=" + studentId.ToString() + "&yearId=" + Globals.SelectedYear.Id.ToString();
                string responseString = await this.ServiceCall(uri, null, true);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await System.Threading.Tasks.Task.Run(() => returnData = JsonConvert.DeserializeObject<Models.CheckInOutButtonSettingsDTO>(responseString));
                }
                return returnData;
            }
            catch (Exception exc)
            {
                Utilities.DebugTrace("GetCheckInOutButtonSettings -" + exc.Message);
                return returnData;
            }

        }

        /// <summary>
        /// Loads the student's pending check-in/out request and normalizes it before handing it
        /// back. After this method, the attachment list is never null and exactly one of CheckIn
        /// and CheckOut is set.
        /// </summary>
        public async System.Threading.Tasks.Task<CheckInOutSubmissionRequestDTO> GetCheckInOutSubmissionRequest(int studentId)
        {
            var returnData = new Models.CheckInOutSubmissionRequestDTO();
            try
            {
                string uri = SERVICEURI + STUDENT + "/GetCheckInOutSubmissionRequest?studentId=" + studentId.ToString();
                string responseString = await this.ServiceCall(uri, null, true);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await System.Threading.Tasks.Task.Run(() => returnData = JsonConvert.DeserializeObject<Models.CheckInOutSubmissionRequestDTO>(responseString));
                }
                // An empty list is filled in here so that UI code can bind to the attachments or
                // add to them without a null check.
                if (returnData.SubmissionAttachment == null)
                {
                    returnData.SubmissionAttachment = new List<Attachment>();
                }
                // A missing Type is treated as a check-in and written back as "I". For example,
                // Type null gives CheckIn true, CheckOut false and Type "I". Any other value, such
                // as "O", gives CheckOut true and leaves Type as it is.
                if (string.IsNullOrEmpty(returnData.Type) || returnData.Type == "I")
                {
                    returnData.CheckIn = true;
                    returnData.Type = "I";
                    returnData.CheckOut = false;
                }
                else
                {
                    returnData.CheckIn = false;
                    returnData.CheckOut = true;
                }
                return returnData;
            }
            catch (Exception exc)
            {
                Utilities.DebugTrace("GetCheckInOutSubmissionRequest -" + exc.Message);
                return returnData;
            }

        }

        /// <summary>
        /// Fetches the absent notice for a student. Like the check-in request above, it guarantees
        /// a non-null Attachments list on the way out.
        /// </summary>
        public async System.Threading.Tasks.Task<ReviewAbsentNoticesDTO> GetAbsentNoticeByStudentId(int studentId)
        {
            var returnData = new ReviewAbsentNoticesDTO();
            try
            {
                string uri = SERVICEURI + ADMIN + "/GetAbsentNoticeByStudentId?studentId=" + studentId.ToString();
                string responseString = await this.ServiceCall(uri, null, true);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await System.Threading.Tasks.Task.Run(() => returnData = JsonConvert.DeserializeObject<Models.ReviewAbsentNoticesDTO>(responseString));
                }
                if (returnData.Attachments == null)
                {
                    returnData.Attachments = new List<Attachment>();
                }

                return returnData;
            }
            catch (Exception exc)
            {
                Utilities.DebugTrace("GetAbsentNoticeByStudentId -" + exc.Message);
                return returnData;
            }

        }

        /// <summary>
        /// Posts a check-in/out request for the selected year. Returns the boolean the server sends
        /// back, and false on an empty reply or an error.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> SaveCheckInOutSubmissionRequest(Models.CheckInOutSubmissionRequestDTO data)
        {
            var returnData = false;
            try
            {
                var json = JsonConvert.SerializeObject(data);
                // The year id is inserted through string interpolation, which gives the same text
                // as calling ToString on the Id.
                string uri = SERVICEURI + STUDENT + $"/SaveCheckInOutSubmissionRequest?yearId={Globals.SelectedYear.Id}";
                string responseString = await this.ServiceCall(uri, json, true);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await System.Threading.Tasks.Task.Run(() => returnData = JsonConvert.DeserializeObject<bool>(responseString));
                }
                return returnData;
            }
            catch (Exception exc)
            {
                Utilities.DebugTrace("SaveCheckInOutSubmissionRequest-" + exc.Message);
                return returnData;
            }
        }

        /// <summary>
        /// Posts an absent notice and returns the server's boolean result. Returns false when the
        /// reply is empty or anything throws.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> SaveAbsentNotice(Models.ReviewAbsentNoticesDTO data)
        {
            var returnData = false;
            try
            {
                var json = JsonConvert.SerializeObject(data);
                var uri = SERVICEURI + "Admin/SaveAbsentNotice";
                string responseString = await this.ServiceCall(uri, json, true);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await System.Threading.Tasks.Task.Run(() => returnData = (bool)JsonConvert.DeserializeObject<bool>(responseString));
                }
                return returnData;
            }
            catch (Exception exc)
            {
                Utilities.DebugTrace("SaveAbsentNotice-" + exc.Message);
                return returnData;
            }
        }

        #region Behavior Referrals

        /// <summary>
        /// Reads the saved discipline-referral page preferences for the current user. Falls back to
        /// a new DisciplineReferralPreferences on any failure.
        /// </summary>
        public async System.Threading.Tasks.Task<DisciplineReferralPreferences> GetBehaviorReferralPreferences()
        {
            string responseString;
            var prefs = new DisciplineReferralPreferences();

            try
            {
                // The query fixes studentId=0 and the referral page URL. This makes the stored
                // preferences per page rather than per student, and the save call below uses the
                // same page URL.
                var uri = SERVICEURI + "Student/GetUserPreferences?studentId=0&pageURL=/OneSISDisciplineReferral.aspx&subjectListId=0&subjectSection=undefined&isDefaultPreferences=false";
                responseString = await this.ServiceCall(uri, null, true);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await System.Threading.Tasks.Task.Run(() =>
                    {
                        // The reply is decoded in two steps. First it is read as a JSON array of
                        // strings, then the first string is parsed again as the preferences
                        // object. An empty array makes the [0] index throw, and the catch then
                        // leaves prefs at its default.
                        var jsonString = JsonConvert.DeserializeObject<List<string>>(responseString)[0];
                        prefs = JsonConvert.DeserializeObject<DisciplineReferralPreferences>(jsonString);
                    });
                }
            }
            catch (Exception exc)
            {
                Utilities.DebugTrace(exc.Message);
            }
            return prefs;
        }

        /// <summary>
        /// Stores the referral preferences. Because this is async void, callers cannot await it or
        /// learn whether the save worked. Errors are only written to the debug trace.
        /// </summary>
        public async void SaveBehaviorReferralPreferences(DisciplineReferralPreferences pref)
        {
            try
            {
                var uri = SERVICEURI + "Student/SaveUserPreferences?studentId=0&pageURL=/OneSISDisciplineReferral.aspx&subjectListId=undefined&subjectSection=undefined&isDefaultPreferences=false";
                // The encoding mirrors the read path. The preferences are serialized to a JSON
                // string, that string is wrapped in a one-element list, and the list is serialized
                // again, so the server receives ["{...}"].
                var json = JsonConvert.SerializeObject(new List<string> { JsonConvert.SerializeObject(pref) });
                await this.ServiceCall(uri, json, true);
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }
        }

        /// <summary>
        /// Deletes one classroom discipline referral by id. The returned Task can be awaited, but
        /// it completes normally even when the server call fails, because the exception is only
        /// logged.
        /// </summary>
        public async System.Threading.Tasks.Task DeleteClassroomDisciplineReferral(int referralId)
        {
            try
            {
                var uri = SERVICEURI + CLASSROOM + $"/DeleteClassroomDisciplineReferral?referralId={referralId}";
                await this.ServiceCall(uri, null, true);
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("Error deleting online payment " + ex.Message);
            }
        }

        #endregion
        /// <summary>
        /// Reports a client-side error to the server. It is async void, so callers do not wait for
        /// it. A failure here is only traced locally and is not reported again.
        /// </summary>
        public async void SaveErrorToDB(string methodName, string message)
        {

            try
            {
                // The instance name is "Mobile-" followed by the current host's name. Ampersands
                // in the message become "$" before encoding; for example, "a&b" is sent as the
                // encoded form of "a$b".
                var uri = SERVICEURI + "Student/SaveClientTierError?instanceName=Mobile-" + Globals.CurrentHost.name + "&methodName=" + methodName + "&message=" + DoUrlEncoding(message.Replace("&", "$"));// urls will truncate at &
                await this.ServiceCall(uri, null, true);
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("SaveErrorToDB -" + ex.Message);
            }
        }

        /// <summary>
        /// Retrieves the list of portal data areas from the Management controller. Returns an empty
        /// list when nothing usable comes back.
        /// </summary>
        public async System.Threading.Tasks.Task<List<PortalDataAreasDTO>> GetPortalDataAreas()
        {
            var returnData = new List<PortalDataAreasDTO>();
            try
            {
                var uri = SERVICEURI + "Management/GetPortalDataAreas";
                string responseString = await this.ServiceCall(uri, null, true);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await System.Threading.Tasks.Task.Run(() => returnData = JsonConvert.DeserializeObject<List<PortalDataAreasDTO>>(responseString));
                }
                return returnData;
            }
            catch (Exception exc)
            {
                Utilities.DebugTrace("GetPortalDataAreas-" + exc.Message);
                return returnData;
            }
        }

        /// <summary>
        /// Lists the families that have meal applications in the year passed in. The year comes
        /// from the argument here, not from Globals.
        /// </summary>
        public async System.Threading.Tasks.Task<List<FreeReducedMealAppFamilies>> GetFrmaFamilies(int yearId)
        {
            var returnData = new List<FreeReducedMealAppFamilies>();
            try
            {
                var uri = SERVICEURI + "Admin/GetFrmaFamilies?yearId=" + yearId;
                string responseString = await this.ServiceCall(uri, null, true);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await System.Threading.Tasks.Task.Run(() => returnData = JsonConvert.DeserializeObject<List<FreeReducedMealAppFamilies>>(responseString));
                }
                return returnData;
            }
            catch (Exception exc)
            {
                Utilities.DebugTrace("GetFrmaFamilies-" + exc.Message);
                return returnData;
            }
        }

        /// <summary>
        /// Loads one meal application by its id. Returns an empty FreeReducedMealApp when the reply
        /// is empty or the call fails.
        /// </summary>
        public async System.Threading.Tasks.Task<FreeReducedMealApp> GetFrmaApplication(int appId)
        {
            var returnData = new Models.FreeReducedMealApp();
            try
            {
                var uri = SERVICEURI + "Admin/GetFrmaApplication?appId=" + appId.ToString();
                string responseString = await this.ServiceCall(uri, null, true);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await System.Threading.Tasks.Task.Run(() => returnData = JsonConvert.DeserializeObject<Models.FreeReducedMealApp>(responseString));
                }
                return returnData;
            }
            catch (Exception exc)
            {
                Utilities.DebugTrace("GetFrmaApplication-" + exc.Message);
                return returnData;
            }
        }

        /// <summary>
        /// Lists a family's meal applications for the year selected in Globals. Status text is
        /// brought to a fixed capitalization before the list is returned.
        /// </summary>
        public async System.Threading.Tasks.Task<List<FreeReducedMealApp>> GetFrmaAppsByFamilyID(int familyId)
        {
            var returnData = new List<FreeReducedMealApp>();
            try
            {
                var uri = SERVICEURI + "Admin/GetFrmaAppsByFamilyID?familyId=" + familyId.ToString() + "&yearId=" + Globals.SelectedYear.Id.ToString();
                string responseString = await this.ServiceCall(uri, null, true);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await System.Threading.Tasks.Task.Run(() => returnData = JsonConvert.DeserializeObject<List<FreeReducedMealApp>>(responseString));
                }
                // The null check covers a reply that parses to null. In that case the null list is
                // returned as it is.
                if (returnData != null && returnData.Any())
                {
                    // Applications with a null or empty Status are skipped by the Where filter, so
                    // the ToLower calls below never run on null.
                    foreach (FreeReducedMealApp app in returnData.Where(o => !string.IsNullOrEmpty(o.Status)))
                    {
                        // Matching ignores case, so "NOT SUBMITTED" or "not submitted" both become
                        // "Not Submitted". Statuses other than these three values keep their
                        // original text.
                        if (app.Status.ToLower() == "not submitted") app.Status = "Not Submitted";
                        else if (app.Status.ToLower() == "submitted") app.Status = "Submitted";
                        else if (app.Status.ToLower() == "accepted") app.Status = "Accepted";
                    }
                }
                return returnData;
            }
            catch (Exception exc)
            {
                Utilities.DebugTrace("GetFrmaAppsByFamilyID-" + exc.Message);
                return returnData;
            }
        }

        /// <summary>
        /// Fetches the lunch status of each student in a family for the given year. A display name
        /// is built for every row before the list is returned.
        /// </summary>
        public async System.Threading.Tasks.Task<List<FreeReducedMealAppStudentLunchStatus>> GetFRMAStudentStatus(int familyId, int yearId)
        {
            var returnData = new List<FreeReducedMealAppStudentLunchStatus>();
            try
            {
                var uri = SERVICEURI + ADMIN + $"/GetFRMAStudentStatus?familyId={familyId}&yearId={yearId}";
                string responseString = await this.ServiceCall(uri, null, true);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await System.Threading.Tasks.Task.Run(() => returnData = JsonConvert.DeserializeObject<List<FreeReducedMealAppStudentLunchStatus>>(responseString));
                }
                foreach (var stu in returnData)
                {
                    // DisplayName is built as "Last, First" plus " Middle" when MiddleName is not
                    // null. For example, "X", "Y", "Z" gives "X, Y Z", and a null middle name
                    // gives "X, Y". An empty middle name leaves a trailing space.
                    stu.DisplayName = stu.LastName + ", " + stu.FirstName + (stu.MiddleName == null ? "" : " " + stu.MiddleName);
                }
                return returnData;
            }
            catch (Exception exc)
            {
                Utilities.DebugTrace("GetFRMAStudentStatus-" + exc.Message);
                return returnData;
            }
        }

        /// <summary>
        /// Records a login access audit entry. Returns true as soon as ServiceCall completes
        /// without throwing, whatever the reply says, and false only when an exception is caught.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> SaveIxroliaAccessHistory(AuditForLogin data)
        {
            try
            {
                var json = JsonConvert.SerializeObject(data);
                var uri = SERVICEURI + CLASSROOM + "/SaveIxroliaAccessHistory";
                await this.ServiceCall(uri, json, true);
                return true;
            }
            catch (Exception exc)
            {
                Utilities.DebugTrace("SaveIxroliaAccessHistory -" + exc.Message);
                return false;
            }
        }

        /// <summary>
        /// Lists the students in a family for a given school and year. The includeAllStudents flag
        /// is passed on to the server, where it is rendered as True or False by bool.ToString.
        /// </summary>
        public async System.Threading.Tasks.Task<List<Student>> GetStudentsByFamilyId(int schoolId, int yearId, int familyId, bool includeAllStudents)
        {
            var returnData = new List<Student>();
            try
            {
                var uri = SERVICEURI + STUDENT + $"/GetStudentsByFamilyId?schoolId={schoolId}&yearId={yearId}&familyId={familyId}&includeAllStudents={includeAllStudents}";
                string responseString = await this.ServiceCall(uri, null, true);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await System.Threading.Tasks.Task.Run(() => returnData = JsonConvert.DeserializeObject<List<Student>>(responseString));
                }
                foreach (Student stu in returnData)
                {
                    // Display names use the same "Last, First Middle" layout as
                    // GetFRMAStudentStatus, so lists from both methods line up when shown
                    // together.
                    stu.DisplayName = stu.LastName + ", " + stu.FirstName + (stu.MiddleName == null ? "" : " " + stu.MiddleName);
                }
                    
                return returnData;
            }
            catch (Exception exc)
            {
                Utilities.DebugTrace("GetStudentsByFamilyId-" + exc.Message);
                return returnData;
            }
        }

        /// <summary>
        /// Reads the meal application program lookup list. The request has no parameters, so every
        /// call returns the same server-wide list.
        /// </summary>
        public async System.Threading.Tasks.Task<List<FreeReducedMealAppProgram>> GetFrmaProgram()
        {
            var returnData = new List<FreeReducedMealAppProgram>();
            try
            {
                var uri = SERVICEURI + "Admin/GetFrmaPrograms";
                string responseString = await this.ServiceCall(uri, null, true);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await System.Threading.Tasks.Task.Run(() => returnData = JsonConvert.DeserializeObject<List<FreeReducedMealAppProgram>>(responseString));
                }
                return returnData;
            }
            catch (Exception exc)
            {
                Utilities.DebugTrace("GetFrmaProgram-" + exc.Message);
                return returnData;
            }
        }

        /// <summary>
        /// Reads the income types that can be recorded for a child on a meal application. Returns
        /// an empty list on failure.
        /// </summary>
        public async System.Threading.Tasks.Task<List<FreeReducedMealAppChildIncomeType>> GetFrmaChildIncomeTypes()
        {
            var returnData = new List<FreeReducedMealAppChildIncomeType>();
            try
            {
                var uri = SERVICEURI + "Admin/GetFrmaChildIncomeTypes";
                string responseString = await this.ServiceCall(uri, null, true);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await System.Threading.Tasks.Task.Run(() => returnData = JsonConvert.DeserializeObject<List<FreeReducedMealAppChildIncomeType>>(responseString));
                }
                return returnData;
            }
            catch (Exception exc)
            {
                Utilities.DebugTrace("GetFrmaChildIncomeTypes-" + exc.Message);
                return returnData;
            }
        }

        /// <summary>
        /// Reads the adult income types used on meal applications. Returns an empty list on
        /// failure.
        /// </summary>
        public async System.Threading.Tasks.Task<List<FreeReducedMealAppAdultIncomeType>> GetFrmaAdultIncomeTypes()
        {
            var returnData = new List<FreeReducedMealAppAdultIncomeType>();
            try
            {
                var uri = SERVICEURI + "Admin/GetFrmaAdultIncomeTypes";
                string responseString = await this.ServiceCall(uri, null, true);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await System.Threading.Tasks.Task.Run(() => returnData = JsonConvert.DeserializeObject<List<FreeReducedMealAppAdultIncomeType>>(responseString));
                }
                return returnData;
            }
            catch (Exception exc)
            {
                Utilities.DebugTrace("GetFrmaAdultIncomeTypes-" + exc.Message);
                return returnData;
            }
        }

        /// <summary>
        /// Reads the adult income subtypes. They are fetched separately from the types, so the
        /// caller has to relate the two lists itself.
        /// </summary>
        public async System.Threading.Tasks.Task<List<FreeReducedMealAppAdultIncomeSubType>> GetFrmaAdultIncomeSubTypes()
        {
            var returnData = new List<FreeReducedMealAppAdultIncomeSubType>();
            try
            {
                var uri = SERVICEURI + "Admin/GetFrmaAdultIncomeSubTypes";
                string responseString = await this.ServiceCall(uri, null, true);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await System.Threading.Tasks.Task.Run(() => returnData = JsonConvert.DeserializeObject<List<FreeReducedMealAppAdultIncomeSubType>>(responseString));
                }
                return returnData;
            }
            catch (Exception exc)
            {
                Utilities.DebugTrace("GetFrmaAdultIncomeSubTypes-" + exc.Message);
                return returnData;
            }
        }

        /// <summary>
        /// Reads the lookup values for the meal application confidentiality waiver. Unlike the
        /// other meal lookups, this one comes from the Student controller rather than Admin.
        /// </summary>
        public async System.Threading.Tasks.Task<List<LookUpData>> GetMealApplicationConfidentiallyWaiverLookups()
        {
            var returnData = new List<LookUpData>();
            try
            {
                var uri = SERVICEURI + "Student/GetMealApplicationConfidentiallyWaiverLookups";
                string responseString = await this.ServiceCall(uri, null, true);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await System.Threading.Tasks.Task.Run(() => returnData = JsonConvert.DeserializeObject<List<LookUpData>>(responseString));
                }
                return returnData;
            }
            catch (Exception exc)
            {
                Utilities.DebugTrace("GetMealApplicationConfidentiallyWaiverLookups-" + exc.Message);
                return returnData;
            }
        }

        /// <summary>
        /// Reads the page groups that organize the meal application screens. Returns an empty list
        /// on failure.
        /// </summary>
        public async System.Threading.Tasks.Task<List<FreeReducedMealAppPageGroups>> GetFrmaPageGroups()
        {
            var returnData = new List<FreeReducedMealAppPageGroups>();
            try
            {
                var uri = SERVICEURI + "Admin/GetFrmaPageGroups";
                string responseString = await this.ServiceCall(uri, null, true);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await System.Threading.Tasks.Task.Run(() => returnData = JsonConvert.DeserializeObject<List<FreeReducedMealAppPageGroups>>(responseString));
                }
                return returnData;
            }
            catch (Exception exc)
            {
                Utilities.DebugTrace("GetFrmaPageGroups-" + exc.Message);
                return returnData;
            }
        }

        /// <summary>
        /// Reads the meal application pages set up for the given year. Together with the page
        /// groups, these define the screens of the application for that year.
        /// </summary>
        public async System.Threading.Tasks.Task<List<FreeReducedMealAppPages>> GetFrmaPages(int yearId)
        {
            var returnData = new List<FreeReducedMealAppPages>();
            try
            {
                var uri = SERVICEURI + ADMIN + $"/GetFrmaPages?yearId={yearId}";
                string responseString = await this.ServiceCall(uri, null, true);
                if (!string.IsNullOrEmpty(responseString))
                {
                    await System.Threading.Tasks.Task.Run(() => returnData = JsonConvert.DeserializeObject<List<FreeReducedMealAppPages>>(responseString));
                }
                return returnData;
            }
            catch (Exception exc)
            {
                Utilities.DebugTrace("GetFrmaPages-" + exc.Message);
                return returnData;
            }
        }
    }
}
