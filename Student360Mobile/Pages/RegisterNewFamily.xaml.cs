/*
 * Drives a multi-step new-family registration wizard on one ContentPage. Several layouts share the
 * page, and MakePage shows at most one of them according to PageNo, setting its title and captions
 * from AppResources. Tap handlers change PageNo and call MakePage again. Language selection (1)
 * leads to the information message (2), which branches to entering an existing code (21) or
 * entering an email (3); a successful email request with codes enabled moves on to code entry (4).
 * Verified registrations go through RedirectToRegistration, which loads lookups into Globals and
 * opens the parent registration page modally.
 */
using System;
namespace Student360Mobile.Pages
{
    using Acr.UserDialogs;
    using Interfaces;
    using Models;
    using Resx;
    using System.Globalization;
    using System.Linq;
    using System.Net.Http;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterNewFamily : ContentPage
    {
        private string Email;
        private string Code;
        /// <summary>
        /// This field hides the inherited Page.IsBusy, so it serves only as the re-entry guard that
        /// the tap handlers check and set.
        /// </summary>
        private bool IsBusy = false;
        /// <summary>
        /// Current wizard step: 1 language, 2 message, 21 existing code, 3 email entry, 4 code
        /// entry, and 10 redirect using Email and Code.
        /// </summary>
        int PageNo = 1;
        /// <summary>
        /// Language id sent to the service. Choosing Spanish sets it to 3 and French sets it to 2.
        /// Nothing resets it to 1, so it keeps its last value if English is chosen later.
        /// </summary>
        int languageId = 1;
        public RegisterNewFamily()
        {
            InitializeComponent();
            PageNo = 1;
        }
        /// <summary>
        /// The current step is rebuilt each time the page appears. The step comes from PageNo,
        /// which the constructor sets to 1.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            MakePage();
        }
        /// <summary>
        /// Every step layout and ProceedNext are hidden first, so only the layout chosen in the
        /// switch stays visible. This also clears IsBusy.
        /// </summary>
        private async void MakePage()
        {
            IsBusy = false;
            SelectLanguagePage.IsVisible = false;
            RegisterMessagePage.IsVisible = false;
            RegistrationEmailPage.IsVisible = false;
            AlreadyHaveCodePage.IsVisible = false;
            RegistrationCodeVerify.IsVisible = false;
            ProceedNext.IsVisible = false;
            switch (PageNo)
            {
                case 1:
                    SelectLanguagePage.IsVisible = true;
                    this.Title = "Select Language";
                    SelectLanguagePage_NextMetarial.Text = "\uE5C8";
                    CancelMaterialIconP1.Text = "\uE5CD";
                    SelectLanguagePage_NextLabel.Text = AppResources.Next;
                    CancelMaterialLabel.Text = AppResources.Cancel;
                    
                    // French is offered only when the district login reports V10; otherwise its
                    // radio button and label are hidden.
                    if (Globals.DistrictLogin.V10==false)
                    {
                        radFrench.IsVisible = false;
                        lblFrench.IsVisible = false;
                    }
                    break;
                case 2:
                    RegisterMessagePage.IsVisible = true;
                    // The "already have a code" link shows only in districts with
                    // self-registration codes enabled.
                    lblAlreadyHavecode.IsVisible = Globals.DistrictLogin.EnableSelfRegistrationCode;
                    RegisterMessagePage_BackMetarialIcon.Text = "\uE5C4";
                    RegisterMessagePage_RightMetarialIcon.Text = "\uE5C8";
                    RegisterMessagePage_CancelMaterialIcon.Text = "\uE5CD";
                    this.Title = AppResources.RegisterNewFamily;
                    lblMessage1.Text = AppResources.RegisterNewFamilyAlertMsg1;
                    lblMessage2.Text = AppResources.RegisterNewFamilyAlertMsg2;
                    lblAlreadyHavecode.Text = AppResources.AlreadyHaveCode;
                    RegisterMessagePage_BackLabel.Text = AppResources.Previous;
                    RegisterMessagePage_RightMaterialLabel.Text = AppResources.Next;
                    RegisterMessagePage_CancelMaterialLabel.Text = AppResources.Cancel;
                    // Clearing these entries means returning to step 2 discards anything typed
                    // earlier on steps 21 and 4.
                    RegistrationCodeVerify_EnterCode.Text = "";
                    RegistrationCodeVerify_EnterCode.Text = "";
                    AlreadyHaveCodePage_EmailEntryBox.Text = "";
                    AlreadyHaveCodePage_EntryCode.Text = "";
                    break;
                case 21:
                    AlreadyHaveCodePage.IsVisible = true;
                    this.Title = "Already Have a Code";
                    AlreadyHaveCodePage_NextMetarialIcon.Text = "\uE5CA";
                    AlreadyHaveCodePage_CancelMaterialIcon.Text = "\uE5CD";
                    AlreadyHaveCodePage_MessageEmailLabel.Text = "Enter the email address to which the code was sent and the code";
                    AlreadyHaveCodePage_EmailEntryBox.Placeholder = AppResources.EmailAddress + " *";
                    AlreadyHaveCodePage_labelCode.Text = "";
                    AlreadyHaveCodePage_EntryCode.Placeholder = AppResources.Code + " *";
                    AlreadyHaveCodePage_NextMaterialLabel.Text = AppResources.Submit;
                    AlreadyHaveCodePage_CancelMaterialLabel.Text = AppResources.Cancel;
                    break;
                case 3:
                    RegistrationEmailPage.IsVisible = true;
                    this.Title = AppResources.RegisterNewFamily;
                    RegistrationEmailPage_TitleLabel.Text = AppResources.Step + " 1 " + AppResources.Of + " 5";
                    RegistrationEmailPage_PreviousMetarialIcon.Text = "\uE5C4";
                    RegistrationEmailPage_NextMetarialIcon.Text = "\uE5C8";
                    RegistrationEmailPage_CancelMaterialIcon.Text = "\uE5CD";
                    RegistrationEmailPage_Messagelabel.Text = AppResources.RegisterNewFamilyEmailMsg;
                    RegistrationEmailPage_EmailEntry.Placeholder = AppResources.EmailAddress;
                    RegistrationEmailPage_PreviousMaterialLabel.Text = AppResources.Previous;
                    RegistrationEmailPage_NextMaterialLabel.Text = AppResources.Next;
                    RegistrationEmailPage_CancelMaterialLabel.Text = AppResources.Cancel;
                    break;
                case 4:
                    RegistrationCodeVerify.IsVisible = true;

                    RegistrationCodeVerify_LeftMetarialIcon.Text = "\uE5C4";
                    RegistrationCodeVerify_RightMetarialIcon.Text = "\uE5C8";
                    RegistrationCodeVerify_CancelMaterialIcon.Text = "\uE5CD";
                    this.Title = "Email Sent";
                    // This echoes the address typed on step 3. VerifyCode later reads the same
                    // entry, which keeps its value until Next on step 2 empties it.
                    RegistrationCodeVerify_MessageLabel1.Text = AppResources.EmailSentTo + " " + RegistrationEmailPage_EmailEntry.Text;
                    RegistrationCodeVerify_MessageLabel2.Text = AppResources.EmailSentToMsg2;
                    RegistrationCodeVerify_EnterCode.Placeholder = AppResources.Code;
                    RegistrationCodeVerify_LeftMaterialLabel.Text = AppResources.Previous;
                    RegistrationCodeVerify_RightMaterialLabel.Text = AppResources.Next;
                    RegistrationCodeVerify_CancelMaterialLabel.Text = AppResources.Cancel;
                    break;
                case 10:
                    // Step 10 shows no layout. It continues to registration only when both Email
                    // and Code hold text; otherwise every layout stays hidden.
                    if (!string.IsNullOrEmpty(Email) & !string.IsNullOrEmpty(Code))
                    {
                        await RedirectToRegistration();
                    }
                    break;
            }
        }
        /// <summary>
        /// Continues a verified registration. It loads school years, picks a year or asks the user
        /// for one, loads relationship and family-data-field lookups into Globals, then opens
        /// RegisterFamilyParent modally. Without a record whose Id is positive, it shows a retry
        /// alert and returns to step 2. It returns true on every path.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> RedirectToRegistration()
        {
            {
                IsBusy = false;
                Globals.RegisterNewFamily = true;
                UserDialogs.Instance.ShowLoading(null);
                System.Threading.Tasks.Task<System.Collections.Generic.List<Models.Year>> yearsTask = Globals.SisService.GetORYears();
                // WhenAll over a single task simply waits for it; the result is then read from the
                // completed task.
                await System.Threading.Tasks.Task.WhenAll(yearsTask);
                Globals.YearList = await yearsTask;

                if (Globals.FamilyRegistration != null && Globals.FamilyRegistration.Id > 0)
                {
                    // With several years the user picks from an action sheet. V10 districts list
                    // AYIdentifier and others list Description, and the same field is matched back
                    // to find the chosen Year.
                    if (Globals.YearList.Count > 1)
                    {
                        System.Collections.Generic.List<string> Source = new System.Collections.Generic.List<string>();
                        foreach (var item in Globals.YearList)
                        {
                            Source.Add(Globals.DistrictLogin.V10 ? item.AYIdentifier : item.Description);
                        }

                        string yearChoice = await this.DisplayActionSheet("For which year do you want to register students?", "Cancel", null, Source.ToArray()).ConfigureAwait(true);

                        // Cancel or dismissing the sheet gives a value that matches no year. That
                        // case hides the loading dialog and returns to step 2.
                        if (Globals.YearList.Where(o => (Globals.DistrictLogin.V10 && o.AYIdentifier == yearChoice) || (!Globals.DistrictLogin.V10 && o.Description == yearChoice)).Any())
                        {
                            Year year = Globals.YearList.Where(o => (Globals.DistrictLogin.V10 && o.AYIdentifier == yearChoice) || (!Globals.DistrictLogin.V10 && o.Description == yearChoice)).FirstOrDefault();
                            // A year already on the registration record is kept. The chosen year,
                            // both identifier and Id, is applied only when AyIdentifier is empty.
                            if (string.IsNullOrEmpty(Globals.FamilyRegistration.AyIdentifier))
                            {
                                Globals.FamilyRegistration.AyIdentifier = !Globals.DistrictLogin.V10 ? year.Description : year.AYIdentifier;
                                Globals.FamilyRegistration.YearId = year.Id;
                            }
                        }
                        else
                        {
                            UserDialogs.Instance.HideLoading();
                            PageNo = 2;
                            MakePage();
                            return true;
                        }
                    }
                    else if (Globals.YearList.Count > 0)
                    {
                        Globals.FamilyRegistration.AyIdentifier = !Globals.DistrictLogin.V10 ? Globals.YearList.FirstOrDefault().Description : Globals.YearList.FirstOrDefault().AYIdentifier;
                        Globals.FamilyRegistration.YearId = Globals.YearList.FirstOrDefault().Id;
                    }
                    // Navigation happens only with a positive YearId. Otherwise the loading dialog
                    // is hidden and the current step stays on screen with no message.
                    if (Globals.FamilyRegistration.YearId > 0)
                    {
                        // Relationships are fetched only when the record has none yet. The item
                        // whose Id, as a string, equals ParentType is preselected, and none is set
                        // when no Id matches.
                        if (Globals.FamilyRegistration.RelationshipList == null)
                        {
                            var relationshipData = await Globals.SisService.GetRelationshipLookup(Globals.FamilyRegistration.AyIdentifier, false);
                            Globals.FamilyRegistration.RelationshipList = relationshipData;
                            if (relationshipData.Where(o => o.Id.ToString() == Globals.FamilyRegistration.ParentType).Any())
                            {
                                Globals.FamilyRegistration.RelationshipItem = relationshipData.Where(o => o.Id.ToString() == Globals.FamilyRegistration.ParentType).FirstOrDefault();
                            }
                        }

                        System.Threading.Tasks.Task<System.Collections.Generic.List<FamilyDataFields>> familyDataTask = Globals.SisService.GetFamilyDataFields(false);
                        await System.Threading.Tasks.Task.WhenAll(familyDataTask);
                        Globals.FamilyDataFieldsList = await familyDataTask;
                        // The push is discarded rather than awaited, so the loading dialog is
                        // hidden and true is returned while the modal page opens.
                        _ = Navigation.PushModalAsync(new RegisterFamilyParent());
                    }

                }
                else
                {
                    await this.DisplayAlert(AppResources.Error, "Please Retry.", AppResources.Close);
                    PageNo = 2;
                    MakePage();
                }
                UserDialogs.Instance.HideLoading();
                return true;
            }
        }
        /// <summary>
        /// Replaces the whole navigation stack with a new login page, leaving the wizard.
        /// </summary>
        private void RedirectToHomePage_Tapped(object sender, EventArgs e)
        {
            Application.Current.MainPage = new NavigationPage(new LoginPage("", ""));
        }

