/*
 * Records one enrollment row for a student's detail view: school, grade level, year, and entry and
 * withdrawal dates.
 */
using System;

namespace Student360Mobile.Models
{
    public class StudentDetailsStudentEnrollment
    {
        public DateTime EntryDate
        {
            get; set;
        }

        public string GradeLevel
        {
            get; set;
        }

        public int Id
        {
            get; set;
        }

        public string School
        {
            get; set;
        }

        /// <summary>
        /// WithdrawalDate is not nullable, so an enrollment with no withdrawal reads as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime WithdrawalDate
        {
            get; set;
        }

        public string Year
        {
            get; set;
        }
    }
}
