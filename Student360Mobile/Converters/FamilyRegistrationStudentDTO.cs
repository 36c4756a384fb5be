/*
 * Holds one student's registration details as plain get/set properties with no behaviour of its
 * own. Although it sits in the Converters namespace, it implements no converter interface. The
 * fields fall into identity and parent links, demographics, contact details, a home address, and a
 * parallel set of mailing fields. Birth date, zip codes and phone numbers are kept as strings, so
 * nothing here checks their format.
 */
namespace Student360Mobile.Converters
{
    #region [Class] FamilyRegistrationStudentDTO

    public class FamilyRegistrationStudentDTO
    {
        /// <summary>
        /// StudentId and the two parent ids are ints and read as 0 until assigned.
        /// </summary>
        public int StudentId { get; set; }

        public int ParentUserId { get; set; }

        public int ParentMemberId { get; set; }

        public string FirstName { get; set; }

        public string MiddleName { get; set; }

        public string LastName { get; set; }

        public string StudentSuffix { get; set; }

        public string BirthDate { get; set; }

        public string Ethnicity { get; set; }

        public string Gender { get; set; }

        /// <summary>
        /// Race is an array, so a student can carry several values, and it stays null until
        /// assigned.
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
        /// SameAsPrimaryResidence is stored alongside the mailing fields, and nothing in this class
        /// copies the home address into them when it is set.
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
    }
    #endregion
}
