/*
 * Drives one step of a family registration flow: it collects home and mailing address data, checks
 * it, saves it and moves on to the student step. On appearing, it loads dropdown data and then
 * form data through vm while a loading dialog shows, and InitialLoad lets handlers tell that setup
 * apart from user edits. IsValidData gates the Next button. Next then copies picker selections
 * into Globals.FamilyRegistration, saves it through Globals.SisService and pushes
 * RegisterFamilyStudent modally. Many branches depend on Globals.DistrictLogin.V10: when it is
 * set, only the phone check applies, and label asterisks follow the mailing PO box number instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Student360Mobile.Models;
using Student360Mobile.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Student360Mobile.Pages
{
    public partial class RegisterFamilyAdderss : ContentPage
    {
        /// <summary>
        /// Set only by the mailing-address switch handler, and only once the initial load has
        /// finished.
        /// </summary>
        bool IsDirty;
        #region Constructor
        public RegisterFamilyAdderss()
        {
            InitializeComponent();
            // Reads AyIdentifier from Globals.FamilyRegistration, so that object must already be
            // assigned before this page is constructed.
            YearLabel.Text = Resx.AppResources.AcedemicYear + "- " + Globals.FamilyRegistration.AyIdentifier;
        }

        #endregion

        /// <summary>
        /// True while the page loads its data. Handlers check it so that values set during binding
        /// are not treated as user edits.
        /// </summary>
        bool InitialLoad = true;

        #region overrides
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Reset on every appearance, because returning to this page from a modal page reloads
            // the form again.
            InitialLoad = true;
            // Icon labels get their text from single characters built from code points.
            LeftMetarialIcon.Text = (char)0xE5C4 + "";
            RightMetarialIcon.Text = (char)0xE5C8 + "";
            CancelMaterialIcon.Text = (char)0xE14C + "";
            RightMetarialIcon.TextColor = Color.Orange;
            // Awaited so that InitialLoad stays true until the dropdowns and form data are in
            // place.
            await MakePage();
            InitialLoad = false;
        }
        #endregion

        #region Validation

        /// <summary>
        /// Returns true only when every applicable check passes, and shows at most one alert. The
        /// home phone format check runs first; if it fails, the alert lists only the phones and no
        /// other check runs. Otherwise, when V10 is false, the format, required-address and
        /// mailing-address sections each append their own text to one message. Example: with
        /// RequireStreet and RequireCity set and both fields empty, the message is the Required
        /// text, two newlines, then a tab before Street and a tab before City.
        /// </summary>
        public async Task<bool> IsValidData()
        {
            bool IsValid = true;
            string RequiredColumns = string.Empty;
            string ExpectionMessage = "";

            // An empty phone is allowed, and only a phone that has text must pass PhoneValidation.
            if (!string.IsNullOrEmpty(vm.formData.FirstOrDefault().HomePhone1) && !vm.formData.FirstOrDefault().HomePhone1.PhoneValidation())
            {
                IsValid = false;
                RequiredColumns += "\n" + Resx.AppResources.HomePhone + " 1";
            }
            if (!string.IsNullOrEmpty(vm.formData.FirstOrDefault().HomePhone2) && !vm.formData.FirstOrDefault().HomePhone2.PhoneValidation())
            {
                IsValid = false;
                RequiredColumns += "\n" + Resx.AppResources.HomePhone + " 2";
            }

            if (!IsValid)
            {
                await DisplayAlert(Resx.AppResources.Error, Resx.AppResources.IncorrectInput + RequiredColumns, "OK");
            }
            else
            {
                // With V10 set, the phone format is the only thing checked here.
                if (!Globals.DistrictLogin.V10)
                {
                    // Another Validation
                    List<string> EmptyRequiredFields = new List<string>();

                    if (!string.IsNullOrEmpty(vm.formData.FirstOrDefault().HomePhone1) & !vm.formData.FirstOrDefault().HomePhone1.PhoneValidation())
                    {
                        IsValid = false;
                        EmptyRequiredFields.Add(Resx.AppResources.HomePhone + " 1");
                    }
                    if (!string.IsNullOrEmpty(vm.formData.FirstOrDefault().HomePhone2) & !vm.formData.FirstOrDefault().HomePhone2.PhoneValidation())
                    {
                        IsValid = false;
                        EmptyRequiredFields.Add(Resx.AppResources.HomePhone + " 2");
                    }
                    if (EmptyRequiredFields.Any())
                    {
                        IsValid = false;
                        ExpectionMessage += "\n\n" + Resx.AppResources.FieldsNotInCorrectFormatError + ":\n\n";

                        foreach (var item in EmptyRequiredFields)
                        {
                            ExpectionMessage += "\t" + item;
                        }
                        // The list is replaced so that the next section reports only its own
                        // missing fields.
                        EmptyRequiredFields = new List<string>();
                    }

                    // Each address check applies only when its flag in vm.addressSettings is on,
                    // so a field with its flag off may stay empty.
                    if (vm.addressSettings.RequireHouseNumber && string.IsNullOrEmpty(vm.formData.FirstOrDefault().HomeHouseNumber))
                    {
                        IsValid = false;
                        EmptyRequiredFields.Add(Resx.AppResources.House);
                    }
                    if (vm.addressSettings.RequireStreet && string.IsNullOrEmpty(vm.formData.FirstOrDefault().HomeStreet))
                    {
                        IsValid = false;
                        EmptyRequiredFields.Add(Resx.AppResources.Street);
                    }
                    if (vm.addressSettings.RequireStreetType && string.IsNullOrEmpty(vm.formData.FirstOrDefault().HomeStreetType))
                    {
                        IsValid = false;
                        EmptyRequiredFields.Add(Resx.AppResources.StreetType);
                    }
                    if (vm.addressSettings.RequireCity && string.IsNullOrEmpty(vm.formData.FirstOrDefault().HomeCity))
                    {
                        IsValid = false;
                        EmptyRequiredFields.Add(Resx.AppResources.City);
                    }
                    if (vm.addressSettings.RequireZipCode && string.IsNullOrEmpty(vm.formData.FirstOrDefault().HomeZipCode.ToString()))
                    {
                        IsValid = false;
                        EmptyRequiredFields.Add(Resx.AppResources.ZipCode);
                    }
                    if (EmptyRequiredFields.Any())
                    {
                        IsValid = false;
                        ExpectionMessage += Resx.AppResources.Required + "\n\n";

                        foreach (var item in EmptyRequiredFields)
                        {
                            ExpectionMessage += "\t" + item;
                        }
                        EmptyRequiredFields = new List<string>();
                    }

                    // The mailing-address section is checked only when at least one of the six PO
                    // box fields has text, so a completely blank mailing address passes.
                    if (  !string.IsNullOrEmpty(vm.formData.FirstOrDefault().POBoxAddressLine1)
                        || !string.IsNullOrEmpty(vm.formData.FirstOrDefault().POBoxAddressLine2)
                        || !string.IsNullOrEmpty(vm.formData.FirstOrDefault().POBoxAddressLine3)
                        || !string.IsNullOrEmpty(vm.formData.FirstOrDefault().POBoxAddressCity) 
                        || !string.IsNullOrEmpty(vm.formData.FirstOrDefault().POBoxAddressState)
                        || !string.IsNullOrEmpty(vm.formData.FirstOrDefault().POBoxAddressZip))
                    {
                        // When the mailing address matches the primary residence, none of its
                        // fields is demanded, so this section adds nothing.
                        if (!vm.formData.FirstOrDefault().SameAsPrimaryResidence)
                        {
                            if (string.IsNullOrEmpty(vm.formData.FirstOrDefault().POBoxAddressLine1))
                            {
                                IsValid = false;
                                EmptyRequiredFields.Add(Resx.AppResources.AddressLine);
                            }
                            if (string.IsNullOrEmpty(vm.formData.FirstOrDefault().POBoxAddressState))
                            {
                                IsValid = false;
                                EmptyRequiredFields.Add(Resx.AppResources.State);
                            }
                            if (string.IsNullOrEmpty(vm.formData.FirstOrDefault().POBoxAddressZip))
                            {
                                IsValid = false;
                                EmptyRequiredFields.Add(Resx.AppResources.ZipCode);
                            }
                        }

                        if (EmptyRequiredFields.Any())
                        {
                            IsValid = false;
                            ExpectionMessage += Resx.AppResources.Required + " - " + Resx.AppResources.MailingAddress + "\n\n";

                            foreach (var item in EmptyRequiredFields)
                            {
                                ExpectionMessage += "\t" + item;
                            }
                            // Reset again after the last section, so the list is left empty.
                            EmptyRequiredFields = new List<string>();
                        }
                    }


                    // One alert holds the text of every failing section, in the order they were
                    // checked.
                    if (!IsValid)
                    {
                        // call alert with not fillable fields
                        await DisplayAlert(Resx.AppResources.Error, ExpectionMessage, "OK");
                    }
                }
            }

            return IsValid;
        }
        #endregion

        #region Page

        /// <summary>
        /// Shows a loading indicator around the load, and GetData runs only after FillDropDown has
        /// completed.
        /// </summary>
        private async Task MakePage()
        {
            UserDialogs.Instance.ShowLoading();
            await vm.FillDropDown();
            BindDataToPage();
            UserDialogs.Instance.HideLoading();
        }
        #endregion
        #region BindData
        private void BindDataToPage()
        {
            vm.GetData();
            // Clears the load flag right after binding, before OnAppearing clears it as well.
            InitialLoad = false;
        }
        #endregion

        #region Events
        /// <summary>
        /// Marks the form dirty only for toggles made after loading, then switches the mailing
        /// section in non-V10 districts.
        /// </summary>
        private void SameAsPrimaryResidence_Toggled(object sender, EventArgs e)
        {
            if (!InitialLoad)
                IsDirty = true;

            if (!Globals.DistrictLogin.V10)
            {
                // Turning the switch on hides the mailing section and blanks all six PO box
                // fields. Validation then finds them empty and skips the mailing-address section.
                var isToggled = ((Switch)sender).IsToggled;
                vm.MailingAdressVisible = !isToggled;
                if (!vm.MailingAdressVisible)
                {
                    vm.formData.FirstOrDefault().POBoxAddressLine1 = string.Empty;
                    vm.formData.FirstOrDefault().POBoxAddressLine2 = string.Empty;
                    vm.formData.FirstOrDefault().POBoxAddressLine3 = string.Empty;
                    vm.formData.FirstOrDefault().POBoxAddressCity = string.Empty;
                    vm.formData.FirstOrDefault().POBoxAddressState = string.Empty;
                    vm.formData.FirstOrDefault().POBoxAddressZip = string.Empty;

                }
            }
        }

        /// <summary>
        /// In V10 districts, House, Street Type and Street get a trailing asterisk while
        /// MailingPOBOXNum is exactly empty, and lose it once a PO box number is entered.
        /// </summary>
        private void POBoxLeft_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (Globals.DistrictLogin.V10)
            {
                if (vm.formData.FirstOrDefault().MailingPOBOXNum == "")
                {
                    vm.HouseLabelV10 = Resx.AppResources.House + " *";
                    vm.StreetTypeLabelV10 = Resx.AppResources.StreetType + " *";
                    vm.StreetLabelV10 = Resx.AppResources.Street + " *";
                }
                else
                {
                    vm.HouseLabelV10 = Resx.AppResources.House;
                    vm.StreetTypeLabelV10 = Resx.AppResources.StreetType;
                    vm.StreetLabelV10 = Resx.AppResources.Street;
                }
            }
        }
        /// <summary>
        /// Same label logic as the left-hand handler, but it sets the right-hand label properties.
        /// </summary>
        private void POBoxRight_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (Globals.DistrictLogin.V10)
            {
                // Trims before comparing, so a PO box number made only of spaces counts as empty
                // here.
                if (vm.formData.FirstOrDefault().MailingPOBOXNum.Trim() == "")
                {
                    vm.HouseLabelV10Right = Resx.AppResources.House + " *";
                    vm.StreetTypeLabelV10Right = Resx.AppResources.StreetType + " *";
                    vm.StreetLabelV10Right = Resx.AppResources.Street + " *";
                }
                else
                {
                    vm.HouseLabelV10Right = Resx.AppResources.House;
                    vm.StreetTypeLabelV10Right = Resx.AppResources.StreetType;
                    vm.StreetLabelV10Right = Resx.AppResources.Street;
                }
            }
        }

        /// <summary>
        /// In V10 districts, after loading, each change of the PO box city is copied into
        /// MailingCity.
        /// </summary>
        private void City_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (Globals.DistrictLogin.V10 && !InitialLoad)
                {
                    vm.formData.FirstOrDefault().MailingCity = vm.formData.FirstOrDefault().POBoxAddressCity;
                }
            }catch(Exception)
            {

            }
        }



        private void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        private void ZipV9Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Saves the current form without validating it, then closes this modal page.
        /// </summary>
        private async void PreviousButtonClicked(object sender, EventArgs e)
        {
            Utilities.DebugTrace("PreviousButtonClicked");
            Globals.FamilyRegistration = vm.formData.FirstOrDefault();
            await Globals.SisService.SaveRegisterParentAddress(Globals.FamilyRegistration);
            Navigation.PopModalAsync();
        }

        private void CancelButtonClicked(object sender, EventArgs e)
        {
            // Replaces the whole navigation stack with a new login page, and nothing on this page
            // is saved.
            Application.Current.MainPage = new NavigationPage(new LoginPage("", ""));
        }

        private async void NextButtonClicked(object sender, EventArgs e)
        {

            
            // Nothing is copied or saved unless validation passes. A failure leaves the user on
            // this page with the alert already shown.
            if (await IsValidData())
            {
                // From here, each picker selection overwrites its field on
                // Globals.FamilyRegistration only when something is selected, so an empty picker
                // leaves the form value as it was.
                Globals.FamilyRegistration = vm.formData.FirstOrDefault();
                if(vm.ZipCodeListItem != null)
                    Globals.FamilyRegistration.HomeZipCode = vm.ZipCodeListItem.ZipCode;


                if (vm.CityListItem != null)
                    Globals.FamilyRegistration.HomeCity = vm.CityListItem.Id.ToString();


                // The state is looked up by the zip code just set, and only when a city is also
                // selected. If several lookup rows share that zip, the first one gives the state.
                if(vm.CityListItem != null && vm.CityStateZipLookup.Any(o => o.ZipCode == Globals.FamilyRegistration.HomeZipCode))
                Globals.FamilyRegistration.HomeState =
                        vm.CityStateZipLookup.Where(o => o.ZipCode == Globals.FamilyRegistration.HomeZipCode).FirstOrDefault()
                        .State;


                if (vm.StreetDirectionItem != null)
                    Globals.FamilyRegistration.HomeDirection = vm.StreetDirectionItem.Id;


                if (vm.StreetTypeItem != null)
                    Globals.FamilyRegistration.HomeStreetType = vm.StreetTypeItem.Id;

                if (vm.LanguageSpokenAtHomeItem != null)
                    Globals.FamilyRegistration.LanguageAtHome = vm.LanguageSpokenAtHomeItem.Id;


                if (vm.SendMailingItem != null)
                {
                    // Only a description of exactly "Spanish" turns Spanish mailings on. Any other
                    // selection turns them off, and no selection leaves the flag unchanged.
                    if(vm.SendMailingItem.CodeDescription == "Spanish")
                        Globals.FamilyRegistration.SendMailingsInSpanish = true;
                    else
                        Globals.FamilyRegistration.SendMailingsInSpanish = false;
                }


                // The loading indicator covers only the save. The student registration page is
                // pushed once the save has finished.
                UserDialogs.Instance.ShowLoading();
                await Globals.SisService.SaveRegisterParentAddress(Globals.FamilyRegistration);
                UserDialogs.Instance.HideLoading();
                Navigation.PushModalAsync(new RegisterFamilyStudent());
            }
        }
        #endregion
    }
}
