/*
 * A Xamarin Forms page that awaits KickstartVM.SetupLoginPage each time it appears while the flag
 * is unset.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class KickstartPage : ContentPage
    {
        private bool alreadyFired = false;

        public KickstartPage ()
		{
			InitializeComponent ();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (!alreadyFired)
            {
                // Make call to view the model and tell it to do stuff.
                await KickstartVM.SetupLoginPage().ConfigureAwait(true);
            }

            // Flips the flag instead of setting it, so setup runs on the first, third and fifth
            // appearances and is skipped on the second and fourth.
            alreadyFired = !alreadyFired;
        }
    }
}
