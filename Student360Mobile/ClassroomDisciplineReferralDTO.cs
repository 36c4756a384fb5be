/*
 * Carries one classroom discipline referral between JSON and the UI. Most members are plain
 * auto-properties that Newtonsoft.Json reads and writes as they are. Date, DateDisplay and Time
 * raise PropertyChanged so bound controls refresh. Setting Date recomputes DateDisplay, so one
 * assignment raises two notifications: first for DateDisplay, then for Date. Members marked
 * JsonIgnore live only on the client and are skipped by the serializer.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Student360Mobile.Models;

namespace Student360Mobile
{
    public class ClassroomDisciplineReferralDTO : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields for the three properties that raise change notifications.
        /// </summary>
        private DateTime _date;
        private string _dateDisplay;
        private string _time;

        public int Id { get; set; }
        public int StudentId { get; set; }
        public int ReferredByUserId { get; set; }
        public int CourseId { get; set; }
        public string StatusId { get; set; }
        public string LocationId { get; set; }
        public int? EventId { get; set; }
        public string EventNumber { get; set; }
        public string FunctionalMotivationId { get; set; }
        public string IncidentCodeId { get; set; }
        public string StudentNumber { get; set; }
        public string NickName { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string StaffName { get; set; }
        public int StaffId { get; set; }
        public string Site { get; set; }
        public string Year { get; set; }
        /// <summary>
        /// Assigning Date also rewrites DateDisplay, so callers set only Date and the display text
        /// follows.
        /// </summary>
        public DateTime Date
        {
            get
            {
                return _date;
            }
            set
            {
                _date = value;
                // DateTime.MinValue, the default of an unset DateTime, is treated as no date and
                // shown as an empty string rather than a year-one timestamp.
                if (_date == DateTime.MinValue)
                {
                    DateDisplay = "";
                }
                else
                {
                    // hh is a 12-hour clock, so tt adds the AM/PM designator; a time of 14:05
                    // shows as 02:05 PM. The formatting uses the current culture.
                    DateDisplay = _date.ToString("MM/dd/yyyy hh:mm tt");
                }

                // Raised after DateDisplay's own notification, so a listener on Date already sees
                // the updated display text.
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Derived from Date and excluded from JSON; assigning it directly changes only the shown
        /// text, not Date.
        /// </summary>
        [JsonIgnore]
        public string DateDisplay
        {
            get
            {
                return _dateDisplay;
            }
            set
            {
                _dateDisplay = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Stored as free text on its own; nothing here keeps it in step with the time part of
        /// Date.
        /// </summary>
        public string Time
        {
            get
            {
                return _time;
            }
            set
            {
                _time = value;
                OnPropertyChanged();
            }
        }
        public string Status { get; set; }
        public string Disciplinarian { get; set; }
        public string RoomBus { get; set; }
        public string Description { get; set; }
        public List<Student> Students { get; set; }
        public string Context { get; set; }
        public string InvolvingType { get; set; }
        public string ReportedBy { get; set; }
        public string ReportedByName { get; set; }
        public int UnknownStudents { get; set; }
        public string Location { get; set; }
        public string AdminComment { get; set; }
        public string EventComment { get; set; }
        public bool AllowPBISOptions { get; set; }
        public bool UserManagedPBIS { get; set; }
        public List<LookUpData> PBISTimeRange { get; set; }
        public string PBISSelectedTimeRange { get; set; }
        public List<LookUpData> PBISLocation { get; set; }
        public string PBISSelectedLocation { get; set; }
        public string HomeroomTeacher { get; set; }
        public List<LookUpData> PBISOfficeManagedCount { get; set; }
        public string PBISSelectedOfficeManagedCount { get; set; }
        public List<LookUpData> PBISOthersInvolved { get; set; }
        public string PBISSelectedOthersInvolved { get; set; }
        public List<LookUpData> PBISPriorInterventions { get; set; }
        public string PBISSelectedPriorInterventions { get; set; }
        public List<LookUpData> PBISMotivation { get; set; }
        public string PBISSelectedMotivation { get; set; }
        public string InterventionTypesDates { get; set; }
        public bool StudentsFromAllSchools { get; set; }
        public bool HideMultiEventComments { get; set; }
        public List<LookUpData> EventComments { get; set; }
        public bool UseDisciplineTeams { get; set; }
        public bool IsDisciplineTeamMember { get; set; }
        public List<LookUpData> Schools { get; set; }
        public bool ShowStudentLink { get; set; }
        public int EventDescriptionMaxLength { get; set; }
        public int EventCommentMaxLength { get; set; }
        public int StudentCommentsMaxLength { get; set; }
        public int AdministrativeCommentsMaxLength { get; set; }
        public int ParentInformationMaxLength { get; set; }
        public bool LockReportedBy { get; set; }
        public bool LockAdministrativeComments { get; set; }
        public string ParentInformation { get; set; }
        public int ReferralSiteId { get; set; }

        /// <summary>
        /// Client-only values that the serializer neither writes nor reads back.
        /// </summary>
        [JsonIgnore]
        public DateTime DateTimeText { get; set; }
        [JsonIgnore]
        public TimeSpan timeSpan { get; set; }
        [JsonIgnore]
        public bool IsFormEnable { get; set; }
        public object lineBreakMode { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so the setters pass no argument.
        /// The null-conditional call makes this a no-op when nothing is subscribed.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName]string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
