/*
 * Holds one student's registration record as pairs of values: a stored value, and an edited value
 * whose name ends in New. For each pair it keeps a background color that shows whether the two
 * differ. Every property setter stores its value and calls OnPropertyChanged with its own name.
 * That method recomputes the color of the pair the name belongs to, or fills a New value from a
 * selected lookup item, and then raises PropertyChanged. Picker choices flow from the LookUpData
 * item properties into the New values, and from there into the colors. The remaining identifiers,
 * flags, display names and child collections only notify.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.ComponentModel;

namespace Student360Mobile.Models
{
    /// <summary>
    /// One assignment can raise several PropertyChanged events. A change to a compared or
    /// item-backed property first sets derived properties, each of which raises its own event,
    /// before the original property's event fires.
    /// </summary>
    public class OnlineRegistrationStudentDetailDTO : INotifyPropertyChanged
    {
        /// <summary>
        /// Identifier values. OnPropertyChanged has no branch for these, so setting one only raises
        /// its own event.
        /// </summary>
        private int _Id;
        private int _StudentId;
        private int _StudentMemberId;
        private int _PID_ID;

        //Old
        private int _GradeLevel;
        /// <summary>
        /// Each int pair holds a lookup code. A New value of 0 is also what OnPropertyChanged
        /// writes when the matching item is null or its Id does not parse as an integer.
        /// </summary>
        private int _GradeLevelNew;
        private int _Parent1Relationship;
        private int _Parent1RelationshipNew;
        private int _Parent2Relationship;
        private int _Parent2RelationshipNew;
        private int _StudentSuffix;
        private int _StudentSuffixNew;

        /// <summary>
        /// Stored string values, compared with their New counterparts by string equality. The
        /// comparison is ordinal and case-sensitive, two nulls count as equal, and a null against
        /// an empty string counts as a difference.
        /// </summary>
        private string _FirstName;
        private string _MiddleName;
        private string _LastName;
        private string _Ethnicity;
        private string _Gender;
        private string _SSN;
        private string _CellPhone;
        private string _Email;
        private string _LivesWith;

        //New
        private string _FirstNameNew;
        private string _MiddleNameNew;
        private string _LastNameNew;
        private string _EthnicityNew;
        private string _GenderNew;
        private string _SSNNew;
        private string _CellPhoneNew;
        private string _EmailNew;
        private string _LivesWithNew;

        /// <summary>
        /// Display strings with no comparison branch. Setting them only raises PropertyChanged and
        /// derives nothing from the name fields.
        /// </summary>
        private string _FullDisplayName;
        private string _P1Name;
        private string _P2Name;

        /// <summary>
        /// Compared pair like the names above; PreferredFirstNameBGColor tracks whether these two
        /// differ.
        /// </summary>
        private string _PreferredFirstName;
        private string _PreferredFirstNameNew;

        /// <summary>
        /// Plain flags; no branch in OnPropertyChanged reads or writes them.
        /// </summary>
        private bool _ParentHasViewPermission;
        private bool _NewStudent;
        private bool _RemoveStudent;
        private bool _RemoveStudentDisable;
        private bool _AddNewMode;

        /// <summary>
        /// Both dates start at DateTime.MinValue, so an untouched pair compares equal. The
        /// comparison includes the time of day, so the same date with different times is marked as
        /// changed.
        /// </summary>
        private DateTime _BirthDate;
        private DateTime _BirthDateNew;

        /// <summary>
        /// OnPropertyChanged never compares these arrays, so RaceBGColor keeps whatever value is
        /// assigned to it directly.
        /// </summary>
        private string[] _Race;
        private string[] _RaceNew;

        /// <summary>
        /// Replacing the whole sequence raises a notification; changes made inside an existing
        /// sequence do not pass through this class.
        /// </summary>
        private IEnumerable<OnlineRegistrationStudentAddressDTO> _OnlineRegistrationStudentAddress;

        /// <summary>
        /// One color per compared pair, written by OnPropertyChanged: EntryBoxBGColor when the
        /// stored and New values are equal, IxroliaOrange when they differ. A direct assignment
        /// works too, but the next change to either side of that pair overwrites it.
        /// </summary>
        private Xamarin.Forms.Color _FirstNameBGColor;
        private Xamarin.Forms.Color _MiddleNameBGColor;
        private Xamarin.Forms.Color _LastNameBGColor;
        private Xamarin.Forms.Color _BirthDateBGColor;
        private Xamarin.Forms.Color _EthnicityBGColor;
        private Xamarin.Forms.Color _GenderBGColor;
        private Xamarin.Forms.Color _RaceBGColor;
        private Xamarin.Forms.Color _SSNBGColor;
        private Xamarin.Forms.Color _CellPhoneBGColor;
        private Xamarin.Forms.Color _EmailBGColor;
        private Xamarin.Forms.Color _LivesWithBGColor;
        private Xamarin.Forms.Color _StudentSuffixBGColor;
        private Xamarin.Forms.Color _Parent1RelationshipBGColor;
        private Xamarin.Forms.Color _Parent2RelationshipBGColor;
        private Xamarin.Forms.Color _GradeLevelBGColor;
        private Xamarin.Forms.Color _PreferredFirstNameBGColor;
     
        /// <summary>
        /// Option lists for the pickers. The entry chosen from each list is expected in the
        /// matching Item property below.
        /// </summary>
        private List<LookUpData> _EthnicityList;
        private List<LookUpData> _LivesWithList;
        private List<LookUpData> _GenderTypeList;
        private List<LookUpData> _SuffixList;
        private List<LookUpData> _RelationshipList;
        private List<LookUpData> _GradeLevelList;

        /// <summary>
        /// Selected picker entries. Setting one updates only the New side of its pair through
        /// OnPropertyChanged and never touches the stored value.
        /// </summary>
        private LookUpData _EthnicityItem;
        private LookUpData _LivesWithItem;
        private LookUpData _GenderTypeItem;
        private LookUpData _SuffixItem;
        private LookUpData _RelationshipParent1Item;
        private LookUpData _RelationshipParent2Item;
        private LookUpData _GradeLevelItem;

        /// <summary>
        /// Set and replaced as a whole list; adding to or removing from the current list raises
        /// nothing here.
        /// </summary>
        private List<OnlineRegistrationStudentRace> _StudentRace;

        public int Id
        {
            get
            {
                return _Id;
            }

            set
            {
                _Id = value;
                // CallerMemberName fills in "Id" as the property name, and the same holds in every
                // setter below, so each event carries its own property's name.
                OnPropertyChanged();
            }
        }

        public int StudentId
        {
            get
            {
                return _StudentId;
            }

            set
            {
                _StudentId = value;
                OnPropertyChanged();
            }
        }

        public int StudentMemberId
        {
            get
            {
                return _StudentMemberId;
            }

            set
            {
                _StudentMemberId = value;
                OnPropertyChanged();
            }
        }

        public int PID_ID
        {
            get
            {
                return _PID_ID;
            }

            set
            {
                _PID_ID = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// A flag with no comparison branch; setting it only notifies.
        /// </summary>
        public bool ParentHasViewPermission
        {
            get
            {
                return _ParentHasViewPermission;
            }

            set
            {
                _ParentHasViewPermission = value;
                OnPropertyChanged();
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
                // Storing the value before the call matters, because OnPropertyChanged reads
                // FirstName back when it compares the pair.
                _FirstName = value;
                // Recolors FirstNameBGColor against FirstNameNew before this property's own event
                // fires. When a record is loaded, the color is final only after both sides are
                // set.
                OnPropertyChanged();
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
                OnPropertyChanged();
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
                OnPropertyChanged();
            }
        }

        public DateTime BirthDate
        {
            get
            {
                return _BirthDate;
            }

            set
            {
                // The value must be stored first so that the BirthDate branch compares the new
                // date, not the previous one.
                _BirthDate = value;
                OnPropertyChanged();
            }
        }

        public string Ethnicity
        {
            get
            {
                return _Ethnicity;
            }

            set
            {
                _Ethnicity = value;
                OnPropertyChanged();
            }
        }

        public string Gender
        {
            get
            {
                return _Gender;
            }

            set
            {
                _Gender = value;
                OnPropertyChanged();
            }
        }

        public string P1Name
        {
            get
            {
                return _P1Name;
            }

            set
            {
                _P1Name = value;
                OnPropertyChanged();
            }
        }

        public string P2Name
        {
            get
            {
                return _P2Name;
            }

            set
            {
                _P2Name = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Assigning a new array notifies; writing into an element of the current array does not.
        /// </summary>
        public string[] Race
        {
            get
            {
                return _Race;
            }

            set
            {
                _Race = value;
                OnPropertyChanged();
            }
        }

        public string SSN
        {
            get
            {
                return _SSN;
            }

            set
            {
                _SSN = value;
                OnPropertyChanged();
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
                OnPropertyChanged();
            }
        }

        public string Email
        {
            get
            {
                return _Email;
            }

            set
            {
                _Email = value;
                OnPropertyChanged();
            }
        }

        public string LivesWith
        {
            get
            {
                return _LivesWith;
            }

            set
            {
                _LivesWith = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The edited counterpart of FirstName. Setting it recolors FirstNameBGColor the same way
        /// the stored side does.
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
                OnPropertyChanged();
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
                OnPropertyChanged();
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
                OnPropertyChanged();
            }
        }

        public DateTime BirthDateNew
        {
            get
            {
                return _BirthDateNew;
            }

            set
            {
                _BirthDateNew = value;
                OnPropertyChanged();
            }
        }

        public string EthnicityNew
        {
            get
            {
                return _EthnicityNew;
            }

            // Besides direct assignment, this setter also runs when EthnicityItem is set to a
            // non-null item, so the value can change through a picker selection.
            set
            {
                _EthnicityNew = value;
                OnPropertyChanged();
            }
        }

        public string GenderNew
        {
            get
            {
                return _GenderNew;
            }

            // Also reached from GenderTypeItem: a non-null selection copies its Id string here,
            // and this setter then recolors GenderBGColor.
            set
            {
                _GenderNew = value;
                OnPropertyChanged();
            }
        }

        public string[] RaceNew
        {
            get
            {
                return _RaceNew;
            }

            set
            {
                _RaceNew = value;
                OnPropertyChanged();
            }
        }

        public string SSNNew
        {
            get
            {
                return _SSNNew;
            }

            set
            {
                _SSNNew = value;
                OnPropertyChanged();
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
                OnPropertyChanged();
            }
        }

        public string EmailNew
        {
            get
            {
                return _EmailNew;
            }

            set
            {
                _EmailNew = value;
                OnPropertyChanged();
            }
        }

        public string LivesWithNew
        {
            get
            {
                return _LivesWithNew;
            }

            // Also written when LivesWithItem is set to a non-null item, which in turn recolors
            // LivesWithBGColor.
            set
            {
                _LivesWithNew = value;
                OnPropertyChanged();
            }
        }

        public string PreferredFirstNameNew
        {
            get
            {
                return _PreferredFirstNameNew;
            }

            set
            {
                // Compared with PreferredFirstName on every change to either side; no lookup item
                // feeds this value.
                _PreferredFirstNameNew = value;
                OnPropertyChanged();
            }
        }

        public string PreferredFirstName
        {
            get
            {
                return _PreferredFirstName;
            }

            set
            {
                _PreferredFirstName = value;
                OnPropertyChanged();
            }
        }

        public Xamarin.Forms.Color PreferredFirstNameBGColor
        {
            get
            {
                return _PreferredFirstNameBGColor;
            }

            set
            {
                _PreferredFirstNameBGColor = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Old
        /// </summary>
        public int GradeLevel
        {
            get
            {
                return _GradeLevel;
            }

            // Compared with GradeLevelNew as plain integers. The GradeLevelBGColor update and its
            // event run before this property's own event.
            set
            {
                _GradeLevel = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// New
        /// </summary>
        public int GradeLevelNew
        {
            get
            {
                return _GradeLevelNew;
            }

            // Written from GradeLevelItem: an Id of "7" gives 7, and a null item or a non-numeric
            // Id gives 0.
            set
            {
                _GradeLevelNew = value;
                OnPropertyChanged();
            }
        }

        public bool NewStudent
        {
            get
            {
                return _NewStudent;
            }

            // A flag with no branch in OnPropertyChanged, so nothing else updates when it changes.
            set
            {
                _NewStudent = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Old
        /// </summary>
        public int Parent1Relationship
        {
            get
            {
                return _Parent1Relationship;
            }

            set
            {
                _Parent1Relationship = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// New
        /// </summary>
        public int Parent1RelationshipNew
        {
            get
            {
                return _Parent1RelationshipNew;
            }

            // Filled from RelationshipParent1Item by integer parse, so clearing that item resets
            // this to 0. Either change recolors Parent1RelationshipBGColor.
            set
            {
                _Parent1RelationshipNew = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Old
        /// </summary>
        public int Parent2Relationship
        {
            get
            {
                return _Parent2Relationship;
            }

            set
            {
                _Parent2Relationship = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// New
        /// </summary>
        public int Parent2RelationshipNew
        {
            get
            {
                return _Parent2RelationshipNew;
            }

            // Filled from RelationshipParent2Item the same way, with 0 for a null item or an
            // unparsable Id.
            set
            {
                _Parent2RelationshipNew = value;
                OnPropertyChanged();
            }
        }

        public bool RemoveStudent
        {
            get
            {
                return _RemoveStudent;
            }

            // Only notifies. RemoveStudentDisable is a separate flag, and neither one sets the
            // other here.
            set
            {
                _RemoveStudent = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Old
        /// </summary>
        public int StudentSuffix
        {
            get
            {
                return _StudentSuffix;
            }

            set
            {
                _StudentSuffix = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// New
        /// </summary>
        public int StudentSuffixNew
        {
            get
            {
                return _StudentSuffixNew;
            }

            // Filled from SuffixItem by integer parse. Setting SuffixItem to null sets this to 0,
            // which marks the pair as changed whenever StudentSuffix is not 0.
            set
            {
                _StudentSuffixNew = value;
                OnPropertyChanged();
            }
        }

        public bool RemoveStudentDisable
        {
            get
            {
                return _RemoveStudentDisable;
            }

            set
            {
                _RemoveStudentDisable = value;
                OnPropertyChanged();
            }
        }

        public bool AddNewMode
        {
            get
            {
                return _AddNewMode;
            }

            // A flag with no branch in OnPropertyChanged.
            set
            {
                _AddNewMode = value;
                OnPropertyChanged();
            }
        }

        public string FullDisplayName
        {
            get
            {
                return _FullDisplayName;
            }

            // Holds whatever is assigned; the class does not rebuild it when the name parts
            // change.
            set
            {
                _FullDisplayName = value;
                OnPropertyChanged();
            }
        }

        public Xamarin.Forms.Color FirstNameBGColor
        {
            get
            {
                return _FirstNameBGColor;
            }

            // This setter re-enters OnPropertyChanged with "FirstNameBGColor". No branch matches
            // that name, so the method only raises the event, and the recursion stops after one
            // level.
            set
            {
                _FirstNameBGColor = value;
                OnPropertyChanged();
            }
        }

        public Xamarin.Forms.Color MiddleNameBGColor
        {
            get
            {
                return _MiddleNameBGColor;
            }

            set
            {
                _MiddleNameBGColor = value;
                OnPropertyChanged();
            }
        }

        public Xamarin.Forms.Color LastNameBGColor
        {
            get
            {
                return _LastNameBGColor;
            }

            set
            {
                _LastNameBGColor = value;
                OnPropertyChanged();
            }
        }

        public Xamarin.Forms.Color BirthDateBGColor
        {
            get
            {
                return _BirthDateBGColor;
            }

            set
            {
                _BirthDateBGColor = value;
                OnPropertyChanged();
            }
        }

        public Xamarin.Forms.Color EthnicityBGColor
        {
            get
            {
                return _EthnicityBGColor;
            }

            set
            {
                _EthnicityBGColor = value;
                OnPropertyChanged();
            }
        }

        public Xamarin.Forms.Color GenderBGColor
        {
            get
            {
                return _GenderBGColor;
            }

            set
            {
                _GenderBGColor = value;
                OnPropertyChanged();
            }
        }

        public Xamarin.Forms.Color RaceBGColor
        {
            get
            {
                return _RaceBGColor;
            }

            // Only direct assignment changes this color, because no comparison branch writes
            // RaceBGColor.
            set
            {
                _RaceBGColor = value;
                OnPropertyChanged();
            }
        }

        public Xamarin.Forms.Color SSNBGColor
        {
            get
            {
                return _SSNBGColor;
            }

            set
            {
                _SSNBGColor = value;
                OnPropertyChanged();
            }
        }

        public Xamarin.Forms.Color CellPhoneBGColor
        {
            get
            {
                return _CellPhoneBGColor;
            }

            set
            {
                _CellPhoneBGColor = value;
                OnPropertyChanged();
            }
        }

        public Xamarin.Forms.Color EmailBGColor
        {
            get
            {
                return _EmailBGColor;
            }

            set
            {
                _EmailBGColor = value;
                OnPropertyChanged();
            }
        }

        public Xamarin.Forms.Color LivesWithBGColor
        {
            get
            {
                return _LivesWithBGColor;
            }

            set
            {
                _LivesWithBGColor = value;
                OnPropertyChanged();
            }
        }

        public Xamarin.Forms.Color StudentSuffixBGColor
        {
            get
            {
                return _StudentSuffixBGColor;
            }

            set
            {
                _StudentSuffixBGColor = value;
                OnPropertyChanged();
            }
        }

        public Xamarin.Forms.Color Parent1RelationshipBGColor
        {
            get
            {
                return _Parent1RelationshipBGColor;
            }

            set
            {
                _Parent1RelationshipBGColor = value;
                OnPropertyChanged();
            }
        }

        public Xamarin.Forms.Color Parent2RelationshipBGColor
        {
            get
            {
                return _Parent2RelationshipBGColor;
            }

            set
            {
                _Parent2RelationshipBGColor = value;
                OnPropertyChanged();
            }
        }

        public Xamarin.Forms.Color GradeLevelBGColor
        {
            get
            {
                return _GradeLevelBGColor;
            }

            set
            {
                _GradeLevelBGColor = value;
                OnPropertyChanged();
            }
        }   

        public List<LookUpData> GradeLevelList
        {
            get
            {
                return _GradeLevelList;
            }

            // Replacing a list leaves GradeLevelItem and GradeLevelNew unchanged, so any selection
            // has to be set separately.
            set
            {
                _GradeLevelList = value;
                OnPropertyChanged();
            }
        }

        public List<LookUpData> EthnicityList
        {
            get
            {
                return _EthnicityList;
            }

            set
            {
                _EthnicityList = value;
                OnPropertyChanged();
            }
        }

        public List<LookUpData> LivesWithList
        {
            get
            {
                return _LivesWithList;
            }

            set
            {
                _LivesWithList = value;
                OnPropertyChanged();
            }
        }

        public List<LookUpData> SuffixList
        {
            get
            {
                return _SuffixList;
            }

            set
            {
                _SuffixList = value;
                OnPropertyChanged();
            }
        }

        public List<LookUpData> GenderTypeList
        {
            get
            {
                return _GenderTypeList;
            }

            set
            {
                _GenderTypeList = value;
                OnPropertyChanged();
            }
        }

        public List<LookUpData> RelationshipList
        {
            get
            {
                return _RelationshipList;
            }

            set
            {
                _RelationshipList = value;
                OnPropertyChanged();
            }
        }

        public LookUpData EthnicityItem
        {
            get
            {
                return _EthnicityItem;
            }

            // A null assignment leaves EthnicityNew as it was. The integer-coded items behave
            // differently and reset their New value to 0.
            set
            {
                _EthnicityItem = value;
                OnPropertyChanged();
            }
        }

        public LookUpData GenderTypeItem
        {
            get
            {
                return _GenderTypeItem;
            }

            // When the item is non-null, its Id string becomes GenderNew; a null keeps the
            // previous GenderNew.
            set
            {
                _GenderTypeItem = value;
                OnPropertyChanged();
            }
        }

        public LookUpData LivesWithItem
        {
            get
            {
                return _LivesWithItem;
            }

            // When the item is non-null, its Id string becomes LivesWithNew; a null keeps the
            // previous value.
            set
            {
                _LivesWithItem = value;
                OnPropertyChanged();
            }
        }

        public LookUpData SuffixItem
        {
            get
            {
                return _SuffixItem;
            }

            // Parsed into StudentSuffixNew. An Id of "2" gives 2, and a null item gives 0.
            set
            {
                _SuffixItem = value;
                OnPropertyChanged();
            }
        }

        public LookUpData RelationshipParent1Item
        {
            get
            {
                return _RelationshipParent1Item;
            }

            // Parsed into Parent1RelationshipNew, with 0 when the item or its Id is missing or not
            // numeric.
            set
            {
                _RelationshipParent1Item = value;
                OnPropertyChanged();
            }
        }

        public LookUpData RelationshipParent2Item
        {
            get
            {
                return _RelationshipParent2Item;
            }

            // Parsed into Parent2RelationshipNew, with 0 when the item or its Id is missing or not
            // numeric.
            set
            {
                _RelationshipParent2Item = value;
                OnPropertyChanged();
            }
        }

        public LookUpData GradeLevelItem
        {
            get
            {
                return _GradeLevelItem;
            }

            // Parsed into GradeLevelNew, which then recolors GradeLevelBGColor against GradeLevel.
            set
            {
                _GradeLevelItem = value;
                OnPropertyChanged();
            }
        }

        public List<OnlineRegistrationStudentRace> StudentRace
        {
            get
            {
                return _StudentRace;
            }

            // Assigning a new list notifies; editing entries of the current list raises nothing
            // here.
            set
            {
                _StudentRace = value;
                OnPropertyChanged();
            }
        }

        public IEnumerable<OnlineRegistrationStudentAddressDTO> OnlineRegistrationStudentAddress
        {
            get
            {
                return _OnlineRegistrationStudentAddress;
            }

            // Only reassigning the sequence raises an event; no address field is compared or
            // colored by this class.
            set
            {
                _OnlineRegistrationStudentAddress = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Raised once per property set. Colors or New values that depend on the set raise their
        /// own events before it.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Handles every setter in this class. It first updates whatever depends on the named
        /// property, then raises PropertyChanged for that name. Because the dependent updates go
        /// through setters, calls nest. For example, setting GenderTypeItem raises events in the
        /// order GenderBGColor, GenderNew, GenderTypeItem.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // Any exception from a color or parse step is caught and discarded, so the event at
            // the end of the method still fires for the original name.
            try
            {
                // Each branch serves one pair and fires on either side of it, so the color matches
                // the latest values whichever side changes last. With FirstName "Lee" and
                // FirstNameNew "lee", the case-sensitive comparison fails and the color is
                // IxroliaOrange; setting FirstNameNew to "Lee" brings back EntryBoxBGColor.
                if (propertyName == "FirstName" || propertyName == "FirstNameNew")
                {
                    FirstNameBGColor = FirstName == FirstNameNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "MiddleName" || propertyName == "MiddleNameNew")
                {
                    MiddleNameBGColor = MiddleName == MiddleNameNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "LastName" || propertyName == "LastNameNew")
                {
                    LastNameBGColor = LastName == LastNameNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "BirthDate" || propertyName == "BirthDateNew")
                {
                    // DateTime equality compares the full value. A pair differing only by a time
                    // of 00:00 against 08:30 on the same day still shows IxroliaOrange.
                    BirthDateBGColor = BirthDate == BirthDateNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "Gender" || propertyName == "GenderNew")
                {
                    GenderBGColor = Gender == GenderNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "CellPhone" || propertyName == "CellPhoneNew")
                {
                    CellPhoneBGColor = CellPhone == CellPhoneNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "Email" || propertyName == "EmailNew")
                {
                    EmailBGColor = Email == EmailNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "LivesWith" || propertyName == "LivesWithNew")
                {
                    LivesWithBGColor = LivesWith == LivesWithNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "Ethnicity" || propertyName == "EthnicityNew")
                {
                    EthnicityBGColor = Ethnicity == EthnicityNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "SSN" || propertyName == "SSNNew")
                {
                    SSNBGColor = SSN == SSNNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "GradeLevel" || propertyName == "GradeLevelNew")
                {
                    // Integer pairs compare by value. GradeLevel 5 against GradeLevelNew 0, which
                    // is the default before any item is chosen, shows IxroliaOrange.
                    GradeLevelBGColor = GradeLevel == GradeLevelNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "StudentSuffix" || propertyName == "StudentSuffixNew")
                {
                    StudentSuffixBGColor = StudentSuffix == StudentSuffixNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "Parent1Relationship" || propertyName == "Parent1RelationshipNew")
                {
                    Parent1RelationshipBGColor = Parent1Relationship == Parent1RelationshipNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "Parent2Relationship" || propertyName == "Parent2RelationshipNew")
                {
                    Parent2RelationshipBGColor = Parent2Relationship == Parent2RelationshipNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "GenderTypeItem")
                {
                    // Copies the Id string as the new gender. The GenderNew setter then re-enters
                    // this method and recolors GenderBGColor, so the color is current before the
                    // GenderTypeItem event fires.
                    if (GenderTypeItem != null) GenderNew = GenderTypeItem.Id;
                }
                else if (propertyName == "LivesWithItem")
                {
                    // A null selection skips the copy, so LivesWithNew and LivesWithBGColor keep
                    // their previous values.
                    if (LivesWithItem != null) LivesWithNew = LivesWithItem.Id;
                }
                else if (propertyName == "EthnicityItem")
                {
                    // Same copy as for gender, and EthnicityBGColor is updated through the
                    // EthnicityNew setter.
                    if (EthnicityItem != null) EthnicityNew = EthnicityItem.Id;
                }
                else if (propertyName == "SuffixItem")
                {
                    // A null item or null Id becomes String.Empty, which fails TryParse and yields
                    // 0. An Id of "3" yields 3. The StudentSuffixNew setter then recolors
                    // StudentSuffixBGColor.
                    StudentSuffixNew = Int32.TryParse(SuffixItem?.Id ?? String.Empty, out int suffixID) ? suffixID : 0;
                }
                else if (propertyName == "RelationshipParent1Item")
                {
                    // Same parse as for the suffix. A failed parse writes 0 rather than leaving
                    // the old value in place.
                    Parent1RelationshipNew = Int32.TryParse(RelationshipParent1Item?.Id ?? String.Empty, out int parent1ID) ? parent1ID : 0;
                }
                else if (propertyName == "RelationshipParent2Item")
                {
                    // Same parse for the second parent's relationship code, feeding
                    // Parent2RelationshipBGColor through the setter.
                    Parent2RelationshipNew = Int32.TryParse(RelationshipParent2Item?.Id ?? String.Empty, out int parent2ID) ? parent2ID : 0;
                }
                else if (propertyName == "GradeLevelItem")
                {
                    // Same parse for the grade level, after which the GradeLevelNew branch
                    // compares the result with GradeLevel.
                    GradeLevelNew = Int32.TryParse(GradeLevelItem?.Id ?? String.Empty, out int gradeLevelNewID) ? gradeLevelNewID : 0;
                }
                else if (propertyName == "PreferredFirstName" || propertyName == "PreferredFirstNameNew")
                {
                    // The last compared pair. A name matching no branch, such as an identifier, a
                    // flag or a color, falls through to the event below.
                    PreferredFirstNameBGColor = PreferredFirstName == PreferredFirstNameNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
            }
            catch (Exception ex)
            {

            }
            // Runs after the branch above, so by the time listeners get this property's event, the
            // derived color and New value have already been updated and announced.
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
