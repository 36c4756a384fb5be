/*
 * Code-behind for a Xamarin.Forms page that loads its view model's data whenever the page is
 * shown.
 */
using System;
using Student360Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StaffMenuPage : ContentPage {
        public StaffMenuPage() {
            InitializeComponent();
        }

        protected override async void OnAppearing() {
            base.OnAppearing();
            // This runs each time the page appears, so returning to it fetches the data again.
            await viewModel.GetData();
        }
    }
}
