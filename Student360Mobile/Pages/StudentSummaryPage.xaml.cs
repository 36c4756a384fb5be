/*
 * Code-behind for a summary page about the currently selected student. The constructor adds
 * toolbar items for choosing a student, an academic year and settings; the student picker is added
 * only for non-student users with more than one student. When the page appears, it reloads the
 * view model only if the selected student or year differs from the ids the view model last
 * recorded, and then rebuilds the alert icons. It then runs a chain of prompts: a required year
 * change after a settings visit, a one-time forced password change or new announcements, and an
 * online registration alert.
 */
using System;
using Student360Mobile.Enumerations;
using Student360Mobile.Helpers;
using Student360Mobile.Models;
using Student360Mobile.Resx;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    public partial class StudentSummaryPage : ContentPage
    {
        private bool _showedChangePass;
        private bool _openedSettings;
        private string[] _colors = { "#b4bede", "#cfcfcf", "#d1d8e2", "#f0f0f0", "#d1d8e2", "#cfcfcf", "#FFFF99" };

        public StudentSummaryPage()
        {
            InitializeComponent();

            if (Globals.StudentList.Count > 1 && Globals.User.UserType != (int)UserType.Student)
            {
                ToolbarItems.Add(new ToolbarItem(AppResources.SelectStudent, "studenticon.png", async () =>
                {
                    // Storing the current id before the picker opens lets OnAppearing compare it
                    // with the new selection on return. Picking the same student causes no reload.
                    viewModel.OldStuId = Globals.SelectedStudent.Id;
                    await Navigation.PushAsync(new SelectStudentPage(NavigationType.StudentSummary));
                }));
            }

            ToolbarItems.Add(new ToolbarItem(AppResources.AcademicYear, "year.png", async () =>
            {
                await Navigation.PushAsync(new SelectYearPage(false, "NEWYEAR"));
            }));

            ToolbarItems.Add(new ToolbarItem(AppResources.Settings, "gear.png", async () =>
            {
                // This flag makes OnAppearing check ShouldChangeYear only on the appearance that
                // follows a settings visit.
                _openedSettings = true;
                await Navigation.PushAsync(new UserPreferencesPage(""));
            }));            
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // When neither id changed, the existing data and alert icons are kept and nothing is
            // fetched.
            if (viewModel.OldStuId != Globals.SelectedStudent.Id || viewModel.OldYearId != Globals.SelectedYear.Id)
            {
                await viewModel.GetData(_colors);
                ShowProgServAlerts();
            }

            if (_openedSettings)
            {
                // The flag is reset first, so the year check runs once per settings visit.
                _openedSettings = false;
                if (viewModel.ShouldChangeYear)
                {
                    await DisplayAlert(viewModel.SelectedYear.Description + " Disabled", "The Academic Year " + viewModel.SelectedYear.Description + " is disabled for " + Globals.SelectedStudent.FirstName + ". You must pick a new year.", "OK");
                    await Navigation.PushAsync(new SelectYearPage(false, "NEWYEAR"));
                    // Returning here skips the password, announcement and registration prompts for
                    // this appearance; they can run when the page appears again after the year
                    // picker.
                    return;
                }
            }

            // _showedChangePass limits the modal to once per page instance even while the user
            // flags stay true. Announcements are considered only when this branch is not taken.
            if ((Globals.User.ForceChangeExpiredPass || Globals.User.ForceChangePassword) && !_showedChangePass)
            {
                _showedChangePass = true;
                await Navigation.PushModalAsync(new NavigationPage(new ChangePasswordPage()));
            }
            else if (Globals.ShowNewAnnouncements)
            {
                if (Globals.NewAnnouncements?.Count > 0)
                {
                    await Navigation.PushModalAsync(new NavigationPage(new NewAnnouncementsPage()));
                }
            }

            if (!string.IsNullOrWhiteSpace(Globals.OnlineRegistrationStatus))
            {
                // The stored flag keeps the alert from repeating. The else branch clears it once
                // the status is blank, so a later non-blank status alerts again.
                if (!Helpers.Settings.OnlineRegistrationAlerted)
                {
                    var res = await DisplayAlert("Online Registration",  "Online Registration must be completed for 2018-19", "View", "Dismiss");
                    Helpers.Settings.OnlineRegistrationAlerted = true;
                    if (res)
                        OpenOnlineRegistration(this, new EventArgs());
                }
            }

            else
                Helpers.Settings.OnlineRegistrationAlerted = false;
        }

        private void ShowProgServAlerts()
        {
            // The stack is cleared before rebuilding, so icons do not pile up across reloads.
            PSAlertStack.Children.Clear();

            foreach (var alert in viewModel.PSAlerts)
            {
                var pic = new Image
                {
                    Source = Utilities.ImageFromBase64(alert.AlertIcon, true),
                    HeightRequest = 32, WidthRequest = 32, Aspect = Aspect.AspectFill
                };
                
                // Every icon gets a command bound to the same view model method, and the command
                // receives no data about which alert was tapped.
                var tapGest = new TapGestureRecognizer { Command = new Command(viewModel.OnAlertImageTapped) };
                pic.GestureRecognizers.Add(tapGest);
                PSAlertStack.Children.Add(pic);
            }
        }

        private void OnTileSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null)
                return;

            var item = e.SelectedItem as AssignedPortal;
            // The selection is cleared afterwards so that tapping the same tile again raises
            // SelectedItemChanged.
            viewModel.Navigate(item);
            (sender as ListView).SelectedItem = null;
        }

        private void OpenOnlineRegistration(object sender, EventArgs args)
        {
        }

        void OnStudentPhotoTapped(object sender, EventArgs args)
        {
            // Each tap flips visibility, so one tap shows the enlarged photo and the next hides
            // it.
            BigImage.IsVisible = !BigImage.IsVisible;
        }

        private void OnAlertImageTapped(object sender, EventArgs args)
        {
            viewModel.OnAlertImageTapped();
        }
    }
}
