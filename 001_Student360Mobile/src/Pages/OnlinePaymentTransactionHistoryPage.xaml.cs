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
        bool _firstTime;

        public OnlinePaymentTransactionHistoryPage()
        {
            InitializeComponent();

            MessagingCenter.Subscribe<VelneVoService>(this, "NOTC", (sender) =>
            {
                DisplayAlert(AppResources.NOTC, AppResources.NOTCMessage, "OK");
            });

            _firstTime = true;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if(!_firstTime)
            {
                return;
            }

            _firstTime = false;

            await MakePage();
            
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
            Transactions.SelectedItem = null;

            Navigation.PushAsync(new OnlinePaymentTransactionHistoryDetailPage(item));
        }
    }
}
