/*
 * Runs the parent step of family registration. Each time the page appears, the view model's
 * GetData is started. Next validates the form asynchronously, stores the first formData entry in
 * Globals.FamilyRegistration and calls ParentAlreadyExist with it. A true result shows the email
 * error and stays on the page; otherwise the address page is pushed modally without being awaited.
 * Cancel replaces the whole main page with a fresh login page inside a navigation page, which
 * leaves this flow.
 */
using System;
using System.Linq;
using Xamarin;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using Student360Mobile.Models;
using Student360Mobile.ViewModels;
using Acr.UserDialogs;
using Student360Mobile.Resx;

namespace Student360Mobile.Pages
{
    public partial class RegisterFamilyParent : ContentPage
    {

        public RegisterFamilyParent()
        {
            this.InitializeComponent();
            this.CancelMaterialIcon.Text = "\ue14c";
            this.RightMetarialIcon.Text = "\ue5c8";
            // Globals.FamilyRegistration must already be set when this page is built, since its
            // AyIdentifier forms the year label.
            this.YearLabel.Text = AppResources.AcedemicYear + "- " + Globals.FamilyRegistration.AyIdentifier;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            vm.GetData();
        }

        void CancelButtonClicked(object sender, EventArgs e)
        {
            Application.Current.MainPage = new NavigationPage(new LoginPage("", ""));
        }

        async void NextButtonClicked(object sender, EventArgs e)
        {
            if(await vm.IsValidAsync())
            {
                Globals.FamilyRegistration = vm.formData.FirstOrDefault();
                UserDialogs.Instance.ShowLoading();
                bool isEmailExist = await Globals.SisService.ParentAlreadyExist(Globals.FamilyRegistration);
                UserDialogs.Instance.HideLoading();
                if(isEmailExist)
                {
                    await DisplayAlert(AppResources.Error, AppResources.RegisterFamilyParentEmailError, "OK");
                    return;
                }

                Globals.FamilyRegistration = vm.formData.FirstOrDefault();
                _ = Navigation.PushModalAsync(new RegisterFamilyAdderss());
            }
        }
    }

}
