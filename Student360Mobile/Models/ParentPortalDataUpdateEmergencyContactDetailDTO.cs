/*
 * Holds one emergency contact for the parent-portal data update as a bindable object. Each
 * editable detail is kept twice: a current value, and a matching value whose name ends in "New".
 * Every setter stores its value and then raises PropertyChanged, so a bound view sees the change;
 * the exceptions are BGColor and AssociatedStudents. CompareTo orders contacts by CallingOrder
 * alone, so sorting a list of them puts the lowest calling order first. Nothing here compares a
 * current value with its "New" partner or copies one into the other; any such step happens outside
 * this class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Xamarin.Forms;

namespace Student360Mobile.Models
{
    public class ParentPortalDataUpdateEmergencyContactDetailDTO : IComparable, INotifyPropertyChanged
    {
        int _Id;
        int _PeopleId;
        int _CallingOrder;
        /// <summary>
        /// Partner of _CallingOrder. CompareTo never reads it, so changing it does not affect sort
        /// order.
        /// </summary>
        int _CallingOrderNew;
        string _FirstName;
        string _MiddleName;
        string _LastName;
        string _Relationship;
        string _HomePhone;
        string _CellPhone;
        string _WorkPhone;
        string _Address;
        string _City;
        string _State;
        string _ZipCode;
        string _Comment;
        string _RelationshipDescription;
        string _FullDisplayName;

        /// <summary>
        /// Second copy of each editable text field, one field per current field above. No member of
        /// this class reads these fields together with their current partners.
        /// </summary>
        string _FirstNameNew;
        string _MiddleNameNew;
        string _LastNameNew;
        string _RelationshipNew;
        string _HomePhoneNew;
        string _CellPhoneNew;
        string _WorkPhoneNew;
        string _AddressNew;
        string _CityNew;
        string _StateNew;
        string _ZipCodeNew;
        string _CommentNew;

        /// <summary>
        /// _WorkPhoneExt is stored apart from _WorkPhone, so the extension and the number change on
        /// their own. _RemoveContact is the only flag here with no "New" partner.
        /// </summary>
        string _WorkPhoneExt;
        string _WorkPhoneExtNew;
        bool _DoNotAllowToLeave;
        bool _RemoveContact;
        bool _DoNotAllowToLeaveNew;
        /// <summary>
        /// Every setter in this class works the same way: store the value, then raise
        /// PropertyChanged with an explicit name. There is no equality check, so assigning the
        /// value the property already holds still notifies.
        /// </summary>
        public int Id
        {
            get
            {
                return _Id;
            }
            set
            {
                _Id = value;
                OnPropertyChanged("Id");
            }
        }
        public int PeopleId
        {
            get
            {
                return _PeopleId;
            }
            set
            {
                _PeopleId = value;
                OnPropertyChanged("PeopleId");
            }
        }
        /// <summary>
        /// A plain flag exposed for binding. No member of this class reacts to it, so setting it
        /// removes nothing from any collection.
        /// </summary>
        public bool RemoveContact
        {
            get
            {
                return _RemoveContact;
            }
            set
            {
                _RemoveContact = value;
                OnPropertyChanged("RemoveContact");
            }
        }
        public string FirstName
        {
            get
            {
                return _FirstName;
            }
            set
            {
                _FirstName = value;
                OnPropertyChanged("FirstName");
            }
        }
        public string MiddleName
        {
            get
            {
                return _MiddleName;
            }
            set
            {
                _MiddleName = value;
                OnPropertyChanged("MiddleName");
            }
        }
        public string LastName
        {
            get
            {
                return _LastName;
            }
            set
            {
                _LastName = value;
                OnPropertyChanged("LastName");
            }
        }
        public string Relationship
        {
            get
            {
                return _Relationship;
            }
            set
            {
                _Relationship = value;
                OnPropertyChanged("Relationship");
            }
        }
        /// <summary>
        /// The only sort key used by CompareTo. Changing it after a list was sorted does not move
        /// the item; the list has to be sorted again.
        /// </summary>
        public int CallingOrder
        {
            get
            {
                return _CallingOrder;
            }
            set
            {
                _CallingOrder = value;
                OnPropertyChanged("CallingOrder");
            }
        }
        public string HomePhone
        {
            get
            {
                return _HomePhone;
            }
            set
            {
                _HomePhone = value;
                OnPropertyChanged("HomePhone");
            }
        }
        public string CellPhone
        {
            get
            {
                return _CellPhone;
            }
            set
            {
                _CellPhone = value;
                OnPropertyChanged("CellPhone");
            }
        }
        public string WorkPhone
        {
            get
            {
                return _WorkPhone;
            }
            set
            {
                _WorkPhone = value;
                OnPropertyChanged("WorkPhone");
            }
        }

        /// <summary>
        /// The extension has its own notification name, separate from WorkPhone. Views bound only
        /// to WorkPhone are not told when the extension changes.
        /// </summary>
        public string WorkPhoneExt
        {
            get
            {
                return _WorkPhoneExt;
            }
            set
            {
                _WorkPhoneExt = value;
                OnPropertyChanged("WorkPhoneExt");
            }
        }
        public string Address
        {
            get
            {
                return _Address;
            }
            set
            {
                _Address = value;
                OnPropertyChanged("Address");
            }
        }
        public string City
        {
            get
            {
                return _City;
            }
            set
            {
                _City = value;
                OnPropertyChanged("City");
            }
        }
        public string State
        {
            get
            {
                return _State;
            }
            set
            {
                _State = value;
                OnPropertyChanged("State");
            }
        }
        public string ZipCode
        {
            get
            {
                return _ZipCode;
            }
            set
            {
                _ZipCode = value;
                OnPropertyChanged("ZipCode");
            }
        }
        public string Comment
        {
            get
            {
                return _Comment;
            }
            set
            {
                _Comment = value;
                OnPropertyChanged("Comment");
            }
        }
        /// <summary>
        /// Stored and announced like the other fields. Its partner DoNotAllowToLeaveNew is a
        /// separate field, and neither one changes the other.
        /// </summary>
        public bool DoNotAllowToLeave
        {
            get
            {
                return _DoNotAllowToLeave;
            }
            set
            {
                _DoNotAllowToLeave = value;
                OnPropertyChanged("DoNotAllowToLeave");
            }
        }

        /// <summary>
        /// Setting a "New" property raises only its own name. Unlike the address class in the
        /// online-registration model, this class recomputes no highlight color when a current value
        /// and its "New" value differ.
        /// </summary>
        public string FirstNameNew
        {
            get
            {
                return _FirstNameNew;
            }
            set
            {
                _FirstNameNew = value;
                OnPropertyChanged("FirstNameNew");
            }
        }
        public string MiddleNameNew
        {
            get
            {
                return _MiddleNameNew;
            }
            set
            {
                _MiddleNameNew = value;
                OnPropertyChanged("MiddleNameNew");
            }
        }
        public string LastNameNew
        {
            get
            {
                return _LastNameNew;
            }
            set
            {
                _LastNameNew = value;
                OnPropertyChanged("LastNameNew");
            }
        }
        public string RelationshipNew
        {
            get
            {
                return _RelationshipNew;
            }
            set
            {
                _RelationshipNew = value;
                OnPropertyChanged("RelationshipNew");
            }
        }
        /// <summary>
        /// Not used for ordering. Contacts sorted through CompareTo stay in CallingOrder order even
        /// if the CallingOrderNew values say otherwise.
        /// </summary>
        public int CallingOrderNew
        {
            get
            {
                return _CallingOrderNew;
            }
            set
            {
                _CallingOrderNew = value;
                OnPropertyChanged("CallingOrderNew");
            }
        }
        public string HomePhoneNew
        {
            get
            {
                return _HomePhoneNew;
            }
            set
            {
                _HomePhoneNew = value;
                OnPropertyChanged("HomePhoneNew");
            }
        }
        public string CellPhoneNew
        {
            get
            {
                return _CellPhoneNew;
            }
            set
            {
                _CellPhoneNew = value;
                OnPropertyChanged("CellPhoneNew");
            }
        }
        public string WorkPhoneNew
        {
            get
            {
                return _WorkPhoneNew;
            }
            set
            {
                _WorkPhoneNew = value;
                OnPropertyChanged("WorkPhoneNew");
            }
        }
        public string WorkPhoneExtNew
        {
            get
            {
                return _WorkPhoneExtNew;
            }
            set
            {
                _WorkPhoneExtNew = value;
                OnPropertyChanged("WorkPhoneExtNew");
            }
        }
        public string AddressNew
        {
            get
            {
                return _AddressNew;
            }
            set
            {
                _AddressNew = value;
                OnPropertyChanged("AddressNew");
            }
        }
        public string CityNew
        {
            get
            {
                return _CityNew;
            }
            set
            {
                _CityNew = value;
                OnPropertyChanged("CityNew");
            }
        }
        public string StateNew
        {
            get
            {
                return _StateNew;
            }
            set
            {
                _StateNew = value;
                OnPropertyChanged("StateNew");
            }
        }
        public string ZipCodeNew
        {
            get
            {
                return _ZipCodeNew;
            }
            set
            {
                _ZipCodeNew = value;
                OnPropertyChanged("ZipCodeNew");
            }
        }
        public string CommentNew
        {
            get
            {
                return _CommentNew;
            }
            set
            {
                _CommentNew = value;
                OnPropertyChanged("CommentNew");
            }
        }
        public bool DoNotAllowToLeaveNew
        {
            get
            {
                return _DoNotAllowToLeaveNew;
            }
            set
            {
                _DoNotAllowToLeaveNew = value;
                OnPropertyChanged("DoNotAllowToLeaveNew");
            }
        }
        /// <summary>
        /// Stored exactly as assigned. It is not derived from Relationship here, so the two can
        /// disagree unless the caller sets both.
        /// </summary>
        public string RelationshipDescription
        {
            get
            {
                return _RelationshipDescription;
            }
            set
            {
                _RelationshipDescription = value;
                OnPropertyChanged("RelationshipDescription");
            }
        }
        /// <summary>
        /// Stored as given, not built from FirstName, MiddleName and LastName. Editing those name
        /// parts leaves this value as it was.
        /// </summary>
        public string FullDisplayName
        {
            get
            {
                return _FullDisplayName;
            }
            set
            {
                _FullDisplayName = value;
                OnPropertyChanged("FullDisplayName");
            }
        }

        /// <summary>
        /// An auto-property with no change notification. Assigning a new sequence does not update
        /// views already bound to the old one.
        /// </summary>
        public IEnumerable<HouseholdDataEmergencyContactToStudentDTO> AssociatedStudents { get; set; }

        /// <summary>
        /// Starts as Transparent, so a contact whose color was never set draws with no background
        /// tint.
        /// </summary>
        private Color _bgColor = Color.Transparent;
        /// <summary>
        /// Unlike the other properties, the setter raises no PropertyChanged. A bound view shows a
        /// new color only if it reads the property again, for example when the item is re-rendered.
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
        /// <summary>
        /// Supports non-generic IComparable sorting, such as List.Sort() with no comparer. The
        /// result comes from int.CompareTo on the two calling orders. Example: orders 3, 1, 2 sort
        /// to 1, 2, 3. Two contacts with equal orders compare as 0, and their relative position is
        /// then up to the sort.
        /// </summary>
        public int CompareTo(object obj)
        {
            // Precondition: obj must be a non-null instance of this class. The as-cast gives null
            // for anything else, and reading CallingOrder from null then throws
            // NullReferenceException.
            ParentPortalDataUpdateEmergencyContactDetailDTO contact = obj as ParentPortalDataUpdateEmergencyContactDetailDTO;
            return this.CallingOrder.CompareTo(contact.CallingOrder);
        }
        /// <summary>
        /// Raised once per setter call, with the property name as its argument. Subscribers run on
        /// whatever thread performed the assignment.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Every caller in this class passes the name explicitly. The CallerMemberName default
        /// would fill in the calling member's name only if a call omitted the argument.
        /// </summary>
        private void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
