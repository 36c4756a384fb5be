/*
 * Holds one row of a student search: name parts, birth date, enrollment details, grade, IEP flag,
 * alerts and a picture. Through IComparable it sorts by DisplayName. Its alerts use StudentAlert,
 * not the StudentAlertsDTO type held by Student.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Student360Mobile.Models
{
    public class StudentSearchResult : IComparable
    {
        public StudentEnrollment CurrentEnrollment
        {
            get; set;
        }

        public string DisplayName
        {
            get; set;
        }

        public DateTime DOB
        {
            get; set;
        }

        public DateTime EnrollmentDate
        {
            get; set;
        }

        public int EnrollmentId
        {
            get; set;
        }

        public string EnrollmentSchool
        {
            get; set;
        }

        public string EnrollmentStatus
        {
            get; set;
        }

        public string FirstName
        {
            get; set;
        }

        public string FullName
        {
            get; set;
        }

        public string Grade
        {
            get; set;
        }

        public bool IEP
        {
            get; set;
        }

        /// <summary>
        /// image is an ImageSource with no [JsonIgnore], unlike Student.image.
        /// </summary>
        public Xamarin.Forms.ImageSource image
        {
            get; set;
        }

        public string LastName
        {
            get; set;
        }

        public string MiddleName
        {
            get; set;
        }

        public string NickName
        {
            get; set;
        }

        public string SchoolEnroll
        {
            get; set;
        }

        public List <StudentAlert> StudentAlerts
        {
            get; set;
        }

        public int StudentId
        {
            get; set;
        }

        public string StudentNumber
        {
            get; set;
        }

        public string Suffix
        {
            get; set;
        }

        /// <summary>
        /// string.CompareTo uses the current culture's rules, so the order can change with the
        /// device language. For example, "apple" sorts before "Banana" under common cultures,
        /// whereas the ordinal compare used by StudentDetailsParentContact puts "Banana" first.
        /// </summary>
        public int CompareTo(object obj)
        {
            StudentSearchResult other = obj as StudentSearchResult;
            return this.DisplayName.CompareTo(other.DisplayName);
        }
    }
}
