/*
 * Shows two tabs, meal transactions and the monthly menu, and rebuilds them only when the selected
 * student has changed since the last appearance. While the page is visible, a "NOTC" message from
 * VelneVoService pops an alert.
 */
using System;
using Student360Mobile.Resx;
using Student360Mobile.Services;
using Xamarin.Forms;

namespace Student360Mobile.Pages
{
    public partial class MealServiceTabbedPage : TabbedPage
    {
        /// <summary>
        /// Id of the student the tabs were last built for; starts at 0, so the first appearance
        /// builds the tabs unless the selected student's Id is 0.
        /// </summary>
        int _oldStuId;
        public MealServiceTabbedPage()
        {
            InitializeComponent();

            SelectedTabColor = Color.White;
            UnselectedTabColor = IxroliaColors.SelectedMenuBackgroundColor;
            BarBackgroundColor = IxroliaColors.IxroliaBlue;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Subscribing here and unsubscribing in OnDisappearing limits the alert to when this
            // page is on screen; the null source accepts any sender.
            MessagingCenter.Subscribe<VelneVoService>(this, "NOTC", (sender) =>
            {
                DisplayAlert(AppResources.NOTC, AppResources.NOTCMessage, "OK");
            }, null);
            if(_oldStuId!= Globals.SelectedStudent.Id)
            {
                CreateChildren();
            }
            _oldStuId = Globals.SelectedStudent.Id;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<VelneVoService>(this, "NOTC");
        }

        void CreateChildren()
        {
            // Clearing first makes a student change replace the tabs instead of appending
            // duplicates.
            Children.Clear();
            Children.Add(new MealServiceTransactionsPage() { IconImageSource = "foodserviceicon.png" , Title = AppResources.Activity});
            Children.Add(new MealServiceMenuPage() { IconImageSource = "mealmenu.png" , Title = AppResources.MonthlyMenu});
        }
    }
}
