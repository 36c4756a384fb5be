/*
 * Lowercase, space-separated section titles for household data forms. HealthMedical and
 * ParentContatInfo have a slash in their values, and NonResidentParents has a hyphen.
 */
namespace Student360Mobile.Pages
{
    public static class ParentHouseholdDataForms
    {
        public const string HouseholdParents = "household parents";
        public const string HouseholdAddresses = "household addresses";
        public const string StudentInformation = "student information";
        public const string EmergencyContacts = "emergency contacts";
        public const string NonResidentParents = "non-resident parents";
        public const string ParentContatInfo = "parent/contact information";
        public const string Addresses = "addresses";
        public const string HealthMedical = "health/medical";
    }
}
