/*
 * Shows the selected student's details and reloads them through the view model only when the
 * selected student has changed since the page last appeared. Login, password and locker
 * combination start masked with one asterisk per character, and tapping the icon label next to
 * each one switches between the real value and the mask. While the page is visible it listens for
 * the "NOTC" message from VelneVoService and shows an alert, and it stops listening when the page
 * disappears. Portal id and password rows are shown only to users whose UserType is 1.
 */
using System;
using Student360Mobile.Resx;
using Student360Mobile.Services;
using Student360Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    public partial class StudentDetailsPage : ContentPage
    {
        /// <summary>
        /// Id of the student loaded on the last appearance. Starting at 0 forces a load on the
        /// first appearance unless the selected student's Id is itself 0.
        /// </summary>
        private int _oldStuId = 0;
        public StudentDetailsPage()
        {
            InitializeComponent();
            Parents.ItemTemplate = CreateContactTemplate();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Subscribed on each appearance and removed in OnDisappearing, so only a visible page
            // shows the alert.
            MessagingCenter.Subscribe<VelneVoService>(this, "NOTC",
              (sender) =>
              {
                  DisplayAlert(AppResources.NOTC, AppResources.NOTCMessage, "OK");
              });
            // Skipping GetData for the same student keeps the loaded details when the page is
            // shown again.
            if (_oldStuId != Globals.SelectedStudent.Id)
            {
                await vm.GetData();
            }

            if (vm.Details.StudentLogin != null)
            {
                // One asterisk per character, for example a five-character login shows as "*****".
                // A null value leaves the label's text as it was.
                PortalId.Text = new string('*', vm.Details.StudentLogin.Length);
            }

            if (vm.Details.StudentPassword != null)
            {
                PortalPassword.Text = new string('*', vm.Details.StudentPassword.Length);
            }

            if (vm.Details.LockerCombination != null)
            {
                LockerCombination.Text = new string('*', vm.Details.LockerCombination.Length);
            }

            // Recorded after loading, so the next appearance skips the reload for the same
            // student.
            _oldStuId = Globals.SelectedStudent.Id;
            // Both rows are hidden first, so users of any other UserType never see them.
            studentPortalIDGrid.IsVisible = false;
            studentPortalPasswordGrid.IsVisible = false;
            if (Globals.User.UserType == 1)
            {
                studentPortalIDGrid.IsVisible = vm.Details.ShowStudentLogin;
                studentPortalPasswordGrid.IsVisible = vm.Details.ShowStudentPassword;
            }

            PrimaryContactStar.Text = "\ue838";
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<VelneVoService>(this, "NOTC");
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The sender is cast to Label, so this handler must be attached only to labels; any
            // other sender throws InvalidCastException.
            Label myLabel = (Label)sender;
            HideShowSensitiveData(myLabel.Id);
        }

        /// <summary>
        /// Picks the field by comparing control Ids; an unknown Id does nothing. The current icon
        /// text is the toggle state: while it equals the visible icon, a tap reveals the value,
        /// otherwise the tap masks it again.
        /// </summary>
        private void HideShowSensitiveData(Guid ControlId)
        {
            if (ControlId == PortalPasswordMetarial.Id)
            {
                if (PortalPasswordMetarial.Text == vm.VisibleMetarialIcon)
                {
                    PortalPassword.Text = vm.Details.StudentPassword;
                    PortalPasswordMetarial.Text = vm.NotVisibleMetarialIcon;
                }
                else
                {
                    // "?." with "?? 0" turns a null value into an empty mask instead of throwing.
                    PortalPassword.Text = new string('*', vm.Details.StudentPassword?.Length ?? 0);
                    PortalPasswordMetarial.Text = vm.VisibleMetarialIcon;
                }
            }
            else if (ControlId == PortalIdMetarial.Id)
            {
                if (PortalIdMetarial.Text == vm.VisibleMetarialIcon)
                {
                    PortalId.Text = vm.Details.StudentLogin;
                    PortalIdMetarial.Text = vm.NotVisibleMetarialIcon;
                }
                else
                {
                    PortalId.Text = new string('*', vm.Details.StudentLogin?.Length ?? 0);
                    PortalIdMetarial.Text = vm.VisibleMetarialIcon;
                }
            }
            else if (ControlId == LockerCombinationMetarial.Id)
            {
                if (LockerCombinationMetarial.Text == vm.VisibleMetarialIcon)
                {
                    LockerCombination.Text = vm.Details.LockerCombination;
                    // This branch sets fixed glyph strings rather than the view-model icons, so
                    // the next tap reveals again only if the masking glyph equals
                    // vm.VisibleMetarialIcon, which the check above compares against.
                    LockerCombinationMetarial.Text = "\ue8f5";
                }
                else
                {
                    LockerCombination.Text = new string('*', vm.Details.LockerCombination?.Length ?? 0);
                    LockerCombinationMetarial.Text = "\ue8f4";
                }
            }
        }
    }
}
