/*
 * Bindable record for one submitted absence notice. Only StartDate, EndDate, Reason and
 * Attachments raise PropertyChanged when set. The other properties are auto-properties that change
 * silently, so a view bound to Status or Deleted will not refresh from this object alone.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using JetBrains.Annotations;

namespace Student360Mobile.Models
{
    public class ReviewAbsentNoticesDTO : INotifyPropertyChanged
    {
        public int Id { get; set; }
        public int StudentId { get; set; }
        public string StudentNumber { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public int SubmittedPeopleId { get; set; }
        public bool Deleted { get; set; }

        private DateTime startdate;
        public DateTime StartDate
        {
            get => startdate;
            set { startdate = value; OnPropertyChanged(nameof(StartDate)); }
        }

        private DateTime enddate;
        public DateTime EndDate
        {
            get => enddate;
            set { enddate = value; OnPropertyChanged(nameof(EndDate)); }
        }

        public DateTime SubmitTime { get; set; }

        private string reason;
        public string Reason
        {
            get => reason;
            set { reason = value; OnPropertyChanged(nameof(Reason)); }
        }

        public string Status { get; set; }
        public DateTime LastUpdated { get; set; }
        public int LastUpdatedBy { get; set; }

        /// <summary>
        /// Notification fires only when a whole list is assigned. Adding to or removing from the
        /// existing list raises nothing, because List&lt;T&gt; has no change events.
        /// </summary>
        private List<Attachment> attachments;
        public List<Attachment> Attachments
        {
            get => attachments;
            set { attachments = value; OnPropertyChanged(nameof(Attachments)); }
        }
        /// <summary>
        /// The Attachment flag is separate from the Attachments list; this class does not update
        /// one when the other changes.
        /// </summary>
        public bool Attachment { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        private void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
