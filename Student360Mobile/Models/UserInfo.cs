/*
 * Holds the signed-in user's account record: names and email, ids for user, family, staff, member
 * and student, login school and year, password state, and role flags. ToString turns the whole
 * object into JSON with JsonConvert, so logging or showing it writes every public property.
 */
using Newtonsoft.Json;
using System;

namespace Student360Mobile.Models
{
    public class UserInfo
    {
        public bool ActiveDirectoryUser
        {
            get; set;
        }

        public bool COSite
        {
            get; set;
        }

        public string Email
        {
            get; set;
        }

        public string[] ExpiredPasswords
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

        public bool ForceChangeExpiredPass
        {
            get; set;
        }

        public bool ForceChangePassword
        {
            get; set;
        }

        public int Id
        {
            get; set;
        }

        public int FacultyStaffId
        {
            get; set;
        }

        public int ImpersonateByUserId
        {
            get; set;
        }

        public DateTime LastLoggedInDate
        {
            get; set;
        }

        public string LastName
        {
            get; set;
        }

        public int LoginSchoolId
        {
            get; set;
        }

        public int LoginYearId
        {
            get; set;
        }

        public int MemberId
        {
            get; set;
        }

        public string MiddleName
        {
            get; set;
        }

        public bool NewFamilyRegistration
        {
            get; set;
        }

        /// <summary>
        /// Password is an ordinary string and appears in ToString's JSON output along with every
        /// other property.
        /// </summary>
        public string Password
        {
            get; set;
        }

        /// <summary>
        /// PasswordEncrypted is an int, not a bool, and this class gives its values no meaning.
        /// </summary>
        public int PasswordEncrypted
        {
            get; set;
        }

        public int StudentId
        {
            get; set;
        }

        public bool UserIsDisabled
        {
            get; set;
        }

        public bool UserIsLocked
        {
            get; set;
        }

        public bool UserIsTeacher
        {
            get; set;
        }

        public string UserName
        {
            get; set;
        }

        public int UserType
        {
            get; set;
        }

        public bool V10
        {
            get; set;
        }

        public bool ValidStaffRoles
        {
            get; set;
        }

        /// <summary>
        /// JsonConvert.SerializeObject with default settings produces a compact one-line JSON
        /// object of all public properties. Any property added later also appears in it.
        /// </summary>
        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
