/*
 * Shows the selected student's portfolio documents in a grouped list and opens a document when one
 * is tapped. OnAppearing rebuilds the header every time, but it reloads data only on the first
 * appearance or when the selected student's id has changed, tracked through _firstTime and
 * _oldStuId. MakePage fetches the portfolios, groups them for the list and toggles the empty-data
 * label, with a loading dialog shown meanwhile.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Student360Mobile.GroupedCollections;
using Student360Mobile.Models;
using Student360Mobile.Resx;
using Student360Mobile.Services;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace Student360Mobile.Pages
{
    public partial class StudentPortfolioPage : ContentPage
    {
        #region Fields

        private bool _firstTime;
        private int _oldStuId;
        private List<Portfolio> _portfolios;
        private View _header;

        #endregion

        #region Constructors

        public StudentPortfolioPage()
        {
            InitializeComponent();
            _firstTime = true;

            // This subscription lasts for the page's lifetime, unlike the NOTC one, which is added
            // on each appearance and removed on disappearing.
            MessagingCenter.Subscribe<string>(this, "NOVIEWER", sender => { DisplayAlert(AppResources.NoViewer, AppResources.NoViewerMessage, "OK"); });
        } 

        #endregion

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            MessagingCenter.Subscribe<VelneVoService>(this, "NOTC", sender => { DisplayAlert(AppResources.NOTC, AppResources.NOTCMessage, "OK"); });

            // The page pops itself without animation, and the rest of this method still runs after
            // the pop.
            if(Globals.StaffHomePressed)
                await Navigation.PopAsync(false);

            // Removing the previous header first keeps repeated appearances from stacking headers
            // in cell 0,0.
            if (_header != null)
                PageGrid.Children.Remove(_header);
            _header = Utilities.SmallHeader();
            PageGrid.Children.Add(_header, 0, 0);

            // For example, returning while student 7 is still selected, after student 7 was
            // loaded, skips the reload.
            if(!_firstTime && _oldStuId == Globals.SelectedStudent.Id)
                return;

            _firstTime = false;
            _oldStuId = Globals.SelectedStudent.Id;

            await MakePage();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<VelneVoService>(this, "NOTC");
        }

        private async Task MakePage()
        {
            UserDialogs.Instance.ShowLoading();

            _portfolios = await Globals.SisService.GetStudentPortfolios();

            PortfolioListView.ItemsSource = GroupCollections.GroupPortfolios(_portfolios);

            // A null result counts as no data: null?.Count > 0 is false, so the label shows.
            NoDataLabel.IsVisible = _portfolios?.Count > 0 ? false : true;

            UserDialogs.Instance.HideLoading();
        }

        private async void OnPortfolioListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (PortfolioListView.SelectedItem == null)
                return;
 
            // Clearing the selection raises this handler again with a null selection, which the
            // check above ends; it also lets the same item be tapped again.
            PortfolioListView.SelectedItem = null;

            if (e.SelectedItem is Portfolio portfolio)
                await Utilities.ShowDocument(portfolio.FilePath, portfolio.FileBase64, portfolio.FileMimeType)
                    .ConfigureAwait(true);
        }
    }
}
