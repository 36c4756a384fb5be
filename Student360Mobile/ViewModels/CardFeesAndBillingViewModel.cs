/*
 * Prepares a fees and billing card from a list of fee rows: the balance, its credit-or-due label,
 * visibility flags and the card color. Only the first fee row feeds the balance values. Two
 * commands publish MessagingCenter messages with this view model as sender: "GO" for the fees page
 * and "PAY" for online payment. A subscriber must register for this sender type and message text
 * to react.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Student360Mobile.Models;
using Xamarin.Forms;

namespace Student360Mobile.ViewModels
{
    public class CardFeesAndBillingViewModel : INotifyPropertyChanged
    {
        double balance;
        StudentSummaryCard card;
        List<CardFeesAndBilling> fees;
        bool hasBalance;
        bool isEnabled;
        bool showSummary;
        bool showDetail;
        bool showOnlinePayment;
        Color color;
        string creditOrDue;
        public double Balance
        {
            get { return balance; }
            set
            {
                balance = value;
                OnPropertyChanged(nameof(Balance));
            }
        }
        public string CreditOrDue
        {
            get { return creditOrDue; }
            set
            {
                creditOrDue = value;
                OnPropertyChanged(nameof(CreditOrDue));
            }
        }
        public StudentSummaryCard Card
        {
            get { return card; }
            set
            {
                card = value;
                OnPropertyChanged(nameof(Card));
            }
        }
        public List<CardFeesAndBilling> Fees
        {
            get { return fees; }
            set
            {
                fees = value;
                OnPropertyChanged(nameof(Fees));
            }
        }
        public bool HasBalance
        {
            get { return hasBalance; }
            set
            {
                hasBalance = value;
                OnPropertyChanged(nameof(HasBalance));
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
        public bool ShowOnlinePayment
        {
            get { return showOnlinePayment; }
            set
            {
                showOnlinePayment = value;
                OnPropertyChanged(nameof(ShowOnlinePayment));
            }
        }
        public ICommand ViewButtonPresed { get; }
        public ICommand OnlinePaymentButtonPressed { get; }
        public Color Color
        {
            get { return color; }
            set
            {
                color = value;
                OnPropertyChanged(nameof(Color));
            }
        }
        public CardFeesAndBillingViewModel() { }

        /// <summary>
        /// Everything runs in one try block. A null list or card throws part-way, the message is
        /// saved through SisService, and properties not yet set keep their defaults.
        /// </summary>
        public CardFeesAndBillingViewModel(List<CardFeesAndBilling> feeParam, StudentSummaryCard cardParam)
        {
            try
            {
                Card = cardParam;
                Fees = feeParam;
                // Neither command checks IsEnabled when it runs. For payment, the button's
                // visibility depends on IsEnabled through ShowOnlinePayment.
                ViewButtonPresed = new Command(() =>
                {
                    GoToFeesAndBilling();
                });
                OnlinePaymentButtonPressed = new Command(() =>
                {
                    GoToOnlinePayment();
                });
                // This reads the card field that the Card setter just filled. Only a Display of
                // exactly "Summary" gives the summary layout.
                ShowSummary = card.Display == "Summary";
                ShowDetail = !ShowSummary;
                IsEnabled = !card.Disabled;
                Color = IsEnabled ? Color.FromHex("#03A9F4") : Color.Gray;
                // Balance starts at zero, so an empty fee list shows 0 and leaves CreditOrDue
                // null.
                Balance = 0.0;
                if (Fees.Count > 0)
                {
                    // A first row whose Code is exactly "No Balance" means there is no balance to
                    // show; rows after the first are never read.
                    HasBalance = Fees[0].Code != "No Balance";
                    Balance = Fees[0].TotalBalance;
                    CreditOrDue = Fees[0].TotalBalanceCreditOrDue;
                }
                else
                {
                    HasBalance = false;
                }
                // The payment button shows only for a UserType of 2, when the district login
                // allows online payment, and when the card is enabled. IsEnabled must already be
                // set above for this to hold.
                ShowOnlinePayment = 
                    Globals.User.UserType == 2 && 
                    Globals.DistrictLogin.ParentPortalShowOnlinePayment && 
                    IsEnabled;
            }
            catch(Exception ex)
            {
                Globals.SisService.SaveErrorToDB("CardFeesAndBillingViewModel", ex.Message);
            }
        }
        void GoToFeesAndBilling()
        {
            MessagingCenter.Send(this, "GO");
        }
        void GoToOnlinePayment()
        {
            MessagingCenter.Send(this, "PAY");
        }
        public new event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
