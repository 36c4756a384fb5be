/*
 * Holds one school year's settings as plain auto-properties: dates, identifiers, school details,
 * and registration and portal flags. Only Color is observable: its setter stores the value and
 * raises PropertyChanged, so views bound to it update when a year's color changes. The class is
 * marked serializable, but the color is left out of that.
 */
using System;
using Xamarin.Forms;
using System.ComponentModel;

namespace Student360Mobile.Models
{
    [Serializable]
    public class Year: INotifyPropertyChanged
    {
        public string AYIdentifier { get; set; }
        public bool CourseRequestYear { get; set; }
        public DateTime? CurrentAttendanceDate { get; set; }
        public bool Default { get; set; }
        public string Description { get; set; }
        public bool Disabled { get; set; }
        public bool DisplayStudentAlertsOnAttendance { get; set; }
        public bool EnableOnlinePayment { get; set; }
        public DateTime EndDate { get; set; }
        public int Id { get; set; }
        public bool IsOverride { get; set; }
        public DateTime ORStartDate { get; set; }
        public bool ObjectiveByYear { get; set; }
        public bool OnlineRegistration { get; set; }
        public bool OpenForRegistration { get; set; }
        public bool PortalDefault { get; set; }
        public string SchoolCode { get; set; }
        public int SchoolID { get; set; }
        public string SchoolName { get; set; }
        public string SchoolType { get; set; }
        public string Sequence { get; set; }
        public int SiteYearId { get; set; }
        public DateTime StartDate { get; set; }
        public int Status { get; set; }
        public string Term { get; set; }
        public bool UsedOnPortal { get; set; }
        public bool V10Flag { get; set; }
        public bool Visible { get; set; }
        public int YearType { get; set; }

        /// <summary>
        /// Left out of binary serialization, so a deserialized Year has the default Color until
        /// Color is set again.
        /// </summary>
        [NonSerialized]
        Color color;
        public Color Color
        {
            get { return color; }
            // Raises the event on every assignment, even when the value is unchanged.
            set
            {
                color = value;
                // The string must match the property name exactly, or bound listeners ignore the
                // change.
                OnPropertyChanged("Color");
            }
        }

        public bool SelfRegistrationEnabled { get; set; }
        public bool QuickRegistrationEnabled { get; set; }
        public bool ReEnrollStudentEnabled { get; set; }
        public bool AddNewStudentEnabled { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName) //PROPERTY CHANGED
        {
            // The null-conditional call skips raising when there are no subscribers, avoiding a
            // NullReferenceException.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
