/*
 * Shows a student's traditional report-card grades for one school and term in a list. The
 * constructor stores the schedule rows, school term collections and policies, and renders the
 * policy grades message as HTML. MakePage then selects the first school and loads its terms, and
 * SelectTerm picks a term, which leads to ShowGrades. ShowGrades copies that term's grade onto
 * each row and filters the rows. Tapping a row opens its grade details, and tapping a teacher
 * label starts an email. While the page is visible, a "NOTC" message from VelneVoService raises an
 * alert.
 */
using Student360Mobile.CustomControls;
using Student360Mobile.Models;
using Student360Mobile.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GradesTraditionalPage : ContentPage
    {
        /// <summary>
        /// ShowGrades overwrites GradeString, GradeBackgroundColor and GradeFromGradebook on these
        /// shared rows each time the term changes. A row with no entry for the chosen term keeps
        /// its old values, but the row filter leaves it out of the list.
        /// </summary>
        private readonly List<StudentSchedule> _grades;
        private int _oldStuId;
        private readonly SchoolYearPolicies _policies;
        private List<SiteYearTermCollection> _siteYearTerms;

        public GradesTraditionalPage(List<StudentSchedule> grades, List<SiteYearTermCollection> siteYearTerms, SchoolYearPolicies policies)
        {
            InitializeComponent();

            _oldStuId = Globals.SelectedStudent.Id;
            _grades = grades;
            _policies = policies;

            HeaderStack.Children.Add(Utilities.SmallHeader());

            // OnAppearing removes this subscription and adds it again, so only one alert handler
            // is registered at a time.
            MessagingCenter.Subscribe<VelneVoService>(this, "NOTC",
                                         (sender) =>
                                         {
                                             DisplayAlert(Resx.AppResources.NOTC, Resx.AppResources.NOTCMessage, "OK");
                                         }, null);

            var bindingSource = new HtmlWebViewSource();
            bindingSource.SetBinding(HtmlWebViewSource.HtmlProperty, "HTMLDesc");

            bindingSource.Html = "<html><body>" + _policies.S360GradesMessage + "</body></html>";
            GradesMessageLabel.Source = bindingSource;
            GradesMessageLabel.IsVisible = !string.IsNullOrEmpty(_policies.S360GradesMessage);


            // Clearing the stack before adding the header again leaves exactly one small header,
            // even though one was already added above.
            HeaderStack.Children.Clear();
            HeaderStack.Children.Add(Utilities.SmallHeader());
            _oldStuId = Globals.SelectedStudent.Id;

            _siteYearTerms = siteYearTerms;

            MakePage();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Unsubscribing before subscribing keeps repeated appearances from stacking handlers
            // and showing duplicate alerts.
            MessagingCenter.Unsubscribe<VelneVoService>(this, "NOTC");
            MessagingCenter.Subscribe<VelneVoService>(this, "NOTC",
                                         (sender) =>
                                         {
                                             DisplayAlert(Resx.AppResources.NOTC, Resx.AppResources.NOTCMessage, "OK");
                                         }, null);
        }

        protected override void OnDisappearing()
        {
            MessagingCenter.Unsubscribe<VelneVoService>(this, "NOTC");
            base.OnDisappearing();
        }

        private void MakePage()
        {
            GradesListView.On<iOS>().SetSeparatorStyle(SeparatorStyle.FullWidth);

            // The school picker only appears for two or more schools. With one school, only its
            // terms are offered and rows are not filtered by school.
            var showSchoolPicker = _siteYearTerms.Count > 1;
            SchoolPickerGrid.IsVisible = showSchoolPicker;

            SchoolPicker.ItemsSource = _siteYearTerms;
            var termCollection = _siteYearTerms.FirstOrDefault();
            if (termCollection != null)
            {
                SchoolPicker.SelectedItem = termCollection;
                TermPicker.ItemsSource = termCollection.ReportCardTerms;
                SelectTerm();
            }
        }

        void OnTermPickerSelectedIndexChanged(object sender, EventArgs e)
        {
            // The selected item is null while the term list is being replaced, so there is nothing
            // to show yet.
            if (TermPicker.SelectedItem == null)
            {
                return;
            }
            ShowGrades();
        }

        private void ShowGrades()
        {
            // Clears the list before the row objects are changed below, then rebinds it with the
            // filtered rows.
            GradesListView.ItemsSource = null;
            foreach (var grade in _grades)
            {
                // Terms are matched by comparing GradingTerm with the picker item's string form.
                var term = grade.ReportCardGradesTerms.FirstOrDefault(t => t.GradingTerm == TermPicker.SelectedItem.ToString());
                if (term != null)
                {
                    grade.GradeString = term.DisplayGrade;
                    // Grades that come from the gradebook get the highlight color; other grades
                    // stay transparent.
                    grade.GradeBackgroundColor = term.IsGradeBookGrade ? IxroliaColors.GradebookGradeColor : Color.Transparent;
                    grade.GradeFromGradebook = term.IsGradeBookGrade;
                }
            }
            // For example, a course flagged for the grades page and the traditional tab but with
            // no "Q2" entry is left out when Q2 is selected.
            var gradeData = _grades.Where(t => t.ShowOnGradesPage && t.ShowTraditionalTab && t.ReportCardGradesTerms.Any(g =>
                g.GradingTerm.ToString() == TermPicker.SelectedItem.ToString())).ToList();

            if (_siteYearTerms.Count > 1)
            {
                var schoolName = (SchoolPicker.SelectedItem as Student360Mobile.Models.SiteYearTermCollection).SchoolName;
                gradeData = gradeData.Where(g => g.SchoolName == schoolName).ToList();
            }

            GradesListView.ItemsSource = gradeData;

            NoGradesLabel.IsVisible = !gradeData.Any();
            // The text is set every time but only shown when no rows match. If no school is
            // selected, the school name part is empty.
            NoGradesLabel.Text = "No grades for " + (SchoolPicker.SelectedItem as SiteYearTermCollection)?.SchoolName + " " + Globals.SelectedYear.Description;
        }

        private void SelectTerm()
        {
            var terms = TermPicker.ItemsSource as List<ReportCardTerm>;

            if (terms != null)
            {
                // Scans from the last term backwards and selects the latest term for which any
                // course has a non-empty display grade. For terms Q1–Q4 with grades only in Q1 and
                // Q2, Q2 (index 1) is chosen. This searches all rows, not just the selected
                // school's.
                for (int i = terms.Count - 1; i >= 0; i--)
                {
                    var term = terms[i].ToString();
                    foreach (var grade in _grades)
                    {
                        if (grade.ReportCardGradesTerms.Any(t => t.GradingTerm.ToString() == term && !string.IsNullOrEmpty(t.DisplayGrade)))
                        {
                            TermPicker.SelectedIndex = i;
                            Utilities.DebugTrace(string.Format("Picking {0}", terms[i]));
                            return;
                        }
                    }
                }
            }

            Utilities.DebugTrace("No grades found. Picking first term.");
            // Falls back to the first term when no term has a grade or the source is not a list of
            // ReportCardTerm.
            TermPicker.SelectedIndex = 0;
        }

        private void OnGradesListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (GradesListView.SelectedItem == null)
            {
                return;
            }
            var course = GradesListView.SelectedItem as StudentSchedule;
            if (course != null)
                GoToGradeDetails(course);
            
            // Clearing the selection lets the same row be tapped again.
            GradesListView.SelectedItem = null;
        }

        private void GoToGradeDetails(StudentSchedule course)
        {
            Navigation.PushAsync(new GradeDetailPage(course, TermPicker.SelectedItem.ToString()));
        }

        private async void OnEmailTapped(object sender, EventArgs e)
        {
            var teacherLabel = sender as Label;
            var teacher = teacherLabel?.Text;
            // The course is found by matching the label text to Teacher. When a teacher has
            // several courses, the first course's email is used.
            var course = _grades.FirstOrDefault(c => c.Teacher == teacher);
            var email = course?.TeacherEmail;
            if (!string.IsNullOrEmpty(email))
            {
                var subject = Globals.SelectedStudent.DisplayName + " - " + Resx.AppResources.Grades;
                await Utilities.SendEmail(email, subject, "");
            }
            else
            {
                // With no email address, the tap opens grade details for the matched course
                // instead.
                GoToGradeDetails(course);
            }
        }

        private void SchoolPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Switching school reloads that school's terms and repeats the latest-graded-term
            // choice.
            var stc = SchoolPicker.SelectedItem as SiteYearTermCollection;
            if (stc != null)
            {
                TermPicker.ItemsSource = stc.ReportCardTerms;
                SelectTerm();
            }
        }
    }
}
