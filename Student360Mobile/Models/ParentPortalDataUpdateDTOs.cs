/*
 * Defines seven bindable data classes that implement INotifyPropertyChanged. Every property setter
 * except BGColor's stores the value in a private backing field and then raises PropertyChanged
 * with that property's name. The classes nest: a non-resident-parents container holds
 * family-student and parent-detail collections, each detail holds parent-list entries, and a
 * student container holds student details that each carry their own address collection. Many
 * fields come in pairs, a plain one and one suffixed New of the same type, which are stored
 * separately with nothing linking them. No class validates, copies or compares what is assigned.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Student360Mobile.Models
{
    /// <summary>
    /// One student-link row made of ids, bool flags and strings. Each field from Relationship
    /// through Restricted has a New counterpart of the same type, nine pairs in all, and the class
    /// also has a Sequence number and a background colour. Nothing keeps a plain field and its New
    /// field in step, so a comparison between them is only meaningful when both have been assigned.
    /// </summary>
    public class ParentPortalDataUpdateHouseholdParentLinkedStudentsDTO : INotifyPropertyChanged
    {
        /// <summary>
        /// Every property has the same shape: the getter returns the field, and the setter writes
        /// the field before raising PropertyChanged, so a handler that reads the property back sees
        /// the new value. The setter does not compare against the old value, so assigning 5 when Id
        /// is already 5 still raises the event.
        /// </summary>
        private int _Id;
        public int Id { get { return _Id; } set { _Id = value; OnPropertyChanged(nameof(Id)); } }

        private int _MemberId;
        public int MemberId { get { return _MemberId; } set { _MemberId = value; OnPropertyChanged(nameof(MemberId)); } }

        private int _StudentId;
        public int StudentId { get { return _StudentId; } set { _StudentId = value; OnPropertyChanged(nameof(StudentId)); } }

        /// <summary>
        /// An unset int reads as 0, which a consumer cannot tell apart from an assigned 0.
        /// </summary>
        private int _PID_ID;
        public int PID_ID { get { return _PID_ID; } set { _PID_ID = value; OnPropertyChanged(nameof(PID_ID)); } }

        /// <summary>
        /// A bool defaults to false until it is set, so an object built without this value behaves
        /// as if the flag were off.
        /// </summary>
        private bool _RemoveStudentFromContact;
        public bool RemoveStudentFromContact { get { return _RemoveStudentFromContact; } set { _RemoveStudentFromContact = value; OnPropertyChanged(nameof(RemoveStudentFromContact)); } }

        /// <summary>
        /// Strings default to null, not empty, so calling a string method on an unset
        /// GroupIdentifier throws NullReferenceException.
        /// </summary>
        private string _GroupIdentifier;
        public string GroupIdentifier { get { return _GroupIdentifier; } set { _GroupIdentifier = value; OnPropertyChanged(nameof(GroupIdentifier)); } }

        private string _StudentName;
        public string StudentName { get { return _StudentName; } set { _StudentName = value; OnPropertyChanged(nameof(StudentName)); } }

        /// <summary>
        /// An unset DateTime holds DateTime.MinValue, so a display or age calculation on an
        /// unfilled object works from that value instead of failing.
        /// </summary>
        private DateTime _BirthDate;
        public DateTime BirthDate { get { return _BirthDate; } set { _BirthDate = value; OnPropertyChanged(nameof(BirthDate)); } }

        private string _Relationship;
        public string Relationship { get { return _Relationship; } set { _Relationship = value; OnPropertyChanged(nameof(Relationship)); } }

        private bool _PrimaryContact;
        public bool PrimaryContact { get { return _PrimaryContact; } set { _PrimaryContact = value; OnPropertyChanged(nameof(PrimaryContact)); } }

        private bool _LivesWith;
        public bool LivesWith { get { return _LivesWith; } set { _LivesWith = value; OnPropertyChanged(nameof(LivesWith)); } }

        private bool _EmergencyContact;
        public bool EmergencyContact { get { return _EmergencyContact; } set { _EmergencyContact = value; OnPropertyChanged(nameof(EmergencyContact)); } }

        /// <summary>
        /// Held as text, not as a number, so sorting by it compares characters: "10" sorts before
        /// "9".
        /// </summary>
        private string _CallingSequence;
        public string CallingSequence { get { return _CallingSequence; } set { _CallingSequence = value; OnPropertyChanged(nameof(CallingSequence)); } }

        private bool _IsGuardian;
        public bool IsGuardian { get { return _IsGuardian; } set { _IsGuardian = value; OnPropertyChanged(nameof(IsGuardian)); } }

        private bool _CanPickUp;
        public bool CanPickUp { get { return _CanPickUp; } set { _CanPickUp = value; OnPropertyChanged(nameof(CanPickUp)); } }

        private bool _HasCustody;
        public bool HasCustody { get { return _HasCustody; } set { _HasCustody = value; OnPropertyChanged(nameof(HasCustody)); } }

        private bool _Restricted;
        public bool Restricted { get { return _Restricted; } set { _Restricted = value; OnPropertyChanged(nameof(Restricted)); } }

        /// <summary>
        /// The New fields start here. Each one mirrors a field above by name and type, and setting
        /// it leaves the matching plain field unchanged.
        /// </summary>
        private string _RelationshipNew;
        public string RelationshipNew { get { return _RelationshipNew; } set { _RelationshipNew = value; OnPropertyChanged(nameof(RelationshipNew)); } }

        private bool _PrimaryContactNew;
        public bool PrimaryContactNew { get { return _PrimaryContactNew; } set { _PrimaryContactNew = value; OnPropertyChanged(nameof(PrimaryContactNew)); } }

        private bool _LivesWithNew;
        public bool LivesWithNew { get { return _LivesWithNew; } set { _LivesWithNew = value; OnPropertyChanged(nameof(LivesWithNew)); } }

        private bool _EmergencyContactNew;
        public bool EmergencyContactNew { get { return _EmergencyContactNew; } set { _EmergencyContactNew = value; OnPropertyChanged(nameof(EmergencyContactNew)); } }

        private string _CallingSequenceNew;
        public string CallingSequenceNew { get { return _CallingSequenceNew; } set { _CallingSequenceNew = value; OnPropertyChanged(nameof(CallingSequenceNew)); } }

        private bool _IsGuardianNew;
        public bool IsGuardianNew { get { return _IsGuardianNew; } set { _IsGuardianNew = value; OnPropertyChanged(nameof(IsGuardianNew)); } }

        private bool _CanPickUpNew;
        public bool CanPickUpNew { get { return _CanPickUpNew; } set { _CanPickUpNew = value; OnPropertyChanged(nameof(CanPickUpNew)); } }

        private bool _HasCustodyNew;
        public bool HasCustodyNew { get { return _HasCustodyNew; } set { _HasCustodyNew = value; OnPropertyChanged(nameof(HasCustodyNew)); } }

        private bool _RestrictedNew;
        public bool RestrictedNew { get { return _RestrictedNew; } set { _RestrictedNew = value; OnPropertyChanged(nameof(RestrictedNew)); } }

        /// <summary>
        /// A separate int that nothing here sets or derives from CallingSequence; it stays 0 until
        /// it is assigned.
        /// </summary>
        private int _Sequence;
        public int Sequence { get { return _Sequence; } set { _Sequence = value; OnPropertyChanged(nameof(Sequence)); } }

        /// <summary>
        /// Starts as Color.Transparent. Unlike the other properties, its setter only stores the
        /// value and does not call OnPropertyChanged, so subscribers to PropertyChanged get no
        /// event when it changes.
        /// </summary>
        private Color _bgColor = Color.Transparent;
        public Color BGColor { get => _bgColor; set => _bgColor = value; }

        /// <summary>
        /// Raised after a setter has stored its value; the event args carry the name that the
        /// setter passed with nameof.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Every setter passes nameof explicitly, so the CallerMemberName default is used only when
        /// the method is called with no argument, in which case the calling member's name is
        /// supplied.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName]string propertyName = "")
        {
            // The null-conditional call skips raising the event when there are no subscribers, so
            // setting properties on an object that is not yet bound does not throw. Handlers run
            // synchronously on the thread that ran the setter.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Top-level container that ties a family id and a last-update user name and time to two
    /// collections: family students and non-resident parent details. Only reassigning a whole
    /// collection raises PropertyChanged; changes to the items inside send nothing from this
    /// object.
    /// </summary>
    public class ParentPortalDataUpdateNonResidentParentsDTO : INotifyPropertyChanged
    {
        private int _FamilyId;
        public int FamilyId { get { return _FamilyId; } set { _FamilyId = value; OnPropertyChanged(nameof(FamilyId)); } }

        private string _LastUpdatedUserName;
        public string LastUpdatedUserName { get { return _LastUpdatedUserName; } set { _LastUpdatedUserName = value; OnPropertyChanged(nameof(LastUpdatedUserName)); } }

        /// <summary>
        /// Unset, this reads DateTime.MinValue, and LastUpdatedUserName reads null.
        /// </summary>
        private DateTime _LastUpdated;
        public DateTime LastUpdated { get { return _LastUpdated; } set { _LastUpdated = value; OnPropertyChanged(nameof(LastUpdated)); } }

        /// <summary>
        /// A plain bool that defaults to false, so an unset Status cannot be told apart from an
        /// assigned false.
        /// </summary>
        private bool _Status;
        public bool Status { get { return _Status; } set { _Status = value; OnPropertyChanged(nameof(Status)); } }

        /// <summary>
        /// Typed as IEnumerable, so this class exposes no Add or Remove. If a deferred LINQ query
        /// is assigned, each enumeration runs the query again.
        /// </summary>
        private IEnumerable<ParentPortalDataUpdateFamilyStudentsDTO> _ParentPortalDataUpdateFamilyStudents;
        public IEnumerable<ParentPortalDataUpdateFamilyStudentsDTO> ParentPortalDataUpdateFamilyStudents { get { return _ParentPortalDataUpdateFamilyStudents; } set { _ParentPortalDataUpdateFamilyStudents = value; OnPropertyChanged(nameof(ParentPortalDataUpdateFamilyStudents)); } }

        /// <summary>
        /// Null until it is assigned, and enumerating it before then throws, so a reader must
        /// either set it or check it for null first.
        /// </summary>
        private IEnumerable<ParentPortalDataUpdateNonResidentParentDetailDTO> _ParentPortalDataUpdateNonResidentParentDetail;
        public IEnumerable<ParentPortalDataUpdateNonResidentParentDetailDTO> ParentPortalDataUpdateNonResidentParentDetail { get { return _ParentPortalDataUpdateNonResidentParentDetail; } set { _ParentPortalDataUpdateNonResidentParentDetail = value; OnPropertyChanged(nameof(ParentPortalDataUpdateNonResidentParentDetail)); } }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([CallerMemberName]string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// A small record of one student: Id, PeopleId, name and date of birth. It has no New
    /// counterparts, so it carries only the values it was given.
    /// </summary>
    public class ParentPortalDataUpdateFamilyStudentsDTO : INotifyPropertyChanged
    {
        private int _Id;
        public int Id { get { return _Id; } set { _Id = value; OnPropertyChanged(nameof(Id)); } }

        private int _PeopleId;
        public int PeopleId { get { return _PeopleId; } set { _PeopleId = value; OnPropertyChanged(nameof(PeopleId)); } }

        private string _StudentName;
        public string StudentName { get { return _StudentName; } set { _StudentName = value; OnPropertyChanged(nameof(StudentName)); } }

        /// <summary>
        /// Named DateOfBirth here but BirthDate in the linked-student and student-detail classes,
        /// so code that copies between these types has to map the names by hand.
        /// </summary>
        private DateTime _DateOfBirth;
        public DateTime DateOfBirth { get { return _DateOfBirth; } set { _DateOfBirth = value; OnPropertyChanged(nameof(DateOfBirth)); } }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([CallerMemberName]string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Address and phone fields in two sets, plain and New, plus two lists of ints and a nested
    /// collection of parent-list entries. The single Address string sits beside AddressLine1
    /// through AddressLine3 with no code joining them, and unlike the other address fields it has
    /// no New counterpart.
    /// </summary>
    public class ParentPortalDataUpdateNonResidentParentDetailDTO : INotifyPropertyChanged
    {
        private int _Id;
        public int Id { get { return _Id; } set { _Id = value; OnPropertyChanged(nameof(Id)); } }

        /// <summary>
        /// An int that defaults to 0 when unset; nothing here ties it to Id.
        /// </summary>
        private int _AlternateParentId;
        public int AlternateParentId { get { return _AlternateParentId; } set { _AlternateParentId = value; OnPropertyChanged(nameof(AlternateParentId)); } }

        private string _Address;
        public string Address { get { return _Address; } set { _Address = value; OnPropertyChanged(nameof(Address)); } }

        /// <summary>
        /// AddressLine1 through AddressLine3, City, State and Zip are independent strings. Nothing
        /// here checks that any of them is present or well formed.
        /// </summary>
        private string _AddressLine1;
        public string AddressLine1 { get { return _AddressLine1; } set { _AddressLine1 = value; OnPropertyChanged(nameof(AddressLine1)); } }

        private string _AddressLine2;
        public string AddressLine2 { get { return _AddressLine2; } set { _AddressLine2 = value; OnPropertyChanged(nameof(AddressLine2)); } }

        private string _AddressLine3;
        public string AddressLine3 { get { return _AddressLine3; } set { _AddressLine3 = value; OnPropertyChanged(nameof(AddressLine3)); } }

        private string _City;
        public string City { get { return _City; } set { _City = value; OnPropertyChanged(nameof(City)); } }

        private string _State;
        public string State { get { return _State; } set { _State = value; OnPropertyChanged(nameof(State)); } }

        private string _Zip;
        public string Zip { get { return _Zip; } set { _Zip = value; OnPropertyChanged(nameof(Zip)); } }

        /// <summary>
        /// The phone numbers are stored exactly as given, as text, with no format check.
        /// </summary>
        private string _HomePhone1;
        public string HomePhone1 { get { return _HomePhone1; } set { _HomePhone1 = value; OnPropertyChanged(nameof(HomePhone1)); } }

        private string _HomePhone2;
        public string HomePhone2 { get { return _HomePhone2; } set { _HomePhone2 = value; OnPropertyChanged(nameof(HomePhone2)); } }

        /// <summary>
        /// From here to HomePhone2New, each New field shadows one of the address or phone fields
        /// above, and each is null until it is set.
        /// </summary>
        private string _AddressLine1New;
        public string AddressLine1New { get { return _AddressLine1New; } set { _AddressLine1New = value; OnPropertyChanged(nameof(AddressLine1New)); } }

        private string _AddressLine2New;
        public string AddressLine2New { get { return _AddressLine2New; } set { _AddressLine2New = value; OnPropertyChanged(nameof(AddressLine2New)); } }

        private string _AddressLine3New;
        public string AddressLine3New { get { return _AddressLine3New; } set { _AddressLine3New = value; OnPropertyChanged(nameof(AddressLine3New)); } }

        private string _CityNew;
        public string CityNew { get { return _CityNew; } set { _CityNew = value; OnPropertyChanged(nameof(CityNew)); } }

        private string _StateNew;
        public string StateNew { get { return _StateNew; } set { _StateNew = value; OnPropertyChanged(nameof(StateNew)); } }

        private string _ZipNew;
        public string ZipNew { get { return _ZipNew; } set { _ZipNew = value; OnPropertyChanged(nameof(ZipNew)); } }

        private string _HomePhone1New;
        public string HomePhone1New { get { return _HomePhone1New; } set { _HomePhone1New = value; OnPropertyChanged(nameof(HomePhone1New)); } }

        private string _HomePhone2New;
        public string HomePhone2New { get { return _HomePhone2New; } set { _HomePhone2New = value; OnPropertyChanged(nameof(HomePhone2New)); } }

        /// <summary>
        /// A mutable List&lt;int&gt;. Calling Add or Remove on it changes its contents without
        /// raising PropertyChanged, because only the setter raises the event. List accepts
        /// duplicates, so adding id 3 twice keeps both entries. Assigning a new list, for example
        /// one holding 3 and 7, is the change that listeners see.
        /// </summary>
        private List<int> _AssociatedStudent;
        public List<int> AssociatedStudent { get { return _AssociatedStudent; } set { _AssociatedStudent = value; OnPropertyChanged(nameof(AssociatedStudent)); } }

        /// <summary>
        /// A separate reference from AssociatedStudent. If both properties are given the same List
        /// instance, an edit made through one is visible through the other.
        /// </summary>
        private List<int> _AssociatedStudentNew;
        public List<int> AssociatedStudentNew { get { return _AssociatedStudentNew; } set { _AssociatedStudentNew = value; OnPropertyChanged(nameof(AssociatedStudentNew)); } }

        /// <summary>
        /// Entries nest one level below the detail, so a change to an entry's own property is
        /// raised by that entry and not by this object.
        /// </summary>
        private IEnumerable<ParentPortalDataUpdateNonResidentParentListDTO> _ParentPortalDataUpdateNonResidentParentList;
        public IEnumerable<ParentPortalDataUpdateNonResidentParentListDTO> ParentPortalDataUpdateNonResidentParentList { get { return _ParentPortalDataUpdateNonResidentParentList; } set { _ParentPortalDataUpdateNonResidentParentList = value; OnPropertyChanged(nameof(ParentPortalDataUpdateNonResidentParentList)); } }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([CallerMemberName]string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// A person entry with names, relationship, phones, emails and employer, each of these nine
    /// fields paired with a New field, plus Id, PeopleId and a Sequence number.
    /// </summary>
    public class ParentPortalDataUpdateNonResidentParentListDTO : INotifyPropertyChanged
    {
        private int _Id;
        public int Id { get { return _Id; } set { _Id = value; OnPropertyChanged(nameof(Id)); } }

        private int _PeopleId;
        public int PeopleId { get { return _PeopleId; } set { _PeopleId = value; OnPropertyChanged(nameof(PeopleId)); } }

        /// <summary>
        /// FirstName, MiddleName and LastName are separate strings, and nothing here builds a full
        /// name from them.
        /// </summary>
        private string _FirstName;
        public string FirstName { get { return _FirstName; } set { _FirstName = value; OnPropertyChanged(nameof(FirstName)); } }

        private string _MiddleName;
        public string MiddleName { get { return _MiddleName; } set { _MiddleName = value; OnPropertyChanged(nameof(MiddleName)); } }

        private string _LastName;
        public string LastName { get { return _LastName; } set { _LastName = value; OnPropertyChanged(nameof(LastName)); } }

        private string _Relationship;
        public string Relationship { get { return _Relationship; } set { _Relationship = value; OnPropertyChanged(nameof(Relationship)); } }

        private string _WorkPhone;
        public string WorkPhone { get { return _WorkPhone; } set { _WorkPhone = value; OnPropertyChanged(nameof(WorkPhone)); } }

        private string _CellPhone;
        public string CellPhone { get { return _CellPhone; } set { _CellPhone = value; OnPropertyChanged(nameof(CellPhone)); } }

        /// <summary>
        /// The email addresses are stored as given, with no format check, and they read null when
        /// unset.
        /// </summary>
        private string _EmailAddress;
        public string EmailAddress { get { return _EmailAddress; } set { _EmailAddress = value; OnPropertyChanged(nameof(EmailAddress)); } }

        private string _WorkEmailAddress;
        public string WorkEmailAddress { get { return _WorkEmailAddress; } set { _WorkEmailAddress = value; OnPropertyChanged(nameof(WorkEmailAddress)); } }

        private string _Employer;
        public string Employer { get { return _Employer; } set { _Employer = value; OnPropertyChanged(nameof(Employer)); } }

        /// <summary>
        /// From here to EmployerNew, each New string pairs with a field above and is set
        /// independently of it.
        /// </summary>
        private string _FirstNameNew;
        public string FirstNameNew { get { return _FirstNameNew; } set { _FirstNameNew = value; OnPropertyChanged(nameof(FirstNameNew)); } }

        private string _MiddleNameNew;
        public string MiddleNameNew { get { return _MiddleNameNew; } set { _MiddleNameNew = value; OnPropertyChanged(nameof(MiddleNameNew)); } }

        private string _LastNameNew;
        public string LastNameNew { get { return _LastNameNew; } set { _LastNameNew = value; OnPropertyChanged(nameof(LastNameNew)); } }

        private string _RelationshipNew;
        public string RelationshipNew { get { return _RelationshipNew; } set { _RelationshipNew = value; OnPropertyChanged(nameof(RelationshipNew)); } }

        private string _WorkPhoneNew;
        public string WorkPhoneNew { get { return _WorkPhoneNew; } set { _WorkPhoneNew = value; OnPropertyChanged(nameof(WorkPhoneNew)); } }

        private string _CellPhoneNew;
        public string CellPhoneNew { get { return _CellPhoneNew; } set { _CellPhoneNew = value; OnPropertyChanged(nameof(CellPhoneNew)); } }

        private string _EmailAddressNew;
        public string EmailAddressNew { get { return _EmailAddressNew; } set { _EmailAddressNew = value; OnPropertyChanged(nameof(EmailAddressNew)); } }

        private string _WorkEmailAddressNew;
        public string WorkEmailAddressNew { get { return _WorkEmailAddressNew; } set { _WorkEmailAddressNew = value; OnPropertyChanged(nameof(WorkEmailAddressNew)); } }

        private string _EmployerNew;
        public string EmployerNew { get { return _EmployerNew; } set { _EmployerNew = value; OnPropertyChanged(nameof(EmployerNew)); } }

        /// <summary>
        /// Defaults to 0, the same value an entry explicitly given sequence 0 would hold.
        /// </summary>
        private int _Sequence;
        public int Sequence { get { return _Sequence; } set { _Sequence = value; OnPropertyChanged(nameof(Sequence)); } }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([CallerMemberName]string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Holds a family id, the current member id, a group of Require flags, other settings, and the
    /// collection of student details. The flags are plain booleans, and nothing in this class
    /// applies them to the nested address data.
    /// </summary>
    public class ParentPortalDataUpdateStudentDTO : INotifyPropertyChanged
    {
        private int _FamilyId;
        public int FamilyId { get { return _FamilyId; } set { _FamilyId = value; OnPropertyChanged(nameof(FamilyId)); } }

        private int _CurrentUserMemberId;
        public int CurrentUserMemberId { get { return _CurrentUserMemberId; } set { _CurrentUserMemberId = value; OnPropertyChanged(nameof(CurrentUserMemberId)); } }

        /// <summary>
        /// An int kept independently of the Race arrays in the detail objects; nothing here limits
        /// an array's length to this value.
        /// </summary>
        private int _StudentMaxRace;
        public int StudentMaxRace { get { return _StudentMaxRace; } set { _StudentMaxRace = value; OnPropertyChanged(nameof(StudentMaxRace)); } }

        /// <summary>
        /// A string that is null until assigned, independent of StudentMaxRace.
        /// </summary>
        private string _StudentBlankRace;
        public string StudentBlankRace { get { return _StudentBlankRace; } set { _StudentBlankRace = value; OnPropertyChanged(nameof(StudentBlankRace)); } }

        /// <summary>
        /// Each Require flag defaults to false until it is set, so an unloaded object reports every
        /// requirement as off.
        /// </summary>
        private bool _RequireHouseNumber;
        public bool RequireHouseNumber { get { return _RequireHouseNumber; } set { _RequireHouseNumber = value; OnPropertyChanged(nameof(RequireHouseNumber)); } }

        private bool _RequireStreet;
        public bool RequireStreet { get { return _RequireStreet; } set { _RequireStreet = value; OnPropertyChanged(nameof(RequireStreet)); } }

        private bool _RequireStreetType;
        public bool RequireStreetType { get { return _RequireStreetType; } set { _RequireStreetType = value; OnPropertyChanged(nameof(RequireStreetType)); } }

        private bool _RequireCity;
        public bool RequireCity { get { return _RequireCity; } set { _RequireCity = value; OnPropertyChanged(nameof(RequireCity)); } }

        private bool _RequireState;
        public bool RequireState { get { return _RequireState; } set { _RequireState = value; OnPropertyChanged(nameof(RequireState)); } }

        private bool _RequireZipCode;
        public bool RequireZipCode { get { return _RequireZipCode; } set { _RequireZipCode = value; OnPropertyChanged(nameof(RequireZipCode)); } }

        /// <summary>
        /// A separate flag from RequireZipCode; setting one leaves the other unchanged.
        /// </summary>
        private bool _RequireZipCode2;
        public bool RequireZipCode2 { get { return _RequireZipCode2; } set { _RequireZipCode2 = value; OnPropertyChanged(nameof(RequireZipCode2)); } }

        private bool _RequireCounty;
        public bool RequireCounty { get { return _RequireCounty; } set { _RequireCounty = value; OnPropertyChanged(nameof(RequireCounty)); } }

        /// <summary>
        /// A bool that defaults to false when the object is created without a value for it.
        /// </summary>
        private bool _AllowUserToAddStudent;
        public bool AllowUserToAddStudent { get { return _AllowUserToAddStudent; } set { _AllowUserToAddStudent = value; OnPropertyChanged(nameof(AllowUserToAddStudent)); } }

        /// <summary>
        /// Kept as one string; nothing here splits or parses it.
        /// </summary>
        private string _ORActivatedForGradeLevels;
        public string ORActivatedForGradeLevels { get { return _ORActivatedForGradeLevels; } set { _ORActivatedForGradeLevels = value; OnPropertyChanged(nameof(ORActivatedForGradeLevels)); } }

        /// <summary>
        /// Null until it is assigned, and only replacing the whole sequence raises PropertyChanged.
        /// </summary>
        private IEnumerable<ParentPortalDataUpdateStudentDetailDTO> _ParentPortalDataUpdateStudentDetail;
        public IEnumerable<ParentPortalDataUpdateStudentDetailDTO> ParentPortalDataUpdateStudentDetail { get { return _ParentPortalDataUpdateStudentDetail; } set { _ParentPortalDataUpdateStudentDetail = value; OnPropertyChanged(nameof(ParentPortalDataUpdateStudentDetail)); } }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([CallerMemberName]string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// The fullest record. It holds identifiers, a view-permission flag, names, birth date,
    /// demographic strings, a Race array, contact details and a LivesWith string. Each field from
    /// FirstName through LivesWith has a New counterpart, eleven pairs in all, and the record also
    /// carries a collection of address objects.
    /// </summary>
    public class ParentPortalDataUpdateStudentDetailDTO : INotifyPropertyChanged
    {
        private int _Id;
        public int Id { get { return _Id; } set { _Id = value; OnPropertyChanged(nameof(Id)); } }

        private int _StudentId;
        public int StudentId { get { return _StudentId; } set { _StudentId = value; OnPropertyChanged(nameof(StudentId)); } }

        /// <summary>
        /// StudentId, StudentMemberId and PID_ID are separate ints, and each reads 0 when unset.
        /// </summary>
        private int _StudentMemberId;
        public int StudentMemberId { get { return _StudentMemberId; } set { _StudentMemberId = value; OnPropertyChanged(nameof(StudentMemberId)); } }

        private int _PID_ID;
        public int PID_ID { get { return _PID_ID; } set { _PID_ID = value; OnPropertyChanged(nameof(PID_ID)); } }

        /// <summary>
        /// Defaults to false when unset.
        /// </summary>
        private bool _ParentHasViewPermission;
        public bool ParentHasViewPermission { get { return _ParentHasViewPermission; } set { _ParentHasViewPermission = value; OnPropertyChanged(nameof(ParentHasViewPermission)); } }

        private string _FirstName;
        public string FirstName { get { return _FirstName; } set { _FirstName = value; OnPropertyChanged(nameof(FirstName)); } }

        private string _MiddleName;
        public string MiddleName { get { return _MiddleName; } set { _MiddleName = value; OnPropertyChanged(nameof(MiddleName)); } }

        private string _LastName;
        public string LastName { get { return _LastName; } set { _LastName = value; OnPropertyChanged(nameof(LastName)); } }

        private DateTime _BirthDate;
        public DateTime BirthDate { get { return _BirthDate; } set { _BirthDate = value; OnPropertyChanged(nameof(BirthDate)); } }

        private string _Ethnicity;
        public string Ethnicity { get { return _Ethnicity; } set { _Ethnicity = value; OnPropertyChanged(nameof(Ethnicity)); } }

        private string _Gender;
        public string Gender { get { return _Gender; } set { _Gender = value; OnPropertyChanged(nameof(Gender)); } }

        /// <summary>
        /// Arrays are reference types, so replacing one element in place, such as Race[0], raises
        /// no event. If Race and RaceNew are given the same array, an edit through one shows
        /// through the other.
        /// </summary>
        private string[] _Race;
        public string[] Race { get { return _Race; } set { _Race = value; OnPropertyChanged(nameof(Race)); } }

        private string _SSN;
        public string SSN { get { return _SSN; } set { _SSN = value; OnPropertyChanged(nameof(SSN)); } }

        private string _CellPhone;
        public string CellPhone { get { return _CellPhone; } set { _CellPhone = value; OnPropertyChanged(nameof(CellPhone)); } }

        private string _Email;
        public string Email { get { return _Email; } set { _Email = value; OnPropertyChanged(nameof(Email)); } }

        /// <summary>
        /// A string here, whereas the linked-student class holds LivesWith as a bool, so the value
        /// cannot be copied between the two types directly.
        /// </summary>
        private string _LivesWith;
        public string LivesWith { get { return _LivesWith; } set { _LivesWith = value; OnPropertyChanged(nameof(LivesWith)); } }

        /// <summary>
        /// From here to LivesWithNew, each New field shadows the same-named field above and is
        /// stored separately from it.
        /// </summary>
        private string _FirstNameNew;
        public string FirstNameNew { get { return _FirstNameNew; } set { _FirstNameNew = value; OnPropertyChanged(nameof(FirstNameNew)); } }

        private string _MiddleNameNew;
        public string MiddleNameNew { get { return _MiddleNameNew; } set { _MiddleNameNew = value; OnPropertyChanged(nameof(MiddleNameNew)); } }

        private string _LastNameNew;
        public string LastNameNew { get { return _LastNameNew; } set { _LastNameNew = value; OnPropertyChanged(nameof(LastNameNew)); } }

        /// <summary>
        /// Unlike the New strings, which read null when unset, an unset BirthDateNew reads
        /// DateTime.MinValue, so a null check cannot detect that it was not supplied.
        /// </summary>
        private DateTime _BirthDateNew;
        public DateTime BirthDateNew { get { return _BirthDateNew; } set { _BirthDateNew = value; OnPropertyChanged(nameof(BirthDateNew)); } }

        private string _EthnicityNew;
        public string EthnicityNew { get { return _EthnicityNew; } set { _EthnicityNew = value; OnPropertyChanged(nameof(EthnicityNew)); } }

        private string _GenderNew;
        public string GenderNew { get { return _GenderNew; } set { _GenderNew = value; OnPropertyChanged(nameof(GenderNew)); } }

        /// <summary>
        /// RaceNew has the same array behaviour as Race: assigning a whole new array raises the
        /// event, but editing its elements does not.
        /// </summary>
        private string[] _RaceNew;
        public string[] RaceNew { get { return _RaceNew; } set { _RaceNew = value; OnPropertyChanged(nameof(RaceNew)); } }

        private string _SSNNew;
        public string SSNNew { get { return _SSNNew; } set { _SSNNew = value; OnPropertyChanged(nameof(SSNNew)); } }

        private string _CellPhoneNew;
        public string CellPhoneNew { get { return _CellPhoneNew; } set { _CellPhoneNew = value; OnPropertyChanged(nameof(CellPhoneNew)); } }

        private string _EmailNew;
        public string EmailNew { get { return _EmailNew; } set { _EmailNew = value; OnPropertyChanged(nameof(EmailNew)); } }

        private string _LivesWithNew;
        public string LivesWithNew { get { return _LivesWithNew; } set { _LivesWithNew = value; OnPropertyChanged(nameof(LivesWithNew)); } }

        /// <summary>
        /// Each detail holds its own address sequence, which is null until it is set; only
        /// replacing the whole sequence raises PropertyChanged.
        /// </summary>
        private IEnumerable<ParentPortalDataUpdateStudentAddressDTO> _ParentPortalDataUpdateStudentAddress;
        public IEnumerable<ParentPortalDataUpdateStudentAddressDTO> ParentPortalDataUpdateStudentAddress { get { return _ParentPortalDataUpdateStudentAddress; } set { _ParentPortalDataUpdateStudentAddress = value; OnPropertyChanged(nameof(ParentPortalDataUpdateStudentAddress)); } }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([CallerMemberName]string propertyName = "")
        {
            // Each class keeps its own private copy of this helper, so a derived class cannot call
            // it and would need its own way to raise the event.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
