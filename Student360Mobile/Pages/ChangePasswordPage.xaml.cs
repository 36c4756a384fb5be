/*
 * Lets a user change their password. The button handler checks for a blank entry, then the current
 * password, then that both entries match, then the view model's rules, before SavePassword sends
 * the change through the shared service. A successful reply updates the remembered password,
 * clears the force-change flags on the shared user, and closes the page as a modal or a pushed
 * page, depending on how it was shown.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ChangePasswordPage : ContentPage {
public ChangePasswordPage() {
	InitializeComponent ();
}

protected override void OnAppearing() {
	base.OnAppearing();
    // SavePassword uses IsModal to choose between closing the page as a modal and popping it from
    // the navigation stack.
    vm.IsModal = Navigation.ModalStack.Count > 0;
    // The close button is visible only when the user is being forced to change their password.
    CloseButton.IsVisible = Globals.User.ForceChangePassword;
}

protected override bool OnBackButtonPressed() {
    // Returning true swallows the hardware back button, so the page closes only by saving or
    // through ButtonBack_Clicked.
    return true;
}

async void Button_Clicked(object sender, EventArgs e) {
    if (string.IsNullOrEmpty(vm.PasswordEntryText)) {
        await DisplayAlert(Resx.AppResources.InvalidPassword, "New password cannot be blank.", "OK");
        return;
    }

    if (!vm.ValidateCurrentPassword()) {
        await DisplayAlert(Resx.AppResources.InvalidPassword, Resx.AppResources.IncorrectPassword, "OK");
        return;
    }

    if (vm.PasswordEntryText == vm.PasswordAgainEntryText) {
        if(vm.ValidatePassword())
            await SavePassword(vm.PasswordEntryText);
        else
            await DisplayAlert(Resx.AppResources.InvalidPassword, string.IsNullOrEmpty(vm.ErrorMessage) ? Resx.AppResources.PasswordRequirementsNotMet : vm.ErrorMessage, "OK");
        return;
    }

    await DisplayAlert(Resx.AppResources.InvalidPassword, Resx.AppResources.NonMatchingPasswords, "OK"); 
}

void ButtonBack_Clicked(object sender, EventArgs e) {
    // Replaces the whole page stack with a fresh login page instead of popping this one.
    Application.Current.MainPage = new NavigationPage(new LoginPage("", ""));
}

async Task SavePassword(string password) {
    try {
        UserDialogs.Instance.ShowLoading();

        var response = await Globals.SisService.SaveUserPassword(vm.CurrentPassword, password, vm.UserIsExpired);
        // The reply counts as success when, with quotes stripped and lowercased, it is "success"
        // or "true"; for example, "\"True\"" passes.
        if (!string.IsNullOrEmpty(response) && (response.Replace("\"",  "").ToLower() == "success" || response.Replace("\"",  "").ToLower() == "true")) {
            Helpers.Settings.RememberedPassword = password;

            UserDialogs.Instance.HideLoading();
            Globals.User.ForceChangePassword = false;
            Globals.User.ForceChangeExpiredPass = false;
            vm.UserIsExpired = false;

            if (vm.IsModal) {
                await Navigation.PopModalAsync();
            } else {
                MessagingCenter.Send(this, "PopAsync");
                await Navigation.PopAsync();
            }
        } else {
            UserDialogs.Instance.HideLoading();
            if (string.IsNullOrEmpty(response))
                response = Resx.AppResources.ErrorSavingPassword;
            // Any other non-empty reply is shown to the user as the error text, with its quotes
            // removed.
            await DisplayAlert(Resx.AppResources.Error, response.Replace("\"",  ""), "OK");
        }
    } catch(Exception) {
        // The loading overlay is hidden on every path, including failures, so it never stays on
        // screen.
        UserDialogs.Instance.HideLoading();
        await DisplayAlert(Resx.AppResources.Error, Resx.AppResources.ErrorSavingPassword, "OK");
    }
}
}
