/*
 * A plain family record with no change notification, keeping StudentIds as one string.
 */
namespace Student360Mobile.Models
{
    public class OnlineRegistrationFamilies
    {
        public int FamilyId { get; set; }
        public string StudentIds { get; set; }
        public string ParentType { get; set; }
        public string Status { get; set; }
    }
}
