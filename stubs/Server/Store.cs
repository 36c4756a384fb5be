// Part of the server stand-in (see Program.cs): the in-memory data, loaded from seed.json and never
// written back. Seed strings "today", "today+N", "today-N" become dates relative to the day the
// server starts; a year's "_offset" (0 = the current academic year, -1 = the one before) sets its
// dates and names. Fields whose names start with "_" are the store's own and never sent.
using System.Globalization;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Student360Mobile.Stubs.Server
{
    public class Session
    {
        public int UserId; // 0 = the directory's lookup login
        public DateTime Expires;
    }

    public class Store
    {
        public readonly JObject Db;
        readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();

        public Store(string path)
        {
            Db = Load(path);
            // Each area may keep its own data beside the main seed, in seed.AREA.json.
            foreach (var part in System.IO.Directory.GetFiles(Path.GetDirectoryName(Path.GetFullPath(path)), "seed.*.json").OrderBy(p => p))
                Db.Merge(Load(part), new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Concat });
            foreach (var v in Db.Descendants().OfType<JValue>().Where(v => v.Type == JTokenType.String).ToList())
            {
                var m = Regex.Match((string)v, @"^today([+-]\d+)?$");
                if (m.Success)
                    v.Value = Iso(Today.AddDays(m.Groups[1].Success ? int.Parse(m.Groups[1].Value) : 0));
            }
            var ay = Today.Month >= 8 ? Today.Year : Today.Year - 1;
            foreach (var y in T("years"))
            {
                var a = ay + ((int?)y["_offset"] ?? 0);
                var name = $"{a}-{a + 1}";
                y["StartDate"] = Iso(new DateTime(a, 8, 1));
                y["EndDate"] = Iso(new DateTime(a + 1, 7, 31));
                y["AYIdentifier"] = name;
                y["Description"] = name;
                y["Term"] = name;
            }
        }

        static JObject Load(string path)
        {
            using (var reader = new JsonTextReader(new StreamReader(path)) { DateParseHandling = DateParseHandling.None })
                return JObject.Load(reader);
        }

        public DateTime Today => DateTime.Today;
        /// <summary>True while a request for the V9 district is served: the same data, with the settings' V10 off.</summary>
        public bool V9;
        public JObject Settings => V9 ? new JObject((JObject)Db["districtSettings"]) { ["V10"] = false } : (JObject)Db["districtSettings"];
        public bool V10 => (bool?)Settings["V10"] ?? false;

        public static string Iso(DateTime d) => d.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
        public static DateTime? ParseDate(string s) => DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : (DateTime?)null;
        public static DateTime D(JToken t) => ParseDate((string)t) ?? DateTime.MinValue;
        public static int[] Ints(JToken t) => t?.Select(x => (int)x).ToArray() ?? new int[0];

        // Tables
        public JArray Arr(string name) => (JArray)(Db[name] ?? (Db[name] = new JArray()));
        public IEnumerable<JObject> T(string name) => Arr(name).Cast<JObject>();
        public JObject ById(string table, int id) => T(table).FirstOrDefault(o => (int?)o["Id"] == id);
        public JObject User(int id) => ById("users", id);
        public JObject School(int id) => ById("schools", id);
        public JObject Year(int id) => ById("years", id);
        public JObject DefaultYear => T("years").FirstOrDefault(y => (bool?)y["Default"] == true) ?? T("years").First();

        // Tokens
        public int Lifetime => int.TryParse(Environment.GetEnvironmentVariable("S360_TOKEN_SECONDS"), out var v) ? v : 3600;

        public string Issue(int userId, out Session session)
        {
            var token = Guid.NewGuid().ToString("N");
            session = sessions[token] = new Session { UserId = userId, Expires = DateTime.UtcNow.AddSeconds(Lifetime) };
            return token;
        }

        public Session Find(string token) =>
            !string.IsNullOrEmpty(token) && sessions.TryGetValue(token, out var s) && s.Expires > DateTime.UtcNow ? s : null;

        // Who sees which student
        public int[] StaffSchools(JObject user) => Ints(user["_schools"]);

        public IEnumerable<int> StudentIds(JObject user)
        {
            switch ((int)user["UserType"])
            {
                case 2: return Ints(user["_students"]);
                case 3: return new[] { (int)user["StudentId"] };
                default:
                    var schools = StaffSchools(user);
                    return T("enrollments").Where(e => schools.Contains((int)e["SchoolId"])).Select(e => (int)e["StudentId"]).Distinct();
            }
        }

        public bool CanSee(JObject user, int studentId) => StudentIds(user).Contains(studentId);

        /// <summary>The schools a user works in (staff) or whose students attend (parents, students) in a year.</summary>
        public int[] UserSchools(JObject user, int yearId) =>
            (int)user["UserType"] == 1 ? StaffSchools(user)
            : StudentIds(user).Select(s => EnrollmentRow(s, yearId)).Where(e => e != null).Select(e => (int)e["SchoolId"]).Distinct().ToArray();

        public static int SiteYear(int yearId, int schoolId) => yearId * 1000 + schoolId;

        // Years, enrollments, students as the app's models
        public JObject YearFor(JObject user, JObject year)
        {
            var o = (JObject)year.DeepClone();
            var school = user == null ? null : School(UserSchools(user, (int)year["Id"]).FirstOrDefault());
            if (school != null)
            {
                o["SchoolID"] = school["Id"];
                o["SchoolName"] = school["SchoolName"];
                o["SchoolCode"] = school["SchoolCode"];
                o["SchoolType"] = school["SchoolType"];
                o["SiteYearId"] = SiteYear((int)year["Id"], (int)school["Id"]);
            }
            return o;
        }

        public JObject EnrollmentRow(int studentId, int yearId) =>
            T("enrollments").FirstOrDefault(e => (int)e["StudentId"] == studentId && (int)e["AcademicYearID"] == yearId);

        public JObject Enrollment(int studentId, int yearId)
        {
            var row = EnrollmentRow(studentId, yearId);
            if (row == null)
                return null;
            var o = (JObject)row.DeepClone();
            var school = School((int)row["SchoolId"]);
            o["SchoolName"] = school["SchoolName"];
            o["SchoolDescription"] = school["SchoolName"];
            o["SchoolCode"] = school["SchoolCode"];
            o["AcademicYear"] = Year(yearId)?["AYIdentifier"];
            o["SiteYearId"] = SiteYear(yearId, (int)school["Id"]);
            // The years the student is enrolled in (V10 e-forms offer these).
            o["EnrollmentYears"] = new JArray(T("enrollments").Where(e => (int)e["StudentId"] == studentId)
                .Select(e => { var y = (JObject)Year((int)e["AcademicYearID"]).DeepClone(); y["SchoolID"] = e["SchoolId"]; return y; }));
            return o;
        }

        public JObject StudentOut(int id, int yearId)
        {
            var s = ById("students", id);
            if (s == null)
                return null;
            var o = (JObject)s.DeepClone();
            o["FullName"] = $"{s["FirstName"]} {s["LastName"]}";
            o["DisplayName"] = $"{s["LastName"]}, {s["FirstName"]}";
            var e = Enrollment(id, yearId);
            o["CurrentEnrollment"] = e;
            if (e != null)
            {
                o["Grade"] = e["GradeLevel"];
                o["SchoolName"] = e["SchoolName"];
                o["SchoolEnroll"] = $"{e["GradeLevel"]}-{e["SchoolName"]}";
                o["SchoolDomain"] = e["SchoolId"];
                o["EnrollDate"] = e["EntryDate"];
            }
            return o;
        }

        // Classes and the school calendar
        public IEnumerable<JObject> Sections(int studentId, int yearId) =>
            T("sections").Where(s => (int)s["YearId"] == yearId && Ints(s["_students"]).Contains(studentId));

        public bool IsSchoolDay(DateTime d, int yearId)
        {
            var y = Year(yearId);
            // Today is always a school day on which every section meets, so the app looks the same whatever day it is run.
            return y != null && d >= D(y["StartDate"]) && d <= D(y["EndDate"]) && (d.Date == DateTime.Today || d.DayOfWeek != DayOfWeek.Saturday
                && d.DayOfWeek != DayOfWeek.Sunday && !T("noSchoolDays").Any(n => D(n["Date"]) == d.Date));
        }

        public static bool Meets(JObject section, DateTime d) => d.Date == DateTime.Today || ((string)section["_days"] ?? "MTWRF").Contains("UMTWRFS"[(int)d.DayOfWeek]);
    }
}
