/*
 * A check-in or check-out request being filled in before submission. Its editable fields notify
 * bindings when set. Id and StudentId are plain properties, so changing them raises no
 * PropertyChanged. Type, Time, Reason, ProcessedTime, SubmissionAttachment and the CheckIn and
 * CheckOut flags all raise it. Times are kept as strings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Student360Mobile.Models
{
    public class CheckInOutSubmissionRequestDTO: INotifyPropertyChanged
    {
        private string type;
        private string reason;
        private string time;
        private string processedTime;
        private List<Attachment> submissionAttachment;
        private bool _checkin;
        private bool _checkout;

        public int Id { get; set; }
        public int StudentId { get; set; }

        public string Type
        {
            get { return type; }
            set { type = value; OnPropertyChanged(); }
        }
        public string Time
        {
            get { return time; }
            set { time = value; OnPropertyChanged(); }
        }
        public string Reason
        {
            get { return reason; }
            set { reason = value; OnPropertyChanged(); }
        }
        public string ProcessedTime
        {
            get { return processedTime; }
            set { processedTime = value; OnPropertyChanged(); }
        }
        /// <summary>
        /// Notifies only when the list itself is replaced. Adding to or removing from the current
        /// List raises nothing.
        /// </summary>
        public List<Attachment> SubmissionAttachment
        {
            get { return submissionAttachment; }
            set { submissionAttachment = value; OnPropertyChanged(); }
        }
        public bool CheckIn
        {
            get { return _checkin; }
            set { _checkin = value; OnPropertyChanged(); }
        }
        public bool CheckOut
        {
            get { return _checkout; }
            set { _checkout = value; OnPropertyChanged(); }
        }


        public event PropertyChangedEventHandler PropertyChanged;
        

        /// <summary>
        /// CallerMemberName supplies the calling property's name, so each setter can call this with
        /// no argument.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        
    }
}
