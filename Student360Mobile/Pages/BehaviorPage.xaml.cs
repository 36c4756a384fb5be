/*
 * Lists the selected student's discipline records, loading them only on the first appearance or
 * after the selected student changes. The constructor records the current student id. Each
 * OnAppearing subscribes to the "NOTC" message, pops the page if the staff home flag is set, then
 * calls MakePage, which compares the recorded id with the current one to decide whether to rebuild
 * the header and reload. Tapping a row opens a details page for that record.
 */
using System;
using System.Collections.Generic;
using Acr.UserDialogs;
using Student360Mobile.Models;
using Behavior = Student360Mobile.Models.Behavior;
using Student360Mobile.Resx;
using Student360Mobile.Services;
using Xamarin.Forms;

namespace Student360Mobile.Pages
{
    public partial class BehaviorPage : ContentPage
    {
        #region Constructor
        public BehaviorPage()
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "Back");

            Title = AppResources.Behavior;

            HeaderStack.Children.Add(Utilities.SmallHeader());

            // _firstTime forces the first load, because at that point the recorded id still
            // matches the current student.
            _firstTime = true;
            _oldStuId = Globals.SelectedStudent.Id;
        }
        #endregion

        #region overrides
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            MessagingCenter.Subscribe<VelneVoService>(this, "NOTC", (obj) =>
            {
                DisplayAlert(AppResources.NOTC, AppResources.NOTCMessage, "OK");
            });

            if (Globals.StaffHomePressed)
            {
                await Navigation.PopAsync(false);
            }

            await MakePage();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Pairs with the subscription in OnAppearing, so the alert is tied to the time this
            // page is on screen.
            MessagingCenter.Unsubscribe<VelneVoService>(this, "NOTC");
        }
        #endregion

        #region private methods
        private async System.Threading.Tasks.Task MakePage()
        {
            // The header is rebuilt only when the student differs from the one last loaded.
            if (_oldStuId != Globals.SelectedStudent.Id)
            {
                HeaderStack.Children.Clear();
                HeaderStack.Children.Add(Utilities.SmallHeader());
            }

            if (_firstTime || _oldStuId != Globals.SelectedStudent.Id)
            {
                UserDialogs.Instance.ShowLoading();
                _oldStuId = Globals.SelectedStudent.Id;
                _firstTime = false;
                _discipline = await Globals.SisService.GetStudentDiscipline();

                // A null result makes this null > 0, which is false, so a null list shows the
                // no-discipline label just like an empty one.
                var hasDiscipline = _discipline?.Count > 0;

                DisciplineStack.IsVisible = hasDiscipline;
                NoDisciplineLabel.IsVisible = !hasDiscipline;

                DisciplineListView.ItemsSource = hasDiscipline ? _discipline : null;

                UserDialogs.Instance.HideLoading();
            }
        }
        #endregion

        #region event handlers
        private void OnDisciplineListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (DisciplineListView.SelectedItem == null)
                return;

            var discipline = DisciplineListView.SelectedItem as Behavior;
            // Clearing the selection lets the same row be tapped again; the resulting null
            // selection is ignored by the check above.
            DisciplineListView.SelectedItem = null;

            Navigation.PushAsync(new BehaviorDetailsPage(discipline));
        }
        #endregion

        #region private properties and fields
        private List<Behavior> _discipline;
        private bool _firstTime;
        private int _oldStuId;

        #endregion

    }
}
