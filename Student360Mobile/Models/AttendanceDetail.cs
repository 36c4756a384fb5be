/*
 * One period-level attendance mark for a student: code, date, course, section, room, teacher,
 * term, times, and the same excused, suspension and tardy flags as the daily summary.
 */
using System;

namespace Student360Mobile.Models
{
    public class AttendanceDetail : System.IComparable
    {
        public string AttendanceCode { get; set; }
        public string AttendanceCodeDescription { get; set; }
        public DateTime AttendanceDate { get; set; }
        public string Comment { get; set; }
        public string Course { get; set; }
        public string Dropped { get; set; }
        public int Id { get; set; }
        public bool IsExcused { get; set; }
        public bool IsStateAbsence { get; set; }
        public bool IsSuspension { get; set; }
        public bool IsTardy { get; set; }
        public string Meets { get; set; }

        public string Room { get; set; }
        public string SchoolName { get; set; }
        public string Section { get; set; }
        public int SiteSectionId { get; set; }
        public string StartEndTime { get; set; }
        public string SubjectCode { get; set; }
        public string Teacher { get; set; }
        public int TeacherId { get; set; }
        public string Term { get; set; }
        public int bytPeriod { get; set; }
        /// <summary>
        /// The comparison is reversed, as in Attendance, so later dates sort first. Marks with
        /// equal dates compare equal, so bytPeriod plays no part in the order.
        /// </summary>
        public int CompareTo(object obj)
        {
            AttendanceDetail c = obj as AttendanceDetail;
            return c.AttendanceDate.CompareTo(AttendanceDate);
        }
    }
}
