/*
 * Holds one user's notification settings as plain properties. Frequency and threshold settings are
 * strings, while phone channel choices and parent-portal display switches are booleans. Ints tie
 * the record to a user and a student. The class does no parsing or checking, so a frequency or
 * filter string is kept exactly as received, and nothing here limits which values it may hold.
 */
namespace Student360Mobile.Models
{
    public class NotificationPreferences
    {
        /// <summary>
        /// The EmailFrequency and Filter strings are null when never set; a null or empty value is
        /// stored as is, with no fallback.
        /// </summary>
        public string AssignmentScoreAboveEmailFrequency { get; set; }
        public string AssignmentScoreAboveFilter { get; set; }
        public string AssignmentScoreBelowEmailFrequency { get; set; }
        public string AssignmentScoreBelowFilter { get; set; }
        public string AttendanceEmailFrequency { get; set; }
        public bool CellPhone1 { get; set; }
        public bool CellPhone2 { get; set; }
        public string DisciplineEmailFrequency { get; set; }
        public bool DisplayAttendanceNotification { get; set; }
        public bool DisplayDisciplineNotification { get; set; }
        public bool DisplayGradeNotificationforGradebook { get; set; }
        public string HealthOfficeVisitEmailFrequency { get; set; }
        public bool HomePhone1 { get; set; }
        public bool HomePhone2 { get; set; }
        /// <summary>
        /// Id, UserId and V9StudentId default to 0 when unset, which cannot be told apart from a
        /// real 0.
        /// </summary>
        public int Id { get; set; }
        public string MarkingPeriodScoreBelowEmailFrequency { get; set; }
        public string MarkingPeriodScoreBelowFilter { get; set; }
        public string MissingAssignmentScoreFrequency { get; set; }
        public bool Offender { get; set; }
        public bool ParentPortalDisplayAttendanceNotification { get; set; }
        public bool ParentPortalDisplayAttendancePhoneNotifications { get; set; }
        public bool ParentPortalDisplayAttendancePhoneNotificationsOptions { get; set; }
        public bool ParentPortalDisplayDisciplineNotification { get; set; }
        public bool ParentPortalDisplayDisciplineNotificationSubChoices { get; set; }
        public bool ParentPortalDisplayEmailNotifications { get; set; }
        public bool ParentPortalDisplayGradeNotification { get; set; }
        public bool ParentPortalDisplayGradeNotificationforGradebook { get; set; }
        public bool ParentPortalDisplayHealthNotification { get; set; }
        public bool SendEmailAttendance { get; set; }
        public bool SendEmailDiscipline { get; set; }
        public bool SendEmailGradebook { get; set; }
        public int UserId { get; set; }
        public int V9StudentId { get; set; }
        public bool Victim { get; set; }
        public bool Witness { get; set; }
    }
}
