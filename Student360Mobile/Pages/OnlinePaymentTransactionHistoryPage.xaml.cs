/*
 * Shows a list of online payment transactions from Globals.SisService and opens a detail page for
 * a tapped row. The list loads only on the page's first appearance. While the page is visible, a
 * "NOTC" message from VelneVoService raises an alert.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Student360Mobile.Models;
using Student360Mobile.Resx;
using Student360Mobile.Services;
using Xamarin.Forms;

namespace Student360Mobile.Pages
{
    public partial class OnlinePaymentTransactionHistoryPage : ContentPage
    {
        private List<OnlinePaymentTransactionHistory> _history;
        /// <summary>
        /// Set in the constructor and cleared on first appearance, so coming back from the detail
        /// page does not fetch the list again.
        /// </summary>
        bool _firstTime;

        public OnlinePaymentTransactionHistoryPage()
        {
            InitializeComponent();

            _firstTime = true;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Subscribes on every appearance, before the first-time check. OnDisappearing
            // unsubscribes, so the alert shows only while this page is visible.
            MessagingCenter.Subscribe<VelneVoService>(this, "NOTC", (sender) =>
            {
                DisplayAlert(AppResources.NOTC, AppResources.NOTCMessage, "OK");
            });

            if(!_firstTime)
            {
                return;
            }

            _firstTime = false;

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

            _history = await Globals.SisService.GetOnlinePaymentTransactionHistory();

            Transactions.ItemsSource = _history;

            UserDialogs.Instance.HideLoading();
        }

        private void OnlinePaymentItemTapped(object sender, ItemTappedEventArgs e)
        {
            if(Transactions.SelectedItem == null)
            {
                return;
            }

            OnlinePaymentTransactionHistory item = (OnlinePaymentTransactionHistory)Transactions.SelectedItem;
            // Clearing the selection lets the same row be tapped again.
            Transactions.SelectedItem = null;

            Navigation.PushAsync(new OnlinePaymentTransactionHistoryDetailPage(item));
        }
    }
}
