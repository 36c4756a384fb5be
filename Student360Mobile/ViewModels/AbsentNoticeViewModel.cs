/*
 * Loads the selected student's absent notice into a one-item bindable collection, then validates
 * and submits it. GetData must run first: it fills data, replaces unset dates with the current
 * time and adds the notice to formData, which RefreshData later rebuilds from the same object.
 * SaveData checks the dates against enrollment and the selected academic year, then asks the
 * service which days in the range are school days. Problems are shown through PageService, and the
 * notice is sent only when no message is left or the user chooses to proceed past non-school
 * dates.
 */
using Student360Mobile.Models;
using Student360Mobile.Services;
using Student360Mobile.Resx;
using Student360Mobile.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

namespace Student360Mobile.ViewModels
{
    public class AbsentNoticeViewModel : INotifyPropertyChanged
    {
        public string DeleteIconFont => "\uE92B";
        private ReviewAbsentNoticesDTO _data;
        private ObservableCollection<ReviewAbsentNoticesDTO> _dataCollection;
        /// <summary>
        /// Formatted on each read, so it reflects the clock when the binding reads it, not when the
        /// view model was built.
        /// </summary>
        public string TodaysDate { get { return DateTime.Now.ToString("MM/dd/yy"); } }

        private readonly PageService _pageService;

        public ReviewAbsentNoticesDTO data
        {
            get { return _data; }
            set
            {
                _data = value;
                OnPropertyChanged("data");
            }
        }

        public ObservableCollection<ReviewAbsentNoticesDTO> formData
        {
            get { return _dataCollection; }
            set
            {
                _dataCollection = value;
                OnPropertyChanged("formData");
            }
        }

        public AbsentNoticeViewModel()
        {
            _pageService = new PageService();
            _dataCollection = new ObservableCollection<ReviewAbsentNoticesDTO>();
        }

        public async Task<bool> GetData()
        {
            this.data = await Globals.SisService.GetAbsentNoticeByStudentId(Globals.SelectedStudent.Id);

            // DateTime.MinValue is treated as an unset date and replaced with the current time.
            if (this.data.StartDate == DateTime.MinValue)
            {
                this.data.StartDate = DateTime.Now;
            }
            if (this.data.EndDate == DateTime.MinValue)
            {
                this.data.EndDate = DateTime.Now;
            }
            // Appends without clearing; RefreshData clears first and re-adds the current notice.
            formData.Add(this.data);

            return true;

        }
        public void RefreshData()
        {
            // ObservableCollection raises events only for adds and removes, so clearing and
            // re-adding the same item makes bound lists pick up its changed fields.
            formData.Clear();
            formData.Add(data);
        }

        public async Task<bool> SaveData()
        {
            bool result = false;
            string strError = "";

            if (string.IsNullOrEmpty(strError))
            {
                // Each failed check appends its own line, so all date problems appear together in
                // one alert, and any message here skips the school-day lookup below.
                if (data.StartDate > data.EndDate)
                {
                    strError += "End Date must be after the Start Date\n";
                }
                if (Globals.SelectedStudent.EnrollDate != null && data.StartDate < Globals.SelectedStudent.EnrollDate)
                {
                    strError += "Start Date cannot be prior to student's enrollment date\n";
                }
                if (data.StartDate < Globals.SelectedYear.StartDate || data.StartDate > Globals.SelectedYear.EndDate)
                {
                    strError += "Start Date must be within the current academic year\n";
                }
                if (data.EndDate < Globals.SelectedYear.StartDate || data.EndDate > Globals.SelectedYear.EndDate)
                {
                    strError += "End Date must be within the current academic year\n";
                }
            }

            // Non-school dates found in the range; a non-empty list turns the final alert into a
            // Proceed/Cancel choice instead of a plain error.
            List<DateTime> NoSchoolDay = new List<DateTime>();

            if (string.IsNullOrEmpty(strError))
            {
                try
                {
                    List<DateTime> SchoolDays = await Globals.SisService.GetSchoolDaysBetweenDates(Globals.SelectedStudent.CurrentEnrollment.SiteYearId, data.StartDate, data.EndDate);
                    if (SchoolDays.Count > 5)
                    {
                        // This replaces the message outright; NoSchoolDay stays empty, so it shows
                        // as a plain OK alert and nothing is saved.
                        strError = "An Absent Request cannot be more than 5 school days.  Please contact your school for absences longer than this period.";
                    }
                    else
                    {
                        DateTime currentDate = data.StartDate;
                        int count = 0;
                        // The header is written up front and the whole message is discarded at the
                        // end if no non-school date was found.
                        strError = "The following dates are not school days for this student:\n";
                        // The walk stops after 20 days, so a longer range lists at most its first
                        // 20 dates.
                        while (currentDate <= data.EndDate &&  count < 20)
                        {
                            int found = SchoolDays.FindIndex(0, o => o.Day == currentDate.Day);

                            if (found == -1)
                            {
                                strError += currentDate.ToString("MM/dd/yyyy") + "\n";
                                NoSchoolDay.Add(currentDate);
                            }
                            currentDate = currentDate.AddDays(1);
                            count++;
                        }
                        strError += "If this is correct, select Continue. Otherwise, select Cancel and change the dates.";
                        if (NoSchoolDay.Count == 0)
                        {
                            strError = "";
                        }
                    }
                }
                catch (Exception)
                {
                    // Emptying the list keeps a lookup failure a plain error that cannot be
                    // proceeded past.
                    NoSchoolDay.Clear();
                    strError = "Unable to verify school days for the selected dates. Please try again later.";
                }
            }

            if (!string.IsNullOrEmpty(strError))
            {
                if (NoSchoolDay.Count > 0)
                {
                    // Proceed clears the message so the save below runs; Cancel keeps it and
                    // SaveData returns false.
                    if (await _pageService.DisplayAlert("Error", strError, "Proceed", "Cancel"))
                    {
                        strError = "";
                    }
                }
                else
                {
                    await _pageService.DisplayAlert(AppResources.Error, strError, "OK");
                }
            }

            if (string.IsNullOrEmpty(strError))
            {
                // Fills fields a new notice may lack: an empty reason, status Submitted, and the
                // selected student's id when StudentId is 0.
                if (string.IsNullOrEmpty(data.Reason))
                {
                    data.Reason = string.Empty;
                }
                if (string.IsNullOrEmpty(data.Status))
                {
                    data.Status = "Submitted";
                }
                if (data.StudentId == 0)
                {
                    data.StudentId = Globals.SelectedStudent.Id;
                }
                // The service's answer becomes the result; every earlier exit path leaves it
                // false.
                result = await Globals.SisService.SaveAbsentNotice(data);

            }

            return result;
        }

        #region Implementation of INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
