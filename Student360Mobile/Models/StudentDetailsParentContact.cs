/*
 * Holds one parent or contact entry for a student's detail view. Fields such as CanPickUp,
 * HasCustody and IsGuardian are strings, so they are checked as text rather than as booleans. The
 * class implements the non-generic IComparable, so a List of these can be sorted with Sort(),
 * which orders entries by ParentType alone.
 */
using Newtonsoft.Json.Linq;
using System;

namespace Student360Mobile.Models
{
    public class StudentDetailsParentContact : IComparable
    {
        public string CanPickUp
        {
            get; set;
        }

        public string Cellphone
        {
            get; set;
        }

        public string ECComments
        {
            get; set;
        }

        public string ECLeaveWithThisPerson
        {
            get; set;
        }

        public string EmailAddress
        {
            get; set;
        }

        public string EmailName
        {
            get; set;
        }

        public string EmergencyContact
        {
            get; set;
        }

        public string EmergencyPhone
        {
            get; set;
        }

        public string FirstName
        {
            get; set;
        }

        public string HasCustody
        {
            get; set;
        }

        public string Homephone
        {
            get; set;
        }

        public string IsGuardian
        {
            get; set;
        }

        public string LastName
        {
            get; set;
        }

        public string LivesWith
        {
            get; set;
        }

        public string MailingAddress
        {
            get; set;
        }

        public int MemId
        {
            get; set;
        }

        public string Name
        {
            get; set;
        }

        public string ParentType
        {
            get; set;
        }

        public int PeopleId
        {
            get; set;
        }

        public string PlaceOfWork
        {
            get; set;
        }

        public string PrimaryAddress
        {
            get; set;
        }

        public string PrimaryParent
        {
            get; set;
        }

        public string Relationship
        {
            get; set;
        }

        public string Restricted
        {
            get; set;
        }

        public int Sequence
        {
            get; set;
        }

        public bool ShowStarWithNameV10
        {
            get; set;
        }

        public bool ShowRestrictionWithNameV10
        {
            get; set;
        }

        /// <summary>
        /// EmergencyCallSequence is nullable, unlike Sequence, so an absent value stays null
        /// instead of reading as 0.
        /// </summary>
        public int? EmergencyCallSequence
        {
            get; set;
        }


        /// <summary>
        /// Compares ParentType values ordinally, by character code, so case matters: an uppercase
        /// "Z" sorts before a lowercase "a". string.Compare treats null as less than any string, so
        /// a null ParentType sorts first. Equal ParentType values return 0, and List.Sort does not
        /// keep the original order of such ties.
        /// </summary>
        public int CompareTo(object otherObj)
        {
            StudentDetailsParentContact otherStudent = otherObj as StudentDetailsParentContact;
            return string.Compare(this.ParentType, otherStudent.ParentType, StringComparison.Ordinal);
        }
    }
}
