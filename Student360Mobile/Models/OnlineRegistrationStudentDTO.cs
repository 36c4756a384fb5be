/*
 * Holds one family's online-registration student data in a form a UI can bind to: identifiers,
 * address-field requirement flags, race settings, parent names and relationships, a sequence of
 * per-student detail records and a race lookup list. Every property is backed by a private field,
 * and every setter stores the value and then raises PropertyChanged with that property's own name.
 * Nothing is validated or derived here, and no call order is needed; bound views simply refresh
 * whenever any setter runs.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Student360Mobile.Models
{
    public class OnlineRegistrationStudentDTO : INotifyPropertyChanged
    {
        #region BackingVariables
        /// <summary>
        /// Until assigned, ints read as 0, strings as null and bools as false, so a freshly built
        /// instance requires no address field.
        /// </summary>
        private int _FamilyId, _CurrentUserMemberId, _StudentMaxRace, _Id, _Parent1DefaultRelationship, _Parent2DefaultRelationship, _StudentBlankRace;
        private string _ORActivatedForGradeLevels, _LastUpdatedUserName, _Parent1Name, _Parent2Name, _ScreenName;
        private bool _RequireHouseNumber, _RequireStreet, _RequireStreetType, _RequireCity, _RequireState, _RequireZipCode, _RequireZipCode2, _RequireCounty, _AllowUserToAddStudent, _Status;
        /// <summary>
        /// The setter keeps whatever reference it is given, so later changes made through that same
        /// reference show up here without any notification.
        /// </summary>
        private IEnumerable<OnlineRegistrationStudentDetailDTO> _OnlineRegistrationStudentDetail;
        /// <summary>
        /// Adding or removing items in the list does not raise PropertyChanged; only assigning a
        /// new list through RaceList does.
        /// </summary>
        private List<LookUpData> _RaceList;
        #endregion

        #region PublicProperties
        public int Id
        {
            get { return _Id; }
            // No equality check comes before the notification, so assigning the same value again
            // still notifies listeners, and every other setter behaves the same way.
            set { _Id = value; OnPropertyChanged("Id"); }
        }

        public int FamilyId
        {
            get { return _FamilyId; }
            set { _FamilyId = value; OnPropertyChanged("FamilyId"); }
        }

        public int CurrentUserMemberId
        {
            get { return _CurrentUserMemberId; }
            set { _CurrentUserMemberId = value; OnPropertyChanged("CurrentUserMemberId"); }
        }

        public string LastUpdatedUserName
        {
            get { return _LastUpdatedUserName; }
            set { _LastUpdatedUserName = value; OnPropertyChanged("LastUpdatedUserName"); }
        }

        public int StudentBlankRace
        {
            get { return _StudentBlankRace; }
            set { _StudentBlankRace = value; OnPropertyChanged("StudentBlankRace"); }
        }

        public int StudentMaxRace
        {
            get { return _StudentMaxRace; }
            set { _StudentMaxRace = value; OnPropertyChanged("StudentMaxRace"); }
        }

        /// <summary>
        /// The address requirement flags are independent of each other, and nothing in this type
        /// enforces them against address data.
        /// </summary>
        public bool RequireHouseNumber
        {
            get { return _RequireHouseNumber; }
            set { _RequireHouseNumber = value; OnPropertyChanged("RequireHouseNumber"); }
        }

        public bool RequireStreet
        {
            get { return _RequireStreet; }
            set { _RequireStreet = value; OnPropertyChanged("RequireStreet"); }
        }

        public bool RequireStreetType
        {
            get { return _RequireStreetType; }
            set { _RequireStreetType = value; OnPropertyChanged("RequireStreetType"); }
        }

        public bool RequireCity
        {
            get { return _RequireCity; }
            set { _RequireCity = value; OnPropertyChanged("RequireCity"); }
        }

        public bool RequireState
        {
            get { return _RequireState; }
            set { _RequireState = value; OnPropertyChanged("RequireState"); }
        }

        public bool RequireZipCode
        {
            get { return _RequireZipCode; }
            set { _RequireZipCode = value; OnPropertyChanged("RequireZipCode"); }
        }

        public bool RequireZipCode2
        {
            get { return _RequireZipCode2; }
            set { _RequireZipCode2 = value; OnPropertyChanged("RequireZipCode2"); }
        }

        public bool RequireCounty
        {
            get { return _RequireCounty; }
            set { _RequireCounty = value; OnPropertyChanged("RequireCounty"); }
        }

        public bool AllowUserToAddStudent
        {
            get { return _AllowUserToAddStudent; }
            set { _AllowUserToAddStudent = value; OnPropertyChanged("AllowUserToAddStudent"); }
        }

        /// <summary>
        /// Stored as a plain string exactly as assigned; no parsing or splitting happens in this
        /// type.
        /// </summary>
        public string ORActivatedForGradeLevels
        {
            get { return _ORActivatedForGradeLevels; }
            set { _ORActivatedForGradeLevels = value; OnPropertyChanged("ORActivatedForGradeLevels"); }
        }

        public IEnumerable<OnlineRegistrationStudentDetailDTO> OnlineRegistrationStudentDetail
        {
            get { return _OnlineRegistrationStudentDetail; }
            // Notification fires only when the whole sequence is replaced, not when detail records
            // inside it change their own values.
            set { _OnlineRegistrationStudentDetail = value; OnPropertyChanged("OnlineRegistrationStudentDetail"); }
        }

        public int Parent1DefaultRelationship
        {
            get { return _Parent1DefaultRelationship; }
            set { _Parent1DefaultRelationship = value; OnPropertyChanged("Parent1DefaultRelationship"); }
        }

        public int Parent2DefaultRelationship
        {
            get { return _Parent2DefaultRelationship; }
            set { _Parent2DefaultRelationship = value; OnPropertyChanged("Parent2DefaultRelationship"); }
        }

        public string Parent1Name
        {
            get { return _Parent1Name; }
            set { _Parent1Name = value; OnPropertyChanged("Parent1Name"); }
        }

        public string Parent2Name
        {
            get { return _Parent2Name; }
            set { _Parent2Name = value; OnPropertyChanged("Parent2Name"); }
        }

        public string ScreenName
        {
            get { return _ScreenName; }
            set { _ScreenName = value; OnPropertyChanged("ScreenName"); }
        }

        public bool Status
        {
            get { return _Status; }
            set { _Status = value; OnPropertyChanged("Status"); }
        }

        public List<LookUpData> RaceList
        {
            get { return _RaceList; }
            // A null list can be assigned and read back, so readers should expect null until the
            // list is loaded.
            set { _RaceList = value; OnPropertyChanged("RaceList"); }
        }

        #endregion

        #region NotifyPropertyImplementation

        /// <summary>
        /// Stays null until a handler subscribes, and in that case a change raises nothing.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Each setter passes its name as a literal, so the CallerMemberName default only matters
        /// when a caller omits the argument; then the calling member's name is filled in.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // The null-conditional call reads the delegate once, so with no subscribers the call
            // does nothing instead of throwing.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
