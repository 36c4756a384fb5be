/*
 * Backs the home-address step of family registration, keeping dropdown lists, their selected items
 * and the shared Globals.FamilyRegistration record in step. FillDropDown must finish before
 * GetData, because GetData reads the loaded lookup lists to choose the starting selections, then
 * wraps the global record in formData for binding. After that, each selected-item setter copies
 * its choice into the first record of formData, so the global record is filled in as the user
 * picks values. FieldIsVisible reads the district's field settings to decide whether the
 * mailing-address block is shown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Student360Mobile.Models;
using Student360Mobile.Resx;
using Student360Mobile.Services;
using Xamarin.Forms;

namespace Student360Mobile.ViewModels
{
    class RegisterFamilyAddressViewModel : INotifyPropertyChanged
    {

        readonly PageService _pageService;


        string _CityLabelText;
        /// <summary>
        /// Raises PropertyChanged on set, because FillDropDown assigns it only after the
        /// asynchronous loads have finished, well after the page first binds.
        /// </summary>
        public string CityLabelText
        {
            get { return _CityLabelText; }
            set
            {
                _CityLabelText = value;
                OnPropertyChanged(nameof(CityLabelText));
            }
        }

        public string HouseLabelV10
        {
            get;
            set;
        }

        public string StreetTypeLabelV10
        {
            get;
            set;
        }
        public string StreetLabelV10
        {
            get;
            set;
        }

        public string StreetLabelV10Right
        {
            get;
            set;
        }
        public string HouseLabelV10Right
        {
            get;
            set;
        }
        public string StreetTypeLabelV10Right
        {
            get;
            set;
        }

        string _ZipCodeText;


        bool mailingAdressVisible
        {
            get; set;
        }

        ObservableCollection<FamilyRegistrationDTO> _pageData
        {
            get;
            set;
        }

        List<Models.CityStateZipLookup> cityLookup
        {
            get;
            set;
        }

        LookUpData languageSpokenAtHomeItem
        {
            get;
            set;
        }
        LookUpData streetDirectionItem
        {
            get;
            set;
        }

        LookUpData streetTypeItem
        {
            get;
            set;
        }

        CityStateZipLookup zipCodeListItem
        {
            get;
            set;
        }

        CityStateZipLookup cityListItem
        {
            get;
            set;
        }

        LookUpData sendMailingItem
        {
            get;
            set;
        }


        /// <summary>
        /// Backing store for SendMailingLookUp, which FillDropDown fills with a fixed two-entry
        /// English/Spanish list rather than a service lookup.
        /// </summary>
        List<LookUpData> sendMailingLookUp
        {
            get;
            set;
        }

        public AddressSettingsDTO addressSettings
        {
            get;
            set;
        }

        public List<LookUpData> StreetDirectionLookUp
        {
            get;
            set;
        }

        public List<LookUpData> StreetTypeLookup
        {
            get;
            set;
        }

        public List<LookUpData> LanguageSpokenLookUp
        {
            get;
            set;
        }

        public List<LookUpData> SendMailingLookUp
        {
            get { return sendMailingLookUp; }
            set
            {
                sendMailingLookUp = value;
            }
        }
        public List<LookUpData> StateLookUp
        {
            get;
            set;
        }



        public List<LookUpData> CountyLookup
        {
            get;
            set;
        }

        public List<CityStateZipLookup> CityStateZipLookup
        {
            get;
            set;
        }

        public List<CityStateZipLookup> CityLookup
        {
            get { return cityLookup; }
            set
            {
                cityLookup = value;
            }
        }

        /// <summary>
        /// Setting a city copies only its City text into HomeCity; the zip and state on the record
        /// are left as they are.
        /// </summary>
        public CityStateZipLookup CityListItem
        {
            get { return cityListItem; }
            set
            {
                cityListItem = value;
                if (formData != null && cityListItem != null)
                    formData.FirstOrDefault().HomeCity = CityListItem.City;
            }
        }

        public string ZipCodeLabel
        {
            get { return _ZipCodeText; }
            set
            {
                _ZipCodeText = value;
                OnPropertyChanged(nameof(ZipCodeLabel));
            }
        }

        public bool MailingAdressVisible
        {
            get { return mailingAdressVisible; }
            set
            {
                mailingAdressVisible = value;
                OnPropertyChanged(nameof(MailingAdressVisible));
            }
        }
        /// <summary>
        /// Maps the English/Spanish pick onto the record's boolean: the entry with Id "0" (English)
        /// clears SendMailingsInSpanish, and any other value sets it, so choosing Id "1" (Spanish)
        /// gives true.
        /// </summary>
        public LookUpData SendMailingItem
        {
            get { return sendMailingItem; }
            set
            {
                sendMailingItem = value;
                if (formData != null)
                {
                    if (sendMailingItem != null && sendMailingItem.Id == "0")
                    {
                        formData.FirstOrDefault().SendMailingsInSpanish = false;
                    }
                    else
                    {
                        formData.FirstOrDefault().SendMailingsInSpanish = true;
                    }
                }
            }
        }
        public string AddressLine1LabelText
        {
            get
            {
                return AppResources.AddressLine + " 1";
            }
        }
        public string AddressLine2LabelText
        {
            get
            {
                return AppResources.AddressLine + " 2";
            }
        }

        public string AddressLine3LabelText
        {
            get
            {
                return AppResources.AddressLine + " 3";
            }
        }

        /// <summary>
        /// Returns a different header resource depending on Globals.DistrictLogin.V10:
        /// MailingAddress when it is set, PreferredMailingAddress otherwise.
        /// </summary>
        public string HeaderLine2LabelText
        {
            get
            {
                if (Globals.DistrictLogin.V10)
                {
                    return AppResources.MailingAddress;
                }
                else
                {
                    return AppResources.PreferredMailingAddress;
                }
            }
        }
        /// <summary>
        /// Holds a single record, the same object as Globals.FamilyRegistration, so edits made
        /// through bindings or the selection setters change the global record directly.
        /// </summary>
        public ObservableCollection<FamilyRegistrationDTO> formData
        {
            get
            {
                return _pageData;
            }
            set
            {
                _pageData = value;
                OnPropertyChanged(nameof(formData));
            }
        }
        /// <summary>
        /// Stores the chosen language's Id in LanguageAtHome; a null selection is kept here but
        /// leaves the record unchanged.
        /// </summary>
        public LookUpData LanguageSpokenAtHomeItem
        {
            get { return languageSpokenAtHomeItem; }
            set
            {
                languageSpokenAtHomeItem = value;
                if (formData != null && languageSpokenAtHomeItem != null)
                {
                    formData.FirstOrDefault().LanguageAtHome = languageSpokenAtHomeItem.Id;
                }
            }
        }
        public LookUpData StreetDirectionItem
        {
            get { return streetDirectionItem; }
            set
            {
                streetDirectionItem = value;
                if (formData != null && streetDirectionItem != null)
                {
                    formData.FirstOrDefault().HomeDirection = streetDirectionItem.Id;
                }
            }
        }

        public LookUpData StreetTypeItem
        {
            get { return streetTypeItem; }
            set
            {
                streetTypeItem = value;
                if (formData != null && streetTypeItem != null)
                {
                    formData.FirstOrDefault().HomeStreetType = streetTypeItem.Id;
                }
            }
        }

        /// <summary>
        /// Choosing a zip writes both HomeZipCode and HomeState, then narrows CityLookup to the
        /// entries sharing that zip. For example, picking an entry with zip "12345" leaves only the
        /// "12345" entries in the city list. The narrowing runs even while formData is still null,
        /// as it is during the first GetData call.
        /// </summary>
        public CityStateZipLookup ZipCodeListItem
        {
            get { return zipCodeListItem; }
            set
            {
                zipCodeListItem = value;
                if (zipCodeListItem != null)
                {
                    if (formData != null)
                    {
                        formData.FirstOrDefault().HomeZipCode = zipCodeListItem.ZipCode;
                        formData.FirstOrDefault().HomeState = zipCodeListItem.State;
                    }
                    //Filter City on Zip Code Select
                    CityLookup = CityStateZipLookup.Where(o => o.ZipCode == zipCodeListItem.ZipCode).ToList();
                }
            }

        }

        public RegisterFamilyAddressViewModel()
        {
            _pageService = new PageService();
        }
        /// <summary>
        /// Loads every dropdown source and sets the starred (required) labels; it must complete
        /// before GetData, which reads these lists without null checks.
        /// </summary>
        public async Task FillDropDown()
        {
            // The street direction, street type and address-settings requests start together and
            // are awaited as a group, so the slowest of the three sets the wait.
            Task<List<LookUpData>> StreetDirectionTask = Globals.SisService.GetStreetDirectionLookup(Globals.DistrictLogin.V10, Globals.FamilyRegistration.AyIdentifier, false);
            Task<List<LookUpData>> StreetTypeTask = Globals.SisService.GetStreetTypeLookup(Globals.DistrictLogin.V10, Globals.FamilyRegistration.AyIdentifier, false);
            Task<AddressSettingsDTO> getAddressTask = Globals.SisService.GetFamilyRegistrationAddressSettings();



            await Task.WhenAll(StreetDirectionTask, StreetTypeTask, getAddressTask);

            StreetDirectionLookUp = await StreetDirectionTask;
            StreetTypeLookup = await StreetTypeTask;
            addressSettings = await getAddressTask;

            // A trailing " *" marks the zip label as required whenever the district's address
            // settings require a zip code.
            if(addressSettings.RequireZipCode)
            {
                ZipCodeLabel = AppResources.ZipCode + " *";
            }
            else
            {
                ZipCodeLabel = AppResources.ZipCode;
            }

            // State and county lists load only when Globals.DistrictLogin.V10 is set; both
            // requests start before either is awaited, so they run side by side.
            if (Globals.DistrictLogin.V10)
            {
                var StateTask = Globals.SisService.GetStateLookup(Globals.FamilyRegistration.AyIdentifier, false);
                var CountyListTask = Globals.SisService.GetCountyLookup(true, Globals.FamilyRegistration.AyIdentifier, false);
                StateLookUp = await StateTask;
                CountyLookup = await CountyListTask;
            }
            {
                // This block runs for every district, after the state and county step when that
                // step runs, and loads the language list and the city/state/zip list that GetData
                // uses.
                Task<List<LookUpData>> CountyListTask = Globals.SisService.GetLanguageLookup(false);
                Task<List<CityStateZipLookup>> CityStateZipTask = Globals.SisService.GetCityStateZipLookup(false);



                await Task.WhenAll(CountyListTask, CityStateZipTask);

                LanguageSpokenLookUp = await CountyListTask;
                CityStateZipLookup = await CityStateZipTask;
            }

            // Built locally; GetData later finds these entries by CodeDescription
            // ("English"/"Spanish"), and the SendMailingItem setter reads their Id, so both fields
            // must stay as they are.
            SendMailingLookUp = new List<LookUpData>()
            {
                new LookUpData()
                {
                    Code = "False",
                    CodeDescription = "English",
                    Id = "0"
                },
                new LookUpData()
                {
                    Code = "True",
                    CodeDescription = "Spanish",
                    Id = "1"
                }

            };


            // City starts unstarred; with V10 it is starred only when RequireCity is set, and
            // without V10 it is always starred.
            CityLabelText = AppResources.City;
            if (Globals.DistrictLogin.V10)
            {
                if (addressSettings.RequireCity)
                {
                    CityLabelText = AppResources.City + " *";
                }
            }
            else
            {
                CityLabelText = AppResources.City + " *";
            }
        }

        /// <summary>
        /// Chooses the starting selections from the global record, filling gaps with the first
        /// city/state/zip entry, then publishes the record through formData. Because formData is
        /// assigned only at the end, on the first call the selection setters store their items but
        /// do not write back to the record.
        /// </summary>
        public void GetData()
        {
            CityStateZipLookup DefaultCityData = CityStateZipLookup.FirstOrDefault();
            // With no saved zip, the first lookup entry becomes the default: its zip is written to
            // the global record and it becomes the selected zip, which also narrows CityLookup.
            if (string.IsNullOrEmpty(Globals.FamilyRegistration.HomeZipCode))
            {
                Globals.FamilyRegistration.HomeZipCode = DefaultCityData.ZipCode;
                ZipCodeListItem = DefaultCityData;
            }
            else
            {
                // When a zip is already saved, only non-V10 districts restore the selection, and
                // only if the zip appears in the lookup; V10 keeps the saved value with no
                // selected item.
                if (!Globals.DistrictLogin.V10)
                {
                    var CurrentCity = CityStateZipLookup.Where(o => o.ZipCode == Globals.FamilyRegistration.HomeZipCode).Any();
                    if (CurrentCity)
                    {
                        ZipCodeListItem = CityStateZipLookup.Where(o => o.ZipCode == Globals.FamilyRegistration.HomeZipCode).FirstOrDefault();

                    }
                }
            }

            // For non-V10 districts an empty city takes the default entry's city; otherwise the
            // selected city is the first lookup entry whose zip matches the saved zip, not one
            // matched by city name.
            if (!Globals.DistrictLogin.V10 && string.IsNullOrEmpty(Globals.FamilyRegistration.HomeCity))
            {
                Globals.FamilyRegistration.HomeCity = DefaultCityData.City;
                CityListItem = DefaultCityData;


            }
            else
            {
                if (!Globals.DistrictLogin.V10)
                {
                    var CurrentCity = CityStateZipLookup.Where(o => o.ZipCode == Globals.FamilyRegistration.HomeZipCode).Any();
                    if (CurrentCity)
                    {
                        CityListItem = CityStateZipLookup.Where(o => o.ZipCode == Globals.FamilyRegistration.HomeZipCode).FirstOrDefault();

                    }
                }
            }


            // Fills an empty state from the entry matching the saved zip, or leaves it null when
            // no entry matches.
            if (!Globals.DistrictLogin.V10 && string.IsNullOrEmpty(Globals.FamilyRegistration.HomeState))
            {
                Globals.FamilyRegistration.HomeState = CityStateZipLookup.Where(o => o.ZipCode == Globals.FamilyRegistration.HomeZipCode).FirstOrDefault()?.State;
            }


            // Each saved code is restored only if it is present in its list, so a code the lookup
            // no longer contains leaves that dropdown empty.
            if (StreetDirectionLookUp.Where(o => o.Id == Globals.FamilyRegistration.HomeDirection).Any())
            {
                StreetDirectionItem = StreetDirectionLookUp.Where(o => o.Id == Globals.FamilyRegistration.HomeDirection).FirstOrDefault();
            }

            if (StreetTypeLookup.Where(o => o.Id == Globals.FamilyRegistration.HomeStreetType).Any())
            {
                StreetTypeItem = StreetTypeLookup.Where(o => o.Id == Globals.FamilyRegistration.HomeStreetType).FirstOrDefault();
            }


            if (LanguageSpokenLookUp.Where(o => o.Id == Globals.FamilyRegistration.LanguageAtHome).Any())
            {
                LanguageSpokenAtHomeItem = LanguageSpokenLookUp.Where(o => o.Id == Globals.FamilyRegistration.LanguageAtHome).FirstOrDefault();
            }

            // Chooses the English or Spanish entry from the saved boolean; the matching setter
            // then writes the same value back once formData is set.
            if (Globals.FamilyRegistration.SendMailingsInSpanish)
            {
                SendMailingItem = SendMailingLookUp.Where(o => o.CodeDescription == "Spanish").FirstOrDefault();
            }
            else
            {
                SendMailingItem = SendMailingLookUp.Where(o => o.CodeDescription == "English").FirstOrDefault();
            }
            // For non-V10 districts the mailing block is shown unless the record says mailing is
            // the same as the home residence, or all six mailing fields are hidden in the
            // Household Data settings.
            if (!Globals.DistrictLogin.V10)
            {
                MailingAdressVisible = true;
                if (Globals.FamilyRegistration.SameAsPrimaryResidence)
                {
                    MailingAdressVisible = false;
                }

                if (!FieldIsVisible("Household Data", "Mailing Address Line 1") 
                    && !FieldIsVisible("Household Data", "Mailing Address Line 2")
                    && !FieldIsVisible("Household Data", "Mailing Address Line 3")
                    && !FieldIsVisible("Household Data", "Mailing Address City")
                    && !FieldIsVisible("Household Data", "Mailing Address State")
                    && !FieldIsVisible("Household Data", "Mailing Address Zip"))
                {
                    MailingAdressVisible = false;
                }
            }

            ObservableCollection<FamilyRegistrationDTO> formData2 = new ObservableCollection<FamilyRegistrationDTO>();
            formData2.Add(Globals.FamilyRegistration);
            formData = formData2;
        }

        /// <summary>
        /// Wraps the current record in a new collection and reassigns formData so PropertyChanged
        /// fires and bound controls read every field again; the record object itself is not
        /// replaced.
        /// </summary>
        public void RefreshData()
        {

            ObservableCollection<FamilyRegistrationDTO> formData2 = new ObservableCollection<FamilyRegistrationDTO>();
            formData2.Add(formData.FirstOrDefault());

            formData = formData2;
        }

        /// <summary>
        /// Finds the settings entry whose area and field name match, returning false when there is
        /// none. Names containing "Home Telephone" are rewritten to "Home Telephone #" plus their
        /// last character, so "Home Telephone 2" looks up "Home Telephone #2"; "SendMailingsIn"
        /// maps to "Send mailings in Spanish".
        /// </summary>
        public bool FieldIsVisible(string portalArea, string FieldName)
        {
            if (FieldName.Contains("Home Telephone"))
            {
                FieldName = "Home Telephone #" + FieldName.Last().ToString();
            }
            if (FieldName == "SendMailingsIn")
            {
                FieldName = "Send mailings in Spanish";
            }
            var GetFamilyField = Globals.FamilyDataFieldsList.Where(o => o.Area == portalArea && o.FieldName == FieldName).FirstOrDefault();
            if (GetFamilyField != null)
            {
                // The self-registration visibility flag applies when a non-V10 user is doing a new
                // family registration, or when Globals.RegisterNewFamily is set; every other case
                // uses the ordinary Visible flag.
                if ((Globals.DistrictLogin.V10 == false && Globals.User != null && Globals.User.NewFamilyRegistration == true) || Globals.RegisterNewFamily)
                {
                    return GetFamilyField.VisibleSelfRegistration;
                }
                else
                {
                    return GetFamilyField.Visible;
                }
            }
            else
            {
                return false;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName]  string propertyName = "") => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
