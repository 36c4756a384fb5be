/*
 * Holds one household contact for a form that shows each field's stored value beside an edited
 * value, and flags which fields were changed. Most fields come in pairs, such as FirstName and
 * FirstNameNew. Every setter stores its value and calls OnPropertyChanged. That method first
 * updates the derived state for the property that changed, then raises PropertyChanged. For a
 * compared pair, it sets the matching BGColor property to IxroliaColors.EntryBoxBGColor when both
 * sides are equal and to IxroliaColors.IxroliaOrange when they differ. Picker selections (the
 * …Item properties) are turned into ids in the …New properties, which run the same comparison
 * again. Lookup lists, selections and colours carry JsonIgnore, so Newtonsoft.Json leaves them out
 * of the serialized contact.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Student360Mobile.Models
{
    /// <summary>
    /// A contact keeps its own derived state. Each colour depends only on this instance's two
    /// paired values. The linked students collection is kept as a plain reference that is never
    /// inspected here.
    /// </summary>
    public class OnlineRegistrationHouseholdParentContactsDTO : INotifyPropertyChanged
    {
        #region INotifyPropertyChanged
        /// <summary>
        /// Raised once per setter call, after OnPropertyChanged has applied any derived update. A
        /// derived colour change therefore reaches subscribers before the notification for the
        /// value that caused it.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Runs a dispatch on the property name: a compared field recolours its pair, and a picker
        /// item writes its id into the …New field. These writes go through property setters, so the
        /// method re-enters itself. Example: setting LastNameNew runs the LastName branch, which
        /// assigns LastNameBGColor. That setter calls back in, matches no branch, and raises
        /// PropertyChanged("LastNameBGColor"). Control then returns and raises
        /// PropertyChanged("LastNameNew"). Names that match no branch, such as Id, only raise the
        /// event.
        /// </summary>
        void OnPropertyChanged([CallerMemberName]string propertyName = "")
        {
            // Any exception from the derived updates is caught and discarded. The event at the end
            // is still raised for the property that was set, even if its colour was not refreshed.
            try
            {
                // Comparisons use string equality, which is ordinal and case-sensitive, and a null
                // is not equal to an empty string. Example: FirstName "Ann" and FirstNameNew "ann"
                // give orange. FirstName null and FirstNameNew "" also give orange. "Ann" and
                // "Ann" give the entry box colour.
                if (propertyName == "FirstName" || propertyName == "FirstNameNew")
                {
                    // Both sides are read after the new value has been stored, so it does not
                    // matter which side of the pair was assigned. Before either side has been set,
                    // the colour keeps its field default.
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
                else if (propertyName == "HomePhone" || propertyName == "HomePhoneNew")
                {
                    HomePhoneBGColor = HomePhone == HomePhoneNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "HomePhoneUnlisted" || propertyName == "HomePhoneUnlistedNew")
                {
                    // Same rule applied to two bools. The colour is orange only when the unlisted
                    // flag on the stored value and on the edited value differ.
                    HomePhoneUnlistedBGColor = HomePhoneUnlisted == HomePhoneUnlistedNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "WorkPhone" || propertyName == "WorkPhoneNew")
                {
                    WorkPhoneBGColor = WorkPhone == WorkPhoneNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "WorkPhoneExt" || propertyName == "WorkPhoneExtNew")
                {
                    WorkPhoneExtBGColor = WorkPhoneExt == WorkPhoneExtNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "CellPhone" || propertyName == "CellPhoneNew")
                {
                    CellPhoneBGColor = CellPhone == CellPhoneNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "EmergencyPhone" || propertyName == "EmergencyPhoneNew")
                {
                    EmergencyPhoneBGColor = EmergencyPhone == EmergencyPhoneNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "EmailAddress" || propertyName == "EmailAddressNew")
                {
                    // The email pair writes EmailBGColor, and the work email pair writes
                    // WorkEmailBGColor. These colour names do not follow the property names, so
                    // renaming either side needs care.
                    EmailBGColor = EmailAddress == EmailAddressNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "WorkEmailAddress" || propertyName == "WorkEmailAddressNew")
                {
                    WorkEmailBGColor = WorkEmailAddress == WorkEmailAddressNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "Employer" || propertyName == "EmployerNew")
                {
                    EmployerBGColor = Employer == EmployerNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "MaritalStatus" || propertyName == "MaritalStatusNew")
                {
                    // The one comparison with an extra rule. A stored "0" paired with an empty
                    // edited value counts as unchanged. Example: MaritalStatus "0" with
                    // MaritalStatusItem cleared to null gives MaritalStatusNew "", so the colour
                    // stays the entry box colour. MaritalStatus "0" with MaritalStatusNew "2"
                    // gives orange. Any other pair must match exactly.
                    MaritalStatusBGColor = (MaritalStatus == MaritalStatusNew || (MaritalStatus == "0" && MaritalStatusNew == "")) ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "Relationship" || propertyName == "RelationshipNew")
                {
                    // Unlike marital status, no empty-value rule applies here. A stored
                    // relationship with a cleared selection always shows orange.
                    RelationshipBGColor = Relationship == RelationshipNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "PrimarySpokenLanguage" || propertyName == "PrimarySpokenLanguageNew")
                {
                    PrimarySpokenLanguageBGColor = PrimarySpokenLanguage == PrimarySpokenLanguageNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "PrimaryWrittenLanguage" || propertyName == "PrimaryWrittenLanguageNew")
                {
                    PrimaryWrittenLanguageBGColor = PrimaryWrittenLanguage == PrimaryWrittenLanguageNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "MaritalStatusItem")
                {
                    // Translates the selected lookup entry into its Id, or "" when the selection
                    // is null. Assigning MaritalStatusNew re-enters this method and runs the
                    // marital status comparison above. A single selection therefore updates both
                    // the edited id and its colour.
                    MaritalStatusNew = MaritalStatusItem?.Id ?? string.Empty;
                }
                else if (propertyName == "RelationshipItem")
                {
                    // Same translation for relationship. A null item writes "", which is never
                    // equal to a non-empty stored Relationship.
                    RelationshipNew = RelationshipItem?.Id ?? string.Empty;
                }
                else if (propertyName == "LanguageSpokenItem")
                {
                    // The spoken and written language pickers each write only their own …New id.
                    // Each then recolours through its own branch.
                    PrimarySpokenLanguageNew = LanguageSpokenItem?.Id ?? string.Empty;
                }
                else if (propertyName == "LanguageWrittenItem")
                {
                    PrimaryWrittenLanguageNew = LanguageWrittenItem?.Id ?? string.Empty;
                }
                else if (propertyName == "CallingOrderItem")
                {
                    // The calling order picker feeds CallingSequenceNew. That assignment runs the
                    // CallingSequence branch below, which sets CallingSequenceBGColor.
                    CallingSequenceNew = CallingOrderItem?.Id ?? string.Empty;
                }
                else if (propertyName == "CallingSequence" || propertyName == "CallingSequenceNew")
                {
                    // The comparison branch for calling order comes after the item branches, but
                    // the order does not matter. Each call matches exactly one name, and the
                    // nested call for CallingSequenceNew is a separate pass.
                    CallingSequenceBGColor = CallingSequence == CallingSequenceNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
            }
            catch(Exception)
            {

            }
            // Raised for every property name, including the BGColor properties set inside the
            // branches.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion


        /// <summary>
        /// Raised through OnPropertyChanged like the other flags, but no branch reads it. It
        /// affects no derived colour.
        /// </summary>
        private bool _EmergencySequenceEnabled = false;
        public bool EmergencySequenceEnabled
        {
            get
            {
                return _EmergencySequenceEnabled;
            }
            set
            {
                _EmergencySequenceEnabled = value;
                OnPropertyChanged(nameof(EmergencySequenceEnabled));
            }
        }

        /// <summary>
        /// Id and PeopleId are plain stored numbers with notification. Nothing in this class
        /// derives from them.
        /// </summary>
        private int _Id = 0;
        public int Id
        {
            get
            {
                return _Id;
            }
            set
            {
                _Id = value;
                OnPropertyChanged(nameof(Id));
            }
        }

        private int _PeopleId = 0;
        public int PeopleId
        {
            get
            {
                return _PeopleId;
            }
            set
            {
                _PeopleId = value;
                OnPropertyChanged(nameof(PeopleId));
            }
        }

        /// <summary>
        /// RemoveContact and NewAddMode are stored and notified only. Any meaning they carry is
        /// applied by the code that reads them.
        /// </summary>
        private bool _RemoveContact = false;
        public bool RemoveContact
        {
            get
            {
                return _RemoveContact;
            }
            set
            {
                _RemoveContact = value;
                OnPropertyChanged(nameof(RemoveContact));
            }
        }

        private bool _NewAddMode = false;
        public bool NewAddMode
        {
            get
            {
                return _NewAddMode;
            }
            set
            {
                _NewAddMode = value;
                OnPropertyChanged(nameof(NewAddMode));
            }
        }

        private string _GroupIdentifier;
        public string GroupIdentifier
        {
            get
            {
                return _GroupIdentifier;
            }
            set
            {
                _GroupIdentifier = value;
                OnPropertyChanged(nameof(GroupIdentifier));
            }
        }

        /// <summary>
        /// Stored side of the first name pair. A change here recolours FirstNameBGColor against
        /// FirstNameNew.
        /// </summary>
        private string _FirstName;
        public string FirstName
        {
            get
            {
                return _FirstName;
            }
            set
            {
                _FirstName = value;
                OnPropertyChanged(nameof(FirstName));
            }
        }

        private string _MiddleName;
        public string MiddleName
        {
            get
            {
                return _MiddleName;
            }
            set
            {
                _MiddleName = value;
                OnPropertyChanged(nameof(MiddleName));
            }
        }

        private string _LastName;
        public string LastName
        {
            get
            {
                return _LastName;
            }
            set
            {
                _LastName = value;
                OnPropertyChanged(nameof(LastName));
            }
        }

        /// <summary>
        /// Stored relationship id. It is compared with RelationshipNew, which is filled from
        /// RelationshipItem.
        /// </summary>
        private string _Relationship;
        public string Relationship
        {
            get
            {
                return _Relationship;
            }
            set
            {
                _Relationship = value;
                OnPropertyChanged(nameof(Relationship));
            }
        }

        private string _HomePhone;
        public string HomePhone
        {
            get
            {
                return _HomePhone;
            }
            set
            {
                _HomePhone = value;
                OnPropertyChanged(nameof(HomePhone));
            }
        }

        /// <summary>
        /// Stored side of a bool pair, compared with HomePhoneUnlistedNew. Both start false, so
        /// they compare equal until one is set.
        /// </summary>
        private bool _HomePhoneUnlisted = false;
        public bool HomePhoneUnlisted
        {
            get
            {
                return _HomePhoneUnlisted;
            }
            set
            {
                _HomePhoneUnlisted = value;
                OnPropertyChanged(nameof(HomePhoneUnlisted));
            }
        }

        private string _WorkPhone;
        public string WorkPhone
        {
            get
            {
                return _WorkPhone;
            }
            set
            {
                _WorkPhone = value;
                OnPropertyChanged(nameof(WorkPhone));
            }
        }

        private string _WorkPhoneExt;
        public string WorkPhoneExt
        {
            get
            {
                return _WorkPhoneExt;
            }
            set
            {
                _WorkPhoneExt = value;
                OnPropertyChanged(nameof(WorkPhoneExt));
            }
        }

        private string _CellPhone;
        public string CellPhone
        {
            get
            {
                return _CellPhone;
            }
            set
            {
                _CellPhone = value;
                OnPropertyChanged(nameof(CellPhone));
            }
        }

        private string _EmergencyPhone;
        public string EmergencyPhone
        {
            get
            {
                return _EmergencyPhone;
            }
            set
            {
                _EmergencyPhone = value;
                OnPropertyChanged(nameof(EmergencyPhone));
            }
        }

        /// <summary>
        /// Stored marital status id. The value "0" has the special match with an empty edited value
        /// in OnPropertyChanged.
        /// </summary>
        private string _MaritalStatus;
        public string MaritalStatus
        {
            get
            {
                return _MaritalStatus;
            }
            set
            {
                _MaritalStatus = value;
                OnPropertyChanged(nameof(MaritalStatus));
            }
        }

        private string _EmailAddress;
        public string EmailAddress
        {
            get
            {
                return _EmailAddress;
            }
            set
            {
                _EmailAddress = value;
                OnPropertyChanged(nameof(EmailAddress));
            }
        }

        private string _WorkEmailAddress;
        public string WorkEmailAddress
        {
            get
            {
                return _WorkEmailAddress;
            }
            set
            {
                _WorkEmailAddress = value;
                OnPropertyChanged(nameof(WorkEmailAddress));
            }
        }

        private string _PrimarySpokenLanguage;
        public string PrimarySpokenLanguage
        {
            get
            {
                return _PrimarySpokenLanguage;
            }
            set
            {
                _PrimarySpokenLanguage = value;
                OnPropertyChanged(nameof(PrimarySpokenLanguage));
            }
        }

        private string _PrimaryWrittenLanguage;
        public string PrimaryWrittenLanguage
        {
            get
            {
                return _PrimaryWrittenLanguage;
            }
            set
            {
                _PrimaryWrittenLanguage = value;
                OnPropertyChanged(nameof(PrimaryWrittenLanguage));
            }
        }

        private string _Employer;
        public string Employer
        {
            get
            {
                return _Employer;
            }
            set
            {
                _Employer = value;
                OnPropertyChanged(nameof(Employer));
            }
        }


        /// <summary>
        /// Lookup source for the relationship picker. It is excluded from JSON, and replacing it
        /// does not change RelationshipItem or RelationshipNew.
        /// </summary>
        private List<LookUpData> _RelationshipList;
        [JsonIgnore]
        public List<LookUpData> RelationshipList
        {
            get
            {
                return _RelationshipList;
            }
            set
            {
                _RelationshipList = value;
                OnPropertyChanged(nameof(RelationshipList));
            }
        }

        /// <summary>
        /// Current relationship selection. Assigning it, including null, overwrites RelationshipNew
        /// with the selection's Id or "".
        /// </summary>
        private LookUpData _RelationshipItem;
        [JsonIgnore]
        public LookUpData RelationshipItem
        {
            get
            {
                return _RelationshipItem;
            }
            set
            {
                _RelationshipItem = value;
                OnPropertyChanged(nameof(RelationshipItem));
            }
        }

        private List<LookUpData> _MaritalStatusList;
        [JsonIgnore]
        public List<LookUpData> MaritalStatusList
        {
            get
            {
                return _MaritalStatusList;
            }
            set
            {
                _MaritalStatusList = value;
                OnPropertyChanged(nameof(MaritalStatusList));
            }
        }

        /// <summary>
        /// Setting this writes MaritalStatusNew and then recolours marital status. Setting
        /// MaritalStatusNew directly skips the item but still recolours.
        /// </summary>
        private LookUpData _MaritalStatusItem;
        [JsonIgnore]
        public LookUpData MaritalStatusItem
        {
            get
            {
                return _MaritalStatusItem;
            }
            set
            {
                _MaritalStatusItem = value;
                OnPropertyChanged(nameof(MaritalStatusItem));
            }
        }



        /// <summary>
        /// Lookup source for the calling order picker, paired with CallingOrderItem.
        /// </summary>
        private List<LookUpData> _CallingOrderList;
        [JsonIgnore]
        public List<LookUpData> CallingOrderList
        {
            get
            {
                return _CallingOrderList;
            }
            set
            {
                _CallingOrderList = value;
                OnPropertyChanged(nameof(CallingOrderList));
            }
        }



        /// <summary>
        /// The backing fields for the two language lists are declared after these properties. Their
        /// position has no effect on behaviour.
        /// </summary>
        [JsonIgnore]
        public List<LookUpData> LanguageSpokenList
        {
            get
            {
                return _LanguageSpokenList;
            }
            set
            {
                _LanguageSpokenList = value;
                OnPropertyChanged(nameof(LanguageSpokenList));
            }
        }
        [JsonIgnore]
        public List<LookUpData> LanguageWrittenList
        {
            get
            {
                return _LanguageWrittenList;
            }
            set
            {
                _LanguageWrittenList = value;
                OnPropertyChanged(nameof(LanguageWrittenList));
            }
        }

        /// <summary>
        /// Backing fields for the language lookup lists. They stay null until the lists are
        /// assigned.
        /// </summary>
        private List<LookUpData> _LanguageSpokenList;
        private List<LookUpData> _LanguageWrittenList;

        /// <summary>
        /// Selecting a spoken language writes PrimarySpokenLanguageNew, and selecting a written
        /// language writes PrimaryWrittenLanguageNew.
        /// </summary>
        private LookUpData _LanguageSpokenItem;
        [JsonIgnore]
        public LookUpData LanguageSpokenItem
        {
            get
            {
                return _LanguageSpokenItem;
            }
            set
            {
                _LanguageSpokenItem = value;
                OnPropertyChanged(nameof(LanguageSpokenItem));
            }
        }

        private LookUpData _LanguageWrittenItem;
        [JsonIgnore]
        public LookUpData LanguageWrittenItem
        {
            get
            {
                return _LanguageWrittenItem;
            }
            set
            {
                _LanguageWrittenItem = value;
                OnPropertyChanged(nameof(LanguageWrittenItem));
            }
        }

        /// <summary>
        /// Current calling order selection. A null selection writes "" into CallingSequenceNew.
        /// </summary>
        private LookUpData _CallingOrderItem;
        [JsonIgnore]
        public LookUpData CallingOrderItem
        {
            get
            {
                return _CallingOrderItem;
            }
            set
            {
                _CallingOrderItem = value;
                OnPropertyChanged(nameof(CallingOrderItem));
            }
        }

        /// <summary>
        /// Edited side of the first name pair. Each assignment compares it with FirstName and
        /// recolours FirstNameBGColor.
        /// </summary>
        private string _FirstNameNew;
        public string FirstNameNew
        {
            get
            {
                return _FirstNameNew;
            }
            set
            {
                _FirstNameNew = value;
                OnPropertyChanged(nameof(FirstNameNew));
            }
        }

        private string _MiddleNameNew;
        public string MiddleNameNew
        {
            get
            {
                return _MiddleNameNew;
            }
            set
            {
                _MiddleNameNew = value;
                OnPropertyChanged(nameof(MiddleNameNew));
            }
        }

        private string _LastNameNew;
        public string LastNameNew
        {
            get
            {
                return _LastNameNew;
            }
            set
            {
                _LastNameNew = value;
                OnPropertyChanged(nameof(LastNameNew));
            }
        }

        /// <summary>
        /// Usually written by the RelationshipItem branch rather than directly. Either path
        /// recolours RelationshipBGColor.
        /// </summary>
        private string _RelationshipNew;
        public string RelationshipNew
        {
            get
            {
                return _RelationshipNew;
            }
            set
            {
                _RelationshipNew = value;
                OnPropertyChanged(nameof(RelationshipNew));
            }
        }

        private string _HomePhoneNew;
        public string HomePhoneNew
        {
            get
            {
                return _HomePhoneNew;
            }
            set
            {
                _HomePhoneNew = value;
                OnPropertyChanged(nameof(HomePhoneNew));
            }
        }

        /// <summary>
        /// Edited side of the unlisted flag. It is compared by bool equality with
        /// HomePhoneUnlisted.
        /// </summary>
        private bool _HomePhoneUnlistedNew = false;
        public bool HomePhoneUnlistedNew
        {
            get
            {
                return _HomePhoneUnlistedNew;
            }
            set
            {
                _HomePhoneUnlistedNew = value;
                OnPropertyChanged(nameof(HomePhoneUnlistedNew));
            }
        }

        private string _WorkPhoneNew;
        public string WorkPhoneNew
        {
            get
            {
                return _WorkPhoneNew;
            }
            set
            {
                _WorkPhoneNew = value;
                OnPropertyChanged(nameof(WorkPhoneNew));
            }
        }

        private string _WorkPhoneExtNew;
        public string WorkPhoneExtNew
        {
            get
            {
                return _WorkPhoneExtNew;
            }
            set
            {
                _WorkPhoneExtNew = value;
                OnPropertyChanged(nameof(WorkPhoneExtNew));
            }
        }

        private string _CellPhoneNew;
        public string CellPhoneNew
        {
            get
            {
                return _CellPhoneNew;
            }
            set
            {
                _CellPhoneNew = value;
                OnPropertyChanged(nameof(CellPhoneNew));
            }
        }

        private string _EmergencyPhoneNew;
        public string EmergencyPhoneNew
        {
            get
            {
                return _EmergencyPhoneNew;
            }
            set
            {
                _EmergencyPhoneNew = value;
                OnPropertyChanged(nameof(EmergencyPhoneNew));
            }
        }

        /// <summary>
        /// Holds the selected marital status id, or "" after the selection is cleared. Compared
        /// with MaritalStatus under the "0" rule.
        /// </summary>
        private string _MaritalStatusNew;
        public string MaritalStatusNew
        {
            get
            {
                return _MaritalStatusNew;
            }
            set
            {
                _MaritalStatusNew = value;
                OnPropertyChanged(nameof(MaritalStatusNew));
            }
        }

        private string _EmailAddressNew;
        public string EmailAddressNew
        {
            get
            {
                return _EmailAddressNew;
            }
            set
            {
                _EmailAddressNew = value;
                OnPropertyChanged(nameof(EmailAddressNew));
            }
        }

        private string _WorkEmailAddressNew;
        public string WorkEmailAddressNew
        {
            get
            {
                return _WorkEmailAddressNew;
            }
            set
            {
                _WorkEmailAddressNew = value;
                OnPropertyChanged(nameof(WorkEmailAddressNew));
            }
        }

        private string _PrimarySpokenLanguageNew;
        public string PrimarySpokenLanguageNew
        {
            get
            {
                return _PrimarySpokenLanguageNew;
            }
            set
            {
                _PrimarySpokenLanguageNew = value;
                OnPropertyChanged(nameof(PrimarySpokenLanguageNew));
            }
        }

        private string _PrimaryWrittenLanguageNew;
        public string PrimaryWrittenLanguageNew
        {
            get
            {
                return _PrimaryWrittenLanguageNew;
            }
            set
            {
                _PrimaryWrittenLanguageNew = value;
                OnPropertyChanged(nameof(PrimaryWrittenLanguageNew));
            }
        }

        private string _EmployerNew;
        public string EmployerNew
        {
            get
            {
                return _EmployerNew;
            }
            set
            {
                _EmployerNew = value;
                OnPropertyChanged(nameof(EmployerNew));
            }
        }

        /// <summary>
        /// This flag and the other New bools that follow have no branch in OnPropertyChanged. These
        /// are PrimaryContactNew, LivesWithNew, EmergencyContactNew, IsGuardianNew, CanPickUpNew,
        /// HasCustodyNew and RestrictedNew. Changing them only raises PropertyChanged, with no
        /// colour update.
        /// </summary>
        private bool _PrimaryContactNew = false;
        public bool PrimaryContactNew
        {
            get
            {
                return _PrimaryContactNew;
            }
            set
            {
                _PrimaryContactNew = value;
                OnPropertyChanged(nameof(PrimaryContactNew));
            }
        }

        /// <summary>
        /// Stored and edited LivesWith values are kept separately but never compared here. No
        /// LivesWith colour exists.
        /// </summary>
        private bool _LivesWith = false;
        public bool LivesWith
        {
            get
            {
                return _LivesWith;
            }
            set
            {
                _LivesWith = value;
                OnPropertyChanged(nameof(LivesWith));
            }
        }

        private bool _LivesWithNew = false;
        public bool LivesWithNew
        {
            get
            {
                return _LivesWithNew;
            }
            set
            {
                _LivesWithNew = value;
                OnPropertyChanged(nameof(LivesWithNew));
            }
        }

        private bool _EmergencyContactNew = false;
        public bool EmergencyContactNew
        {
            get
            {
                return _EmergencyContactNew;
            }
            set
            {
                _EmergencyContactNew = value;
                OnPropertyChanged(nameof(EmergencyContactNew));
            }
        }

        /// <summary>
        /// Stored emergency contact flag. Like the other role flags, it only notifies.
        /// </summary>
        private bool _EmergencyContact = false;
        public bool EmergencyContact
        {
            get
            {
                return _EmergencyContact;
            }
            set
            {
                _EmergencyContact = value;
                OnPropertyChanged(nameof(EmergencyContact));
            }
        }

        /// <summary>
        /// Edited calling order id, usually written by the CallingOrderItem branch. It is compared
        /// as a string with CallingSequence.
        /// </summary>
        private string _CallingSequenceNew;
        public string CallingSequenceNew
        {
            get
            {
                return _CallingSequenceNew;
            }
            set
            {
                _CallingSequenceNew = value;
                OnPropertyChanged(nameof(CallingSequenceNew));
            }
        }

        /// <summary>
        /// Stored calling order, kept as a string. Equality with the edited id is exact, so a value
        /// that differs in text from the lookup Id shows orange.
        /// </summary>
        private string _CallingSequence;
        public string CallingSequence
        {
            get
            {
                return _CallingSequence;
            }
            set
            {
                _CallingSequence = value;
                OnPropertyChanged(nameof(CallingSequence));
            }
        }


        private bool _IsGuardianNew = false;
        public bool IsGuardianNew
        {
            get
            {
                return _IsGuardianNew;
            }
            set
            {
                _IsGuardianNew = value;
                OnPropertyChanged(nameof(IsGuardianNew));
            }
        }

        private bool _IsGuardian = false;
        public bool IsGuardian
        {
            get
            {
                return _IsGuardian;
            }
            set
            {
                _IsGuardian = value;
                OnPropertyChanged(nameof(IsGuardian));
            }
        }

        private bool _CanPickUpNew = false;
        public bool CanPickUpNew
        {
            get
            {
                return _CanPickUpNew;
            }
            set
            {
                _CanPickUpNew = value;
                OnPropertyChanged(nameof(CanPickUpNew));
            }
        }

        private bool _CanPickUp = false;
        public bool CanPickUp
        {
            get
            {
                return _CanPickUp;
            }
            set
            {
                _CanPickUp = value;
                OnPropertyChanged(nameof(CanPickUp));
            }
        }


        /// <summary>
        /// HasCustodyNew and RestrictedNew have no stored counterpart in this class. Only their
        /// edited values are held.
        /// </summary>
        private bool _HasCustodyNew = false;
        public bool HasCustodyNew
        {
            get
            {
                return _HasCustodyNew;
            }
            set
            {
                _HasCustodyNew = value;
                OnPropertyChanged(nameof(HasCustodyNew));
            }
        }

        private bool _RestrictedNew = false;
        public bool RestrictedNew
        {
            get
            {
                return _RestrictedNew;
            }
            set
            {
                _RestrictedNew = value;
                OnPropertyChanged(nameof(RestrictedNew));
            }
        }

        /// <summary>
        /// Integer sequence, separate from the string CallingSequence. Nothing here links the two.
        /// </summary>
        private int _Sequence = 0;
        public int Sequence
        {
            get
            {
                return _Sequence;
            }
            set
            {
                _Sequence = value;
                OnPropertyChanged(nameof(Sequence));
            }
        }

        /// <summary>
        /// Display name and relationship description are stored values. They are not built from the
        /// name or relationship fields and do not change when those fields change.
        /// </summary>
        private string _FullDisplayName;
        public string FullDisplayName
        {
            get
            {
                return _FullDisplayName;
            }
            set
            {
                _FullDisplayName = value;
                OnPropertyChanged(nameof(FullDisplayName));
            }
        }

        private string _RelationshipDescription;
        public string RelationshipDescription
        {
            get
            {
                return _RelationshipDescription;
            }
            set
            {
                _RelationshipDescription = value;
                OnPropertyChanged(nameof(RelationshipDescription));
            }
        }



        /// <summary>
        /// Students linked to this contact. Assigning a new collection raises a notification, but
        /// changes inside the collection do not.
        /// </summary>
        private IEnumerable<OnlineRegistrationHouseholdParentLinkedStudentsDTO> _OnlineRegistrationHouseholdParentLinkedStudents;
        public IEnumerable<OnlineRegistrationHouseholdParentLinkedStudentsDTO> OnlineRegistrationHouseholdParentLinkedStudents
        {
            get
            {
                return _OnlineRegistrationHouseholdParentLinkedStudents;
            }
            set
            {
                _OnlineRegistrationHouseholdParentLinkedStudents = value;
                OnPropertyChanged(nameof(OnlineRegistrationHouseholdParentLinkedStudents));
            }
        }

        /// <summary>
        /// Derived colour, excluded from JSON. A value set directly is replaced the next time
        /// FirstName or FirstNameNew is assigned.
        /// </summary>
        private Color _FirstNameBGColor;
        [JsonIgnore]
        public Color FirstNameBGColor
        {
            get
            {
                return _FirstNameBGColor;
            }
            set
            {
                _FirstNameBGColor = value;
                OnPropertyChanged(nameof(FirstNameBGColor));
            }
        }

        private Color _MiddleNameBGColor;
        [JsonIgnore]
        public Color MiddleNameBGColor
        {
            get
            {
                return _MiddleNameBGColor;
            }
            set
            {
                _MiddleNameBGColor = value;
                OnPropertyChanged(nameof(MiddleNameBGColor));
            }
        }

        private Color _LastNameBGColor;
        [JsonIgnore]
        public Color LastNameBGColor
        {
            get
            {
                return _LastNameBGColor;
            }
            set
            {
                _LastNameBGColor = value;
                OnPropertyChanged(nameof(LastNameBGColor));
            }
        }

        private Color _RelationshipBGColor;
        [JsonIgnore]
        public Color RelationshipBGColor
        {
            get
            {
                return _RelationshipBGColor;
            }
            set
            {
                _RelationshipBGColor = value;
                OnPropertyChanged(nameof(RelationshipBGColor));
            }
        }

        private Color _HomePhoneBGColor;
        [JsonIgnore]
        public Color HomePhoneBGColor
        {
            get
            {
                return _HomePhoneBGColor;
            }
            set
            {
                _HomePhoneBGColor = value;
                OnPropertyChanged(nameof(HomePhoneBGColor));
            }
        }

        private Color _HomePhoneUnlistedBGColor;
        [JsonIgnore]
        public Color HomePhoneUnlistedBGColor
        {
            get
            {
                return _HomePhoneUnlistedBGColor;
            }
            set
            {
                _HomePhoneUnlistedBGColor = value;
                OnPropertyChanged(nameof(HomePhoneUnlistedBGColor));
            }
        }

        private Color _WorkPhoneBGColor;
        [JsonIgnore]
        public Color WorkPhoneBGColor
        {
            get
            {
                return _WorkPhoneBGColor;
            }
            set
            {
                _WorkPhoneBGColor = value;
                OnPropertyChanged(nameof(WorkPhoneBGColor));
            }
        }

        private Color _WorkPhoneExtBGColor;
        [JsonIgnore]
        public Color WorkPhoneExtBGColor
        {
            get
            {
                return _WorkPhoneExtBGColor;
            }
            set
            {
                _WorkPhoneExtBGColor = value;
                OnPropertyChanged(nameof(WorkPhoneExtBGColor));
            }
        }

        private Color _CellPhoneBGColor;
        [JsonIgnore]
        public Color CellPhoneBGColor
        {
            get
            {
                return _CellPhoneBGColor;
            }
            set
            {
                _CellPhoneBGColor = value;
                OnPropertyChanged(nameof(CellPhoneBGColor));
            }
        }

        private Color _EmergencyPhoneBGColor;
        [JsonIgnore]
        public Color EmergencyPhoneBGColor
        {
            get
            {
                return _EmergencyPhoneBGColor;
            }
            set
            {
                _EmergencyPhoneBGColor = value;
                OnPropertyChanged(nameof(EmergencyPhoneBGColor));
            }
        }

        /// <summary>
        /// Set by the marital status comparison, which treats a stored "0" and an empty edited
        /// value as a match.
        /// </summary>
        private Color _MaritalStatusBGColor;
        [JsonIgnore]
        public Color MaritalStatusBGColor
        {
            get
            {
                return _MaritalStatusBGColor;
            }
            set
            {
                _MaritalStatusBGColor = value;
                OnPropertyChanged(nameof(MaritalStatusBGColor));
            }
        }

        private Color _PrimarySpokenLanguageBGColor;
        [JsonIgnore]
        public Color PrimarySpokenLanguageBGColor
        {
            get
            {
                return _PrimarySpokenLanguageBGColor;
            }
            set
            {
                _PrimarySpokenLanguageBGColor = value;
                OnPropertyChanged(nameof(PrimarySpokenLanguageBGColor));
            }
        }

        private Color _PrimaryWrittenLanguageBGColor;
        [JsonIgnore]
        public Color PrimaryWrittenLanguageBGColor
        {
            get
            {
                return _PrimaryWrittenLanguageBGColor;
            }
            set
            {
                _PrimaryWrittenLanguageBGColor = value;
                OnPropertyChanged(nameof(PrimaryWrittenLanguageBGColor));
            }
        }

        private Color _EmailBGColor;
        [JsonIgnore]
        public Color EmailBGColor
        {
            get
            {
                return _EmailBGColor;
            }
            set
            {
                _EmailBGColor = value;
                OnPropertyChanged(nameof(EmailBGColor));
            }
        }

        private Color _WorkEmailBGColor;
        [JsonIgnore]
        public Color WorkEmailBGColor
        {
            get
            {
                return _WorkEmailBGColor;
            }
            set
            {
                _WorkEmailBGColor = value;
                OnPropertyChanged(nameof(WorkEmailBGColor));
            }
        }

        private Color _EmployerBGColor;
        [JsonIgnore]
        public Color EmployerBGColor
        {
            get
            {
                return _EmployerBGColor;
            }
            set
            {
                _EmployerBGColor = value;
                OnPropertyChanged(nameof(EmployerBGColor));
            }
        }


        /// <summary>
        /// DeleteContactDisabled and LinkStudentDisabled are excluded from JSON. They only hold a
        /// flag and notify; nothing in this class sets them.
        /// </summary>
        private bool _DeleteContactDisabled = false;
        [JsonIgnore]
        public bool DeleteContactDisabled
        {
            get
            {
                return _DeleteContactDisabled;
            }
            set
            {
                _DeleteContactDisabled = value;
                OnPropertyChanged(nameof(DeleteContactDisabled));
            }
        }

        private bool _LinkStudentDisabled = false;
        [JsonIgnore]
        public bool LinkStudentDisabled
        {
            get
            {
                return _LinkStudentDisabled;
            }
            set
            {
                _LinkStudentDisabled = value;
                OnPropertyChanged(nameof(LinkStudentDisabled));
            }
        }

        /// <summary>
        /// Derived from CallingSequence and CallingSequenceNew. It is also refreshed indirectly
        /// whenever CallingOrderItem changes.
        /// </summary>
        private Color _CallingSequenceBGColor;
        [JsonIgnore]
        public Color CallingSequenceBGColor
        {
            get
            {
                return _CallingSequenceBGColor;
            }
            set
            {
                _CallingSequenceBGColor = value;
                OnPropertyChanged(nameof(CallingSequenceBGColor));
            }
        }

        /// <summary>
        /// Starts transparent. Its setter stores the value without calling OnPropertyChanged, so
        /// bindings are not told when it changes. Unlike the other colours, it has no JsonIgnore.
        /// </summary>
        private Color _bgColor = Color.Transparent;
        public Color BGColor { get => _bgColor; set => _bgColor = value; }
    }
}
