/*
 * Loads notification preferences for each student in Globals.StudentList, shows three switches,
 * and saves the switch states back into the first loaded student's preferences. MakePage runs on
 * every appearance. It uses the first student's primary contacts as a gate, then fetches
 * preferences on a background thread and fills the switches and "available for" labels through
 * ShowNotificationPreferences and BuildLists. Save and Cancel share OnToolbarItemClicked and are
 * told apart by the _save flag. Both of them pop the page. The "NOTC" alert subscription exists
 * only between OnAppearing and OnDisappearing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Student360Mobile.Models;
using Student360Mobile.Resx;
using Student360Mobile.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationPreferencesV9Page : ContentPage
    {
        
        /// <summary>
        /// Filled from a background task, so additions are locked. Index 0 is the entry that
        /// binding, switch states and saving all use.
        /// </summary>
        private readonly List<NotificationPreferences> _notificationPrefs = new List<NotificationPreferences>();
        private List<PrimaryContact> _primaryContacts = new List<PrimaryContact>();
        /// <summary>
        /// Comma-separated first names appended by BuildLists. MakePage resets these strings before
        /// each rebuild, so names are not repeated across appearances.
        /// </summary>
        private string _attendanceList = "";
        private string _disciplineList = "";
        private string _gradebookList = "";
        /// <summary>
        /// Only Cancel clears this flag. The page is popped right after, so it is never set back to
        /// true.
        /// </summary>
        private bool _save = true;
        
        public NotificationPreferencesV9Page()
        {
            InitializeComponent();
            
            ToolbarItems.Add(new ToolbarItem(AppResources.Save, "", async () => { await OnToolbarItemClicked(); }));
            ToolbarItems.Add(new ToolbarItem(AppResources.Cancel, "", async () =>
            {
                _save = false;
                await OnToolbarItemClicked();
            }));
        }
        
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Paired with the Unsubscribe in OnDisappearing, so this alert can only show while the
            // page is visible.
            MessagingCenter.Subscribe<VelneVoService>(this, "NOTC", (sender) =>
            {
                DisplayAlert(AppResources.NOTC, AppResources.NOTCMessage, "OK");
            });
            // Reruns on every appearance and refetches everything from the service.
            await MakePage();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<VelneVoService>(this, "NOTC");
        }

        private async Task MakePage()
        {
            Acr.UserDialogs.UserDialogs.Instance.ShowLoading();
            // Resets all state so that a repeated appearance does not duplicate entries or names.
            _notificationPrefs.Clear();
            _attendanceList = "";
            _disciplineList = "";
            _gradebookList = "";
            if (Globals.StudentList?.Count > 0)
            {
                // Only the first student's contacts are fetched. A null or empty result stops
                // before any preferences are loaded.
                _primaryContacts = await Globals.SisService.GetStudentPrimaryContacts(Globals.StudentList[0].Id);
                if (_primaryContacts?.Count > 0)
                {
                    await Task.Run(() =>
                    {
                        // ForEach runs in order on a pool thread, and .Result blocks that thread
                        // for each call. A null result is skipped. For example, students A, B and
                        // C where B returns null give [A, C], so index 0 holds A's preferences.
                        Globals.StudentList.ForEach(student =>
                        {
                            var notificationPreferences = Globals.SisService.GetStudentNotificationPrefernces(student.Id).Result;
                            if (notificationPreferences == null)
                            {
                                return;
                            }
                            // Tags the entry with its student id, so BuildLists can look the name
                            // back up.
                            notificationPreferences.V9StudentId = student.Id;
                            lock (_notificationPrefs)
                            {
                                _notificationPrefs.Add(notificationPreferences);
                            }
                            Utilities.DebugTrace("Notification Preferences for " + student.FirstName + " added.");
                        });
                    });
                    
                    if (_notificationPrefs.Count > 0)
                    {
                        BindingContext = _notificationPrefs.ElementAt(0);
                        ShowNotificationPreferences();
                    }
                    else
                    {
                        await DisplayAlert("Notification options not available", "Error retrieving notification settings. Please try again later", "OK");
                    }
                }
                else
                {
                    await DisplayAlert("Notification options not available", "Error retrieving notification settings. Please try again later", "OK");
                }
            }
            else
            {
                await DisplayAlert("No students", "You must have students to set notification preferences", "OK");
            }
            // Reached on every branch, so the loading indicator closes unless an exception
            // escapes.
            Acr.UserDialogs.UserDialogs.Instance.HideLoading();
        }

        private async Task OnToolbarItemClicked()
        {
            // Cancel, or an empty list, skips saving but still pops the page.
            if (_save == true && _notificationPrefs.Count > 0)
            {
                Acr.UserDialogs.UserDialogs.Instance.ShowLoading();

                // Only the first entry is updated and sent. Other students' preferences are left
                // unchanged.
                _notificationPrefs[0].SendEmailAttendance = AttendanceSwitch.IsToggled;
                _notificationPrefs[0].SendEmailDiscipline = DisciplineSwitch.IsToggled;
                _notificationPrefs[0].SendEmailGradebook = GradebookSwitch.IsToggled;

                Acr.UserDialogs.UserDialogs.Instance.HideLoading();

                await Globals.SisService.SetStudentNotificationPrefernces(_notificationPrefs[0], 0);
            }
            await Navigation.PopAsync();
        }
        
        private void ShowNotificationPreferences()
        {
            BuildLists();
            // The row shows if any student offers this notification, but the switch reflects and
            // saves only the first entry's value.
            AttendanceStack.IsVisible = _notificationPrefs.Any(p => p.DisplayAttendanceNotification);
            AttendanceSwitch.IsVisible = AttendanceStack.IsVisible;
            AttendanceSwitch.IsToggled = _notificationPrefs[0].SendEmailAttendance;
            DisciplineStack.IsVisible = _notificationPrefs.Any(p => p.DisplayDisciplineNotification);
            DisciplineSwitch.IsVisible = DisciplineStack.IsVisible;
            DisciplineSwitch.IsToggled = _notificationPrefs[0].SendEmailDiscipline;
            GradebookStack.IsVisible = _notificationPrefs.Any(p => p.DisplayGradeNotificationforGradebook);
            GradebookSwitch.IsVisible = GradebookStack.IsVisible;
            GradebookSwitch.IsToggled = _notificationPrefs[0].SendEmailGradebook;
            // When no student qualifies, the label is the resource text followed by a trailing
            // space.
            AttendanceListLabel.Text = AppResources.AvailableFor + " " + _attendanceList;
            DisciplineListLabel.Text = AppResources.AvailableFor + " " + _disciplineList;
            GradebookListLabel.Text = AppResources.AvailableFor + " " + _gradebookList;
        }
        
        private void BuildLists()
        {
            foreach (var pref in _notificationPrefs)
            {
                // Preferences whose student is no longer in the list contribute no name.
                if(Globals.StudentList.Any(s=>s.Id == pref.V9StudentId))
                {
                    if (pref.DisplayAttendanceNotification)
                    {
                        // A null first name still appends ", ". This keeps the two-character trim
                        // in step.
                        _attendanceList += Globals.StudentList.FirstOrDefault(s=>s.Id == pref.V9StudentId)?.FirstName + ", ";
                    }
                    if (pref.DisplayDisciplineNotification)
                    {
                        _disciplineList += Globals.StudentList.FirstOrDefault(s=>s.Id == pref.V9StudentId)?.FirstName + ", ";
                    }
                    if (pref.DisplayGradeNotificationforGradebook)
                    {
                        _gradebookList += Globals.StudentList.FirstOrDefault(s=>s.Id == pref.V9StudentId)?.FirstName + ", ";
                    }
                }
            }
            
            // Remove the last two characters which will be a comma and space
            if (_attendanceList.Length > 0)
            {
                // Every non-empty list ends with ", ". For example, "Ann, Ben, " has length 10,
                // and Substring(0, 8) gives "Ann, Ben".
                _attendanceList = _attendanceList.Substring(0, _attendanceList.Length - 2);
            }
            if (_disciplineList.Length > 0)
            {
                _disciplineList = _disciplineList.Substring(0, _disciplineList.Length - 2);
            }
            if (_gradebookList.Length > 0)
            {
                _gradebookList = _gradebookList.Substring(0, _gradebookList.Length - 2);
            }
        }
    }
}