        /// <summary>
        /// Only UserLanguage is reset here. AppResources.Culture and languageId keep the earlier
        /// choice until Next on step 1 is tapped again.
        /// </summary>
        private void RegisterMessagePage_BackTapped(object sender, EventArgs e)
        {
            Globals.UserLanguage = "en";
            PageNo = 1;
            MakePage();
        }

        /// <summary>
        /// English is the default, and Spanish or French overrides it; if both radios report
        /// checked, French wins because it is tested last. The culture goes both to the platform
        /// ILocalize service and to AppResources, so the step-2 captions that MakePage sets use the
        /// chosen language.
        /// </summary>
        private void SelectLanguagePage_NextTapped(object sender, EventArgs e)
        {
            Globals.UserLanguage = "en";
            var ci = new CultureInfo("en-US");
            if (radSpanish.IsChecked)
            {
                Globals.UserLanguage = "es";
                languageId = 3;
                ci = new CultureInfo("es-ES");
            }
            if (radFrench.IsChecked)
            {
                Globals.UserLanguage = "fr";
                languageId = 2;
                ci = new CultureInfo("fr-FR");
            }
            DependencyService.Get<ILocalize>().SetLocale(ci);
            AppResources.Culture = ci;
            PageNo = 2;
            MakePage();
        }
        /// <summary>
        /// The message label and email box are cleared before step 21 is drawn; MakePage then
        /// refills the label text.
        /// </summary>
        private void OnAlreadyHaveCodeTapped(object sender, EventArgs e)
        {
            PageNo = 21;
            AlreadyHaveCodePage_MessageEmailLabel.Text = "";
            AlreadyHaveCodePage_EmailEntryBox.Text = "";
            MakePage();
        }

