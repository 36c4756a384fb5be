// Part of the server stand-in (see Program.cs): what a staff login lands on (My Classes, staff e-forms),
// class attendance, student search, and a user's e-mail and notification preferences.
using Newtonsoft.Json.Linq;

namespace Student360Mobile.Stubs.Server
{
    public partial class Routes
    {
        void Staff()
        {
            Get("Classroom/GetMyClasses", r => new JArray(S.T("sections")
                .Where(s => (int)s["_teacherId"] == r.UserId && (int)s["YearId"] == r.I("yearId") && (int)s["SchoolId"] == r.I("schoolId"))
                .OrderBy(s => (string)s["StartTime"]).Select(s =>
                {
                    var y = S.Year((int)s["YearId"]);
                    return new JObject
                    {
                        ["Id"] = s["Id"], ["SSEC_ID"] = s["Id"], ["Course"] = s["CourseName"], ["SubjectCode"] = s["CourseNumber"], ["Section"] = s["CourseNumber"],
                        ["Meets"] = s["Meets"], ["PeriodNumber"] = int.TryParse((string)s["Meets"], out var period) ? period : 0, ["Term"] = s["Term"], ["Room"] = s["Room"],
                        ["Instructor"] = $"{s["TeacherLastName"]}, {s["TeacherFirstName"]}", ["TeacherId"] = r.User["_staffId"], ["Enrolled"] = Store.Ints(s["_students"]).Length,
                        ["AttendanceRequired"] = true, ["UsedForGrading"] = true, ["GradebookAccess"] = true, ["IsCurrentCourse"] = true,
                        ["StartDate"] = y["StartDate"], ["EndDate"] = y["EndDate"], ["AttendanceToday"] = S.IsSchoolDay(S.Today, (int)y["Id"]) && Store.Meets(s, S.Today),
                    };
                })));
            Get("Admin/CheckForAvailableStaffEForms", r =>
            {
                var open = S.T("eforms").Where(f => (int?)f["_staffUserId"] == r.UserId && (int)f["YearId"] == r.I("yearId") && (string)f["Status"] != "Submitted").ToList();
                var optional = open.Where(f => (bool?)f["Required"] != true).ToList();
                return new JObject { ["eFormsAvailable"] = open.Count - optional.Count, ["optionaleFormAvailable"] = optional.Count,
                    ["instanceId"] = string.Join(",", optional.Select(f => (string)f["InstanceId"])) };
            });

            // Class attendance: codes of the school, the roster with today's code per period (none for a student in the section's _noPeriods), saves into "attendance".
            Get("Counselor/GetAttendanceCodeLookup", r => new JArray(S.T("attendanceCodes").Where(c => ((int?)c["_schoolId"] ?? 0) is var sc && (sc == 0 || sc == r.I("schoolId")))));
            Get("Classroom/GetStudentsForAttendance", r =>
            {
                var section = S.ById("sections", r.I("siteSectionId"));
                if (section == null || (int)section["_teacherId"] != r.UserId)
                    return new Raw("null");
                var day = r.D("currentDate").Date;
                var period = int.TryParse((string)section["Meets"], out var p) ? p : 0;
                return new JArray(Store.Ints(section["_students"]).Select(id =>
                {
                    var st = S.StudentOut(id, r.I("yearId"));
                    var row = ClassAttendance(id, (int)section["Id"], day);
                    var code = row == null ? null : S.T("attendanceCodes").FirstOrDefault(c => (string)c["Code"] == (string)row["Code"]);
                    return new JObject
                    {
                        ["Id"] = id, ["StudentId"] = id.ToString(), ["StudentNumber"] = st["StudentNumber"], ["FirstName"] = st["FirstName"], ["MiddleName"] = st["MiddleName"],
                        ["LastName"] = st["LastName"], ["NickName"] = st["NickName"], ["Suffix"] = st["Suffix"], ["Grade"] = st["Grade"], ["siteSectionId"] = section["Id"],
                        ["V10Flag"] = S.V10, ["AttendanceTaken"] = row != null, ["AttendancePeriods"] = Store.Ints(section["_noPeriods"]).Contains(id) ? null : new JArray(new JObject
                        {
                            ["Id"] = id, ["Periods"] = "P" + period, ["PeriodValue"] = code?["Id"] ?? "", ["PeriodCode"] = code?["Code"] ?? "", ["siteSectionId"] = section["Id"],
                        }),
                    };
                }));
            });
            // Body: ClassroomAttendance[]; each period's PeriodValue is a code Id (V10) or a code. The default (present) code clears the day's entry.
            Post("Classroom/UpdateStudentAttendance", r =>
            {
                var section = S.ById("sections", r.I("siteSectionId"));
                if (section == null || (int)section["_teacherId"] != r.UserId)
                    return false;
                var day = r.D("attDate").Date;
                foreach (var st in r.Json)
                {
                    var id = (int)st["Id"];
                    if (!Store.Ints(section["_students"]).Contains(id))
                        continue;
                    var value = (string)st["AttendancePeriods"]?.FirstOrDefault()?["PeriodValue"] ?? "";
                    var code = S.T("attendanceCodes").FirstOrDefault(c => (string)c["Id"] == value || (string)c["Code"] == value);
                    ClassAttendance(id, (int)section["Id"], day)?.Remove();
                    if (code != null && (bool?)code["Default"] != true)
                        S.Arr("attendance").Add(new JObject
                        {
                            ["Id"] = NextId("attendance", 70500), ["StudentId"] = id, ["YearId"] = r.I("yearId"), ["Date"] = Store.Iso(day),
                            ["SectionId"] = section["Id"], ["Code"] = code["Code"], ["Description"] = code["CodeDescription"], ["Absent"] = (bool?)code["Tardy"] != true,
                            ["Tardy"] = (bool?)code["Tardy"] == true, ["_takenBy"] = r.UserId,
                        });
                }
                return true;
            });

            // Student search: students enrolled in the year at the school asked for (0 = any school of the user), by number and name starts.
            Post("Student/GetStudentsBySearchCriteria", r =>
            {
                var c = (JObject)r.Json;
                bool Starts(JToken v, string key) => ((string)v ?? "").StartsWith((string)c[key] ?? "", StringComparison.OrdinalIgnoreCase);
                var yearId = (int)c["yearId"];
                var school = int.TryParse((string)c["schoolId"], out var sc) ? sc : 0;
                return new JArray(S.StudentIds(r.User).Select(id => S.StudentOut(id, yearId)).Where(st => st?["CurrentEnrollment"]?.Type == JTokenType.Object
                        && (school == 0 || (int)st["CurrentEnrollment"]["SchoolId"] == school) && S.StaffSchools(r.User).Contains((int)st["CurrentEnrollment"]["SchoolId"])
                        && Starts(st["StudentNumber"], "studentNumber") && Starts(st["LastName"], "lastName") && Starts(st["FirstName"], "firstName"))
                    .Select(st => new JObject
                    {
                        ["StudentId"] = st["Id"], ["StudentNumber"] = st["StudentNumber"], ["FirstName"] = st["FirstName"], ["MiddleName"] = st["MiddleName"], ["LastName"] = st["LastName"],
                        ["NickName"] = st["NickName"], ["Suffix"] = st["Suffix"], ["FullName"] = st["FullName"], ["DisplayName"] = st["DisplayName"], ["Grade"] = st["Grade"],
                        ["DOB"] = st["DateOfBirth"], ["SchoolEnroll"] = st["SchoolName"], ["EnrollmentSchool"] = st["SchoolName"], ["EnrollmentId"] = st["CurrentEnrollment"]["Id"],
                        ["EnrollmentDate"] = st["EnrollDate"], ["EnrollmentStatus"] = "Active", ["CurrentEnrollment"] = st["CurrentEnrollment"],
                    }));
            });

            // E-mail: taken by another user?; saved on the signed-in user (GetUser reads it back).
            Get("Student/EmailAlreadyExists", r => S.T("users").Any(u => (int)u["Id"] != r.UserId && string.Equals((string)u["Email"], r.Q("email"), StringComparison.OrdinalIgnoreCase)));
            Get("Student/SaveUserEmail", r => { r.User["Email"] = r.Q("email"); return true; });

            // Notification preferences per user and student (notificationDefaults until saved); saving answers an empty body.
            Get("Student/GetStudentNotificationPrefernces", r => !Allowed(r) ? null : NotificationPrefs(r) ?? (JObject)S.Db["notificationDefaults"]);
            Post("Student/SetStudentNotificationPrefernces", r =>
            {
                if (!Allowed(r))
                    return "Not allowed";
                NotificationPrefs(r)?.Remove();
                var p = (JObject)r.Json;
                p["_userId"] = r.UserId;
                p["_studentId"] = r.I("studentId");
                S.Arr("notificationPrefs").Add(p);
                return null;
            });
            Get("Student/GetStudentPrimaryContacts", r => new JArray(!Allowed(r) ? new JObject[0] : S.T("users")
                .Where(u => (int)u["UserType"] == 2 && Store.Ints(u["_students"]).Contains(r.I("studentId"))).Select(u => new JObject
                {
                    ["Id"] = u["MemberId"], ["FirstName"] = u["FirstName"], ["MiddleName"] = u["MiddleName"], ["LastName"] = u["LastName"], ["Email"] = u["Email"],
                    ["ContactType"] = 1, ["Relationship"] = "Parent", ["PrimaryParent"] = true,
                })));
        }

        JObject ClassAttendance(int studentId, int sectionId, DateTime day) => S.T("attendance")
            .FirstOrDefault(a => (int)a["StudentId"] == studentId && (int)a["SectionId"] == sectionId && Store.D(a["Date"]).Date == day);

        JObject NotificationPrefs(Req r) => S.T("notificationPrefs").FirstOrDefault(p => (int)p["_userId"] == r.UserId && (int)p["_studentId"] == r.I("studentId"));
    }
}
