/*
 * Code-behind for a page that lists a student's assignments for a chosen course and term. Both
 * constructors pass an optional section id, term id and course name to a view model. On appearing,
 * the page rebuilds the course list when the selected student has changed, then MakePage
 * preselects a course in CoursePicker. The course handler fills TermPicker and picks a current
 * term. The term handler loads assignments for that term's date window. The "upcoming/missing"
 * pseudo-course skips terms and loads assignments with a section id of 0 and a term id of -1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Student360Mobile.Models;
using Student360Mobile.Resx;
using Student360Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssignmentsPage : ContentPage
    {
        /// <summary>
        /// Holds the page's course and term state, shared by every handler below; it is created
        /// once per page instance in StartupPage.
        /// </summary>
        private AssignmentsViewModel viewModel;
        /// <summary>
        /// Course name passed to the constructor; MakePage uses it to preselect a course, and it
        /// takes priority over a section-id match.
        /// </summary>
        private string _courseName;
        /// <summary>
        /// Header view currently in PageGrid row 0, kept so OnAppearing can remove it before adding
        /// a fresh one.
        /// </summary>
        private View _smallHeader;

        /// <summary>
        /// Uses the same sentinels as the other constructor's defaults: section 0 means none and
        /// term -1 means none.
        /// </summary>
        public AssignmentsPage ()
		{
			InitializeComponent ();
            StartupPage(0, -1, string.Empty);
        }

        public AssignmentsPage(int siteSectionId = 0, int termId = -1, string courseName = "")
        {
            InitializeComponent();
            StartupPage(siteSectionId, termId, courseName);
        }
        private void StartupPage(int siteSectionId, int termId, string courseName)
        {
            _courseName = courseName;

            viewModel = new AssignmentsViewModel(siteSectionId, termId, courseName);
            // The layout is recomputed on every resize, not only once at startup.
            SizeChanged += OrientationChanged;
        }

        void OrientationChanged(object sender, EventArgs e)
        {
            // A page taller than it is wide stacks its content vertically; otherwise the content
            // is laid out side by side.
            var isLandscape = this.Height > this.Width;
            ContentStackLayout.Orientation = isLandscape ? StackOrientation.Vertical : StackOrientation.Horizontal;
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            // Pops this page without animation, but execution still continues with the rest of
            // OnAppearing.
            if(Globals.StaffHomePressed)
            {
                await Navigation.PopAsync(false);
            }

            BindingContext = viewModel;

            // Unsubscribing first keeps repeated appearances from registering a second alert
            // handler for the same message.
            MessagingCenter.Unsubscribe<Services.VelneVoService>(this, "NOTC");
            MessagingCenter.Subscribe<Services.VelneVoService>(this, "NOTC", (sender) =>
            {
                DisplayAlert(AppResources.NOTC, AppResources.NOTCMessage, "OK");
            });

            // Without this removal, each appearance would stack another header into row 0.
            if (_smallHeader != null)
            {
                PageGrid.Children.Remove(_smallHeader);
            }
            _smallHeader = Utilities.SmallHeader();
            PageGrid.Children.Add(_smallHeader, 0, 0);

            // On first appearance the current student id is recorded before the build, so the
            // check below returns and the page is built only once.
            if (viewModel.FirstTime)
            {
                viewModel.FirstTime = false;
                viewModel.OldStuId = Globals.SelectedStudent.Id;
                await MakePage();
            }
            // On later appearances the list is rebuilt only when Globals.SelectedStudent has
            // changed since the last build.
            if(viewModel.OldStuId==Globals.SelectedStudent.Id) { return; }
            await MakePage();
            viewModel.OldStuId = Globals.SelectedStudent.Id;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<Services.VelneVoService>(this, "NOTC");
        }
        /// <summary>
        /// Rebuilds the course list and chooses the picker's initial item. A course name, when
        /// given, overrides any section match. For example, with section 0 and name "Algebra", the
        /// first course named "Algebra" is chosen. If nothing matches, the "upcoming/missing" entry
        /// is selected instead.
        /// </summary>
        async Task MakePage()
        {
            await viewModel.BuildCourseList();
            CoursePicker.ItemsSource = viewModel.Schedule;

            if (((viewModel.SiteSectionId > 0) || !string.IsNullOrEmpty(_courseName)))
            {
                StudentSchedule scheduleItem = new StudentSchedule();
                if (viewModel.SiteSectionId > 0)
                {
                    // With the V10 flag, only a course's own SiteSectionId is matched. Otherwise a
                    // course also matches when the id is in its SiteSectionIds list, but it must
                    // also have a term whose Id equals TermId.
                    if (Globals.DistrictLogin.V10)
                    {
                        scheduleItem = viewModel.Schedule.FirstOrDefault(c => c.SiteSectionId == viewModel.SiteSectionId);
                    }
                    else
                    {
                        scheduleItem = viewModel.Schedule.Where(c => c.SiteSectionId == viewModel.SiteSectionId || c.SiteSectionIds.Contains(viewModel.SiteSectionId)).FirstOrDefault(c=>c.CourseTerms.Any(t => t.Id == viewModel.TermId));
                    }
                }

                if (!string.IsNullOrEmpty(_courseName))
                {
                    // A section id of 0 or less matches any section, so only the name decides.
                    scheduleItem = viewModel.Schedule.FirstOrDefault(c => ((c.Course == _courseName)&&
                                                                     ((viewModel.SiteSectionId <= 0) || (c.SiteSectionId == viewModel.SiteSectionId))));
                }


                if (scheduleItem != null)
                {
                    CoursePicker.SelectedItem = scheduleItem;
                    return;
                }
            }

            CoursePicker.SelectedItem = viewModel.Schedule.FirstOrDefault(c => c.Course == AppResources.UpcomingMissing);
        }
        /// <summary>
        /// CoursePicker selected
        /// </summary>
        async void OnCourseSelectedIndexChanged(object sender, EventArgs e)
        {
            if (CoursePicker.SelectedItem == null) { return; }
            var s = CoursePicker.SelectedItem;
            Utilities.DebugTrace($"picked: {s}");

            // The pseudo-course has no terms, so TermPicker shows a single disabled "None" entry,
            // which the term handler ignores.
            if (s.ToString() == AppResources.UpcomingMissing)
            {
                TermPicker.ItemsSource = new List<string> { AppResources.None };
                TermPicker.SelectedIndex = 0;
                TermPicker.IsEnabled = false;

                // Resets to the "no section / no term" sentinels before loading assignments for
                // every course.
                this.viewModel.SiteSectionId = 0;
                this.viewModel.TermId = -1;
                await viewModel.GetAssignments();
                AssignmentsListView.ItemsSource = viewModel.Assignments;
                if (viewModel.Assignments != null)
                {
                    // The label is left unchanged when Assignments is null.
                    NoAssignmentsLabel.Text = viewModel.Assignments.Count > 0 ? string.Empty : "No upcoming/missing assignments in " + Globals.SelectedYear.Description;
                }
                
                ShowGradeParentGrid();
                SchoolStack.IsVisible = false;
            }
            else
            {
                TermPicker.IsEnabled = true;
                this.viewModel.SelectedCourse = s as StudentSchedule;

                // A course without its own section id falls back to the first entry of its
                // SiteSectionIds list.
                if (this.viewModel.SelectedCourse?.SiteSectionId > 0)
                {
                    this.viewModel.SiteSectionId = this.viewModel.SelectedCourse.SiteSectionId;
                } else
                {
                    this.viewModel.SiteSectionId = this.viewModel.SelectedCourse.SiteSectionIds[0];
                }

                TermPicker.ItemsSource = viewModel.SelectedCourse.CourseTerms;

                // These are the terms whose date range contains today.
                var terms = viewModel.SelectedCourse.CourseTerms.Where(t => t.StartDate <= DateTime.Today && t.EndDate >= DateTime.Today).ToList();

                if (terms != null && terms.Count() > 0)
                {
                    // Prefers the current term that ends soonest, with ties broken by the higher
                    // TermTypeId. For example, a quarter ending in November is chosen over a
                    // semester ending in December.
                    var ordTerms = terms.OrderBy(o => o.EndDate).ThenByDescending(o => o.TermTypeId);
                    TermPicker.SelectedItem = ordTerms.FirstOrDefault();
                }

                // When no term contains today: if today is past the last term's end, the last term
                // is chosen; otherwise (before the first term or in a gap) the first term is
                // chosen.
                if (TermPicker.SelectedItem == null)
                {                    
                    if (viewModel.SelectedCourse.CourseTerms?.Count > 0)
                    {
                        int lastTerm = viewModel.SelectedCourse.CourseTerms.Count - 1;
                        if (DateTime.Now.CompareTo(viewModel.SelectedCourse.CourseTerms[lastTerm].EndDate) >= 0)
                        {
                            TermPicker.SelectedItem = viewModel.SelectedCourse.CourseTerms[lastTerm];
                        }
                        else
                        {

                            TermPicker.SelectedItem = viewModel.SelectedCourse.CourseTerms[0];
                        }
                    }
                }
                    
                SchoolStack.IsVisible = true;
                SchoolValue.Text = viewModel.SelectedCourse.SchoolName;
            }
        }
        /// <summary>
        /// TermPicker
        /// </summary>
        async void OnTermSelectedIndexChanged(object sender, EventArgs e)
        {
            if (TermPicker.SelectedItem == null) { return; }
            var selectedItem = TermPicker.SelectedItem;

            Utilities.DebugTrace($"selected {selectedItem}");

            // "None" is the placeholder from the upcoming/missing branch, so no assignments are
            // loaded for it.
            if (selectedItem.ToString() == AppResources.None) { return; }
            // The term is found by matching its LongDescription to the picker item's text; 0 is
            // used when none matches.
            viewModel.TermId = viewModel.SelectedCourse.CourseTerms.FirstOrDefault(t => t.LongDescription == selectedItem.ToString())?.Id ?? 0;

            // The default window is today minus 30 to today plus 30 days. With a section selected,
            // it is replaced by the dates of the last term with the matching description.
            var start = DateTime.Today.AddDays(-30);
            var end = DateTime.Today.AddDays(30);

            if (viewModel.SiteSectionId > 0)
            {
                start = viewModel.SelectedCourse.CourseTerms.LastOrDefault(t => t.LongDescription == TermPicker.SelectedItem.ToString())?.StartDate ?? start;                
                end = viewModel.SelectedCourse.CourseTerms.LastOrDefault(t => t.LongDescription == TermPicker.SelectedItem.ToString())?.EndDate ?? start;
            }

            await viewModel.GetAssignments(start, end);
            // Keeps assignments due inside the window, plus those with no due date (default
            // DateTime). Entries flagged SystemGrade are excluded.
            var items = viewModel.Assignments.Where(a => (a.DueDate >= start && a.DueDate <= end || a.DueDate == default(DateTime)) && a.SystemGrade == false).ToList();
            AssignmentsListView.ItemsSource = items;
            NoAssignmentsLabel.Text = items.Count > 0 ? string.Empty : "No assignments exist for " + CoursePicker.SelectedItem + " in " + TermPicker.SelectedItem;

            ShowGradeParentGrid();
        }
        /// <summary>
        /// AssignmentListView
        /// </summary>
        void OnAssignmentsListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing SelectedItem at the end raises this event again; this check makes that
            // second call do nothing.
            if (AssignmentsListView.SelectedItem == null)
            {
                return;
            }

            // The index is the tapped item's position among assignments without SystemGrade, not
            // its position in the full list passed on.
            var assignmentsNoSelf = viewModel.Assignments.Where(a => a.SystemGrade == false).ToList();
            var index = assignmentsNoSelf.IndexOf(AssignmentsListView.SelectedItem as StudentAssignment);

            string courseName = string.Empty;
            // The course name becomes "SubjectCode-Section" only when both parts are non-empty;
            // otherwise it stays empty.
            if (!string.IsNullOrEmpty(viewModel.SelectedCourse?.SubjectCode))
            {
                if (!string.IsNullOrEmpty(viewModel.SelectedCourse?.Section))
                {
                    courseName = viewModel.SelectedCourse.SubjectCode + "-" + viewModel.SelectedCourse.Section;
                }
            }
            Navigation.PushAsync(new AssignmentDetailsPage(viewModel.Assignments, index, viewModel.SiteSectionId, viewModel.TermId, courseName));
            // Clearing the selection lets the same row be tapped again.
            AssignmentsListView.SelectedItem = null;
        }

        /// <summary>
        /// Resets the teacher label to plain "--" text with no tap handler or underline, so a
        /// previous course's email link does not remain. It then fills in teacher and grade from
        /// SysCol only for a real course with at least one assignment.
        /// </summary>
        private void ShowGradeParentGrid()
        {
            GradeParentGrid.IsVisible = (CoursePicker.SelectedItem.ToString() != AppResources.UpcomingMissing);
            TeacherValue.GestureRecognizers.Clear();
            TeacherValue.Effects.Clear();
            TeacherValue.TextColor = Color.Black;
            TeacherValue.Text = "--";
            GradeValue.Text = "--";
            if (viewModel.Assignments?.Count > 0)
            {
                if ((CoursePicker.SelectedItem.ToString() != AppResources.UpcomingMissing) && viewModel.SysCol != null)
                {
                    TeacherValue.Text = viewModel.SysCol.TeacherName;
                    GradeValue.Text = viewModel.SysCol.GradeParentGrid;
                    // The teacher name becomes a blue, underlined, tappable email link only when
                    // an address exists.
                    if (viewModel.SysCol.TeacherEmail != null)
                    {
                        TeacherValue.TextColor = Color.Blue;
                        TeacherValue.Effects.Add(Effect.Resolve("Student360Mobile.UnderlineEffect"));
                        TapGestureRecognizer tap = new TapGestureRecognizer();
                        tap.Tapped += EmailTeacher;
                        TeacherValue.GestureRecognizers.Add(tap);
                    }
                }
            }
        }

        private async void EmailTeacher(object sender, EventArgs e)
        {
            var sysCol = viewModel.SysCol;
            string address = sysCol?.TeacherEmail;
            // The subject reads "student display name - course", for example "Jane Doe - Biology".
            string subject = Globals.SelectedStudent.DisplayName + " - " + sysCol?.Course;

            await Utilities.SendEmail(address, subject);
        }

        /// <summary>
        /// Passes clones of each teacher profile entry, not the course's own objects, to the
        /// profile page.
        /// </summary>
        void ProfileLinkTapped(object sender, EventArgs e)
        {
            var profiles = new List<CourseAndTeacherProfile>();
            foreach(var profile in viewModel.SelectedCourse.TeacherProfile)
            {
                profiles.Add(profile.Clone());
            }
            Navigation.PushAsync(new CourseAndTeacherProfilePage(profiles) { Title = viewModel.SelectedCourse.TeacherName + " " + AppResources.TeacherProfile });
        }
        /// <summary>
        /// Same as the teacher profile link, but uses the course profile entries and the
        /// abbreviated title.
        /// </summary>
        void ClassInfoLinkTapped(object sender, EventArgs e)
        {
            var profiles = new List<CourseAndTeacherProfile>();
            foreach (var profile in viewModel.SelectedCourse.CourseProfile)
            {
                profiles.Add(profile.Clone());
            }
            Navigation.PushAsync(new CourseAndTeacherProfilePage(profiles) { Title = viewModel.SelectedCourse.AbbreviatedTitle + " " + AppResources.ClassInformation });
        }
    }
}
