// Part of the server stand-in (see Program.cs): a user's students, enrollments, alerts and online
// registration state.
using Newtonsoft.Json.Linq;

namespace Student360Mobile.Stubs.Server
{
    public partial class Routes
    {
        void Students()
        {
            Get("Student/GetParentAssignedStudents", r => new JArray(r.UserType == 1 ? new JObject[0]
                : S.StudentIds(r.User).Select(id => S.StudentOut(id, r.I("yearId"))).Where(s => s?["CurrentEnrollment"]?.Type == JTokenType.Object)));
            // A year without enrolment answers JSON null, which the app reads as "not enrolled".
            Get("Student/GetStudentEnrollment", r => S.CanSee(r.User, r.I("studentId")) ? (JToken)S.Enrollment(r.I("studentId"), r.I("academicYearId")) ?? JValue.CreateNull() : null);
            Post("Student/GetStudentEnrollmentsByStudentIds", r => new JArray(r.Ids.Where(id => S.CanSee(r.User, id))
                .Select(id => S.Enrollment(id, r.I("yearId"))).Where(e => e != null)));
            Get("Student/GetStudent", r => S.CanSee(r.User, r.I("id")) ? S.StudentOut(r.I("id"), (int)S.DefaultYear["Id"]) : null);
            Post("Student/GetStudents", r => new JArray(r.Ids.Where(id => S.CanSee(r.User, id)).Select(id => S.StudentOut(id, (int)S.DefaultYear["Id"]))));

            // Body: [student ids]. Alerts in force on currentDate.
            Post("Student/GetStudentAlerts", r =>
            {
                var ids = r.Ids.Where(id => S.CanSee(r.User, id)).ToArray();
                var day = r.D("currentDate").Date;
                return new JArray(S.T("alerts").Where(a => ids.Contains((int)a["StudentId"]) && Store.D(a["StartDate"]) <= day && Store.D(a["EndDate"]) >= day));
            });

            // The user's own family and those that list the user among their parents (_userIds).
            Get("Student/GetOnlineRegistrationFamilies", r => new JArray(S.T("orFamilies").Where(f => ((int)f["FamilyId"] == (int)r.User["FamilyId"] || Store.Ints(f["_userIds"]).Contains(r.UserId))
                && (int)f["_yearId"] == r.I("yearId"))));
            Get("Student/GetOnlineRegistrationStatus", r => (string)S.T("orFamilies").FirstOrDefault(f => (int)f["FamilyId"] == (int)r.User["FamilyId"] && (int)f["_yearId"] == r.I("yearId"))?["Status"] ?? "");
            Get("Student/GetORYears", r => new JArray(S.T("years").Where(y => (bool?)y["OnlineRegistration"] == true && (S.Year(r.I("YearId")) is not JObject from || Store.D(y["StartDate"]) >= Store.D(from["StartDate"])))
                .Select(y => S.YearFor(null, y))), Auth.None);
            // V9: the years open for online registration; with allowUserToAddStudent, those a family may add a student in.
            Get("Student/GetOnlineRegistrationYears", r => new JArray(S.T("years").Where(y => (bool?)y["OnlineRegistration"] == true
                && (!r.B("allowUserToAddStudent") || (bool?)y["OpenForRegistration"] == true)).Select(y => S.YearFor(r.User, y))));
        }
    }
}
