// Part of the server stand-in (see Program.cs): the student portals - schedule, assignments, attendance,
// report card grades, behavior, details, portfolio, transportation, academic history and district links,
// computed from the stored classes, terms, grades and records of each student and year.
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace Student360Mobile.Stubs.Server
{
    public partial class Routes
    {
        void Portals()
        {
            Get("Student/GetStudentSchedule", r => new JArray(!Allowed(r) ? new JObject[0] : S.Sections(r.I("studentId"), YearId(r))
                .Where(s => r.I("viewOption") != 1 || (S.IsSchoolDay(S.Today, YearId(r)) && Store.Meets(s, S.Today)))
                .Where(s => r.I("viewOption") != 2 || (string)s["Term"] == "Full Year" || Terms((int)s["SchoolId"], YearId(r)).Any(t => (string)t["ShortDescription"] == (string)s["Term"] && Covers(t, S.Today)))
                .OrderBy(s => (string)s["StartTime"]).Select(s => Schedule(s, r.I("studentId"), YearId(r)))));
            Get("Student/GetSchoolYearSettings", r => Row("schoolYearSettings", r.I("schoolId")));
            Get("Student/GetUserSchoolYearPolicies", r => Row("schoolYearPolicies", r.I("schoolId")));
            Get("Student/GetReportCardTerms", r => new JArray(Terms(r.I("SiteYearId") % 1000, r.I("SiteYearId") / 1000).Select(t => new JObject
            {
                ["Id"] = t["Id"], ["TermDefinitionId"] = t["Id"], ["GradingTerm"] = t["ShortDescription"], ["GradingTermDescription"] = t["LongDescription"], ["AY_ID"] = t["YearId"],
            })));

            Get("Student/getStudentAssignments", r => new JArray(StudentAssignments(r).SelectMany(x => x)));
            Get("Student/getStudentAttachment", r => new JArray(StudentAssignments(r).SelectMany(x => x).Where(a => (bool)a["SystemGrade"] == false)
                .SelectMany(a => S.T("attachments").Where(f => (int?)f["AssignmentId"] == (int)a["AssignmentId"]))));
            Get("Student/getAttachmentFile", r => S.T("profileFiles").FirstOrDefault(f => (int)f["FileID"] == r.I("fileId")));

            Get("Student/GetStudentAttendance", r => new JArray(!Allowed(r) ? new JObject[0] : Attendance(r.I("studentId"), YearId(r))
                .Where(a => r.B("showAllAttendanceCodes") || (bool?)a["Absent"] == true || (bool?)a["Tardy"] == true)
                .GroupBy(a => Store.D(a["Date"]).Date).OrderByDescending(g => g.Key).Select(g =>
                {
                    var periods = g.Where(a => (int)a["SectionId"] != 0).ToList();
                    var first = g.First();
                    return new JObject
                    {
                        ["Id"] = first["Id"], ["AttendanceDate"] = Store.Iso(g.Key), ["Codes"] = string.Join(",", g.Select(a => (string)a["Code"]).Distinct()),
                        ["Type"] = first["Description"], ["Duration"] = periods.Count < g.Count() ? "Full Day" : periods.Count + " Period(s)",
                        ["Comment"] = g.Select(a => (string)a["Comment"]).FirstOrDefault(c => c != null), ["IsTardy"] = g.Any(a => (bool?)a["Tardy"] == true),
                        ["IsExcused"] = g.All(a => (bool?)a["Excused"] == true), ["AttendanceDetails"] = new JArray((periods.Count > 0 ? periods : g.ToList()).Select(AttendanceDetail)),
                    };
                })));
            Get("Student/GetAttendanceDaysAndHoursInfo", r =>
            {
                var days = Allowed(r) ? SchoolDaysSoFar(YearId(r)) : 0;
                var absent = Allowed(r) ? Attendance(r.I("studentId"), YearId(r)).Count(a => (int)a["SectionId"] == 0 && (bool?)a["Absent"] == true) : 0;
                var minutes = (long)(((double?)S.Settings["_hoursPerDay"] ?? 6.5) * 60);
                return new JObject { ["StudentId"] = r.I("studentId"), ["PossibleDays"] = days, ["AbsenceDays"] = absent, ["PossibleMinutes"] = days * minutes, ["AbsenceMinutes"] = absent * minutes };
            });

            Get("Student/GetStudentDiscipline", r => new JArray(Mine(r, "discipline").OrderByDescending(d => Store.D(d["DateTime"]))));
            Get("Student/GetStudentPortfolios", r => new JArray(Mine(r, "portfolios").Select(p =>
            {
                var o = (JObject)p.DeepClone();
                o["AYIdentifier"] = S.Year(YearId(r))["AYIdentifier"];
                o["Added"] = Store.D(p["Added"]).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
                return o;
            })));
            // V9 names the pick-up the inbound trip and the drop-off the outbound one.
            Get("Student/GetTransportation", r => new JArray(Mine(r, "transportation").Select(t => S.V10 ? t : new JObject
            {
                ["Id"] = t["Id"], ["InBoundBus"] = t["PickUpBus"], ["InBoundRoute"] = t["PickUpRoute"], ["InBoundStopID"] = t["PickUpLocation"], ["InBoundStopTime"] = t["PickUp"],
                ["OutBoundBus"] = t["DropOffBus"], ["OutBoundRoute"] = t["DropOffRoute"], ["OutBoundStopID"] = t["DropOffLocation"], ["OutBoundStopTime"] = t["DropOff"],
            })));
            Get("Student/GetStudentDetails", r => Allowed(r) ? Details(r.I("studentId"), YearId(r)) : new JObject());

            Get("Student/GetAcademicHistory", r => new JArray(History(r).Where(h => !r.B("isShowHSTranscript") || (bool?)h["_hs"] == true)));
            Get("Student/GetAcademicHistorySummary", r =>
            {
                var graded = History(r).Where(h => (string)h["IncludeInGPA"] == "Y" && "ABCDF".Contains(((string)h["Final"] ?? "F")[0])).ToList();
                double Points(JObject h) => 4 - "ABCDF".IndexOf(((string)h["Final"])[0]);
                decimal Gpa(bool weighted) => graded.Count == 0 ? 0 : (decimal)graded.Average(h => Points(h) + (weighted ? (double?)h["_bonus"] ?? 0 : 0));
                var o = new JObject { ["Id"] = r.I("studentId"), ["UnWeightedGPA"] = Gpa(false), ["WeightedGPA"] = Gpa(true), ["V9Flag"] = !S.V10 };
                if (Mine(r, "classRanks").FirstOrDefault() is JObject rank)
                    o.Merge(rank);
                return o;
            });

            // Staff see the staff links; parents and students the district's links and their student's school's.
            Get("Student/GetParentStudentLinks", r => new JArray(S.T("links").Where(l => Store.Ints(l["_for"]).Contains(r.UserType)
                && (l["_schoolId"] == null || (Allowed(r) && SchoolOf(r.I("studentId"), YearId(r)) == (int)l["_schoolId"])))));
        }

        JObject Row(string table, int schoolId) => S.T(table).FirstOrDefault(s => (int)s["_schoolId"] == schoolId) ?? new JObject();

        IEnumerable<JObject> Mine(Req r, string table) => !Allowed(r) ? new JObject[0]
            : S.T(table).Where(d => (int)d["_studentId"] == r.I("studentId") && ((int?)d["_yearId"] ?? YearId(r)) == YearId(r));

        IEnumerable<JObject> Terms(int schoolId, int yearId) =>
            S.T("terms").Where(t => (int)t["SchoolId"] == schoolId && (int)t["YearId"] == yearId).OrderBy(t => (int)t["Sequence"]);

        static bool Covers(JObject term, DateTime d) => Store.D(term["StartDate"]) <= d && Store.D(term["EndDate"]) >= d;

        static string Time(JToken t) => TimeSpan.TryParse((string)t, out var v) ? DateTime.Today.Add(v).ToString("hh:mm tt", CultureInfo.InvariantCulture) : "";

        JObject AttendanceDetail(JObject a)
        {
            var s = S.ById("sections", (int)a["SectionId"]);
            var o = new JObject
            {
                ["Id"] = a["Id"], ["AttendanceDate"] = a["Date"], ["AttendanceCode"] = a["Code"], ["AttendanceCodeDescription"] = a["Description"], ["Comment"] = a["Comment"],
                ["IsTardy"] = a["Tardy"], ["IsExcused"] = (bool?)a["Excused"] == true, ["SiteSectionId"] = a["SectionId"],
            };
            if (s != null)
            {
                o["Course"] = s["CourseName"]; o["SubjectCode"] = s["CourseNumber"]; o["Meets"] = s["Meets"]; o["Room"] = s["Room"]; o["Term"] = s["Term"];
                o["Section"] = Info(s)["Section"]; o["Teacher"] = $"{s["TeacherFirstName"]} {s["TeacherLastName"]}"; o["SchoolName"] = S.School((int)s["SchoolId"])?["SchoolName"];
            }
            return o;
        }

        JObject Info(JObject section) => S.T("scheduleInfo").FirstOrDefault(i => (int)i["SectionId"] == (int)section["Id"]) ?? new JObject();

        /// <summary>A report card grade with the teacher's comment and work habits for it (table gradeComments) merged in.</summary>
        JObject Grade(int studentId, int sectionId, string term)
        {
            bool Of(JObject g) => (int)g["StudentId"] == studentId && (int)g["SectionId"] == sectionId && (string)g["TermName"] == term;
            var o = (JObject)S.T("grades").FirstOrDefault(Of)?.DeepClone();
            if (S.T("gradeComments").FirstOrDefault(Of) is JObject c)
                o?.Merge(c);
            return o;
        }

        /// <summary>One class of a student as the schedule, attendance and grades pages read it.</summary>
        JObject Schedule(JObject s, int studentId, int yearId)
        {
            var info = Info(s);
            var schoolId = (int)s["SchoolId"];
            var terms = Terms(schoolId, yearId).ToList();
            var records = Attendance(studentId, yearId).Where(a => (int)a["SectionId"] == (int)s["Id"]).ToList();
            var standards = S.T("standards").Where(x => (int)x["SectionId"] == (int)s["Id"]).ToList();
            JObject Term(JObject t, string grade, JObject row) => new JObject
            {
                ["Id"] = t["Id"], ["TermDefinitionId"] = t["Id"], ["GradingTerm"] = t["ShortDescription"], ["GradingTermDescription"] = t["LongDescription"], ["SSEC_ID"] = s["Id"],
                ["Grade"] = grade, ["DisplayGrade"] = grade, ["PercentGrade"] = (string)row?["Score"], ["Comment"] = row?["Comment"], ["Workhabits"] = row?["Workhabits"],
                ["CitizenshipLabel"] = row?["Workhabits"] == null ? null : "Citizenship", ["IsGradeBookGrade"] = (string)row?["GradeStatus"] == "Current", ["V10Flag"] = S.V10,
            };
            var o = new JObject
            {
                ["Id"] = s["Id"], ["SiteSectionId"] = s["Id"], ["SiteSectionIds"] = new JArray((int)s["Id"]), ["Course"] = s["CourseName"], ["AbbreviatedTitle"] = s["CourseName"],
                ["SubjectCode"] = s["CourseNumber"], ["Section"] = info["Section"], ["Meets"] = s["Meets"], ["Room"] = s["Room"], ["Term"] = s["Term"],
                ["StartEndTime"] = $"{Time(s["StartTime"])} - {Time(s["EndTime"])}", ["Teacher"] = $"{s["TeacherFirstName"]} {s["TeacherLastName"]}",
                ["TeacherName"] = $"{s["TeacherFirstName"]} {s["TeacherLastName"]}", ["TeacherEmail"] = info["TeacherEmail"], ["TeacherId"] = s["_teacherId"],
                ["SchoolName"] = S.School(schoolId)?["SchoolName"], ["SiteYearId"] = Store.SiteYear(yearId, schoolId), ["Description"] = info["Description"], ["Curriculum"] = info["Curriculum"],
                ["CourseStartDate"] = S.Year(yearId)["StartDate"], ["CourseEndDate"] = S.Year(yearId)["EndDate"], ["UsedForGrading"] = true, ["ShowOnGradesPage"] = true,
                ["ShowTraditionalTab"] = true, ["ShowStandardTab"] = standards.Count > 0,
                ["CourseTerms"] = new JArray(terms.Select(t => new JObject
                {
                    ["Id"] = t["Id"], ["ShortDescription"] = t["ShortDescription"], ["LongDescription"] = t["LongDescription"], ["MediumDescription"] = t["LongDescription"],
                    ["StartDate"] = t["StartDate"], ["EndDate"] = t["EndDate"], ["TermTypeId"] = t["TermTypeId"], ["Sequence"] = t["Sequence"],
                })),
                ["ReportCardGradesTerms"] = new JArray(terms.Select(t => Grade(studentId, (int)s["Id"], (string)t["ShortDescription"]) is var g ? Term(t, (string)g?["Grade"], g) : null)),
                ["ReportCardGradesStandards"] = new JArray(standards.Select(x => new JObject
                {
                    ["Id"] = x["Id"], ["StandardId"] = x["Id"], ["Level"] = x["Level"], ["SortBy"] = x["SortBy"], ["Standard"] = x["Standard"], ["SSEC_ID"] = s["Id"],
                    ["ReportCardGradesTerms"] = new JArray(terms.Select(t => Term(t, (string)x["_grades"]?[studentId.ToString()]?[(string)t["ShortDescription"]], null))),
                })),
                ["Absences"] = records.Count(a => (bool?)a["Absent"] == true), ["Tardies"] = records.Count(a => (bool?)a["Tardy"] == true),
                ["AttendanceDetails"] = new JArray(records.Select(AttendanceDetail)),
                ["TeacherProfile"] = info["TeacherProfile"] ?? new JArray(), ["CourseProfile"] = info["CourseProfile"] ?? new JArray(),
            };
            return o;
        }

        static string Letter(double percent) => percent >= 90 ? "A" : percent >= 80 ? "B" : percent >= 70 ? "C" : percent >= 60 ? "D" : "F";

        /// <summary>A student's assignments due between startDate and endDate, per class: the class's grade row (SystemGrade) first when one class is asked for.</summary>
        IEnumerable<IEnumerable<JObject>> StudentAssignments(Req r)
        {
            var studentId = r.I("studentId");
            var yearId = YearId(r);
            var start = r.D("startDate").Date;
            var end = r.D("endDate").Date;
            if (!Allowed(r))
                yield break;
            foreach (var s in S.Sections(studentId, yearId).Where(s => r.I("siteSectionID") == 0 || (int)s["Id"] == r.I("siteSectionID")))
            {
                var info = Info(s);
                var teacher = $"{s["TeacherFirstName"]} {s["TeacherLastName"]}";
                var term = Terms((int)s["SchoolId"], yearId).FirstOrDefault(t => Covers(t, S.Today));
                var grade = term == null ? null : Grade(studentId, (int)s["Id"], (string)term["ShortDescription"]);
                var rows = new List<JObject>();
                if (r.I("siteSectionID") != 0)
                    rows.Add(new JObject
                    {
                        ["SystemGrade"] = true, ["ShowOnPortal"] = true, ["Course"] = s["CourseName"], ["SiteSectionId"] = s["Id"], ["TeacherName"] = teacher, ["TeacherEmail"] = info["TeacherEmail"],
                        ["GradeParentGrid"] = grade == null ? "--" : $"{grade["Grade"]} ({grade["Score"]}%)",
                    });
                foreach (var a in S.T("assignments").Where(a => (int)a["SectionId"] == (int)s["Id"] && Store.D(a["DueDate"]).Date >= start && Store.D(a["DueDate"]).Date <= end))
                {
                    var due = Store.D(a["DueDate"]).Date;
                    var score = (double?)a["_scores"]?[studentId.ToString()];
                    var possible = (double?)a["PointsPossible"] ?? 0;
                    var percent = score == null || possible == 0 ? 0 : Math.Round(score.Value * 100 / possible, 1);
                    var dueTerm = Terms((int)s["SchoolId"], yearId).FirstOrDefault(t => Covers(t, due));
                    rows.Add(new JObject
                    {
                        ["AssignmentId"] = a["Id"], ["Assignment"] = a["AssignmentName"], ["AssignmentShortName"] = a["AssignmentName"], ["Category"] = a["Category"] ?? "Classwork",
                        ["Description"] = a["Description"], ["AttachmentDetail"] = a["Details"], ["Course"] = s["CourseName"], ["SiteSectionId"] = s["Id"], ["StudentId"] = studentId, ["YearId"] = yearId,
                        ["AssignedDate"] = a["AssignedDate"] ?? Store.Iso(due.AddDays(-7)), ["DueDate"] = a["DueDate"], ["Possible"] = possible, ["Earned"] = score ?? 0,
                        ["EarnedValue"] = score?.ToString(CultureInfo.InvariantCulture) ?? "", ["Percentage"] = percent, ["PercentageValue"] = percent.ToString(CultureInfo.InvariantCulture),
                        ["Grade"] = score == null ? "" : Letter(percent), ["AssignmentStatus"] = Missing(a, studentId) ? 3 : score != null ? 4 : due == S.Today ? 1 : due == S.Today.AddDays(1) ? 5 : due < S.Today ? 2 : 0,
                        ["Attachment"] = S.T("attachments").Count(f => (int?)f["AssignmentId"] == (int)a["Id"]), ["ShowOnPortal"] = true, ["SystemGrade"] = false,
                        ["TeacherName"] = teacher, ["TeacherEmail"] = info["TeacherEmail"], ["GradeParentGrid"] = grade == null ? "--" : $"{grade["Grade"]} ({grade["Score"]}%)",
                        ["Term"] = dueTerm?["LongDescription"], ["TermDefinitionId"] = (int?)dueTerm?["Id"] ?? 0, ["currentAttendanceDate"] = Store.Iso(S.Today),
                    });
                }
                yield return rows;
            }
        }

        /// <summary>Transcript rows of a student for the years up to the one asked for.</summary>
        IEnumerable<JObject> History(Req r)
        {
            var upTo = (int?)S.Year(YearId(r))["_offset"] ?? 0;
            var ay = S.Today.Month >= 8 ? S.Today.Year : S.Today.Year - 1;
            return !Allowed(r) ? new JObject[0] : S.T("academicHistory").Where(h => (int)h["_studentId"] == r.I("studentId") && (int)h["_offset"] <= upTo).Select(h =>
            {
                var o = (JObject)h.DeepClone();
                o["AcademicYear"] = $"{ay + (int)h["_offset"]}-{ay + (int)h["_offset"] + 1}";
                return o;
            });
        }

        JObject Details(int studentId, int yearId)
        {
            var s = S.ById("students", studentId);
            var e = S.EnrollmentRow(studentId, yearId);
            var o = (JObject)(S.T("studentDetails").FirstOrDefault(d => (int)d["_studentId"] == studentId)?.DeepClone() ?? new JObject());
            var birth = Store.D(s["DateOfBirth"]);
            var login = S.T("users").FirstOrDefault(u => (int?)u["StudentId"] == studentId && (int)u["UserType"] == 3);
            var now = DateTime.Now.TimeOfDay;
            var current = S.Sections(studentId, yearId).FirstOrDefault(x => S.IsSchoolDay(S.Today, yearId) && Store.Meets(x, S.Today)
                && TimeSpan.Parse((string)x["StartTime"]) <= now && TimeSpan.Parse((string)x["EndTime"]) >= now);
            o["StudentId"] = s["StudentNumber"];
            o["BirthDate"] = s["DateOfBirth"];
            o["Age"] = S.Today.Year - birth.Year - (S.Today.DayOfYear < birth.DayOfYear ? 1 : 0);
            o["Gender"] = s["Gender"];
            o["Ethnicity"] = s["Ethnicity"];
            o["CellPhone"] = s["CellPhone"];
            o["EmailAddress"] = s["EMail"];
            o["EnrollmentStatus"] = (bool?)e?["IsActive"] == true ? "Active" : "Inactive";
            o["CurrentLocationCourse"] = current?["CourseName"] ?? "";
            o["CurrentLocationRoom"] = current?["Room"] ?? "";
            o["StudentLogin"] = login?["UserName"];
            o["StudentPassword"] = login?["_password"];
            o["ShowStudentLogin"] = o["ShowStudentPassword"] = login != null;
            return o;
        }
    }
}
