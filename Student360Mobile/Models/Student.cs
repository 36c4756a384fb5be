/*
 * Holds one student record as the app receives and shows it: identity, contact, enrollment,
 * referral and alert fields sit side by side as settable properties, with no logic linking them.
 * The properties image and IncidentCodeItem are marked [JsonIgnore], so Newtonsoft.Json leaves
 * them out of the JSON in both directions, and the code that uses the object fills them in.
 * ToString returns DisplayName, so the object prints as its display name wherever it is turned
 * into text.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Student360Mobile.Models
{
    public class Student
    {
        

        /// <summary>
        /// Age is a double rather than a whole number, so it can carry a fractional part.
        /// </summary>
        public double Age
        {
            get; set;
        }


        public bool CanSee
        {
            get; set;
        }

        public string CellPhone
        {
            get; set;
        }

        public int DRP_ID
        {
            get; set;
        }

        public DateTime DateOfBirth
        {
            get; set;
        }

        public bool DeletedFromReferral
        {
            get; set;
        }

        public int DisciplineCode
        {
            get; set;
        }

        public string DisplayName
        {
            get; set;
        }

        public string EMail
        {
            get; set;
        }

        /// <summary>
        /// EnrollDate is nullable, so a missing value stays null. DateOfBirth is not nullable, so
        /// an unset value reads as DateTime.MinValue instead.
        /// </summary>
        public DateTime? EnrollDate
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

        public int FamilyId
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

        public string Gender
        {
            get; set;
        }

        public string Grade
        {
            get; set;
        }

        public int Id
        {
            get; set;
        }

        public bool IEPStatus
        {
            get; set;
        }

        /// <summary>
        /// Excluded from JSON because an ImageSource is a Xamarin.Forms object built on the device.
        /// It starts null until code assigns it.
        /// </summary>
        [JsonIgnore]
        public Xamarin.Forms.ImageSource image
        {
            get; set;
        }

        public string IncidentComments
        {
            get; set;
        }




        public string InvolvementType
        {
            get; set;
        }

        public string LastName
        {
            get; set;
        }

        public int MemId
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

        public bool NonStudent
        {
            get; set;
        }

        public string Picture
        {
            get; set;
        }

        public bool PrimaryContact
        {
            get; set;
        }

        public int PriorReferrals
        {
            get; set;
        }

        public int? SchoolDomain
        {
            get; set;
        }

        public string SchoolName
        {
            get; set;
        }

        /// <summary>
        /// Uses StudentAlertsDTO, whose AlertIcon is a byte array. StudentSearchResult uses the
        /// StudentAlert type, which holds a string icon.
        /// </summary>
        public List <StudentAlertsDTO> StudentAlerts
        {
            get;
            set;
        }

        public string SchoolEnroll
        {
            get; set;
        }

        public string SocialSecurityNumber
        {
            get; set;
        }

        public string StudentDOENumber
        {
            get; set;
        }

        public string StudentNumber
        {
            get; set;
        }

        public int? StudentsToReferralsId
        {
            get; set;
        }

        public bool UnknownStudent
        {
            get; set;
        }

        public string Suffix
        {
            get;set;
        }

        public DateTime? WithdrawnDate
        {
            get; set;
        }

        /// <summary>
        /// Returns DisplayName as it stands, so the result is null whenever DisplayName was never
        /// set.
        /// </summary>
        public override string ToString ()
        {
            return DisplayName;
        }

        /// <summary>
        /// Excluded from JSON like image. It holds a LookUpData chosen on the device and starts
        /// null.
        /// </summary>
        [JsonIgnore]
        public LookUpData IncidentCodeItem
        {
            get;set;
        }

        /// <summary>
        /// Uses the same StudentEnrollment type as StudentSearchResult.CurrentEnrollment.
        /// </summary>
        public StudentEnrollment CurrentEnrollment
        {
            get; set;
        }

    }
}
