/*
 * Carries one student's registration details: names, birth date, demographics, contact data,
 * grade, living arrangement, and home and mailing addresses split into parts. Serialized values
 * are strings or a string array. The JsonIgnore members hold LookUpData selections, a display name
 * and a race list, and Newtonsoft skips all of them. Nothing here converts a selected item into
 * its string or StudentRace into Race, so a value picked through them reaches the payload only
 * when it is copied into the string members.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Student360Mobile.Models
{
    public class FamilyRegistrationStudentDTO
    {
        /// <summary>
        /// DTO to transfer student registration details.
        /// </summary>
        public int StudentId { get; set; }

        public int ParentUserId { get; set; }

        public int ParentMemberId { get; set; }

        public string FirstName { get; set; }

        public string MiddleName { get; set; }

        public string LastName { get; set; }

        public string StudentSuffix { get; set; }

        /// <summary>
        /// Held as a string, so no date format or range is enforced here.
        /// </summary>
        public string BirthDate { get; set; }

        public string Ethnicity { get; set; }

        public string Gender { get; set; }

        /// <summary>
        /// An array of strings for the payload, kept apart from the JsonIgnore StudentRace list
        /// below.
        /// </summary>
        public string[] Race { get; set; }

        public string SSN { get; set; }

        public string CellPhone { get; set; }

        public string Email { get; set; }

        public string GradeLevel { get; set; }

        public string LivesWith { get; set; }


        public string HomeAddressType { get; set; }

        public string HomePOBOXNum { get; set; }

        public string HomeHouseNumber { get; set; }

        public string HomeDirection { get; set; }

        public string HomeStreet { get; set; }

        public string HomeStreetType { get; set; }

        public string HomeAptBldNo { get; set; }

        public string HomeCity { get; set; }

        public string HomeState { get; set; }

        public string HomeZipCode { get; set; }

        public string HomeZipCode2 { get; set; }

        public string HomeCounty { get; set; }

        public string HomePhone { get; set; }

        /// <summary>
        /// A flag only; setting it does not copy the home fields into the mailing fields.
        /// </summary>
        public bool SameAsPrimaryResidence { get; set; }

        public string MailingAddressType { get; set; }

        public string MailingPOBOXNum { get; set; }

        public string MailingHouseNumber { get; set; }

        public string MailingDirection { get; set; }

        public string MailingStreet { get; set; }

        public string MailingStreetType { get; set; }

        public string MailingAptBldNo { get; set; }

        public string MailingCity { get; set; }

        public string MailingState { get; set; }

        public string MailingZipCode { get; set; }

        public string MailingZipCode2 { get; set; }

        public string MailingCounty { get; set; }

        public string MailingPhone { get; set; }

        /// <summary>
        /// Not computed from the name parts; it stays null until assigned.
        /// </summary>
        [JsonIgnore]
        public string FullDisplayName { get; set; }

        [JsonIgnore]
        public LookUpData GenderTypeItem { get; set; }

        [JsonIgnore]
        public LookUpData LivesWithItem { get; set; }

        [JsonIgnore]
        public LookUpData EthnicityItem { get; set; }

        [JsonIgnore]
        public LookUpData StudentSuffixItem { get; set; }

        [JsonIgnore]
        public LookUpData GradeLevelItem { get; set; }

        [JsonIgnore]
        public List<OnlineRegistrationStudentRace> StudentRace { get; set; }
    }
}
