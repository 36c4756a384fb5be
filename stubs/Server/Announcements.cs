// Part of the server stand-in (see Program.cs): district, school and class announcements, and
// stored attachments.
using Newtonsoft.Json.Linq;

namespace Student360Mobile.Stubs.Server
{
    public partial class Routes
    {
        void Announcements()
        {
            Get("Student/GetStudentsNewAnnouncements", r => new JArray(StudentAnnouncements(r.User, r.I("studentId"), r.I("yearId"), S.Today)
                .Where(a => (bool?)a["IsNewAnnouncement"] == true || (bool?)a["ShowDaily"] == true)));
            Get("Student/GetStudentAnnouncements", r => new JArray(StudentAnnouncements(r.User, r.I("studentId"), r.I("yearId"), r.D("currentDate").Date)));
            Get("Student/GetStaffAnnouncements", r =>
            {
                var day = r.D("currentDate").Date;
                var schools = S.StaffSchools(r.User);
                return new JArray(S.T("announcements").Where(a => (bool?)a["_staff"] == true && Current(a, r.I("yearId"), day)
                    && ((int?)a["_schoolId"] ?? 0) is var sc && (sc == 0 || (sc == r.I("schoolId") && schools.Contains(sc)))).Select(a => AnnouncementOut(a, null)));
            });
            // V9 opens a communication-log attachment by its document id.
            Get("Student/GetAttachment", r => r.Q("screenName") == "Communication Log"
                ? S.T("commLogAttachments").Where(a => (int?)a["DocumentId"] == r.I("attachmentId")).Select(a => new JObject { ["FileName"] = a["FileName"], ["DocumentBase64"] = a["MyFileBase64String"] }).FirstOrDefault()
                : r.Q("screenName") != "/studentdocuments" ? S.ById("attachments", r.I("attachmentId"))
                : S.T("documents").Where(d => (string)d["DocumentId"] == r.Q("attachmentId") && S.CanSee(r.User, (int)d["_studentId"])).Select(d => new JObject
                {
                    ["DocumentName"] = d["FileName"], ["FileName"] = d["FileName"], ["DocumentMimeType"] = d["FileMimeType"], ["DocumentBase64"] = d["_file"] ?? d["FileBase64"],
                }).FirstOrDefault());
        }

        bool Current(JObject a, int yearId, DateTime day) =>
            ((int?)a["_yearId"] ?? 0) is var y && (y == 0 || y == yearId) && Store.D(a["StartDate"]) <= day && Store.D(a["EndDate"]) >= day;

        /// <summary>Announcements a parent or student sees for one student: district-wide, the student's school, or a class the student takes.</summary>
        IEnumerable<JObject> StudentAnnouncements(JObject user, int studentId, int yearId, DateTime day)
        {
            if (!S.CanSee(user, studentId))
                return new JObject[0];
            var school = (int?)S.EnrollmentRow(studentId, yearId)?["SchoolId"] ?? 0;
            var sections = S.Sections(studentId, yearId).Select(s => (int)s["Id"]).ToArray();
            var forParents = (int)user["UserType"] != 3;
            var student = S.ById("students", studentId);
            return S.T("announcements").Where(a => Current(a, yearId, day)
                    && (bool?)a[forParents ? "IsValidForParents" : "IsValidForStudents"] == true
                    && ((int?)a["_schoolId"] ?? 0) is var sc && (sc == 0 || sc == school)
                    && ((int?)a["_sectionId"] ?? 0) is var se && (se == 0 || sections.Contains(se)))
                .Select(a => AnnouncementOut(a, student));
        }

        JObject AnnouncementOut(JObject a, JObject student)
        {
            var o = (JObject)a.DeepClone();
            var school = S.School((int?)a["_schoolId"] ?? 0);
            o["SchoolName"] = school?["SchoolName"] ?? S.Settings["DistrictName"];
            var section = S.ById("sections", (int?)a["_sectionId"] ?? 0);
            if (section != null)
            {
                o["Course"] = section["CourseName"];
                o["Teacher"] = $"{section["TeacherFirstName"]} {section["TeacherLastName"]}";
            }
            if (student != null)
            {
                o["StudentName"] = $"{student["FirstName"]} {student["LastName"]}";
                o["StudentBirthDate"] = student["DateOfBirth"];
            }
            return o;
        }
    }
}
