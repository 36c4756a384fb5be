/*
 * One discipline record for a student, combining the event, incident and action with their
 * comments, dates, location, reporter, involvement, and in-school or out-of-school suspension
 * details.
 */
using System;

namespace Student360Mobile.Models
{
   public class Behavior
    {
        public string Action { get; set; }
        public string ActionComments { get; set; }
        public DateTime ActionDate { get; set; }
        public DateTime DateTime { get; set; }
        /// <summary>
        /// This is a decimal, so fractional days such as 0.5 are kept exactly.
        /// </summary>
        public decimal Days { get; set; }
        public bool DivOverlap { get; set; }
        public int DivTop { get; set; }
        public string Event { get; set; }
        public string EventComments { get; set; }
        public string EventName { get; set; }
        public int Id { get; set; }
        public int InSchoolDuration { get; set; }
        /// <summary>
        /// Each suspension flag pairs with a duration integer: InSchoolSuspension with
        /// InSchoolDuration, and OutSchoolSuspension with OutSchoolDuration.
        /// </summary>
        public bool InSchoolSuspension { get; set; }
        public string Incident { get; set; }
        public string IncidentComments { get; set; }
        public string Involvement { get; set; }
        public string InvolvingOthers { get; set; }
        public string Location { get; set; }
        public int OutSchoolDuration { get; set; }
        public bool OutSchoolSuspension { get; set; }
        public string ReportedBy { get; set; }
        public string ReportedToPolice { get; set; }
        public int DisciplineEventId { get; set; }
        public int IncidentId { get; set; }

    }
}
