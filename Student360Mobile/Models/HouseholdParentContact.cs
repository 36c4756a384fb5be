/*
 * Plain records for household contacts, their links to students, the students themselves and coded
 * lookup values, plus a static DataHelper whose state is shared by the whole process.
 * HouseholdParentContactLinks repeats both keys of HouseholdParentContact and adds the
 * relationship code, its description and the per-link flags.
 */
namespace Student360Mobile.Pages
{
    // Household records that HouseholdParentContctLinkedStudent.LayoutAndSettingsStore.xaml.cs reads back from the settings store.
    public class HouseholdParentContact
    {
        public int HouseholdParentContactKey { get; set; }
        public int HouseholdStudentKey { get; set; }
    }

    public class HouseholdParentContactLinks
    {
        public int HouseholdParentContactKey { get; set; }
        public int HouseholdStudentKey { get; set; }
        /// <summary>
        /// StudentKey may be null, while HouseholdStudentKey is a plain int, so a link can name a
        /// household student that has no student key.
        /// </summary>
        public int? StudentKey { get; set; }
        public string Student { get; set; }
        public int RelationshipCode { get; set; }
        public string RelationshipCodeDescription { get; set; }
        public bool PrimaryContact { get; set; }
        public bool LivesWith { get; set; }
        public bool EmergencyContact { get; set; }
        public int? CallingOrder { get; set; }
        public bool IsGuardian { get; set; }
        public bool CanPickUp { get; set; }
        public bool HasCustody { get; set; }
        public bool Restricted { get; set; }
        public bool Deleted { get; set; }
    }

    public class HouseholdStudent
    {
        public int HouseholdStudentKey { get; set; }
        public int? StudentKey { get; set; }
        public string Student { get; set; }
    }

    public class Code
    {
        public int Value { get; set; }
        public string Description { get; set; }
        public string CodeType { get; set; }
    }

    public static class DataHelper
    {
        public static bool Changed { get; set; }
        public static int GenerationNumber { get; set; }
        /// <summary>
        /// Starts as an empty HouseholdStudent rather than null, so its members can be read without
        /// a null check until something assigns null. Like Changed and GenerationNumber, every
        /// caller reads and writes one shared value.
        /// </summary>
        public static HouseholdStudent SchoolInformation { get; set; } = new HouseholdStudent();
    }
}
