/*
 * A bindable record for one student linked to a household parent. It holds identifiers, contact
 * flags, a second set of the same flags with the suffix New, and two colours for display. Every
 * property setter stores its value and then calls OnPropertyChanged, which raises PropertyChanged
 * with the property's own name, so a bound Xamarin.Forms view refreshes on each assignment.
 * Newtonsoft.Json can serialize or fill the public properties, except RelationshipBGColor, which
 * it skips.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Student360Mobile.Models
{
    /// <summary>
    /// Setters do not compare the new value with the old one. Assigning the same value again still
    /// raises PropertyChanged, so handlers must tolerate repeated notifications.
    /// </summary>
    public class OnlineRegistrationHouseholdParentLinkedStudentsDTO : INotifyPropertyChanged
    {
        private int _Id;
        /// <summary>
        /// Int fields start at 0 and string fields start at null until they are assigned or
        /// deserialized. A new instance therefore has Id 0 and StudentName null.
        /// </summary>
        public int Id
        {
            get => _Id;
            set
            {
                _Id = value;
                OnPropertyChanged();
            }
        }

        private int _MemberId;
        public int MemberId
        {
            get => _MemberId;
            set
            {
                _MemberId = value;
                OnPropertyChanged();
            }
        }

        private int _StudentId;
        public int StudentId
        {
            get => _StudentId;
            set
            {
                _StudentId = value;
                OnPropertyChanged();
            }
        }

        private int _PID_ID;
        public int PID_ID
        {
            get => _PID_ID;
            set
            {
                _PID_ID = value;
                OnPropertyChanged();
            }
        }

        private bool _RemoveStudentFromContact;
        public bool RemoveStudentFromContact
        {
            get => _RemoveStudentFromContact;
            set
            {
                _RemoveStudentFromContact = value;
                OnPropertyChanged();
            }
        }

        private string _GroupIdentifier;
        public string GroupIdentifier
        {
            get => _GroupIdentifier;
            set
            {
                _GroupIdentifier = value;
                OnPropertyChanged();
            }
        }

        private string _StudentName;
        public string StudentName
        {
            get => _StudentName;
            set
            {
                _StudentName = value;
                OnPropertyChanged();
            }
        }

        private string _Relationship;
        public string Relationship
        {
            get => _Relationship;
            set
            {
                _Relationship = value;
                OnPropertyChanged();
            }
        }

        private bool _PrimaryContact;
        public bool PrimaryContact
        {
            get => _PrimaryContact;
            set
            {
                _PrimaryContact = value;
                OnPropertyChanged();
            }
        }

        private bool _LivesWith;
        public bool LivesWith
        {
            get => _LivesWith;
            set
            {
                _LivesWith = value;
                OnPropertyChanged();
            }
        }

        private bool _EmergencyContact;
        public bool EmergencyContact
        {
            get => _EmergencyContact;
            set
            {
                _EmergencyContact = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// CallingSequence is a string, while Sequence further down is an int. Nothing in this
        /// class converts between the two or keeps them in step.
        /// </summary>
        private string _CallingSequence;
        public string CallingSequence
        {
            get => _CallingSequence;
            set
            {
                _CallingSequence = value;
                OnPropertyChanged();
            }
        }

        private bool _IsGuardian;
        public bool IsGuardian
        {
            get => _IsGuardian;
            set
            {
                _IsGuardian = value;
                OnPropertyChanged();
            }
        }

        private bool _CanPickUp;
        public bool CanPickUp
        {
            get => _CanPickUp;
            set
            {
                _CanPickUp = value;
                OnPropertyChanged();
            }
        }

        private bool _HasCustody;
        public bool HasCustody
        {
            get => _HasCustody;
            set
            {
                _HasCustody = value;
                OnPropertyChanged();
            }
        }

        private bool _Restricted;
        public bool Restricted
        {
            get => _Restricted;
            set
            {
                _Restricted = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Each property from here through RestrictedNew matches one earlier property of the same
        /// type without the suffix, such as Relationship and RelationshipNew, or PrimaryContact and
        /// PrimaryContactNew. They use separate backing fields, and no code here copies values
        /// between a pair. Setting LivesWithNew to true leaves LivesWith unchanged.
        /// </summary>
        private string _RelationshipNew;
        public string RelationshipNew
        {
            get => _RelationshipNew;
            set
            {
                _RelationshipNew = value;
                OnPropertyChanged();
            }
        }

        private bool _PrimaryContactNew;
        public bool PrimaryContactNew
        {
            get => _PrimaryContactNew;
            set
            {
                _PrimaryContactNew = value;
                OnPropertyChanged();
            }
        }

        private bool _LivesWithNew;
        public bool LivesWithNew
        {
            get => _LivesWithNew;
            set
            {
                _LivesWithNew = value;
                OnPropertyChanged();
            }
        }

        private bool _EmergencyContactNew;
        public bool EmergencyContactNew
        {
            get => _EmergencyContactNew;
            set
            {
                _EmergencyContactNew = value;
                OnPropertyChanged();
            }
        }

        private string _CallingSequenceNew;
        public string CallingSequenceNew
        {
            get => _CallingSequenceNew;
            set
            {
                _CallingSequenceNew = value;
                OnPropertyChanged();
            }
        }

        private bool _IsGuardianNew;
        public bool IsGuardianNew
        {
            get => _IsGuardianNew;
            set
            {
                _IsGuardianNew = value;
                OnPropertyChanged();
            }
        }

        private bool _CanPickUpNew;
        public bool CanPickUpNew
        {
            get => _CanPickUpNew;
            set
            {
                _CanPickUpNew = value;
                OnPropertyChanged();
            }
        }

        private bool _HasCustodyNew;
        public bool HasCustodyNew
        {
            get => _HasCustodyNew;
            set
            {
                _HasCustodyNew = value;
                OnPropertyChanged();
            }
        }

        private bool _RestrictedNew;
        public bool RestrictedNew
        {
            get => _RestrictedNew;
            set
            {
                _RestrictedNew = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Sequence is an int that defaults to 0. Any ordering that relies on it must assign
        /// distinct values, because two unset records both report 0.
        /// </summary>
        private int _Sequence;
        public int Sequence
        {
            get => _Sequence;
            set
            {
                _Sequence = value;
                OnPropertyChanged();
            }
        }

        private int _ParentPeopleId;
        public int ParentPeopleId
        {
            get => _ParentPeopleId;
            set
            {
                _ParentPeopleId = value;
                OnPropertyChanged();
            }
        }

        private Color _RelationshipBGColor;
        /// <summary>
        /// Newtonsoft.Json neither writes nor reads this property. After a serialize and
        /// deserialize round trip it holds the struct's default Color, not the earlier value, so
        /// display code must set it again locally.
        /// </summary>
        [JsonIgnore]
        public Color RelationshipBGColor
        {
            get => _RelationshipBGColor;
            set
            {
                _RelationshipBGColor = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Unlike RelationshipBGColor, this has no JsonIgnore, so it is written to JSON and read
        /// back from it. The field initializer runs before the deserializer sets properties, so a
        /// payload without BGColor leaves Transparent in place.
        /// </summary>
        private Color _bgColor = Color.Transparent;
        public Color BGColor
        {
            get => _bgColor;
            set
            {
                // This setter raises PropertyChanged, like every other property here. A bound
                // view sees each new value as it is assigned.
                _bgColor = value;
                OnPropertyChanged();
            }
        }

        private bool _DisableUnlink;
        public bool DisableUnlink
        {
            get => _DisableUnlink;
            set
            {
                _DisableUnlink = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Handlers run synchronously inside the setter that raised the event, on whatever thread
        /// made the assignment. A bound view updated from a background thread therefore gets its
        /// notification on that thread.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills propertyName with the name of the calling property. Renaming a
        /// property also renames the event it raises, so bindings that refer to the old name stop
        /// updating.
        /// </summary>
        void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // When nothing is subscribed, PropertyChanged is null and the null-conditional call
            // does nothing. A record used only for JSON can therefore be filled without any view
            // attached.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
