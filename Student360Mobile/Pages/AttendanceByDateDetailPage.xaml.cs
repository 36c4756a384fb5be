/*
 * Shows one date's attendance for the selected student. The constructor binds the page to an
 * Attendance record and builds one row for each AttendanceDetail under a shared header. The
 * student's id is captured at construction and checked each time the page reappears. The page
 * closes itself if another student was selected meanwhile or the staff home flag is set. The
 * legend button opens a page of the supplied attendance codes, or shows an alert when there are
 * none.
 */
using System;
using Acr.UserDialogs;
using Student360Mobile.Models;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AttendanceByDateDetailPage : ContentPage
    {
        private readonly Attendance _attendance;
        private int _oldStuId;
        readonly SortedDictionary<string, string> _codeList;
        public AttendanceByDateDetailPage(Attendance attendance,SortedDictionary<string,string> codeList)
        {
            InitializeComponent();
            // Recorded before anything else so OnAppearing can detect a student switch made on a
            // later page.
            _oldStuId = Globals.SelectedStudent.Id;
            _attendance = attendance;
            _codeList = codeList;
            // XAML bindings on this page resolve against the attendance record itself.
            BindingContext = _attendance;
           // The header goes in the first cell of the page grid, above the detail rows.
           PageGrid.Children.Add(Utilities.SmallHeader(), 0, 0);
         MakePage();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Each check pops one page on its own, so when both hold, two pages are popped.
            if (Globals.StaffHomePressed)
            {
                await Navigation.PopAsync(false);
            }
            if (_oldStuId != Globals.SelectedStudent.Id)
            {
                await Navigation.PopAsync(false);
            }
        }

        private async void OnLegendButtonClicked(object sender, EventArgs e)
        {
            // An empty code list means there is nothing to explain, so an alert is shown instead
            // of navigating.
            if (_codeList.Count != 0)
            {
                await Navigation.PushAsync(new AttendanceCodeLegendPage(_codeList));
            }
            else
            {
                await DisplayAlert(Resx.AppResources.NoAbsences, Resx.AppResources.NoAbsencesMessage, "OK");
            }
        }

        void MakePage()
        {
            var row = 0;
            foreach (AttendanceDetail ad in _attendance.AttendanceDetails)
            {
                row++;
                // The fixed 70/70/70/50 widths keep meeting, section, term and code aligned across
                // rows, and the course column takes the remaining width.
                var grid = new Grid
                {
                    RowDefinitions =
                    {
                        new RowDefinition {Height = GridLength.Auto}
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition {Width = 70},
                        new ColumnDefinition {Width = 70},
                        new ColumnDefinition {Width = GridLength.Star},
                        new ColumnDefinition {Width = 70},
                        new ColumnDefinition {Width = 50}
                    },
                    Children =
                    {
                        { new Label {Text = ad.Meets,FontSize = Device.GetNamedSize(NamedSize.Medium,typeof(Label)),Margin = new Thickness(2)}, 0, 0 },
                        { new Label {Text = ad.SubjectCode + "-" + ad.Section,FontSize = Device.GetNamedSize(NamedSize.Medium,typeof(Label)),Margin = new Thickness(2) }, 1, 0 },
                        { new Label {Text = ad.Course,FontSize = Device.GetNamedSize(NamedSize.Medium,typeof(Label)),Margin = new Thickness(2) }, 2, 0 },
                        { new Label {Text = ad.Term,FontSize = Device.GetNamedSize(NamedSize.Medium,typeof(Label)),Margin = new Thickness(2) }, 3, 0 },
                        { new Label {Text = ad.AttendanceCode,FontSize = Device.GetNamedSize(NamedSize.Medium,typeof(Label)),HorizontalOptions = LayoutOptions.End,Margin = new Thickness(2)}, 4, 0 },
                    },
                };
                AttendanceStack.Children.Add(grid);
                row++;
                // A separator styled from the app's "separator" resource follows each detail row,
                // including the last.
                AttendanceStack.Children.Add(
                    new BoxView {Style = (Style) Application.Current.Resources["separator"]});
            }
        }
    }
}
