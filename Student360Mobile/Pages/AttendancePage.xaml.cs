/*
 * Shows a student's attendance either as a dated list or as a course list, chosen with a
 * four-entry picker. On the first appearance, or when the selected student changes, OnAppearing
 * calls MakePage. MakePage runs GetAttendance and then resets the picker. GetAttendance fetches
 * the schedule, the dated attendance and the days-and-hours summary together, builds the code map
 * shared with the detail and legend pages, and fills the summary rows. The picker handler then
 * routes to ShowAttendanceByDate or ShowAttendanceByCourse. The course view fetches the schedule
 * again only when its view option changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Student360Mobile.Models;
using Student360Mobile.Resx;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace Student360Mobile.Pages
{
    public partial class AttendancePage
    {
        private int _oldStuId;
        private bool _showByCourse;
        /// <summary>
        /// Schedule option passed to GetStudentSchedule, from 1 to 3, equal to the picker index of
        /// the by-course entries. It starts at 3 so the first load matches the all-courses entry.
        /// </summary>
        private int _scheduleViewOption;
        /// <summary>
        /// Forces one load on the first appearance, even if the selected student's Id equals the
        /// stored default of 0.
        /// </summary>
        private bool _firstTime;
        /// <summary>
        /// Maps each attendance code to its description, ordered by code. It is rebuilt on each
        /// load and handed to the detail and legend pages.
        /// </summary>
        private SortedDictionary<string, string> _codeList;
        private List<StudentSchedule> _scheduleAttendance;
        private List<Attendance> _dateAttendance;
        private AttendanceDaysAndHoursInfo _attendanceHeaderInfo;
        private bool _showAllAttendanceCodes;
        private string _courseName;

        private readonly string[] _pickerOptions =
        {
            AppResources.AttendanceByDateEntireYear,
            AppResources.AttendanceByCourseTodayOnly,
            AppResources.AttendanceByCourseThisTerm,
            AppResources.AttendanceByCourseAll
        };

        public AttendancePage()
        {
            InitializeComponent();
            StartupPage(false);
        }

        public AttendancePage(bool showByCourse = false, string courseName = "")
        {
            InitializeComponent();
            StartupPage(showByCourse, courseName);
        }

        private void StartupPage(bool showByCourse, string courseName = "")
        {
            _showByCourse = showByCourse;
            _scheduleViewOption = 3;
            _firstTime = true;
            _courseName = courseName;
            // The show-all-codes switch is hidden when Globals.DistrictLogin.V10 is set;
            // GetAttendance hides the summary stack in the same case.
            ShowAllCodesStack.IsVisible = !Globals.DistrictLogin.V10;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // The subscription lasts only while the page is shown, since OnDisappearing removes
            // it.
            MessagingCenter.Subscribe<Services.VelneVoService>(this, "NOTC", (sender) =>
            {
                DisplayAlert(AppResources.NOTC, AppResources.NOTCMessage, "OK");
            });

            DateAttendanceListView.On<Xamarin.Forms.PlatformConfiguration.iOS>().SetSeparatorStyle(Xamarin.Forms.PlatformConfiguration.iOSSpecific.SeparatorStyle.FullWidth);

            // Reload when the selected student changed since the last appearance, or on the first
            // appearance.
            if (_oldStuId != Globals.SelectedStudent.Id || _firstTime)
            {
                _firstTime = false;
                await MakePage();
            }

            // The header is rebuilt only on a student change, after the reload. The new Id is then
            // stored, so a later appearance with the same student skips both steps.
            if (_oldStuId == Globals.SelectedStudent.Id) return;

            _oldStuId = Globals.SelectedStudent.Id;
            HeaderStack.Children.Clear();
            HeaderStack.Children.Add(Utilities.SmallHeader());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<Services.VelneVoService>(this, "NOTC");
        }

        private async Task MakePage()
        {
            await GetAttendance();
            // Clearing ItemsSource before assigning the same array again makes the picker rebuild
            // its items, so a reload after the switch is toggled reapplies the selection.
            if (ViewPicker.Items != null)
                ViewPicker.ItemsSource = null;

            ViewPicker.ItemsSource = _pickerOptions;
            // By-course mode opens on the all-courses entry (index 3), which matches the starting
            // _scheduleViewOption of 3, so the first display needs no second schedule fetch.
            ViewPicker.SelectedItem = _showByCourse ? AppResources.AttendanceByCourseAll : AppResources.AttendanceByDateEntireYear;
        }

        private async Task GetAttendance()
        {
            UserDialogs.Instance.ShowLoading();

            // All three requests start before any is awaited, so they run together. The schedule
            // uses the current view option and the dated list uses the show-all-codes flag.
            var scheduleTask = Globals.SisService.GetStudentSchedule(_scheduleViewOption, true);
            var dateTask = Globals.SisService.GetStudentAttendance(_showAllAttendanceCodes);
            var attDetail = Globals.SisService.GetAttendanceDaysAndHoursInfo();

            await Task.WhenAll(scheduleTask, dateTask, attDetail);

            _scheduleAttendance = await scheduleTask;
            _dateAttendance = await dateTask;
            _attendanceHeaderInfo = await attDetail;

            // Only the first description seen for each code is kept. Details without a code are
            // skipped because a SortedDictionary cannot take a null key, and entries without
            // details are skipped too.
            _codeList = new SortedDictionary<string, string>();

            if (_dateAttendance != null)
            {
                foreach (Attendance att in _dateAttendance)
                {
                    if (att.AttendanceDetails == null) continue;
                    foreach (AttendanceDetail det in att.AttendanceDetails)
                    {
                        if (det.AttendanceCode == null) continue;
                        if (!_codeList.ContainsKey(det.AttendanceCode))
                            _codeList.Add(det.AttendanceCode, det.AttendanceCodeDescription);
                    }
                }
            }

            if (!Globals.DistrictLogin.V10)
            {
                // Percent of possible days attended, or N/A when there are no possible days, which
                // also avoids dividing by zero.
                var daysPercent = _attendanceHeaderInfo.PossibleDays == 0
                    ? @"N/A"
                    : ((((_attendanceHeaderInfo.PossibleDays - _attendanceHeaderInfo.AbsenceDays) / _attendanceHeaderInfo.PossibleDays) * 100m)).ToString(@"F2");
                // The same figure for time, with minutes turned into hours as doubles. For
                // example, 600 possible and 60 absent minutes give (10 - 1) / 10 * 100, shown as
                // 90.00.
                var hoursPercent = _attendanceHeaderInfo.PossibleMinutes == 0
                    ? @"N/A"
                    : (((((Convert.ToDouble(_attendanceHeaderInfo.PossibleMinutes) / 60) - (Convert.ToDouble(_attendanceHeaderInfo.AbsenceMinutes) / 60)) /
                        (Convert.ToDouble(_attendanceHeaderInfo.PossibleMinutes) / 60)) * 100)).ToString(@"F2");

                AttendanceDetailRow1.Text = AppResources.Days
                                            + @"  " + (_attendanceHeaderInfo.PossibleDays - _attendanceHeaderInfo.AbsenceDays).ToString(@"F2")
                                            + @" " + AppResources.Of + @" " + _attendanceHeaderInfo.PossibleDays.ToString(@"F2")
                                            + @" (" + daysPercent + @"%)";

                // With the numbers above, this row reads 9.00 of 10.00 (90.00%) between the
                // localized words.
                AttendanceDetailRow2.Text = AppResources.Hours
                                            + @" " + ((Convert.ToDouble(_attendanceHeaderInfo.PossibleMinutes - _attendanceHeaderInfo.AbsenceMinutes) / 60)).ToString(@"F2")
                                            + @" " + AppResources.Of + @" " + (Convert.ToDouble(_attendanceHeaderInfo.PossibleMinutes) / 60).ToString(@"F2")
                                            + @" (" + hoursPercent + @"%)";
            }
            else
            {
                AttendanceDetailStack.IsVisible = false;
            }

            UserDialogs.Instance.HideLoading();
        }

        /// <summary>
        /// Changes that leave no item selected, such as clearing ItemsSource in MakePage, are
        /// ignored. Index 0 is the dated view, and indexes 1 to 3 are passed on unchanged as the
        /// schedule view option.
        /// </summary>
        private void OnViewPickerSelectedIndexChanged(object sender, EventArgs e)
        {
            if (ViewPicker.SelectedItem == null) return;
            switch (ViewPicker.SelectedIndex)
            {
                case 0:
                    ShowAttendanceByDate();
                    break;
                case 1:
                    ShowAttendanceByCourse(1);
                    break;
                case 2:
                    ShowAttendanceByCourse(2);
                    break;
                case 3:
                    ShowAttendanceByCourse(3);
                    break;
            }
        }

        private void OnDateAttendanceListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (DateAttendanceListView.SelectedItem == null) return;
            Attendance att = DateAttendanceListView.SelectedItem as Attendance;
            // Clearing the selection lets the same row be tapped again. The handler then fires
            // once more for that change and returns at the null check.
            DateAttendanceListView.SelectedItem = null;
            Navigation.PushAsync(new AttendanceByDateDetailPage(att, _codeList));
        }

        private void OnScheduleAttendanceListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (ScheduleAttendanceListView.SelectedItem == null) return;
            StudentSchedule att = ScheduleAttendanceListView.SelectedItem as StudentSchedule;
            ScheduleAttendanceListView.SelectedItem = null;
            Navigation.PushAsync(new AttendanceByCourseDetailPage(att, _codeList));
        }

        /// <summary>
        /// The legend needs at least one code gathered by GetAttendance; with none, an alert
        /// reports no absences instead.
        /// </summary>
        private async void OnLegendButtonClicked(object sender, EventArgs e)
        {
            if (_codeList.Count > 0)
                await Navigation.PushAsync(new AttendanceCodeLegendPage(_codeList));
            else
            {
                await DisplayAlert(AppResources.NoAbsences, AppResources.NoAbsencesMessage, "OK");
            }
        }

        private async void ShowAttendanceByCourse(int viewOption)
        {
            // The schedule is fetched again only when the requested option differs from the one
            // last loaded; otherwise the cached list is reused.
            if (_scheduleViewOption != viewOption)
            {
                _scheduleViewOption = viewOption;
                UserDialogs.Instance.ShowLoading();
                _scheduleAttendance = await Globals.SisService.GetStudentSchedule(_scheduleViewOption, true);
                UserDialogs.Instance.HideLoading();
            }
            _showByCourse = true;
            DateView.IsVisible = false;
            ScheduleView.IsVisible = true;
            // Both lists are emptied before one is refilled, so the hidden view keeps no old
            // source.
            DateAttendanceListView.ItemsSource = null;
            ScheduleAttendanceListView.ItemsSource = null;

            if (_scheduleAttendance == null) return;

            ScheduleAttendanceListView.ItemsSource = _scheduleAttendance;
            // Preselects the row whose Course equals the name given to the constructor. When none
            // matches, FirstOrDefault gives null and nothing is selected.
            ScheduleAttendanceListView.SelectedItem = _scheduleAttendance.FirstOrDefault(a => a.Course == _courseName);
        }

        private void ShowAttendanceByDate()
        {
            _showByCourse = false;
            ScheduleView.IsVisible = false;
            DateView.IsVisible = true;
            DateAttendanceListView.ItemsSource = null;
            ScheduleAttendanceListView.ItemsSource = null;

            if (_dateAttendance == null)
                return;
            // Sorts the cached list in place by Attendance's own ordering before binding it.
            _dateAttendance.Sort();
            DateAttendanceListView.ItemsSource = _dateAttendance;
        }

        /// <summary>
        /// Stores the switch state; MakePage then fetches again with it and reapplies the picker
        /// selection.
        /// </summary>
        private async void ShowAllCodesSwitch_Toggled(object sender, ToggledEventArgs e)
        {
            _showAllAttendanceCodes = e.Value;
            await MakePage();
        }
    }
}
