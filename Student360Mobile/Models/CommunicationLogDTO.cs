/*
 * Holds one communication log entry for a student: who and when, the type, result and notes,
 * notification flags, audit fields, display text and its attachments. ReasonList is the only
 * property that tells bound views it changed; the rest are auto-properties and stay silent when
 * set. Assigning a new list raises PropertyChanged, but adding to or removing from the existing
 * List<LookUpData> does not. A view bound to it therefore refreshes only when the whole list is
 * replaced.
 */
namespace Student360Mobile.Models
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using Xamarin.Forms;

    public class CommunicationLogDTO : INotifyPropertyChanged
    {
        private List<LookUpData> _ReasonList;

        public int Id { get; set; }
        public int StudentId { get; set; }
        public int StaffId { get; set; }
        public string StudentNumber { get; set; }
        public string NickName { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string StaffName { get; set; }
        public string Site { get; set; }
        public string Year { get; set; }
        /// <summary>
        /// Date and Time are both full DateTime values, and nothing here keeps their parts in step.
        /// Code that shows or saves the entry decides which part of each it uses.
        /// </summary>
        public DateTime Date { get; set; }
        public DateTime Time { get; set; }
        public string TypeId { get; set; }
        public string ContactPersonId { get; set; }
        public string Notes { get; set; }
        public string ResultId { get; set; }
        public string Attach { get; set; }
        public string Location { get; set; }
        public int Duration { get; set; }
        public string Comments { get; set; }
        public string RequestedBy { get; set; }
        public string Reaction { get; set; }
        public bool NotifyCounselor { get; set; }
        public bool NotifyParent { get; set; }
        public bool NotifyStudent { get; set; }
        public bool NotifyTeacher { get; set; }
        public DateTime AddedOn { get; set; }
        public string LastUpdatedBy { get; set; }
        public DateTime LastUpdatedOn { get; set; }
        public string StudentDisplayName { get; set; }
        public string TypeDescription { get; set; }
        public bool AllStaffVisible { get; set; }
        /// <summary>
        /// CanEditText and CanDeleteText are strings, not bools, so their content is whatever the
        /// sender put there. DateTimeText is likewise stored text and is not built from Date and
        /// Time.
        /// </summary>
        public string CanEditText { get; set; }
        public string CanDeleteText { get; set; }
        public bool ShowShortNotes { get; set; }
        public string DateTimeText { get; set; }
        /// <summary>
        /// Typed as IEnumerable, so it may be a list or a lazy sequence. It has no initializer and
        /// is null until set.
        /// </summary>
        public IEnumerable<CommunicationLogAttachmentDTO> AttachmentRecords { get; set; }
        public string MassEmailLogId { get; set; }
        public string RequestedByName { get; set; }
        public string Reason { get; set; }
        public string ConfidentialNote { get; set; }

        public List<LookUpData> ReasonList
        {
            get { return _ReasonList; }
            // The name is passed as a literal; calling OnPropertyChanged() with no argument here
            // would supply the same name through CallerMemberName.
            set { _ReasonList = value; OnPropertyChanged("ReasonList"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills propertyName with the calling member's name when it is left out,
        /// and the null-conditional invoke skips the call when nothing is subscribed.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
