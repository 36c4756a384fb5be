using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Student360Mobile.Helpers;
using Student360Mobile.Pages;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile
{
    public partial class App : Application
    {
        public static string DbLocation { get; set; }

        public App(string dbLocation = "") : this()
        {
            DbLocation = dbLocation;
        }

        protected override void OnStart()
        {
            base.OnStart();

            if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
            {
                AppCenter.Start("ios={ios-app-secret};" + "android={android-app-secret}", typeof(Analytics), typeof(Crashes));
                Analytics.SetEnabledAsync(true);
            }

            if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
            {
                var ci = DependencyService.Get<Interfaces.ILocalize>().GetCurrentCultureInfo();
                Resx.AppResources.Culture = ci;
                DependencyService.Get<Interfaces.ILocalize>().SetLocale(ci);
            }

            Utilities.DebugTrace("Initializing app");
            GetMainPage();
        }
        protected override void OnSleep()
        {
            base.OnSleep();
            Analytics.TrackEvent("Session Ended");
        }

        protected override void OnResume()
        {
            base.OnResume();

            Analytics.TrackEvent("Sessions Resumed");

            try
            {
                // only perform token check if user data is already in memory
                if (!Globals.IgnoreOnResumeCheck && Globals.User != null && Globals.User.Id > 0)
                {
                    CheckTokenExpire();
                }
                Globals.IgnoreOnResumeCheck = false;
            }
            catch (Exception)
            {
                //trapping to squelch throwing crash when user isnt logged in yet
            }
            
        }

        async void CheckTokenExpire()
        {
            await Globals.SisService.GetUser();

            if (Globals.User == null || Globals.User.Id == 0)
            {
                Analytics.TrackEvent("Sessions Expired");
                await MainPage.DisplayAlert("Session Expired", "This login session has expired. You will now be returned to the login screen.", "OK");
                MainPage = new KickstartPage();
            }
        }
        private void GetMainPage()
        {
            //this stamps the build when the app starts
            VersionTracking.Track();

            //first we check to see if there is a host stored in our settings.  
            if (!string.IsNullOrEmpty(Helpers.Settings.CurrentHost))
            {
                Utilities.DebugTrace("going to kickstart page");
                MainPage = new KickstartPage();
                //if there is go to our kickstart page.
            }
            else
            {
                Utilities.DebugTrace("going to welcome page");
                //if there is no host information, redirect the user to the welcome screen
                var p = new NavigationPage(new WelcomePage());
                this.MainPage = p;
            }
        }

        protected override void OnAppLinkRequestReceived(Uri uri)
        {
            var lower = uri.Host.ToLower();


            if (lower.Contains("mobileappdistricts.example"))
            {

            }

        }
    }
}
