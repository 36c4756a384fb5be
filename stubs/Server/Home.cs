// Part of the server stand-in (see Program.cs): the student summary and home cards, computed from
// the stored classes, assignments, attendance, grades, fees, meals, events, documents and e-forms.
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace Student360Mobile.Stubs.Server
{
    public partial class Routes
    {
        void Home()
        {
            Get("Student/GetStudentSummary", r => Allowed(r) ? Summary(r.User, r.I("studentId"), YearId(r)) : new JObject());
            Get("Student/GetCardAnnouncements", r => new JArray(StudentAnnouncements(r.User, r.I("studentId"), YearId(r), S.Today).Select(a => new JObject
            {
                ["Id"] = a["Id"], ["Title"] = a["Title"], ["Announcement"] = a["Description"], ["AnnouncementPlainText"] = System.Text.RegularExpressions.Regex.Replace((string)a["Description"] ?? "", "<[^>]*>", ""),
                ["AnnouncementType"] = a["AnnouncementType"], ["StartDate"] = a["StartDate"], ["EndDate"] = a["EndDate"], ["IsNewSinceLastLogin"] = (bool?)a["IsNewAnnouncement"] == true ? 1 : 0,
            })));
            Get("Student/GetCardAttendance", r => Allowed(r) ? CardAttendance(r.I("studentId"), YearId(r)) : new JArray());
            Get("Student/GetCardAssignments", r => Allowed(r) ? CardAssignments(r.I("studentId"), YearId(r)) : new JArray());
            Get("Student/GetCardStudentGrades", r => Allowed(r) ? CardGrades(r.I("studentId"), YearId(r)) : new JArray());
            Get("Student/GetCardFeesAndBilling", r => Allowed(r) ? CardFees(r.I("studentId"), YearId(r)) : new JArray());
            Get("Student/GetCardMealService", r => Allowed(r) ? new JArray(CardMeal(r.I("studentId"), YearId(r))) : new JArray());
            Get("Student/GetCardStudentSchedule", r => Allowed(r) ? CardSchedule(r.I("studentId"), YearId(r)) : new JArray());
            Get("Student/GetCardStudentCalendar", r =>
            {
                var result = new JArray();
                if (!Allowed(r)) return result;
                var school = SchoolOf(r.I("studentId"), YearId(r));
                for (var d = r.D("startDate").Date; d <= r.D("endDate").Date && result.Count < 62; d = d.AddDays(1))
                    result.Add(new JObject { ["Date"] = Store.Iso(d), ["HasSchool"] = S.IsSchoolDay(d, YearId(r)), ["HasEvent"] = Events(school, YearId(r)).Any(e => Store.D(e["EventStartDate"]).Date == d) });
                return result;
            });
            Get("Student/GetCardUpcomingEvents", r => new JArray(!Allowed(r) ? new JObject[0] : Events(SchoolOf(r.I("studentId"), YearId(r)), YearId(r))
                .Where(e => Store.D(e["EventEndDate"] ?? e["EventStartDate"]) >= S.Today).OrderBy(e => Store.D(e["EventStartDate"])).Take(10).Select(e =>
                {
                    var o = (JObject)e.DeepClone();
                    o["CalendarEvent_ID"] = e["Id"];
                    o["EventStartDate"] = Store.D(e["EventStartDate"]).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
                    o["EventEndDate"] = Store.D(e["EventEndDate"] ?? e["EventStartDate"]).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
                    return o;
                })));

            Get("Student/GetStudentRecentEvents", r =>
            {
                if (!Allowed(r)) return new JArray();
                var counts = new JObject
                {
                    ["Announcements"] = StudentAnnouncements(r.User, r.I("studentId"), YearId(r), S.Today).Count(a => (bool?)a["IsNewAnnouncement"] == true),
                    ["Documents"] = Documents(r.I("studentId"), YearId(r), false).Count(d => Store.D(d["CreatedOn"]) >= S.Today.AddDays(-7) && !Seen(r.UserId, "Documents", (string)d["DocumentId"])),
                    ["OptionalEForms"] = EForms(r.User, r.I("studentId"), YearId(r)).Count(f => (bool?)f["Required"] != true && !Seen(r.UserId, "OptionalEForms", (string)f["InstanceId"])),
                };
                return new JArray(counts.Properties().Where(p => (int)p.Value > 0).Select(p => new JObject { ["Type"] = p.Name, ["Count"] = p.Value }));
            });
            Get("Student/MarkEventsAsSeen", r =>
            {
                var keys = (r.Q("optionalInstanceIds") + "," + r.Q("studentDocumentIds")).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                foreach (var key in keys.Length > 0 ? keys : new[] { "student:" + r.I("studentId") })
                    if (!Seen(r.UserId, r.Q("eventType"), key))
                        S.Arr("seenEvents").Add(new JObject { ["UserId"] = r.UserId, ["EventType"] = r.Q("eventType"), ["Key"] = key, ["YearId"] = r.I("yearId") });
                return null;
            });
            Get("Student/CheckForAvailableEForms", r =>
            {
                var open = EForms(r.User, r.I("studentId"), YearId(r)).ToList();
                // Optional forms the user closed the headline on (MarkEventsAsSeen) are left out.
                var optional = open.Where(f => (bool?)f["Required"] != true && !Seen(r.UserId, "OptionalEForms", (string)f["InstanceId"])).ToList();
                return new JObject { ["eFormsAvailable"] = open.Count(f => (bool?)f["Required"] == true), ["optionaleFormAvailable"] = optional.Count,
                    ["instanceId"] = string.Join(",", optional.Select(f => (string)f["InstanceId"])) };
            });
            Get("Student/GetStudentDocuments", r => new JArray(Allowed(r) ? Documents(r.I("studentId"), YearId(r), r.B("ShowDocumentsEntireFamily")) : new JObject[0]));
            Get("Student/GetCheckInOutButtonSettings", r => S.Db["checkInOutSettings"]);
            Get("Classroom/GetOnlinePaymentConfiguration", r => S.Db["onlinePaymentConfiguration"]);

            // Re-enrolment into an online-registration year: the user's students neither enrolled nor marked there yet.
            Get("Student/GetReEnrollStudentsList", r => new JArray(ReEnrollable(r.User, r.I("yearId")).Select(id =>
            {
                var last = S.T("enrollments").Where(e => (int)e["StudentId"] == id).OrderByDescending(e => Store.D(e["EntryDate"])).First();
                var o = S.Enrollment(id, (int)last["AcademicYearID"]);
                var s = S.ById("students", id);
                o["StudentName"] = $"{s["FirstName"]} {s["LastName"]}";
                o["GradeLevelId"] = 0; // the grade to re-enrol into is still to be chosen
                return o;
            })));
            Get("Student/MarkReEnrolStudentsAsNew", r =>
            {
                int[] Ids(string k) => r.Q(k).Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
                var students = Ids("studentIds");
                var grades = Ids("gradeLevelIds");
                var open = ReEnrollable(r.User, r.I("yearId")).ToList();
                for (var i = 0; i < students.Length && i < grades.Length; i++)
                    if (open.Contains(students[i]))
                        S.Arr("reEnrollments").Add(new JObject { ["StudentId"] = students[i], ["YearId"] = r.I("yearId"), ["GradeLevelId"] = grades[i], ["FamilyId"] = r.User["FamilyId"] });
                return null;
            });

            // One check-in/out request per student and day; saving again edits it.
            Get("Student/GetCheckInOutSubmissionRequest", r => Allowed(r) ? CheckInOut(r.I("studentId")) : null);
            Post("Student/SaveCheckInOutSubmissionRequest", r =>
            {
                var d = (JObject)r.Json;
                var id = (int)d["StudentId"];
                if (!S.CanSee(r.User, id))
                    return false;
                var row = CheckInOut(id);
                if (row == null)
                    S.Arr("checkInOutRequests").Add(row = new JObject { ["Id"] = HomeId("checkInOutRequests"), ["StudentId"] = id, ["_date"] = Store.Iso(S.Today) });
                foreach (var k in new[] { "Type", "Time", "Reason" })
                    row[k] = d[k];
                row["YearId"] = r.I("yearId");
                row["ProcessedTime"] = DateTime.Now.ToString("MM/dd/yyyy hh:mm tt", CultureInfo.InvariantCulture);
                row["SubmissionAttachment"] = SaveAttachments(d["SubmissionAttachment"]);
                return true;
            });

            // Absence notices: the student's latest one not yet over is shown again for editing.
            Get("Admin/GetAbsentNoticeByStudentId", r => Allowed(r) ? AbsentNotice(r.I("studentId")) : null);
            Get("Admin/GetSchoolDaysBetweenDates", r =>
            {
                var days = new JArray();
                for (var d = r.D("startDate").Date; d <= r.D("endDate").Date && d < r.D("startDate").AddDays(400); d = d.AddDays(1))
                    if (S.IsSchoolDay(d, r.I("siteYearId") / 1000)) days.Add(Store.Iso(d));
                return days;
            });
            Post("Admin/SaveAbsentNotice", r =>
            {
                var d = (JObject)r.Json;
                var id = (int)d["StudentId"];
                // The reason is optional (the app sends a blank one as "").
                if (!S.CanSee(r.User, id))
                    return false;
                var row = S.T("absentNotices").FirstOrDefault(a => (int)a["Id"] == (int)d["Id"] && (int)a["StudentId"] == id);
                if (row == null)
                {
                    var s = S.ById("students", id);
                    S.Arr("absentNotices").Add(row = new JObject { ["Id"] = HomeId("absentNotices"), ["StudentId"] = id, ["StudentNumber"] = s["StudentNumber"],
                        ["FirstName"] = s["FirstName"], ["MiddleName"] = s["MiddleName"], ["LastName"] = s["LastName"], ["SubmittedPeopleId"] = r.User["MemberId"], ["SubmitTime"] = Store.Iso(DateTime.Now) });
                }
                row["StartDate"] = Store.Iso((DateTime)d["StartDate"]);
                row["EndDate"] = Store.Iso((DateTime)d["EndDate"]);
                row["Reason"] = d["Reason"];
                row["Status"] = d["Status"];
                row["Attachments"] = SaveAttachments(d["Attachments"]);
                row["Attachment"] = row["Attachments"].Any();
                row["LastUpdated"] = Store.Iso(DateTime.Now);
                row["LastUpdatedBy"] = r.UserId;
                return true;
            });
        }

        IEnumerable<int> ReEnrollable(JObject user, int yearId) => S.StudentIds(user).Where(id => S.EnrollmentRow(id, yearId) == null
            && !S.T("reEnrollments").Any(e => (int)e["StudentId"] == id && (int)e["YearId"] == yearId));

        JObject CheckInOut(int studentId) => S.T("checkInOutRequests").FirstOrDefault(c => (int)c["StudentId"] == studentId && Store.D(c["_date"]) == S.Today);

        JObject AbsentNotice(int studentId) => S.T("absentNotices").Where(a => (int)a["StudentId"] == studentId && Store.D(a["EndDate"]).Date >= S.Today)
            .OrderByDescending(a => (int)a["Id"]).FirstOrDefault();

        int HomeId(string table) => Math.Max(15000, S.T(table).Select(o => (int?)o["Id"] ?? 0).DefaultIfEmpty(0).Max()) + 1;

        /// <summary>Stores the new files (Id 0 or less) in the attachments table and drops those marked Deleted; the list kept holds no file contents.</summary>
        JArray SaveAttachments(JToken sent)
        {
            var kept = new JArray();
            foreach (var a in sent?.OfType<JObject>() ?? new JObject[0])
            {
                if ((bool?)a["Deleted"] == true)
                    continue;
                var o = (JObject)a.DeepClone();
                if (((int?)o["Id"] ?? 0) <= 0)
                {
                    o["Id"] = HomeId("attachments");
                    if (string.IsNullOrEmpty((string)o["DocumentName"]))
                        o["DocumentName"] = o["FileName"];
                    o["AttachmentAddedOn"] = Store.Iso(DateTime.Now);
                    S.Arr("attachments").Add(o.DeepClone());
                }
                o.Remove("DocumentBase64");
                kept.Add(o);
            }
            return kept;
        }

        bool Allowed(Req r) => S.CanSee(r.User, r.I("studentId"));
        int YearId(Req r) => S.Year(r.I("yearId"))?["Id"] is JToken id ? (int)id : (int)S.DefaultYear["Id"];
        int SchoolOf(int studentId, int yearId) => (int?)S.EnrollmentRow(studentId, yearId)?["SchoolId"] ?? 0;
        bool Seen(int userId, string type, string key) => S.T("seenEvents").Any(e => (int)e["UserId"] == userId && (string)e["EventType"] == type && (string)e["Key"] == key);
        static string Money(double v) => v.ToString("F2", CultureInfo.InvariantCulture);

        IEnumerable<JObject> Events(int schoolId, int yearId) => S.T("events").Where(e => ((int?)e["_yearId"] ?? yearId) == yearId && ((int?)e["_schoolId"] ?? 0) is var s && (s == 0 || s == schoolId));

        IEnumerable<JObject> Documents(int studentId, int yearId, bool family)
        {
            var familyId = (int?)S.ById("students", studentId)?["FamilyId"] ?? -1;
            return S.T("documents").Where(d => (int)d["_yearId"] == yearId && ((int)d["_studentId"] == studentId
                || (family && (int?)S.ById("students", (int)d["_studentId"])?["FamilyId"] == familyId)));
        }

        /// <summary>E-forms still to be submitted for one student, or for all of the user's students when studentId is 0.</summary>
        IEnumerable<JObject> EForms(JObject user, int studentId, int yearId)
        {
            var ids = studentId != 0 ? new[] { studentId }.Where(id => S.CanSee(user, id)).ToArray() : S.StudentIds(user).ToArray();
            return S.T("eforms").Where(f => (int)f["YearId"] == yearId && ids.Contains((int?)f["StudentId"] ?? 0) && (string)f["Status"] != "Submitted");
        }

        IEnumerable<JObject> Attendance(int studentId, int yearId) => S.T("attendance").Where(a => (int)a["StudentId"] == studentId && (int)a["YearId"] == yearId);

        int SchoolDaysSoFar(int yearId)
        {
            var y = S.Year(yearId);
            var n = 0;
            for (var d = Store.D(y["StartDate"]); d <= S.Today && d <= Store.D(y["EndDate"]); d = d.AddDays(1))
                if (S.IsSchoolDay(d, yearId)) n++;
            return n;
        }

        JArray CardAttendance(int studentId, int yearId)
        {
            var records = Attendance(studentId, yearId).ToList();
            bool Is(JObject a, string k) => (bool?)a[k] == true;
            bool Today(JObject a) => Store.D(a["Date"]).Date == S.Today;
            var rows = new JArray(S.Sections(studentId, yearId).Select(s =>
            {
                var mine = records.Where(a => (int)a["SectionId"] == (int)s["Id"]).ToList();
                return new JObject
                {
                    ["Class"] = s["CourseName"], ["Meets"] = s["Meets"], ["Marked"] = (string)mine.FirstOrDefault(Today)?["Code"] ?? "",
                    ["TotalAbsences"] = mine.Count(a => Is(a, "Absent")), ["TotalTardies"] = mine.Count(a => Is(a, "Tardy")),
                    ["TodaysAbsences"] = mine.Count(a => Is(a, "Absent") && Today(a)), ["TodaysTardies"] = mine.Count(a => Is(a, "Tardy") && Today(a)),
                };
            }));
            var days = SchoolDaysSoFar(yearId);
            var present = days - records.Count(a => (int)a["SectionId"] == 0 && Is(a, "Absent"));
            var hours = (double?)S.Settings["_hoursPerDay"] ?? 6.5;
            rows.Add(new JObject
            {
                ["IsTotalRow"] = true, ["Class"] = "Total", ["TotalDays"] = days, ["DaysPresent"] = present, ["TotalHours"] = days * hours, ["HoursPresent"] = present * hours,
                ["TotalAbsences"] = records.Count(a => Is(a, "Absent")), ["TotalTardies"] = records.Count(a => Is(a, "Tardy")),
                ["TodaysAbsences"] = records.Count(a => Is(a, "Absent") && Today(a)), ["TodaysTardies"] = records.Count(a => Is(a, "Tardy") && Today(a)),
            });
            return rows;
        }

        IEnumerable<(JObject Assignment, JObject Section)> Assignments(int studentId, int yearId) =>
            from s in S.Sections(studentId, yearId) from a in S.T("assignments") where (int)a["SectionId"] == (int)s["Id"] select (a, s);

        static bool Missing(JObject a, int studentId) => Store.Ints(a["_missing"]).Contains(studentId);

        JArray CardAssignments(int studentId, int yearId)
        {
            var all = Assignments(studentId, yearId).ToList();
            int Due(int days) => all.Count(x => Store.D(x.Assignment["DueDate"]).Date == S.Today.AddDays(days));
            var missing = all.Count(x => Missing(x.Assignment, studentId));
            return new JArray(all.Where(x => Missing(x.Assignment, studentId) || Store.D(x.Assignment["DueDate"]).Date >= S.Today)
                .OrderBy(x => Store.D(x.Assignment["DueDate"])).Select(x =>
                {
                    var due = Store.D(x.Assignment["DueDate"]).Date;
                    return new JObject
                    {
                        ["AssignmentName"] = x.Assignment["AssignmentName"], ["Class"] = x.Section["CourseName"], ["DueDate"] = x.Assignment["DueDate"],
                        ["Due"] = due == S.Today ? "Today" : due == S.Today.AddDays(1) ? "Tomorrow" : "", ["IsMissing"] = Missing(x.Assignment, studentId),
                        ["DueTodayCount"] = Due(0), ["DueTomorrowCount"] = Due(1), ["MissingCount"] = missing, ["SSEC"] = x.Section["Id"],
                    };
                }));
        }

        JArray CardGrades(int studentId, int yearId)
        {
            var records = Attendance(studentId, yearId).ToList();
            return new JArray(from s in S.Sections(studentId, yearId)
                              from g in S.T("grades")
                              where (int)g["StudentId"] == studentId && (int)g["SectionId"] == (int)s["Id"]
                              select new JObject
                              {
                                  ["CourseName"] = s["CourseName"], ["CourseNumber"] = s["CourseNumber"], ["Course_ID"] = s["Course_ID"], ["Section_ID"] = s["Id"],
                                  ["Grade"] = g["Grade"], ["Score"] = g["Score"], ["TermName"] = g["TermName"], ["GradeStatus"] = g["GradeStatus"], ["DisplayAssignmentsLink"] = true,
                                  ["MissingAssignmentsCount"] = S.T("assignments").Count(a => (int)a["SectionId"] == (int)s["Id"] && Missing(a, studentId)),
                                  ["AbsentYTD"] = records.Count(a => (int)a["SectionId"] == (int)s["Id"] && (bool?)a["Absent"] == true),
                                  ["TardyYTD"] = records.Count(a => (int)a["SectionId"] == (int)s["Id"] && (bool?)a["Tardy"] == true),
                              });
        }

        IEnumerable<JObject> Fees(int studentId, int yearId) => S.T("fees").Where(f => (int)f["StudentId"] == studentId && (int)f["YearId"] == yearId);
        static double Owed(JObject f) => ((double?)f["Amount"] ?? 0) - ((double?)f["Paid"] ?? 0);

        JArray CardFees(int studentId, int yearId)
        {
            var open = Fees(studentId, yearId).Where(f => Owed(f) != 0).ToList();
            var total = open.Sum(Owed);
            if (open.Count == 0)
                return new JArray(new JObject { ["Code"] = "No Balance", ["Description"] = "No Balance", ["Balance"] = 0, ["TotalBalance"] = 0, ["TotalBalanceCreditOrDue"] = "" });
            return new JArray(open.Select(f => new JObject
            {
                ["Code"] = f["Code"], ["Description"] = f["Description"], ["Balance"] = Math.Abs(Owed(f)), ["DueorCredit"] = Owed(f) > 0 ? "Due" : "Credit",
                ["TotalBalance"] = Math.Abs(total), ["TotalBalanceCreditOrDue"] = total > 0 ? "Due" : "Credit",
            }));
        }

        JObject CardMeal(int studentId, int yearId)
        {
            var rows = S.T("meals").Where(m => (int)m["StudentId"] == studentId && (int)m["YearId"] == yearId).ToList();
            double Sum(string type) => rows.Where(m => (string)m["Type"] == type).Sum(m => (double)m["Amount"]);
            return new JObject { ["Rollover_Balance"] = Sum("Rollover"), ["Deposits"] = Sum("Deposit"), ["Charges"] = Sum("Charge"), ["Balance"] = Sum("Rollover") + Sum("Deposit") - Sum("Charge") };
        }

        JArray CardSchedule(int studentId, int yearId)
        {
            var year = S.Year(yearId);
            var today = S.Today;
            var schoolToday = S.IsSchoolDay(today, yearId);
            DateTime? next = Enumerable.Range(1, 30).Select(i => today.AddDays(i)).Where(d => S.IsSchoolDay(d, yearId)).Select(d => (DateTime?)d).FirstOrDefault();
            JObject Row(string name) => new JObject
            {
                ["CourseName"] = name, ["TodaysDate"] = Store.Iso(today), ["NextSchoolDate"] = next == null ? null : Store.Iso(next.Value), ["NoSchoolToday"] = !schoolToday,
                ["NoSchoolNextSchoolDate"] = next == null, ["TodayBeforeFirstDayOfSchool"] = today < Store.D(year["StartDate"]),
                ["TodayAfterLastDayOfSchool"] = today > Store.D(year["EndDate"]), ["DisplayMeets"] = true,
            };
            var rows = new JArray();
            foreach (var s in S.Sections(studentId, yearId).OrderBy(s => (string)s["StartTime"]))
            {
                var row = Row((string)s["CourseName"]);
                foreach (var k in new[] { "CourseNumber", "StartTime", "EndTime", "Room", "Meets", "TeacherFirstName", "TeacherLastName", "LunchSchedule", "LunchStartTime", "LunchEndTime" })
                    row[k] = s[k];
                row["Section_ID"] = s["Id"];
                row["MeetsToday"] = schoolToday && Store.Meets(s, today);
                row["MeetsNextSchoolDay"] = next != null && Store.Meets(s, next.Value);
                rows.Add(row);
            }
            if (!rows.Any(x => (bool)x["MeetsToday"]))
            {
                var row = Row(schoolToday ? "No Classes Today" : "No School Today");
                row["MeetsToday"] = true;
                rows.Add(row);
            }
            if (!rows.Any(x => (bool?)x["MeetsNextSchoolDay"] == true))
            {
                var row = Row("No Next School Day");
                row["MeetsNextSchoolDay"] = true;
                rows.Add(row);
            }
            return rows;
        }

        JObject Summary(JObject user, int studentId, int yearId)
        {
            var ann = StudentAnnouncements(user, studentId, yearId, S.Today).ToList();
            int Count(IEnumerable<JObject> list, string type) => list.Count(a => (string)a["AnnouncementType"] == type);
            var newAnn = ann.Where(a => (bool?)a["IsNewAnnouncement"] == true).ToList();
            var asg = CardAssignments(studentId, yearId).FirstOrDefault();
            var att = CardAttendance(studentId, yearId).Last;
            var fees = Fees(studentId, yearId).Sum(Owed);
            var meal = (double)CardMeal(studentId, yearId)["Balance"];
            var events = Events(SchoolOf(studentId, yearId), yearId).ToList();
            JArray On(DateTime d) => new JArray(events.Where(e => Store.D(e["EventStartDate"]).Date == d).Select(e => e["EventTitle"]));
            return new JObject
            {
                ["AnnouncementSummary"] = $"{Count(ann, "District")} {Count(ann, "School")} {Count(ann, "Class")}", ["ShowAnnouncementSummary"] = true,
                ["NewDistrictAnnouncements"] = Count(newAnn, "District"), ["NewSchoolAnnouncements"] = Count(newAnn, "School"), ["NewClassAnnouncements"] = Count(newAnn, "Class"),
                ["AssignmentDueToday"] = (int?)asg?["DueTodayCount"] ?? 0, ["AssignmentDueTomorrow"] = (int?)asg?["DueTomorrowCount"] ?? 0,
                ["AssignmentMissing"] = (int?)asg?["MissingCount"] ?? 0, ["ShowAssignmentSummary"] = true,
                ["AttendanceAbsences"] = att["TodaysAbsences"], ["AttendanceTardies"] = att["TodaysTardies"], ["ShowAttendanceSummary"] = true,
                // V10 reads a positive amount as due; V9 the opposite.
                ["FeesandBillsSummary"] = Money(S.V10 ? fees : -fees), ["ShowFeesandBillsSummary"] = true,
                ["MealServiceSummary"] = Money(meal), ["ShowMealServiceSummary"] = true,
                ["CalendarSummaryToday"] = On(S.Today), ["CalendarSummaryTomorrow"] = On(S.Today.AddDays(1)), ["ShowCalendarSummary"] = true,
            };
        }
    }
}
