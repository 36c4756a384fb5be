/*
 * Holds one household address whose parts, home phones, home language and mailing-language choice
 * appear in three parallel sets: one unsuffixed, one ending in New and one ending in LastChange.
 * Each property setter writes its backing field and then calls OnPropertyChanged. That raises
 * PropertyChanged carrying the property's own name, so any subscriber, such as a view binding, can
 * reread the value after each assignment. No member reads, compares or copies between the three
 * sets, so keeping them consistent rests with whoever fills the object. There is no constructor,
 * so numbers start at 0, flags at false and strings at null.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Student360Mobile.Models
{
    /// <summary>
    /// Implementing INotifyPropertyChanged is what lets a binding subscribe to PropertyChanged.
    /// There is no locking, so setters and the handlers they trigger run on whatever thread assigns
    /// the property.
    /// </summary>
    public class ParentPortalDataUpdateHouseholdAddressesDetailDTO : INotifyPropertyChanged
    {
        /// <summary>
        /// _Id and _AddressId are two separate integer keys, and nothing here requires them to
        /// match or differ. Both read 0 until assigned.
        /// </summary>
        private int _Id;
        private int _AddressId;
        /// <summary>
        /// Kept as a string, so the class treats its value as opaque and never parses or checks it.
        /// </summary>
        private string _GroupIdentifier;
        private bool _PrimaryAddress;
        private bool _SameAsPrimaryResidence;
        /// <summary>
        /// Stored independently of _SameAsPrimaryResidence. Assigning SameAsPrimaryResidence does
        /// not copy the earlier value here, so the two agree or differ only as callers set them.
        /// </summary>
        private bool _SameAsPrimaryResidenceOld;
        /// <summary>
        /// The unsuffixed address parts start here. Each is a plain string, so null and empty text
        /// stay distinct values, and no field is trimmed or validated.
        /// </summary>
        private string _POBox;
        private string _HouseNumber;
        private string _Direction;
        private string _StreetName;
        private string _StreetType;
        private string _ApartmentNumber;
        private string _City;
        private string _State;
        /// <summary>
        /// Zip codes are strings rather than numbers, so a code that begins with 0 keeps that
        /// digit, which an int would drop.
        /// </summary>
        private string _ZipCode;
        private string _ZipCode2;
        private string _Country;
        private string _HomePhone1;
        private string _HomePhone2;
        private string _LanguageAtHome;
        /// <summary>
        /// Flags such as this one are plain bool, so an unset flag and an explicit false look the
        /// same. In the string fields, by contrast, null still marks a value that was never
        /// assigned.
        /// </summary>
        private bool _SendMailingsInSpanish;
        /// <summary>
        /// The POBoxAddress fields hold a second address form in separate line, city, state and zip
        /// strings beside the single POBox string, and neither form is derived from the other.
        /// </summary>
        private string _POBoxAddressLine1;
        private string _POBoxAddressLine2;
        private string _POBoxAddressLine3;
        private string _POBoxAddressCity;
        private string _POBoxAddressState;
        private string _POBoxAddressZip;
        /// <summary>
        /// The New set starts here and mirrors the unsuffixed fields name for name with the suffix
        /// New.
        /// </summary>
        private string _POBoxNew;
        private string _HouseNumberNew;
        private string _DirectionNew;
        private string _StreetNameNew;
        private string _StreetTypeNew;
        /// <summary>
        /// By name this belongs to the LastChange set even though it is declared among the New
        /// fields. Field order has no effect on behavior, and its property sits with the other
        /// LastChange properties.
        /// </summary>
        private string _ApartmentNumberLastChange;
        private string _ApartmentNumberNew;
        private string _CityNew;
        private string _StateNew;
        private string _ZipCodeNew;
        private string _ZipCode2New;
        private string _CountryNew;
        private string _HomePhone1New;
        private string _HomePhone2New;
        private string _LanguageAtHomeNew;
        private bool _SendMailingsInSpanishNew;
        private string _POBoxAddressLine1New;
        private string _POBoxAddressLine2New;
        private string _POBoxAddressLine3New;
        private string _POBoxAddressCityNew;
        private string _POBoxAddressStateNew;
        private string _POBoxAddressZipNew;
        /// <summary>
        /// The LastChange set starts here and mirrors the same parts again with the suffix
        /// LastChange.
        /// </summary>
        private string _POBoxLastChange;
        private string _HouseNumberLastChange;
        private string _DirectionLastChange;
        private string _StreetNameLastChange;
        private string _StreetTypeLastChange;
        private string _CityLastChange;
        private string _StateLastChange;
        private string _ZipCodeLastChange;
        private string _ZipCode2LastChange;
        private string _CountryLastChange;
        private string _HomePhone1LastChange;
        private string _HomePhone2LastChange;
        private string _LanguageAtHomeLastChange;
        /// <summary>
        /// The only bool in the LastChange set. Every other member of that set is a string, so this
        /// one cannot use null to show that nothing was recorded.
        /// </summary>
        private bool _SendMailingsInSpanishLastChange;
        private string _POBoxAddressLine1LastChange;
        private string _POBoxAddressLine2LastChange;
        private string _POBoxAddressLine3LastChange;
        private string _POBoxAddressCityLastChange;
        private string _POBoxAddressStateLastChange;
        private string _POBoxAddressZipLastChange;
        /// <summary>
        /// Stands apart from the three sets, and no other property here reads it.
        /// </summary>
        private bool _SyncAddress;

        /// <summary>
        /// Every setter raises PropertyChanged even when the new value equals the old one, so
        /// handlers may fire on an assignment that changes nothing.
        /// </summary>
        public int Id
        {
            get { return _Id; }
            set
            {
                _Id = value;
                // The event is raised after the field write, so a handler that reads Id back
                // already sees the new value. Reversing these two lines would give subscribers the
                // old value.
                OnPropertyChanged();
            }
        }

        public int AddressId
        {
            get { return _AddressId; }
            set
            {
                _AddressId = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Assigning any value, including null, is stored and announced the same way, since no
        /// setter here rejects or normalizes input.
        /// </summary>
        public string GroupIdentifier
        {
            get { return _GroupIdentifier; }
            set
            {
                _GroupIdentifier = value;
                OnPropertyChanged();
            }
        }

        public bool PrimaryAddress
        {
            get { return _PrimaryAddress; }
            set
            {
                _PrimaryAddress = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Assigning this does not touch SameAsPrimaryResidenceOld or any address part, because
        /// each flag and field changes only through its own setter.
        /// </summary>
        public bool SameAsPrimaryResidence
        {
            get { return _SameAsPrimaryResidence; }
            set
            {
                _SameAsPrimaryResidence = value;
                OnPropertyChanged();
            }
        }

        public bool SameAsPrimaryResidenceOld
        {
            get { return _SameAsPrimaryResidenceOld; }
            set
            {
                _SameAsPrimaryResidenceOld = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// POBox is independent of the POBoxAddress line fields, so setting it leaves them as they
        /// were.
        /// </summary>
        public string POBox
        {
            get { return _POBox; }
            set
            {
                _POBox = value;
                OnPropertyChanged();
            }
        }

        public string HouseNumber
        {
            get { return _HouseNumber; }
            set
            {
                _HouseNumber = value;
                OnPropertyChanged();
            }
        }

        public string Direction
        {
            get { return _Direction; }
            set
            {
                _Direction = value;
                OnPropertyChanged();
            }
        }

        public string StreetName
        {
            get { return _StreetName; }
            set
            {
                _StreetName = value;
                OnPropertyChanged();
            }
        }

        public string StreetType
        {
            get { return _StreetType; }
            set
            {
                _StreetType = value;
                OnPropertyChanged();
            }
        }

        public string ApartmentNumber
        {
            get { return _ApartmentNumber; }
            set
            {
                _ApartmentNumber = value;
                OnPropertyChanged();
            }
        }

        public string City
        {
            get { return _City; }
            set
            {
                _City = value;
                OnPropertyChanged();
            }
        }

        public string State
        {
            get { return _State; }
            set
            {
                _State = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// ZipCode and ZipCode2 are independent, and setting one never clears or checks the other.
        /// </summary>
        public string ZipCode
        {
            get { return _ZipCode; }
            set
            {
                _ZipCode = value;
                OnPropertyChanged();
            }
        }

        public string ZipCode2
        {
            get { return _ZipCode2; }
            set
            {
                _ZipCode2 = value;
                OnPropertyChanged();
            }
        }

        public string Country
        {
            get { return _Country; }
            set
            {
                _Country = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// HomePhone1 and HomePhone2 are stored exactly as given, with no format, length or digit
        /// check in this class.
        /// </summary>
        public string HomePhone1
        {
            get { return _HomePhone1; }
            set
            {
                _HomePhone1 = value;
                OnPropertyChanged();
            }
        }

        public string HomePhone2
        {
            get { return _HomePhone2; }
            set
            {
                _HomePhone2 = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// LanguageAtHome is free text and is not tied to SendMailingsInSpanish, so either can
        /// change without the other.
        /// </summary>
        public string LanguageAtHome
        {
            get { return _LanguageAtHome; }
            set
            {
                _LanguageAtHome = value;
                OnPropertyChanged();
            }
        }

        public bool SendMailingsInSpanish
        {
            get { return _SendMailingsInSpanish; }
            set
            {
                _SendMailingsInSpanish = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// POBoxAddressLine1 to POBoxAddressLine3 are three independent strings, and no property
        /// here joins them into one text.
        /// </summary>
        public string POBoxAddressLine1
        {
            get { return _POBoxAddressLine1; }
            set
            {
                _POBoxAddressLine1 = value;
                OnPropertyChanged();
            }
        }

        public string POBoxAddressLine2
        {
            get { return _POBoxAddressLine2; }
            set
            {
                _POBoxAddressLine2 = value;
                OnPropertyChanged();
            }
        }

        public string POBoxAddressLine3
        {
            get { return _POBoxAddressLine3; }
            set
            {
                _POBoxAddressLine3 = value;
                OnPropertyChanged();
            }
        }

        public string POBoxAddressCity
        {
            get { return _POBoxAddressCity; }
            set
            {
                _POBoxAddressCity = value;
                OnPropertyChanged();
            }
        }

        public string POBoxAddressState
        {
            get { return _POBoxAddressState; }
            set
            {
                _POBoxAddressState = value;
                OnPropertyChanged();
            }
        }

        public string POBoxAddressZip
        {
            get { return _POBoxAddressZip; }
            set
            {
                _POBoxAddressZip = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Each New property raises its own name. For example, setting CityNew raises
        /// PropertyChanged with "CityNew", not "City", so a view bound to City is not refreshed by
        /// it.
        /// </summary>
        public string POBoxNew
        {
            get { return _POBoxNew; }
            set
            {
                _POBoxNew = value;
                OnPropertyChanged();
            }
        }

        public string HouseNumberNew
        {
            get { return _HouseNumberNew; }
            set
            {
                _HouseNumberNew = value;
                OnPropertyChanged();
            }
        }

        public string DirectionNew
        {
            get { return _DirectionNew; }
            set
            {
                _DirectionNew = value;
                OnPropertyChanged();
            }
        }

        public string StreetNameNew
        {
            get { return _StreetNameNew; }
            set
            {
                _StreetNameNew = value;
                OnPropertyChanged();
            }
        }

        public string StreetTypeNew
        {
            get { return _StreetTypeNew; }
            set
            {
                _StreetTypeNew = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Setting ApartmentNumberNew leaves ApartmentNumber and ApartmentNumberLastChange
        /// untouched, and the class keeps no rule linking the three.
        /// </summary>
        public string ApartmentNumberNew
        {
            get { return _ApartmentNumberNew; }
            set
            {
                _ApartmentNumberNew = value;
                OnPropertyChanged();
            }
        }

        public string CityNew
        {
            get { return _CityNew; }
            set
            {
                _CityNew = value;
                OnPropertyChanged();
            }
        }

        public string StateNew
        {
            get { return _StateNew; }
            set
            {
                _StateNew = value;
                OnPropertyChanged();
            }
        }

        public string ZipCodeNew
        {
            get { return _ZipCodeNew; }
            set
            {
                _ZipCodeNew = value;
                OnPropertyChanged();
            }
        }

        public string ZipCode2New
        {
            get { return _ZipCode2New; }
            set
            {
                _ZipCode2New = value;
                OnPropertyChanged();
            }
        }

        public string CountryNew
        {
            get { return _CountryNew; }
            set
            {
                _CountryNew = value;
                OnPropertyChanged();
            }
        }

        public string HomePhone1New
        {
            get { return _HomePhone1New; }
            set
            {
                _HomePhone1New = value;
                OnPropertyChanged();
            }
        }

        public string HomePhone2New
        {
            get { return _HomePhone2New; }
            set
            {
                _HomePhone2New = value;
                OnPropertyChanged();
            }
        }

        public string LanguageAtHomeNew
        {
            get { return _LanguageAtHomeNew; }
            set
            {
                _LanguageAtHomeNew = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Starts false like every bool here, so reading it cannot tell whether a new choice was
        /// ever made.
        /// </summary>
        public bool SendMailingsInSpanishNew
        {
            get { return _SendMailingsInSpanishNew; }
            set
            {
                _SendMailingsInSpanishNew = value;
                OnPropertyChanged();
            }
        }

        public string POBoxAddressLine1New
        {
            get { return _POBoxAddressLine1New; }
            set
            {
                _POBoxAddressLine1New = value;
                OnPropertyChanged();
            }
        }

        public string POBoxAddressLine2New
        {
            get { return _POBoxAddressLine2New; }
            set
            {
                _POBoxAddressLine2New = value;
                OnPropertyChanged();
            }
        }

        public string POBoxAddressLine3New
        {
            get { return _POBoxAddressLine3New; }
            set
            {
                _POBoxAddressLine3New = value;
                OnPropertyChanged();
            }
        }

        public string POBoxAddressCityNew
        {
            get { return _POBoxAddressCityNew; }
            set
            {
                _POBoxAddressCityNew = value;
                OnPropertyChanged();
            }
        }

        public string POBoxAddressStateNew
        {
            get { return _POBoxAddressStateNew; }
            set
            {
                _POBoxAddressStateNew = value;
                OnPropertyChanged();
            }
        }

        public string POBoxAddressZipNew
        {
            get { return _POBoxAddressZipNew; }
            set
            {
                _POBoxAddressZipNew = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// LastChange setters behave the same way. Assigning StreetNameLastChange, for instance,
        /// raises "StreetNameLastChange" only and changes no other set.
        /// </summary>
        public string POBoxLastChange
        {
            get { return _POBoxLastChange; }
            set
            {
                _POBoxLastChange = value;
                OnPropertyChanged();
            }
        }

        public string HouseNumberLastChange
        {
            get { return _HouseNumberLastChange; }
            set
            {
                _HouseNumberLastChange = value;
                OnPropertyChanged();
            }
        }

        public string DirectionLastChange
        {
            get { return _DirectionLastChange; }
            set
            {
                _DirectionLastChange = value;
                OnPropertyChanged();
            }
        }

        public string StreetNameLastChange
        {
            get { return _StreetNameLastChange; }
            set
            {
                _StreetNameLastChange = value;
                OnPropertyChanged();
            }
        }

        public string StreetTypeLastChange
        {
            get { return _StreetTypeLastChange; }
            set
            {
                _StreetTypeLastChange = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Listed among the LastChange properties even though its backing field is declared with
        /// the New fields.
        /// </summary>
        public string ApartmentNumberLastChange
        {
            get { return _ApartmentNumberLastChange; }
            set
            {
                _ApartmentNumberLastChange = value;
                OnPropertyChanged();
            }
        }

        public string CityLastChange
        {
            get { return _CityLastChange; }
            set
            {
                _CityLastChange = value;
                OnPropertyChanged();
            }
        }

        public string StateLastChange
        {
            get { return _StateLastChange; }
            set
            {
                _StateLastChange = value;
                OnPropertyChanged();
            }
        }

        public string ZipCodeLastChange
        {
            get { return _ZipCodeLastChange; }
            set
            {
                _ZipCodeLastChange = value;
                OnPropertyChanged();
            }
        }

        public string ZipCode2LastChange
        {
            get { return _ZipCode2LastChange; }
            set
            {
                _ZipCode2LastChange = value;
                OnPropertyChanged();
            }
        }

        public string CountryLastChange
        {
            get { return _CountryLastChange; }
            set
            {
                _CountryLastChange = value;
                OnPropertyChanged();
            }
        }

        public string HomePhone1LastChange
        {
            get { return _HomePhone1LastChange; }
            set
            {
                _HomePhone1LastChange = value;
                OnPropertyChanged();
            }
        }

        public string HomePhone2LastChange
        {
            get { return _HomePhone2LastChange; }
            set
            {
                _HomePhone2LastChange = value;
                OnPropertyChanged();
            }
        }

        public string LanguageAtHomeLastChange
        {
            get { return _LanguageAtHomeLastChange; }
            set
            {
                _LanguageAtHomeLastChange = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Can only hold true or false, so a record that never set it reports false here.
        /// </summary>
        public bool SendMailingsInSpanishLastChange
        {
            get { return _SendMailingsInSpanishLastChange; }
            set
            {
                _SendMailingsInSpanishLastChange = value;
                OnPropertyChanged();
            }
        }

        public string POBoxAddressLine1LastChange
        {
            get { return _POBoxAddressLine1LastChange; }
            set
            {
                _POBoxAddressLine1LastChange = value;
                OnPropertyChanged();
            }
        }

        public string POBoxAddressLine2LastChange
        {
            get { return _POBoxAddressLine2LastChange; }
            set
            {
                _POBoxAddressLine2LastChange = value;
                OnPropertyChanged();
            }
        }

        public string POBoxAddressLine3LastChange
        {
            get { return _POBoxAddressLine3LastChange; }
            set
            {
                _POBoxAddressLine3LastChange = value;
                OnPropertyChanged();
            }
        }

        public string POBoxAddressCityLastChange
        {
            get { return _POBoxAddressCityLastChange; }
            set
            {
                _POBoxAddressCityLastChange = value;
                OnPropertyChanged();
            }
        }

        public string POBoxAddressStateLastChange
        {
            get { return _POBoxAddressStateLastChange; }
            set
            {
                _POBoxAddressStateLastChange = value;
                OnPropertyChanged();
            }
        }

        public string POBoxAddressZipLastChange
        {
            get { return _POBoxAddressZipLastChange; }
            set
            {
                _POBoxAddressZipLastChange = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Setting SyncAddress raises only its own name and triggers no copying between the sets
        /// within this class.
        /// </summary>
        public bool SyncAddress
        {
            get { return _SyncAddress; }
            set
            {
                _SyncAddress = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Subscribers receive this object as sender and one property name per assignment. With no
        /// subscribers the event stays null.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName lets the language fill in the calling member's name, so
        /// OnPropertyChanged() called from the HouseNumber setter sends "HouseNumber". Passing a
        /// name explicitly would override it.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // The null-conditional call skips raising when nothing is subscribed. Otherwise it
            // runs every handler synchronously before the setter returns, so an exception thrown
            // by a handler escapes from the property assignment.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
