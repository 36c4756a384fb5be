/*
 * One day's attendance summary for a student, holding per-period details, codes, and excused,
 * state-absence, suspension and tardy flags.
 */
using System;
using System.Collections.Generic;

namespace Student360Mobile.Models
{
    public class Attendance : System.IComparable
    {
        public DateTime AttendanceDate { get; set; }
        public List<AttendanceDetail> AttendanceDetails { get; set; }
        public string Codes { get; set; }
        public string Comment { get; set; }
        public string Duration { get; set; }
        public int Id { get; set; }
        public bool IsExcused { get; set; }
        public bool IsStateAbsence { get; set; }
        public bool IsSuspension { get; set; }
        public bool IsTardy { get; set; }

        public List<string> SchoolNames { get; set; }
        public string Type { get; set; }

        /// <summary>
        /// Compares the other date with this one, so sorting puts the latest day first: this Mar 2
        /// against other Mar 1 gives a negative result.
        /// </summary>
        public int CompareTo(object obj)
        {
            Attendance c = obj as Attendance;
            return c.AttendanceDate.CompareTo(AttendanceDate);
        }
        /// <summary>
        /// Copies the first detail's comment only when Comment is null. A null or empty detail list
        /// leaves Comment null, and an empty-string Comment is kept.
        /// </summary>
        public void SetComment()
        {
            if (Comment == null && AttendanceDetails?.Count > 0) Comment = AttendanceDetails[0].Comment;
        }
    }
}
