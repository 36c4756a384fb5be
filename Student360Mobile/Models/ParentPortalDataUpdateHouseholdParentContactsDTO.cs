/*
 * Holds one household contact: identifiers, a removal flag, current name, relationship, phone,
 * email, language and employer values, a matching set ending in New, extra New-only flags, display
 * text, and the contact's linked students. Each setter stores its value and calls
 * OnPropertyChanged, which raises PropertyChanged with that property's name. BGColor is the
 * exception: it stores a Xamarin.Forms color without raising anything. Nothing here derives one
 * property from another, so display text and the New set change only when assigned directly.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Student360Mobile.Models
{
    /// <summary>
    /// Uses the same notification pattern and defaults as the address record, and instances share
    /// no static state.
    /// </summary>
    public class ParentPortalDataUpdateHouseholdParentContactsDTO : INotifyPropertyChanged
    {
        /// <summary>
        /// Id and PeopleId are separate integers, and neither is checked against the other or
        /// against the linked students.
        /// </summary>
        private int _Id;
        private int _PeopleId;
        /// <summary>
        /// Sequence is an int while CallingSequenceNew is a string. Nothing here converts between
        /// them, so text such as "2" is never parsed into 2 by this class.
        /// </summary>
        private int _Sequence;
        /// <summary>
        /// Defaults to false. Setting it only stores and announces the flag; the contact stays in
        /// any collection that holds it.
        /// </summary>
        private bool _RemoveContact;
        /// <summary>
        /// The only flag with both a current and a New form; the remaining flags below exist only
        /// with the New suffix.
        /// </summary>
        private bool _HomePhoneUnlisted;
        /// <summary>
        /// Each of these New-only bools reads false until assigned, so a freshly created contact
        /// reports every one of them as off.
        /// </summary>
        private bool _PrimaryContactNew;
        private bool _LivesWithNew;
        private bool _HomePhoneUnlistedNew;
        private bool _EmergencyContactNew;
        private bool _IsGuardianNew;
        private bool _CanPickUpNew;
        private bool _HasCustodyNew;
        private bool _RestrictedNew;
        /// <summary>
        /// A plain string that is never parsed here.
        /// </summary>
        private string _GroupIdentifier;
        private string _FirstName;
        private string _MiddleName;
        private string _LastName;
        private string _Relationship;
        private string _HomePhone;
        private string _WorkPhone;
        private string _WorkPhoneExt;
        private string _CellPhone;
        private string _EmergencyPhone;
        private string _MaritalStatus;
        private string _EmailAddress;
        private string _WorkEmailAddress;
        private string _PrimarySpokenLanguage;
        private string _PrimaryWrittenLanguage;
        private string _Employer;

        /// <summary>
        /// The New set begins here, mirroring the current strings with a New suffix, and each stays
        /// null until set.
        /// </summary>
        private string _FirstNameNew;
        private string _MiddleNameNew;
        private string _LastNameNew;
        private string _RelationshipNew;
        private string _HomePhoneNew;
        private string _WorkPhoneNew;
        private string _WorkPhoneExtNew;
        private string _CellPhoneNew;
        private string _EmergencyPhoneNew;
        private string _MaritalStatusNew;
        private string _EmailAddressNew;
        private string _WorkEmailAddressNew;
        private string _PrimarySpokenLanguageNew;
        private string _PrimaryWrittenLanguageNew;
        private string _EmployerNew;
        private string _CallingSequenceNew;

        /// <summary>
        /// These are not computed from the name or relationship fields. Changing FirstName or
        /// Relationship leaves both unchanged until they are assigned themselves.
        /// </summary>
        private string _FullDisplayName;
        private string _RelationshipDescription;

        /// <summary>
        /// Typed as IEnumerable, so the class never adds to, removes from or counts it. It is null
        /// until assigned.
        /// </summary>
        private IEnumerable<ParentPortalDataUpdateHouseholdParentLinkedStudentsDTO> _ParentPortalDataUpdateHouseholdParentLinkedStudents;

        /// <summary>
        /// Setters notify even when the value does not change. For example, assigning 5 to an Id
        /// that already holds 5 still raises PropertyChanged.
        /// </summary>
        public int Id
        {
            get { return _Id; }
            set
            {
                _Id = value;
                OnPropertyChanged();
            }
        }

        public int PeopleId
        {
            get { return _PeopleId; }
            set
            {
                _PeopleId = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Raises only "RemoveContact" and causes no other property to change.
        /// </summary>
        public bool RemoveContact
        {
            get { return _RemoveContact; }
            set
            {
                _RemoveContact = value;
                OnPropertyChanged();
            }
        }

        public string GroupIdentifier
        {
            get { return _GroupIdentifier; }
            set
            {
                _GroupIdentifier = value;
                OnPropertyChanged();
            }
        }

        public string FirstName
        {
            get { return _FirstName; }
            set
            {
                _FirstName = value;
                OnPropertyChanged();
            }
        }

        public string MiddleName
        {
            get { return _MiddleName; }
            set
            {
                _MiddleName = value;
                OnPropertyChanged();
            }
        }

        public string LastName
        {
            get { return _LastName; }
            set
            {
                _LastName = value;
                OnPropertyChanged();
            }
        }

        public string Relationship
        {
            get { return _Relationship; }
            set
            {
                _Relationship = value;
                OnPropertyChanged();
            }
        }

        public string HomePhone
        {
            get { return _HomePhone; }
            set
            {
                _HomePhone = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// HomePhoneUnlisted and HomePhoneUnlistedNew are separate, and setting one does not update
        /// the other.
        /// </summary>
        public bool HomePhoneUnlisted
        {
            get { return _HomePhoneUnlisted; }
            set
            {
                _HomePhoneUnlisted = value;
                OnPropertyChanged();
            }
        }

        public string WorkPhone
        {
            get { return _WorkPhone; }
            set
            {
                _WorkPhone = value;
                OnPropertyChanged();
            }
        }

        public string WorkPhoneExt
        {
            get { return _WorkPhoneExt; }
            set
            {
                _WorkPhoneExt = value;
                OnPropertyChanged();
            }
        }

        public string CellPhone
        {
            get { return _CellPhone; }
            set
            {
                _CellPhone = value;
                OnPropertyChanged();
            }
        }

        public string EmergencyPhone
        {
            get { return _EmergencyPhone; }
            set
            {
                _EmergencyPhone = value;
                OnPropertyChanged();
            }
        }

        public string MaritalStatus
        {
            get { return _MaritalStatus; }
            set
            {
                _MaritalStatus = value;
                OnPropertyChanged();
            }
        }

        public string EmailAddress
        {
            get { return _EmailAddress; }
            set
            {
                _EmailAddress = value;
                OnPropertyChanged();
            }
        }

        public string WorkEmailAddress
        {
            get { return _WorkEmailAddress; }
            set
            {
                _WorkEmailAddress = value;
                OnPropertyChanged();
            }
        }

        public string PrimarySpokenLanguage
        {
            get { return _PrimarySpokenLanguage; }
            set
            {
                _PrimarySpokenLanguage = value;
                OnPropertyChanged();
            }
        }

        public string PrimaryWrittenLanguage
        {
            get { return _PrimaryWrittenLanguage; }
            set
            {
                _PrimaryWrittenLanguage = value;
                OnPropertyChanged();
            }
        }

        public string Employer
        {
            get { return _Employer; }
            set
            {
                _Employer = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Each New setter raises its own name, so assigning FirstNameNew notifies bindings on
        /// FirstNameNew only, not on FirstName or FullDisplayName.
        /// </summary>
        public string FirstNameNew
        {
            get { return _FirstNameNew; }
            set
            {
                _FirstNameNew = value;
                OnPropertyChanged();
            }
        }

        public string MiddleNameNew
        {
            get { return _MiddleNameNew; }
            set
            {
                _MiddleNameNew = value;
                OnPropertyChanged();
            }
        }

        public string LastNameNew
        {
            get { return _LastNameNew; }
            set
            {
                _LastNameNew = value;
                OnPropertyChanged();
            }
        }

        public string RelationshipNew
        {
            get { return _RelationshipNew; }
            set
            {
                _RelationshipNew = value;
                OnPropertyChanged();
            }
        }

        public string HomePhoneNew
        {
            get { return _HomePhoneNew; }
            set
            {
                _HomePhoneNew = value;
                OnPropertyChanged();
            }
        }

        public bool HomePhoneUnlistedNew
        {
            get { return _HomePhoneUnlistedNew; }
            set
            {
                _HomePhoneUnlistedNew = value;
                OnPropertyChanged();
            }
        }

        public string WorkPhoneNew
        {
            get { return _WorkPhoneNew; }
            set
            {
                _WorkPhoneNew = value;
                OnPropertyChanged();
            }
        }

        public string WorkPhoneExtNew
        {
            get { return _WorkPhoneExtNew; }
            set
            {
                _WorkPhoneExtNew = value;
                OnPropertyChanged();
            }
        }

        public string CellPhoneNew
        {
            get { return _CellPhoneNew; }
            set
            {
                _CellPhoneNew = value;
                OnPropertyChanged();
            }
        }

        public string EmergencyPhoneNew
        {
            get { return _EmergencyPhoneNew; }
            set
            {
                _EmergencyPhoneNew = value;
                OnPropertyChanged();
            }
        }

        public string MaritalStatusNew
        {
            get { return _MaritalStatusNew; }
            set
            {
                _MaritalStatusNew = value;
                OnPropertyChanged();
            }
        }

        public string EmailAddressNew
        {
            get { return _EmailAddressNew; }
            set
            {
                _EmailAddressNew = value;
                OnPropertyChanged();
            }
        }

        public string WorkEmailAddressNew
        {
            get { return _WorkEmailAddressNew; }
            set
            {
                _WorkEmailAddressNew = value;
                OnPropertyChanged();
            }
        }

        public string PrimarySpokenLanguageNew
        {
            get { return _PrimarySpokenLanguageNew; }
            set
            {
                _PrimarySpokenLanguageNew = value;
                OnPropertyChanged();
            }
        }

        public string PrimaryWrittenLanguageNew
        {
            get { return _PrimaryWrittenLanguageNew; }
            set
            {
                _PrimaryWrittenLanguageNew = value;
                OnPropertyChanged();
            }
        }

        public string EmployerNew
        {
            get { return _EmployerNew; }
            set
            {
                _EmployerNew = value;
                OnPropertyChanged();
            }
        }

        public bool PrimaryContactNew
        {
            get { return _PrimaryContactNew; }
            set
            {
                _PrimaryContactNew = value;
                OnPropertyChanged();
            }
        }

        public bool LivesWithNew
        {
            get { return _LivesWithNew; }
            set
            {
                _LivesWithNew = value;
                OnPropertyChanged();
            }
        }

        public bool EmergencyContactNew
        {
            get { return _EmergencyContactNew; }
            set
            {
                _EmergencyContactNew = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Accepts any text, including text that is not a number, because nothing here checks it
        /// against Sequence.
        /// </summary>
        public string CallingSequenceNew
        {
            get { return _CallingSequenceNew; }
            set
            {
                _CallingSequenceNew = value;
                OnPropertyChanged();
            }
        }

        public bool IsGuardianNew
        {
            get { return _IsGuardianNew; }
            set
            {
                _IsGuardianNew = value;
                OnPropertyChanged();
            }
        }

        public bool CanPickUpNew
        {
            get { return _CanPickUpNew; }
            set
            {
                _CanPickUpNew = value;
                OnPropertyChanged();
            }
        }

        public bool HasCustodyNew
        {
            get { return _HasCustodyNew; }
            set
            {
                _HasCustodyNew = value;
                OnPropertyChanged();
            }
        }

        public bool RestrictedNew
        {
            get { return _RestrictedNew; }
            set
            {
                _RestrictedNew = value;
                OnPropertyChanged();
            }
        }

        public int Sequence
        {
            get { return _Sequence; }
            set
            {
                _Sequence = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// A plain stored value, and this setter is the only way it changes.
        /// </summary>
        public string FullDisplayName
        {
            get { return _FullDisplayName; }
            set
            {
                _FullDisplayName = value;
                OnPropertyChanged();
            }
        }

        public string RelationshipDescription
        {
            get { return _RelationshipDescription; }
            set
            {
                _RelationshipDescription = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Only reassigning the whole sequence raises PropertyChanged here. Adding or removing
        /// items inside it is reported only if the assigned object itself notifies.
        /// </summary>
        public IEnumerable<ParentPortalDataUpdateHouseholdParentLinkedStudentsDTO> ParentPortalDataUpdateHouseholdParentLinkedStudents
        {
            get { return _ParentPortalDataUpdateHouseholdParentLinkedStudents; }
            set
            {
                _ParentPortalDataUpdateHouseholdParentLinkedStudents = value;
                // A null assignment is stored and announced like any other value, so readers must
                // allow for a null sequence.
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Handlers receive this contact as sender and the changed property's name.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Works like the address record's version: the calling property's name is filled in, and
        /// raising is skipped when no handler is attached.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Every new contact starts with Transparent, and the field has no other initializer.
        /// </summary>
        private Color _bgColor = Color.Transparent;
        /// <summary>
        /// Unlike the other properties, assigning it raises no PropertyChanged, so subscribers are
        /// not told when the color changes.
        /// </summary>
        public Color BGColor
        {
            get
            {
                return _bgColor;
            }
            set
            {
                _bgColor = value;
            }
        }
    }
}
