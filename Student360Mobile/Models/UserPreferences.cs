/*
 * Groups three preference types as nested classes inside UserPreferences, which has no members of
 * its own, so code refers to them as UserPreferences.OneSISAttendance and so on. They cover
 * display choices for taking attendance, communication log filters and discipline referral
 * filters.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Student360Mobile.Models
{
    public class UserPreferences
    {
        public class OneSISAttendance
        {
            public System.Boolean ShowAllPeriods { get; set; }
            public String EnterCodesUsing { get; set; }
            public String DefaultForSidePanel { get; set; }
            public System.Boolean ShowPhotos { get; set; }
            public System.Boolean ShowAlert { get; set; }
            /// <summary>
            /// AvailableColumns and ColumnsToShow are separate lists with no initializer. Nothing
            /// here checks that each shown column is also an available one.
            /// </summary>
            public System.Collections.Generic.List<System.String> AvailableColumns { get; set; }
            public System.Collections.Generic.List<System.String> ColumnsToShow { get; set; }
        }
        public class CommunicationLogPreferences
        {
            /// <summary>
            /// CommunicationLogsFor and CommunicationLogsCreatedBy are ints whose values this class
            /// does not define.
            /// </summary>
            public int CommunicationLogsFor
            {
                get; set;
            }
            public int CommunicationLogsCreatedBy
            {
                get; set;
            }
            public bool DisplaySingleLineOfNotes
            {
                get; set;
            }
        }
        public class DisciplineReferralPreferences
        {
            public int pub_intUserId
            {
                get; set;
            }
            public bool pub_blnshowAllStaffEntries
            {
                get; set;
            }
            public bool DisplaySingleLineOfNotes
            {
                get; set;
            }
        }
    }
}
