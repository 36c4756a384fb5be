/*
 * Shows the selected student's course schedule in one of three views (today, this term, all year),
 * picked with a picker, and offers per-course actions through an action sheet. Each time the page
 * appears it subscribes to "NOTC" messages, rebuilds the header and loads the schedule; it
 * unsubscribes when it disappears. The view choice is kept as a 1-based index for the schedule
 * service, while the picker uses 0-based positions, and MakePage and the picker handler convert
 * between them. Tapping a course row or a teacher label leads to ShowActionSheet, which builds its
 * options from the course data and Globals flags and then navigates or opens email.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

using Plugin.SimpleAudioPlayer;

using Acr.UserDialogs;

using Student360Mobile.Models;
using Student360Mobile.Services;
using Student360Mobile.Resx;

namespace Student360Mobile.Pages
{
    public partial class CourseSchedulePage : ContentPage
    {
        /// <summary>
        /// Last loaded schedule; EmailTeacherTapped searches it, so it stays null until the first
        /// MakePage call assigns it.
        /// </summary>
        List<StudentSchedule> _schedule;
        /// <summary>
        /// Set to the selected student's Id after each load on appearing; -1 means no such load has
        /// finished yet.
        /// </summary>
        int _oldStuId = -1;
        /// <summary>
        /// 1-based view index for GetStudentSchedule, equal to the picker position plus one, so the
        /// default 1 is the first picker entry (today).
        /// </summary>
        int _selectedIndex = 1;

        public CourseSchedulePage()
        {
            InitializeComponent();
        }

        /* UI METHODS */

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Paired with the unsubscribe in OnDisappearing, so the alert can only show while this
            // page is visible.
            NOTC();

            CoursesListView.On<iOS>().SetSeparatorStyle(SeparatorStyle.FullWidth);

            // Cleared first so repeated appearances don't stack extra headers.
            Header.Children.Clear();
            Header.Children.Add(Utilities.SmallHeader());

            await MakePage();
            // Recorded only after the awaited load completes.
            _oldStuId = Globals.SelectedStudent.Id;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<VelneVoService>(this, "NOTC");
        }

        async Task MakePage()
        {
            UserDialogs.Instance.ShowLoading();

            _schedule = await Globals.SisService.GetStudentSchedule(_selectedIndex);
            CoursesListView.ItemsSource = _schedule;

            ViewPicker.ItemsSource = new List<string>() { AppResources.TodaySchedule, AppResources.ThisTerm, AppResources.AllYear };
            // Keeps the picker in step with the loaded view, e.g. _selectedIndex 2 selects
            // position 1, ThisTerm.
            ViewPicker.SelectedIndex = _selectedIndex - 1;

            UserDialogs.Instance.HideLoading();
        }

        async void OnCourseTapped(object sender, ItemTappedEventArgs e)
        {
            //if we tapped the unselect method, return
            if (CoursesListView.SelectedItem == null)
                return;

            var selectedCourse = CoursesListView.SelectedItem as StudentSchedule;
            if (selectedCourse != null)
            {
                await ShowActionSheet(selectedCourse);
            }

            // Clearing the selection lets the same row be tapped again; the null check above
            // returns for taps that arrive with nothing selected.
            CoursesListView.SelectedItem = null;
        }

        async Task ShowActionSheet(StudentSchedule course)
        {
            int siteSectionId = course.SiteSectionId;

            // Options appear in the sheet in the order they are added below.
            var arr = new List<string>();

            // For example, SubjectCode "MATH" and Section "2" give "MATH-2", used in the sheet
            // title and compared with the chosen button.
            string courseCode = course.SubjectCode + "-" + course.Section;

            // With a null list the count is null and the comparison is false, so the option is
            // left out.
            if (course.TeacherProfile?.Count > 0)
            {
                arr.Add(AppResources.TeacherProfile);
            }

            if (course.CourseProfile?.Count > 0)
            {
                arr.Add(AppResources.ClassInformation);
            }

            if (Globals.DisplayAssignments)
            {
                arr.Add(AppResources.Assignments);
            }

            if (Globals.DisplayAttendance)
            {
                arr.Add(AppResources.Attendance);
            }

            if (!String.IsNullOrWhiteSpace(course.TeacherEmail))
            {
                arr.Add(AppResources.EmailTeacher);
            }

            if (Globals.DisplayGrades)
            {
                arr.Add(AppResources.Grades);
            }

            // When no option qualifies, no sheet is shown and nothing happens.
            if (arr.Count > 0)
            {
                // The result is the text of the pressed button, matched against the same localized
                // strings; Cancel or dismissal matches none of them and ends in the toast branch.
                string action = await DisplayActionSheet(course.Course + " " + courseCode, AppResources.Cancel, null, arr.ToArray());
                if (action == AppResources.Assignments)
                {
                    CourseTerm term = course.CourseTerms.FirstOrDefault();
                    // A course with no terms passes term id 0.
                    int termId = term == null ? 0 : term.Id;

                    await Navigation.PushAsync(new AssignmentsPage(siteSectionId, termId, ""));
                }
                else if (action == AppResources.Attendance)
                {
                     await Navigation.PushAsync(new AttendancePage(true, course.Course));
                }
                else if (action == AppResources.EmailTeacher)
                {
                    await Utilities.SendEmail(course.TeacherEmail, Globals.SelectedStudent.DisplayName + " - " + course.Course, "");
                }
                else if (action == AppResources.Grades)
                {
                    await Navigation.PushAsync(new GradesTabbedPage());
                }
                else if (action == AppResources.TeacherProfile)
                {
                    var profile = new List<CourseAndTeacherProfile>();
                    // The page receives clones of the entries rather than the course's own
                    // objects.
                    foreach (CourseAndTeacherProfile c in course.TeacherProfile)
                    {
                        profile.Add(c.Clone());
                    }
                    await Navigation.PushAsync(new CourseAndTeacherProfilePage(profile) { Title = course.TeacherName + " " + AppResources.TeacherProfile });
                }
                else if (action == AppResources.ClassInformation)
                {
                    var profile = new List<CourseAndTeacherProfile>();
                    foreach (CourseAndTeacherProfile c in course.CourseProfile)
                    {
                        profile.Add(c.Clone());
                    }
                    await Navigation.PushAsync(new CourseAndTeacherProfilePage(profile) { Title = course.AbbreviatedTitle + " " + AppResources.ClassInformation });
                }
                else if (action == courseCode)
                {
                    // A result equal to the course code shows the sheet again.
                    await ShowActionSheet(course);
                }
                else
                {
                    UserDialogs.Instance.Toast(AppResources.ActionCanceled, TimeSpan.FromMilliseconds(1500));
                }
            }
        }

        async void OnPickerSelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Converts the 0-based picker position to the 1-based service index, then reloads.
            _selectedIndex = ViewPicker.SelectedIndex + 1;
            await MakePage();
        }

        async void EmailTeacherTapped(object sender, EventArgs e)
        {
            Label s = sender as Label;
            string teacher = s?.Text;

            // Finds the first course whose Teacher equals the label text; sch is null when none
            // matches.
            StudentSchedule sch = _schedule.FirstOrDefault(c => c.Teacher == teacher);
            string email = sch?.TeacherEmail;

            if (!string.IsNullOrEmpty(email))
            {
                string subj = Globals.SelectedStudent.DisplayName + " - " + sch?.Course;

                Utilities.SendEmail(email, subj, "");
            }
            else
            {
                // Without an email address, falls back to the action sheet for the matched course.
                await ShowActionSheet(sch);
            }
        }

        void NOTC()
        {
            // The handler ignores the sender and only shows the localized alert.
            MessagingCenter.Subscribe<VelneVoService>(this, "NOTC", (sender) => DisplayAlert(AppResources.NOTC, AppResources.NOTCMessage, "OK"));
        }
    }
}
