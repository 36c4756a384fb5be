/*
 * Holds one registration screen for a student, with the student's identity, school, picture and
 * update details, plus the form objects and lookup values that make up the screen. It implements
 * INotifyPropertyChanged, but only its two collection properties raise PropertyChanged. The rest
 * are auto-properties, so bindings see a change there only when a collection is replaced.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Student360Mobile.Models
{
    public class OnlineRegistrationCustomFormDTO : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when a handler is attached. The setters below pass names
        /// explicitly, so the CallerMemberName default is not relied on.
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
        public int CurrentUserMemberId { get; set; }
        public int StudentId { get; set; }
        public int StudentMemberId { get; set; }
        public int PID_ID { get; set; }    
        public string StudentName { get; set; }
        public string GradeLevel { get; set; }
        public string SchoolName { get; set; }
        public byte[] Picture { get; set; }
        public string LastUpdatedUserName { get; set; }
        public DateTime LastUpdated { get; set; }
        public bool Status { get; set; }
        public bool StudentScreen { get; set; }
        public string ScreenName { get; set; }


        private IEnumerable<OnlineRegistrationCustomFormObjectsDTO> _OnlineRegistrationCustomFormObjects;
        public IEnumerable<OnlineRegistrationCustomFormObjectsDTO> OnlineRegistrationCustomFormObjects
        {
            get { return _OnlineRegistrationCustomFormObjects; }
            // Fires on every assignment, even of the same collection, and only on replacement:
            // adding to or changing items inside the sequence raises nothing here.
            set { _OnlineRegistrationCustomFormObjects = value;
                OnPropertyChanged("OnlineRegistrationCustomFormObjects");
            }
        }

        private IEnumerable<OnlineRegistrationUserDefinedLookupDTO> _OnlineRegistrationUserDefinedLookup;
        public IEnumerable<OnlineRegistrationUserDefinedLookupDTO>
            OnlineRegistrationUserDefinedLookup
        {
            get { return _OnlineRegistrationUserDefinedLookup; }
            set
            {
                _OnlineRegistrationUserDefinedLookup = value;
                OnPropertyChanged("OnlineRegistrationUserDefinedLookup");
            }


        }

        public bool PacketStatus { get; set; }
    }
}
