/*
 * Shows a localized alert whenever a VelneVoService instance sends a "NOTC" message, but only
 * while this page is on screen. OnAppearing subscribes and OnDisappearing removes that
 * subscription.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Student360Mobile.ViewModels;
using Student360Mobile.Services;
using Xamarin.Essentials;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeEmailPage : ContentPage
    {
        public ChangeEmailPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Only "NOTC" messages sent by a VelneVoService instance reach this handler.
            MessagingCenter.Subscribe<VelneVoService>(this, "NOTC", (sender) =>
            {

                // The handler does not await the alert.
                DisplayAlert(Resx.AppResources.NOTC, Resx.AppResources.NOTCMessage, "OK");
            });
        }

        protected override void OnDisappearing()
        {
            // Without this, the page would keep receiving "NOTC" after it is hidden.
            MessagingCenter.Unsubscribe<VelneVoService>(this, "NOTC");

            base.OnDisappearing();
        }
    }
}
