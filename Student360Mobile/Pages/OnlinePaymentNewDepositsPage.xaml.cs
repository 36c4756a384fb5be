/*
 * Lets a signed-in user enter deposit amounts against each student's accounts, keeps running
 * deposit, service-charge and transaction totals, and hands the result to a confirmation page.
 * DrawPage loads the accounts and payment configuration together, sorts the accounts, and builds
 * one row per account under a header for each student. Each row's Entry carries its account Id in
 * ClassId, so the text and focus handlers can map input back to the shared _accounts list and call
 * UpdateTotals. ProceedButtonClick recomputes totals, validates them, saves the payment, and for
 * PaymentMethod 1 builds per-account HexeaItems before opening the confirmation page modally.
 */
using Student360Mobile.Models;
using Student360Mobile.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Student360Mobile.Pages
{
    public partial class OnlinePaymentNewDepositsPage : ContentPage
    {
        /// <summary>
        /// Accounts returned by the service, sorted in DrawPage; each row's DepositAmount is
        /// written here by the entry handlers and read by the totals and by Proceed.
        /// </summary>
        private List<OnlinePayment> _accounts;
        private OnlinePaymentConfiguration _config;
        /// <summary>
        /// Service charge amount shown on screen and added to the transaction total; set only when
        /// the configuration says parents pay the fee.
        /// </summary>
        private double _serviceCharge;
        private double _depositTotal;
        private double _transTotal;
        /// <summary>
        /// Per-dollar rate from the matching charge tier, set only under PaymentMethod 1 and reused
        /// to price each item built in ProceedButtonClick.
        /// </summary>
        private double _serviceCharge_hexea;
        /// <summary>
        /// Kept so OnAppearing can tell, when the modal closes, whether the payment finished and
        /// the list must be reloaded.
        /// </summary>
        private OnlinePaymentConfirmationPage _confirmPage;
        private bool _firstLoad = true;

        public OnlinePaymentNewDepositsPage()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Unsubscribing first keeps repeated appearances from stacking duplicate "NOTC"
            // handlers.
            MessagingCenter.Unsubscribe<VelneVoService>(this, "NOTC");
            MessagingCenter.Subscribe<VelneVoService>(this, "NOTC", (sender) =>
            {
                DisplayAlert(Resx.AppResources.NOTC, Resx.AppResources.NOTCMessage, "OK");
            });

            // The page loads once on first appearance; later appearances redraw only after the
            // confirmation page reports Completed, so entered amounts survive a cancelled
            // confirmation.
            if (_firstLoad)
            {
                await DrawPage();
            }
            else if (_confirmPage != null)
            {
                if (_confirmPage.Completed)
                {
                    await DrawPage();
                }
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<VelneVoService>(this, "NOTC");
        }

        private async System.Threading.Tasks.Task DrawPage()
        {
            // Cleared before any await so a second appearance during loading does not start
            // another load.
            _firstLoad = false;
            Acr.UserDialogs.UserDialogs.Instance.ShowLoading();
            // Both requests start before either is awaited, so they run at the same time; WhenAll
            // then waits for both.
            var paymentTask = Globals.SisService.GetOnlinePayment();
            var configTask = Globals.SisService.GetOnlinePaymentConfiguration();
            await System.Threading.Tasks.Task.WhenAll(paymentTask, configTask);

            _accounts = await paymentTask;
            _config = await configTask;
            TotalsGrid.BindingContext = _config;

            Acr.UserDialogs.UserDialogs.Instance.HideLoading();
            // Sorting puts each student's accounts next to each other, which the header grouping
            // in DrawOnlinePaymentGrid depends on.
            _accounts.Sort();

            DrawOnlinePaymentGrid();
        }

        private void ReturnPressed(object sender, EventArgs e)
        {
            (sender as Entry)?.Unfocus();
        }

        /// <summary>
        /// Walks the sorted accounts and adds a bold name header whenever StudentName changes, so a
        /// student whose accounts were not contiguous would get a second header.
        /// </summary>
        private void DrawOnlinePaymentGrid()
        {
            OnlinePaymentLayout.Children.Clear();
            string LastStudent = "";
            var RowCount = 1;
            foreach (var account in _accounts)
            {
                if (account.StudentName != LastStudent)
                {
                    // Reference comparison with the first account means every header except the
                    // first is preceded by a separator line.
                    if (account != _accounts[0]) DrawStudentSeparator();
                    LastStudent = account.StudentName;

                    Label name = new Label() { Text = LastStudent, TextColor = IxroliaColors.FontColor, FontAttributes = FontAttributes.Bold, Margin = new Thickness(5, 0, 5, 0) };
                    OnlinePaymentLayout.Children.Add(name);
                    RowCount = 1;
                }
                DrawAccountRow(account);
                RowCount++;
            }
        }

        private void DrawStudentSeparator()
        {
            BoxView separator = new BoxView
            {
                HeightRequest = 1,
                Color = Color.Gray,
                Margin = new Thickness(0, 5, 0, 5),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            OnlinePaymentLayout.Children.Add(separator);
        }

        /// <summary>
        /// Three columns: the description takes the remaining width, while the balance and the
        /// deposit entry each get 100 units.
        /// </summary>
        private void DrawAccountRow(OnlinePayment account)
        {
            Grid g = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection
                    { new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                      new ColumnDefinition { Width = new GridLength(100) },
                      new ColumnDefinition { Width = new GridLength(100) } },
                Margin = new Thickness(5)
            };

                g.Children.Add(new Label { Text = account.AccountDescription, VerticalTextAlignment = TextAlignment.Center, Margin = new Thickness(5, 0, 5, 0)}, 0, 0);
                // A negative balance is shown as its absolute value with a second line and a
                // yellow background; e.g. -12.5 with ViewType 1 shows "12.50" over the Due text,
                // while any other ViewType shows Overdrawn.
                g.Children.Add(new Label { Text = account.AccountBalance >= 0 ? account.AccountBalance.ToString("F2") + "  " : ((double)(account.AccountBalance * -1)).ToString("F2") + (account.ViewType == 1 ? "\n" + Resx.AppResources.Due : "\n" + Resx.AppResources.Overdrawn),
                                                                                                                                                    BackgroundColor = account.AccountBalance < 0 ? IxroliaColors.IxroliaYellow : Color.Transparent,
                                                                                                                                                    HorizontalTextAlignment = TextAlignment.End, VerticalTextAlignment = TextAlignment.Center, Margin = new Thickness(5, 0, 5, 0) }, 1, 0);
                // ClassId holds the account Id; the text and focus handlers use it to find the
                // matching item in _accounts.
                Entry deposit_amount = new Entry
                {
                    BindingContext = account.DepositAmount,
                    Keyboard = Keyboard.Numeric,
                    ClassId = account.Id.ToString(),
                    Margin = 0,
                    HorizontalTextAlignment = TextAlignment.End,
                    ReturnType = ReturnType.Done
                };
            deposit_amount.Completed += ReturnPressed;
            deposit_amount.TextChanged += Deposit_TextChanged;
            deposit_amount.Unfocused += Deposit_Unfocused;
                g.Children.Add(deposit_amount, 2, 0);
                OnlinePaymentLayout.Children.Add(g);
            
        }

        /// <summary>
        /// Validates each keystroke and updates the account's DepositAmount; on rejected input it
        /// shows an alert, then clears the text, which raises this handler again and takes the
        /// empty-text path.
        /// </summary>
        private async void Deposit_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!(sender is Entry depositEntry))
                return;

            var account = _accounts.FirstOrDefault(a => depositEntry.ClassId.ToString() == a.Id.ToString());

            if (account == null)
                return;

            // Clearing the field counts as a zero deposit.
            if (depositEntry.Text == string.Empty)
            {
                account.DepositAmount = 0;
                UpdateTotals();
                return;
            }

            if (double.TryParse(depositEntry.Text, out double depositAmount))
            {
                if (depositAmount < 0)
                {
                    await DisplayAlert(account.AccountDescription, Resx.AppResources.NegativeDepositError, "OK");
                    depositEntry.Text = string.Empty;
                }
                else if (account.AccountBalance >= 0 && account.ViewType == 1)
                {
                    if (account.AccountBalance > 0)
                    {
                        await DisplayAlert(account.AccountDescription, $"{Resx.AppResources.HaveCredit}: {account.AccountBalance:F2}", "OK");
                    }
                    else
                    {
                        await DisplayAlert(account.AccountDescription, Resx.AppResources.NothingOwed, "OK");
                    }
                    account.DepositAmount = 0;
                    depositEntry.Text = "";
                }
                else if (depositAmount > (account.AccountBalance * -1) && depositAmount > 0 && account.ViewType == 1 && Globals.DistrictLogin.V10)
                {
                    await DisplayAlert(account.AccountDescription, $"{Resx.AppResources.DepositMoreThanOwed}: {account.AccountBalance * -1:F2}", "OK");
                    account.DepositAmount = 0;
                    depositEntry.Text = "";
                }
                else
                {
                    account.DepositAmount = depositAmount;
                }
            }
            else
            {
                account.DepositAmount = 0;
            }

            UpdateTotals();
        }

        /// <summary>
        /// On leaving the field, the amount is parsed again (unparseable text becomes 0) and a
        /// positive value is rewritten to two decimals, e.g. "5" becomes "5.00"; that rewrite
        /// raises Deposit_TextChanged, which checks the value again.
        /// </summary>
        private void Deposit_Unfocused(object sender, FocusEventArgs e)
        {
            if (!(sender is Entry depositEntry))
                return;

            var account = _accounts.FirstOrDefault(a => depositEntry.ClassId.ToString() == a.Id.ToString());

            if (account == null)
                return;

            double.TryParse(depositEntry.Text, out double depositAmount);
            account.DepositAmount = depositAmount;

            if (depositAmount > 0)
            {
                depositEntry.Text = $"{depositAmount:F2}";
            }

            UpdateTotals();
        }

        private async void ProceedButtonClick(object sender, EventArgs e)
        {
            // Recomputing first makes _depositTotal and _serviceCharge_hexea match the current
            // entries before they are checked and used below.
            UpdateTotals();
            // A MaximumDepositAmount of zero or less means no limit is applied.
            if (_depositTotal > _config.MaximumDepositAmount && _config.MaximumDepositAmount > 0)
            {
                await DisplayAlert(Resx.AppResources.Deposit + " " + Resx.AppResources.Error, $"{Resx.AppResources.DepsoitCannotExceed} ${_config.MaximumDepositAmount:F2}", "OK");
                return;
            }

            if (!_accounts.Any(p => p.DepositAmount > 0))
            {
                await DisplayAlert(Resx.AppResources.Deposit + " " + Resx.AppResources.Error, "Total desposit cannot be 0.00.", "OK");
                return;
            }

            Acr.UserDialogs.UserDialogs.Instance.ShowLoading();
            // An invoice Id of 0 is treated as a failed save; the save is tried a second time, and
            // if that also returns 0 the user is told and the whole navigation stack is popped to
            // the root page.
            int invoiceId = await Globals.SisService.SaveOnlinePayment(_accounts);
            if (invoiceId == 0)
            {
                invoiceId = await Globals.SisService.SaveOnlinePayment(_accounts);
                if(invoiceId == 0)
                {
                    Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                    await DisplayAlert("Message", "Something went wrong. Please try after some time.", "OK");
                    await this.Navigation.PopToRootAsync();
                    return;
                }
            }

            List<HexeaItems> listhexeaItems = new List<HexeaItems>();

            // PaymentMethod 1 needs one HexeaItems per account with a positive deposit, grouped by
            // student; accounts with a StudentId of 0 or less are left out.
            if (_config.PaymentMethod == 1)
            {
                HexeaItems hexeaItems = new HexeaItems();
                var lastStudent = "";
                string productCode = "";
                string accountCode = "";
                string description = "";
                // The outer loop only detects each new student name in StudentId order; the inner
                // loop then emits that student's accounts.
                foreach (var account in _accounts.Where(o => o.DepositAmount > 0).OrderBy(o => o.StudentId))
                {
                    if (account.StudentId > 0 && account.StudentName != lastStudent)
                    {
                        lastStudent = account.StudentName;

                        foreach (var studentaccount in _accounts.Where(o => o.DepositAmount > 0 && o.StudentName == lastStudent))
                        {
                            double extendedTax = 0;
                            // Exact, case-sensitive description match; meal accounts get the fixed
                            // product and account codes, other accounts use their GLCode for both.
                            if (studentaccount.AccountDescription == "Meal Account")
                            {
                                productCode = "1001001";
                                accountCode = "1001001";
                                description = "Meal Service - " + studentaccount.StudentName;
                                if (_config.EnableMealServiceFee)
                                {
                                    // Fee per item is the deposit times the tier rate, rounded to
                                    // cents; e.g. 40.00 at 0.03 gives 1.20.
                                    extendedTax = Math.Round(studentaccount.DepositAmount * _serviceCharge_hexea, 2);
                                }
                            }
                            else
                            {
                                productCode = studentaccount.GLCode;
                                accountCode = studentaccount.GLCode;
                                description = studentaccount.AccountDescription + " - " + studentaccount.StudentName;
                                if (_config.EnableFineAndFeesServiceFee)
                                {
                                    extendedTax = Math.Round(studentaccount.DepositAmount * _serviceCharge_hexea, 2);
                                }
                            }

                            hexeaItems = new HexeaItems
                            {
                                extendedTax = 0,
                                extendedPrice = 0,
                                serviceFee = 0,
                                payeeName = $"{Globals.User.FirstName} {Globals.User.LastName}",
                                payeeID = Globals.User.Email,
                                orderReferenceID = studentaccount.Id.ToString(),
                                productCode = productCode,
                                accountCode = accountCode,
                                description = description
                            };


                            hexeaItems.extendedPrice = studentaccount.DepositAmount;
                            hexeaItems.extendedTax = extendedTax;
                            // serviceFee starts at 0, so it ends up equal to extendedTax.
                            hexeaItems.serviceFee = hexeaItems.serviceFee + extendedTax;
                            listhexeaItems.Add(hexeaItems);
                        }
                    }
                }
            }

            Acr.UserDialogs.UserDialogs.Instance.HideLoading();
            // The service charge passed on is rounded to cents; _confirmPage is kept so
            // OnAppearing can check Completed when the modal is dismissed.
            _confirmPage = new OnlinePaymentConfirmationPage(invoiceId, _accounts, Math.Round(_serviceCharge, 2), _depositTotal, _config, listhexeaItems);
            await Navigation.PushModalAsync(new NavigationPage(_confirmPage));
        }


        /// <summary>
        /// Recomputes the deposit total, the service charge and the transaction total, and writes
        /// all three to their labels.
        /// </summary>
        private void UpdateTotals()
        {
            // The deposit total covers every account, whether or not it carries a fee.
            _depositTotal = _accounts.Select(d => d.DepositAmount).Sum();
            totalDepositsValue.Text = _depositTotal.ToString("F2");
            var _depositTotalForTaxCalc = 0.00;
            // Only accounts whose fee type is enabled count toward the fee subtotal: "Meal
            // Account" (case-insensitive) when the meal fee is on, any other account when the
            // fines-and-fees fee is on.
            foreach (var account in _accounts.Where(o => o.DepositAmount > 0))
            {
                if ((account.AccountDescription.ToLower() == "Meal Account".ToLower() && _config.EnableMealServiceFee)
                    || (account.AccountDescription.ToLower() != "Meal Account".ToLower() && _config.EnableFineAndFeesServiceFee))
                {
                    _depositTotalForTaxCalc += account.DepositAmount;
                }
            }

            // PaymentMethod 0 charges one flat amount, taken from the first tier whose inclusive
            // Start–End range contains the fee subtotal; e.g. a 0–50 tier charging 1.50 gives 1.50
            // for a 30.00 subtotal, and no matching tier gives 0.
            if (_config.OnlinePaymentServiceFeesPaidByParent && _config.PaymentMethod == 0)
            {
                if (_depositTotalForTaxCalc > 0)
                {
                    try
                    {
                        _serviceCharge = 0.00;
                        var tax = _config.OnlinePaymentServiceCharges
                                    .FirstOrDefault(c => c.StartingValue <= _depositTotalForTaxCalc && c.EndingValue >= _depositTotalForTaxCalc);
                        if (tax != null)
                        {
                            _serviceCharge = tax.ServiceCharge;
                        }
                    }
                    catch
                    {
                        // On failure the charge keeps the 0 set before the lookup.
                        Utilities.DebugTrace($"error getting service charge for deposit total of {_depositTotal:F2}");
                    }
                    serviceChargeValue.Text = _serviceCharge.ToString("F2");
                }
                else
                {
                    _serviceCharge = 0.00;
                    serviceChargeValue.Text = "0.00";
                }
            }
            else if (_config.OnlinePaymentServiceFeesPaidByParent && _config.PaymentMethod == 1)
            {
                if (_depositTotal > 0)
                {
                    try
                    {
                        var tax = _config.OnlinePaymentServiceCharges
                                    .FirstOrDefault(c => c.StartingValue <= _depositTotal && c.EndingValue >= _depositTotal);
                        _serviceCharge_hexea = tax?.ServiceCharge ?? 0.00;
                        _serviceCharge = 0.00;
                        if (tax != null)
                        {
                            foreach (var account in _accounts)
                            {
                                if ((account.AccountDescription.ToLower() == "Meal Account".ToLower() && _config.EnableMealServiceFee)
                                    || (account.AccountDescription.ToLower() != "Meal Account".ToLower() && _config.EnableFineAndFeesServiceFee))
                                {
                                    // Each account's charge is rounded to cents before summing;
                                    // e.g. at 0.03, meal 40.00 and a fee of 15.55 give 1.20 + 0.47
                                    // = 1.67 (Math.Round rounds exact halves to even).
                                    _serviceCharge += Math.Round(account.DepositAmount * tax.ServiceCharge, 2);
                                }
                            }
                        }
                    }
                    catch
                    {
                        Utilities.DebugTrace($"error getting service charge for deposit total of {_depositTotal:F2}");
                    }
                    serviceChargeValue.Text = _serviceCharge.ToString("F2");
                }
                else
                {
                    _serviceCharge = 0.00;
                    serviceChargeValue.Text = "0.00";
                }
            }

            // When parents do not pay the fee, neither branch runs and the service charge keeps
            // its current value, 0 unless set earlier.
            _transTotal = _depositTotal + _serviceCharge;
            transactionTotalValue.Text = _transTotal.ToString("F2");
        }
    }
}
