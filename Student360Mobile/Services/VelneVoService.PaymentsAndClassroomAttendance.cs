/*
 * Service calls behind several screens: student portfolios, password change, student alerts,
 * notification preferences and user email, primary contacts, online payments and payment gateway
 * responses, academic history, attendance, the teacher's class attendance, and the parent portal
 * data update. Each method builds its URL from SERVICEURI, a route and values held in Globals
 * (selected student, year, school and user) and calls ServiceCall. It then reads a non-empty
 * reply, mostly as JSON with default settings on a thread pool task, otherwise as a plain bool or
 * int. Failures are logged and turned into the starting value, so callers see empty lists, new
 * objects, false or 0. GetRelationshipLookup stores its result in Globals.RelationshipList, which
 * later calls return without a request.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Student360Mobile;
using Xamarin.Forms;
using Xamarin.Auth;
using Xamarin.Essentials;
using Newtonsoft.Json;
using Student360Mobile.Models;
using Acr.UserDialogs;
using System.Xml.Serialization;

namespace Student360Mobile.Services
{
    public partial class VelneVoService
    {
        #region Portfolios
        public async Task<List<Portfolio>> GetStudentPortfolios()
        {
            List<Portfolio> _portfolios = new List<Portfolio>();

            try
            {
                // Both the student and the year come from the current selection in Globals.
                // Passing null as the body makes this a GET, so ServiceCall retries it on failure.
                string url = SERVICEURI + STUDENT + "/GetStudentPortfolios" + string.Format("?studentId={0}", Globals.SelectedStudent.Id) + string.Format("&yearId={0}", Globals.SelectedYear.Id);
                string responseString = await ServiceCall(url, null);

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                      _portfolios = JsonConvert.DeserializeObject<List<Portfolio>>(responseString)
                    );
                }

                // Added arrives as text and is parsed with the phone's culture into AddedDate. A
                // portfolio whose text does not parse keeps whatever AddedDate the model already
                // had.
                foreach (Portfolio p in _portfolios)
                {
                    DateTime outDate;
                    if (DateTime.TryParse(p.Added, out outDate))
                    {
                        p.AddedDate = outDate;
                    }
                }

            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            // The list is sorted newest first by AddedDate. The sort is done after the catch, so
            // the error path also returns through it.
            return _portfolios.OrderByDescending(o => o.AddedDate).ToList();
        }
        #endregion

        #region Forgotten Password
        /// <summary>
        /// Sends the current and new passwords as the POST body in a JSON array, in that order. The
        /// reply text is returned unchanged, which is empty when the POST fails, since a POST is
        /// never retried. The localized ErrorSavingPassword text is returned only when an exception
        /// reaches this method.
        /// </summary>
        public async Task<string> SaveUserPassword(string currentpassword, string password, bool expired)
        {
            try
            {
                List<string> data = new List<string> { currentpassword, password };
                string serializedArray = JsonConvert.SerializeObject(data);

                // The bool goes in as True or False. The area value already has its space escaped
                // as %20.
                string url = SERVICEURI + "Student/SaveUserPassword?" + string.Format("userType={0}", Globals.User.UserType) + "&isExpired=" + expired.ToString() + "&area=Change%20Password";
                return await ServiceCall(url, serializedArray);
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
                return Resx.AppResources.ErrorSavingPassword;
            }
        }
        #endregion Forgotten Password

        #region Student Alerts
        public async Task<List<StudentAlert>> GetStudentAlerts()
        {
            var alerts = new List<StudentAlert>();

            try
            {
                string url = SERVICEURI + STUDENT;
                // schoolId is always 0. currentDate is today's date in two-digit month, day and
                // four-digit year, using the invariant culture.
                url += string.Format("/GetStudentAlerts?yearId={0}", Globals.SelectedYear.Id) +
                    "&schoolId=0" + string.Format(CultureInfo.InvariantCulture, "&currentDate={0:MM/dd/yyyy}", DateTime.Now);

                // The body is a JSON array holding only the selected student's id; for id 42 the
                // text is [42]. Because there is a body, this request is a POST and is never
                // retried.
                var serializedArray = string.Format("[{0}]", Globals.SelectedStudent.Id);

                // ConfigureAwait(true) resumes on the captured context, the same as a plain await.
                string responseString = await ServiceCall(url, serializedArray).ConfigureAwait(true);

                if(!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() =>
                        alerts = JsonConvert.DeserializeObject<List<StudentAlert>>(responseString)
                    );
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("GetStudentAlerts" + ex.Message);
            }

            return alerts;
        }
        #endregion

        #region Notifictaion Preferences
        public async Task<NotificationPreferences> GetStudentNotificationPrefernces(int studentId)
        {
            NotificationPreferences prefs = new NotificationPreferences();

            // The site year comes from the student's entry in Globals.StudentEnrollments. When the
            // student has no entry, no request is made and a new preferences object is returned.
            int? siteYearId = Globals.StudentEnrollments.FirstOrDefault(o => o.StudentId == studentId)?.SiteYearId;

            if (siteYearId.HasValue)
            {
                try
                {

                    string url = SERVICEURI + STUDENT +
                        string.Format("/GetStudentNotificationPrefernces?studentId={0}", studentId) +
                        string.Format("&siteYearId={0}", siteYearId) +
                        string.Format("&userId={0}", Globals.User.Id);

                    string responseString = await ServiceCall(url, null);

                    if (!string.IsNullOrEmpty(responseString))
                        await Task.Run(() =>
                            prefs = JsonConvert.DeserializeObject<NotificationPreferences>(
                            responseString));
                }
                catch (Exception ex)
                {
                    Utilities.DebugTrace(ex.Message);
                }
            }

            return prefs;
        }

        public async Task<bool> SaveUserEmail(string emailAddress)
        {
            bool success = false;

            try
            {
                // The address is escaped with Uri.EscapeDataString so that characters such as +
                // and @ survive in the query. The call is a GET and is retried on failure.
                string url = SERVICEURI + STUDENT + string.Format("/SaveUserEmail?userId={0}", Globals.User.Id) + "&email=" + Uri.EscapeDataString(emailAddress);

                string responseString = await ServiceCall(url, null);

                // Convert.ToBoolean accepts true or false in any letter case. Any other text
                // throws, and the catch turns it into false.
                if (!string.IsNullOrEmpty(responseString))
                    success = Convert.ToBoolean(responseString);
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
                success = false;
            }

            return success;
        }
        
        public async Task<bool> EmailAlreadyExists(string email)
        {
            // False is returned both when the address is not found and when the call fails, so
            // false alone does not show that the address is unused.
            bool success = false;
            try
            {
                string url = SERVICEURI + "Student/EmailAlreadyExists?email=" + Uri.EscapeDataString(email);

                string responseString = await ServiceCall(url, null);

                if (!string.IsNullOrEmpty(responseString))
                    success = Convert.ToBoolean(responseString);
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
                success = false;
            }
            return success;
        }

        public async Task<bool> SetStudentNotificationPrefernces(NotificationPreferences prefs, int studentId = 0)
        {
            // A studentId of 0 means the first student in Globals.StudentList.
            if(studentId == 0)
            {
                studentId = Globals.StudentList[0].Id;
            }

            bool success = false;

            string serializedArray = JsonConvert.SerializeObject(prefs);
            // The site year is read from the student's CurrentEnrollment before the try block, so
            // exceptions from this lookup reach the caller.
            int yearId = Globals.StudentList.FirstOrDefault(s => s.Id == studentId).CurrentEnrollment.SiteYearId;

            try
            {
                string url = SERVICEURI + STUDENT + 
                    string.Format("/SetStudentNotificationPrefernces?studentId={0}", studentId) + string.Format("&siteYearId={0}", yearId) + string.Format("&userId={0}", Globals.User.Id);

                string responseString = await ServiceCall(url, serializedArray);

                // Success here means an empty reply, the reverse of the other savers.
                // ServiceCall's empty replies for offline, 401 and failed POSTs count as success
                // in the same way.
                success = string.IsNullOrEmpty(responseString);
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
                success = false;
            }

            return success;
        }
        #endregion

        #region Contact Us
        public async Task<List<PrimaryContact>> GetStudentPrimaryContacts(int studentId = 0)
        {
            List<PrimaryContact> contacts = new List<PrimaryContact>();

            // A studentId of 0 means Globals.SelectedStudent.
            if (studentId == 0)
            {
                studentId = Globals.SelectedStudent.Id;
            }

            int yearId = Globals.StudentList.FirstOrDefault(s => s.Id == studentId).CurrentEnrollment.SiteYearId;

            try
            {

                string url = SERVICEURI + STUDENT +
                    string.Format("/GetStudentPrimaryContacts?studentId={0}", studentId);

                string responseString = await ServiceCall(url, null);

                if (!string.IsNullOrEmpty(responseString))
                    await Task.Run(() =>
                        contacts = JsonConvert.DeserializeObject<List<PrimaryContact>>(
                        responseString));
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            return contacts;
        }
        #endregion

        #region Online Payment
        public async Task<List<OnlinePayment>> GetOnlinePayment()
        {
            List<OnlinePayment> payments = new List<OnlinePayment>();

            try
            {
                string url = SERVICEURI + STUDENT + string.Format("/GetOnlinePayment?yearId={0}", Globals.SelectedYear.Id);

                string responseString = await ServiceCall(url, null);

                if (!string.IsNullOrEmpty(responseString))
                    await Task.Run(() =>
                        payments = JsonConvert.DeserializeObject<List<OnlinePayment>>(
                        responseString));
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            return payments;
        }
        /// <summary>
        /// POSTs the payment list and reads the reply as the invoice id with int.Parse. 0 is
        /// returned for an empty reply, and also for a reply that is not a whole number, because
        /// int.Parse throws and the catch keeps 0.
        /// </summary>
        public async Task<int> SaveOnlinePayment(List<OnlinePayment> payments)
        {
            int invoiceId = 0;
            try
            {
                string serializedObject = JsonConvert.SerializeObject(payments);

                string url = SERVICEURI + STUDENT + string.Format("/SaveOnlinePayment?yearId={0}", Globals.SelectedYear.Id);

                string responseString = await ServiceCall(url, serializedObject);

                if (!string.IsNullOrEmpty(responseString))
                    invoiceId = int.Parse(responseString);
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("Error saving online payment " + ex.Message);
            }

            return invoiceId;
        }

        public async Task DeleteOnlinePayment(int invoiceId)
        {
            try
            {
                // The invoice id is sent as onlinePaymentTransactionSummaryId. The reply is
                // ignored.
                string url = SERVICEURI + STUDENT + string.Format("/DeleteOnlinePayment?onlinePaymentTransactionSummaryId={0}", invoiceId);

                await ServiceCall(url, null);
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("Error deleting online payment " + ex.Message);
            }
        }

        public async Task<OnlinePaymentConfiguration> GetOnlinePaymentConfiguration()
        {
            OnlinePaymentConfiguration config = new OnlinePaymentConfiguration();

            try
            {
                // This route sits under Classroom and takes no student or year, unlike the other
                // payment calls.
                string url = SERVICEURI + "Classroom/GetOnlinePaymentConfiguration";

                string responseString = await ServiceCall(url, null);

                if (!string.IsNullOrEmpty(responseString))
                    await Task.Run(() =>
                        config = JsonConvert.DeserializeObject<OnlinePaymentConfiguration>(
                        responseString));
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("GetOnlinePaymentConfiguration-" + ex.Message);
            }

            return config;
        }

        public async Task<List<OnlinePaymentTransactionHistory>> GetOnlinePaymentTransactionHistory()
        {
            List<OnlinePaymentTransactionHistory> history = new List<OnlinePaymentTransactionHistory>();

            try
            {
                string url = SERVICEURI + STUDENT + string.Format("/GetOnlinePaymentTransactionHistory?yearId={0}", Globals.SelectedYear.Id);

                string responseString = await ServiceCall(url, null);

                if (!string.IsNullOrEmpty(responseString))
                    await Task.Run(() =>
                        history = JsonConvert.DeserializeObject<List<OnlinePaymentTransactionHistory>>(
                        responseString));
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            return history;
        }

        public async Task<bool> SaveHexeaPaymentResponse(int invoiceId, string hexeaPaymentId, string amount)
        {
            bool success = false;

            try
            {
                // The gateway payment id and the amount are appended without escaping. bool.Parse
                // accepts only true or false text; anything else throws, and the catch leaves
                // false.
                string url = SERVICEURI + "Student/SaveHexeaPaymentResponse?invoiceNo=" + invoiceId + 
                    "&hexeaPaymentId=" + hexeaPaymentId + "&amount=" + amount;

                string responseString = await ServiceCall(url, null);

                if (!string.IsNullOrEmpty(responseString))
                    await Task.Run(() =>
                        success = bool.Parse(responseString));
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            return success;
        }

        public async Task<bool> SaveConnexPointPaymentResponse(int invoiceId, string amount, string source, List<string> data)
        {
            bool success = false;

            try
            {
                // The gateway's response fields are sent as the POST body in a JSON array of
                // strings. Source and amount go unescaped into the query.
                string serializedObject = JsonConvert.SerializeObject(data);

                string url = SERVICEURI + "Student/SaveConnexPointPaymentResponse?invoiceNo=" + invoiceId + 
                    "&source=" + source + "&amount=" + amount;

                string responseString = await ServiceCall(url, serializedObject);

                if (!string.IsNullOrEmpty(responseString))
                    await Task.Run(() =>
                        success = Convert.ToBoolean(responseString));
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            return success;
        }

        #endregion

        #region Academic History
        public async Task<AcademicHistorySummary> GetStudentAcademicHistorySummary()
        {
            AcademicHistorySummary history = new AcademicHistorySummary();

            try
            {
                string url = SERVICEURI + STUDENT + string.Format("/GetAcademicHistorySummary?studentId={0}", Globals.SelectedStudent.Id) +
                    string.Format("&yearId={0}", Globals.SelectedYear.Id);

                string responseString = await ServiceCall(url, null);

                if (!string.IsNullOrEmpty(responseString))
                    await Task.Run(() =>
                        history = JsonConvert.DeserializeObject<AcademicHistorySummary>(
                        responseString));

            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            return history;
        }

        public async Task<List<AcademicHistory>> GetAcademicHistory(bool ShowHSTranscript)
        {
            List<AcademicHistory> history = new List<AcademicHistory>();

            try
            {
                // The flag is sent as True or False.
                string url = SERVICEURI + STUDENT + string.Format("/GetAcademicHistory?studentId={0}", Globals.SelectedStudent.Id) +
                    string.Format("&yearId={0}", Globals.SelectedYear.Id) + "&isShowHSTranscript=" + ShowHSTranscript.ToString();

                string responseString = await ServiceCall(url, null);

                if (!string.IsNullOrEmpty(responseString))
                    await Task.Run(() =>
                        history = JsonConvert.DeserializeObject<List<AcademicHistory>>(
                        responseString));

            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            return history;
        }
        #endregion Academic History

        #region Attendance
        public async Task<AttendanceDaysAndHoursInfo> GetAttendanceDaysAndHoursInfo()
        {
            AttendanceDaysAndHoursInfo attInfo = new AttendanceDaysAndHoursInfo();

            try
            {
                string url = SERVICEURI + STUDENT + string.Format("/GetAttendanceDaysAndHoursInfo?yearId={0}", Globals.SelectedYear.Id) +
                    string.Format("&studentId={0}", Globals.SelectedStudent.Id);

                string responseString = await ServiceCall(url, null);

                if (!string.IsNullOrEmpty(responseString))
                    await Task.Run(() =>
                        attInfo = JsonConvert.DeserializeObject<AttendanceDaysAndHoursInfo>(
                        responseString));
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            return attInfo;
        }

        #endregion Attendance

        #region Classroom Attendance
        public async Task<List<MyClasses>> GetMyClasses()
        {
            List<MyClasses> myClassesList = new List<MyClasses>();

            try
            {
                // Asks for the teacher view with fixed values: TermId 0, viewId 1, dateItem set to
                // the literal text null, and includeAllCourses false. Today's date is written as
                // M/d/yyyy without leading zeros, unlike the MM/dd/yyyy form used by the other
                // calls.
                string url = SERVICEURI + CLASSROOM + string.Format("/GetMyClasses?schoolId={0}", Globals.SelectedSchool.SchoolID) +
                    string.Format("&yearId={0}", Globals.SelectedYear.Id) + "&TermId=0&viewId=1" + "&isTeacher=true" + 
                    "&dateItem=null" + "&includeAllCourses=false" + string.Format(CultureInfo.InvariantCulture, "&currentDate={0:M/d/yyyy}", DateTime.Now);

                string responseString = await ServiceCall(url, null);

                if(!string.IsNullOrEmpty(responseString))
                    await Task.Run(() =>
                        myClassesList = JsonConvert.DeserializeObject<List<MyClasses>>(
                            responseString));
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            return myClassesList;
        }
        public async Task<List<AttendanceCodes>> GetAttendanceCodeLookup(bool IsTeacher)
        {
            List<AttendanceCodes> attendanceCodesList = new List<AttendanceCodes>();

            try
            {
                // This lookup is served from the COUNSELOR route, scoped to the selected school
                // and year.
                string url = SERVICEURI + COUNSELOR + string.Format("/GetAttendanceCodeLookup?schoolId={0}", Globals.SelectedSchool.SchoolID)
                    + "&IsTeacher=" + IsTeacher.ToString() + "&yearId=" + Globals.SelectedYear.Id.ToString();

                string responseString = await ServiceCall(url, null);

                if(!string.IsNullOrEmpty(responseString))
                    await Task.Run(() =>
                        attendanceCodesList = JsonConvert.DeserializeObject<List<AttendanceCodes>>(
                            responseString));
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            return attendanceCodesList;
        }
        public async Task<List<ClassroomAttendance>> GetStudentsForAttendance(int siteSectionId, bool blnShowStudentPhoto, DateTime attnDate)
        {
            List<ClassroomAttendance> classroomAttendanceList = new List<ClassroomAttendance>();
            // Under V10 the date is always today and attnDate is ignored. Otherwise the chosen
            // date is sent.
            DateTime attendanceDate = Globals.DistrictLogin.V10 ? DateTime.Now : attnDate;
            try
            {
                string url = SERVICEURI + "Classroom/GetStudentsForAttendance?" + string.Format("yearId={0}", Globals.SelectedYear.Id) +
                    string.Format("&schoolId={0}", Globals.SelectedSchool.SchoolID) + "&siteSectionId=" + siteSectionId.ToString() +
                    string.Format(CultureInfo.InvariantCulture, "&currentDate={0:MM/dd/yyyy}", attendanceDate) + "&showStudentPhoto=" + blnShowStudentPhoto.ToString() + "&showSeatingChart=false";

                string responseString = await ServiceCall(url, null);

                // A JSON null reply returns the empty list straight away. Parsing it would set the
                // list to null before the name formatting loop.
                if (responseString == "null")
                    return classroomAttendanceList;

                if (!string.IsNullOrEmpty(responseString))
                    await Task.Run(() =>
                        classroomAttendanceList = JsonConvert.DeserializeObject<List<ClassroomAttendance>>(
                            responseString));

                // Each row is passed to Utilities.FormatStudentNameForStaffAttendance before the
                // list is returned.
                foreach(ClassroomAttendance student in classroomAttendanceList)
                {
                    Utilities.FormatStudentNameForStaffAttendance(student);
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            return classroomAttendanceList;
        }

        public async Task<bool> UpdateStudentAttendance(int siteSectionId, List<ClassroomAttendance> data, bool blnMarkPerfectAttendance, DateTime attnDate)
        {
            // Under V10 the date is always today, the same rule as in GetStudentsForAttendance.
            DateTime attendanceDate = Globals.DistrictLogin.V10 ? DateTime.Now : attnDate;
            try
            {
                string url = SERVICEURI + CLASSROOM + string.Format("/UpdateStudentAttendance?schoolId={0}", Globals.SelectedSchool.SchoolID) +
                    string.Format("&yearId={0}", Globals.SelectedYear.Id) + string.Format("&userId={0}", Globals.User.Id) +
                    "&siteSectionId=" + siteSectionId.ToString() + "&markPerfectAttendance=" + blnMarkPerfectAttendance.ToString() + string.Format(CultureInfo.InvariantCulture, "&attDate={0:MM/dd/yyyy}", attendanceDate);

                string serializedObject = JsonConvert.SerializeObject(data);
               
                string responseString = await ServiceCall(url, serializedObject);

                // Returns true only when the reply reads true. An empty reply from a failed POST,
                // which is never retried, gives false. Any other text makes bool.Parse throw, and
                // the catch also returns false.
                return !string.IsNullOrEmpty(responseString) 
                    && bool.Parse(responseString);
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
                return false;
            }
        }
        #endregion Classroom Attendance

        #region Parent Portal Data Update

        public async Task<HouseholdDataUpdateParent> GetParentPortalDataUpdateUserPackets(int familyId)
        {
            HouseholdDataUpdateParent parentPortalDataUpdateUserPacket = new HouseholdDataUpdateParent();

            try
            {
                string url = SERVICEURI + "Student/GetParentPortalDataUpdateUserPacket?userId=" + Globals.User.Id.ToString() +
                    "&studentId=" + Globals.SelectedStudent.Id.ToString() + string.Format("&yearId={0}", Globals.SelectedYear.Id);

                // parentType comes from the first online registration family with this familyId.
                // It stays empty when no family matches.
                string parentType = "";
                if (Globals.onlineRegistrationFamilies.Where(or => or.FamilyId == familyId).Any())
                {
                    parentType = Globals.onlineRegistrationFamilies.Where(or => or.FamilyId == familyId).Select(o => o.ParentType).FirstOrDefault();
                }
                url = url + "&familyId=" + familyId.ToString() + "&parentType=" + parentType;

                string responseString = await ServiceCall(url, null);

                if (!string.IsNullOrEmpty(responseString))
                    await Task.Run(() =>
                        parentPortalDataUpdateUserPacket = JsonConvert.DeserializeObject<HouseholdDataUpdateParent>(
                        responseString));

            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            return parentPortalDataUpdateUserPacket;
        }

        public async Task<ParentPortalDataUpdateHouseholdParentsDTO> GetParentPortalDataUpdateHouseholdParents(int familyId)
        {
            ParentPortalDataUpdateHouseholdParentsDTO HouseholdParentData = new ParentPortalDataUpdateHouseholdParentsDTO();

            try
            {
                // Under V10 familyId is set to 0 before the request, whatever the caller passed.
                if (Globals.DistrictLogin.V10)
                {
                    familyId = 0;
                }

                string url = SERVICEURI + "Student/GetParentPortalDataUpdateHouseholdParents?familyId=" + familyId.ToString() + "&currentUserMemberId=" + Globals.User.MemberId.ToString();

                string responseString = await ServiceCall(url, null);

                if (!string.IsNullOrEmpty(responseString))
                    await Task.Run(() =>
                        HouseholdParentData = JsonConvert.DeserializeObject<ParentPortalDataUpdateHouseholdParentsDTO>(
                        responseString));


                // Uses GetRelationshipLookup with its defaults (the selected year and auth), or
                // gets the list already held in Globals.
                List<LookUpData> RelationshipList = await GetRelationshipLookup();


                foreach (var householdParent in HouseholdParentData.ParentPortalDataUpdateHouseholdParentContacts)
                {
                    if (householdParent.PeopleId <= 0)
                        householdParent.BGColor = IxroliaColors.IxroliaOrange;

                    // The removal colour is set after the orange check, so a contact marked for
                    // removal always shows red.
                    if (householdParent.RemoveContact)
                        householdParent.BGColor = IxroliaColors.IxroliaRed;

                    householdParent.FullDisplayName = householdParent.FirstName + " " +
                        (householdParent.MiddleName == null || string.IsNullOrEmpty(householdParent.MiddleName) ? "" : householdParent.MiddleName + " ") + householdParent.LastName;

                    // A description found in the lookup takes priority. With no match, the
                    // description from the reply is kept.
                    householdParent.RelationshipDescription = RelationshipList.Where(o => o.Id == householdParent.Relationship).FirstOrDefault()?.CodeDescription ?? householdParent.RelationshipDescription;

                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            return HouseholdParentData;
        }

        public async Task<List<LookUpData>> GetRelationshipLookup(string ayIdentifier = "", bool authorised = true)
        {
            List<LookUpData> LookUpDataList = new List<LookUpData>();
            // A non-empty Globals.RelationshipList is returned directly, whatever ayIdentifier was
            // asked for. A null or empty list leads to a fetch.
            if (Globals.RelationshipList != null && Globals.RelationshipList.Any())
            {
                return Globals.RelationshipList;
            }
            try
            {
                // An empty ayIdentifier means the AYIdentifier of the selected year.
                if (ayIdentifier == "")
                {
                    ayIdentifier = Globals.SelectedYear.AYIdentifier;
                }
                string url = SERVICEURI + "Student/GetRelationshipLookup?ayIdentifier=" + ayIdentifier;

                // With authorised set to false, ServiceCall sends no Bearer header.
                string responseString = await ServiceCall(url, null, authorised);

                if (!string.IsNullOrEmpty(responseString))
                    await Task.Run(() =>
                        LookUpDataList = JsonConvert.DeserializeObject<List<LookUpData>>(
                            responseString));
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            // Only the first entry with an empty description is changed: its Code becomes empty
            // and its description becomes a single space.
            if (LookUpDataList.Where(o => String.IsNullOrEmpty(o.CodeDescription)).Count() > 0)
            {
                LookUpDataList.Where(o => String.IsNullOrEmpty(o.CodeDescription)).FirstOrDefault().Code = "";
                LookUpDataList.Where(o => String.IsNullOrEmpty(o.CodeDescription)).FirstOrDefault().CodeDescription = " ";
            }

            // The list is stored even when it is empty. An empty list does not pass the check at
            // the top, so the next call fetches again.
            Globals.RelationshipList = LookUpDataList;

            return LookUpDataList;
        }

        #endregion
    }
}
