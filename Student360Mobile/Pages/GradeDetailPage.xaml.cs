/*
 * Shows one course's report-card detail for a chosen grading term: course labels, the term grade
 * and comment, work-habit lines, a standards grid, and buttons that open related pages. The
 * constructor picks the starting term by name, and ShowGradeDetail then redraws every section from
 * _currentTerm. The previous and next buttons swap _currentTerm for the neighbour terms that
 * SetupTermNav stored during the last redraw, then redraw again. So _previousTerm and _nextTerm
 * are state shared between SetupTermNav and the click handlers, and a redraw must happen before
 * either button acts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Student360Mobile.Models;
using Student360Mobile.Resx;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GradeDetailPage : ContentPage
    {
        readonly StudentSchedule _course;
        ReportCardTerm _currentTerm;
        /// <summary>
        /// Neighbour terms are filled only by SetupTermNav; each keeps its old value when the
        /// current term has no neighbour on that side.
        /// </summary>
        ReportCardTerm _nextTerm;
        ReportCardTerm _previousTerm;

        public GradeDetailPage(StudentSchedule course, string termName)
        {
            InitializeComponent();

            _course = course;

            // The match is an exact, case-sensitive string comparison, and the first matching term
            // wins when names repeat; with no match this is null.
            _currentTerm = _course.ReportCardGradesTerms
                    .FirstOrDefault(t => t.GradingTerm == termName);

            // The small header takes column 0, row 0 of the page grid.
            PageGrid.Children.Add(Utilities.SmallHeader(), 0, 0);

            ShowGradeDetail();
        }
        void OnAssignmentsButtonClicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new AssignmentsPage(_course.SiteSectionId, _currentTerm.TermDefinitionId, ""));
        }

        void OnAttendanceButtonClicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new AttendancePage(true, _course.Course));
        }

        async void OnEmailTeacherButtonClicked(object sender, EventArgs e)
        {
            // With no teacher address, the handler returns without opening an email.
            if (string.IsNullOrEmpty(_course.TeacherEmail))
            {
                return;
            }

            string emailAddress = _course.TeacherEmail;
            // For example, student "Ann Lee" in course "Biology" gives the subject "Ann Lee -
            // Biology".
            string emailSubject = $"{Globals.SelectedStudent.DisplayName} - {_course.Course}";

            await Utilities.SendEmail(emailAddress, emailSubject, "");
        }

        void OnPreviousTermButtonClicked(object sender, EventArgs e)
        {
            // The previous button is visible only when the current index is above 0, so this is
            // the term SetupTermNav cached for that index.
            _currentTerm = _previousTerm;
            ShowGradeDetail();
        }

        void OnNextTermButtonClicked(object sender, EventArgs e)
        {
            _currentTerm = _nextTerm;
            ShowGradeDetail();
        }

        void ShowGradeDetail()
        {
            SetupLabels();
            ShowCitizenship();
            // The current term's position in the list decides which neighbour buttons show and
            // which terms they move to.
            SetupTermNav(_course.ReportCardGradesTerms.IndexOf(_currentTerm));
            SetupActionsButtons();

            // When this flag is false the standards grid is not touched, so it keeps whatever it
            // showed before.
            if (_course.ShowStandardTab)
            {
                ShowStandards();
            }
        }

        void SetupLabels()
        {
            BindingContext = _course;
            CourseLabel.Text = _course.Course;
            DescriptionLabel.Text = _course.Description;
           
            CurriculumLabel.Text = _course.Curriculum;
            GradeHeaderLabel.Text = _currentTerm.GradingTerm;
            GradeLabel.Text = _currentTerm.DisplayGrade;

            // Effects are cleared on both branches, so repeated redraws never stack a second
            // underline effect on the label.
            if (!string.IsNullOrEmpty(_course.TeacherEmail))
            {
                TeacherEmailLabel.Effects.Clear();
                TeacherEmailLabel.Effects.Add(Effect.Resolve("Student360Mobile.UnderlineEffect"));
            }
            else
            {
                TeacherEmailLabel.Effects.Clear();
            }

            // A comment made only of whitespace counts as none: the text is blanked here and the
            // comment section hidden below.
            CommentValue.Text = !string.IsNullOrWhiteSpace(_currentTerm.Comment)
                ? _currentTerm.Comment
                : "";

            CommentsStack.IsVisible = !string.IsNullOrWhiteSpace(_currentTerm.Comment);

           
        }
      
        void ShowCitizenship()
        {
            CitizenshipLabel.Text = _currentTerm.CitizenshipLabel;
            // Old work-habit labels are removed first, so switching terms does not append to the
            // previous term's list.
            CitizenshipListStack.Children.Clear();

            if (!string.IsNullOrWhiteSpace(_currentTerm.Workhabits))
            {
                CitizenshipListStack.Children.Add(new Label { Text = AppResources.Behavior, TextColor = Color.Gray, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)) });

                // Habits are split on ';' and trimmed; for example "Works hard; On time" becomes
                // two labels, "Works hard" and "On time", and a trailing ';' adds an empty label.
                foreach (var ll in _currentTerm.Workhabits.Split(';'))
                {
                    CitizenshipListStack.Children.Add(new Label { Text = ll.Trim(), FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)) });
                }

                CitizenshipParentStack.IsVisible = true;
            }
            else
            {
                CitizenshipParentStack.IsVisible = false;
            }
        }

        void SetupActionsButtons()
        {
            AssignmentsButton.IsVisible = Globals.DisplayAssignments;
            AttendanceButton.IsVisible = Globals.DisplayAttendance;
            // With a null list the comparison is null > 0, which is false, so the button is
            // hidden.
            ProfileButton.IsVisible = _course.TeacherProfile?.Count > 0;
            ClassInfoButton.IsVisible = _course.CourseProfile?.Count > 0;
        }

        void SetupTermNav(int termIndex)
        {
            PreviousTermButton.IsVisible = termIndex > 0;

            // With three terms at index 0, the previous button hides and _previousTerm is left
            // unchanged, while _nextTerm becomes terms[1]; at index 2 the next button hides
            // instead. An index of -1 (term not in the list) hides the previous button and sets
            // _nextTerm to terms[0].
            _previousTerm = (termIndex > 0) ? _course.ReportCardGradesTerms[termIndex - 1] : _previousTerm;

            NextTermButton.IsVisible = termIndex < _course.ReportCardGradesTerms.Count - 1;

            _nextTerm = (termIndex < _course.ReportCardGradesTerms.Count - 1) ? _course.ReportCardGradesTerms[termIndex + 1] : _nextTerm;
        }
        void ShowStandards()
        {
            var term = _currentTerm.GradingTerm;
            int rowNumber = 0;
           
            StandardsGradesGrid.Children.Clear();
    
            //Setup the standards header title and grade display        //
            StandardsGradesGrid.RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = GridLength.Auto },
                };

          


            StandardsGradesGrid.Children.Add(new Label { Text = AppResources.Standard, FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)) }, 0, rowNumber);
            StandardsGradesGrid.Children.Add(new Label { Text = AppResources.Score, FontAttributes = FontAttributes.Bold, HorizontalOptions = LayoutOptions.End, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)) }, 1, rowNumber);


            // The list is sorted in place on the course object using its elements' own ordering;
            // with no standards, the grid and section label keep their current visibility.
            if (_course.ReportCardGradesStandards?.Count > 0)
            {
                _course.ReportCardGradesStandards.Sort();
                StandardsGradesGrid.IsVisible = true;
                StandardsSectionLabel.IsVisible = true;

               
                foreach (var standard in _course.ReportCardGradesStandards)
                {
                    rowNumber++;
                    DrawStandard(term, rowNumber, standard);
                }
            }
        }

        void DrawStandard(string gradingTerm, int rowNumber, ReportCardGradesStandard standard)
        {
            StandardsGradesGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Indentation grows 10 units per level below 1; for example Level 1 gets no margin and
            // Level 3 a left margin of 20.
            StandardsGradesGrid.Children.Add(new Label { Text = standard.Standard, Margin = new Thickness((standard.Level - 1) * 10, 0, 0, 0), FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)) }, 0, rowNumber);
            // A score cell is added only when the standard has a grade for the same term name;
            // otherwise column 1 of that row stays empty.
            var grade = standard.ReportCardGradesTerms.FirstOrDefault(t => t.GradingTerm == gradingTerm)?.Grade;
            if (grade != null)
            {
                StandardsGradesGrid.Children.Add(new Label { Text = grade, HorizontalOptions = LayoutOptions.End, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)) }, 1, rowNumber);
            }

        }


        //Profile                                                                                                                   //

        void ProfileButton_Clicked(object sender, EventArgs e)
        {
            // The page is given a new list built from each teacher profile's Clone() result rather
            // than the course's own list.
            var ProfileList = new List<CourseAndTeacherProfile>();
            foreach (var prf in _course.TeacherProfile)
            {
                ProfileList.Add(prf.Clone());
            }
           
            // The title joins the teacher name and the localized label with a space, for example
            // "Smith Teacher Profile".
            Navigation.PushAsync(new CourseAndTeacherProfilePage(ProfileList) { Title = _course.TeacherName + " " + AppResources.TeacherProfile });
        
        
        }



        void ClassInfoButton_Clicked(object sender, EventArgs e)
        {
            var ProfileList = new List<CourseAndTeacherProfile>();
            foreach (var prf in _course.CourseProfile)
            {
                ProfileList.Add(prf.Clone());
            }
           
            // Works like the teacher profile button, but uses the course profile entries and
            // titles the page with the abbreviated course title.
            Navigation.PushAsync(new CourseAndTeacherProfilePage(ProfileList) { Title = _course.AbbreviatedTitle + " " + AppResources.ClassInformation });

         
        }
    }
}
