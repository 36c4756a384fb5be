/*
 * Holds a family's emergency contact screen with its update details and packet status. Its
 * sequence of contact detail entries notifies bindings when it is replaced.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Student360Mobile.Models
{
    public class OnlineRegistrationEmergencyContactsDTO : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Invokes PropertyChanged only when a handler is attached; the setter passes the property
        /// name explicitly.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public int Id { get; set; }
        public int FamilyId { get; set; }
        public string LastUpdatedUserName { get; set; }
        public bool NewFamily { get; set; }
        public DateTime LastUpdated { get; set; }
        public bool Status { get; set; }
        public bool PacketStatus { get; set; }

        private IEnumerable<OnlineRegistrationEmergencyContactDetailDTO> _OnlineRegistrationEmergencyContactDetail;

        public IEnumerable<OnlineRegistrationEmergencyContactDetailDTO> OnlineRegistrationEmergencyContactDetail
        {
            get { return _OnlineRegistrationEmergencyContactDetail; }
            // Assignment raises PropertyChanged every time, but changing entries inside the
            // sequence does not, so a new sequence must be assigned for bindings to refresh.
            set { _OnlineRegistrationEmergencyContactDetail = value; OnPropertyChanged("OnlineRegistrationEmergencyContactDetail"); }
        }
    }
}
