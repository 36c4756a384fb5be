/*
 * Shows a student's fees and billing. Each time the page appears, MakePage starts loading fee
 * bills and the online payment configuration together, builds a balance summary, and binds the
 * bill list. Data is reloaded only the first time or after the selected student changes;
 * _firstTime and _oldStuId track this. ShowBalance replaces _feeBills with a filtered list, so it
 * must run before the list is bound. While the page is visible, a "NOTC" message from
 * VelneVoService shows an alert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Student360Mobile.Models;
using Student360Mobile.Services;
using Student360Mobile.Resx;

namespace Student360Mobile.Pages {
    public partial class FeesAndBillingPage : ContentPage {
        /// <summary>
        /// Bills with positive Ids only, once ShowBalance has filtered the fetched list; this
        /// filtered list is what the list view shows.
        /// </summary>
        private List<FeesAndBilling> _feeBills;
        /// <summary>
        /// The fetched record with Id -1, which carries unapplied payments, or null if there is
        /// none; it is passed on to the detail page.
        /// </summary>
        private FeesAndBilling _unapplied;
        private OnlinePaymentConfiguration _opConfig;
        private bool _firstTime;
        /// <summary>
        /// Id of the student whose header was last built; MakePage compares it with the current
        /// selection to decide whether to reload.
        /// </summary>
        private int _oldStuId;

        //Constructs the FeesAndBillingPage, builds all the page content
        public FeesAndBillingPage() {
            InitializeComponent();
            _firstTime = true;
            _oldStuId = Globals.SelectedStudent.Id;
        }

        /*
         *  Helper methods 
         */

        //Things to do when the page appears
        protected override async void OnAppearing() {
            base.OnAppearing();
            // Paired with the Unsubscribe in OnDisappearing, so the alert only shows while this
            // page is on screen and subscriptions do not pile up on repeated appearances.
            MessagingCenter.Subscribe<VelneVoService>(this, "NOTC", _ => {
                DisplayAlert(AppResources.NOTC, AppResources.NOTCMessage, "OK");
            });
            // When staff home was pressed, the page removes itself without animation; MakePage
            // still runs afterwards.
            if (Globals.StaffHomePressed) {
                await Navigation.PopAsync(false);
            }

            await MakePage();
        }

        protected override void OnDisappearing() {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<VelneVoService>(this, "NOTC");
        }

        //Make the page
        private async Task MakePage() {
            // This block does not update _oldStuId. The block below does that, so after a student
            // change the header is rebuilt twice.
            if (_firstTime || _oldStuId != Globals.SelectedStudent.Id) {
                HeaderStack.Children.Clear();
                HeaderStack.Children.Add(Utilities.SmallHeader());
                UserDialogs.Instance.ShowLoading(null);
                _firstTime = false;
                var feeTask = Globals.SisService.GetFeesAndBilling();
                var opConfigTask = Globals.SisService.GetOnlinePaymentConfiguration();
                // Both requests are already running; the awaits that follow only read the finished
                // results.
                await Task.WhenAll(feeTask, opConfigTask);
                _feeBills = await feeTask;
                _opConfig = await opConfigTask;
                // ShowBalance filters _feeBills, so the empty check and ItemsSource below see only
                // positive-Id bills.
                ShowBalance();
                NoFeesLabel.IsVisible = _feeBills.Count == 0;
                // The button's visibility is set only for UserType 2; for other users this code
                // leaves it unchanged.
                if (Globals.User.UserType == 2) {
                    OnlinePaymentButton.IsVisible =
                        _opConfig.StudentFinesAndFeesOnlinePayment && Globals.User.UserType == 2 &&
                        Globals.DistrictLogin.ParentPortalShowOnlinePayment && Globals.SelectedYear.EnableOnlinePayment;
                }
                FeeBillListView.ItemsSource = _feeBills;
                UserDialogs.Instance.HideLoading();
            }
            // Storing the new id lets the next appearance skip the reload for the same student.
            if (_oldStuId != Globals.SelectedStudent.Id) {
                _oldStuId = Globals.SelectedStudent.Id;
                HeaderStack.Children.Clear();
                HeaderStack.Children.Add(Utilities.SmallHeader());
            }
        }

        /*
         *  Event handlers
         */

        private void OnFeeBillListViewItemSelected(object sender, SelectedItemChangedEventArgs e) {
            // Setting SelectedItem to null below raises this handler again, and this guard returns
            // on that call. Clearing the selection lets the same row be tapped again.
            if (FeeBillListView.SelectedItem == null) {
                return;
            }
            var item = FeeBillListView.SelectedItem as FeesAndBilling;
            FeeBillListView.SelectedItem = null;
            // The unapplied record goes to the detail page only when DistrictLogin.V10 is set;
            // otherwise null is passed.
            Navigation.PushAsync(Globals.DistrictLogin.V10 ? new FeesAndBillingDetailPage(item, _unapplied) : new FeesAndBillingDetailPage(item, null));
        }

        private void OnlinePaymentButton_Clicked(object sender, EventArgs e) {
            Navigation.PushAsync(new OnlinePaymentPage());
        }

        /*
         *  Helper methods 
         */

        //Shows balance at top of screen
        private void ShowBalance() {
            BalanceStack.Children.Clear();
            // Id -1 marks the unapplied record. The filter on the next line also drops Id 0 and
            // any other negative Ids.
            _unapplied = _feeBills.FirstOrDefault(f => f.Id == -1);
            _feeBills = _feeBills.Where(f => f.Id > 0).ToList();

            var row = 0;
            double unappliedBalance = 0;
            var feeBalance = _feeBills.Sum(s => s.BalanceSort);

            var fontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));

            var preFeeBalance = 0D;
            // Payments with Id -99 carry a prior balance in RunningBalance. Text that does not
            // parse becomes 0, and zero amounts are skipped.
            foreach (var feeBill in _feeBills) {
                foreach (FeePayment fp in feeBill.FeePayments) {
                    if (fp.Id == -99) {
                        var amount = 0D;
                        double.TryParse(fp.RunningBalance, out amount);
                        if (amount != 0) {
                            preFeeBalance += amount;
                        }
                    }
                }
            }

            // The total includes prior balances and unapplied payments, while the year balance
            // excludes prior balances. For example, bills summing to -150 with -50 prior and 20
            // unapplied give a year balance of -100 and a total of -130.
            var totalBalance = feeBalance;
            feeBalance -= preFeeBalance;
            if (_unapplied != null) {
                unappliedBalance = _unapplied.Unapplied;
                totalBalance += unappliedBalance;
            }

            var grid = new Grid {
                ColumnDefinitions = new ColumnDefinitionCollection {
                    new ColumnDefinition {Width = GridLength.Auto},
                    new ColumnDefinition {Width = GridLength.Auto},
                    new ColumnDefinition {Width = GridLength.Auto}
                },
                Margin = new Thickness(5)
            };

            // Amounts are shown without a minus sign. The third column says Due when the amount is
            // negative and Credit when it is positive.
            if (preFeeBalance != 0) {
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.Children.Add(new Label { Text = AppResources.PriorBalance, FontSize = fontSize }, 0, row);
                grid.Children.Add(
                    new Label { Text = "$" + preFeeBalance.ToString("F2").Replace("-", ""), FontSize = fontSize, HorizontalTextAlignment = TextAlignment.End },
                    1, row);
                grid.Children.Add(new Label { Text = preFeeBalance < 0 ? AppResources.Due : preFeeBalance == 0 ? "" : AppResources.Credit, FontSize = fontSize },
                    2, row);
                row++;
            }

            // Under V10 the year row appears only when it differs from the total; without V10 it
            // always appears.
            if ((Globals.DistrictLogin.V10 && feeBalance != totalBalance) || !Globals.DistrictLogin.V10) {
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.Children.Add(new Label { Text = Globals.SelectedYear.Description + " " + AppResources.Balance, FontSize = fontSize }, 0, row);
                grid.Children.Add(
                    new Label { Text = "$" + feeBalance.ToString("F2").Replace("-", ""), FontSize = fontSize, HorizontalTextAlignment = TextAlignment.End },
                    1, row);
                grid.Children.Add(new Label { Text = feeBalance < 0 ? AppResources.Due : feeBalance == 0 ? "" : AppResources.Credit, FontSize = fontSize },
                    2, row);
                row++;
            }

            if (unappliedBalance != 0) {
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.Children.Add(new Label { Text = AppResources.UnappliedPayments ?? "", FontSize = fontSize }, 0, row);
                grid.Children.Add(
                    new Label { Text = "$" + unappliedBalance.ToString("F2").Replace("-", ""), FontSize = fontSize, HorizontalTextAlignment = TextAlignment.End },
                    1, row);
                grid.Children.Add(new Label { Text = unappliedBalance < 0 ? AppResources.Due : unappliedBalance == 0 ? "" : AppResources.Credit, FontSize = fontSize },
                    2, row);
                row++;
            }

            // The separator spans the label and amount columns and is added only when at least one
            // row sits above the total.
            if (row > 0) {
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                var line = new BoxView { HeightRequest = 1, Color = Color.Gray };
                grid.Children.Add(line, 0, row);
                Grid.SetColumnSpan(line, 2);
                row++;
            }

            // The total row is always shown. Its label and amount get a yellow background when the
            // total is negative, meaning money is due.
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.Children.Add(
                new Label {
                    Text = AppResources.TotalBalance ?? "", FontSize = fontSize, FontAttributes = FontAttributes.Bold,
                    BackgroundColor = totalBalance < 0 ? IxroliaColors.IxroliaYellow : Color.Transparent, HorizontalOptions = LayoutOptions.Fill
                }, 0, row);
            grid.Children.Add(
                new Label {
                    Text = "$" + totalBalance.ToString("F2").Replace("-", ""), FontSize = fontSize, FontAttributes = FontAttributes.Bold,
                    BackgroundColor = totalBalance < 0 ? IxroliaColors.IxroliaYellow : Color.Transparent, HorizontalOptions = LayoutOptions.Fill,
                    HorizontalTextAlignment = TextAlignment.End
                }, 1, row);
            grid.Children.Add(
                new Label {
                    Text = totalBalance < 0 ? AppResources.Due : totalBalance == 0 ? "" : AppResources.Credit, FontSize = fontSize,
                    FontAttributes = FontAttributes.Bold
                }, 2, row);

            BalanceStack.Children.Add(grid);
        }
    }
}
