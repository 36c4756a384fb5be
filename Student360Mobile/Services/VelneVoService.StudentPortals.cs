/*
 * Fetches student and staff portal data from the remote service for the currently selected
 * student, school, year and user, which each method reads from Globals as it builds its request.
 * Most methods follow one pattern: build a URL from SERVICEURI, a controller segment and a query
 * string, await ServiceCall (with a JSON body for the two search or bulk calls), and deserialize
 * the response with jsonSettings on a worker task when it is not null or empty. Exceptions from
 * the request and parse steps are caught and traced, not thrown. Callers then get an empty or
 * default object, or in some methods a placeholder entry carrying error text.
 * GetStaffAssignedPortals alone caches its result in shared state, and GetStudents hands a single
 * id to GetStudent.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;

using Student360Mobile.Models;
using Behavior = Student360Mobile.Models.Behavior;

namespace Student360Mobile.Services
{
    public partial class VelneVoService
    {
        /// <summary>
        /// Returns the portal list held in Globals.StaffAssignedPortal, filling it from the service
        /// only for UserType 1 and only while the cache is null or empty. Other user types get
        /// whatever the global already holds, which may be null.
        /// </summary>
        public async Task<List<StaffAssignedPortals>> GetStaffAssignedPortals()
        {
            string responseString;
            var portals = new List<StaffAssignedPortals>();

            // The service call is made only for UserType 1; every other user type skips straight
            // to returning the cached value.
            if (Globals.User.UserType == 1)
            {
                // An empty cached list counts as not loaded. A response that yields zero portals
                // is stored as an empty list, so the next call asks the service again.
                if (Globals.StaffAssignedPortal == null || Globals.StaffAssignedPortal.Count == 0)
                {
                    try
                    {
                        // The studentId query value is fixed at 0; only the selected school and
                        // year vary between calls.
                        var methodLocation = SERVICEURI + CLASSROOM + String.Format("/GetStaffAssignedPortals?schoolId={0}&yearId={1}&studentId={2}",
                                Globals.SelectedSchool.SchoolID, Globals.SelectedYear.Id, 0);
                        responseString = await ServiceCall(methodLocation);

                        if (!string.IsNullOrEmpty(responseString))
                        {
                            // Deserialization runs on a worker task and writes the captured local
                            // through the lambda. The await keeps portals from being read before
                            // it is assigned.
                            await Task.Run(() => portals = JsonConvert.DeserializeObject<List<StaffAssignedPortals>>(responseString, jsonSettings));
                        }

                        // The cache is written only after a call that did not throw. An empty
                        // response stores the empty list created above.
                        Globals.StaffAssignedPortal = portals;
                    }
                    catch (Exception ex)
                    {
                        // On failure the cache is left as it was, so the return below gives the
                        // earlier value, possibly null.
                        Utilities.DebugTrace(ex.Message);
                    }
                }
            }
            return Globals.StaffAssignedPortal;
        }

        /// <summary>
        /// Loads the summary for the selected student and year, passing the user's id and type so
        /// the service can shape the result per user.
        /// </summary>
        public async Task<StudentSummary> GetStudentSummary()
        {
            string responseString;
            StudentSummary summary = new StudentSummary();
            try
            {
                var methodLocation = SERVICEURI + STUDENT + String.Format("/GetStudentSummary?studentId={0}", Globals.SelectedStudent.Id) +
                        String.Format("&yearId={0}", Globals.SelectedYear.Id) + String.Format("&userId={0}", Globals.User.Id) + 
                        String.Format("&userType={0}", Globals.User.UserType);
                responseString = await ServiceCall(methodLocation);

                if (!string.IsNullOrEmpty(responseString))
                {
                    // An empty response leaves the default StudentSummary created above, with no
                    // error markers set.
                    await Task.Run(() => summary = JsonConvert.DeserializeObject<StudentSummary>(responseString, jsonSettings));
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);

                // On failure both summary fields carry the text "Error", so a screen shows a
                // visible marker instead of blank values.
                summary = new StudentSummary() { MealServiceSummary = "Error", FeesandBillsSummary = "Error" };
            }

            return summary;
        }

        /// <summary>
        /// Loads full details for the selected student. An empty response returns a default object,
        /// and a failure returns one marked "Error" in two fields.
        /// </summary>
        public async Task<StudentDetails> GetStudentDetails()
        {
            string responseString;
            var details = new StudentDetails();

            try
            {
                var methodLocation = SERVICEURI + STUDENT + String.Format("/GetStudentDetails?studentId={0}", Globals.SelectedStudent.Id) + 
                                     String.Format("&yearId={0}", Globals.SelectedYear.Id) + String.Format("&userId={0}", Globals.User.Id);
                // The query always asks for enrollments, contacts and siblings to be included by
                // setting the skip flag to false.
                methodLocation += "&skipEnrollmentsContactsSiblings=false";

                responseString = await ServiceCall(methodLocation);

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => details = JsonConvert.DeserializeObject<StudentDetails>(responseString, jsonSettings));
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);

                details = new StudentDetails() { CellPhone = "Error", CurrentLocationCourse = "Error" };
            }

            return details;
        }

        /// <summary>
        /// Fetches the selected student's schedule. The flags are formatted by String.Format as
        /// True or False in the query. A userId of -2 means "use the signed-in user", and other
        /// values, including 0, are sent unchanged.
        /// </summary>
        public async Task<List<StudentSchedule>> GetStudentSchedule(int viewOption = 3, 
                                bool includeAttendance = false, bool includeReportCardGrades = false, bool isProgress = false, int userId = -2, bool includeDropped = false)
        {
            string responseString;
            var schedule = new List<StudentSchedule>();
            
            try
            {
                // -2 works as the "not supplied" marker because the parameter is a non-nullable
                // int.
                if (userId == -2)
                    userId = Globals.User.Id;

                var methodLocation = SERVICEURI + STUDENT + String.Format("/GetStudentSchedule?studentId={0}", Globals.SelectedStudent.Id) +
                        String.Format("&yearId={0}", Globals.SelectedYear.Id) + String.Format("&viewOption={0}", viewOption) + 
		                String.Format("&includeAttendance={0}", includeAttendance) + String.Format("&includeReportCardGrades={0}", includeReportCardGrades) + 
		                String.Format("&IsProgressGrades={0}", isProgress) + String.Format("&userId={0}", userId) + 
                        String.Format("&includeDropped={0}", includeDropped);

                responseString = await ServiceCall(methodLocation);

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => schedule = JsonConvert.DeserializeObject<List<StudentSchedule>>(responseString, jsonSettings));
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);

                // On failure the list holds one placeholder course, so a bound list shows the
                // error text as a row instead of staying empty.
                schedule.Add(new StudentSchedule() { Course = "Error getting schedules", AbbreviatedTitle = "Error" });
            }

            return schedule;
        }

        /// <summary>
        /// Returns the schools for the selected year for student search, with an "All" entry
        /// (SchoolId 0) first when the service answered. For V10 district logins the list is
        /// narrowed to entries whose YearDescription matches the year's AYIdentifier.
        /// </summary>
        public async Task<List<SchoolYear>> GetStudentSearchSchoolByYearId()
        {
            string responseString;
            var schools = new List<SchoolYear>();
            
            try
            {
                var methodLocation = SERVICEURI + STUDENT + String.Format("/GetStudentSearchSchoolByYearId?YearId={0}", Globals.SelectedYear.Id);
                responseString = await ServiceCall(methodLocation);

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => schools = JsonConvert.DeserializeObject<List<SchoolYear>>(responseString, jsonSettings));

                    // The "All" row is inserted only when the response was non-empty. Its
                    // YearDescription uses the same field the V10 filter below compares against,
                    // so it survives that filter.
                    schools.Insert(0, new SchoolYear { SchoolId = 0, SchoolName = "All",
                        YearDescription = Globals.DistrictLogin.V10 ? Globals.SelectedYear.AYIdentifier : Globals.SelectedYear.Description});
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            // Worked case: with V10 set and AYIdentifier "A", a school whose YearDescription is
            // "B" is dropped, while "All" (given "A" above) stays. Without V10 the whole list,
            // including "All", is returned.
            return Globals.DistrictLogin.V10 ? 
                schools.Where(s => s.YearDescription == Globals.SelectedYear.AYIdentifier).ToList() 
                : schools;
        }

        /// <summary>
        /// Posts the search fields as JSON and passes the results, or a single error row, through
        /// Utilities.SetupSearchResults with the given preferences before returning them.
        /// </summary>
        public async Task<List<StudentSearchResult>> GetStudentsBySearchCriteria(string studentNumber, string lastName, string firstName, string schoolId, GeneralPreferences preferences, bool viewAllStudentInThisSchoolYear)
        {
            string responseString;
            var students = new List<StudentSearchResult>();
            string methodLocation;
            string postData;

            try
            {
                methodLocation = "";
                methodLocation = SERVICEURI + STUDENT + "/GetStudentsBySearchCriteria";
                // Null name and number fields become empty strings in the body, while schoolId is
                // serialized as given. The other criteria are fixed: course "0", status "All",
                // list -1, no enrollment date, no homerooms.
                postData = JsonConvert.SerializeObject(new StudentSearchCriteria
                {
                    courseId = "0",
                    yearId = Globals.SelectedYear.Id,
                    studentNumber = studentNumber ?? "",
                    lastName = lastName ?? "",
                    firstName = firstName ?? "",
                    schoolId = schoolId,
                    status = "All",
                    listId = -1,
                    enrollmentDate = null,
                    getStudentHomerooms = false,
                    viewAllStudentInThisSchoolYear = viewAllStudentInThisSchoolYear
                });
                // Passing postData selects the overload of ServiceCall that sends a request body,
                // unlike the query-only calls elsewhere in this class.
                responseString = await ServiceCall(methodLocation, postData);

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => students = JsonConvert.DeserializeObject<List<StudentSearchResult>>(responseString, jsonSettings));
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);

                // The error row uses StudentNumber "0" and LastName "Error", so it still flows
                // through SetupSearchResults like a normal result.
                students.Add(new StudentSearchResult() { StudentNumber = "0", LastName = "Error" });
            }
            
            // This call sits outside the try block, so any exception it raises reaches the caller
            // instead of being traced here.
            students = await Utilities.SetupSearchResults(students, preferences);

            return students;
        }

        /// <summary>
        /// Fetches several students in one request when given more than one id, or uses GetStudent
        /// for a single id. An empty or null array throws inside the try, is traced, and yields an
        /// empty list.
        /// </summary>
        public async Task<List<Student>> GetStudents(int[] ids)

        {
            string responseString;
            var students = new List<Student>();

            try
            {
                // Only arrays of two or more ids use the bulk call. Length 1, and also length 0,
                // fall to the else branch.
                if (ids.Length > 1)
                {
                    var methodLocation = SERVICEURI + "Student/GetStudents";
                    
                    //Build an array of entered IDs
                    StringBuilder sb = new StringBuilder("[");
                    // Each id is followed by a comma, so ids 4, 7 and 9 build "[4,7,9," before the
                    // trailing comma is removed and the bracket closed, giving "[4,7,9]".
                    foreach (int studentId in ids)
                        sb.Append(studentId.ToString() + ",");
                    //Remove the trailing comma
                    sb.Remove(sb.Length - 1, 1);
                    //Close the array
                    sb.Append("]");
                    // The hand-built array becomes the request body; the ids are not placed in the
                    // URL.
                    var postData = sb.ToString();

                    Utilities.DebugTrace("postData: " + postData);

                    responseString = await ServiceCall(methodLocation, postData); 
                    // An empty bulk response leaves the list empty without any error entry.
                    if (!string.IsNullOrEmpty(responseString))
                        await Task.Run(() => students = JsonConvert.DeserializeObject<List<Student>>(responseString, jsonSettings));
                }
                else
                {
                    //We just got the one, so build it out the old way.
                    Student student = await GetStudent(ids[0]);
                    // The single fetched student is added even when GetStudent returned its
                    // default object after an empty response or failure.
                    students.Add(student);
                }

            }
            catch (Exception ex)
            {
                // Failures from either branch end here, and whatever the list held at that point
                // is returned.
                Utilities.DebugTrace("Error getting students by IDs: " + ex.Message);
            }
            
            return students;
        }

        /// <summary>
        /// Fetches one student by id. The caller gets a default Student both when the response is
        /// empty and when the call fails, so the two cases cannot be told apart from the result.
        /// </summary>
        public async Task<Student> GetStudent(int studentId)
        {
            string responseString;
            var student = new Student();
            
            try
            {
                var methodLocation = SERVICEURI + STUDENT + String.Format("/GetStudent?id={0}", studentId);
                responseString = await ServiceCall(methodLocation);

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => student = JsonConvert.DeserializeObject<Student>(responseString, jsonSettings));
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("Error getting student by ID: " + ex.Message);
            }

            return student;
        }

        /// <summary>
        /// Unlike most methods here, the student comes from the argument, not
        /// Globals.SelectedStudent. The request always sets isMobile to true.
        /// </summary>
        public async Task<List<Announcement>> GetStudentsNewAnnouncements(int studentId)
        {
            string responseString;
            var announcements = new List<Announcement>();

            try
            {
                var methodLocation = SERVICEURI + STUDENT + String.Format("/GetStudentsNewAnnouncements?studentId={0}", studentId) +
                                    String.Format("&yearId={0}", Globals.SelectedYear.Id) + String.Format("&isMobile=true");
                responseString = await ServiceCall(methodLocation);

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => announcements = JsonConvert.DeserializeObject<List<Announcement>>(responseString, jsonSettings));
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            return announcements;
        }

        /// <summary>
        /// Fetches announcements for the selected student as of the given date, with isMobile set
        /// to false in the request.
        /// </summary>
        public async Task<List<Announcement>> GetStudentAnnouncements(DateTime currentDate)
        {
            // The quoted slashes in {3:M'/'d'/'yy} are literal, so the current culture's date
            // separator is not used. Month 3, day 5, two-digit year 24 gives 3/5/24 with no zero
            // padding.
            const string methodList = "/GetStudentAnnouncements?studentId={0}&yearId={1}&userId={2}&currentDate={3:M'/'d'/'yy}&isMobile=false";

            string responseString;
            var announcements = new List<Announcement>();

            try
            {
                var methodLocation = SERVICEURI + STUDENT + String.Format(methodList, Globals.SelectedStudent.Id, Globals.SelectedYear.Id, Globals.User.Id, currentDate);
                responseString = await ServiceCall(methodLocation);

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => announcements = JsonConvert.DeserializeObject<List<Announcement>>(responseString, jsonSettings));
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            return announcements;
        }

        /// <summary>
        /// Fetches staff announcements for the signed-in user and selected school as of the given
        /// date.
        /// </summary>
        public async Task<List<Announcement>> GetStaffAnnouncements(DateTime currentDate)
        {
            // This template pads the date to two-digit month and day and a four-digit year, a
            // different shape from the student announcement request above.
            const string methodList = "/GetStaffAnnouncements?userId={0}&schoolId={1}&yearId={2}&currentDate={3:MM/dd/yyyy}&isMobile=true";

            string responseString;
            var announcements = new List<Announcement>();

            try
            {
                // InvariantCulture makes the unquoted slashes in MM/dd/yyyy come out as "/"
                // whatever the device culture is. Month 3, day 5 gives 03/05 followed by the full
                // year.
                var methodLocation = SERVICEURI + STUDENT + String.Format(CultureInfo.InvariantCulture, methodList, Globals.User.Id, Globals.SelectedSchool.SchoolID, Globals.SelectedYear.Id, currentDate);

                responseString = await ServiceCall(methodLocation);

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => announcements = JsonConvert.DeserializeObject<List<Announcement>>(responseString, jsonSettings));
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            return announcements;
        }

        /// <summary>
        /// Fetches transportation for the selected student, using the school of the student's
        /// current enrollment.
        /// </summary>
        public async Task<List<Transportation>> GetTransportation()
        {
            string responseString;
            var transportations = new List<Transportation>();
            
            try
            {
                var methodLocation = SERVICEURI + STUDENT + String.Format("/GetTransportation?studentId={0}", Globals.SelectedStudent.Id) +
                                     String.Format("&yearId={0}", Globals.SelectedYear.Id) + 
                                     String.Format("&schoolId={0}", Globals.SelectedStudent.CurrentEnrollment.SchoolId);
                responseString = await ServiceCall(methodLocation);

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => transportations = JsonConvert.DeserializeObject<List<Transportation>>(responseString, jsonSettings));
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);

                // On any failure the list holds one row whose Destination carries a readable
                // message, so the screen shows text instead of an empty list.
                transportations.Add(new Transportation() { Destination = "No transportation available for this student." });
            }

            return transportations;
        }

        /// <summary>
        /// Fetches assignments for the selected student. When siteSectionId is 0 the window is
        /// always today minus 30 days to today plus 30, replacing any dates passed in. For a
        /// non-zero section, dates left at their default are sent as DateTime's default value.
        /// </summary>
        public async Task<List<StudentAssignment>> GetStudentAssignments(int siteSectionId = 0, int termId = -1, 
                                                              DateTime startDate = new DateTime(), DateTime endDate = new DateTime())
        {
            string responseString;
            var assignments = new List<StudentAssignment>();
            
            // For a non-zero section the caller's dates are used as given, including the default
            // DateTime when none was supplied.
            if (siteSectionId == 0)
            {
                startDate = DateTime.Today.AddDays(-30);
                endDate = DateTime.Today.AddDays(30);
            }
            
            try
            {
                // Dates are cut to yyyy-MM-dd with a literal T00:00:00 appended, so any
                // time-of-day on the inputs is dropped. The SiteYearId comes from the current
                // enrollment, which must be non-null.
                var methodLocation = SERVICEURI + STUDENT + String.Format("/getStudentAssignments?studentId={0}", Globals.SelectedStudent.Id) +
                                     String.Format("&yearId={0}&siteSectionID={1}", Globals.SelectedYear.Id, siteSectionId) +
                                     String.Format("&startDate={0:yyyy-MM-dd}T00:00:00", startDate) + String.Format("&endDate={0:yyyy-MM-dd}T00:00:00", endDate) +
                                     String.Format("&TermId={0}", termId) + String.Format("&SiteYearId={0}", Globals.SelectedStudent.CurrentEnrollment.SiteYearId);
                
                responseString = await ServiceCall(methodLocation);

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => assignments = JsonConvert.DeserializeObject<List<StudentAssignment>>(responseString, jsonSettings));
                }
            }
            catch (Exception ex)
            {
                // The placeholder assignment is added before tracing, so callers see an error row
                // instead of an empty list.
                assignments.Add(new StudentAssignment() { Assignment = "Error getting assignments!" });
                Utilities.DebugTrace(ex.Message);
            }

            return assignments;
        }
        /// <summary>
        /// Same parameters, date window rules and query shape as GetStudentAssignments, but it asks
        /// for attachments. On failure it returns an empty list with no error row.
        /// </summary>
        public async Task<List<Attachment>> GetStudentAttachment(int siteSectionId = 0, int termId = -1,
                                                              DateTime startDate = new DateTime(), DateTime endDate = new DateTime())
        {
            string responseString;
            var assignmentAttachments = new List<Attachment>();

            if (siteSectionId == 0)
            {
                startDate = DateTime.Today.AddDays(-30);
                endDate = DateTime.Today.AddDays(30);
            }

            try
            {
                var methodLocation = SERVICEURI + STUDENT + String.Format("/getStudentAttachment?studentId={0}", Globals.SelectedStudent.Id) +
                                     String.Format("&yearId={0}&siteSectionID={1}", Globals.SelectedYear.Id, siteSectionId) +
                                     String.Format("&startDate={0:yyyy-MM-dd}T00:00:00", startDate) + String.Format("&endDate={0:yyyy-MM-dd}T00:00:00", endDate) +
                                     String.Format("&TermId={0}", termId) + String.Format("&SiteYearId={0}", Globals.SelectedStudent.CurrentEnrollment.SiteYearId);

                responseString = await ServiceCall(methodLocation);

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => assignmentAttachments = JsonConvert.DeserializeObject<List<Attachment>>(responseString, jsonSettings));
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("GetStudentAttachment-" + ex.Message);
            }

            return assignmentAttachments;
        }
        /// <summary>
        /// Fetches the selected student's attendance for the year. The flag is sent as True or
        /// False to choose whether all attendance codes are included.
        /// </summary>
        public async Task<List<Attendance>> GetStudentAttendance(bool showAllAttendanceCodes = false)
        {
            string responseString;
            var attendance = new List<Attendance>();
            
            try
            {
                var methodLocation = SERVICEURI + STUDENT + String.Format("/GetStudentAttendance?studentId={0}", Globals.SelectedStudent.Id) +
                                     String.Format("&yearId={0}", Globals.SelectedYear.Id);
                methodLocation += String.Format("&showAllAttendanceCodes={0}", showAllAttendanceCodes);

                responseString = await ServiceCall(methodLocation);

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => attendance = JsonConvert.DeserializeObject<List<Attendance>>(responseString, jsonSettings));
                    // Each record's SetComment runs once after deserialization, and only when a
                    // non-empty response was received.
                    foreach (Attendance att in attendance)
                    {
                        att.SetComment();
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("GetStudentAttendance-" + ex.Message);
            }

            return attendance;
        }

        /// <summary>
        /// Fetches report card terms for a site year. A siteYearId of 0 falls back to the current
        /// enrollment's, and stays 0 when the student has no enrollment.
        /// </summary>
        public async Task<List<ReportCardTerm>> GetReportCardTerms(bool includesProgress = false, int siteYearId = 0)
        {
            string responseString;
            var terms = new List<ReportCardTerm>();
            
            try
            {
                // The null check lets this method still make a request, with site year 0, for a
                // student without a current enrollment.
                if (siteYearId == 0 && Globals.SelectedStudent.CurrentEnrollment != null)
                {
                    siteYearId = Globals.SelectedStudent.CurrentEnrollment.SiteYearId;
                }

                // blnIncludeTerms is always true, and includesProgress reaches the service as True
                // or False.
                var methodLocation = SERVICEURI + STUDENT + String.Format("/GetReportCardTerms?SiteYearId={0}", siteYearId) +
                                    String.Format("&IsprogressGrades={0}", includesProgress) + "&blnIncludeTerms=true";

                responseString = await ServiceCall(methodLocation);

                if (!string.IsNullOrEmpty(responseString))
                {
                   await Task.Run(() => terms = JsonConvert.DeserializeObject<List<ReportCardTerm>>(responseString, jsonSettings));
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("GetReportCardTerms - " + ex.Message);
            }

            return terms;
        }

        /// <summary>
        /// Fetches behavior records for the selected student, year and user. An empty list is
        /// returned for both an empty response and a failure.
        /// </summary>
        public async Task<List<Behavior>> GetStudentDiscipline()
        {
            string responseString;
            var discipline = new List<Behavior>();
            
            try
            {
                var methodLocation = SERVICEURI + STUDENT + String.Format("/GetStudentDiscipline?studentId={0}", Globals.SelectedStudent.Id) +
                                     String.Format("&yearId={0}", Globals.SelectedYear.Id) + String.Format("&userId={0}", Globals.User.Id);
                responseString = await ServiceCall(methodLocation);

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => discipline = JsonConvert.DeserializeObject<List<Behavior>>(responseString, jsonSettings));
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("GetStudentDiscipline-" + ex.Message);
            }

            return discipline;
        }

        /// <summary>
        /// Fetches fee and billing entries for the selected student, year and user, returning an
        /// empty list on failure.
        /// </summary>
        public async Task<List<FeesAndBilling>> GetFeesAndBilling()
        {
            string responseString;
            var feeBilling = new List<FeesAndBilling>();
            
            try
            {
                var methodLocation = SERVICEURI + STUDENT + String.Format("/GetFeesAndBilling?studentId={0}", Globals.SelectedStudent.Id) +
                                     String.Format("&yearId={0}", Globals.SelectedYear.Id) + String.Format("&userId={0}", Globals.User.Id);
                responseString = await ServiceCall(methodLocation);

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => feeBilling = JsonConvert.DeserializeObject<List<FeesAndBilling>>(responseString, jsonSettings));
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace("GetFeesAndBilling-" + ex.Message);
            }

            return feeBilling;
        }

        /// <summary>
        /// Fetches meal service records from the CLASSROOM controller. The request needs the
        /// student's current enrollment for the siteYearId value.
        /// </summary>
        public async Task<List<MealService>> GetMealServices()
        {
            string responseString;
            var meals = new List<MealService>();
            
            try
            {
                var methodLocation = SERVICEURI + CLASSROOM + String.Format("/GetMealServices?studentId={0}", Globals.SelectedStudent.Id) +
                                     String.Format("&yearId={0}", Globals.SelectedYear.Id) +
                                     String.Format("&siteYearId={0}", Globals.SelectedStudent.CurrentEnrollment.SiteYearId);
                responseString = await ServiceCall(methodLocation);

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => meals = JsonConvert.DeserializeObject<List<MealService>>(responseString, jsonSettings));
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            return meals;
        }

        /// <summary>
        /// Fetches the lunch menu across the whole selected year, from its StartDate to its
        /// EndDate, for the student's current site year.
        /// </summary>
        public async Task<List<MealServiceMenu>> GetMothlyLunchMenu()
        {
            string responseString;
            var menu = new List<MealServiceMenu>();
            
            try
            {
                var methodLocation = SERVICEURI + STUDENT + String.Format("/GetMothlyLunchMenu?studentId={0}", Globals.SelectedStudent.Id) + 
                                     String.Format("&siteYearId={0}", Globals.SelectedStudent.CurrentEnrollment.SiteYearId) +
                                     String.Format("&startDate={0:yyyy-MM-ddTHH:mm:ss}", Globals.SelectedYear.StartDate) + String.Format("&endDate={0:yyyy-MM-ddTHH:mm:ss}", Globals.SelectedYear.EndDate);
                responseString = await ServiceCall(methodLocation);

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => menu = JsonConvert.DeserializeObject<List<MealServiceMenu>>(responseString, jsonSettings));
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            return menu;
        }

        /// <summary>
        /// Fetches documents for the selected student and year. The flag is sent as True or False
        /// and chooses whether documents for the entire family are included.
        /// </summary>
        public async Task<List<StudentDocument>> GetStudentDocuments(bool showEntireFamilyDocuments = false)
        {
            string responseString;
            var documents = new List<StudentDocument>();
            
            try
            {
                var methodLocation = SERVICEURI + STUDENT + String.Format("/GetStudentDocuments?studentId={0}", Globals.SelectedStudent.Id) +
                                     String.Format("&yearId={0}", Globals.SelectedYear.Id);
                methodLocation += String.Format("&ShowDocumentsEntireFamily={0}", showEntireFamilyDocuments);
                responseString = await ServiceCall(methodLocation);

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => documents = JsonConvert.DeserializeObject<List<StudentDocument>>(responseString, jsonSettings));
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            return documents;
        }

        /// <summary>
        /// Fetches one attachment by id for the named screen. Both strings are placed in the query
        /// exactly as given.
        /// </summary>
        public async Task<Attachment> GetAttachment(string attachmentId, string screenName)
        {
            string responseString;
            var attachment = new Attachment();

            try
            {
                var methodLocation = SERVICEURI + "Student/GetAttachment?attachmentId=" + attachmentId + "&screenName=" + screenName;
                responseString = await ServiceCall(methodLocation);

                if (!string.IsNullOrEmpty(responseString))
                {
                    await Task.Run(() => attachment = JsonConvert.DeserializeObject<Attachment>(responseString, jsonSettings));
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            return attachment;
        }

        /// <summary>
        /// Fetches a file by the FileID of the given attachment. On success the deserialized object
        /// replaces the argument. On an empty response or a failure, the same object that was
        /// passed in is returned unchanged.
        /// </summary>
        public async Task<CourseAndTeacherProfileAttachment> GetAttachmentFile(CourseAndTeacherProfileAttachment attachment)
        {
            string responseString;

            try
            {
                var methodLocation = SERVICEURI + STUDENT + string.Format("/getAttachmentFile?fileId={0}", attachment.FileID);
                responseString = await ServiceCall(methodLocation);

                if (!string.IsNullOrEmpty(responseString))
                {
                   // Reassigning the parameter inside the lambda is what makes the method return
                   // the new object; the caller's own variable is not changed.
                   await Task.Run(() => attachment = JsonConvert.DeserializeObject<CourseAndTeacherProfileAttachment>(responseString, jsonSettings));
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            return attachment;
        }

        /// <summary>
        /// Returns the attachment as a string taken straight from the response, with its first and
        /// last characters removed. An empty string is returned when the request itself fails.
        /// </summary>
        public async Task<string> GetCommunicationLogAttachment(int attachmentId, bool massEmailAttachment)
        {
            string result = "";

            try
            {
                var methodLocation = SERVICEURI + CLASSROOM + string.Format("/GetCommunicationLogAttachment?attachmentId={0}&massEmailAttachment={1}", attachmentId, massEmailAttachment);
                result = await ServiceCall(methodLocation);
                // Removes exactly one character from each end, so a seven-character response
                // yields its middle five. If the response is null or shorter than two characters
                // this throws, and the catch returns the value assigned on the line above.
                result = result.Substring(1, result.Length - 2);
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }

            return result;
        }
    }
}
