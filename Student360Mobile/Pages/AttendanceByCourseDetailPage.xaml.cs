/*
 * Shows the attendance record for one course of the currently selected student, one row per
 * attendance entry, with a legend of attendance codes and a tap-to-email link on the teacher's
 * name. The constructor remembers which student was selected and binds the page to the course.
 * Each time the page appears it either pops itself or rebuilds the rows from the course's
 * attendance details. The code list is passed straight through to the legend page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acr.UserDialogs;
using Newtonsoft.Json.Linq;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Student360Mobile.Models;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    public partial class AttendanceByCourseDetailPage : ContentPage
    {
        readonly StudentSchedule _course;
        /// <summary>
        /// Student id captured at construction; OnAppearing compares it with the current selection
        /// to detect a student switch.
        /// </summary>
        int _oldStuId;
        readonly SortedDictionary<string, string> _codeList;

        public AttendanceByCourseDetailPage(StudentSchedule course, SortedDictionary<string, string> codeList)
        {
            InitializeComponent();

            _oldStuId = Globals.SelectedStudent.Id;

            _course = course;
            _codeList = codeList;

            BindingContext = _course;
            HeaderStack.Children.Add(Utilities.SmallHeader());
        }

        /// <summary>
        /// Runs on every appearance, including returning from the legend page, so each step here
        /// must tolerate repeating.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Leaves the page without building it when the staff home flag is set, so navigation
            // can unwind toward the home page.
            if (Globals.StaffHomePressed)
            {
                await Navigation.PopAsync(false);
                return;
            }

            // A different student was selected while this page sat in the stack, so its course
            // data no longer matches and the page is dismissed.
            if (Globals.SelectedStudent.Id != _oldStuId)
            {
                await Navigation.PopAsync(false);
                return;
            }

            UserDialogs.Instance.ShowLoading();

            // The effect is added only once; without the Any check each reappearance would stack
            // another underline effect on the label.
            if (!string.IsNullOrEmpty(_course.TeacherEmail)
                && !TeacherValue.Effects.Any(x => x.ResolveId == "Student360Mobile.UnderlineEffect"))
            {
                TeacherValue.Effects.Add(Effect.Resolve("Student360Mobile.UnderlineEffect"));
            }

            MakePage();

            UserDialogs.Instance.HideLoading();
        }

        /// <summary>
        /// Rebuilds the list from scratch: clearing first keeps repeated appearances from
        /// duplicating rows.
        /// </summary>
        private void MakePage()
        {
            AttendanceStack.Children.Clear();

            // Sorts the details before rows are built, so rows follow that sort order.
            _course.AttendanceDetails.Sort();

            int count = 0;
            foreach (AttendanceDetail detail in _course.AttendanceDetails)
            {
                count++;
                // Date : Code : Comment
                Grid attendanceInfoGrid = new Grid
                {
                    RowDefinitions = { new RowDefinition { Height = GridLength.Auto } },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = 80 },
                        new ColumnDefinition { Width = 70 },
                        new ColumnDefinition { Width = GridLength.Star },
                    }
                };

                // Short date on the first line and abbreviated weekday name on the second, in the
                // fixed 80-wide column.
                attendanceInfoGrid.Children.Add(
                    new Label
                    {
                        Text = $"{detail.AttendanceDate:MM/dd/yy}\n{detail.AttendanceDate:ddd}",
                        Margin = new Thickness(2),
                        FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    }, 0, 0);
                attendanceInfoGrid.Children.Add(
                    new Label
                    {
                        Text = detail.AttendanceCode,
                        Margin = new Thickness(2),
                        FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    }, 1, 0);
                // With no comment the third, star-width column is left empty rather than holding a
                // blank label.
                if (!string.IsNullOrEmpty(detail.Comment))
                {
                    attendanceInfoGrid.Children.Add(
                        new Label
                        {
                            Text = detail.Comment.Trim(),
                            Margin = new Thickness(2),
                            FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        }, 2, 0);
                }

                AttendanceStack.Children.Add(attendanceInfoGrid);
                count++;

                // Each row is followed by a separator styled from the application's shared
                // resources.
                AttendanceStack.Children.Add(
                    new BoxView
                    {
                        Style = (Style)Application.Current.Resources["separator"],
                    });
            }
        }

        async void OnLegendButtonClicked(object sender, EventArgs e)
        {
            // An empty code list means there are no codes to explain, so an alert is shown instead
            // of opening the legend.
            if (_codeList.Count > 0)
            {
                await Navigation.PushAsync(new AttendanceCodeLegendPage(_codeList));
            }
            else
            {
                await DisplayAlert(Resx.AppResources.NoAbsences, Resx.AppResources.NoAbsencesMessage, "OK");
            }
        }

        void EmailTeacher(object sender, EventArgs e)
        {
            // Without an email address the tap does nothing, matching the label having no
            // underline.
            if (string.IsNullOrEmpty(_course.TeacherEmail))
            {
                return;
            }

            Utilities.DebugTrace("Tapped teacher name");

            // The subject combines the student's display name with the course's string form.
            string subject = $"{Globals.SelectedStudent.DisplayName} - {_course}";
            try
            {
                Utilities.SendEmail(_course.TeacherEmail, subject, "");
            }
            catch
            {
                DisplayAlert(Resx.AppResources.NoEmail, Resx.AppResources.NoEmailMessage, "OK");
            }
        }
    }
}
