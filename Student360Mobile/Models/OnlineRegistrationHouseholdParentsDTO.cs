/*
 * Represents one household: the family and member ids, who last updated it and when, two flags,
 * and the collection of contact records. Each setter stores its value and raises PropertyChanged
 * through OnPropertyChanged. No derived state is computed at this level; field comparisons and
 * colours live in each contact.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Student360Mobile.Models
{
    public class OnlineRegistrationHouseholdParentsDTO : INotifyPropertyChanged
    {
        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Only raises the event. The CallerMemberName default is never used, because every setter
        /// passes nameof explicitly.
        /// </summary>
        void OnPropertyChanged([CallerMemberName]string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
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

        /// <summary>
        /// Stored and notified only. Nothing in this class compares it with the PeopleId values of
        /// the contacts.
        /// </summary>
        private int _minPeopleId = 0;
        public int MinPeopleId
        {
            get
            {
                return _minPeopleId;
            }
            set
            {
                _minPeopleId = value;
                OnPropertyChanged(nameof(MinPeopleId));
            }
        }

        private int _FamilyId = 0;
        public int FamilyId
        {
            get
            {
                return _FamilyId;
            }
            set
            {
                _FamilyId = value;
                OnPropertyChanged(nameof(FamilyId));
            }
        }

        private int _CurrentUserMemberId = 0;
        public int CurrentUserMemberId
        {
            get
            {
                return _CurrentUserMemberId;
            }
            set
            {
                _CurrentUserMemberId = value;
                OnPropertyChanged(nameof(CurrentUserMemberId));
            }
        }

        private string _LastUpdatedUserName;
        public string LastUpdatedUserName
        {
            get
            {
                return _LastUpdatedUserName;
            }
            set
            {
                _LastUpdatedUserName = value;
                OnPropertyChanged(nameof(LastUpdatedUserName));
            }
        }

        /// <summary>
        /// Holds DateTime's default value until it is assigned.
        /// </summary>
        private DateTime _LastUpdated;
        public DateTime LastUpdated
        {
            get
            {
                return _LastUpdated;
            }
            set
            {
                _LastUpdated = value;
                OnPropertyChanged(nameof(LastUpdated));
            }
        }

        /// <summary>
        /// Stored flag with notification. Any permission it expresses is enforced by the code that
        /// reads it.
        /// </summary>
        private bool _AllowPrimaryParentUpdateAllContacts = false;
        public bool AllowPrimaryParentUpdateAllContacts
        {
            get
            {
                return _AllowPrimaryParentUpdateAllContacts;
            }
            set
            {
                _AllowPrimaryParentUpdateAllContacts = value;
                OnPropertyChanged(nameof(AllowPrimaryParentUpdateAllContacts));
            }
        }

        private bool _Status = false;
        public bool Status
        {
            get
            {
                return _Status;
            }
            set
            {
                _Status = value;
                OnPropertyChanged(nameof(Status));
            }
        }

        /// <summary>
        /// Replacing the collection raises a notification here. Edits inside a contact raise that
        /// contact's own PropertyChanged, not this household's.
        /// </summary>
        private IEnumerable<OnlineRegistrationHouseholdParentContactsDTO> _OnlineRegistrationHouseholdParentContacts;
        public IEnumerable<OnlineRegistrationHouseholdParentContactsDTO> OnlineRegistrationHouseholdParentContacts
        {
            get
            {
                return _OnlineRegistrationHouseholdParentContacts;
            }
            set
            {
                _OnlineRegistrationHouseholdParentContacts = value;
                OnPropertyChanged(nameof(OnlineRegistrationHouseholdParentContacts));
            }
        }


    }
}
