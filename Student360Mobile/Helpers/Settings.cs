/*
 * Persists app preferences through the Settings plugin's platform store returned by
 * CrossSettings.Current. Each stored property reads with GetValueOrDefault under its own constant
 * key and writes with AddOrUpdateValue, so values outlive an app restart and need no setup or call
 * order. A getter on a key that was never written returns that property's default constant.
 * DefaultManualLookupRelationship and LastFRMAPage are plain auto-properties held only in memory,
 * so they reset to null and 0 on each launch.
 */
using System.Collections.Generic;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace Student360Mobile.Helpers
{
    /// <summary>
    /// This is the Settings static class that can be used in your Core solution or in any
    /// of your client applications. All settings are laid out the same exact way with getters
    /// and setters. 
    /// </summary>
    public static class Settings
    {
        // Relationship lookup code that family registration preselects; none unless a district sets one.
        public static string DefaultManualLookupRelationship { get; set; }

        // The free/reduced meal application page the parent was last on.
        public static int LastFRMAPage { get; set; }

        /// <summary>
        /// Each key names one entry in the persistent store; changing a key's text leaves the old
        /// stored value orphaned, and the property then reads its default until it is written
        /// again.
        /// </summary>
        const string UseFingerprintKey = "finger";
        const string RememberUserNameKey = "rememberUser";
        const string RememberedPasswordKey = "rememberedPassword";
        const string RememberedUserKey = "rememberedUserName";
        const string RememberedUserTypeKey = "rememberedUserType";
        const string CurrentHostKey = "currentHost";
        const string AskFingerprintKey = "askFingerprint";
        const string AbsenceCodeForScanningKey = "absenceCodeForScanning";
        const string GoToMyClassesAfterLoginKey = "GoToMyClassesAfterLogin";
        const string UseAttendanceKey = "useAttendance";
        const string OnlineRegistrationAlertedKey = "onlineRegistrationAlerted";
        const string HasStaffOnboardedKey = "hasStaffOnboarded";
        const string HasStudentOnboardedKey = "hasStudentOnboarded";

        /// <summary>
        /// String settings that were never written read back as this value, not null.
        /// </summary>
        static readonly string StringDefault = string.Empty;
        const bool BoolDefault = false;
        /// <summary>
        /// Only RememberedUserType uses this, so it reads 1, not 0, before a value is stored.
        /// </summary>
        const int IntDefault = 1;
        /// <summary>
        /// Makes AskFingerprint read true until it is explicitly set to false, unlike the other
        /// flags, which start false.
        /// </summary>
        const bool AskFingerprintBoolDefault = true;
        const bool HasOnboardedDefault = false;

        /// <summary>
        /// Fetches CrossSettings.Current on every access; each property below goes through it for
        /// both reads and writes.
        /// </summary>
        static ISettings AppSettings
        {
            get
            {
                return CrossSettings.Current;
            }
        }

        /// <summary>
        /// Reads false until set; the setter writes straight through to the store on each
        /// assignment.
        /// </summary>
        public static bool UseFingerprint
        {
            get
            {
                return AppSettings.GetValueOrDefault(UseFingerprintKey, BoolDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(UseFingerprintKey, value);
            }
        }
        /// <summary>
        /// Staff and student onboarding are tracked under separate keys, so completing one leaves
        /// the other false.
        /// </summary>
        public static bool HasStaffOnboarded
        {
            get
            {
                return AppSettings.GetValueOrDefault(HasStaffOnboardedKey, BoolDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(HasStaffOnboardedKey, value);
            }
        }
        public static bool HasStudentOnboarded
        {
            get
            {
                return AppSettings.GetValueOrDefault(HasStudentOnboardedKey, BoolDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(HasStudentOnboardedKey, value);
            }
        }

        public static bool AskFingerprint
        {
            get
            {
                return AppSettings.GetValueOrDefault(AskFingerprintKey, AskFingerprintBoolDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(AskFingerprintKey, value);
            }
        }

        /// <summary>
        /// False until set, independently of whether RememberedUser or RememberedPassword hold
        /// values.
        /// </summary>
        public static bool RememberUserName
        {
            get
            {
                return AppSettings.GetValueOrDefault(RememberUserNameKey, BoolDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(RememberUserNameKey, value);
            }
        }
        public static string RememberedUser
        {
            get
            {
                return AppSettings.GetValueOrDefault(RememberedUserKey, StringDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(RememberedUserKey, value);
            }
        }
        public static string RememberedPassword
        {
            get
            {
                return AppSettings.GetValueOrDefault(RememberedPasswordKey, StringDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(RememberedPasswordKey, value);
            }
        }
        public static int RememberedUserType
        {
            get
            {
                return AppSettings.GetValueOrDefault(RememberedUserTypeKey, IntDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(RememberedUserTypeKey, value);
            }
        }
        /// <summary>
        /// Empty until a host is written, so callers get the empty string on a first run.
        /// </summary>
        public static string  CurrentHost
        {
            get
            {
                return AppSettings.GetValueOrDefault(CurrentHostKey, StringDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(CurrentHostKey, value);
            }
        }

        /// <summary>
        /// Reads false until set, like the other flags sharing BoolDefault.
        /// </summary>
        public static bool GoToMyClassesAfterLogin
        {
            get
            {
                return AppSettings.GetValueOrDefault(GoToMyClassesAfterLoginKey, BoolDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(GoToMyClassesAfterLoginKey, value);
            }
        }

        /// <summary>
        /// An empty string is returned until a code is chosen, so callers see no code rather than
        /// null.
        /// </summary>
        public static string AbsenceCodeForScanning
        {
            get
            {
                return AppSettings.GetValueOrDefault(AbsenceCodeForScanningKey, StringDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(AbsenceCodeForScanningKey, value);
            }
        }

        /// <summary>
        /// Stored under its own key and false until written.
        /// </summary>
        public static bool UseAttendance
        {
            get
            {
                return AppSettings.GetValueOrDefault(UseAttendanceKey, BoolDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(UseAttendanceKey, value);
            }
        }

        /// <summary>
        /// Persisted, so once set true it stays true across launches until written false again.
        /// </summary>
        public static bool OnlineRegistrationAlerted
        {
            get
            {
                return AppSettings.GetValueOrDefault(OnlineRegistrationAlertedKey, BoolDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(OnlineRegistrationAlertedKey, value);
            }
        }
    }
}
