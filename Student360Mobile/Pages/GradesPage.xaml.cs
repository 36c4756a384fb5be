/*
 * Builds a two-tab payment page, with new deposits and transaction history, and styles it with
 * white selected tabs on a blue bar. The constructor sets up the tabs and an optional home button
 * once. The NOTC alert follows the page's visibility: it is subscribed in OnAppearing and removed
 * in OnDisappearing.
 */
using Forms9Patch;
using Microsoft.AppCenter.Analytics;
using Student360Mobile.Models;
using Student360Mobile.Services;
using System;
using System.Net.Http;
using System.Xml.Serialization;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Student360Mobile.Pages
{
    public partial class OnlinePaymentPage : TabbedPage
    {

        public OnlinePaymentPage()
        {
            // Loads the XAML-defined content before the toolbar item and tabs are added in code.
            InitializeComponent();

            // Only user type 1 gets this button, which pops back to the navigation root.
            if (Globals.User.UserType == 1)
            {
                // Primary order with priority 0 places the button among the primary toolbar items.
                ToolbarItems.Add(new ToolbarItem(Resx.AppResources.Home, "house.png",
                    async () =>
                    {
                        await Navigation.PopToRootAsync();
                    }, ToolbarItemOrder.Primary, 0));
            }

            // Tabs follow the order added, so new deposits opens first.
            Children.Add(new OnlinePaymentNewDepositsPage
            {
                IconImageSource = "onlinepaymenticon.png",
                Title = Resx.AppResources.AccountNewDeposits
            });
            Children.Add(new OnlinePaymentTransactionHistoryPage
            {
                IconImageSource = "mealmenu.png",
                Title = Resx.AppResources.TransactionHistory
            });

            SelectedTabColor = Color.White;
            UnselectedTabColor = IxroliaColors.SelectedMenuBackgroundColor;
            BarBackgroundColor = IxroliaColors.IxroliaBlue;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Alerts on each "NOTC" message from VelneVoService while subscribed; the sender
            // is ignored.
            MessagingCenter.Subscribe<VelneVoService>(this, "NOTC", (sender) =>
            {
                base.DisplayAlert(Resx.AppResources.NOTC, Resx.AppResources.NOTCMessage, "OK");
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Uses the same sender type and message name as the OnAppearing subscription, so
            // alerts fire only while this page is showing.
            MessagingCenter.Unsubscribe<VelneVoService>(this, "NOTC");
        }
    }
}
