/*
 * Lets a family user who is registering set a password for the user name passed in, which is shown
 * in a label. The bindings region exposes district login settings from Globals.DistrictLogin. Most
 * of them are combined with the V10 flag: the mixed letters-and-numbers rule applies only when V10
 * is false, and the upper, numeric and special rules only when it is true. On save, the entries
 * are checked, then ValidatePassword applies the rules. A passing password is saved through
 * SaveForgetPassword, a log-on is made, and a login page becomes the app root.
 */
using Acr.UserDialogs;
using Student360Mobile.Resx;
using System;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterFamilyUserInfo : ContentPage
    {
        #region bindings
        public bool PasswordRequiresMixedLettersAndNumbers
        {
            get { return Globals.DistrictLogin.PasswordRequiresMixedLettersAndNumbers && !Globals.DistrictLogin.V10; }
        }
        public bool PreventPasswordReuse
        {
            get { return Globals.DistrictLogin.PreventPasswordReuse; }
        }
        public bool PasswordRequiresUpper
        {
            get { return Globals.DistrictLogin.PasswordRequiresUpper && Globals.DistrictLogin.V10; }
        }
        public bool PasswordRequiresNumeric
        {
            get { return Globals.DistrictLogin.PasswordRequiresNumeric && Globals.DistrictLogin.V10; }
        }
        public bool PasswordRequiresSpecial
        {
            get { return Globals.DistrictLogin.PasswordRequiresSpecial && Globals.DistrictLogin.V10; }
        }
        public bool PreventEqualPassUserName
        {
            get { return Globals.DistrictLogin.PreventEqualPassUserName; }
        }
        public bool EnablePasswordComplexity
        {
            get { return Globals.DistrictLogin.EnablePasswordComplexity; }
        }
        public bool IsV9
        {
            get { return !Globals.DistrictLogin.V10; }
        }
        public int MinimumPasswordLength
        {
            get { return Globals.DistrictLogin.MinimumPasswordLength; }
        }

        #endregion bindings

        /// <summary>
        /// Holds the message from the last ValidatePassword failure; empty means the generic
        /// requirements message is shown instead.
        /// </summary>
        private string ErrorMessage = "";

        public RegisterFamilyUserInfo(string UserName)
        {
            InitializeComponent();

            SaveMaterialIcon.Text = "\uE5CA";

            UserNameLabel.Text = UserName;
            // Wraps the first resource text in B tags and appends the second after a space, so the
            // label text mixes bold and plain parts.
            RegisterFamilyUserInfoMsg2_3.Text = "<B>" + AppResources.RegisterFamilyUserInfoMsg2 + "</B> " + AppResources.RegisterFamilyUserInfoMsg3;
        }

        async void SaveButtonClicked(object sender, EventArgs e)
        {
            // These checks run before ValidatePassword, so it can read PasswordText.Text without
            // meeting null or empty text.
            if (string.IsNullOrEmpty(PasswordText.Text) || string.IsNullOrEmpty(ReEnterPasswordText.Text))
            {
                await DisplayAlert(AppResources.InvalidPassword, AppResources.NewPasswordNotBlank, "OK");
                return;
            }

            if (PasswordText.Text != ReEnterPasswordText.Text)
            {
                await DisplayAlert(AppResources.InvalidPassword, AppResources.NonMatchingPasswords, "OK");
                return;
            }
            if(!Utilities.EmailValidation(UserNameLabel.Text))
            {
                await DisplayAlert(AppResources.Error, AppResources.InvalidEmail, "OK");
                return;
            }
            if (ValidatePassword())
            {

                UserDialogs.Instance.ShowLoading(null);

                await Globals.SisService.SaveForgetPassword(PasswordText.Text, UserNameLabel.Text);

                Globals.FamilyRegistration = null;

                Token.Login = await Globals.SisService.LogOn(UserNameLabel.Text, PasswordText.Text, 2);


                Globals.RegisterNewFamily = true;

                UserDialogs.Instance.HideLoading();

                // Replacing MainPage with a new NavigationPage leaves the registration pages
                // behind; the login page receives the same user name and password.
                Application.Current.MainPage = new NavigationPage(new LoginPage(UserNameLabel.Text, PasswordText.Text));
            }
            else
            {
                // An empty ErrorMessage, as the upper-case and numeric checks leave it, falls back
                // to PasswordRequirementsNotMet.
                await DisplayAlert(AppResources.InvalidPassword, string.IsNullOrEmpty(ErrorMessage) ? AppResources.PasswordRequirementsNotMet : ErrorMessage, "OK");
            }
        }

        /// <summary>
        /// Applies the rules in a fixed order and stops at the first failure, setting ErrorMessage
        /// only where a specific text exists.
        /// </summary>
        public bool ValidatePassword()
        {
            ErrorMessage = "";

            // Upper-casing first lets lowercase letters count: "abc1" becomes "ABC1" and passes,
            // while "abcd" has no digit and fails.
            if (PasswordRequiresMixedLettersAndNumbers && !Regex.IsMatch(PasswordText.Text.ToUpper(), @"^(?=.*[A-Z])(?=.*[0-9])"))
            {
                ErrorMessage = AppResources.PasswordRequiresMixedLettersAndNumbers;
                return false;
            }

            if (PasswordRequiresUpper && !Regex.IsMatch(PasswordText.Text, @"^(?=.*[A-Z])"))
            {
                return false;
            }

            if (PasswordRequiresNumeric && !Regex.IsMatch(PasswordText.Text, @"^(?=.*[0-9])"))
            {
                return false;
            }

            // Any character other than a digit or an ASCII letter counts as special, so "abc1!"
            // passes and "abc1" fails.
            if (PasswordRequiresSpecial && !Regex.IsMatch(PasswordText.Text, @"^(?=.*[^\da-zA-Z])"))
            {
                ErrorMessage = AppResources.PasswordRequiresSpecial;
                return false;
            }

            // A minimum of zero or less turns the length check off; with a minimum of 8, "abc1"
            // fails and "$$" in the message becomes "8".
            if (MinimumPasswordLength > 0 && PasswordText.Text.Length < MinimumPasswordLength)
            {
                ErrorMessage = AppResources.PasswordLengthMessage.Replace("$$", MinimumPasswordLength.ToString());
                return false;
            }

                return true;
        }
    }
}
