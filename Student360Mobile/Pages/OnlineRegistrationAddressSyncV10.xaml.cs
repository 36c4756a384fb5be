/*
 * Compares a stored address with a proposed new one, highlights each field that differs, and lets
 * the user pick which listed students receive the new address. Each time the page appears,
 * MakePage resets and recomputes the field highlight colors, binds PageData to the layout, and
 * rebuilds a checkbox grid in which every student starts out selected. The checkboxes write their
 * state into each student's Selected flag on PageData, and the submit handler reads those flags.
 * On submit, the handler copies the new address onto the first address entry of each selected
 * student in StudentData and marks it for sync. It then sends the student and parent sync requests
 * together, broadcasts a refresh message and closes the modal page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Student360Mobile.Pages
{
    public partial class OnlineRegistrationAddressSyncV10 : ContentPage
    {
        /// <summary>
        /// Holds the old and new address values, the per-field background colors and the matching
        /// students list, and is mutated both by MakePage and by the checkboxes.
        /// </summary>
        private Models.OnlineRegistrationMathcingAddressDTO PageData;
        /// <summary>
        /// Holds the student details that the submit handler updates and passes to the sync call.
        /// </summary>
        private Models.OnlineRegistrationStudentDTO StudentData;


        public OnlineRegistrationAddressSyncV10(Models.OnlineRegistrationStudentDTO studentData, Models.OnlineRegistrationMathcingAddressDTO pageData)
        {
            InitializeComponent();
            PageData = pageData;
            StudentData = studentData;
        }

        /// <summary>
        /// MakePage runs on every appearance, so coming back to this page rebuilds the grid and
        /// sets every student back to selected.
        /// </summary>
        protected override void OnAppearing() {
            base.OnAppearing();
            MakePage();

        }
        private void MakePage()
        {
            SubmitMetarialIcon.Text = "\ue5ca";
            // The two zip parts are joined with a space, so "12345" and "6789" become "12345
            // 6789". Comparing the joined strings means a change in either part highlights the
            // single zip field.
            PageData.ZipCodeFull = PageData.ZipCode + " " + PageData.ZipCode2;
            PageData.ZipCodeFullNew = PageData.ZipCodeNew + " " + PageData.ZipCode2New;
            // All colors are reset to transparent first, so a field highlighted on an earlier
            // appearance is cleared when its old and new values now match.
            PageData.POBOxBGColor = Color.Transparent;
            PageData.HouseNoBGColor = Color.Transparent;
            PageData.DirectionBGColor = Color.Transparent;
            PageData.StreetBGColor = Color.Transparent;
            PageData.StreetTypeBGColor = Color.Transparent;
            PageData.AptNumberBGColor = Color.Transparent;
            PageData.CityBGColor = Color.Transparent;
            PageData.StateBGColor = Color.Transparent;
            PageData.ZipCodeBGColor = Color.Transparent;
            PageData.CountryBGColor = Color.Transparent;

            // Each field whose old and new values differ gets the orange highlight, and the rest
            // stay transparent.
            if (PageData.POBox != PageData.POBoxNew)
            {
                PageData.POBOxBGColor = IxroliaColors.IxroliaOrange;
            }
            if (PageData.HouseNumber != PageData.HouseNumberNew)
            {
                PageData.HouseNoBGColor = IxroliaColors.IxroliaOrange;
            }
            if (PageData.Direction != PageData.DirectionNew)
            {
                PageData.DirectionBGColor = IxroliaColors.IxroliaOrange;
            }
            if (PageData.StreetName != PageData.StreetNameNew)
            {
                PageData.StreetBGColor = IxroliaColors.IxroliaOrange;
            }
            if (PageData.StreetType != PageData.StreetTypeNew)
            {
                PageData.StreetTypeBGColor = IxroliaColors.IxroliaOrange;
            }
            if (PageData.ApartmentNumber != PageData.ApartmentNumberNew)
            {
                PageData.AptNumberBGColor = IxroliaColors.IxroliaOrange;
            }
            if (PageData.City != PageData.CityNew)
            {
                PageData.CityBGColor = IxroliaColors.IxroliaOrange;
            }
            if (PageData.State != PageData.StateNew)
            {
                PageData.StateBGColor = IxroliaColors.IxroliaOrange;
            }
            if (PageData.ZipCodeFull != PageData.ZipCodeFullNew)
            {
                PageData.ZipCodeBGColor = IxroliaColors.IxroliaOrange;
            }
            if (PageData.Country != PageData.CountryNew)
            {
                PageData.CountryBGColor = IxroliaColors.IxroliaOrange;
            }


            // The binding context is set after the colors and joined zip values are assigned, so
            // the bound controls pick up the final values.
            ContainerStack.BindingContext = PageData;
            // Clearing the container first keeps repeated appearances from stacking one grid on
            // top of another.
            StudentsGridStack.Children.Clear();
            var StudentsGrid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0,
                ColumnDefinitions = {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition {Width = GridLength.Star},
                    new ColumnDefinition {Width = GridLength.Star}
                },
                RowDefinitions = {
                    new RowDefinition { Height = GridLength.Auto},
                }
            };
            // Row 0 is the header and the nth student goes in row n. Column 0 holds the
            // checkboxes, so the header row leaves it empty.
            int i = 0;
            StudentsGrid.Children.Add(new Label
            {
                Text = "Name",
                FontAttributes = FontAttributes.Bold,
                Style = (Style)Application.Current.Resources["minorLabel"]
            }, 1, i);
            StudentsGrid.Children.Add(new Label
            {
                Text = "Address Type",
                FontAttributes = FontAttributes.Bold,
                Style = (Style)Application.Current.Resources["minorLabel"]
            }, 2, i);

            foreach (var stud in PageData.OnlineReistationMathcingAddressStudentDTO)
            {
                i++;
                // Selected is forced to true to match the checkbox's initial IsChecked. The
                // handler below captures this same student object, so unchecking its box clears
                // the flag that the submit handler filters on.
                stud.Selected = true;
                CheckBox check = new CheckBox()
                {
                    HeightRequest = 25,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Start,
                    IsChecked = true
                };
                check.CheckedChanged += (sender, e) =>
                {
                    stud.Selected = e.Value;
                };
                StudentsGrid.Children.Add(check, 0, i);
                StudentsGrid.Children.Add(new Label
                {
                    Text = stud.StudentName,
                    Style = (Style)Application.Current.Resources["minorLabel"]
                }, 1, i);
                StudentsGrid.Children.Add(new Label
                {
                    Text = stud.AddressType,
                    Style = (Style)Application.Current.Resources["minorLabel"]
                }, 2, i);
            }

            StudentsGridStack.Children.Add(StudentsGrid);
        }

        /// <summary>
        /// Runs when the submit icon is tapped and builds the list of students to sync from the
        /// current checkbox selections.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            List<Models.OnlineRegistrationStudentDetailDTO> dtos = new List<Models.OnlineRegistrationStudentDetailDTO>();

            foreach (var student in StudentData.OnlineRegistrationStudentDetail)
            {
                // Students are matched by StudentId against selected entries only. A student with
                // no selected match is neither changed nor sent.
                if(PageData.OnlineReistationMathcingAddressStudentDTO.Where(o => o.Selected == true && o.StudentId == student.StudentId).Any())
                {
                    // Only the first address entry receives the new values, and its New and
                    // LastChange fields are both set to the same new values.
                    student.OnlineRegistrationStudentAddress.FirstOrDefault().POBoxNew = PageData.POBoxNew;
                    student.OnlineRegistrationStudentAddress.FirstOrDefault().HouseNumberNew = PageData.HouseNumberNew;
                    student.OnlineRegistrationStudentAddress.FirstOrDefault().ApartmentNumberNew = PageData.ApartmentNumberNew;
                    student.OnlineRegistrationStudentAddress.FirstOrDefault().StreetNameNew = PageData.StreetNameNew;
                    student.OnlineRegistrationStudentAddress.FirstOrDefault().StreetTypeNew = PageData.StreetTypeNew;
                    student.OnlineRegistrationStudentAddress.FirstOrDefault().DirectionNew = PageData.DirectionNew;
                    student.OnlineRegistrationStudentAddress.FirstOrDefault().CityNew = PageData.CityNew;
                    student.OnlineRegistrationStudentAddress.FirstOrDefault().StateNew = PageData.StateNew;
                    student.OnlineRegistrationStudentAddress.FirstOrDefault().ZipCodeNew = PageData.ZipCodeNew;
                    student.OnlineRegistrationStudentAddress.FirstOrDefault().ZipCode2New = PageData.ZipCode2New;
                    student.OnlineRegistrationStudentAddress.FirstOrDefault().CountryNew = PageData.CountryNew;
                    student.OnlineRegistrationStudentAddress.FirstOrDefault().POBoxLastChange = PageData.POBoxNew;
                    student.OnlineRegistrationStudentAddress.FirstOrDefault().HouseNumberLastChange = PageData.HouseNumberNew;
                    student.OnlineRegistrationStudentAddress.FirstOrDefault().ApartmentNumberLastChange = PageData.ApartmentNumberNew;
                    student.OnlineRegistrationStudentAddress.FirstOrDefault().StreetNameLastChange = PageData.StreetNameNew;
                    student.OnlineRegistrationStudentAddress.FirstOrDefault().StreetTypeLastChange = PageData.StreetTypeNew;
                    student.OnlineRegistrationStudentAddress.FirstOrDefault().DirectionLastChange = PageData.DirectionNew;
                    student.OnlineRegistrationStudentAddress.FirstOrDefault().CityLastChange = PageData.CityNew;
                    student.OnlineRegistrationStudentAddress.FirstOrDefault().StateLastChange = PageData.StateNew;
                    student.OnlineRegistrationStudentAddress.FirstOrDefault().ZipCodeLastChange = PageData.ZipCodeNew;
                    student.OnlineRegistrationStudentAddress.FirstOrDefault().ZipCode2LastChange = PageData.ZipCode2New;
                    student.OnlineRegistrationStudentAddress.FirstOrDefault().CountryLastChange = PageData.CountryNew;
                    student.OnlineRegistrationStudentAddress.FirstOrDefault().SyncAddress = true;
                    // The last address entry is also flagged for sync. When a student has a single
                    // address entry, this is the same object as the first.
                    student.OnlineRegistrationStudentAddress.LastOrDefault().SyncAddress = true;
                    dtos.Add(student);
                }
            }

            // Both requests are started before anything is awaited, so they run concurrently. The
            // parent request takes no arguments. If either one throws, the await rethrows and the
            // refresh message and page close below are skipped.
            var r = Globals.SisService.ORStudentSyncStudentAddresses(dtos);
            var r1 = Globals.SisService.ORStudentSyncParentAddresses();
            await Task.WhenAll(r, r1);

            // Subscribers listening for "REFRESHDATA" from this page type can reload their data
            // once the sync has finished.
            MessagingCenter.Send<OnlineRegistrationAddressSyncV10>(this, "REFRESHDATA");
            Navigation.PopModalAsync();
        }
    }
}