        /// <summary>
        /// The email entry is emptied so step 3 starts blank and its Text is non-null for the Trim
        /// in the Next handler.
        /// </summary>
        private void RegisterMessagePage_NextTapped(object sender, EventArgs e)
        {
            PageNo = 3;
            RegistrationEmailPage_EmailEntry.Text = "";
            MakePage();
        }

        /// <summary>
        /// Checks the email, asks the service to register it with languageId, and branches on the
        /// returned status text. An empty string means the email went out: with codes enabled the
        /// user goes to code entry (4); otherwise the user is told to use the link and sent to
        /// login. Any other reply leaves the user on step 3 with no message.
        /// </summary>
        private async void RegistrationEmailPage_Next_Tapped(object sender, EventArgs e)
        {
            if(IsBusy)
            {
                return;
            }
            IsBusy = true;
            
            // Trim is called on Text directly, so the entry must hold a non-null value here.
            if (string.IsNullOrEmpty(RegistrationEmailPage_EmailEntry.Text.Trim()) || !Utilities.EmailValidation(RegistrationEmailPage_EmailEntry.Text))
            {
                await this.DisplayAlert(AppResources.Error, AppResources.InvalidEmail, AppResources.Close);
            }
            else
            {
                UserDialogs.Instance.ShowLoading();
                string response = await Globals.SisService.RegisterParent(RegistrationEmailPage_EmailEntry.Text, languageId);
                UserDialogs.Instance.HideLoading();
                if (response == "Link Already Sent")
                {
                    // Despite the names, yeslabel is the alert title and nolabel is its message.
                    // Both texts depend on whether the district uses codes or links.
                    string yeslabel = Globals.DistrictLogin.EnableSelfRegistrationCode ? "Code Already Sent" : AppResources.RegisterNewFamilyLinkSent;
                    string nolabel = Globals.DistrictLogin.EnableSelfRegistrationCode ? "A Verification Code for accessing the New Family Registration page was already emailed to this address. \n \n Do you want to have the verification sent again?" : AppResources.RegisterNewFamilyLinkMsg1 + " \n \n " + AppResources.RegisterNewFamilyLinkMsg2;
                    bool yes = await this.DisplayAlert(yeslabel, nolabel, AppResources.Yes, AppResources.No);
                    if (yes)
                    {
                        yes = await SendRegisterParentEmail(RegistrationEmailPage_EmailEntry.Text, true);
                    }
                    // Only a confirmed, successful resend in a code-enabled district moves on to
                    // code entry. Declining, a failed resend, or link mode all return to login.
                    if (yes && Globals.DistrictLogin.EnableSelfRegistrationCode)
                    {
                        PageNo = 4;
                        MakePage();
                    }
                    else
                    {
                        RedirectToHomePage_Tapped(null, null);
                    }
                }
                else if (response == "Login Exists")
                {
                    await this.DisplayAlert(AppResources.RegisterNewFamilyLoginExist, AppResources.RegisterNewFamilyLoginExistMsg1 + "\n \n" + AppResources.RegisterNewFamilyLoginExistMsg2, AppResources.Close);
                }
                else if (response == "Duplicate Email Address")
                {
                    await this.DisplayAlert(AppResources.RegisterNewFamilyDuplicateFam, AppResources.RegisterNewFamilyDuplicateFam1 + "\n \n" + AppResources.RegisterNewFamilyDuplicateFam2, AppResources.Close);
                }
                else if (response == "Message not sent")
                {
                    await this.DisplayAlert(AppResources.EmailNotSent, AppResources.RegisterNewFamilyEmailError, AppResources.Close);
                }
                else if (response == "" && Globals.DistrictLogin.EnableSelfRegistrationCode)
                {
                    PageNo = 4;
                    MakePage();
                }
                else if (response == "" && !Globals.DistrictLogin.EnableSelfRegistrationCode)
                {
                    await this.DisplayAlert("Email Sent","An email has been sent to " + RegistrationEmailPage_EmailEntry.Text + "\n\nPlease use the link in the email to proceed to the next step.","OK");
                    RedirectToHomePage_Tapped(null, null);
                }
           
            }
            IsBusy = false;
        }

        /// <summary>
        /// Both entries are trimmed, so their Text must be non-null; step 2 and
        /// OnAlreadyHaveCodeTapped set them to empty first. VerifyCode shows its own alerts for
        /// each outcome.
        /// </summary>
        private async void AlreadyHaveCodePage_NextTapped(object sender, EventArgs e)
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            if (AlreadyHaveCodePage_EntryCode.Text.Trim() == "" || AlreadyHaveCodePage_EmailEntryBox.Text.Trim() == "")
            {
                await DisplayAlert(AppResources.Required, AppResources.AllFieldsRequired, AppResources.Close);
            }
            else
            {
                await VerifyCode(AlreadyHaveCodePage_EmailEntryBox.Text, AlreadyHaveCodePage_EntryCode.Text);
            }
            IsBusy = false;
        }
    }
}
