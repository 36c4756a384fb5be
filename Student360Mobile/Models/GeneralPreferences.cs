/*
 * Holds a user's general preferences, mostly as strings and bools. These cover the default year
 * and school, student name formats, nickname and alert display, the classes option and the default
 * login screen.
 */
using System.Collections.Generic;

namespace Student360Mobile.Models
{
    public class GeneralPreferences
    {
        public string PageSize { get; set; }
        public string EmailFrom { get; set; }
        public bool IsActiveDirectoryUser { get; set; }
        public bool IgnoreInADPermissionUpdate { get; set; }
        public string DefaultYearIdentifier { get; set; }
        public string DefaultSchoolId { get; set; }
        public string StudentNameFormat { get; set; }
        public string StudentMiddleNameFormat { get; set; }

        public bool ShowNickname { get; set; }
        public bool PrepopulateStudent { get; set; }        

        /// <summary>
        /// A plain int, so it reads 0 when the JSON omits it.
        /// </summary>
        public int DefaultCursorPosition { get; set; }

        public bool ShowStudentAlerts { get; set; }
        public string MaximumAlertIcon { get; set; }

        /// <summary>
        /// The available choices are a list, while the current pick and its display text are held
        /// as separate strings.
        /// </summary>
        public List<string> AvailableClassesOption { get; set; }
        public string SelectedClassesOption { get; set; }
        public string SelectedClassesOptionText { get; set; }

        public string DefaultLoginScreen { get; set; }

        public bool ShowStudentNumber { get; set; }
    }
}
