/*
 * Lets the user choose which students to re-enroll into the default year and pick a grade for
 * each, then submits that choice and opens the online registration form list. The constructor
 * finds the default year. OnAppearing loads the re-enrollable students and the grade lookup for
 * that year, and BindGrid then builds one block per student. Each block's checkbox and picker
 * write straight into its StudentEnrollmentDTO, so the DTOs, not the controls, hold the selection.
 * NextButton_Tapped validates those DTOs, sends comma-joined ids, sets shared Globals values and
 * replaces the main page.
 */
using Acr.UserDialogs;
using Student360Mobile.Models;
using Student360Mobile.Resx;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using static Acr.UserDialogs.UserDialogs;
using Picker = Xamarin.Forms.Picker;

namespace Student360Mobile.Pages
{
    public partial class ReEnrollStudentDetailsPage : ContentPage
    {
        private List<Year> yearList;
        /// <summary>
        /// Filled in OnAppearing. Each DTO also carries the user's IsSelected and GradeLevelId
        /// choices, which NextButton_Tapped reads.
        /// </summary>
        private List<StudentEnrollmentDTO> Students;
        private int YearId;
        /// <summary>
        /// Grade lookup items, used as the ItemsSource of every student's picker.
        /// </summary>
        private List<LookUpData> GradeLevel;
        public ReEnrollStudentDetailsPage(List<Year> YearList)
        {
            InitializeComponent();
            NextMetarialIcon.Text = "\uE5C8";
            CancelMetarialIcon.Text = "\uE5C4";
            yearList = YearList;
            // Requires at least one year flagged Default. The first such year supplies both YearId
            // here and the title text below.
            YearId = yearList.Where(o => o.Default == true).FirstOrDefault().Id;
            FormTitleLabel.Text = AppResources.ReEnrollStudentInto + " " + yearList.Where(o => o.Default == true).FirstOrDefault().Description;
        }
       
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            Utilities.DebugTrace("ReEnrollStudentMessagePage_OnAppearing");
            UserDialogs.Instance.ShowLoading();
            // Both requests start before either is awaited, so they run at the same time. BindGrid
            // must wait for both because it reads Students and GradeLevel.
            var EnrolTask =  Globals.SisService.GetReEnrollStudentsList(YearId);     
            var GLtask = Globals.SisService.GetORGradeLevelLookup(true,YearId,"");
            Task.WhenAll(EnrolTask, GLtask);
            GradeLevel = await GLtask;
            Students = await EnrolTask;           
            BindGrid();
            UserDialogs.Instance.HideLoading();
        }
        private void BindGrid()
        {
            Utilities.DebugTrace("ReEnrollStudentMessagePage_BindGrid");
            // Cleared first so that appearing again rebuilds the rows instead of appending a
            // second copy.
            OptionStack.Children.Clear();
            foreach (StudentEnrollmentDTO student in Students)
            {
               
                var stack = new StackLayout { Orientation = StackOrientation.Horizontal,Margin=new Thickness(0,10,0,0)};
                var checkBox = new CheckBox
                {
                    HorizontalOptions = LayoutOptions.End,
                    IsChecked = false,
                    ClassId=student.Id.ToString(),
                    VerticalOptions = LayoutOptions.Start,
                    HeightRequest = 25
                };
                // Selection is stored on the DTO captured by this closure, one per loop pass, so
                // each checkbox updates only its own student.
                checkBox.CheckedChanged += (object sender, CheckedChangedEventArgs e) =>
                {
                    student.IsSelected = e.Value;
                };
                stack.Children.Add(checkBox);
                stack.Children.Add(new Label { Text = "Re-enroll "+student.StudentName, VerticalOptions = LayoutOptions.Start, Style = (Style)Xamarin.Forms.Application.Current.Resources["sectionHeaderLabel"] });
                OptionStack.Children.Add(stack);
                var stack1 = new StackLayout { Orientation = StackOrientation.Horizontal, Margin = new Thickness(30, 10, 10, 0) };
                stack1.Children.Add(new Label { Text = "into grade ", HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Start, Style = (Style)Xamarin.Forms.Application.Current.Resources["sectionHeaderLabel"]});
                var picker = new Picker
                {
                    VerticalOptions = LayoutOptions.End,
                    HorizontalOptions=LayoutOptions.StartAndExpand,
                    Style = (Style)Xamarin.Forms.Application.Current.Resources["minorPicker"],
                    ClassId=student.Id.ToString(),
                    WidthRequest=100,
                    Margin = new Thickness(0, 0, 0, 0)
                };
                // On iOS the picker commits only when the user finishes choosing, so
                // SelectedIndexChanged fires once per choice rather than while scrolling.
                picker.On<iOS>().SetUpdateMode(UpdateMode.WhenFinished);                    
                picker.ItemsSource = GradeLevel;
                picker.ItemDisplayBinding = new Binding("CodeDescription");                 
                picker.SelectedIndexChanged += (object sender, EventArgs e) => {
                    // The lookup Id is a string. If it does not parse, TryParse leaves 0, which
                    // NextButton_Tapped treats as no grade chosen. For example, "7" gives grade 7
                    // and "" gives 0.
                    int.TryParse(((LookUpData)(sender as Picker).SelectedItem).Id, out int tempInt);
                    student.GradeLevelId = tempInt;
                };
                stack1.Children.Add(picker);
                OptionStack.Children.Add(stack1);
                var stack2 = new StackLayout();
                stack2.Children.Add(new Label { FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), Margin = new Thickness(8, 4, 0, 4), HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, VerticalTextAlignment = TextAlignment.Center, Style = (Style)Xamarin.Forms.Application.Current.Resources["sectionHeaderLabel"], Text = "Previous Enrollment" });
                OptionStack.Children.Add(stack2);

                // Three columns of 80, remaining width and 120 hold grade, school and withdrawal
                // date. Headings go in row 0 and this student's values in row 1.
                var grid = new Grid
                {
                    ColumnDefinitions =
                     {
                     new ColumnDefinition { Width = 80},
                     new ColumnDefinition { Width = GridLength.Star },
                     new ColumnDefinition { Width = 120}
                 },
                    RowDefinitions =
                     {
                         new RowDefinition { Height = GridLength.Auto }
                 },
                    Margin = new Thickness(10, 0, 10, 5),
                };
                grid.Children.Add(new Label { Text = "Grade", Style = (Style)Xamarin.Forms.Application.Current.Resources["minorLabel"], TextColor = IxroliaColors.LighterFont }, 0, 0);
                grid.Children.Add(new Label { Text = "School", Style = (Style)Xamarin.Forms.Application.Current.Resources["minorLabel"], TextColor = IxroliaColors.LighterFont }, 1, 0);
                grid.Children.Add(new Label { Text = "Withdrawn", Style = (Style)Xamarin.Forms.Application.Current.Resources["minorLabel"], TextColor = IxroliaColors.LighterFont }, 2, 0);

                grid.Children.Add(new Label { Text = student.GradeLevel, Style = (Style)Xamarin.Forms.Application.Current.Resources["minorLabel"], TextColor = IxroliaColors.FontColor }, 0, 1);
                grid.Children.Add(new Label { Text = student.SchoolDescription, Style = (Style)Xamarin.Forms.Application.Current.Resources["minorLabel"], TextColor = IxroliaColors.FontColor }, 1, 1);
                // Shown as two-digit month, day and year separated by slashes.
                grid.Children.Add(new Label { Text = student.WithdrawalDate.ToString("MM/dd/yy"), Style = (Style)Xamarin.Forms.Application.Current.Resources["minorLabel"], TextColor = IxroliaColors.FontColor }, 2, 1);
                
                OptionStack.Children.Add(grid);
                OptionStack.Children.Add(new BoxView { Style = (Style)Xamarin.Forms.Application.Current.Resources["separator"], Margin = new Thickness(0, 0, 0, 0) });
            }
        }
        private void CancelButton_Tapped(Object sender, EventArgs e)
        {
            Utilities.DebugTrace("ReEnrollStudentMessagePage_CancelButton_Tapped");
            // Two modal pops close this page and the modal page beneath it.
            Navigation.PopModalAsync();
            Navigation.PopModalAsync();
        }
        private async void NextButton_Tapped(Object sender, EventArgs e)
        {
            Utilities.DebugTrace("ReEnrollStudentMessagePage_NextButton_Tapped");      
            int familyId = 0;
            // The missing-grade check comes first. The "none selected" error appears only when no
            // student is checked at all.
            if (Students.Where(o => o.IsSelected && o.GradeLevelId==0).Any())
            {
                await DisplayAlert("Error", "Grade: Required for selected student!", "OK");
            }
            else if (!Students.Where(o => o.IsSelected).Any())
            {
                await DisplayAlert("Error", "Atleast one student must be selected!", "OK");
            }
            else
            {
                // Ids are joined with a trailing comma after each one. Only studentId has that
                // comma trimmed, so students 12 and 15 at grades 3 and 4 send "12,15" and "3,4,".
                var studentId = "";
                var gradelevelId = "";
                foreach (StudentEnrollmentDTO student in Students.Where(o => o.IsSelected))
                {
                    studentId += student.StudentId + ",";
                    gradelevelId += student.GradeLevelId + ",";
                    if (Globals.StudentList.Where(o => o.Id == student.StudentId).Any())
                    {
                        // Each match overwrites familyId, so the last selected student found in
                        // Globals.StudentList decides the family. If none match, it stays 0.
                        familyId = Globals.StudentList.Where(o => o.Id == student.StudentId).FirstOrDefault().FamilyId;                        
                    }
                }
                studentId = studentId.Substring(0, studentId.Length-1);
                await Globals.SisService.MarkReEnrolStudentsAsNew(YearId, studentId, gradelevelId);
                // Shared state is set in Globals before the page switch, because the next page is
                // created with no arguments.
                Globals.FamilyIdUHD = familyId;
                Globals.NavigationCode = 100;
                // The family list is fetched only when it has not already been loaded or is empty.
                if (Globals.onlineRegistrationFamilies == null || !Globals.onlineRegistrationFamilies.Any())
                {
                    Globals.onlineRegistrationFamilies = await Globals.SisService.GetOnlineRegistrationFamilies(false);
                }
                try
                {
                    // If no family has this FamilyIdUHD, FirstOrDefault yields null and the
                    // exception is caught, so ORParentType keeps whatever value it held before.
                    Globals.ORParentType = Globals.onlineRegistrationFamilies.Where(o => o.FamilyId == Globals.FamilyIdUHD).FirstOrDefault().ParentType;
                }
                catch (Exception)
                {

                }
                // Replacing MainPage instead of pushing discards the current navigation stack, so
                // the modal pages beneath this one are not returned to.
                Xamarin.Forms.Application.Current.MainPage = new OnlineRegDataFormList();
            }
        }
    }
}
