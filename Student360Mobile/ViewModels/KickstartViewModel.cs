/*
 * Drives the start-up screen. It restores the saved host, refreshes it through the lookup service,
 * builds the SIS service for it and loads the district login settings. It then opens the login
 * page, or falls back to district search. SetupLoginPage is the entry point and shows a loading
 * indicator for the whole run. The steps share state through Globals and Settings, so their order
 * matters: the host is looked up before the SIS service is built, and that service must exist
 * before the district settings are fetched.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Student360Mobile.ViewModels
{
    using System.Threading.Tasks;
    using Microsoft.AppCenter;
    using Microsoft.AppCenter.Analytics;
    using Microsoft.AppCenter.Crashes;
    using Services;
    using Models;
    using Helpers;
    using Pages;
    using Xamarin.Forms;
    using Student360Mobile.Resx;

    class KickstartViewModel : INotifyPropertyChanged
    {
        private readonly PageService _pageService;
        private readonly GetVelneVoHostsService _lookupService;

        private string version;

        public string Version
        {
            get => version;
            set
            {
                version = value;
                OnPropertyChanged(nameof(Version));
            }
        }

        public KickstartViewModel()
        {
            _pageService = new PageService();
            _lookupService = new GetVelneVoHostsService();
            Version = "Version " + Utilities.GetVersionString();
        }

        public async Task SetupLoginPage()
        {
            _pageService.ShowLoading(null, null);
            if (await PerformLookup().ConfigureAwait(true))
            {
                _pageService.HideLoading();
                // A lookup can succeed yet return settings with no district name; that case is
                // treated as a failure and sends the user to search.
                if (!string.IsNullOrEmpty(Globals.DistrictLogin.DistrictName))
                {
                    SetLoginPage();
                }
                else
                {
                    await FailoverToSearchPage().ConfigureAwait(true);
                }
            }
            else
            {
                _pageService.HideLoading();
                await FailoverToSearchPage().ConfigureAwait(true);
            }
        }

        private async Task FailoverToSearchPage()
        {
            await _pageService.DisplayAlert(AppResources.Error, AppResources.Error + " reaching " + Globals.CurrentHost.name + ". Please search again.", "OK");
            // Replaces the main page with a new navigation stack, so the user is not left on this
            // screen.
            Application.Current.MainPage = new NavigationPage(new DistrictSearchPage());
        }

        private async Task<bool> PerformLookup()
        {
            var lookedUp = await LookupHost().ConfigureAwait(true);
            // Runs whatever LookupHost returned: a host with an AuthUrl is saved to Settings,
            // otherwise the saved host is reloaded into Globals.CurrentHost.
            await SerializeOrRollback().ConfigureAwait(true);
            if (Globals.CurrentHost != null)
            {
                var dataLooked = await SetupLoginData().ConfigureAwait(true);
                // Both steps must succeed. If the lookup failed but the rollback restored a host,
                // the login data is still loaded, yet the result is false.
                return (lookedUp && dataLooked);
            }
            return false;
        }

        private async Task<bool> SetupLoginData()
        {
            try
            {
                Globals.DistrictLogin = await Globals.SisService.GetLoginDistrictSettings(0).ConfigureAwait(true);
                // Runs only after the district settings are stored in Globals.DistrictLogin.
                Utilities.SetOneSISVersions();

                var getVersionTask = _lookupService.GetCurrentVersion();
                var copyrightTask = Globals.SisService.GetCopyrightYear();
                await Task.WhenAll(getVersionTask, copyrightTask).ConfigureAwait(true);

                Globals.CurrentVersion = await getVersionTask;
                Globals.CopyrightYear = await copyrightTask;

                return true;
            }
            catch
            {
                // Any exception from these calls ends in false and leaves in place whatever
                // Globals were already set.
                return false;
            }
        }

        private async Task<bool> LookupHost()
        {
            try
            {
                // Starts from the host saved in Settings to get its HostId. A lookup token is
                // requested before GetHost, which then replaces the host with the lookup service's
                // current record.
                Globals.CurrentHost = await Utilities.DeserializeHost(Settings.CurrentHost);
                await _lookupService.GetLookupToken().ConfigureAwait(true);
                Globals.CurrentHost = await _lookupService.GetHost(Globals.CurrentHost.HostId).ConfigureAwait(true);
                // The SIS service is rebuilt on the refreshed host's AuthUrl, and every later
                // Globals.SisService call uses it.
                Globals.SisService = new VelneVoService(Globals.CurrentHost.AuthUrl);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private async Task SerializeOrRollback()
        {
            // An empty AuthUrl, or no host at all, puts the last saved host back. Otherwise the
            // fresh host is written to Settings for the next start.
            if (string.IsNullOrEmpty(Globals.CurrentHost?.AuthUrl))
            {
                Globals.CurrentHost = await Utilities.DeserializeHost(Settings.CurrentHost).ConfigureAwait(true);
            }
            else
            {
                Settings.CurrentHost = await Utilities.SerializeHost(Globals.CurrentHost).ConfigureAwait(true);
            }
        }

        private void SetLoginPage()
        {
            // Hides the indicator again, although SetupLoginPage has already hidden it before
            // calling this method.
            _pageService.HideLoading();
            var page = new NavigationPage(new LoginPage("",""));
            _pageService.SetRootPage(page);
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
