/*
 * String keys naming card components, so that each comparison uses one exact spelling.
 */
namespace Student360Mobile.Models
{
    public static class CardComponents
    {
        public const string Announcements = "announcementCard";
        public const string Assignments = "assignmentsCard";
        public const string Attendance = "attendanceCard";
        public const string Calendar = "calendarCard";
        public const string CurrentGrades = "currentGradesCard";
        public const string DistrictDefinedLinks = "districtDefinedLinksCard";
        /// <summary>
        /// This key and FeesAndBillingV9 differ only by the s in "fees", so they never equal each
        /// other and the one used must be the exact string the data carries.
        /// </summary>
        public const string FeesAndBilling = "feesAndBillingCard";
        public const string FeesAndBillingV9 = "feeAndBillingCard";
        public const string MealService = "mealServiceCard";
        public const string StudentSchedule = "studentScheduleCard";
        public const string UpcomingEvents = "upcomingEventsCard";
    }
}
