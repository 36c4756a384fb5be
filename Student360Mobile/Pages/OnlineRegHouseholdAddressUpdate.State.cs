/*
 * Holds the page's shared state and sets the page up the first time it appears. OnAppearing
 * fetches five lookup lists in parallel and hands each to its pickers. It then switches controls
 * between the two layouts chosen by Globals.DistrictLogin.V10, binds the household record through
 * BindDataToPage, and copies the saved status into the agree check box. The fields declared here
 * are shared by the validation, save and event handlers in the other parts.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Student360Mobile.Models;

namespace Student360Mobile.Pages
{
    public partial class OnlineRegHouseholdAddressUpdate
    {
        public const string className = "OnlineRegHouseholdAddressUpdate";
        /// <summary>
        /// The household record loaded by BindDataToPage; its Require flags drive IsValidData, and
        /// SaveData sends it back whole.
        /// </summary>
        OnlineRegistrationHouseholdAddressesDTO familyAddress;
        /// <summary>
        /// The first and last detail rows of familyAddress; with a single row, both refer to the
        /// same object.
        /// </summary>
        OnlineRegistrationHouseholdAddressesDetailDTO addressData_left, addressData_right;
        List<LookUpData> StreetDirectionLookUp, StreetTypeLookup, StateLookUp, CountyLookup, LanguageSpokenLookUp;
        /// <summary>
        /// InitialLoad keeps change handlers from marking the form dirty while controls are filled;
        /// IsPageBusy is held during a reset.
        /// </summary>
        bool InitialLoad = true, IsDirty, IsPageBusy;

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // The guard keeps later appearances from reloading data and overwriting edits.
            if (!InitialLoad)
                return;
            var direction = Globals.SisService.GetStreetDirectionLookup(true);
            var streetType = Globals.SisService.GetStreetTypeLookup(true);
            var state = Globals.SisService.GetStateLookup();
            var county = Globals.SisService.GetCountyLookup();
            var language = Globals.SisService.GetLanguageLookup();
            // Awaiting all five tasks first lets them run together, and means the Result reads
            // below don't block.
            await Task.WhenAll(direction, streetType, state, county, language);
            StreetDirectionLookUp = direction.Result;
            StreetTypeLookup = streetType.Result;
            StateLookUp = state.Result;
            CountyLookup = county.Result;
            LanguageSpokenLookUp = language.Result;
            StreetDirectionPicker.ItemsSource = StreetDirectionPicker1.ItemsSource = StreetDirectionLookUp;
            StreetTypePicker.ItemsSource = StreetTypePicker1.ItemsSource = StreetTypeLookup;
            StatePicker.ItemsSource = StatePicker1.ItemsSource = StateLookUp;
            CountyPicker.ItemsSource = CountyPicker1.ItemsSource = CountyLookup;
            LanguageSpokenPicker.ItemsSource = LanguageSpokenLookUp;
            // Fixed entries: index 0 is English and index 1 is Spanish, which BindDataToPage and
            // Picker_SelectedIndexChanged rely on.
            SendMailingPicker.ItemsSource = new List<LookUpData> { new LookUpData { CodeDescription = "English" }, new LookUpData { CodeDescription = "Spanish" } };
            // V9 keeps the house and street type labels, the typed state and the one-part zip; V10 its own labels, the state picker and the two-part zip.
            HouseLabel.IsVisible = StreetTypeLabel.IsVisible = ZipV9.IsVisible = State.IsVisible = !Globals.DistrictLogin.V10;
            HouseLabelV10.IsVisible = StreetTypeLabelReq.IsVisible = Globals.DistrictLogin.V10;
            // V9 fills the language spoken at home and the mailings' language, V10 the counties.
            LanguageSpokenStack.IsVisible = SendMailingStack.IsVisible = !Globals.DistrictLogin.V10;
            CountyLabel.IsVisible = CountyPicker.IsVisible = CountyLabel1.IsVisible = CountyPicker1.IsVisible = Globals.DistrictLogin.V10;
            // Must follow the lookup assignments, because BindDataToPage searches these lists to
            // preselect picker items.
            await BindDataToPage();
            cBoxIAgree.IsChecked = familyAddress.Status;
            InitialLoad = false;
        }
    }
}
