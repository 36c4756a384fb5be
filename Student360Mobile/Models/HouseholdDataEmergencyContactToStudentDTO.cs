using System.ComponentModel;

namespace Student360Mobile.Models
{
    /// The household-data form's name for a contact-to-student link; its picker works on RelationshipItem.
    public class HouseholdDataEmergencyContactToStudentDTO : OnlineRegistrationEmergencyContactToStudentDTO, INotifyPropertyChanged
    {
        public LookUpData RelationshipItem { get { return RelationshipItemChild; } set { RelationshipItemChild = value; } }

        // The picker bound to RelationshipItem hears when the item underneath changes (ticking a student picks one).
        event PropertyChangedEventHandler RelationshipItemChanged;

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { PropertyChanged += value; RelationshipItemChanged += value; }
            remove { PropertyChanged -= value; RelationshipItemChanged -= value; }
        }

        public HouseholdDataEmergencyContactToStudentDTO()
        {
            PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(RelationshipItemChild))
                    RelationshipItemChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(RelationshipItem)));
            };
        }
    }
}
