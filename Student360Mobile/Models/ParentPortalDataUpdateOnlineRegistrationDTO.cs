/*
 * Bindable models for online-registration review screens: a student address and one race option.
 * Each one keeps a current value and a "New" value per field. Setting either side of a pair runs
 * the private OnPropertyChanged, which compares the two and sets the matching background color:
 * the entry-box color when they are equal, the orange highlight when they differ. On the address,
 * picking an item from a lookup list copies that item's code or id into the corresponding "New"
 * field, and that in turn recolors that field. PropertyChanged is raised after any of these
 * follow-on updates, so nested notifications reach subscribers before the outer one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Xamarin.Forms;

namespace Student360Mobile.Models
{
        /// <summary>
        /// Address fields come in three parallel sets: current, "New" and "LastChange". Only
        /// current and "New" take part in coloring; the "LastChange" values are stored and
        /// announced only.
        /// </summary>
        public class OnlineRegistrationStudentAddressDTO : INotifyPropertyChanged
        {
            /// <summary>
            /// Both ids start at 0, which is also the int default. A zero value means no id was
            /// assigned.
            /// </summary>
            private int _AddressId = 0;
            private int _Id = 0;
            /// <summary>
            /// Stored and announced only; nothing in this class sorts by it or derives it.
            /// </summary>
            private int _Sequence;
            private string _GroupIdentifier;
            private string _POBox;
            private string _HouseNumber;
            private string _Direction;
            private string _StreetName;
            private string _StreetType;
            private string _ApartmentNumber;
            private string _City;
            private string _State;
            private string _ZipCode;
            private string _ZipCode2;
            private string _Country;
            private string _Phone;

            /// <summary>
            /// The side of each pair that the user edits, or that lookup selections fill in. Each
            /// one is compared with the current field of the same base name.
            /// </summary>
            private string _POBoxNew;
            private string _HouseNumberNew;
            private string _DirectionNew;
            private string _StreetNameNew;
            private string _StreetTypeNew;
            private string _ApartmentNumberNew;
            private string _CityNew;
            private string _StateNew;
            private string _ZipCodeNew;
            private string _ZipCode2New;
            private string _CountryNew;
            private string _PhoneNew;

            /// <summary>
            /// Stored and announced only. No branch of OnPropertyChanged reads them, so they never
            /// change any highlight color.
            /// </summary>
            private string _POBoxLastChange;
            private string _HouseNumberLastChange;
            private string _DirectionLastChange;
            private string _StreetNameLastChange;
            private string _StreetTypeLastChange;
            private string _ApartmentNumberLastChange;
            private string _CityLastChange;
            private string _StateLastChange;
            private string _ZipCodeLastChange;
            private string _ZipCode2LastChange;
            private string _CountryLastChange;
            private string _PhoneLastChange;

            /// <summary>
            /// These flags take part in no comparison. Setting one raises its notification but
            /// changes no other field.
            /// </summary>
            private bool _PrimaryAddress = false;
            private bool _SameAsPrimaryResidence = false;
            /// <summary>
            /// Kept beside SameAsPrimaryResidence with nothing here syncing the two. Whoever sets
            /// one decides whether the other should follow.
            /// </summary>
            private bool _SameAsPrimaryResidenceOld = false;
            private bool _SyncAddress = false;
            private bool _HideThisObject = false;

            /// <summary>
            /// Assigned only by OnPropertyChanged, when one side of the matching pair is set. Until
            /// then each holds the default Color struct value.
            /// </summary>
            private Color _POBoxBGColor;
            private Color _HouseNumberBGColor;
            private Color _DirectionBGColor;
            private Color _StreetNameBGColor;
            private Color _StreetTypeBGColor;
            private Color _ApartmentNumberBGColor;
            private Color _CityBGColor;
            private Color _StateBGColor;
            private Color _ZipCodeBGColor;
            private Color _ZipCode2BGColor;
            private Color _CountryBGColor;
            private Color _PhoneBGColor;

            /// <summary>
            /// Selected lookup entries. Setting one copies a value from it into a "New" field: Code
            /// for direction, street and county, Id for state.
            /// </summary>
            private LookUpData _DirectionListItem;
            private LookUpData _StreetListItem;
            private LookUpData _StateListItem; 
            /// <summary>
            /// Feeds CountryNew, not a field named after it. Renaming either property means
            /// updating that branch of OnPropertyChanged.
            /// </summary>
            private LookUpData _CountyListItem;
            /// <summary>
            /// Option lists for the pickers. Replacing a list neither clears nor checks the
            /// selected item, so a selection can point to an entry that is no longer in the list.
            /// </summary>
            private List<LookUpData> _DirectionList;
            private List<LookUpData> _StreetList;
            private List<LookUpData> _StateList;
            private List<LookUpData> _CountyList;

            /// <summary>
            /// Each setter here stores its value and then calls OnPropertyChanged. That call can
            /// set further properties before this property's own notification goes out.
            /// </summary>
            public int Sequence
            {
                get
                {
                    return this._Sequence;
                }
                set
                {
                    this._Sequence = value;
                    this.OnPropertyChanged("Sequence");
                }
            }
            public int Id
            {
                get
                {
                    return this._Id;
                }
                set
                {
                    this._Id = value;
                    this.OnPropertyChanged("Id");
                }
            }
            public int AddressId
            {
                get
                {
                    return this._AddressId;
                }
                set
                {
                    this._AddressId = value;
                    this.OnPropertyChanged("AddressId");
                }
            }
            public string GroupIdentifier
            {
                get
                {
                    return this._GroupIdentifier;
                }
                set
                {
                    this._GroupIdentifier = value;
                    this.OnPropertyChanged("GroupIdentifier");
                }
            }
            /// <summary>
            /// No branch reacts to this flag. Marking one address as primary does not unmark other
            /// address objects.
            /// </summary>
            public bool PrimaryAddress
            {
                get
                {
                    return this._PrimaryAddress;
                }
                set
                {
                    this._PrimaryAddress = value;
                    this.OnPropertyChanged("PrimaryAddress");
                }
            }
            /// <summary>
            /// Setting this copies no fields from another address and recolors nothing; it only
            /// announces itself.
            /// </summary>
            public bool SameAsPrimaryResidence
            {
                get
                {
                    return this._SameAsPrimaryResidence;
                }
                set
                {
                    this._SameAsPrimaryResidence = value;
                    this.OnPropertyChanged("SameAsPrimaryResidence");
                }
            }
            /// <summary>
            /// Current value of the pair. Setting it triggers the POBox branch, which recolors
            /// POBoxBGColor before the POBox notification is raised.
            /// </summary>
            public string POBox
            {
                get
                {
                    return this._POBox;
                }
                set
                {
                    this._POBox = value;
                    this.OnPropertyChanged("POBox");
                }
            }
            public string HouseNumber
            {
                get
                {
                    return this._HouseNumber;
                }
                set
                {
                    this._HouseNumber = value;
                    this.OnPropertyChanged("HouseNumber");
                }
            }
            public string Direction
            {
                get
                {
                    return this._Direction;
                }
                set
                {
                    this._Direction = value;
                    this.OnPropertyChanged("Direction");
                }
            }
            public string StreetName
            {
                get
                {
                    return this._StreetName;
                }
                set
                {
                    this._StreetName = value;
                    this.OnPropertyChanged("StreetName");
                }
            }
            public string StreetType
            {
                get
                {
                    return this._StreetType;
                }
                set
                {
                    this._StreetType = value;
                    this.OnPropertyChanged("StreetType");
                }
            }
            public string ApartmentNumber
            {
                get
                {
                    return this._ApartmentNumber;
                }
                set
                {
                    this._ApartmentNumber = value;
                    this.OnPropertyChanged("ApartmentNumber");
                }
            }
            public string City
            {
                get
                {
                    return this._City;
                }
                set
                {
                    this._City = value;
                    this.OnPropertyChanged("City");
                }
            }
            public string State
            {
                get
                {
                    return this._State;
                }
                set
                {
                    this._State = value;
                    this.OnPropertyChanged("State");
                }
            }
            public string ZipCode
            {
                get
                {
                    return this._ZipCode;
                }
                set
                {
                    this._ZipCode = value;
                    this.OnPropertyChanged("ZipCode");
                }
            }
            public string ZipCode2
            {
                get
                {
                    return this._ZipCode2;
                }
                set
                {
                    this._ZipCode2 = value;
                    this.OnPropertyChanged("ZipCode2");
                }
            }
            public string Country
            {
                get
                {
                    return this._Country;
                }
                set
                {
                    this._Country = value;
                    this.OnPropertyChanged("Country");
                }
            }
            public string Phone
            {
                get
                {
                    return this._Phone;
                }
                set
                {
                    this._Phone = value;
                    this.OnPropertyChanged("Phone");
                }
            }
            /// <summary>
            /// Setting the "New" side runs the same comparison as setting POBox. The highlight
            /// therefore stays correct whichever side of the pair is assigned last.
            /// </summary>
            public string POBoxNew
            {
                get
                {
                    return this._POBoxNew;
                }
                set
                {
                    this._POBoxNew = value;
                    this.OnPropertyChanged("POBoxNew");
                }
            }
            public string HouseNumberNew
            {
                get
                {
                    return this._HouseNumberNew;
                }
                set
                {
                    this._HouseNumberNew = value;
                    this.OnPropertyChanged("HouseNumberNew");
                }
            }
            public string DirectionNew
            {
                get
                {
                    return this._DirectionNew;
                }
                set
                {
                    this._DirectionNew = value;
                    this.OnPropertyChanged("DirectionNew");
                }
            }
            public string StreetNameNew
            {
                get
                {
                    return this._StreetNameNew;
                }
                set
                {
                    this._StreetNameNew = value;
                    this.OnPropertyChanged("StreetNameNew");
                }
            }
            public string StreetTypeNew
            {
                get
                {
                    return this._StreetTypeNew;
                }
                set
                {
                    this._StreetTypeNew = value;
                    this.OnPropertyChanged("StreetTypeNew");
                }
            }
            public string ApartmentNumberNew
            {
                get
                {
                    return this._ApartmentNumberNew;
                }
                set
                {
                    this._ApartmentNumberNew = value;
                    this.OnPropertyChanged("ApartmentNumberNew");
                }
            }
            public string CityNew
            {
                get
                {
                    return this._CityNew;
                }
                set
                {
                    this._CityNew = value;
                    this.OnPropertyChanged("CityNew");
                }
            }
            public string StateNew
            {
                get
                {
                    return this._StateNew;
                }
                set
                {
                    this._StateNew = value;
                    this.OnPropertyChanged("StateNew");
                }
            }
            public string ZipCodeNew
            {
                get
                {
                    return this._ZipCodeNew;
                }
                set
                {
                    this._ZipCodeNew = value;
                    this.OnPropertyChanged("ZipCodeNew");
                }
            }
            public string ZipCode2New
            {
                get
                {
                    return this._ZipCode2New;
                }
                set
                {
                    this._ZipCode2New = value;
                    this.OnPropertyChanged("ZipCode2New");
                }
            }
            public string CountryNew
            {
                get
                {
                    return this._CountryNew;
                }
                set
                {
                    this._CountryNew = value;
                    this.OnPropertyChanged("CountryNew");
                }
            }
            public string PhoneNew
            {
                get
                {
                    return this._PhoneNew;
                }
                set
                {
                    this._PhoneNew = value;
                    this.OnPropertyChanged("PhoneNew");
                }
            }
            /// <summary>
            /// Not compared with anything. Changing it leaves POBoxBGColor as it is.
            /// </summary>
            public string POBoxLastChange
            {
                get
                {
                    return this._POBoxLastChange;
                }
                set
                {
                    this._POBoxLastChange = value;
                    this.OnPropertyChanged("POBoxLastChange");
                }
            }
            public string HouseNumberLastChange
            {
                get
                {
                    return this._HouseNumberLastChange;
                }
                set
                {
                    this._HouseNumberLastChange = value;
                    this.OnPropertyChanged("HouseNumberLastChange");
                }
            }
            public string DirectionLastChange
            {
                get
                {
                    return this._DirectionLastChange;
                }
                set
                {
                    this._DirectionLastChange = value;
                    this.OnPropertyChanged("DirectionLastChange");
                }
            }
            public string StreetNameLastChange
            {
                get
                {
                    return this._StreetNameLastChange;
                }
                set
                {
                    this._StreetNameLastChange = value;
                    this.OnPropertyChanged("StreetNameLastChange");
                }
            }
            public string StreetTypeLastChange
            {
                get
                {
                    return this._StreetTypeLastChange;
                }
                set
                {
                    this._StreetTypeLastChange = value;
                    this.OnPropertyChanged("StreetTypeLastChange");
                }
            }
            public string ApartmentNumberLastChange
            {
                get
                {
                    return this._ApartmentNumberLastChange;
                }
                set
                {
                    this._ApartmentNumberLastChange = value;
                    this.OnPropertyChanged("ApartmentNumberLastChange");
                }
            }
            public string CityLastChange
            {
                get
                {
                    return this._CityLastChange;
                }
                set
                {
                    this._CityLastChange = value;
                    this.OnPropertyChanged("CityLastChange");
                }
            }
            public string StateLastChange
            {
                get
                {
                    return this._StateLastChange;
                }
                set
                {
                    this._StateLastChange = value;
                    this.OnPropertyChanged("StateLastChange");
                }
            }
            public string ZipCodeLastChange
            {
                get
                {
                    return this._ZipCodeLastChange;
                }
                set
                {
                    this._ZipCodeLastChange = value;
                    this.OnPropertyChanged("ZipCodeLastChange");
                }
            }
            public string ZipCode2LastChange
            {
                get
                {
                    return this._ZipCode2LastChange;
                }
                set
                {
                    this._ZipCode2LastChange = value;
                    this.OnPropertyChanged("ZipCode2LastChange");
                }
            }
            public string CountryLastChange
            {
                get
                {
                    return this._CountryLastChange;
                }
                set
                {
                    this._CountryLastChange = value;
                    this.OnPropertyChanged("CountryLastChange");
                }
            }
            public string PhoneLastChange
            {
                get
                {
                    return this._PhoneLastChange;
                }
                set
                {
                    this._PhoneLastChange = value;
                    this.OnPropertyChanged("PhoneLastChange");
                }
            }
            /// <summary>
            /// A plain flag; setting it copies no address fields.
            /// </summary>
            public bool SyncAddress
            {
                get
                {
                    return this._SyncAddress;
                }
                set
                {
                    this._SyncAddress = value;
                    this.OnPropertyChanged("SyncAddress");
                }
            }
            /// <summary>
            /// Setting it calls OnPropertyChanged("POBoxBGColor"), which matches no branch and only
            /// raises the event. Recoloring therefore stops after one nested step.
            /// </summary>
            public Color POBoxBGColor
            {
                get
                {
                    return this._POBoxBGColor;
                }
                set
                {
                    this._POBoxBGColor = value;
                    this.OnPropertyChanged("POBoxBGColor");
                }
            }
            public Color HouseNumberBGColor
            {
                get
                {
                    return this._HouseNumberBGColor;
                }
                set
                {
                    this._HouseNumberBGColor = value;
                    this.OnPropertyChanged("HouseNumberBGColor");
                }
            }
            public Color DirectionBGColor
            {
                get
                {
                    return this._DirectionBGColor;
                }
                set
                {
                    this._DirectionBGColor = value;
                    this.OnPropertyChanged("DirectionBGColor");
                }
            }
            public Color StreetNameBGColor
            {
                get
                {
                    return this._StreetNameBGColor;
                }
                set
                {
                    this._StreetNameBGColor = value;
                    this.OnPropertyChanged("StreetNameBGColor");
                }
            }
            public Color StreetTypeBGColor
            {
                get
                {
                    return this._StreetTypeBGColor;
                }
                set
                {
                    this._StreetTypeBGColor = value;
                    this.OnPropertyChanged("StreetTypeBGColor");
                }
            }
            public Color ApartmentNumberBGColor
            {
                get
                {
                    return this._ApartmentNumberBGColor;
                }
                set
                {
                    this._ApartmentNumberBGColor = value;
                    this.OnPropertyChanged("ApartmentNumberBGColor");
                }
            }
            public Color CityBGColor
            {
                get
                {
                    return this._CityBGColor;
                }
                set
                {
                    this._CityBGColor = value;
                    this.OnPropertyChanged("CityBGColor");
                }
            }
            public Color StateBGColor
            {
                get
                {
                    return this._StateBGColor;
                }
                set
                {
                    this._StateBGColor = value;
                    this.OnPropertyChanged("StateBGColor");
                }
            }
            public Color ZipCodeBGColor
            {
                get
                {
                    return this._ZipCodeBGColor;
                }
                set
                {
                    this._ZipCodeBGColor = value;
                    this.OnPropertyChanged("ZipCodeBGColor");
                }
            }
            public Color ZipCode2BGColor
            {
                get
                {
                    return this._ZipCode2BGColor;
                }
                set
                {
                    this._ZipCode2BGColor = value;
                    this.OnPropertyChanged("ZipCode2BGColor");
                }
            }
            public Color CountryBGColor
            {
                get
                {
                    return this._CountryBGColor;
                }
                set
                {
                    this._CountryBGColor = value;
                    this.OnPropertyChanged("CountryBGColor");
                }
            }
            public Color PhoneBGColor
            {
                get
                {
                    return this._PhoneBGColor;
                }
                set
                {
                    this._PhoneBGColor = value;
                    this.OnPropertyChanged("PhoneBGColor");
                }
            }
            /// <summary>
            /// Choosing an entry copies its Code into DirectionNew. That setter then recolors
            /// DirectionBGColor against Direction.
            /// </summary>
            public LookUpData DirectionListItem
            {
                get
                {
                    return this._DirectionListItem;
                }
                set
                {
                    this._DirectionListItem = value;
                    this.OnPropertyChanged("DirectionListItem");
                }
            }
            /// <summary>
            /// Choosing an entry copies its Code into StreetTypeNew, not StreetNameNew.
            /// </summary>
            public LookUpData StreetListItem
            {
                get
                {
                    return this._StreetListItem;
                }
                set
                {
                    this._StreetListItem = value;
                    this.OnPropertyChanged("StreetListItem");
                }
            }
            /// <summary>
            /// The state branch copies this item's Id, not its Code, into StateNew. StateNew is
            /// then compared with State, so State has to use the same kind of value, or the field
            /// stays orange.
            /// </summary>
            public LookUpData StateListItem
            {
                get
                {
                    return this._StateListItem;
                }
                set
                {
                    this._StateListItem = value;
                    this.OnPropertyChanged("StateListItem");
                }
            }
            /// <summary>
            /// Choosing an entry copies its Code into CountryNew, which then recolors
            /// CountryBGColor against Country.
            /// </summary>
            public LookUpData CountyListItem
            {
                get
                {
                    return this._CountyListItem;
                }
                set
                {
                    this._CountyListItem = value;
                    this.OnPropertyChanged("CountyListItem");
                }
            }
            /// <summary>
            /// Replacing the list does not reset DirectionListItem or DirectionNew.
            /// </summary>
            public List<LookUpData> DirectionList
            {
                get
                {
                    return this._DirectionList;
                }
                set
                {
                    this._DirectionList = value;
                    this.OnPropertyChanged("DirectionList");
                }
            }
            public List<LookUpData> StreetList
            {
                get
                {
                    return this._StreetList;
                }
                set
                {
                    this._StreetList = value;
                    this.OnPropertyChanged("StreetList");
                }
            }
            public List<LookUpData> StateList
            {
                get
                {
                    return this._StateList;
                }
                set
                {
                    this._StateList = value;
                    this.OnPropertyChanged("StateList");
                }
            }
            public List<LookUpData> CountyList
            {
                get
                {
                    return this._CountyList;
                }
                set
                {
                    this._CountyList = value;
                    this.OnPropertyChanged("CountyList");
                }
            }
            /// <summary>
            /// Stored and announced only; no code in this class reads it.
            /// </summary>
            public bool HideThisObject
            {
                get
                {
                    return this._HideThisObject;
                }
                set
                {
                    this._HideThisObject = value;
                    this.OnPropertyChanged("HideThisObject");
                }
            }
            /// <summary>
            /// Stored and announced only; see the note on its field for how it relates to
            /// SameAsPrimaryResidence.
            /// </summary>
            public bool SameAsPrimaryResidenceOld
            {
                get
                {
                    return this._SameAsPrimaryResidenceOld;
                }
                set
                {
                    this._SameAsPrimaryResidenceOld = value;
                    this.OnPropertyChanged("SameAsPrimaryResidenceOld");
                }
            }


            /// <summary>
            /// Subscribers may get several notifications from one assignment. Setting
            /// StreetListItem, for example, raises StreetTypeBGColor, then StreetTypeNew, then
            /// StreetListItem.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// Runs the one branch whose property-name strings match, then raises the event. The
            /// strings are matched exactly and are case-sensitive, so renaming a property without
            /// updating its branch silently stops its recoloring or copying. Names with no branch,
            /// such as Sequence or the color properties themselves, go straight to the event.
            /// </summary>
            private void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
            {
                try
                {
                    // Example: POBox is "12". Setting POBoxNew to "12" makes POBoxBGColor the
                    // entry-box color. Setting POBoxNew to "14" makes it the orange highlight.
                    if (propertyName == "POBox" || propertyName == "POBoxNew")
                    {
                        // String == compares values ordinally. Two nulls count as equal, but null
                        // and "" do not, so a field that is null on one side and empty on the
                        // other shows orange.
                        this.POBoxBGColor = this.POBox == this.POBoxNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                    }
                    else if (propertyName == "HouseNumber" || propertyName == "HouseNumberNew")
                    {
                        // Same equal-versus-different rule as POBox; only HouseNumber and
                        // HouseNumberNew are compared.
                        this.HouseNumberBGColor = this.HouseNumber == this.HouseNumberNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                    }
                    else if (propertyName == "Direction" || propertyName == "DirectionNew")
                    {
                        // Also reached when DirectionListItem is set, through the DirectionNew
                        // setter that the lookup branch calls.
                        this.DirectionBGColor = this.Direction == this.DirectionNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                    }
                    else if (propertyName == "StreetName" || propertyName == "StreetNameNew")
                    {
                        this.StreetNameBGColor = this.StreetName == this.StreetNameNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                    }
                    else if (propertyName == "StreetType" || propertyName == "StreetTypeNew")
                    {
                        // Also reached when StreetListItem is set, because that branch assigns
                        // StreetTypeNew.
                        this.StreetTypeBGColor = this.StreetType == this.StreetTypeNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                    }
                    else if (propertyName == "ApartmentNumber" || propertyName == "ApartmentNumberNew")
                    {
                        // Example: ApartmentNumber "4B" with ApartmentNumberNew "4b" differ by
                        // case, so the field turns orange.
                        this.ApartmentNumberBGColor = this.ApartmentNumber == this.ApartmentNumberNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                    }
                    else if (propertyName == "City" || propertyName == "CityNew")
                    {
                        this.CityBGColor = this.City == this.CityNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                    }
                    else if (propertyName == "State" || propertyName == "StateNew")
                    {
                        // Also reached when StateListItem is set; there the "New" side holds the
                        // lookup item's Id.
                        this.StateBGColor = this.State == this.StateNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                    }
                    else if (propertyName == "ZipCode" || propertyName == "ZipCodeNew")
                    {
                        this.ZipCodeBGColor = this.ZipCode == this.ZipCodeNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                    }
                    else if (propertyName == "ZipCode2" || propertyName == "ZipCode2New")
                    {
                        // Compared on its own, separately from ZipCode, so the two ZIP parts can
                        // be highlighted independently.
                        this.ZipCode2BGColor = this.ZipCode2 == this.ZipCode2New ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                    }
                    else if (propertyName == "Country" || propertyName == "CountryNew")
                    {
                        // Also reached when CountyListItem is set, through the CountryNew
                        // assignment.
                        this.CountryBGColor = this.Country == this.CountryNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                    }
                    else if (propertyName == "Phone" || propertyName == "PhoneNew")
                    {
                        // The last pair branch; only the list-item branches follow.
                        this.PhoneBGColor = this.Phone == this.PhoneNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                    }
                    else if (propertyName == "StreetListItem")
                    {
                        // Trace: StreetListItem has Code "AVE". StreetTypeNew becomes "AVE". Its
                        // setter compares it with StreetType and sets StreetTypeBGColor. Then the
                        // StreetTypeNew event fires, and finally the StreetListItem event. If
                        // StreetListItem is null, reading Code throws; the catch below absorbs it,
                        // StreetTypeNew keeps its old value and the StreetListItem event is still
                        // raised.
                        StreetTypeNew = StreetListItem.Code;
                    }
                    else if (propertyName == "DirectionListItem")
                    {
                        // Same pattern as the street branch: a null item leaves DirectionNew
                        // unchanged, and the notification still goes out.
                        DirectionNew = DirectionListItem.Code;
                    }
                    else if (propertyName == "CountyListItem")
                    {
                        // Copies the Code of the item from the list named CountyList into
                        // CountryNew.
                        this.CountryNew = CountyListItem.Code;
                    }
                    else if (propertyName == "StateListItem")
                    {
                        // Uses Id rather than Code, unlike the other three lookup branches.
                        this.StateNew = StateListItem.Id;
                    }
		        }
                catch (Exception ex)
                {
                }
                // Placed after the try/catch, so the notification for this property goes out even
                // when a branch throws. It also goes out after any nested notifications the branch
                // caused.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }

        }

        /// <summary>
        /// One race option with a current checkbox value and a "New" value. Setting either one
        /// recolors RaceBGColor, using the same equal-versus-different rule as the address fields.
        /// </summary>
        public class OnlineRegistrationStudentRace : INotifyPropertyChanged
        {
            /// <summary>
            /// Both flags start false, so the pair counts as equal. The color, though, is only set
            /// once one of them is assigned.
            /// </summary>
            private bool _RaceValueNew = false;
            private bool _RaceValue = false;
            private string _RaceName;
            private string _Code;
            private string _Id;

            /// <summary>
            /// Holds the default Color struct value until RaceValue or RaceValueNew is assigned.
            /// </summary>
            private Color _RaceBGColor;

            public Color RaceBGColor
            {
                get
                {
                    return this._RaceBGColor;
                }
                set
                {
                    this._RaceBGColor = value;
                    this.OnPropertyChanged("RaceBGColor");
                }
            }

            public string Id
            {
                get
                {
                    return this._Id;
                }
                set
                {
                    this._Id = value;
                    this.OnPropertyChanged("Id");
                }
            }

            /// <summary>
            /// Setting this triggers the RaceValue branch, which recolors RaceBGColor before this
            /// property's notification.
            /// </summary>
            public bool RaceValue
            {
                get
                {
                    return this._RaceValue;
                }
                set
                {
                    this._RaceValue = value;
                    this.OnPropertyChanged("RaceValue");
                }
            }
            /// <summary>
            /// Example: RaceValue true and RaceValueNew false makes RaceBGColor the orange
            /// highlight. Setting RaceValueNew back to true restores the entry-box color.
            /// </summary>
            public bool RaceValueNew
            {
                get
                {
                    return this._RaceValueNew;
                }
                set
                {
                    this._RaceValueNew = value;
                    this.OnPropertyChanged("RaceValueNew");
                }
            }
            public string RaceName
            {
                get
                {
                    return this._RaceName;
                }
                set
                {
                    this._RaceName = value;
                    this.OnPropertyChanged("RaceName");
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// Stored and announced only; it does not affect the highlight color.
            /// </summary>
            public string Code
            {
                get
                {
                    return this._Code;
                }
                set
                {
                    this._Code = value;
                    this.OnPropertyChanged("Code");
                }
            }

            /// <summary>
            /// Only the two race-value names trigger recoloring. Every other name, including
            /// RaceBGColor from the nested setter call, goes straight to the event.
            /// </summary>
            private void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
            {
                try
                {
                    if (propertyName == "RaceValue" || propertyName == "RaceValueNew")
                    {
                        // A bool comparison, so unlike the address strings there is no null case
                        // to consider.
                        this.RaceBGColor = this.RaceValue == this.RaceValueNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                    }
                }
                catch (Exception ex)
                {
                }
                // Raised after the optional recolor, so RaceBGColor's notification reaches
                // subscribers before the one for the race value that caused it.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
