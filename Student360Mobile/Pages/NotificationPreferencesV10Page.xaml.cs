/*
 * Shows the user's email and the shared student list each time the page appears; selecting a
 * student loads that student's notification preferences and opens a details page.
 */
using Student360Mobile.Models;
using Student360Mobile.ViewModels;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationPreferencesV10Page : ContentPage
    {
        public NotificationPreferencesV10Page()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Bound on every appearance so values changed on pushed pages show on return.
            StudentList.ItemsSource = Globals.StudentList;
            emailAddressLabel.Text = Globals.User.Email;
        }

        private void OnEditEmailAddressButtonClicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new ChangeEmailPage());
        }

        private async void OnStudentListItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection below raises this event again with null, which returns here.
            if (!(StudentList.SelectedItem is Models.Student selectedItem)) { return; }

            var notificationPreferences = await Globals.SisService.GetStudentNotificationPrefernces(selectedItem.Id);

            if (notificationPreferences != null)
            {
                await Navigation.PushAsync(new NotificationPreferencesV10DetailsPage(notificationPreferences, selectedItem.Id));
            }

            // Deselecting lets the same student be tapped again.
            StudentList.SelectedItem = null;
        }
    }
}
