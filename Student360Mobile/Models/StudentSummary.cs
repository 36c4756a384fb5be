/*
 * Carries the dashboard summary for one student. It holds text summaries for announcements,
 * assessments, assignments, attendance, discipline, fees, health, meals, registration, data
 * updates, report cards and portfolio, a few counts, and Show flags. Each Show flag sits beside
 * the text it governs, but the class links them only by name, so a view must read the flag and the
 * text together. Counts are ints and read 0 when absent.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Student360Mobile.Models
{
    public class StudentSummary
    {
        public string AnnouncementSummary
        {
            get; set;
        }

        public string AssessmentDateTaken
        {
            get; set;
        }

        public string AssessmentSummary
        {
            get; set;
        }

        public string AssessmentTestName
        {
            get; set;
        }

        /// <summary>
        /// AssignmentDueToday, AssignmentDueTomorrow and AssignmentMissing are counts kept apart
        /// from the AssignmentSummary text. The class does not derive one from the other.
        /// </summary>
        public int AssignmentDueToday
        {
            get; set;
        }

        public int AssignmentDueTomorrow
        {
            get; set;
        }

        public int AssignmentMissing
        {
            get; set;
        }

        public string AssignmentSummary
        {
            get; set;
        }

        public int AttendanceAbsences
        {
            get; set;
        }

        public string AttendanceSummary
        {
            get; set;
        }

        public int AttendanceTardies
        {
            get; set;
        }

        /// <summary>
        /// CalendarSummaryToday and CalendarSummaryTomorrow have no initializer, so they stay null
        /// unless supplied.
        /// </summary>
        public List<string> CalendarSummaryToday
        {
            get; set;
        }

        public List<string> CalendarSummaryTomorrow
        {
            get; set;
        }

        public string DisciplineSummary
        {
            get; set;
        }

        public string FeesandBillsSummary
        {
            get; set;
        }

        public string HealthSummary
        {
            get; set;
        }

        public string MealServiceSummary
        {
            get; set;
        }

        /// <summary>
        /// The three announcement counts sit beside AnnouncementSummary and share
        /// ShowAnnouncementSummary only by name.
        /// </summary>
        public int NewClassAnnouncements
        {
            get; set;
        }

        public int NewDistrictAnnouncements
        {
            get; set;
        }

        public int NewSchoolAnnouncements
        {
            get; set;
        }

        public string OnlineRegistrationSummary
        {
            get; set;
        }

        public string ParentPortalDataUpdateSummary
        {
            get; set;
        }

        public string ReportCardGradesSummary
        {
            get; set;
        }

        public bool ShowAnnouncementSummary
        {
            get; set;
        }

        public bool ShowAssessmentSummary
        {
            get; set;
        }

        public bool ShowAssignmentSummary
        {
            get; set;
        }

        public bool ShowAttendanceSummary
        {
            get; set;
        }

        /// <summary>
        /// ShowCalendarSummary is the only flag covering both calendar lists, and there is no
        /// separate flag for today and tomorrow.
        /// </summary>
        public bool ShowCalendarSummary
        {
            get; set;
        }

        public bool ShowDisciplineSummary
        {
            get; set;
        }

        public bool ShowFeesandBillsSummary
        {
            get; set;
        }

        public bool ShowHealthSummary
        {
            get; set;
        }

        public bool ShowMealServiceSummary
        {
            get; set;
        }

        public bool ShowParentPortalDataUpdateSummary
        {
            get; set;
        }

        public bool ShowReportCardGradesSummary
        {
            get; set;
        }

        public bool ShowStudentPortfolioSummary
        {
            get; set;
        }

        public string StudentPortfolioSummary
        {
            get; set;
        }
    }
}
