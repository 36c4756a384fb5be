// Part of the server stand-in (see Program.cs): academic years, school years, menu portals and
// user preferences.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Student360Mobile.Stubs.Server
{
    public partial class Routes
    {
        void Years()
        {
            Get("Student/GetUserYears", r => new JArray(UserYears(r.User).Select(y => S.YearFor(r.User, y))));
            Get("Student/GetDefaultYear", r => S.YearFor(r.User, S.DefaultYear));
            Post("Student/GetYearByIds", r => new JArray(r.Ids.Select(S.Year).Where(y => y != null).Select(y => S.YearFor(r.User, y))));
            Get("Student/GetUserSchoolYear", r => SchoolYears(r.User, 0));
            Get("Student/GetStudentSearchSchoolByYearId", r => SchoolYears(r.User, r.I("YearId")));

            Get("Student/GetParentStudentPortals", r => Portals(r, 0));
            Get("Student/GetParentAssignedPortals", r => Portals(r, r.I("studentId")));
            Get("Classroom/GetStaffAssignedPortals", r => new JArray(r.UserType != 1 ? new JObject[0]
                : S.T("staffPortals").Where(p => p["_users"] == null || Store.Ints(p["_users"]).Contains(r.UserId))));

            // Preferences are kept per user, page and student as JSON text; the reply is an array holding that text.
            Get("Student/GetUserPreferences", r =>
            {
                var p = Preference(r);
                return p == null ? new JArray() : new JArray(p["Value"].Type == JTokenType.String ? (string)p["Value"] : p["Value"].ToString(Formatting.None));
            });
            Post("Student/SaveUserPreferences", r =>
            {
                var p = Preference(r);
                if (p == null)
                    S.Arr("preferences").Add(p = new JObject { ["_userId"] = r.UserId, ["pageURL"] = r.Q("pageURL"), ["studentId"] = r.I("studentId") });
                p["Value"] = r.Json.First?.ToString();
                return true;
            });
        }

        JObject Preference(Req r) => S.T("preferences").FirstOrDefault(p => (int)p["_userId"] == r.UserId && (int)p["studentId"] == r.I("studentId")
            && string.Equals((string)p["pageURL"], r.Q("pageURL"), StringComparison.OrdinalIgnoreCase));

        /// <summary>Staff see every year; parents and students the years their students are enrolled in. Newest first.</summary>
        IEnumerable<JObject> UserYears(JObject user) => S.T("years")
            .Where(y => (int)user["UserType"] == 1 || S.StudentIds(user).Any(s => S.EnrollmentRow(s, (int)y["Id"]) != null))
            .OrderByDescending(y => Store.D(y["StartDate"]));

        JArray SchoolYears(JObject user, int yearId) => new JArray(
            from y in UserYears(user)
            where yearId == 0 || (int)y["Id"] == yearId
            from id in S.UserSchools(user, (int)y["Id"])
            let school = S.School(id)
            select new JObject
            {
                ["CalendarId"] = id, ["CurrentAttendanceDate"] = Store.Iso(S.Today), ["DisplayStudentAlertsOnAttendance"] = true,
                ["StartDate"] = y["StartDate"], ["EndDate"] = y["EndDate"], ["Restricted"] = false, ["SchoolCode"] = school["SchoolCode"],
                ["SchoolId"] = id, ["SchoolName"] = school["SchoolName"], ["SchoolType"] = school["SchoolType"], ["SchoolYearId"] = Store.SiteYear((int)y["Id"], id),
                ["State"] = S.Settings["State"], ["YearDescription"] = y["AYIdentifier"], ["YearId"] = y["Id"],
            });

        /// <summary>Menu portals for the user's type, shown for the year's place in time; with a student id, only for a student the user may see.</summary>
        JArray Portals(Req r, int studentId)
        {
            var year = S.Year(r.I("yearId")) ?? S.DefaultYear;
            var past = Store.D(year["EndDate"]) < S.Today;
            var future = Store.D(year["StartDate"]) > S.Today;
            if (studentId != 0 && !S.CanSee(r.User, studentId))
                return new JArray();
            return new JArray(S.T("portals").Where(p => Store.Ints(p["_userTypes"]).Contains(r.UserType)
                && (bool?)p[past ? "ShowonPastYear" : future ? "ShowonFutureYear" : "ShowonCurrentYear"] != false).OrderBy(p => (int?)p["TileOrder"]));
        }
    }
}
