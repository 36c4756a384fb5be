/*
 * Lets the user view and edit one student's notification preferences. The constructor stores the
 * preferences object and student id, `Bind` copies each preference into the page's grids, pickers,
 * entries and switches, and a header with the student's name, school and picture goes into the top
 * cell of `PageGrid`. Frequencies are stored as a single letter and matched against the first
 * letter of each picker choice. Pressing save sets `_save` and calls `LeaveScreen`, which checks
 * the numeric entries, writes the controls back into the same preferences object, sends it through
 * `Globals.SisService` and pops the page if that call succeeds. While the page is visible, a
 * "NOTC" message from `VelneVoService` shows an alert.
 */
using Student360Mobile.CustomControls;
using Student360Mobile.Models;
using Student360Mobile.Resx;
using Student360Mobile.Services;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Student360Mobile.Pages
{
    public partial class NotificationPreferencesV10DetailsPage
    {
        /// <summary>
        /// When false, `LeaveScreen` skips validation and saving and only pops the page; only
        /// `SaveButton_Clicked` sets it, and nothing resets it.
        /// </summary>
        bool _save;
        /// <summary>
        /// `LeaveScreen` overwrites these properties before calling the save service, so they hold
        /// the edited values even when the save fails.
        /// </summary>
        readonly NotificationPreferences _pref;
        readonly int _stuId;
        /// <summary>
        /// Every picker shares this list. Index 0 is each picker's default, and the stored code is
        /// an entry's first letter, uppercased when `Bind` matches it.
        /// </summary>
        readonly List<string> _frequency = new List<string>
        {
            AppResources.NotSubscribed,
            AppResources.Daily,
            AppResources.Weekly
        };

        public NotificationPreferencesV10DetailsPage(NotificationPreferences pref, int stuId)
        {
            InitializeComponent();
            _pref = pref;
            _stuId = stuId;
            Bind();
            // The header is built separately from `Bind` and placed at column 0, row 0 of
            // `PageGrid`.
            PageGrid.Children.Add(SmallHeader(), 0, 0);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Subscribing here and unsubscribing in `OnDisappearing` means the alert appears only
            // while this page is showing, and repeated appearances don't stack handlers.
            MessagingCenter.Subscribe<VelneVoService>(this, "NOTC", (sender) =>
                { DisplayAlert(AppResources.NOTC, AppResources.NOTCMessage, "OK"); });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<VelneVoService>(this, "NOTC");
        }

        private void Bind()
        {
            // If the id is not in `Globals.StudentList`, `student` is null and the label below
            // shows only the "If" text followed by "...".
            var student = Globals.StudentList.FirstOrDefault(s => s.Id == _stuId);
            // These flags only hide sections. Hidden sections are still bound and their values are
            // still written back on save.
            AttendanceGrid.IsVisible = _pref.ParentPortalDisplayAttendanceNotification;
            GradesGrid.IsVisible = _pref.ParentPortalDisplayGradeNotification;
            HealthGrid.IsVisible = _pref.ParentPortalDisplayHealthNotification;
            DisciplineGrid.IsVisible = _pref.ParentPortalDisplayDisciplineNotification;
            DisciplineSwitchGrid.IsVisible = _pref.ParentPortalDisplayDisciplineNotificationSubChoices;

            nameLabel.Text = AppResources.If + " " + student?.FirstName + "...";

            absentPicker.ItemsSource = _frequency;
            // The first choice is selected first, then replaced if a code is stored. For example,
            // a stored "w" becomes "W" and matches the entry whose first letter uppercases to "W".
            // If nothing matches, `FirstOrDefault` gives null and the picker has no selection.
            absentPicker.SelectedItem = _frequency[0];
            if (!string.IsNullOrWhiteSpace(_pref.AttendanceEmailFrequency))
            {
                absentPicker.SelectedItem = _frequency.FirstOrDefault(f =>
                    f.Substring(0, 1).ToUpper() == _pref.AttendanceEmailFrequency.ToUpper());
            }
            
            // Threshold entries receive the raw stored strings; they are checked as integers only
            // on save.
            assignmentHigherEntry.Text = _pref.AssignmentScoreAboveFilter;
            assignmentHigherPicker.ItemsSource = _frequency;
            assignmentHigherPicker.SelectedItem = _frequency[0];
            if (!string.IsNullOrWhiteSpace(_pref.AssignmentScoreAboveEmailFrequency))
            {
                assignmentHigherPicker.SelectedItem = _frequency.FirstOrDefault(f =>
                    f.Substring(0, 1).ToUpper() == _pref.AssignmentScoreAboveEmailFrequency.ToUpper());
            }
            
            assignmentLowerEntry.Text = _pref.AssignmentScoreBelowFilter;
            assignmentLowerPicker.ItemsSource = _frequency;
            assignmentLowerPicker.SelectedItem = _frequency[0];
            if (!string.IsNullOrWhiteSpace(_pref.AssignmentScoreBelowEmailFrequency))
            {
                assignmentLowerPicker.SelectedItem = _frequency.FirstOrDefault(f =>
                    f.Substring(0, 1).ToUpper() == _pref.AssignmentScoreBelowEmailFrequency.ToUpper());
            }
            
            // The missing-assignment section has a frequency picker but no threshold entry.
            assignmentMissingPicker.ItemsSource = _frequency;
            assignmentMissingPicker.SelectedItem = _frequency[0];
            if (!string.IsNullOrWhiteSpace(_pref.MissingAssignmentScoreFrequency))
            {
                assignmentMissingPicker.SelectedItem = _frequency.FirstOrDefault(f =>
                    f.Substring(0, 1).ToUpper() == _pref.MissingAssignmentScoreFrequency.ToUpper());
            }
            
            markingPeriodEntry.Text = _pref.MarkingPeriodScoreBelowFilter;
            markingPeriodPicker.ItemsSource = _frequency;
            markingPeriodPicker.SelectedItem = _frequency[0];
            if (!string.IsNullOrWhiteSpace(_pref.MarkingPeriodScoreBelowEmailFrequency))
            {
                markingPeriodPicker.SelectedItem = _frequency.FirstOrDefault(f =>
                    f.Substring(0, 1).ToUpper() == _pref.MarkingPeriodScoreBelowEmailFrequency.ToUpper());
            }

            healthPicker.ItemsSource = _frequency;
            healthPicker.SelectedItem = _frequency[0];
            if (!string.IsNullOrWhiteSpace(_pref.HealthOfficeVisitEmailFrequency))
            {
                healthPicker.SelectedItem = _frequency.FirstOrDefault(f =>
                    f.Substring(0, 1).ToUpper() == _pref.HealthOfficeVisitEmailFrequency.ToUpper());
            }

            disciplinePicker.ItemsSource = _frequency;
            disciplinePicker.SelectedItem = _frequency[0];
            if (!string.IsNullOrWhiteSpace(_pref.DisciplineEmailFrequency))
            {
                disciplinePicker.SelectedItem = _frequency.FirstOrDefault(f =>
                    f.Substring(0, 1).ToUpper() == _pref.DisciplineEmailFrequency.ToUpper());
            }

            // The discipline role switches are bound even when `DisciplineSwitchGrid` is hidden.
            offenderSwitch.IsToggled = _pref.Offender;
            witnessSwitch.IsToggled = _pref.Witness;
            victimSwitch.IsToggled = _pref.Victim;

        }

        async Task LeaveScreen()
        {
            if (_save)
            {
                // Adds one line per non-blank entry that fails `int.TryParse`; blank entries pass.
                // For example, "abc" in the lower entry and "8.5" in the marking-period entry give
                // two lines, since "8.5" is not an int.
                var errors = "";
                if (!string.IsNullOrWhiteSpace(assignmentLowerEntry.Text) && !int.TryParse(assignmentLowerEntry.Text, out _))
                {
                    errors += "\n" + AppResources.AssignmentScoreLowerThan;
                }

                if (!string.IsNullOrWhiteSpace(assignmentHigherEntry.Text) && !int.TryParse(assignmentHigherEntry.Text, out _))
                {
                    errors += "\n" + AppResources.AssignmentScoreHigherThan;
                }

                if (!string.IsNullOrWhiteSpace(markingPeriodEntry.Text) && !int.TryParse(markingPeriodEntry.Text, out _))
                {
                    errors += "\n" + AppResources.MarkingPeriodFallsBelow;
                }

                if (!string.IsNullOrWhiteSpace(errors))
                {
                    await DisplayAlert(AppResources.Error, AppResources.MustBeNumeric + ":\n" + errors, "OK");
                    // Returning here leaves the page open and `_pref` untouched, because no values
                    // have been copied yet.
                    return;
                }

                // Stores the first letter of the chosen text; with no selection, the previous code
                // is kept.
                if (!string.IsNullOrWhiteSpace(absentPicker.SelectedItem?.ToString()))
                {
                    _pref.AttendanceEmailFrequency = absentPicker.SelectedItem.ToString().Substring(0, 1);
                }
                // Filters are copied exactly as typed, so a blank entry replaces any stored
                // threshold.
                _pref.AssignmentScoreAboveFilter = assignmentHigherEntry.Text;
                _pref.AssignmentScoreBelowFilter = assignmentLowerEntry.Text;
                if (!string.IsNullOrWhiteSpace(assignmentHigherPicker.SelectedItem?.ToString()))
                {
                    _pref.AssignmentScoreAboveEmailFrequency = assignmentHigherPicker.SelectedItem.ToString().Substring(0, 1);
                }
                // The null-conditional with `??` has the same effect as the `if` blocks above: a
                // null selection keeps the old code.
                _pref.AssignmentScoreBelowEmailFrequency = assignmentLowerPicker.SelectedItem?.ToString().Substring(0, 1) ?? _pref.AssignmentScoreBelowEmailFrequency;
                _pref.MissingAssignmentScoreFrequency = assignmentMissingPicker.SelectedItem?.ToString().Substring(0, 1) ?? _pref.MissingAssignmentScoreFrequency;
                _pref.MarkingPeriodScoreBelowFilter = markingPeriodEntry.Text;
                _pref.MarkingPeriodScoreBelowEmailFrequency = markingPeriodPicker.SelectedItem?.ToString().Substring(0, 1) ?? _pref.MarkingPeriodScoreBelowEmailFrequency;
                _pref.HealthOfficeVisitEmailFrequency = healthPicker.SelectedItem?.ToString().Substring(0, 1) ?? _pref.HealthOfficeVisitEmailFrequency;
                _pref.DisciplineEmailFrequency = disciplinePicker.SelectedItem?.ToString().Substring(0, 1) ?? _pref.DisciplineEmailFrequency;
                _pref.Offender = offenderSwitch.IsToggled;
                _pref.Witness = witnessSwitch.IsToggled;
                _pref.Victim = victimSwitch.IsToggled;
                
                // On failure the user sees an alert and stays on the page, but `_pref` already
                // holds the edited values.
                if (!await Globals.SisService.SetStudentNotificationPrefernces(_pref, _stuId))
                {
                    await DisplayAlert(AppResources.Error, AppResources.ErrorSavingPrefs, "OK");
                    return;
                }
            }
            // Reached either when `_save` is false or after a successful save.
            await Navigation.PopAsync();
        }

        /// <summary>
        /// Builds a horizontal blue strip for the student with id `_stuId`. If that student is not
        /// found, it returns the strip empty, without the name labels or the image.
        /// </summary>
        private StackLayout SmallHeader()
        {
            var stu = Globals.StudentList.FirstOrDefault(s => s.Id == _stuId);
            var headerStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = IxroliaColors.IxroliaBlue,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };

            var infoStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand, 
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(5, 0, 0, 0),
            };

            if (stu == null)
            {
                return headerStack;
            }
            infoStack.Children.Add(new Label
            {
                Text = stu.DisplayName,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.White,
            });
            infoStack.Children.Add(new Label
            {
                Text = stu.SchoolEnroll,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.White,
            });
            headerStack.Children.Add(infoStack);
                
            // `Aspect.AspectFit` scales the picture to fit a 38-by-50 box without cropping.
            var studentImage = new Image
            {
                Source = stu.image,
                HorizontalOptions = LayoutOptions.End,
                HeightRequest = 50,
                WidthRequest = 38,
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.Center
            };
                
            headerStack.Children.Add(studentImage);

            return headerStack;
        }

        async void SaveButton_Clicked(object sender, System.EventArgs e)
        {
            // The flag must be set before `LeaveScreen` so that it validates and saves instead of
            // just popping the page.
            _save = true;
            await LeaveScreen();
        }

    }
}
