/*
 * Handles the verification-code step of family registration. The Next handler checks that a code
 * was typed, then passes it with the address from the email-entry step to VerifyCode. VerifyCode
 * asks the SIS service for the matching registration record and branches on its Id. A valid record
 * is stored in Globals.FamilyRegistration before RedirectToRegistration continues the flow. An
 * expired code offers a resend through SendRegisterParentEmail, and a declined or failed resend
 * sends the page back to step 2 through PageNo and MakePage.
 */
using Acr.UserDialogs;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Student360Mobile.CustomControls;
using Student360Mobile.Models;
using Student360Mobile.Resx;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    public partial class RegisterNewFamily : ContentPage
    {
        private async void RegistrationCodeVerify_Next_Tapped(object sender, EventArgs e)
        {
            // IsBusy is cleared only after the alert or the verification has finished, so taps
            // made during either await are ignored.
            if (IsBusy) return; IsBusy = true;
            if (string.IsNullOrWhiteSpace(RegistrationCodeVerify_EnterCode.Text))
            {
                await this.DisplayAlert(AppResources.Required, AppResources.AllFieldsRequired, AppResources.Close);
            }
            else
            {
                await VerifyCode(RegistrationEmailPage_EmailEntry.Text, RegistrationCodeVerify_EnterCode.Text);
            }
            IsBusy = false;
        }

        /// <summary>
        /// The service signals its result through Id: -1 means the code does not match the email,
        /// -2 means it expired, and a positive Id is a usable registration. Any other Id, such as 0
        /// or below -2, falls through with no message. The method returns true on every path, so
        /// callers cannot tell the outcomes apart from its result.
        /// </summary>
        private async Task<bool> VerifyCode(string EmailAddress, string CodeEntered)
        {
            UserDialogs.Instance.ShowLoading();
            FamilyRegistrationDTO checkData = await Globals.SisService.GetRegisterParentInfo(EmailAddress, CodeEntered);
            UserDialogs.Instance.HideLoading();
            if (checkData.Id == -1)
            {
                await this.DisplayAlert("Invalid Email/Code Combination", "The code provided is not associated with this email address.", AppResources.Close);
            }
            else if (checkData.Id == -2)
            // Expired Code
            {
                bool emailsent = await this.DisplayAlert("Expired Code", 
                            "The code you entered has expired.\nWould you like to have a new code sent to " + Email, 
                            "Yes", "No");
                // emailsent is reused here. Answering No leaves it false, and Yes replaces it with
                // the resend result, so both a declined offer and a failed send drop the user back
                // to the step-2 message page.
                if (emailsent) { emailsent = await SendRegisterParentEmail(EmailAddress, true); }
                if (!emailsent)
                {
                    PageNo = 2;
                    MakePage();
                }
            }
            else if (checkData.Id > 0)
            {
                // The record is stored globally because RedirectToRegistration reads it from
                // Globals instead of taking a parameter.
                Globals.FamilyRegistration = checkData;
                RedirectToRegistration();
            }
            return true;
        }

        /// <summary>
        /// Resends the registration email in the language chosen on the first page (languageId) and
        /// returns the service's success flag. A failure always shows an error alert. A success
        /// alert appears only when displaySuccessMessage is true.
        /// </summary>
        private async Task<bool> SendRegisterParentEmail(string EmailAddress, bool displaySuccessMessage = false)
        {
            UserDialogs.Instance.ShowLoading();
            bool emailsent = await Globals.SisService.SendRegisterParentEmail(EmailAddress, languageId);
            UserDialogs.Instance.HideLoading();
            if (!emailsent)
            {
                await this.DisplayAlert(AppResources.EmailNotSent, AppResources.RegisterNewFamilyEmailError,
                        AppResources.Close);
            }
            else if (displaySuccessMessage)
            {
                string emailstring = "An email has been sent to " + EmailAddress;
                // When self-registration codes are enabled the user types a code, so the link
                // instruction is left off. Otherwise the user must follow the emailed link.
                emailstring += Globals.DistrictLogin.EnableSelfRegistrationCode ? "" : 
                                        "\n\nPlease use the link in the email to proceed to the next step.";
                await this.DisplayAlert("Email Sent", emailstring, "OK");
            }
            return emailsent;
        }
    }
}
