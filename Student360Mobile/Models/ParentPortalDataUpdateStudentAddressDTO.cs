/*
 * Holds one student address as a bindable model with three parallel copies of the same twelve
 * address parts: the values on record, the proposed values, and a per-part last-change string,
 * plus an id, a group key and three flags. Every property setter stores its value into its backing
 * field and then raises PropertyChanged with that property's name, so a bound view refreshes field
 * by field. Setters do not compare old and new values, so assigning an unchanged value still
 * raises the event. No property reads or updates another.
 */
using System.ComponentModel;
using JetBrains.Annotations;

namespace Student360Mobile.Models
{
    /// <summary>
    /// The event is raised only through the private OnPropertyChanged helper at the end; no other
    /// code here raises it.
    /// </summary>
    public class ParentPortalDataUpdateStudentAddressDTO : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields keep their defaults until a setter runs: 0 for AddressId, null for every
        /// string, and false for every bool.
        /// </summary>
        private int _AddressId;
        private string _GroupIdentifier;
        /// <summary>
        /// The New and LastChange groups below repeat these twelve names with a suffix. Adding an
        /// address part means adding a field and a property in each of the three groups so that
        /// they stay aligned.
        /// </summary>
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
        /// Proposed values are kept apart from the current ones, so editing them here leaves the
        /// current fields unchanged.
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
        /// LastChange fields are plain strings like the rest; nothing in this class fills them in
        /// or parses them.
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
        /// The three flags are independent: setting PrimaryAddress does not change
        /// SameAsPrimaryResidence or SyncAddress, and the class enforces no combination of them.
        /// </summary>
        private bool _PrimaryAddress;
        private bool _SameAsPrimaryResidence;
        private bool _SyncAddress;

        /// <summary>
        /// Every property below follows the same pattern: store first, then notify. A handler that
        /// reads the property during PropertyChanged therefore already sees the new value.
        /// </summary>
        public int AddressId
        {
            get => _AddressId;
            set { _AddressId = value; OnPropertyChanged(nameof(AddressId)); }
        }

        public string GroupIdentifier
        {
            get => _GroupIdentifier;
            set { _GroupIdentifier = value; OnPropertyChanged(nameof(GroupIdentifier)); }
        }

        /// <summary>
        /// Bool setters raise PropertyChanged even when assigned the value already held, so a
        /// handler must not assume that a notification means a real change.
        /// </summary>
        public bool PrimaryAddress
        {
            get => _PrimaryAddress;
            set { _PrimaryAddress = value; OnPropertyChanged(nameof(PrimaryAddress)); }
        }

        public bool SameAsPrimaryResidence
        {
            get => _SameAsPrimaryResidence;
            set { _SameAsPrimaryResidence = value; OnPropertyChanged(nameof(SameAsPrimaryResidence)); }
        }

        #region Student current address

        public string POBox
        {
            get => _POBox;
            set { _POBox = value; OnPropertyChanged(nameof(POBox)); }
        }

        public string HouseNumber
        {
            get => _HouseNumber;
            set { _HouseNumber = value; OnPropertyChanged(nameof(HouseNumber)); }
        }

        public string Direction
        {
            get => _Direction;
            set { _Direction = value; OnPropertyChanged(nameof(Direction)); }
        }

        public string StreetName
        {
            get => _StreetName;
            set { _StreetName = value; OnPropertyChanged(nameof(StreetName)); }
        }

        public string StreetType
        {
            get => _StreetType;
            set { _StreetType = value; OnPropertyChanged(nameof(StreetType)); }
        }

        public string ApartmentNumber
        {
            get => _ApartmentNumber;
            set { _ApartmentNumber = value; OnPropertyChanged(nameof(ApartmentNumber)); }
        }

        public string City
        {
            get => _City;
            set { _City = value; OnPropertyChanged(nameof(City)); }
        }

        public string State
        {
            get => _State;
            set { _State = value; OnPropertyChanged(nameof(State)); }
        }

        public string ZipCode
        {
            get => _ZipCode;
            set { _ZipCode = value; OnPropertyChanged(nameof(ZipCode)); }
        }

        public string ZipCode2
        {
            get => _ZipCode2;
            set { _ZipCode2 = value; OnPropertyChanged(nameof(ZipCode2)); }
        }

        public string Country
        {
            get => _Country;
            set { _Country = value; OnPropertyChanged(nameof(Country)); }
        }

        public string Phone
        {
            get => _Phone;
            set { _Phone = value; OnPropertyChanged(nameof(Phone)); }
        }

        #endregion

        #region New student address values

        /// <summary>
        /// Each New setter notifies under its own name only. For example, setting CityNew raises
        /// PropertyChanged with "CityNew" and leaves City untouched, so a view showing both columns
        /// refreshes only the edited one.
        /// </summary>
        public string POBoxNew
        {
            get => _POBoxNew;
            set { _POBoxNew = value; OnPropertyChanged(nameof(POBoxNew)); }
        }

        public string HouseNumberNew
        {
            get => _HouseNumberNew;
            set { _HouseNumberNew = value; OnPropertyChanged(nameof(HouseNumberNew)); }
        }

