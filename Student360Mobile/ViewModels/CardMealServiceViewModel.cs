/*
 * Turns a meal service account and a summary card into bindable values: balance, charges,
 * deposits, rollover, a display text for the balance, visibility flags and a card color. The
 * constructor copies the numbers and derives the rest once. Two commands publish MessagingCenter
 * messages with this view model as sender: "PAY" for online payment and "GO" for the meal service
 * page. Only the "GO" command checks IsEnabled when it runs.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Student360Mobile.Models;
using Xamarin.Forms;

namespace Student360Mobile.ViewModels
{
    public class CardMealServiceViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        double balance;
        double charges;
        double deposits;
        double rollover;
        bool showOnlinePaymentButton;
        bool showDetail;
        bool showSummary;
        bool isEnabled;
        Color cardColor;
        string balanceText;
        public double Balance
        {
            get { return balance; }
            set
            {
                balance = value;
                OnPropertyChanged(nameof(Balance));
            }
        }
        public Color Color
        {
            get { return cardColor; }
            set
            {
                cardColor = value;
                OnPropertyChanged(nameof(Color));
            }
        }
        public double Charges
        {
            get { return charges; }
            set
            {
                charges = value;
                OnPropertyChanged(nameof(Charges));
            }
        }

        public double Deposits
        {
            get { return deposits; }
            set
            {
                deposits = value;
                OnPropertyChanged(nameof(Deposits));
            }
        }
        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                OnPropertyChanged(nameof(IsEnabled));
            }
        }
        public double Rollover
        {
            get { return rollover; }
            set
            {
                rollover = value;
                OnPropertyChanged(nameof(Rollover));
            }
        }
        public bool ShowOnlinePaymentButton
        {
            get { return showOnlinePaymentButton; }
            set
            {
                showOnlinePaymentButton = value;
                OnPropertyChanged(nameof(ShowOnlinePaymentButton));
            }
        }
        public bool ShowDetail
        {
            get { return showDetail; }
            set
            {
                showDetail = value;
                OnPropertyChanged(nameof(ShowDetail));
            }
        }
        public bool ShowSummary
        {
            get { return showSummary; }
            set
            {
                showSummary = value;
                OnPropertyChanged(nameof(ShowSummary));
            }
        }
        public ICommand GoToOnlinePayment { get; protected set; }

        public ICommand GoToMealService { get; protected set; }
        public string BalanceText
        {
            get { return balanceText; }
            set
            {
                balanceText = value;
                OnPropertyChanged(nameof(BalanceText));
            }
        }

        public CardMealServiceViewModel() { }
        /// <summary>
        /// All steps share one try block. A null service or card throws, the message is saved
        /// through SisService, and the remaining properties keep their defaults.
        /// </summary>
        public CardMealServiceViewModel(CardMealService service, StudentSummaryCard card)
        {
            try
            {
                Balance = service.Balance;
                Charges = service.Charges;
                Deposits = service.Deposits;
                Rollover = service.Rollover_Balance;

                // A negative balance is shown as a positive currency amount followed by the
                // localized overdrawn word. With en-US culture, -12.5 becomes "$12.50" plus that
                // word, while 0 gives "$0.00" with no suffix; "C" formats with the current
                // culture.
                BalanceText = service.Balance >= 0 ? service.Balance.ToString("C") : $"{(service.Balance * -1).ToString("C")} {Resx.AppResources.Overdrawn}";

                GoToOnlinePayment = new Command(() =>
                {
                    OnlinePay();
                });
                // The command is built before IsEnabled is set, which is fine because IsEnabled is
                // read only when the command executes.
                GoToMealService = new Command(() =>
                {
                    if(IsEnabled)
                    {
                        MealService();
                    }
                });
                IsEnabled = !card.Disabled;
                Color = IsEnabled ? Color.FromHex("#2196F3") : Color.Gray;
                
                // Only a Display of exactly "Detail" gives the detail layout; any other value,
                // null included, gives the summary.
                ShowDetail = card.Display == "Detail";
                ShowSummary = !ShowDetail;
                // The button is shown only when the UserType is 2, the district login allows
                // online payment and the card is enabled. IsEnabled is set above, so it already
                // holds its final value here.
                ShowOnlinePaymentButton = 
                    Globals.User.UserType == 2 && 
                    Globals.DistrictLogin.ParentPortalShowOnlinePayment && 
                    IsEnabled;
            }
            catch(Exception ex)
            {
                Globals.SisService.SaveErrorToDB("CardMealServiceViewModel", ex.Message);
            }
        }
        void OnlinePay()
        {
            MessagingCenter.Send(this, "PAY");
        }

        void MealService()
        {
            MessagingCenter.Send(this, "GO");
        }

        void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
