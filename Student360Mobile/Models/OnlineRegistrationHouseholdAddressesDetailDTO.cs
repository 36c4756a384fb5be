/*
 * Holds one household address as two parallel copies, a current value and a New value for each
 * field, plus a LastChange value that no shown logic reads. It raises PropertyChanged so that
 * bound views follow every assignment. Each setter stores its value and then calls
 * OnPropertyChanged. For the compared pairs, OnPropertyChanged sets a matching BGColor property to
 * IxroliaColors.EntryBoxBGColor when the two sides are equal and to IxroliaColors.IxroliaOrange
 * when they differ. Assigning one of the LookUpData item properties copies its Code or Id into the
 * matching New field, which then recolors that field, and each derived notification fires before
 * the one for the property that caused it.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace Student360Mobile.Models
{
    /// <summary>
    /// Every property here has the same shape: a backing field, and a setter that writes the field
    /// first and then calls OnPropertyChanged with the property's name. Setters never compare the
    /// old value with the new one, so assigning an unchanged value still recomputes any linked
    /// color and still raises PropertyChanged.
    /// </summary>
    public class OnlineRegistrationHouseholdAddressesDetailDTO : INotifyPropertyChanged
    {
        int _Id;
        /// <summary>
        /// Id and AddressId have no branch in OnPropertyChanged, so setting them only raises their
        /// own notification.
        /// </summary>
        public int Id
        {
            get { return _Id; }
            set
            {
                _Id = value;
                OnPropertyChanged(nameof(Id));
            }
        }

        int _AddressId;
        public int AddressId
        {
            get { return _AddressId; }
            set
            {
                _AddressId = value;
                OnPropertyChanged(nameof(AddressId));
            }
        }

        bool _PrimaryAddress;
        /// <summary>
        /// PrimaryAddress has no current/New pair and no branch in OnPropertyChanged, so setting it
        /// only raises its notification.
        /// </summary>
        public bool PrimaryAddress
        {
            get { return _PrimaryAddress; }
            set
            {
                _PrimaryAddress = value;
                OnPropertyChanged(nameof(PrimaryAddress));
            }
        }

        bool _SameAsPrimaryResidence;
        /// <summary>
        /// SameAsPrimaryResidence is not compared with any other property here, so no color follows
        /// it. SameAsPrimaryResidenceOld, further down, is a separate plain value that no shown
        /// code reads.
        /// </summary>
        public bool SameAsPrimaryResidence
        {
            get { return _SameAsPrimaryResidence; }
            set
            {
                _SameAsPrimaryResidence = value;
                OnPropertyChanged(nameof(SameAsPrimaryResidence));
            }
        }

        bool _SendMailingsInSpanish;
        /// <summary>
        /// SendMailingsInSpanish and SendMailingsInSpanishNew are the only bool pair that drives a
        /// color. Both start false, so they compare equal until one is set. Setting
        /// SendMailingsInSpanishNew to true while SendMailingsInSpanish stays false makes
        /// SendMailingsInSpanishBGColor IxroliaOrange.
        /// </summary>
        public bool SendMailingsInSpanish
        {
            get { return _SendMailingsInSpanish; }
            set
            {
                _SendMailingsInSpanish = value;
                OnPropertyChanged(nameof(SendMailingsInSpanish));
            }
        }

        bool _SendMailingsInSpanishNew;
        public bool SendMailingsInSpanishNew
        {
            get { return _SendMailingsInSpanishNew; }
            set
            {
                _SendMailingsInSpanishNew = value;
                OnPropertyChanged(nameof(SendMailingsInSpanishNew));
            }
        }

        bool _SameAsPrimaryResidenceOld;
        public bool SameAsPrimaryResidenceOld
        {
            get { return _SameAsPrimaryResidenceOld; }
            set
            {
                _SameAsPrimaryResidenceOld = value;
                OnPropertyChanged(nameof(SameAsPrimaryResidenceOld));
            }
        }

        bool _SendMailingsInSpanishLastChange;
        /// <summary>
        /// SendMailingsInSpanishLastChange is not part of the comparison, so changing it leaves
        /// SendMailingsInSpanishBGColor as it is.
        /// </summary>
        public bool SendMailingsInSpanishLastChange
        {
            get { return _SendMailingsInSpanishLastChange; }
            set
            {
                _SendMailingsInSpanishLastChange = value;
                OnPropertyChanged(nameof(SendMailingsInSpanishLastChange));
            }
        }

        bool _SyncAddress;
        /// <summary>
        /// SyncAddress has no branch in OnPropertyChanged and drives no other property.
        /// </summary>
        public bool SyncAddress
        {
            get { return _SyncAddress; }
            set
            {
                _SyncAddress = value;
                OnPropertyChanged(nameof(SyncAddress));
            }
        }

        string _GroupIdentifier;
        /// <summary>
        /// GroupIdentifier is a plain notifying string with no linked color.
        /// </summary>
        public string GroupIdentifier
        {
            get { return _GroupIdentifier; }
            set
            {
                _GroupIdentifier = value;
                OnPropertyChanged(nameof(GroupIdentifier));
            }
        }

        string _POBox;
        /// <summary>
        /// POBox starts the triple repeated by most address fields: the plain property, its New
        /// counterpart and its LastChange value. Only the first two are compared. POBox == POBoxNew
        /// uses ordinal string equality, so two nulls match, but null against an empty string gives
        /// IxroliaOrange.
        /// </summary>
        public string POBox
        {
            get { return _POBox; }
            set
            {
                _POBox = value;
                OnPropertyChanged(nameof(POBox));
            }
        }

        string _POBoxNew;
        public string POBoxNew
        {
            get { return _POBoxNew; }
            set
            {
                _POBoxNew = value;
                OnPropertyChanged(nameof(POBoxNew));
            }
        }

        string _POBoxLastChange;
        /// <summary>
        /// POBoxLastChange, like every LastChange property, is only stored and notified. No branch
        /// reads it, so it never affects POBoxBGColor.
        /// </summary>
        public string POBoxLastChange
        {
            get { return _POBoxLastChange; }
            set
            {
                _POBoxLastChange = value;
                OnPropertyChanged(nameof(POBoxLastChange));
            }
        }

        string _HouseNumber;
        /// <summary>
        /// HouseNumber against HouseNumberNew decides HouseNumberBGColor. For example, "12" against
        /// "12" keeps EntryBoxBGColor, while "12" against "12A" turns it IxroliaOrange.
        /// </summary>
        public string HouseNumber
        {
            get { return _HouseNumber; }
            set
            {
                // The field must be written before OnPropertyChanged runs, because the color
                // branches read the public getters. If the two lines were swapped, a compared pair
                // would be colored from the stale value.
                _HouseNumber = value;
                OnPropertyChanged(nameof(HouseNumber));
            }
        }

        string _HouseNumberNew;
        public string HouseNumberNew
        {
            get { return _HouseNumberNew; }
            set
            {
                _HouseNumberNew = value;
                OnPropertyChanged(nameof(HouseNumberNew));
            }
        }

        string _HouseNumberLastChange;
        public string HouseNumberLastChange
        {
            get { return _HouseNumberLastChange; }
            set
            {
                _HouseNumberLastChange = value;
                OnPropertyChanged(nameof(HouseNumberLastChange));
            }
        }

        string _Direction;
        /// <summary>
        /// Direction is compared with DirectionNew as plain strings. Whatever Code or Id
        /// StreetDirectionItem writes into DirectionNew must match Direction exactly for
        /// DirectionBGColor to stay EntryBoxBGColor.
        /// </summary>
        public string Direction
        {
            get { return _Direction; }
            set
            {
                _Direction = value;
                OnPropertyChanged(nameof(Direction));
            }
        }

        string _DirectionNew;
        /// <summary>
        /// DirectionNew is written either by direct assignment or, indirectly, whenever
        /// StreetDirectionItem is set. Either route recolors DirectionBGColor.
        /// </summary>
        public string DirectionNew
        {
            get { return _DirectionNew; }
            set
            {
                _DirectionNew = value;
                OnPropertyChanged(nameof(DirectionNew));
            }
        }

        string _DirectionLastChange;
        public string DirectionLastChange
        {
            get { return _DirectionLastChange; }
            set
            {
                _DirectionLastChange = value;
                OnPropertyChanged(nameof(DirectionLastChange));
            }
        }

        string _StreetName;
        /// <summary>
        /// The StreetName comparison is case-sensitive and untrimmed, so "Main" against "Main " or
        /// "main" gives IxroliaOrange.
        /// </summary>
        public string StreetName
        {
            get { return _StreetName; }
            set
            {
                _StreetName = value;
                OnPropertyChanged(nameof(StreetName));
            }
        }

        string _StreetNameNew;
        public string StreetNameNew
        {
            get { return _StreetNameNew; }
            set
            {
                _StreetNameNew = value;
                OnPropertyChanged(nameof(StreetNameNew));
            }
        }

        string _StreetNameLastChange;
        public string StreetNameLastChange
        {
            get { return _StreetNameLastChange; }
            set
            {
                _StreetNameLastChange = value;
                OnPropertyChanged(nameof(StreetNameLastChange));
            }
        }

        string _StreetType;
        public string StreetType
        {
            get { return _StreetType; }
            set
            {
                _StreetType = value;
                OnPropertyChanged(nameof(StreetType));
            }
        }

        string _StreetTypeNew;
        /// <summary>
        /// StreetTypeNew receives the Code or the Id of StreetTypeItem, depending on
        /// Globals.DistrictLogin.V10. Its own setter then recolors StreetTypeBGColor.
        /// </summary>
        public string StreetTypeNew
        {
            get { return _StreetTypeNew; }
            set
            {
                _StreetTypeNew = value;
                OnPropertyChanged(nameof(StreetTypeNew));
            }
        }

        string _StreetTypeLastChange;
        public string StreetTypeLastChange
        {
            get { return _StreetTypeLastChange; }
            set
            {
                _StreetTypeLastChange = value;
                OnPropertyChanged(nameof(StreetTypeLastChange));
            }
        }

        string _ApartmentNumber;
        /// <summary>
        /// ApartmentNumber and ApartmentNumberNew drive ApartmentNumberBGColor. A field cleared to
        /// an empty string does not equal a counterpart that is still null, so the pair shows
        /// IxroliaOrange.
        /// </summary>
        public string ApartmentNumber
        {
            get { return _ApartmentNumber; }
            set
            {
                _ApartmentNumber = value;
                OnPropertyChanged(nameof(ApartmentNumber));
            }
        }

        string _ApartmentNumberNew;
        public string ApartmentNumberNew
        {
            get { return _ApartmentNumberNew; }
            set
            {
                _ApartmentNumberNew = value;
                OnPropertyChanged(nameof(ApartmentNumberNew));
            }
        }

        string _ApartmentNumberLastChange;
        public string ApartmentNumberLastChange
        {
            get { return _ApartmentNumberLastChange; }
            set
            {
                _ApartmentNumberLastChange = value;
                OnPropertyChanged(nameof(ApartmentNumberLastChange));
            }
        }

        string _City;
        /// <summary>
        /// City is compared without trimming or case folding, so "Austin" against "austin" gives
        /// IxroliaOrange.
        /// </summary>
        public string City
        {
            get { return _City; }
            set
            {
                _City = value;
                OnPropertyChanged(nameof(City));
            }
        }

        string _CityNew;
        public string CityNew
        {
            get { return _CityNew; }
            set
            {
                _CityNew = value;
                OnPropertyChanged(nameof(CityNew));
            }
        }

        string _CityLastChange;
        public string CityLastChange
        {
            get { return _CityLastChange; }
            set
            {
                _CityLastChange = value;
                OnPropertyChanged(nameof(CityLastChange));
            }
        }

        string _State;
        /// <summary>
        /// State is compared exactly, unlike the PO box state pair, which is trimmed first.
        /// </summary>
        public string State
        {
            get { return _State; }
            set
            {
                _State = value;
                OnPropertyChanged(nameof(State));
            }
        }

        string _StateNew;
        /// <summary>
        /// StateNew is overwritten with StateListItem.Id whenever StateListItem is assigned,
        /// whatever the value of Globals.DistrictLogin.V10.
        /// </summary>
        public string StateNew
        {
            get { return _StateNew; }
            set
            {
                _StateNew = value;
                OnPropertyChanged(nameof(StateNew));
            }
        }

        string _StateLastChange;
        public string StateLastChange
        {
            get { return _StateLastChange; }
            set
            {
                _StateLastChange = value;
                OnPropertyChanged(nameof(StateLastChange));
            }
        }

        string _ZipCode;
        /// <summary>
        /// ZipCode and ZipCodeNew drive ZipCodeBGColor and nothing else.
        /// </summary>
        public string ZipCode
        {
            get { return _ZipCode; }
            set
            {
                _ZipCode = value;
                OnPropertyChanged(nameof(ZipCode));
            }
        }

        string _ZipCodeNew;
        public string ZipCodeNew
        {
            get { return _ZipCodeNew; }
            set
            {
                _ZipCodeNew = value;
                OnPropertyChanged(nameof(ZipCodeNew));
            }
        }

        string _ZipCodeLastChange;
        public string ZipCodeLastChange
        {
            get { return _ZipCodeLastChange; }
            set
            {
                _ZipCodeLastChange = value;
                OnPropertyChanged(nameof(ZipCodeLastChange));
            }
        }
        string _ZipCode2;
        /// <summary>
        /// ZipCode2 forms its own pair with ZipCode2New and has its own ZipCode2BGColor. It is
        /// never combined with ZipCode in any comparison.
        /// </summary>
        public string ZipCode2
        {
            get { return _ZipCode2; }
            set
            {
                _ZipCode2 = value;
                OnPropertyChanged(nameof(ZipCode2));
            }
        }

        string _ZipCode2New;
        public string ZipCode2New
        {
            get { return _ZipCode2New; }
            set
            {
                _ZipCode2New = value;
                OnPropertyChanged(nameof(ZipCode2New));
            }
        }

        string _ZipCode2LastChange;
        public string ZipCode2LastChange
        {
            get { return _ZipCode2LastChange; }
            set
            {
                _ZipCode2LastChange = value;
                OnPropertyChanged(nameof(ZipCode2LastChange));
            }
        }

        string _Country;
        /// <summary>
        /// Country is compared with CountryNew. CountryNew is also written with CountyListItem.Code
        /// whenever that item is assigned.
        /// </summary>
        public string Country
        {
            get { return _Country; }
            set
            {
                _Country = value;
                OnPropertyChanged(nameof(Country));
            }
        }

        string _CountryNew;
        public string CountryNew
        {
            get { return _CountryNew; }
            set
            {
                _CountryNew = value;
                OnPropertyChanged(nameof(CountryNew));
            }
        }

        string _CountryLastChange;
        public string CountryLastChange
        {
            get { return _CountryLastChange; }
            set
            {
                _CountryLastChange = value;
                OnPropertyChanged(nameof(CountryLastChange));
            }
        }

        string _HomePhone1;
        /// <summary>
        /// HomePhone1 and HomePhone2 each have their own pair and their own color. The two phone
        /// numbers are never compared with each other.
        /// </summary>
        public string HomePhone1
        {
            get { return _HomePhone1; }
            set
            {
                _HomePhone1 = value;
                OnPropertyChanged(nameof(HomePhone1));
            }
        }

        string _HomePhone1New;
        public string HomePhone1New
        {
            get { return _HomePhone1New; }
            set
            {
                _HomePhone1New = value;
                OnPropertyChanged(nameof(HomePhone1New));
            }
        }

        string _HomePhone1LastChange;
        public string HomePhone1LastChange
        {
            get { return _HomePhone1LastChange; }
            set
            {
                _HomePhone1LastChange = value;
                OnPropertyChanged(nameof(HomePhone1LastChange));
            }
        }

        string _HomePhone2;
        public string HomePhone2
        {
            get { return _HomePhone2; }
            set
            {
                _HomePhone2 = value;
                OnPropertyChanged(nameof(HomePhone2));
            }
        }

        string _HomePhone2New;
        public string HomePhone2New
        {
            get { return _HomePhone2New; }
            set
            {
                _HomePhone2New = value;
                OnPropertyChanged(nameof(HomePhone2New));
            }
        }

        string _HomePhone2LastChange;
        public string HomePhone2LastChange
        {
            get { return _HomePhone2LastChange; }
            set
            {
                _HomePhone2LastChange = value;
                OnPropertyChanged(nameof(HomePhone2LastChange));
            }
        }

        string _LanguageAtHome;
        /// <summary>
        /// The LanguageAtHome pair drives LanguageAtHomeBGColor. LanguageAtHomeLastChange for this
        /// triple is declared after the PO box fields and behaves like every other LastChange
        /// value.
        /// </summary>
        public string LanguageAtHome
        {
            get { return _LanguageAtHome; }
            set
            {
                _LanguageAtHome = value;
                OnPropertyChanged(nameof(LanguageAtHome));
            }
        }

        string _LanguageAtHomeNew;
        /// <summary>
        /// LanguageAtHomeNew receives LanguageSpokenAtHomeItem.Id on every assignment of that item,
        /// without the Globals.DistrictLogin.V10 check used for direction and street type.
        /// </summary>
        public string LanguageAtHomeNew
        {
            get { return _LanguageAtHomeNew; }
            set
            {
                _LanguageAtHomeNew = value;
                OnPropertyChanged(nameof(LanguageAtHomeNew));
            }
        }

        private string _POBoxAddressLine1;
        /// <summary>
        /// The PO box address lines, city, state and zip each follow the same triple pattern, and
        /// each pair drives its own BGColor. The private modifier on these backing fields changes
        /// nothing, because fields without a modifier are private as well.
        /// </summary>
        public string POBoxAddressLine1
        {
            get { return _POBoxAddressLine1; }
            set
            {
                _POBoxAddressLine1 = value;
                OnPropertyChanged(nameof(POBoxAddressLine1));
            }
        }

        private string _POBoxAddressLine1New;
        public string POBoxAddressLine1New
        {
            get { return _POBoxAddressLine1New; }
            set
            {
                _POBoxAddressLine1New = value;
                OnPropertyChanged(nameof(POBoxAddressLine1New));
            }
        }

        string _POBoxAddressLine1LastChange;
        public string POBoxAddressLine1LastChange
        {
            get { return _POBoxAddressLine1LastChange; }
            set
            {
                _POBoxAddressLine1LastChange = value;
                OnPropertyChanged(nameof(POBoxAddressLine1LastChange));
            }
        }

        string _POBoxAddressLine2;
        public string POBoxAddressLine2
        {
            get { return _POBoxAddressLine2; }
            set
            {
                _POBoxAddressLine2 = value;
                OnPropertyChanged(nameof(POBoxAddressLine2));
            }
        }

        string _POBoxAddressLine2New;
        public string POBoxAddressLine2New
        {
            get { return _POBoxAddressLine2New; }
            set
            {
                _POBoxAddressLine2New = value;
                OnPropertyChanged(nameof(POBoxAddressLine2New));
            }
        }

        string _POBoxAddressLine2LastChange;
        public string POBoxAddressLine2LastChange
        {
            get { return _POBoxAddressLine2LastChange; }
            set
            {
                _POBoxAddressLine2LastChange = value;
                OnPropertyChanged(nameof(POBoxAddressLine2LastChange));
            }
        }

        string _POBoxAddressLine3;
        public string POBoxAddressLine3
        {
            get { return _POBoxAddressLine3; }
            set
            {
                _POBoxAddressLine3 = value;
                OnPropertyChanged(nameof(POBoxAddressLine3));
            }
        }

        string _POBoxAddressLine3New;
        public string POBoxAddressLine3New
        {
            get { return _POBoxAddressLine3New; }
            set
            {
                _POBoxAddressLine3New = value;
                OnPropertyChanged(nameof(POBoxAddressLine3New));
            }
        }

        string _POBoxAddressLine3LastChange;
        public string POBoxAddressLine3LastChange
        {
            get { return _POBoxAddressLine3LastChange; }
            set
            {
                _POBoxAddressLine3LastChange = value;
                OnPropertyChanged(nameof(POBoxAddressLine3LastChange));
            }
        }

        string _POBoxAddressCity;
        /// <summary>
        /// POBoxAddressCity is compared exactly with POBoxAddressCityNew. It is separate from City,
        /// and City's color does not follow it.
        /// </summary>
        public string POBoxAddressCity
        {
            get { return _POBoxAddressCity; }
            set
            {
                _POBoxAddressCity = value;
                OnPropertyChanged(nameof(POBoxAddressCity));
            }
        }

        string _POBoxAddressCityNew;
        public string POBoxAddressCityNew
        {
            get { return _POBoxAddressCityNew; }
            set
            {
                _POBoxAddressCityNew = value;
                OnPropertyChanged(nameof(POBoxAddressCityNew));
            }
        }

        string _POBoxAddressCityLastChange;
        public string POBoxAddressCityLastChange
        {
            get { return _POBoxAddressCityLastChange; }
            set
            {
                _POBoxAddressCityLastChange = value;
                OnPropertyChanged(nameof(POBoxAddressCityLastChange));
            }
        }

        /// <summary>
        /// The state pair for the PO box address is compared after trimming, unlike every other
        /// pair. A null value is compared as null.
        /// </summary>
        string _POBoxAddressState;
        public string POBoxAddressState
        {
            get { return _POBoxAddressState; }
            set
            {
                _POBoxAddressState = value;
                OnPropertyChanged(nameof(POBoxAddressState));
            }
        }

        string _POBoxAddressStateNew;
        /// <summary>
        /// POBoxAddressStateNew is set only by direct assignment. StateListItem writes StateNew,
        /// not this property, so picking from that list leaves POBoxAddressStateBGColor unchanged.
        /// </summary>
        public string POBoxAddressStateNew
        {
            get { return _POBoxAddressStateNew; }
            set
            {
                _POBoxAddressStateNew = value;
                OnPropertyChanged(nameof(POBoxAddressStateNew));
            }
        }

        string _POBoxAddressStateLastChange;
        /// <summary>
        /// POBoxAddressStateLastChange is stored and notified but is neither trimmed nor compared.
        /// </summary>
        public string POBoxAddressStateLastChange
        {
            get { return _POBoxAddressStateLastChange; }
            set
            {
                _POBoxAddressStateLastChange = value;
                OnPropertyChanged(nameof(POBoxAddressStateLastChange));
            }
        }

        string _POBoxAddressZip;
        /// <summary>
        /// The POBoxAddressZip pair is compared exactly, like ZipCode, without the trimming used
        /// for the PO box state.
        /// </summary>
        public string POBoxAddressZip
        {
            get { return _POBoxAddressZip; }
            set
            {
                _POBoxAddressZip = value;
                OnPropertyChanged(nameof(POBoxAddressZip));
            }
        }

        string _POBoxAddressZipNew;
        public string POBoxAddressZipNew
        {
            get { return _POBoxAddressZipNew; }
            set
            {
                _POBoxAddressZipNew = value;
                OnPropertyChanged(nameof(POBoxAddressZipNew));
            }
        }

        string _POBoxAddressZipLastChange;
        public string POBoxAddressZipLastChange
        {
            get { return _POBoxAddressZipLastChange; }
            set
            {
                _POBoxAddressZipLastChange = value;
                OnPropertyChanged(nameof(POBoxAddressZipLastChange));
            }
        }

        string _LanguageAtHomeLastChange;
        /// <summary>
        /// LanguageAtHomeLastChange is only stored and notified. No color depends on it.
        /// </summary>
        public string LanguageAtHomeLastChange
        {
            get { return _LanguageAtHomeLastChange; }
            set
            {
                _LanguageAtHomeLastChange = value;
                OnPropertyChanged(nameof(LanguageAtHomeLastChange));
            }
        }

        Color _HomePhone1BGColor;
        /// <summary>
        /// The BGColor properties are outputs of OnPropertyChanged: each one is recomputed when
        /// either side of its pair is set. Setting a color calls OnPropertyChanged again with the
        /// color's own name. That name matches no branch and only raises the event, so the
        /// recursion stops after one level.
        /// </summary>
        public Color HomePhone1BGColor
        {
            get { return _HomePhone1BGColor; }
            set
            {
                _HomePhone1BGColor = value;
                OnPropertyChanged(nameof(HomePhone1BGColor));
            }
        }
        Color _HomePhone2BGColor;
        public Color HomePhone2BGColor
        {
            get { return _HomePhone2BGColor; }
            set
            {
                _HomePhone2BGColor = value;
                OnPropertyChanged(nameof(HomePhone2BGColor));
            }
        }
        /// <summary>
        /// BGColor starts as Color.Transparent. Unlike the other colors, its setter raises no
        /// PropertyChanged, so a bound view does not see later assignments until it reads the
        /// property again. No branch in OnPropertyChanged writes it.
        /// </summary>
        private Color _bgColor = Color.Transparent;
        public Color BGColor
        {
            get { return _bgColor; }
            set
            {
                _bgColor = value;
            }
        }

        Color _HouseNumberBGColor;
        /// <summary>
        /// The other BGColor fields have no initializer. Until either side of their pair is first
        /// set, they hold the default value of the Color struct rather than a computed comparison
        /// result.
        /// </summary>
        public Color HouseNumberBGColor
        {
            get { return _HouseNumberBGColor; }
            set
            {
                _HouseNumberBGColor = value;
                OnPropertyChanged(nameof(HouseNumberBGColor));
            }
        }

        Color _DirectionBGColor;
        public Color DirectionBGColor
        {
            get { return _DirectionBGColor; }
            set
            {
                _DirectionBGColor = value;
                OnPropertyChanged(nameof(DirectionBGColor));
            }
        }

        Color _StreetNameBGColor;
        public Color StreetNameBGColor
        {
            get { return _StreetNameBGColor; }
            set
            {
                _StreetNameBGColor = value;
                OnPropertyChanged(nameof(StreetNameBGColor));
            }
        }

        Color _StreetTypeBGColor;
        public Color StreetTypeBGColor
        {
            get { return _StreetTypeBGColor; }
            set
            {
                _StreetTypeBGColor = value;
                OnPropertyChanged(nameof(StreetTypeBGColor));
            }
        }

        Color _ApartmentNumberBGColor;
        public Color ApartmentNumberBGColor
        {
            get { return _ApartmentNumberBGColor; }
            set
            {
                _ApartmentNumberBGColor = value;
                OnPropertyChanged(nameof(ApartmentNumberBGColor));
            }
        }

        Color _ZipCodeBGColor;
        public Color ZipCodeBGColor
        {
            get { return _ZipCodeBGColor; }
            set
            {
                _ZipCodeBGColor = value;
                OnPropertyChanged(nameof(ZipCodeBGColor));
            }
        }

        Color _CityBGColor;
        public Color CityBGColor
        {
            get { return _CityBGColor; }
            set
            {
                _CityBGColor = value;
                OnPropertyChanged(nameof(CityBGColor));
            }
        }

        Color _StateBGColor;
        public Color StateBGColor
        {
            get { return _StateBGColor; }
            set
            {
                _StateBGColor = value;
                OnPropertyChanged(nameof(StateBGColor));
            }
        }

        Color _POBoxAddressLine1BGColor;
        public Color POBoxAddressLine1BGColor
        {
            get { return _POBoxAddressLine1BGColor; }
            set
            {
                _POBoxAddressLine1BGColor = value;
                OnPropertyChanged(nameof(POBoxAddressLine1BGColor));
            }
        }

        Color _POBoxAddressLine2BGColor;
        public Color POBoxAddressLine2BGColor
        {
            get { return _POBoxAddressLine2BGColor; }
            set
            {
                _POBoxAddressLine2BGColor = value;
                OnPropertyChanged(nameof(POBoxAddressLine2BGColor));
            }
        }

        Color _POBoxAddressLine3BGColor;
        public Color POBoxAddressLine3BGColor
        {
            get { return _POBoxAddressLine3BGColor; }
            set
            {
                _POBoxAddressLine3BGColor = value;
                OnPropertyChanged(nameof(POBoxAddressLine3BGColor));
            }
        }

        Color _POBoxAddressZipBGColor;
        public Color POBoxAddressZipBGColor
        {
            get { return _POBoxAddressZipBGColor; }
            set
            {
                _POBoxAddressZipBGColor = value;
                OnPropertyChanged(nameof(POBoxAddressZipBGColor));
            }
        }

        Color _POBoxAddressCityBGColor;
        public Color POBoxAddressCityBGColor
        {
            get { return _POBoxAddressCityBGColor; }
            set
            {
                _POBoxAddressCityBGColor = value;
                OnPropertyChanged(nameof(POBoxAddressCityBGColor));
            }
        }

        Color _POBoxAddressStateBGColor;
        public Color POBoxAddressStateBGColor
        {
            get { return _POBoxAddressStateBGColor; }
            set
            {
                _POBoxAddressStateBGColor = value;
                OnPropertyChanged(nameof(POBoxAddressStateBGColor));
            }
        }

        Color _LanguageAtHomeBGColor;
        public Color LanguageAtHomeBGColor
        {
            get { return _LanguageAtHomeBGColor; }
            set
            {
                _LanguageAtHomeBGColor = value;
                OnPropertyChanged(nameof(LanguageAtHomeBGColor));
            }
        }

        Color _SendMailingsInSpanishBGColor;
        public Color SendMailingsInSpanishBGColor
        {
            get { return _SendMailingsInSpanishBGColor; }
            set
            {
                _SendMailingsInSpanishBGColor = value;
                OnPropertyChanged(nameof(SendMailingsInSpanishBGColor));
            }
        }

        Color _POBoxBGColor;
        public Color POBoxBGColor
        {
            get { return _POBoxBGColor; }
            set
            {
                _POBoxBGColor = value;
                OnPropertyChanged(nameof(POBoxBGColor));
            }
        }

        Color _CountryBGColor;
        public Color CountryBGColor
        {
            get { return _CountryBGColor; }
            set
            {
                _CountryBGColor = value;
                OnPropertyChanged(nameof(CountryBGColor));
            }
        }

        Color _ZipCode2BGColor;
        /// <summary>
        /// ZipCode2BGColor is written only by the last branch of OnPropertyChanged.
        /// </summary>
        public Color ZipCode2BGColor
        {
            get { return _ZipCode2BGColor; }
            set
            {
                _ZipCode2BGColor = value;
                OnPropertyChanged(nameof(ZipCode2BGColor));
            }
        }

        LookUpData _StreetDirectionItem;
        /// <summary>
        /// StreetDirectionItem is the selection side of the direction field: assigning it makes
        /// OnPropertyChanged copy its Code or its Id into DirectionNew. Setting DirectionNew
        /// directly does not update this item.
        /// </summary>
        public LookUpData StreetDirectionItem
        {
            get { return _StreetDirectionItem; }
            set
            {
                _StreetDirectionItem = value;
                OnPropertyChanged(nameof(StreetDirectionItem));
            }
        }

        LookUpData _StreetTypeItem;
        /// <summary>
        /// StreetTypeItem works like StreetDirectionItem, but it writes StreetTypeNew. Changing
        /// StreetTypeNew directly leaves this item as it was.
        /// </summary>
        public LookUpData StreetTypeItem
        {
            get { return _StreetTypeItem; }
            set
            {
                _StreetTypeItem = value;
                OnPropertyChanged(nameof(StreetTypeItem));
            }
        }

        LookUpData _LanguageSpokenAtHomeItem;
        /// <summary>
        /// Assigning LanguageSpokenAtHomeItem feeds LanguageAtHomeNew, which recolors
        /// LanguageAtHomeBGColor.
        /// </summary>
        public LookUpData LanguageSpokenAtHomeItem
        {
            get { return _LanguageSpokenAtHomeItem; }
            set
            {
                _LanguageSpokenAtHomeItem = value;
                OnPropertyChanged(nameof(LanguageSpokenAtHomeItem));
            }
        }

        LookUpData _CountyListItem;
        /// <summary>
        /// CountyListItem lists its setter before its getter, which makes no difference. Assigning
        /// it writes its Code into CountryNew.
        /// </summary>
        public LookUpData CountyListItem
        {
            set
            {
                _CountyListItem = value;
                OnPropertyChanged(nameof(CountyListItem));
            }
            get { return _CountyListItem; }

        }

        LookUpData _StateListItem;
        /// <summary>
        /// Assigning StateListItem writes its Id into StateNew, which recolors StateBGColor.
        /// </summary>
        public LookUpData StateListItem
        {
            set
            {
                _StateListItem = value;
                OnPropertyChanged(nameof(StateListItem));
            }
            get { return _StateListItem; }

        }

        /// <summary>
        /// Raised once for the changed property, and once more for each linked property that the
        /// change writes, such as a BGColor or a New field.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Runs after every setter. Inside the try it picks at most one branch, by exact string
        /// match on propertyName, and either recolors a compared pair or copies a LookUpData item
        /// into its New field. Outside the try it raises PropertyChanged for propertyName. The
        /// branch literals must equal the property names exactly, because every setter passes its
        /// name explicitly through nameof and the CallerMemberName default is never used.
        /// </summary>
        void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            // The empty catch swallows anything thrown in the branches. That includes a
            // NullReferenceException from assigning a null LookUpData item, and any exception from
            // a handler of a nested notification raised through a linked setter. PropertyChanged
            // for propertyName is still raised afterwards.
            try
            {
                
                if (propertyName == "HomePhone1" || propertyName == "HomePhone1New")
                {
                    // Example: HomePhone1 "555-0100" and HomePhone1New "555-0101" differ, so
                    // HomePhone1BGColor becomes IxroliaOrange. Setting HomePhone1New back to
                    // "555-0100" restores EntryBoxBGColor.
                    this.HomePhone1BGColor = HomePhone1 == HomePhone1New ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "HomePhone2" || propertyName == "HomePhone2New")
                {
                    this.HomePhone2BGColor = HomePhone2 == HomePhone2New ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "HouseNumber" || propertyName == "HouseNumberNew")
                {
                    this.HouseNumberBGColor = HouseNumber == HouseNumberNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "Direction" || propertyName == "DirectionNew")
                {
                    this.DirectionBGColor = Direction == DirectionNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "StreetName" || propertyName == "StreetNameNew")
                {
                    this.StreetNameBGColor = StreetName == StreetNameNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "StreetType" || propertyName == "StreetTypeNew")
                {
                    this.StreetTypeBGColor = StreetType == StreetTypeNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "ApartmentNumber" || propertyName == "ApartmentNumberNew")
                {
                    this.ApartmentNumberBGColor = ApartmentNumber == ApartmentNumberNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "ZipCode" || propertyName == "ZipCodeNew")
                {
                    // ZipCode "78701" against ZipCodeNew "78701-1234" gives IxroliaOrange. This
                    // comparison does not look at ZipCode2.
                    this.ZipCodeBGColor = ZipCode == ZipCodeNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "City" || propertyName == "CityNew")
                {
                    this.CityBGColor = City == CityNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "State" || propertyName == "StateNew")
                {
                    this.StateBGColor = State == StateNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "POBoxAddressLine1" || propertyName == "POBoxAddressLine1New")
                {
                    this.POBoxAddressLine1BGColor = POBoxAddressLine1 == POBoxAddressLine1New ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "POBoxAddressLine2" || propertyName == "POBoxAddressLine2New")
                {
                    this.POBoxAddressLine2BGColor = POBoxAddressLine2 == POBoxAddressLine2New ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "POBoxAddressLine3" || propertyName == "POBoxAddressLine3New")
                {
                    this.POBoxAddressLine3BGColor = POBoxAddressLine3 == POBoxAddressLine3New ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "POBoxAddressZip" || propertyName == "POBoxAddressZipNew")
                {
                    this.POBoxAddressZipBGColor = POBoxAddressZip == POBoxAddressZipNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "POBoxAddressCity" || propertyName == "POBoxAddressCityNew")
                {
                    this.POBoxAddressCityBGColor = POBoxAddressCity == POBoxAddressCityNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "POBoxAddressState" || propertyName == "POBoxAddressStateNew")
                {
                    // This is the only pair that is trimmed before comparing, so "TX " against
                    // "TX" keeps EntryBoxBGColor. A null side is not trimmed, so null against a
                    // value gives orange and both null give EntryBoxBGColor.
                    this.POBoxAddressStateBGColor = POBoxAddressState?.Trim() == POBoxAddressStateNew?.Trim() ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "LanguageAtHome" || propertyName == "LanguageAtHomeNew")
                {
                    this.LanguageAtHomeBGColor = LanguageAtHome == LanguageAtHomeNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
               
                else if (propertyName == "POBox" || propertyName == "POBoxNew")
                {
                    // Each pair branch reads both getters, so the result is the same whichever
                    // side of the pair triggered the call.
                    this.POBoxBGColor = POBox == POBoxNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
                else if (propertyName == "Country" || propertyName == "CountryNew")
                {
                    this.CountryBGColor = Country == CountryNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }

                else if (propertyName == "SendMailingsInSpanish" || propertyName == "SendMailingsInSpanishNew")
                {
                    // For the bool pair, == compares values, so false against false keeps
                    // EntryBoxBGColor.
                    this.SendMailingsInSpanishBGColor = SendMailingsInSpanish == SendMailingsInSpanishNew ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }

                else if (propertyName == "StreetDirectionItem")
                {
                    // DirectionNew gets the item's Code when Globals.DistrictLogin.V10 is true and
                    // its Id otherwise. The DirectionNew setter then runs this method again and
                    // recolors DirectionBGColor, so events fire as DirectionBGColor, then
                    // DirectionNew, then StreetDirectionItem. A null item throws here, the catch
                    // swallows it, and DirectionNew keeps its old value.
                    this.DirectionNew = Globals.DistrictLogin.V10 ? StreetDirectionItem.Code : StreetDirectionItem.Id;
                }
                else if (propertyName == "StreetTypeItem")
                {
                    // Same path as the direction branch: StreetTypeNew takes Code or Id by the
                    // same flag. Its setter recolors StreetTypeBGColor before StreetTypeItem's own
                    // notification is raised.
                    this.StreetTypeNew = Globals.DistrictLogin.V10 ? StreetTypeItem.Code : StreetTypeItem.Id;
                }
                else if (propertyName == "LanguageSpokenAtHomeItem")
                {
                    // This branch always takes Id. The LanguageAtHomeNew setter then recolors
                    // LanguageAtHomeBGColor.
                    this.LanguageAtHomeNew = LanguageSpokenAtHomeItem.Id;
                }
                else if (propertyName == "CountyListItem")
                {
                    // Copies Code into CountryNew, whose setter recolors CountryBGColor.
                    this.CountryNew = CountyListItem.Code;
                }
                else if (propertyName == "StateListItem")
                {
                    // Copies Id into StateNew. The resulting comparison is with State, not with
                    // POBoxAddressState.
                    this.StateNew = StateListItem.Id;
                }

                else if (propertyName == "ZipCode2" || propertyName == "ZipCode2New")
                {
                    // This branch sits last in the chain. Each name matches only one branch, so
                    // its position does not change the result.
                    this.ZipCode2BGColor = ZipCode2 == ZipCode2New ? IxroliaColors.EntryBoxBGColor : IxroliaColors.IxroliaOrange;
                }
            }
            catch (Exception)
            {
            }
            // This raise sits outside the try, so it still happens when a branch threw, and an
            // exception from a handler here is not caught. Any linked setter above has already
            // raised its own event, so listeners see the derived change before this one.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
