/*
 * Defines two audit-stamped records, each pairing a creation stamp with a nullable last-update
 * stamp. The first is a critical value tied to a survey field through SurveyFieldID, the same type
 * EFormsSurveyFieldDTO holds in its CriticalValues list. The second is one status-history entry
 * for a form, linked through Form_ID and holding a status and a comment.
 */
using System;

namespace Student360Mobile.Models
{
    public class EFormsSurveyFieldCriticalValueDTO
    {
        #region Properties

        public int ID { get; set; }
        public int SurveyFieldID { get; set; }
        public String Value { get; set; }
        public DateTime AddedOn { get; set; }
        public int Addedby { get; set; }
        public DateTime? LastUpOn { get; set; }
        public Int32? LastUpBy { get; set; }

        #endregion Properties
    }

    /// <summary>
    /// DTO to transfer eForm status history details between
    /// application and database
    /// </summary>
    public class EformStatusHistoryDTO
    {
        #region Properties

        public int ID { get; set; }

        public int Form_ID { get; set; }

        public string Status { get; set; }
        public string Comment { get; set; }

        public DateTime CreatedOn { get; set; }
        public int CreatedBy { get; set; }
        public String CreatedByName { get; set; }
        public DateTime? LastUpdatedOn { get; set; }
        public Int32? LastUpdatedBy { get; set; }
        public bool DelStatus { get; set; }

        #endregion Properties
    }
}
