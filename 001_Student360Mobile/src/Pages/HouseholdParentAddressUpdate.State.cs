using System.Collections.Generic;
using System.Threading.Tasks;
using Student360Mobile.Models;

namespace Student360Mobile.Pages
{
    public partial class HouseholdParentAddressUpdate
    {
        ParentPortalDataUpdateHouseholdAddressesDTO familyAddress;
        ParentPortalDataUpdateHouseholdAddressesDetailDTO addressData_left, addressData_right;
        List<LookUpData> StreetDirectionLookUp, StreetTypeLookup, StateCodeLookUp, CountyLookup, LanguageSpokenLookUp;
        bool InitialLoad = true, IsDirty, PageIsBusy;
        string FieldArea = "Household Data";

        public HouseholdParentAddressUpdate()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (!InitialLoad)
                return;
            await RefreshPageWithDB();
            InitialLoad = false;
        }

        async Task MakePage()
        {
            var direction = Globals.SisService.GetStreetDirectionLookup(true);
            var streetType = Globals.SisService.GetStreetTypeLookup(true);
            var state = Globals.SisService.GetStateLookup();
            var county = Globals.SisService.GetCountyLookup();
            var language = Globals.SisService.GetLanguageLookup();
            await Task.WhenAll(direction, streetType, state, county, language);
            StreetDirectionLookUp = direction.Result;
            StreetTypeLookup = streetType.Result;
            StateCodeLookUp = state.Result;
            CountyLookup = county.Result;
            LanguageSpokenLookUp = language.Result;
            await BindDataToPage();
            SetPageControls();
        }
    }
}
