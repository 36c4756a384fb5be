/*
 * Backs a two-tab student schedule card, one tab for today and one for the next school day. The
 * constructor formats each entry's times and splits the entries into two tab lists by their
 * MeetsToday and MeetsNextSchoolDay flags. It then works out dates and titles and selects the
 * first tab. Setting SelectedTab is the switch point: it swaps CurrentSchedule, recomputes the
 * no-schedule flags and text, and restyles both tab headers. Column layout and the enabled colour
 * are fixed once at construction, and GoToSchedule broadcasts a "GO" message only when the card is
 * enabled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Student360Mobile.Models;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Student360Mobile.ViewModels
{
    public class CardStudentScheduleViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Grid placement defaults for the class column; the constructor replaces both from
        /// ShowMeets.
        /// </summary>
        private int classColumnSpan = 1;
        private int classColumnStart = 1;

        int timeColumnStart;

        private string tabOneDate;
        private string tabOneFontFamily;
        private List<CardStudentSchedule> tabOneSchedule;
        private string tabTwoDate;
        private string tabTwoFontFamily;
        private List<CardStudentSchedule> tabTwoSchedule;
        private readonly StudentSummaryCard card;
        private bool isEnabled;
        private int selectedTab;
        private bool showMeets;
        private bool showSchedules;
        private Color color;
        private string tabOneTitle;
        private string tabTwoTitle;
        private Color tabOneTextColor;
        private Color tabTwoTextColor;
        private Color tabOneBackgroundColor;
        private Color tabTwoBackroundColor;
        private List<string> tabButtonLabels;

        public int ClassColumnSpan
        {
            get { return classColumnSpan; }
            set
            {
                classColumnSpan = value;
                OnPropertyChanged();
            }
        }

        public int ClassColumnStart
        {
            get { return classColumnStart; }
            set
            {
                classColumnStart = value;
                OnPropertyChanged();
            }
        }

        private List<CardStudentSchedule> currentSchedule;

        public List<CardStudentSchedule> CurrentSchedule
        {
            get { return currentSchedule; }
            set
            {
                currentSchedule = value;
                OnPropertyChanged();
            }
        }

        private string noScheduleText;

        private bool showTabTwoNoScheduleMessage;

        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                OnPropertyChanged();
            }
        }

        public string NoScheduleText
        {
            get { return noScheduleText; }
            set
            {
                noScheduleText = value;
                OnPropertyChanged();
            }
        }

        public int SelectedTab
        {
            get { return selectedTab; }
            set
            {
                selectedTab = value;
                OnPropertyChanged();
                // CurrentSchedule is swapped first because GetShowTabTwoNoScheduleMessage and
                // GetShowSchedules both read the newly chosen list; the header styles come last
                // and depend only on selectedTab and Color.
                this.CurrentSchedule = (this.selectedTab == 0) ? this.TabOneSchedule : this.TabTwoSchedule;
                this.ShowTabTwoNoScheduleMessage = this.GetShowTabTwoNoScheduleMessage();
                // Passing the backing field by ref hands GetShowSchedules the list just chosen,
                // and that call also rewrites NoScheduleText as a side effect.
                this.ShowSchedules = this.GetShowSchedules(ref currentSchedule);
                this.SetDateLabelStyles();
            }
        }

        public bool ShowMeets
        {
            get
            {
                return showMeets;
            }
            set
            {
                showMeets = value;
                OnPropertyChanged();
            }
        }

        public bool ShowTabTwoNoScheduleMessage
        {
            get { return showTabTwoNoScheduleMessage; }
            set
            {
                showTabTwoNoScheduleMessage = value;
                OnPropertyChanged();

            }
        } 

        public string TabOneDate
        {
            get { return tabOneDate; }
            set
            {
                tabOneDate = value;
                OnPropertyChanged();
            }
        }

        public string TabOneFontFamily
        {
            get { return tabOneFontFamily; }
            set
            {
                tabOneFontFamily = value;
                OnPropertyChanged();
            }
        }

        public List<CardStudentSchedule> TabOneSchedule
        {
            get { return tabOneSchedule; }
            set
            {
                tabOneSchedule = value;
                OnPropertyChanged();
            }
        }

        public string TabTwoDate
        {
            get { return tabTwoDate; }
            set
            {
                tabTwoDate = value;
                OnPropertyChanged();
            }
        }

        public string TabTwoFontFamily
        {
            get { return tabTwoFontFamily; }
            set
            {
                tabTwoFontFamily = value;
                OnPropertyChanged();
            }
        }

        public List<CardStudentSchedule> TabTwoSchedule
        {
            get { return tabTwoSchedule; }
            set
            {
                tabTwoSchedule = value;
                OnPropertyChanged();
            }
        }

        public bool ShowSchedules
        {
            get { return showSchedules; }
            set
            {
                showSchedules = value;
                OnPropertyChanged();
            }
        }
        public Color Color
        {
            get
            {
                return color;
            }
            set
            {
                color = value;
                OnPropertyChanged();
            }

        }




        public ICommand GoToSchedule { get; private set; }

        public int TimeColumnStart
        {
            get { return timeColumnStart; }
            set
            {
                timeColumnStart = value;
                OnPropertyChanged();
            }
        }

        public string TabOneTitle
        {
            get { return tabOneTitle; }
            set
            {
                tabOneTitle = value;
                OnPropertyChanged();
            }
        }

        public string TabTwoTitle
        {
            get { return tabTwoTitle; }
            set
            {
                tabTwoTitle = value;
                OnPropertyChanged();
            }
        }
        public Color TabOneTextColor
        {
            get { return tabOneTextColor; }
            set
            {
                tabOneTextColor = value;
                OnPropertyChanged();
            }
        }
        public Color TabTwoTextColor
        {
            get { return tabTwoTextColor; }
            set
            {
                tabTwoTextColor = value;
                OnPropertyChanged();
            }
        }

        public Color TabOneBackgroundColor
        {
            get { return tabOneBackgroundColor; }
            set
            {
                tabOneBackgroundColor = value;
                OnPropertyChanged();
            }
        }
        public Color TabTwoBackroundColor
        {
            get { return tabTwoBackroundColor; }
            set
            {
                tabTwoBackroundColor = value;
                OnPropertyChanged();
            }
        }
        public List<string> TabButtonLabels
        {
            get { return tabButtonLabels; }
            set
            {
                tabButtonLabels = value;
                OnPropertyChanged();
            }
        }

        public CardStudentScheduleViewModel()
        {

        }
        /// <summary>
        /// Every step runs inside one try block, so an exception logs only its message through
        /// SaveErrorToDB and skips the remaining steps, leaving later properties such as
        /// GoToSchedule and TabButtonLabels at their defaults.
        /// </summary>
        public CardStudentScheduleViewModel(List<CardStudentSchedule> scheduleParam, StudentSummaryCard cardParam)
        {

            try
            {

                // Without a card, IsEnabled keeps its default false, so the card is drawn gray and
                // the GoToSchedule command does nothing.
                if (cardParam != null)
                {
                    card = cardParam;
                    this.IsEnabled = !cardParam.Disabled;
                }

                // Color must be set before SetDateLabelStyles, which copies it into the tab text
                // and background colours; selectedTab is still 0 here, so tab one is styled as the
                // selected tab.
                Color = IsEnabled ? Color.FromHex("#E91E63") : Color.Gray;

                this.SetDateLabelStyles();

                // Meets are shown when the district opts in, or for any non-V10 login. With
                // ShowMeets true the time column starts at 1 and the class column starts at 2
                // spanning 1; with false the time column starts at 0 and the class column starts
                // at 1 spanning 2, taking over the meets column's space.
                this.ShowMeets = Globals.DistrictLogin.DisplayClassMeetsOnStudentScheduleCard || !Globals.DistrictLogin.V10;
                this.ClassColumnSpan = ShowMeets ? 1 : 2;
                this.ClassColumnStart = ShowMeets ? 2 : 1;
                this.TimeColumnStart = ShowMeets ? 1 : 0;

                // When this returns false the entries are left unformatted, both tab lists stay
                // null and NoScheduleText holds the message; the tab titles below still resolve
                // through null-conditional reads.
                this.ShowSchedules = this.GetShowSchedules(ref scheduleParam);

                if (this.ShowSchedules)
                {

                    foreach (CardStudentSchedule schedule in scheduleParam)
                    {
                        // clear out the "translated" midnight times because these are weird, and not needed
                        schedule.LunchEndTime = schedule.LunchEndTime == "00:00:00" ? string.Empty : this.MakeTime(schedule.LunchEndTime);
                        // Entries are changed in place, so the caller's objects carry the
                        // formatted times afterwards; a non-midnight value such as "13:05:00"
                        // becomes "1:05 pm" through MakeTime.
                        schedule.LunchStartTime = schedule.LunchStartTime == "00:00:00" ? string.Empty : this.MakeTime(schedule.LunchStartTime);
                        schedule.StartTime = schedule.StartTime == "00:00:00" ? string.Empty : this.MakeTime(schedule.StartTime);
                        schedule.EndTime = schedule.EndTime == "00:00:00" ? string.Empty : this.MakeTime(schedule.EndTime);
                        // A null or empty lunch schedule becomes "", and any other value has its
                        // surrounding whitespace trimmed.
                        schedule.LunchSchedule = string.IsNullOrEmpty(schedule.LunchSchedule)? "" : schedule.LunchSchedule.Trim();
                        schedule.DisplayMeets = ShowMeets;
                    }


                    // The fields are assigned directly, so no change notice is raised for
                    // TabOneSchedule or TabTwoSchedule here, and an entry with both flags set
                    // lands in both lists.
                    tabOneSchedule = scheduleParam.Where(c => c.MeetsToday).ToList();
                    tabTwoSchedule = scheduleParam.Where(c => c.MeetsNextSchoolDay).ToList();

                    // Both dates read the split lists, so they must follow the filtering; setting
                    // SelectedTab to 0 then fills CurrentSchedule, the no-schedule text and the
                    // tab styles for the first tab.
                    this.TabTwoDate = this.GetTabTwoDate();
                    this.TabOneDate = this.GetTabOneDate();
                    this.SelectedTab = 0;

                }

                // Titles are computed after the schedule block and before TabButtonLabels, which
                // copies them into the two button labels in tab order.
                this.GetTabTitles();

                // The command checks IsEnabled when it runs rather than when it is built, so a
                // later change to IsEnabled takes effect without recreating the command.
                this.GoToSchedule = new Command(() =>
                {
                    if (IsEnabled)
                    {
                        NavigateToSchedule();
                    }
                });

                this.TabButtonLabels = new List<string> { this.TabOneTitle, this.TabTwoTitle };
            }
            catch (Exception e)
            {
                Globals.SisService.SaveErrorToDB("CardStudentScheduleViewModel", e.Message);
            }
        }

        private void NavigateToSchedule()
        {
            // Publishes a "GO" message with this view model as sender; it reaches MessagingCenter
            // subscribers registered for this sender type and message name.
            MessagingCenter.Send(this, "GO");
        }

        /// <summary>
        /// Reads the first entry of TabOneSchedule; an empty list gives the device date. Dates
        /// use "ddd MM/dd", e.g. "Mon 09/02" in an English culture.
        /// </summary>
        private string GetTabOneDate()
        {
            if (this.TabOneSchedule.Count == 0)
            {
                return DateTime.Now.ToString("ddd MM/dd");
            }

            // For V10 logins the title decides: "TODAY" uses the device date, while "LAST DAY OF
            // SCHOOL" or "FIRST DAY OF SCHOOL" uses the first entry's TodaysDate.
            if (Globals.DistrictLogin.V10)
            {
                return GetTabOneTitle() == "TODAY" ? DateTime.Now.ToString("ddd MM/dd") : this.TabOneSchedule[0].TodaysDate.ToString("ddd MM/dd");
            }

            // Outside the school year the entry's TodaysDate is used only when the class meets
            // today, and inside the school year it is used unconditionally; an entry outside the
            // year that does not meet today falls through to the device date.
            if (this.TabOneSchedule[0].TodayAfterLastDayOfSchool || this.TabOneSchedule[0].TodayBeforeFirstDayOfSchool)
            {
                if (this.TabOneSchedule[0].MeetsToday) 
                {
                    return this.TabOneSchedule[0].TodaysDate.ToString("ddd MM/dd");
                }
            }

            if (!this.TabOneSchedule[0].TodayAfterLastDayOfSchool && !this.TabOneSchedule[0].TodayBeforeFirstDayOfSchool)
            {
                return this.TabOneSchedule[0].TodaysDate.ToString("ddd MM/dd");
            }

            return DateTime.Now.ToString("ddd MM/dd");

        }

        private string GetTabTwoDate()
        {

            

            // A first entry named "No Next School Day" is a placeholder: without
            // NoSchoolNextSchoolDate the tab shows tomorrow's device date, for example Saturday's
            // date when run on a Friday, and with that flag the label is blank.
            if (this.tabTwoSchedule.Count > 0)
            {
                if (this.tabTwoSchedule[0].CourseName == "No Next School Day" && !this.tabTwoSchedule[0].NoSchoolNextSchoolDate)
                {
                    return DateTime.Now.AddDays(1).ToString("ddd MM/dd");
                }

                if (this.tabTwoSchedule[0].CourseName == "No Next School Day" &&
                    this.tabTwoSchedule[0].NoSchoolNextSchoolDate)
                {
                    return "";
                }

                if (!Globals.DistrictLogin.V10 &&
                    this.tabTwoSchedule[0].CourseName == "No Next School Day" &&
                    this.tabTwoSchedule[0].TodayAfterLastDayOfSchool)
                {
                    return this.tabTwoSchedule[0].TodaysDate.ToString("ddd MM/dd");
                }

                // For a real class the first entry's NextSchoolDate is formatted; a null
                // NextSchoolDate yields null rather than an empty string.
                return this.tabTwoSchedule[0].NextSchoolDate?.ToString("ddd MM/dd");
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Reads SelectedTab and currentSchedule, so its result is meaningful only after the
        /// SelectedTab setter has swapped CurrentSchedule; it returns true only on the second tab
        /// when the tab-two placeholder comes first and the current list's first entry has
        /// MeetsNextSchoolDay set.
        /// </summary>
        private bool GetShowTabTwoNoScheduleMessage()
        {
            // only show the no school message if...
            // ...it's the second tab...
            if (this.SelectedTab == 0) 
            {
                return false;
            }

            // ... this schedule's are no next schoolday, and they are there today (this should not even be possible, but just in case)
            if (this.TabTwoSchedule?.FirstOrDefault()?.CourseName == "No Next School Day")
            {
                if (this.currentSchedule?.FirstOrDefault().MeetsNextSchoolDay == true)
                {
                    return true;
                }
            }

            return false;
        }

        private void GetTabTitles()
        {
            this.TabOneTitle = this.GetTabOneTitle();
            this.TabTwoTitle = this.GetTabTwoTitle();
        }

        /// <summary>
        /// Returns whether there are real classes to list and sets NoScheduleText to match: "No
        /// schedule information." when there are none, empty otherwise. An empty list, or one
        /// starting with either placeholder name, gives false, while a null list passes every
        /// null-conditional check and gives true.
        /// </summary>
        private bool GetShowSchedules(ref List<CardStudentSchedule> currentSchedule)
        {
            
            if (currentSchedule?.Count == 0)
            {
                this.NoScheduleText = "No schedule information.";
                return false;
            }
            if (currentSchedule?.FirstOrDefault()?.CourseName == "No School Today" ||
                currentSchedule?.FirstOrDefault()?.CourseName == "No Next School Day")
            {
                this.NoScheduleText = "No schedule information.";

                return false;
            }

            // A two-entry list also has its second entry checked, so [Math, "No Next School Day"]
            // gives false even though its first entry is a real class.
            if (currentSchedule?.Count == 2)
            {
                if (currentSchedule?.FirstOrDefault().CourseName == "No School Today" ||
                    currentSchedule?.GetRange(1, 1)?.FirstOrDefault()?.CourseName == "No Next School Day")
                {
                    this.NoScheduleText = "No schedule information.";
                    return false;
                }
            }
            this.NoScheduleText = string.Empty;
            return true;
        }

        /// <summary>
        /// Converts an "HH:mm:ss" string to 12-hour form: "13:05:00" parses hour 13, takes "pm",
        /// drops to 1 and returns "1:05 pm", while "09:15:00" gives "9:15 am" because the parsed
        /// hour loses its leading zero but the minute text is kept as written. Input without three
        /// colon-separated parts, or with a non-numeric hour or minute, returns "".
        /// </summary>
        private string MakeTime(string timeString)
        {
            var parts = timeString.Split(':');
            int hour;
            int minute;

            // Crazy TryParse chain, forgive me
            if (parts.Length == 3 && int.TryParse(parts[0], out hour) && int.TryParse(parts[1], out minute))
            {
                // Hour 12 gets "pm" but is not reduced, so "12:30:00" becomes "12:30 pm".
                var hourSign = hour >= 12 ? "pm" : "am";
                if (hour > 12)
                {
                    hour -= 12;
                }

                return $"{hour}:{parts[1]} {hourSign}";
            }

           return "";
        }

        /// <summary>
        /// Reads only the first entry of the today list, and a null or empty list gives "TODAY".
        /// The last-day test runs first, so an entry flagged both before and after the school year
        /// that meets today gets "LAST DAY OF SCHOOL".
        /// </summary>
        private string GetTabOneTitle()
        {
            // if there is a class for today, but today is both before the start of school, and after the last day of school, the label should be "FIRST/LAST DAY OF SCHOOL"
            if (TabOneSchedule?.FirstOrDefault()?.TodayAfterLastDayOfSchool == true && TabOneSchedule?.FirstOrDefault()?.MeetsToday == true)
            {
                return "LAST DAY OF SCHOOL";
            }
            else if (tabOneSchedule?.FirstOrDefault()?.TodayBeforeFirstDayOfSchool == true && tabOneSchedule?.FirstOrDefault()?.MeetsToday == true)
            {
                return "FIRST DAY OF SCHOOL";
            }
            else // otherwise it should just say "TODAY"
            {
                return "TODAY";
            }
        }

        /// <summary>
        /// Reads tabTwoSchedule, so the title follows the next school day's list.
        /// </summary>
        private string GetTabTwoTitle()
        {
            // "SCHOOL YEAR END" needs both the placeholder name and MeetsNextSchoolDay on the
            // first entry; any other case, including a null or empty list, gives "NEXT SCHOOL
            // DAY".
            if (tabTwoSchedule?.FirstOrDefault()?.CourseName == "No Next School Day" && tabTwoSchedule?.FirstOrDefault()?.MeetsNextSchoolDay == true)
            {
                return "SCHOOL YEAR END";
            }
            else
            {
                return "NEXT SCHOOL DAY";
            }
        }


        /// <summary>
        /// Gives the selected tab a bold font with white text on the card Color, and the other tab
        /// a regular font with Color text on white, so the two headers show inverted colour pairs.
        /// Color is read here rather than bound, so it must be set before this runs.
        /// </summary>
        private void SetDateLabelStyles()
        {
            if (this.SelectedTab == 0)
            {
                this.TabOneFontFamily = Utilities.BoldFont();
                this.TabTwoFontFamily = Utilities.RegularFont();
                this.TabOneTextColor = Color.White;
                this.TabOneBackgroundColor = Color;
                this.TabTwoTextColor = Color;
                this.TabTwoBackroundColor = Color.White;
            }
            else
            {
                this.TabOneFontFamily = Utilities.RegularFont();
                this.TabTwoFontFamily = Utilities.BoldFont();
                this.TabOneTextColor = Color;
                this.TabOneBackgroundColor = Color.White;
                this.TabTwoTextColor = Color.White;
                this.TabTwoBackroundColor = Color;
            }


        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so each setter raises a change
        /// notice for itself without passing a string.
        /// </summary>
        void OnPropertyChanged([CallerMemberName] string propertyName = "") =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

    }
}
