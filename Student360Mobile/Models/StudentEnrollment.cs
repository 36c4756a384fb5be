/*
 * Represents one school enrollment for a student: year, school, grade level, entry and withdrawal
 * codes and dates, status flags, and the list of Year objects tied to it.
 * Student.CurrentEnrollment, StudentSearchResult.CurrentEnrollment and
 * StudentDetails.StudentEnrollments all use this type.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Student360Mobile.Models
{
    /// <summary>
    /// Marks the type for runtime serializers that require the attribute. Newtonsoft.Json does not
    /// need it.
    /// </summary>
    [Serializable]
    public class StudentEnrollment
    {
        public string AcademicYear
        {
            get; set;
        }

        public int AcademicYearID
        {
            get; set;
        }

        public int EnrollmentStatus
        {
            get; set;
        }

        public string EntryCode
        {
            get; set;
        }

        public DateTime EntryDate
        {
            get; set;
        }

        public string GradeLevel
        {
            get; set;
        }

        public int GradeLevelId
        {
            get; set;
        }

        public int Id
        {
            get; set;
        }

        /// <summary>
        /// IsActive and PrimaryEnrollment are independent flags. Nothing here stops several
        /// enrollments from all being marked primary.
        /// </summary>
        public bool IsActive
        {
            get; set;
        }

        public bool PrimaryEnrollment
        {
            get; set;
        }

        public string SchoolCode
        {
            get; set;
        }

        public string SchoolDescription
        {
            get; set;
        }

        public int SchoolId
        {
            get; set;
        }

        public string SchoolName
        {
            get; set;
        }

        public int SiteYearId
        {
            get; set;
        }

        public int StudentId
        {
            get; set;
        }

        public string WithdrawalCode
        {
            get; set;
        }

        /// <summary>
        /// WithdrawalDate is not nullable, unlike Student.WithdrawnDate, so an enrollment with no
        /// withdrawal reads as DateTime.MinValue.
        /// </summary>
        public DateTime WithdrawalDate
        {
            get; set;
        }

        public List <Year> EnrollmentYears
        {
            get; set;
        }
    }
}
