using System.Collections.Generic;
using System.Threading.Tasks;
using Student360Mobile.Models;

namespace Student360Mobile.Pages
{
    public partial class OnlineRegHouseholdAddressUpdate
    {
        public const string className = "OnlineRegHouseholdAddressUpdate";
        OnlineRegistrationHouseholdAddressesDTO familyAddress;
        OnlineRegistrationHouseholdAddressesDetailDTO addressData_left, addressData_right;
        List<LookUpData> StreetDirectionLookUp, StreetTypeLookup, StateLookUp, CountyLookup, LanguageSpokenLookUp;
        bool InitialLoad = true, IsDirty, IsPageBusy;

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (!InitialLoad)
                return;
            var direction = Globals.SisService.GetStreetDirectionLookup(true);
            var streetType = Globals.SisService.GetStreetTypeLookup(true);
            var state = Globals.SisService.GetStateLookup();
            var county = Globals.SisService.GetCountyLookup();
            var language = Globals.SisService.GetLanguageLookup();
            await Task.WhenAll(direction, streetType, state, county, language);
            StreetDirectionLookUp = direction.Result;
            StreetTypeLookup = streetType.Result;
            StateLookUp = state.Result;
            CountyLookup = county.Result;
            LanguageSpokenLookUp = language.Result;
            await BindDataToPage();
            InitialLoad = false;
        }
    }
}
