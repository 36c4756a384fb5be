/*
 * Loads and shows a student's meal service days. OnAppearing decides whether to reload, MakePage
 * fetches data and fills the controls built in InitializeComponent, and ShowTotalLabels computes
 * the summary. Tapping a row opens MealServiceTransactionDetailsPage for that day, and tapping the
 * PIN icon switches the PIN between masked and plain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Student360Mobile.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    public partial class MealServiceTransactionsPage : ContentPage
    {
        private List<MealService> _meals;
        private bool _firstTime;
        /// <summary>
        /// The student id the page was last built for. Together with _firstTime, it decides whether
        /// OnAppearing reloads.
        /// </summary>
        private int _oldStuId;
        private string LunchPin;
        public MealServiceTransactionsPage()
        {
            InitializeComponent();
            HeaderStack.Children.Add(Utilities.SmallHeader());
            _oldStuId = Globals.SelectedStudent.Id;
            _firstTime = true;
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (Globals.StaffHomePressed)
            {
                await Navigation.PopAsync(false);
            }

            if (_oldStuId != Globals.SelectedStudent.Id)
            {
                HeaderStack.Children.Clear();
                HeaderStack.Children.Add(Utilities.SmallHeader());
            }
            // A reload happens only on the first appearance or when the student differs from
            // _oldStuId. Coming back with the same student keeps the existing data.
            if (!_firstTime)
            {
                if (_oldStuId == Globals.SelectedStudent.Id)
                {
                    return;
                }
            }
            UserDialogs.Instance.ShowLoading();
            _firstTime = false;
            await MakePage();
            UserDialogs.Instance.HideLoading();
            _oldStuId = Globals.SelectedStudent.Id;
        }
        private async Task MakePage()
        {
            var mealTask = Globals.SisService.GetMealServices();
            var opConfigTask = Globals.SisService.GetOnlinePaymentConfiguration();
            var LunchPinTask = Globals.SisService.GetLunchPinForStudentAndStaff();
            // The three requests run concurrently. After WhenAll, the awaits below only unwrap
            // results that are already complete, and any failure surfaces at WhenAll.
            await Task.WhenAll(new Task[] { mealTask, opConfigTask, LunchPinTask });
            _meals = await mealTask;
            var opConfig = await opConfigTask;
            LunchPin = await LunchPinTask;
            // Only for user type 2 can the payment button become visible. For other users it keeps
            // the hidden state set in InitializeComponent.
            if (Globals.User.UserType == 2)
            {
                OnlinePaymentButton.IsVisible = opConfig.StudentMealOnlinePayment && !Globals.DistrictLogin.V10 && Globals.User.UserType == 2 && Globals.DistrictLogin.ParentPortalShowOnlinePayment && Globals.SelectedYear.EnableOnlinePayment;

            }

            // The lifted comparison is false when _meals is null, so a null list and an empty list
            // both show the no-data label.
            var mealsAreNotNull = _meals?.Count > 0;

            NoDataLabel.IsVisible = !mealsAreNotNull;
            ListViewHeaderGrid.IsVisible = mealsAreNotNull;
            TransactionsListView.ItemsSource = _meals?.OrderByDescending(m => m.Date);

            ShowTotalLabels();
            NoDataLabel.Text = Resx.AppResources.NoMealService + " " + Globals.SelectedYear.Description;
            LunchPinStack.IsVisible = LunchPin != "";
            MealPinMetarialIcon.Text = "\uE8F4";
            // One asterisk per PIN character, so a four-character PIN shows as ****.
            MealPinValue.Text = new string('*', LunchPin.Length);
        }

        /// <summary>
        /// Sums TotalPurchases and Deposits, skipping strings that do not parse as doubles, then
        /// sets balance to deposits minus charges. For example, deposits of 20.00 and 5.00 with
        /// purchases of 12.50 give 25.00 - 12.50 = 12.50, formatted as currency for the current
        /// culture. The balance row turns yellow at zero or below.
        /// </summary>
        private void ShowTotalLabels()
        {
            double charge = 0;
            double deposit = 0;
            double balance = 0;
            if (_meals?.Count > 0)
            {
                foreach (var t in _meals)
                {
                    var d = 0.00d;
                    if (double.TryParse(t.TotalPurchases, out d))
                    {
                        charge += d;
                    }
                    var y = 0.00d;
                    if (double.TryParse(t.Deposits, out y))
                    {
                        deposit += y;
                    }
                }
            }
            balance = deposit - charge;
            DepositLabel.Text = deposit.ToString("C") ?? "";
            ChargeLabel.Text = charge.ToString("C") ?? "";
            BalanceLabel.Text = balance.ToString("C") ?? "";
            BalanceGrid.BackgroundColor = balance <= 0 ? IxroliaColors.IxroliaYellow : Color.Transparent;
        }
        /// <summary>
        /// Clearing SelectedItem lets the same day be tapped again. The clearing raises this event
        /// once more with no selection, and the null check ignores it.
        /// </summary>
        private void OnTransactionsListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (TransactionsListView.SelectedItem == null)
            {
                return;
            }

            var selected = TransactionsListView.SelectedItem as MealService;
            TransactionsListView.SelectedItem = null;
            Navigation.PushAsync(new MealServiceTransactionDetailsPage(selected));
        }

        private void OnlinePaymentButton_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new OnlinePaymentPage());
        }

        /// <summary>
        /// Switches on the icon's current glyph. The masked glyph reveals LunchPin and changes the
        /// glyph; any other glyph restores the asterisks.
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if(((Label)sender).Id == MealPinMetarialIcon.Id)
            {
                if(MealPinMetarialIcon.Text == "\uE8F4")
                {
                    MealPinValue.Text = LunchPin;
                    MealPinMetarialIcon.Text = "\uE8F5";
                }
                else
                {
                    MealPinValue.Text = new string('*', LunchPin.Length);
                    MealPinMetarialIcon.Text = "\uE8F4";
                }
            }
        }
    }
}
