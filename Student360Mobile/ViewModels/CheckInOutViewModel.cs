/*
 * Backs a check-in/check-out form for the selected student. GetData loads one submission request
 * from the SIS service into data and also adds it to formData. RefreshData re-derives Type and
 * CheckOut from the CheckIn box, and SaveData checks the record and sends it back. data and
 * formData hold the same object. GetData must run first, because the other two methods dereference
 * data.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Student360Mobile.Models;
using Student360Mobile.Services;

namespace Student360Mobile.ViewModels
{
    public class CheckInOutViewModel : INotifyPropertyChanged
    {
        private CheckInOutSubmissionRequestDTO _data;
        private ObservableCollection<CheckInOutSubmissionRequestDTO> _dataCollection;
        private readonly PageService _pageService;

        public string DeleteIconFont => "\ue92b";
        /// <summary>
        /// Formats the device's local time with two-digit month, day and year, so month 3, day 5
        /// gives '03/05/' followed by the last two digits of the year.
        /// </summary>
        public string TodaysDate => DateTime.Now.ToString("MM/dd/yy");

        public CheckInOutSubmissionRequestDTO data
        {
            get { return _data; }
            set
            {
                _data = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<CheckInOutSubmissionRequestDTO> formData
        {
            get { return _dataCollection; }
            set
            {
                _dataCollection = value;
                OnPropertyChanged();
            }
        }

        public CheckInOutViewModel()
        {
            _pageService = new PageService();
            _dataCollection = new ObservableCollection<CheckInOutSubmissionRequestDTO>();
        }

        public async Task<bool> GetData()
        {
            data = await Globals.SisService.GetCheckInOutSubmissionRequest(Globals.SelectedStudent.Id);
            // Adds without clearing first, so calling GetData twice leaves two entries in
            // formData.
            formData.Add(data);
            return true;
        }

        public void RefreshData()
        {
            if (data.CheckIn)
            {
                data.Type = "I";
                data.CheckOut = false;
            }
            else
            {
                data.Type = "O";
                data.CheckOut = true;
            }
            // Clearing the list and adding the same object back raises collection change events,
            // so anything bound to formData picks up the edited fields.
            formData.Clear();
            formData.Add(data);
        }

        public async Task<bool> SaveData()
        {
            // Stays false when Time is blank, so after the alert the caller still sees a failed
            // save.
            var output = false;
            //if there is no time, we can't save
            if (string.IsNullOrEmpty(data.Time))
            {
                await _pageService.DisplayAlert(Resx.AppResources.Error, "Time can't be blank! ", "OK");
            }
            else
            {
                //checkin or checkout is based on the checkbox, so do a check to be sure
                if (data.CheckIn) { data.Type = "I"; }
                else data.Type = "O";

                //these can't be null or we get an error. force them to empty string
                if (string.IsNullOrEmpty(data.Reason)) data.Reason = string.Empty;
                if (string.IsNullOrEmpty(data.ProcessedTime)) data.ProcessedTime = string.Empty;

                //student id from the selected student
                if (data.StudentId == 0) data.StudentId = Globals.SelectedStudent.Id;

                //save the checkinout write back
                output = await Globals.SisService.SaveCheckInOutSubmissionRequest(data);
            }
            return output;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
