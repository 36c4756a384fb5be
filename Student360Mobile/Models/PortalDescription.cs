/*
 * Maps features to route path strings, each a leading slash followed by a segment, grouped into
 * general features, mobile menu entries, staff entries and e-forms. Constant names do not always
 * repeat their path text, so a route is best looked up by its value when matching a path.
 */
namespace Student360Mobile.Models
{
    public static class PortalDescription
    {
        public const string AcademicHistory = "/academichistory";
        public const string ActivitiesAndTeams = "/teams";
        public const string Announcements = "/announcements";
        /// <summary>
        /// Several names differ from their paths: Assessments is /studenttestdata, Grades is
        /// /reportcardgrades and CourseSchedule is /schedule.
        /// </summary>
        public const string Assessments = "/studenttestdata";
        public const string Assignments = "/assignments";
        public const string Attendance = "/attendance";
        public const string AutomaticCallingPreferences = "/automaticcallingpreferences";
        public const string Awards = "/awards";
        public const string Behavior = "/behavior";
        public const string Calendar = "/calendar";
        public const string CourseRequests = "/courserequests";
        public const string CourseSchedule = "/schedule";
        public const string Discipline = "/discipline";
        public const string Documents = "/studentdocuments";
        public const string FeesAndBilling = "/feesandbilling";
        public const string Grades = "/reportcardgrades";
        public const string GraduationPlan = "/graduationplan";
        public const string Health = "/health";
        public const string MealService = "/mealservice";
        public const string NotificationPreferences = "/notificationpreferences";
        public const string OnlinePayment = "/onlinepayment";
        public const string OnlineRegistration = "/onlineregistration";
        public const string ProgramsAndServices = "/programsandservices";
        public const string SendEmail = "/sendemail";
        public const string StudentDetails = "/studentdetails";
        public const string StudentPortfolios = "/portfolios";
        public const string Transportation = "/transportation";
        /// <summary>
        /// UpdateHouseholdData routes to /parentportaldataupdate, not to a path built from its own
        /// name.
        /// </summary>
        public const string UpdateHouseholdData = "/parentportaldataupdate";
        /// <summary>
        /// Has the same value as NotificationPreferences, so both constants identify one route and
        /// cannot be told apart by value.
        /// </summary>
        public const string NotificationPrefs = "/notificationpreferences";
        public const string IdCard = "/idcard";
        public const string ExternalLinks = "/externallinks";

        /// <summary>
        /// These three and the six Staff routes below use mixed case, unlike the all-lowercase
        /// routes, so any case-sensitive match needs this exact casing.
        /// </summary>
        public const string MobileHomeMenu = "/mobileHome";
        public const string MobileSettingsMenu = "/mobilePreferences";
        public const string MobileLogoutMenu = "/mobileLogout";

        public const string StaffCommunicationLog = "/commLog";
        public const string StaffMyClasses = "/myClasses";
        public const string StaffAnnouncements = "/staffAnnouncements";
        public const string StaffSelectSchool = "/selectSchool";
        public const string StaffSelectStudent = "/selectStudent";
        public const string StaffSelectYear = "/selectYear";
        public const string EFormsParentStudent = "/eforms";
        /// <summary>
        /// The only constant with a second segment, the literal ":staffpage".
        /// </summary>
        public const string EFormsStaffPage = "/eformsstaff/:staffpage";

        //Parent Behavior Management
        public const string BehaviorReferral = "/behaviorreferrallist";


        public const string FreeReducedMealAppSummary = "/freereducedmealappsummary";
    }

}