        public string DirectionNew
        {
            get => _DirectionNew;
            set { _DirectionNew = value; OnPropertyChanged(nameof(DirectionNew)); }
        }

        public string StreetNameNew
        {
            get => _StreetNameNew;
            set { _StreetNameNew = value; OnPropertyChanged(nameof(StreetNameNew)); }
        }

        public string StreetTypeNew
        {
            get => _StreetTypeNew;
            set { _StreetTypeNew = value; OnPropertyChanged(nameof(StreetTypeNew)); }
        }

        public string ApartmentNumberNew
        {
            get => _ApartmentNumberNew;
            set { _ApartmentNumberNew = value; OnPropertyChanged(nameof(ApartmentNumberNew)); }
        }

        public string CityNew
        {
            get => _CityNew;
            set { _CityNew = value; OnPropertyChanged(nameof(CityNew)); }
        }

        public string StateNew
        {
            get => _StateNew;
            set { _StateNew = value; OnPropertyChanged(nameof(StateNew)); }
        }

        public string ZipCodeNew
        {
            get => _ZipCodeNew;
            set { _ZipCodeNew = value; OnPropertyChanged(nameof(ZipCodeNew)); }
        }

        public string ZipCode2New
        {
            get => _ZipCode2New;
            set { _ZipCode2New = value; OnPropertyChanged(nameof(ZipCode2New)); }
        }

        public string CountryNew
        {
            get => _CountryNew;
            set { _CountryNew = value; OnPropertyChanged(nameof(CountryNew)); }
        }

        public string PhoneNew
        {
            get => _PhoneNew;
            set { _PhoneNew = value; OnPropertyChanged(nameof(PhoneNew)); }
        }
        #endregion

        #region Student address last changes values

        /// <summary>
        /// LastChange properties follow the same store-then-notify pattern, and neither the current
        /// nor the New setters assign them.
        /// </summary>
        public string POBoxLastChange
        {
            get => _POBoxLastChange;
            set { _POBoxLastChange = value; OnPropertyChanged(nameof(POBoxLastChange)); }
        }

        public string HouseNumberLastChange
        {
            get => _HouseNumberLastChange;
            set { _HouseNumberLastChange = value; OnPropertyChanged(nameof(HouseNumberLastChange)); }
        }

        public string DirectionLastChange
        {
            get => _DirectionLastChange;
            set { _DirectionLastChange = value; OnPropertyChanged(nameof(DirectionLastChange)); }
        }

        public string StreetNameLastChange
        {
            get => _StreetNameLastChange;
            set { _StreetNameLastChange = value; OnPropertyChanged(nameof(StreetNameLastChange)); }
        }

        public string StreetTypeLastChange
        {
            get => _StreetTypeLastChange;
            set { _StreetTypeLastChange = value; OnPropertyChanged(nameof(StreetTypeLastChange)); }
        }

        public string ApartmentNumberLastChange
        {
            get => _ApartmentNumberLastChange;
            set { _ApartmentNumberLastChange = value; OnPropertyChanged(nameof(ApartmentNumberLastChange)); }
        }

        public string CityLastChange
        {
            get => _CityLastChange;
            set { _CityLastChange = value; OnPropertyChanged(nameof(CityLastChange)); }
        }

        public string StateLastChange
        {
            get => _StateLastChange;
            set { _StateLastChange = value; OnPropertyChanged(nameof(StateLastChange)); }
        }

        public string ZipCodeLastChange
        {
            get => _ZipCodeLastChange;
            set { _ZipCodeLastChange = value; OnPropertyChanged(nameof(ZipCodeLastChange)); }
        }

        public string ZipCode2LastChange
        {
            get => _ZipCode2LastChange;
            set { _ZipCode2LastChange = value; OnPropertyChanged(nameof(ZipCode2LastChange)); }
        }

        public string CountryLastChange
        {
            get => _CountryLastChange;
            set { _CountryLastChange = value; OnPropertyChanged(nameof(CountryLastChange)); }
        }

        public string PhoneLastChange
        {
            get => _PhoneLastChange;
            set { _PhoneLastChange = value; OnPropertyChanged(nameof(PhoneLastChange)); }
        }
        #endregion

        /// <summary>
        /// SyncAddress sits outside the three regions but notifies exactly like the others.
        /// </summary>
        public bool SyncAddress
        {
            get => _SyncAddress;
            set { _SyncAddress = value; OnPropertyChanged(nameof(SyncAddress)); }
        }

        /// <summary>
        /// Null until a listener subscribes; raising it with no subscribers does nothing because of
        /// the null-conditional call below.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Every setter passes nameof(...) explicitly, so none of them uses the CallerMemberName
        /// default. If a setter omitted the argument, the compiler would supply that property's
        /// name instead. The JetBrains attribute only informs code analysis tools.
        /// </summary>
        [NotifyPropertyChangedInvocator]
        private void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            // The ?. operator reads the delegate once, so a handler removed between the check and
            // the call cannot cause a null dereference. The args carry only the property name, not
            // the old or new value.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
