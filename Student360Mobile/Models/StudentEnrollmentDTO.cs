/*
 * Carries the same enrollment fields as StudentEnrollment, plus NoShow, StudentName,
 * IsPrimaryParent and IsSelected, as plain settable values with no behaviour. It lacks the
 * [Serializable] attribute that StudentEnrollment has.
 */
using System;
using System.Collections.Generic;

namespace Student360Mobile.Models
{
    public class StudentEnrollmentDTO
    {
        public int Id
        {
            get; set;
        }
        public int StudentId
        {
            get; set;
        }

        public int SchoolId
        {
            get; set;
        }

        public int AcademicYearID
        {
            get; set;
        }

        public int SiteYearId
        {
            get; set;
        }

        public string AcademicYear
        {
            get; set;
        }

        public string SchoolCode
        {
            get; set;
        }

        public string SchoolName
        {
            get; set;
        }

        public string SchoolDescription
        {
            get; set;
        }

        public string EntryCode
        {
            get; set;
        }

        public string WithdrawalCode
        {
            get; set;
        }

        public int GradeLevelId
        {
            get; set;
        }

        public string GradeLevel
        {
            get; set;
        }

        public DateTime EntryDate
        {
            get; set;
        }

        public DateTime WithdrawalDate
        {
            get; set;
        }

        public bool PrimaryEnrollment
        {
            get; set;
        }

        public bool IsActive
        {
            get; set;
        }

        /// <summary>
        /// EnrollmentStatus is an int here and in StudentEnrollment, but a string on Student and
        /// StudentDetails, so values cannot be copied across directly.
        /// </summary>
        public int EnrollmentStatus
        {
            get; set;
        }
        public bool NoShow
        {
            get; set;
        }
        public string StudentName
        {
            get; set;
        }
        public bool IsPrimaryParent
        {
            get; set;
        }
        public List<Year> EnrollmentYears
        {
            get; set;
        }
        /// <summary>
        /// IsSelected is the only field that does not describe the enrollment itself. It raises no
        /// change notification, so a view bound to it is not told when code changes it.
        /// </summary>
        public bool IsSelected
        {
            get; set;
        }
    }

            

   
}
