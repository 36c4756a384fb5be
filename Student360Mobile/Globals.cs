/*
 * Holds the app's session state as static properties shared by every page and service. This
 * includes the signed-in user, district login settings and current selections. It also caches
 * lookup lists and in-progress online registration, family registration and meal-application data.
 * Clear resets much of this state: most members get fresh empty objects or lists, a few are set to
 * null, and many are left as they were. getTempID hands out a falling sequence of negative ids.
 * ShowCommunicationLogLinkPermission reads DistrictLogin and UserPermissionList to decide whether
 * the communication-log link is offered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Student360Mobile.Models;
using Student360Mobile.Services;
using Student360Mobile.CustomControls;
using static Student360Mobile.Models.UserPreferences;

namespace Student360Mobile
{
    public static class Globals
    {
        public static string CopyrightYear { get; set; }
        // Marital status lookup id that family registration preselects; none unless a district sets one.
        public static string DefaultMaritalStatus { get; set; }
        public static HostType CurrentHost { get; set; }
        public static CurrentVersion CurrentVersion { get; set; }
        public static bool DisplayAssignments { get; set; }
        public static bool DisplayAttendance { get; set; }
        public static bool DisplayGrades { get; set; }
        public static LoginDistrictSettings DistrictLogin { get; set; }
        public static List<Announcement> NewAnnouncements { get; set; }
        public static string PopToRootIconName { get; set; }
        public static Student SelectedStudent { get; set; }
        public static Year SelectedYear { get; set; }
        public static School SelectedSchool { get; set; }
        public static VelneVoService SisService { get; set; }
        public static bool StaffHomePressed { get; set; }
        public static List<StudentEnrollment> StudentEnrollments { get; set; }
        public static List<Student> StudentList { get; set; }
        /// <summary>
        /// Defaults to 5; Clear does not reset it.
        /// </summary>
        public static int MaxRetries { get; set; } = 5;
        public static UserInfo User { get; set; }
        public static CommunicationLogDTO CommLogData { get; set; }
        public static bool DisplayNotificationPrefs { get; set; }
        public static GeneralPreferences StaffGeneralPreferences { get; set; }
        public static DateTime CurrentAttendanceDate { get; set; }
        public static List<FamilyDataFields> FamilyDataFieldsList { get; set; }
        public static List<UserPermission> UserPermissionList { get; set; }
        public static CommunicationLogPreferences CommLogPreferences { get; set; }

        public static DisciplineReferralPreferences DisciplineReferralPreferences { get; set; }

        /// <summary>
        /// Starts true, and Clear restores true.
        /// </summary>
        public static bool ShowNewAnnouncements { get; set; } = true;

        public static string OnlineRegistrationStatus { get; set; }
        /// <summary>
        /// Starts as an empty list. Clear assigns a new empty list rather than emptying this one,
        /// so code still holding the old reference keeps the old items; the same holds for every
        /// list that Clear replaces.
        /// </summary>
        public static List<OnlineRegistrationFamilies> onlineRegistrationFamilies { get; set; } = new List<OnlineRegistrationFamilies>();
        public static ParentPortalDataUpdateHouseholdParentsDTO ParentContactData { get; set; }
        public static ParentPortalDataUpdateHealthMedicalDTO MedicalData { get; set; }
        public static ParentPortalDataUpdateStudentDTO StudentInfo { get; set; }
        public static List<StudentSearchResult> SearchResults { get; set; } = new List<StudentSearchResult>();
        /// <summary>
        /// Counter behind getTempID: it starts at 0, only getTempID lowers it, and Clear sets it
        /// back to 0.
        /// </summary>
        public static int TempID { get; set; }
        public static int FamilyIdUHD { get; set; }
        public static int NavigationCode { get; set; }
        public static OnlineRegistrationDTO ORUserPackets { get; set; }
        public static string UserLanguage { get; set; }
        public static string ORParentType { get; set; }
        public static int ORCurrentWorkingFormId { get; set; }
        public static int ORCurrentWorkingSeq { get; set; }
        public static string ORCurrentWorkingFormName { get; set; }
        /// <summary>
        /// These four session flags start false, and Clear does not reset them, so they outlive a
        /// call to Clear.
        /// </summary>
        public static bool HasStudentOnboardedThisSession { get; set; } = false;
        public static bool HasStaffOnboardedThisSession { get; set; } = false;
        public static bool SetupORForms { get; set; } = false;
        public static bool SkipStudentMasterDetailPageLoad { get; set; } = false;
        public static OnlineRegistrationStudentDTO ORStudent { get; set; }
        public static bool ORNewItem { get; set; }

        public static bool ORAddNewStudentFromUHD { get; set; }
        public static Year ORAddNewStudentFromUHDYearV10 { get; set; }
        public static string ORStudentFormStudentId { get; set; }
        public static bool ORDisableSelfFieldsOnForm { get; set; }
        public static List<Year> YearList { get; set; }
        public static List<Year> YearsC360ForV9Teachers { get; set; }
        public static List<Year> EnrollmentYearsV10 { get; set; }
        public static MultiSelectComboOptions MultiSelectComboData { get; set; }
        // MessagingCenter messages that CommonMultiSelectCombo sends.
        public static class EventList
        {
            /// <summary>
            /// Declared const, so each value is copied into callers at compile time; each equals
            /// its Enumerations.MessagingCenterMessage counterpart.
            /// </summary>
            public const string MULTICOMBOCOMPLETE = Enumerations.MessagingCenterMessage.MultiComboComplete;
            public const string MULTICOMBOBUTTONMODECOMPLETE = Enumerations.MessagingCenterMessage.MultiComboButtonModeComplete;
        }
        public static List<StaffAssignedPortals> StaffAssignedPortal { get; set; }
        public static FamilyRegistrationDTO FamilyRegistration { get; set; }
        public static List<FamilyRegistrationStudentDTO> FamilyRegistrationStudentList { get; set; }
        public static List<LookUpData> GenderList { get; set; }
        public static List<LookUpData> EthnicityList { get; set; }
        public static List<LookUpData> LivesWithList { get; set; }
        public static List<LookUpData> SuffixList { get; set; }
        public static List<LookUpData> RelationshipList { get; set; }
        public static List<LookUpData> DirectionList { get; set; }
        public static List<LookUpData> StateList { get; set; }
        public static List<LookUpData> CountyList { get; set; }

        /// <summary>
        /// Neither flag is reset by Clear.
        /// </summary>
        public static bool IgnoreOnResumeCheck { get; set; }
        public static bool ReturningFromPhotoSelectOrCamera { get; set; }

        public static bool RegisterNewFamily { get; set; }

        public static CommonAttachment commonAtttachment { get; set; }


        public static string AdditionalErrorLogging { get; set; }
        /// <summary>
        /// Starts as an empty list, and Clear replaces it with a new empty one.
        /// </summary>
        public static List<StudentSearchResult>StudentListByStaff { get; set; } = new List<StudentSearchResult>();

        public static Attachment AttachmentData { get; set; }
        public static List<PortalDataAreasDTO> PortalDataAreas { get; set; }

        /// <summary>
        /// None of the meal-application members is reset by Clear.
        /// </summary>
        public static FreeReducedMealAppFamilies FRMAFamily { get; set; }
        public static List<FreeReducedMealApp> FRMAFamilyApps { get; set; }
        public static FreeReducedMealApp FreeReducedMealData { get; set; }
        public static List<FreeReducedMealAppStudentLunchStatus> FMAStudentLunchStatus { get; set; }

        /// <summary>
        /// Decrements before returning, so the first call after startup or Clear returns -1, the
        /// next -2, then -3. Every value stays below zero and is distinct until TempID is reset.
        /// </summary>
        public static int getTempID()
        {
            TempID--;
            return TempID;
        }

        /// <summary>
        /// For V10 districts the result is true only if some permission entry matches one of four
        /// name and privilege-id pairs, with both name and id matching in the same entry. Any other
        /// district gets true. DistrictLogin must be set before calling, and for V10 so must
        /// UserPermissionList.
        /// </summary>
        public static bool ShowCommunicationLogLinkPermission()
        {
            if (DistrictLogin.V10)
            {
                // An empty permission list, which is how Clear leaves it, matches nothing and
                // yields false.
                if (Globals.UserPermissionList.Where(o => (o.PermissionName == "View My Communication Log" && o.PrivilegeId == 2346)
                || (o.PermissionName == "View All Communication Logs" && o.PrivilegeId == 2347)
                || (o.PermissionName == "Add Edit My Communication Log" && o.PrivilegeId == 2344)
                || (o.PermissionName == "Add Edit All Communication Logs" && o.PrivilegeId == 2345)).Count() > 0)
                {
                    return true;
                }

                return false;
            }

            // not V10, then is V9 and has access to communication log.
            return true;
        }

        /// <summary>
        /// Resets per-user session state, mostly to new empty objects and lists so later reads find
        /// something to work with. Some members are left untouched, such as DistrictLogin,
        /// SisService, CurrentHost, DirectionList, FamilyRegistrationStudentList and the
        /// meal-application fields. Because of that, district and host settings persist across a
        /// call.
        /// </summary>
        public static void Clear()
        {
            User = new Student360Mobile.Models.UserInfo();
            SelectedYear = new Student360Mobile.Models.Year();
            SelectedSchool = new Student360Mobile.Models.School();
            // Set to null, unlike most lists here, so readers after Clear must handle a null
            // StudentList.
            StudentList = null;
            CommLogPreferences = new CommunicationLogPreferences();
            StudentEnrollments = new List<StudentEnrollment>();
            SelectedStudent = new Student360Mobile.Models.Student();
            DisplayGrades = false;
            DisplayAttendance = false;
            DisplayAssignments = false;
            ShowNewAnnouncements = true;
            StaffHomePressed = false;
            PopToRootIconName = "";
            DisplayNotificationPrefs = false;
            StaffGeneralPreferences = new GeneralPreferences();
            FamilyDataFieldsList = new List<FamilyDataFields>();
            UserPermissionList = new List<UserPermission>();
            ORUserPackets = new OnlineRegistrationDTO();
            onlineRegistrationFamilies = new List<OnlineRegistrationFamilies>();
            FamilyIdUHD = 0;
            TempID = 0;
            CommLogData = null;
            ParentContactData = new ParentPortalDataUpdateHouseholdParentsDTO();
            MedicalData = new ParentPortalDataUpdateHealthMedicalDTO();
            StudentInfo = new ParentPortalDataUpdateStudentDTO();
            SearchResults = new List<StudentSearchResult>();
            // Language falls back to "en" rather than empty.
            UserLanguage = "en";
            ORParentType = "";
            ORCurrentWorkingFormId = 0;
            ORStudent = new OnlineRegistrationStudentDTO();
            ORDisableSelfFieldsOnForm = false;
            YearList = new List<Year>();
            YearsC360ForV9Teachers = new List<Year>();
            // These two return to null, not to empty instances.
            MultiSelectComboData = null;
            StaffAssignedPortal = null; 
            GenderList = new List<LookUpData>();
            EthnicityList = new List<LookUpData>();
            LivesWithList = new List<LookUpData>();
            SuffixList = new List<LookUpData>();
            RelationshipList = new List<LookUpData>();
            StateList = new List<LookUpData>();
            CountyList = new List<LookUpData>();
            commonAtttachment = null;
            FamilyRegistration = new FamilyRegistrationDTO();
            StudentListByStaff = new List<StudentSearchResult>();
        }
    }
}
