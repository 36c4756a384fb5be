/*
 * Staff onboarding page shown on the modal stack; its toolbar item records in settings that staff
 * onboarding is done and closes the modal, returning to the page beneath.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StaffOnboardingPage : ContentPage
    {
        public StaffOnboardingPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The setting is written before the pop starts, and the pop's task is not awaited, so the
        /// handler returns while the modal is still closing.
        /// </summary>
        private void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            // Set the flag that we've completed onboarding
            Helpers.Settings.HasStaffOnboarded = true;

            // Proceed with original route to Main
            Navigation.PopModalAsync();
        }

        #region Arrow Tapped

        private void LeftArrowTapped(object sender, EventArgs e)
        {
            var currentPosition = Carousel.TabIndex;
        }

        private void RightArrowTapped(object sender, EventArgs e)
        {
            var currentPosition = Carousel.TabIndex;
        }
        #endregion
    }
}
