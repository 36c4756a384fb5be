/*
 * Collects the profile details for one student: demographics, current and homeroom locations,
 * locker, counselor, contacts, enrollments and siblings. The constructor is the only code. It
 * gives the three lists empty instances, so code reading a freshly built object can loop over them
 * or add to them without a null check. Age here is an int, unlike Student, which keeps Age as a
 * double.
 */
using System;
using System.Collections.Generic;

namespace Student360Mobile.Models
{
    public class StudentDetails
    {
        public int Age
        {
            get; set;
        }

        public DateTime BirthDate
        {
            get; set;
        }

        public string Bus
        {
            get; set;
        }

        public string CellPhone
        {
            get; set;
        }

        public string CurrentLocationCourse
        {
            get; set;
        }

        public string CurrentLocationRoom
        {
            get; set;
        }

        public string CurrentLocationSection
        {
            get; set;
        }

        public string CurrentLocationTeacher
        {
            get; set;
        }

        public string CustodyIssue
        {
            get; set;
        }

        public string EmailAddress
        {
            get; set;
        }

        public string EnrollmentStatus
        {
            get; set;
        }

        public string Ethnicity
        {
            get; set;
        }

        public string Gender
        {
            get; set;
        }

        public string GraduationPlan
        {
            get; set;
        }

        public string HomeRoomCourse
        {
            get; set;
        }

        public string HomeRoomRoom
        {
            get; set;
        }

        public string HomeRoomSection
        {
            get; set;
        }

        public string HomeRoomTeacher
        {
            get; set;
        }

        public string IEPCaseManager
        {
            get; set;
        }

        public string LivesWith
        {
            get; set;
        }

        public string Locker
        {
            get; set;
        }

        /// <summary>
        /// LockerCombination, StudentLogin and StudentPassword are plain strings. ShowStudentLogin
        /// and ShowStudentPassword are separate flags that this class does not enforce, so hiding
        /// these values depends on callers reading the flags.
        /// </summary>
        public string LockerCombination
        {
            get; set;
        }

        public string PrimaryCounselor
        {
            get; set;
        }

        public string Race
        {
            get; set;
        }

        public string ReportCardTranscriptOnHold
        {
            get; set;
        }

        public List <StudentEnrollment> StudentEnrollments
        {
            get; set;
        }

        public bool ShowStudentLogin
        {
            get; set;
        }

        public bool ShowStudentPassword
        {
            get; set;
        }

        public string StudentLogin
        {
            get; set;
        }

        /// <summary>
        /// StudentId is a string here, while Student.Id and StudentSibling.StudentId are ints.
        /// </summary>
        public string StudentId
        {
            get; set;
        }

        public List<StudentDetailsParentContact> StudentParentContacts
        {

            get; set;
        }

        public string StudentPassword
        {
            get; set;
        }

        public List <StudentSibling> StudentSiblings
        {
            get; set;
        }

        public string StudentStateIdentifier
        {
            get; set;
        }

        public string PrimaryLanguage
        {
            get;set;
        }

        public StudentDetails()
        {
            StudentEnrollments = new List<StudentEnrollment>();
            StudentParentContacts = new List<StudentDetailsParentContact>();
            StudentSiblings = new List<StudentSibling>();
            // default(DateTime) is DateTime.MinValue, which code can compare against to tell that
            // no birth date was set.
            BirthDate = default(DateTime);
        }
    }
}
