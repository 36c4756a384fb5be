/*
 * Carries a family's household-address settings as a bindable object. It holds which address parts
 * are required, a status flag, who last updated the record and when, and the address detail rows.
 * Each setter stores its value and raises PropertyChanged with the property's name, with no
 * comparison or derived values. Setting the same value again therefore still notifies.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Student360Mobile.Models
{
    public class OnlineRegistrationHouseholdAddressesDTO : INotifyPropertyChanged
    {
        private int _Id;
        private int _FamilyId;
        private int _CurrentUserMemberId;
        private string _LastUpdatedUserName;
        /// <summary>
        /// Until it is set, this holds default(DateTime), which is DateTime.MinValue.
        /// </summary>
        private DateTime _LastUpdated;
        /// <summary>
        /// The Require flags start false and are independent of one another. This class only stores
        /// them and checks no address against them.
        /// </summary>
        private bool _RequireHouseNumber;
        private bool _RequireStreet;
        private bool _RequireStreetType;
        private bool _RequireCity;
        private bool _RequireState;
        private bool _RequireZipCode;
        private bool _RequireZipCode2;
        private bool _RequireCounty;
        private bool _Status;
        /// <summary>
        /// This is held as an IEnumerable, so only assigning a new sequence raises an event.
        /// Changes inside the rows are not reported by this class.
        /// </summary>
        private IEnumerable<OnlineRegistrationHouseholdAddressesDetailDTO> _OnlineRegistrationHouseholdAddressesDetail;

        public int Id { get { return _Id; } set { _Id = value; OnPropertyChanged("Id"); } }
        public int FamilyId { get { return _FamilyId; } set { _FamilyId = value; OnPropertyChanged("FamilyId"); } }
        public int CurrentUserMemberId { get { return _CurrentUserMemberId; } set { _CurrentUserMemberId = value; OnPropertyChanged("CurrentUserMemberId"); } }
        public string LastUpdatedUserName { get { return _LastUpdatedUserName; } set { _LastUpdatedUserName = value; OnPropertyChanged("LastUpdatedUserName"); } }
        public DateTime LastUpdated { get { return _LastUpdated; } set { _LastUpdated = value; OnPropertyChanged("LastUpdated"); } }
        public bool RequireHouseNumber { get { return _RequireHouseNumber; } set { _RequireHouseNumber = value; OnPropertyChanged("RequireHouseNumber"); } }
        public bool RequireStreet { get { return _RequireStreet; } set { _RequireStreet = value; OnPropertyChanged("RequireStreet"); } }
        public bool RequireStreetType { get { return _RequireStreetType; } set { _RequireStreetType = value; OnPropertyChanged("RequireStreetType"); } }
        public bool RequireCity { get { return _RequireCity; } set { _RequireCity = value; OnPropertyChanged("RequireCity"); } }
        public bool RequireState { get { return _RequireState; } set { _RequireState = value; OnPropertyChanged("RequireState"); } }
        public bool RequireZipCode { get { return _RequireZipCode; } set { _RequireZipCode = value; OnPropertyChanged("RequireZipCode"); } }
        public bool RequireZipCode2 { get { return _RequireZipCode2; } set { _RequireZipCode2 = value; OnPropertyChanged("RequireZipCode2"); } }
        public bool RequireCounty { get { return _RequireCounty; } set { _RequireCounty = value; OnPropertyChanged("RequireCounty"); } }
        public bool Status { get { return _Status; } set { _Status = value; OnPropertyChanged("Status"); } }
        public IEnumerable<OnlineRegistrationHouseholdAddressesDetailDTO> OnlineRegistrationHouseholdAddressesDetail { get { return _OnlineRegistrationHouseholdAddressesDetail; } set { _OnlineRegistrationHouseholdAddressesDetail = value; OnPropertyChanged("OnlineRegistrationHouseholdAddressesDetail"); } }

        /// <summary>
        /// Unlike the emergency-contact DTOs, this method derives nothing and only raises the
        /// event, doing nothing when there are no subscribers.
        /// </summary>
        private void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName)); ;
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
