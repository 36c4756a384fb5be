/*
 * Code-behind for a page that writes a trace line when built and whose two click handlers either
 * push a district search page onto the navigation stack or show the privacy policy.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    //--------------------
    // WELCOME PAGE
    //--------------------

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WelcomePage : ContentPage
    {
        public WelcomePage()
        {
            InitializeComponent();

            //[DEBUG]
            Utilities.DebugTrace("Welcome page");            
        }

        // Open district search page
        void OnContinueButtonClicked(object sender, System.EventArgs e)
        {         
          // The returned task is discarded, so the handler returns without waiting for the push to
          // finish.
          _ = this.Navigation.PushAsync(new DistrictSearchPage());
        }

        // Open privacy policy
        async void OnPrivacyPolicyClicked(object sender, System.EventArgs e)
        {
          await Utilities.ShowPrivacyPolicy();
        }
    }
}
