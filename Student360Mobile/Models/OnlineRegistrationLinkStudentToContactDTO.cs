/*
 * Holds the per-student lists of non-resident parents and emergency contacts that can be ticked to
 * link them to that student. Both lists start empty, so callers can add to them without creating
 * them first. Emergency-contact entries raise PropertyChanged only for Selected and
 * RelationshipItem, which lets bound views follow ticks and relationship picks.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Student360Mobile.Models
{
    public class OnlineRegistrationLinkStudentToContactDTO
    {
        public int StudentId { get; set; }
        public string StudentName { get; set; }
        public List<OnlineRegistrationLinkedStudentToNonResidentParentDTO> OnlineRegistrationLinkedStudentToNonResidentParent { get; set; } = new List<OnlineRegistrationLinkedStudentToNonResidentParentDTO>();
        public List<OnlineRegistrationLinkedStudentToEmergencyContactDTO> OnlineRegistrationLinkedStudentToEmergencyContact { get; set; } = new List<OnlineRegistrationLinkedStudentToEmergencyContactDTO>();
    }

    public class OnlineRegistrationLinkedStudentToNonResidentParentDTO
    {
        public int Id { get; set; }
        public string ParentName { get; set; }
        public bool Selected { get; set; }
    }

    public class OnlineRegistrationLinkedStudentToEmergencyContactDTO : INotifyPropertyChanged
    {
        bool _Selected;
        LookUpData _RelationshipItem;

        public int PeopleId { get; set; }
        public string ParentName { get; set; }
        public bool Selected { get { return _Selected; } set { _Selected = value; OnPropertyChanged(); } }
        public int RelationshipId { get; set; }
        public bool AllowToLeave { get; set; }
        public List<LookUpData> RelationshipPicker { get; set; }
        /// <summary>
        /// The chosen item's string Id is parsed into RelationshipId. For example, "12" gives 12. A
        /// null item or a non-numeric Id leaves the parsed value at 0. Setting RelationshipId
        /// directly does not change RelationshipItem.
        /// </summary>
        public LookUpData RelationshipItem { get { return _RelationshipItem; } set { _RelationshipItem = value; int.TryParse(value?.Id, out int id); RelationshipId = id; OnPropertyChanged(); } }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the name of the property whose setter made the call, so the
        /// setters pass no argument.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
