using System;
using Xamarin.Forms;

using SQLite;
using Student360Mobile.Models;
using ImageCircle.Forms.Plugin.Abstractions;

namespace Student360Mobile.Pages
{
    public partial class SettingsPage : ContentPage
    {
        public SettingsPage()
        {
            this.InitializeComponent();
        }

        protected override void OnAppearing()
        {
            // Rebinding on every appearance lets the page pick up a host chosen elsewhere, such as
            // on the district search page, when the user returns.
            BindingContext = Globals.CurrentHost;

            AppVersionLabel.Text = "Mobile v" + Utilities.GetVersionString();
            WebVersionLabel.Text = "Web " + Globals.DistrictLogin.OneSISVersion;
            ClassicVersionLabel.Text = "Classic " + Globals.DistrictLogin.LegacyVersion;
            YearLabel.Text = Globals.CopyrightYear;
            try
            {
                // If reading the build date throws, only this label is hidden and the rest of the
                // page still shows.
                BuildDateLabel.Text = "Build " + Utilities.GetBuildDate();
            }
            catch (Exception)
            {
                BuildDateLabel.IsVisible = false;
            }

            SettingsPageLayout.IsVisible = true;

            base.OnAppearing();
        }
	    

	    private void OnSelectDistrictClicked(object sender, EventArgs e)
	    {
            Navigation.PushAsync(new DistrictSearchPage());
	    }

        private async void OnPrivacyPolicyClicked(object sender, EventArgs e)
        {
            await Utilities.ShowPrivacyPolicy();
        }

        private void OnClearRecentDistrictClicked(object sender, EventArgs e)
        {
            try
            {
                using (SQLiteConnection cnn = new SQLiteConnection(App.DbLocation))
                {
                    // Deletes every stored HostType row; any failure is only traced, and the user
                    // sees no message.
                    cnn.DeleteAll<HostType>();
                    cnn.Dispose();
                }
            }   catch (Exception)
            {
                Utilities.DebugTrace("Failed to OnClearRecentDistrictClicked");
            }
        }
    }
}
