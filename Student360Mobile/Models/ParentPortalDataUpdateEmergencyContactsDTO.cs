/*
 * Wraps a family's set of emergency contacts for the parent-portal data update. It holds the
 * family id, who last updated it and when, a status flag, and the sequence of contact detail
 * objects. Each setter stores its value and raises PropertyChanged under the property's name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Student360Mobile.Models
{
    public class ParentPortalDataUpdateEmergencyContactsDTO : INotifyPropertyChanged
    {
        int _FamilyId;
        string _LastUpdatedUserName;
        /// <summary>
        /// If never assigned, this holds default(DateTime), which is DateTime.MinValue.
        /// </summary>
        DateTime _LastUpdated;
        bool _Status;
        IEnumerable<ParentPortalDataUpdateEmergencyContactDetailDTO> _ParentPortalDataUpdateEmergencyContactDetail;
        public int FamilyId
        {
            get
            {
                return _FamilyId;
            }
            set
            {
                _FamilyId = value;
                OnPropertyChanged("FamilyId");
            }
        }
        public string LastUpdatedUserName
        {
            get
            {
                return _LastUpdatedUserName;
            }
            set
            {
                _LastUpdatedUserName = value;
                OnPropertyChanged("LastUpdatedUserName");
            }
        }
        public DateTime LastUpdated
        {
            get
            {
                return _LastUpdated;
            }
            set
            {
                _LastUpdated = value;
                OnPropertyChanged("LastUpdated");
            }
        }
        public bool Status
        {
            get
            {
                return _Status;
            }
            set
            {
                _Status = value;
                OnPropertyChanged("Status");
            }
        }
        /// <summary>
        /// Notification fires only when the whole sequence is replaced, and also when the same
        /// instance is assigned again. Adding to or changing items inside the collection raises
        /// nothing from this class; each detail object announces its own field changes.
        /// </summary>
        public IEnumerable<ParentPortalDataUpdateEmergencyContactDetailDTO> ParentPortalDataUpdateEmergencyContactDetail
        {
            get
            {
                return _ParentPortalDataUpdateEmergencyContactDetail;
            }
            set
            {
                _ParentPortalDataUpdateEmergencyContactDetail = value;
                OnPropertyChanged("ParentPortalDataUpdateEmergencyContactDetail");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises the event with the name given by each setter. No value is compared or derived
        /// here.
        /// </summary>
        private void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
