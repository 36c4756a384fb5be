/*
 * Lets the user find a district and start its login. On appearing, the page shows a loading
 * overlay and fetches a lookup token, then the full host list. It sorts the list and builds a
 * combined city, state and zip label on each host. Typing three or more characters filters this
 * cached list by name, zip or city, ignoring case. Picking a result passes that host to the login
 * flow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acr.UserDialogs;
using Student360Mobile.Models;
using Student360Mobile.Services;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace Student360Mobile.Pages
{
    public partial class DistrictSearchPage
    {
        private readonly GetVelneVoHostsService _hostLookup;
        /// <summary>
        /// Cached host list, replaced on each appearance; if the lookup returns null, sorting and
        /// labeling are skipped.
        /// </summary>
        private List<HostType> _sisHosts;

        public DistrictSearchPage()
        {
            InitializeComponent();
            _hostLookup = new GetVelneVoHostsService();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            UserDialogs.Instance.ShowLoading();
            // GetHosts awaits GetLookupToken before GetAllDistricts on the same service instance.
            await GetHosts();
            if (_sisHosts != null)
            {
                _sisHosts.Sort();
                SetCityStateZip();
            }
            UserDialogs.Instance.HideLoading();
        }

        private async System.Threading.Tasks.Task GetHosts()
        {
            await _hostLookup.GetLookupToken();
            _sisHosts = await _hostLookup.GetAllDistricts();
        }

        private void SetCityStateZip()
        {
            if (_sisHosts?.Count > 0)
            {
                foreach (var host in _sisHosts)
                {
                    // Example: City "Austin", State "TX", Zip "78701" gives "Austin, TX 78701".
                    host.CityStateZip = host.City + ", " + host.State + " " + host.Zip;
                }
            }
        }

        void Handle_TextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            // Cleared text, or fewer than three characters, hides the results list instead of
            // filtering.
            if (e.NewTextValue == null || e.NewTextValue.Length < 3)
            {
                SearchResults.IsVisible = false;
                return;
            }

            //Once we have 3 characters, start determining matches.
            FindDistricts();
        }

        async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // A null selection means nothing was picked, so navigation is skipped.
            if (e.SelectedItem == null)
            {
                return;
            }

            UserDialogs.Instance.ShowLoading();

            await Utilities.GoToLogin(e.SelectedItem as HostType);
        }

        private void FindDistricts()
        {
            try
            {
                // A host matches when the search text appears anywhere in its name, Zip or City,
                // compared in lowercase; for example, "aus" matches city "Austin".
                SearchResults.ItemsSource = _sisHosts.Where(r => r.name.ToLower().Contains(SearchBar.Text.ToLower()) || r.Zip.ToLower().Contains(SearchBar.Text.ToLower()) || r.City.ToLower().Contains(SearchBar.Text.ToLower()));
                SearchResults.IsVisible = true;
            }
            catch (Exception)
            {
                // Any exception while filtering hides the list instead of propagating out of the
                // text-changed handler.
                Utilities.DebugTrace("Cound not display search results");
                SearchResults.IsVisible = false;
            }
        }
    }
}
