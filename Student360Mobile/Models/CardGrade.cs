/*
 * A course grade for a dashboard card, with score, status, missing assignment count, year-to-date
 * absences and tardies, and term name.
 */
using Newtonsoft.Json;

namespace Student360Mobile.Models
{
   public class CardGrade
    {
        public int AbsentYTD { get; set; }
        public string CourseName { get; set; }
        public string CourseNumber { get; set; }
        /// <summary>
        /// The JSON uses the underscored names Course_ID and Section_ID, and JsonProperty maps them
        /// onto these properties.
        /// </summary>
        [JsonProperty(PropertyName = "Course_ID")]
        public int CourseID { get; set; }
        public string Grade { get; set; }
        public string GradeStatus { get; set; }
        public bool HasAttachedStandards { get; set; }
        public int MissingAssignmentsCount { get; set; }
        public double Score { get; set; }
        public bool DisplayAssignmentsLink { get; set; }
        [JsonProperty(PropertyName = "Section_ID")]
        public int SectionID { get; set; }
        public int TardyYTD { get; set; }
        public string TermName { get; set; }
    }
}
