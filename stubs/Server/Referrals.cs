// Part of the server stand-in (see Program.cs): classroom behavior referrals of a V9 district - their lookups,
// the referrals a staff member enters on a student, their status changes and notes.
using Newtonsoft.Json.Linq;

namespace Student360Mobile.Stubs.Server
{
    public partial class Routes
    {
        static readonly Dictionary<string, string> referralStatus = new Dictionary<string, string>
        {
            ["1"] = "In Progress", ["2"] = "Submitted to Admin", ["5"] = "Accepted", ["7"] = "Classroom Action", ["8"] = "No Action Needed", ["9"] = "Rejected"
        };

        void Referrals()
        {
            Get("Counselor/GetDisciplineReferralPlacesLookup", r => S.Arr("referralPlaces"));
            Get("Student/GetDisciplineReferralFunctionalMotivationLookup", r => S.Arr("referralMotivations"));
            Get("Counselor/GetDisciplineReferralIncidentLookup", r => S.Arr("referralIncidents"));
            // The courses the student takes in the year (Id = the course's Id as text).
            Get("Classroom/GetClsssroomDisciplineReferralCourses", r => new JArray(S.Sections(r.I("studentId"), r.I("yearId"))
                .Where(s => (int)s["SchoolId"] == r.I("schoolId")).Select(s => new JObject { ["Id"] = ((int)s["Course_ID"]).ToString(), ["Code"] = s["CourseNumber"], ["CodeDescription"] = s["CourseName"] })));

            // The year and school's referrals on the student: the user's own, or everybody's with showAllStaffEntries (PD_VER).
            Get("Counselor/GetClassroomDisciplineReferrals", r => new JArray(S.T("referrals").Where(d => (int)d["_yearId"] == r.I("yearId") && (int)d["_schoolId"] == r.I("schoolId")
                    && (int)d["StudentId"] == r.I("studentId") && S.CanSee(r.User, (int)d["StudentId"])
                    && ((int)d["ReferredByUserId"] == r.UserId || r.B("showAllStaffEntries") && HasPermission(r, "PD_VER")))
                .OrderByDescending(d => Store.D(d["Date"]))));
            // Body: ClassroomDisciplineReferralDTO[] (Id 0 = new); StatusId sets the status.
            Post("Counselor/SaveClassroomDisciplineReferral", r =>
            {
                var ids = new List<int>();
                foreach (JObject d in r.Json)
                {
                    var student = S.ById("students", (int)d["StudentId"]);
                    if (student == null || !S.CanSee(r.User, (int)student["Id"]))
                        continue;
                    var old = S.ById("referrals", (int?)d["Id"] ?? 0);
                    d["Id"] = old != null ? (int)old["Id"] : NextId("referrals", 90100);
                    d["ReferredByUserId"] = old?["ReferredByUserId"] ?? r.UserId;
                    d["StaffId"] = old?["StaffId"] ?? r.User["MemberId"];
                    d["StaffName"] = old?["StaffName"] ?? $"{r.User["FirstName"]} {r.User["LastName"]}";
                    d["Status"] = referralStatus.TryGetValue((string)d["StatusId"] ?? "1", out var status) ? status : (string)old?["Status"];
                    d["Location"] = (string)S.T("referralPlaces").FirstOrDefault(p => (string)p["Id"] == (string)d["LocationId"])?["CodeDescription"];
                    foreach (var k in new[] { "StudentNumber", "FirstName", "MiddleName", "LastName", "NickName" })
                        d[k] = student[k];
                    d["Site"] = S.School(r.I("schoolId"))?["SchoolName"];
                    d["Year"] = S.Year(r.I("yearId"))?["AYIdentifier"];
                    d["_yearId"] = r.I("yearId");
                    d["_schoolId"] = r.I("schoolId");
                    d.Remove("lineBreakMode");
                    old?.Remove();
                    S.Arr("referrals").Add(d);
                    ids.Add((int)d["Id"]);
                }
                return new Raw(string.Join(",", ids));
            });
            Get("Classroom/DeleteClassroomDisciplineReferral", r =>
            {
                var d = S.ById("referrals", r.I("referralId"));
                if (d == null || (int)d["ReferredByUserId"] != r.UserId)
                    return false;
                d.Remove();
                foreach (var n in S.T("referralNotes").Where(n => (int)n["_referralId"] == r.I("referralId")).ToList())
                    n.Remove();
                return true;
            });

            Get("Classroom/GetClsssroomDisciplineReferralNotes", r => new JArray(S.T("referralNotes").Where(n => (int)n["_referralId"] == r.I("disciplineReferralId"))));
            Post("Classroom/SaveClsssroomDisciplineReferralNotes", r =>
            {
                var d = S.ById("referrals", r.I("disciplineReferralId"));
                if (d == null || !S.CanSee(r.User, (int)d["StudentId"]))
                    return new Raw("");
                foreach (JObject n in r.Json)
                {
                    n["Id"] = NextId("referralNotes", 90500);
                    n["_referralId"] = d["Id"];
                    n["EntryType"] = (string)d["Status"] == "Closed" ? "Admin Comment" : "Note";
                    n["User"] = $"{r.User["FirstName"]} {r.User["LastName"]}";
                    n["StatusId"] = int.TryParse((string)d["StatusId"], out var s) ? s : 0;
                    S.Arr("referralNotes").Add(n);
                }
                return new Raw("");
            });
        }
    }
}
