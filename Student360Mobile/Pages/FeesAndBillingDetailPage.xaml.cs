/*
 * Shows the payment history of one fee account. The constructor stores the fee record, an optional
 * record holding unapplied payments, and adds a small header. Each time the page appears, it sets
 * the title label and builds the rows. Each payment gets its own five-column grid with date, fee,
 * payment, running balance and a due/credit word, then description and comments beneath, then a
 * gray divider. Amounts that parse to zero are drawn gray. When the staff home flag is set, the
 * page pops itself without animation.
 */
using System;

using Xamarin.Forms;

namespace Student360Mobile.Pages
{
    public partial class FeesAndBillingDetailPage : ContentPage
    {
        /// <summary>
        /// Fee account whose FeePayments become the rows and whose code and description form the
        /// title.
        /// </summary>
        private readonly Models.FeesAndBilling _feeBill;
        /// <summary>
        /// Stays null when no unapplied record is passed; SetupGrid relies on the null-conditional
        /// check to cope with that.
        /// </summary>
        private readonly Models.FeesAndBilling _unapplied;
        public FeesAndBillingDetailPage(Models.FeesAndBilling feeBill, Models.FeesAndBilling unapplied = null)
        {
            InitializeComponent();

            _feeBill = feeBill;

            if (unapplied != null)
            {
                _unapplied = unapplied;
            }

            HeaderStack.Children.Add(Utilities.SmallHeader());
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Pops this page without animation while the flag is set; the label and grid setup
            // below still run afterwards.
            if (Globals.StaffHomePressed)
            {
                await Navigation.PopAsync(false);
            }

            FeeAccountLabel.Text = _feeBill.FeeCode + " - " + _feeBill.Description;
            SetupGrid();
        }

        private void SetupGrid()
        {
            // If _unapplied is null the lifted comparison is false, so no label is added. With
            // Unapplied 25 the text reads as the UnappliedPayments resource, " - $25 ", then the
            // Credit resource.
            if (_unapplied?.Unapplied > 0)
            {
                UnappliedStack.Children.Add(new Label
                {
                    Text = string.Format("{0} - ${1} {2}", Resx.AppResources.UnappliedPayments, _unapplied.Unapplied, Resx.AppResources.Credit),
                });
            }

            // A null or empty payment list both fall through to the single fallback label.
            if (_feeBill.FeePayments?.Count > 0)
            {
                int index = 0;

                foreach (Models.FeePayment fee in _feeBill.FeePayments)
                {
                    var grid = new Grid
                    {
                        ColumnDefinitions =
                        {
                            new ColumnDefinition{ Width = GridLength.Star},
                            new ColumnDefinition{ Width = GridLength.Star},
                            new ColumnDefinition{ Width = GridLength.Star},
                            new ColumnDefinition{ Width = GridLength.Star},
                            new ColumnDefinition{ Width = 50}
                        },
                        RowDefinitions = {
                            new RowDefinition{ Height = GridLength.Auto},
                            new RowDefinition{ Height = GridLength.Auto},
                            new RowDefinition{ Height = GridLength.Auto},
                        }
                    };

                    grid.Children.Add(new Label
                    {
                        Text = fee.Date.ToString("MM/dd/yy"),
                        FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        VerticalOptions = LayoutOptions.Center
                    }, 0, 0);

                    // A failed parse leaves feeValue at 0, so empty or non-numeric fee text is
                    // also treated as zeroed and shown gray.
                    _ = double.TryParse(fee.Fee, out double feeValue);
                    var isFeeZeroed = feeValue == 0d;

                    grid.Children.Add(new Label
                    {
                        Text = (!string.IsNullOrEmpty(fee.Fee) ? fee.Fee.Replace("-", "") : string.Empty),
                        HorizontalOptions = LayoutOptions.End,
                        FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        TextColor = isFeeZeroed ? Color.Gray : Color.Black,
                        VerticalOptions = LayoutOptions.Center
                    }, 1, 0);

                    // Same zero test as the fee column: unparseable payment text counts as zero.
                    _ = double.TryParse(fee.Payment, out double paymentValue);
                    var isPaymentZeroed = paymentValue == 0d;
                    grid.Children.Add(new Label
                    {
                        Text = fee.Payment,
                        HorizontalOptions = LayoutOptions.End,
                        FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        TextColor = isPaymentZeroed ? Color.Gray : Color.Black,
                        VerticalOptions = LayoutOptions.Center
                    }, 2, 0);

                    _ = double.TryParse(fee.RunningBalance, out double runningBalanceValue);
                    var isRunningBalanceZeroed = runningBalanceValue == 0d;
                    // The balance is shown without its sign; the next column carries the sign as a
                    // word.
                    grid.Children.Add(new Label
                    {
                        Text = !string.IsNullOrEmpty(fee.RunningBalance) ? fee.RunningBalance.Replace("-", "") : string.Empty,
                        HorizontalOptions = LayoutOptions.End,
                        FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        TextColor = isRunningBalanceZeroed ? Color.Gray : Color.Black,
                        VerticalOptions = LayoutOptions.Center
                    }, 3, 0);

                    // The sign comes from the parsed value: "-45.50" gives Due, "45.50" gives
                    // Credit, and zero or unparseable text leaves the column blank.
                    grid.Children.Add(new Label
                    {
                        Text = runningBalanceValue == 0d ? "" : runningBalanceValue < 0d ? Resx.AppResources.Due : Resx.AppResources.Credit,
                        HorizontalOptions = LayoutOptions.Start,
                        FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        TextColor = isRunningBalanceZeroed ? Color.Gray : Color.Black,
                        VerticalOptions = LayoutOptions.Center
                    }, 4, 0);

                    grid.Children.Add(new Label
                    {
                        Text = fee.Description,
                        FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
                    }, 0, 1);
                    // The last child added is the description label; spanning four columns leaves
                    // the fixed 50-wide column empty on this row.
                    Grid.SetColumnSpan(grid.Children[grid.Children.Count - 1], 4);

                    grid.Children.Add(new Label
                    {
                        Text = fee.Comments,
                        FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
                    }, 0, 2);
                    Grid.SetColumnSpan(grid.Children[grid.Children.Count - 1], 4);

                    // Adds a fourth Auto row so that RowDefinitions.Count - 1 equals 3, the row
                    // index used for the divider.
                    grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                    var lineBreak = new BoxView { HeightRequest = 1, Color = Color.LightGray };
                    grid.Children.Add(lineBreak, 0, grid.RowDefinitions.Count - 1);
                    // Spans all five columns so the divider runs the full width of the row.
                    Grid.SetColumnSpan(lineBreak, 5);

                    FeeDetailsStack.Children.Add(grid);
                    index++;
                }

            }
            else
            {
                // Shown in place of any rows when there are no payments.
                FeeDetailsStack.Children.Add(new Label
                {
                    Text = "No details available for this fee.",
                });
            }
        }


    }
}
