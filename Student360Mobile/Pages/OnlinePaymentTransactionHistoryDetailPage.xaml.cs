/*
 * Shows one online payment transaction: its summary fields in fixed labels and its detail lines in
 * a grid. The constructor only stores the transaction, and all drawing waits for OnAppearing. The
 * labels are refilled each time the page appears. Grid rows are added only once, tracked by a
 * flag, because DrawGrid appends rows and a second call would duplicate them.
 */
using Student360Mobile.Models;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OnlinePaymentTransactionHistoryDetailPage : ContentPage
    {
        private readonly OnlinePaymentTransactionHistory _transaction;
        /// <summary>
        /// Set after the first DrawGrid call so later appearances don't add the detail rows again.
        /// </summary>
        private bool _gridDrawn;

        public OnlinePaymentTransactionHistoryDetailPage(OnlinePaymentTransactionHistory transaction)
        {
            InitializeComponent();
            _transaction = transaction;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Toolbar items are removed each time the page appears.
            ToolbarItems.Clear();
            
            DrawLabels();
            if (!_gridDrawn)
            {
                DrawGrid();
                _gridDrawn = true;
            }
        }

        private void DrawLabels()
        {
            invoiceLabel.Text = _transaction.Invoice;
            // Twelve-hour time with an AM/PM marker; amounts below use two decimal places.
            dateTimeLabel.Text = _transaction.Date.ToString("MM/dd/yy hh:mm tt");
            parentNameLabel.Text = _transaction.ParentName;
            userLabel.Text = _transaction.UserName;
            depositLabel.Text = _transaction.Deposit.ToString("F2");
            serviceChargeLabel.Text = _transaction.ServiceCharge.ToString("F2");
            transTotalLabel.Text = _transaction.TransactionTotal.ToString("F2");
            statusLabel.Text = _transaction.Status;
        }

        private void DrawGrid()
        {
            // Incremented before use, so the first detail goes into row 1 and row 0 is never
            // written here.
            int rowIndex = 0;
            foreach (OnlinePaymentHistoryDetail onlinePaymentHistoryDetail in _transaction.OnlinePaymentHistoryDetail)
            {
                rowIndex++;
                DetailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                
                // Shades even rows: with three details, rows 1 to 3 are used and only row 2 is
                // shaded. The box is added before the labels so it sits behind them.
                if (rowIndex % 2 == 0)
                {
                    BoxView boxView = new BoxView { Color = Color.Silver, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
                    DetailGrid.Children.Add(boxView, 0, rowIndex);
                    Grid.SetColumnSpan(boxView, 4);
                }

                DetailGrid.Children.Add(new Label { Text = onlinePaymentHistoryDetail.Site, VerticalOptions = LayoutOptions.Center }, 0, rowIndex);
                DetailGrid.Children.Add(new Label { Text = onlinePaymentHistoryDetail.StudentName, VerticalOptions = LayoutOptions.Center }, 1, rowIndex);
                DetailGrid.Children.Add(new Label { Text = onlinePaymentHistoryDetail.AccountDescription, VerticalOptions = LayoutOptions.Center }, 2, rowIndex);
                DetailGrid.Children.Add(new Label { Text = onlinePaymentHistoryDetail.DepositAmount.ToString("F2"), VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.End }, 3, rowIndex);
            }
        }
    }
}
