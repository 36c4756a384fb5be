/*
 * Builds the bindable state of an attendance card from a list in which total rows are mixed with
 * per-course rows. The constructor splits the list: rows not marked as totals become Attendance
 * for the course list. SetUpTotals reads the first total row into today's absence and tardy counts
 * and two formatted present/total texts. Visibility flags come from the card's Display value and a
 * district login flag. GoToAttendance publishes a "GO" message through MessagingCenter when the
 * card is enabled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Student360Mobile.Models;
using System.Linq;
using Xamarin.Forms;
using Student360Mobile.Resx;

namespace Student360Mobile.ViewModels
{
    public class CardAttendanceViewModel : INotifyPropertyChanged
    {
        List<CardAttendance> attendance;
        readonly StudentSummaryCard card;
        string daysTotalText;
        string hoursTotalText;
        bool isEnabled;
        bool showDetail;
        bool showSummary;
        bool showCourses;
        int todaysAbsences;
        int todaysTardies;
        bool showYTD;
        Color color;
        public List<CardAttendance> Attendance
        {
            get { return attendance; }
            set
            {
                attendance = value;
                OnPropertyChanged(nameof(Attendance));
            }
        }

        public string DaysTotalText
        {
            get { return daysTotalText; }
            set
            {
                daysTotalText = value;
                OnPropertyChanged(nameof(DaysTotalText));
            }
        }
        public ICommand GoToAttendance { get; }
        public string HoursTotalText
        {
            get { return hoursTotalText; }
            set
            {
                hoursTotalText = value;
                OnPropertyChanged(nameof(HoursTotalText));
            }
        }

        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                OnPropertyChanged(nameof(IsEnabled));
            }
        }
        public bool ShowCourses
        {
            get { return showCourses; }
            set
            {
                showCourses = value;
                OnPropertyChanged(nameof(ShowCourses));
            }
        }

        public bool ShowDetail
        {
            get { return showDetail; }
            set
            {
                showDetail = value;
                OnPropertyChanged(nameof(ShowDetail));
            }
        }
        public bool ShowSummary
        {
            get { return showSummary; }
            set
            {
                showSummary = value;
                OnPropertyChanged(nameof(ShowSummary));
            }
        }
        public bool ShowYTD
        {
            get { return showYTD; }
            set
            {
                showYTD = value;
                OnPropertyChanged(nameof(ShowYTD));
            }
        }

        public int TodaysAbsences
        {
            get { return todaysAbsences; }
            set
            {
                todaysAbsences = value;
                OnPropertyChanged(nameof(TodaysAbsences));
            }
        }
        public int TodaysTardies
        {
            get { return todaysTardies; }
            set
            {
                todaysTardies = value;
                OnPropertyChanged(nameof(TodaysTardies));
            }
        }
        public Color Color
        {
            get { return color; }
            set
            {
                color = value;
                OnPropertyChanged(nameof(Color));
            }
        }

        public CardAttendanceViewModel() { }
        /// <summary>
        /// This runs inside one try block. A null list or card throws, the error text is saved
        /// through SisService, and whatever was not yet set stays at its default.
        /// </summary>
        public CardAttendanceViewModel(List<CardAttendance> attendanceParam, StudentSummaryCard cardParam)
        {
            try
            {
                card = cardParam;
                IsEnabled = !card.Disabled;
                // Total rows are left out here; SetUpTotals gets the unfiltered list and reads
                // them there.
                Attendance = attendanceParam.Where(r => !r.IsTotalRow).ToList();
                // The null-conditional yields false for a null list, so ShowCourses is true only
                // when at least one course row remains.
                ShowCourses = Attendance?.Count > 0;
                
                SetUpTotals(attendanceParam);
                
                // Only a Display of exactly "Summary" gives the summary layout; any other value,
                // null included, gives detail.
                ShowSummary = card.Display == "Summary";
                ShowDetail = !ShowSummary;                
                
                // YTD figures are hidden when the district login's V10 flag is set.
                ShowYTD = !Globals.DistrictLogin.V10;
                Color = IsEnabled ? Color.FromHex("#8BC34A") : Color.Gray;
                GoToAttendance = new Command(() =>
                {
                    if (IsEnabled)
                    {
                        MessagingCenter.Send(this, "GO");
                        
                    }
                    // The trace is written on every execution, even when the card is disabled and
                    // no message is sent.
                    Utilities.DebugTrace("Going to Attendance");
                });
            }
            catch(Exception ex)
            {
                Globals.SisService.SaveErrorToDB("CardAttendanceViewModel", ex.Message);
            }
        }
        /// <summary>
        /// When no total row exists nothing is set, so both counts stay 0 and both total texts stay
        /// null.
        /// </summary>
        void SetUpTotals(List<CardAttendance> attendanceParam)
        {
            CardAttendance totals = attendanceParam.FirstOrDefault(r => r.IsTotalRow);
            if (totals != null)
            {
                TodaysAbsences = totals.TodaysAbsences;
                TodaysTardies = totals.TodaysTardies;
                
                // A zero total gives the literal "0" instead of dividing by zero, so the text
                // shows (0%) rather than a formatted figure. Otherwise the ratio times 100 is
                // formatted with F, using the culture's default number of decimals.
                var attendanceYTDPer = totals.TotalDays == 0 ? "0" : ((totals.DaysPresent / totals.TotalDays) * 100).ToString("F");
                

                var attendanceHYTDPer = totals.TotalHours == 0 ? "0" : ((totals.HoursPresent / totals.TotalHours) * 100).ToString("F");

                // Each text has the form present / total, then a localized unit word, then the
                // percentage in parentheses; all numbers use the current culture.
                DaysTotalText = $"{totals.DaysPresent.ToString("F")} / {totals.TotalDays.ToString("F")} {AppResources.Days} ({attendanceYTDPer}%)";
                HoursTotalText = $"{totals.HoursPresent.ToString("F")} / {totals.TotalHours.ToString("F")} {AppResources.Hours} ({attendanceHYTDPer}%)";
            }
        }
        public new event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
