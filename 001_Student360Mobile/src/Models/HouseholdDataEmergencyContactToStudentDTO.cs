namespace Student360Mobile.Models
{
    /// The household-data form's name for a contact-to-student link; its picker works on RelationshipItem.
    public class HouseholdDataEmergencyContactToStudentDTO : OnlineRegistrationEmergencyContactToStudentDTO
    {
        public LookUpData RelationshipItem { get { return RelationshipItemChild; } set { RelationshipItemChild = value; } }
    }
}
