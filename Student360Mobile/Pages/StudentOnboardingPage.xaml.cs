/*
 * Displays student onboarding as a modal page whose button stores in Settings that onboarding is
 * done and then closes the modal.
 */
using Student360Mobile.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class StudentOnboardingPage : ContentPage
	{
        public StudentOnboardingPage()
		{
			InitializeComponent();
		}

        private void PageButton_Clicked(object sender, System.EventArgs e)
        {
            // The flag is set before the page is popped, so the stored value is already true when
            // the page underneath is shown again.
            Settings.HasStudentOnboarded = true;

            Navigation.PopModalAsync();
        }

        private void LeftArrowTapped(object sender, System.EventArgs e)
        {
            var currentIndex = Carousel.TabIndex;

        }

        private void RightArrowTapped(object sender, System.EventArgs e)
        {
            var currentIndex = Carousel.TabIndex;

        }
    }
}
