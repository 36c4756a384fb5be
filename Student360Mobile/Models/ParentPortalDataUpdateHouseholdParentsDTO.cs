/*
 * Holds one family's contact list: a family identifier, the current member's identifier, a
 * permission flag and a sequence of contact records, all with assign-then-notify setters.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Student360Mobile.Models
{
    public class ParentPortalDataUpdateHouseholdParentsDTO : INotifyPropertyChanged
    {
        private int _FamilyId;
        private int _CurrentUserMemberId;
        /// <summary>
        /// Defaults to false. This class only stores the flag and does not act on it when contacts
        /// change.
        /// </summary>
        private bool _AllowPrimaryParentUpdateAllContacts;
        /// <summary>
        /// Null until assigned. Replacing the sequence raises PropertyChanged, but changes inside
        /// it are not reported here, and nothing checks that CurrentUserMemberId matches any
        /// contact.
        /// </summary>
        private IEnumerable<ParentPortalDataUpdateHouseholdParentContactsDTO> _ParentPortalDataUpdateHouseholdParentContacts;

        public int FamilyId
        {
            get { return _FamilyId; }
            set
            {
                _FamilyId = value;
                OnPropertyChanged();
            }
        }

        public int CurrentUserMemberId
        {
            get { return _CurrentUserMemberId; }
            set
            {
                _CurrentUserMemberId = value;
                OnPropertyChanged();
            }
        }

        public bool AllowPrimaryParentUpdateAllContacts
        {
            get { return _AllowPrimaryParentUpdateAllContacts; }
            set
            {
                _AllowPrimaryParentUpdateAllContacts = value;
                OnPropertyChanged();
            }
        }

        public IEnumerable<ParentPortalDataUpdateHouseholdParentContactsDTO> ParentPortalDataUpdateHouseholdParentContacts
        {
            get { return _ParentPortalDataUpdateHouseholdParentContacts; }
            set
            {
                _ParentPortalDataUpdateHouseholdParentContacts = value;
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
