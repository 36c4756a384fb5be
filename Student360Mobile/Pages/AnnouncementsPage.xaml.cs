/*
 * Shows a list of announcements, either for the selected student or, when built with the staff
 * flag, for staff, filtered by a date picker. On each appearance it subscribes to "NOTC" messages
 * from the messaging service so they raise an alert. It also passes the flag and the picked date
 * to the view model and reloads it. The student view reloads only when the selected student's id
 * differs from the last one loaded. Leaving the page unsubscribes, and tapping an item opens its
 * detail page.
 */
using Student360Mobile.Models;
using Student360Mobile.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace Student360Mobile.Pages
{
    public partial class AnnouncementsPage : ContentPage
    {
        readonly bool _isStaffAnnouncements;
        /// <summary>
        /// Id of the student last loaded; it starts at 0, so the first appearance reloads unless
        /// the selected student's id is 0.
        /// </summary>
        private int _oldStuId;
        public AnnouncementsPage()
        {
            InitializeComponent();
            currentDatePicker.Date = DateTime.Now;
            _isStaffAnnouncements = false;
        }

        /// <summary>
        /// A call with no arguments binds to the parameterless constructor above, not to this one.
        /// </summary>
        public AnnouncementsPage(bool isStaffAnnouncements = false)
        {
            InitializeComponent();
            _isStaffAnnouncements = isStaffAnnouncements;
            currentDatePicker.Date = DateTime.Now;
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Paired with the unsubscribe in OnDisappearing, so alerts appear only while this page
            // is showing.
            MessagingCenter.Subscribe<Services.VelneVoService>(this, "NOTC", sender => {
                DisplayAlert(Resx.AppResources.NOTC, Resx.AppResources.NOTCMessage, "OK");
            });
            AnnouncementList.On<iOS>().SetSeparatorStyle(SeparatorStyle.FullWidth);
            vm.IsStaffAnnouncements = _isStaffAnnouncements;
            vm.CurrentDate = currentDatePicker.Date;

            if (!_isStaffAnnouncements)
            {
                // Staff mode reloads on every appearance, but the student list is kept when the
                // same student is still selected, for example on return from a detail page.
                if (_oldStuId != Globals.SelectedStudent.Id)
                {
                    HeaderStack.Children.Clear();
                    HeaderStack.Children.Add(Utilities.SmallHeader());                   

                    vm.SetupNewViewModel();
                    _oldStuId = Globals.SelectedStudent.Id;

                }
            }
            else
            {
                vm.SetupNewViewModel();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<Services.VelneVoService>(this, "NOTC");
        }

        private async void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var announcement = e.SelectedItem as Announcement;
            if (announcement != null)
            {
                (sender as Xamarin.Forms.ListView).SelectedItem = null;
                await Navigation.PushAsync(new AnnouncementDetailPage(announcement));
            }
        }

        private void currentDatePicker_DateSelected(object sender, DateChangedEventArgs e)
        {
            // A new date always reloads, in either mode.
            vm.CurrentDate = currentDatePicker.Date;
            vm.SetupNewViewModel();
        }
    }
}
