/*
 * Fetches either staff or student announcements for a date, groups them for display, and exposes
 * flags the page binds to. IsStaffAnnouncements picks the feed and is normally set through the
 * two-argument constructor together with the date. SetupNewViewModel starts the load on a
 * background task and returns at once. The loading indicator stays up for the fetch and is hidden
 * in a finally block even if the fetch throws.
 */
using Acr.UserDialogs;
using Student360Mobile.GroupedCollections;
using Student360Mobile.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

namespace Student360Mobile.ViewModels
{
    internal class AnnouncementsViewModel : INotifyPropertyChanged {
        private List<Announcement> announcements;
        private bool isStaffAnnouncements;
        private bool noDataVisible;
        /// <summary>
        /// Backing store for CurrentDate; the two-argument constructor writes it directly, so no
        /// change event fires there.
        /// </summary>
        private DateTime currentDate { get; set; }
        private List<AnnouncementsList> listAnnouncements;

        public bool IsStaffAnnouncements
        {
            get { return isStaffAnnouncements; }
            set
            {
                isStaffAnnouncements = value;
                OnPropertyChanged("IsStaffAnnouncements");
            }
        }

        public List<AnnouncementsList> ListAnnouncements {
            get { return listAnnouncements;}
            set {
                listAnnouncements = value;
                OnPropertyChanged("ListAnnouncements"); }
        }

        public bool NoDataVisible
        {
            get { return noDataVisible; }
            set
            {
                noDataVisible = value;
                OnPropertyChanged("NoDataVisible");
            }
        }

        public DateTime CurrentDate {
            get { return currentDate; }
            set {
                currentDate = value;
                OnPropertyChanged("CurrentDate");
            }
        }

        public AnnouncementsViewModel()
        {
            IsStaffAnnouncements = false;
        }

        public AnnouncementsViewModel(bool isStaffAnnouncements, DateTime CurrentDate)
        {
            IsStaffAnnouncements = isStaffAnnouncements;
            currentDate = CurrentDate;
        }

        public void SetupNewViewModel()
        {
            // The task is not returned to the caller, so results reach the page only through the
            // change events raised by the property setters.
            Task.Run( async()=> await GetAnnouncements().ConfigureAwait(true));
        }


        private async Task GetAnnouncements()
        {
            UserDialogs.Instance.ShowLoading();
            try
            {

            if (IsStaffAnnouncements)
                announcements = await Globals.SisService.GetStaffAnnouncements(CurrentDate).ConfigureAwait(true);
            else
                announcements = await Globals.SisService.GetStudentAnnouncements(CurrentDate).ConfigureAwait(true);

            ListAnnouncements = GroupCollections.GroupAnnouncements(announcements);
            // True when grouping produced no groups, so an empty feed is shown as such.
            NoDataVisible = ListAnnouncements.Count() == 0;
            }
            finally
            {
                UserDialogs.Instance.HideLoading();
            }
        }

        #region Implementation of INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke((object)this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
