/*
 * Describes one school's calendar year, orders instances by school name and displays as that name.
 */
using System;

namespace Student360Mobile.Models
{
    public class SchoolYear : IComparable
    {
        public int CalendarId { get; set; }
        public DateTime CurrentAttendanceDate { get; set; }
        public bool DisplayStudentAlertsOnAttendance { get; set; }
        public DateTime EndDate { get; set; }
        public bool Restricted { get; set; }
        public string SchoolCode { get; set; }
        public int SchoolId { get; set; }
        public string SchoolName { get; set; }
        public int SchoolYearId { get; set; }
        public DateTime StartDate { get; set; }
        public string State { get; set; }
        public string YearDescription { get; set; }
        public int YearId { get; set; }

        /// <summary>
        /// A null argument returns 1, so this instance sorts after null, and a non-null object of
        /// another type throws ArgumentException. Otherwise string.Compare uses the current
        /// culture, so the order of names can differ between device locales, and a null SchoolName
        /// sorts before any name.
        /// </summary>
        public int CompareTo(object obj)
        {
            var schoolYear = obj as SchoolYear;
            if (obj == null) return 1;
            if (schoolYear == null) throw new ArgumentException("Object is not a SchoolYear.", nameof(obj));
            return string.Compare(SchoolName, schoolYear.SchoolName);
        }

        /// <summary>
        /// Falls back to an empty string, so display code never receives null from a missing
        /// SchoolName.
        /// </summary>
        public override string ToString()
        {
            return SchoolName ?? "";
        }
    }
}
