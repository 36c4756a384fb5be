/*
 * Holds the page's shared state and lifecycle. The fields are a household address record with two
 * detail records, the lookup lists behind the pickers, and the InitialLoad, IsDirty and PageIsBusy
 * flags that the change handlers in the other part of the class read. The first appearance loads
 * everything through RefreshPageWithDB. MakePage fetches five lookup lists in parallel, gives them
 * to paired pickers, then binds data and sets up controls in a fixed order. The toolbar handlers
 * use the flags to guard going back, saving and resetting.
 */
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
        /// <summary>
        /// InitialLoad stays true until the first refresh finishes, so change events raised while
        /// controls are being filled do not set IsDirty. PageIsBusy blocks a second save, or a
        /// reset, while a save is still awaited.
        /// </summary>
        bool InitialLoad = true, IsDirty, PageIsBusy;
        string FieldArea = "Household Data";

        public HouseholdParentAddressUpdate()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Only the first appearance loads data, so coming back to this page does not overwrite
            // edits already on screen.
            if (!InitialLoad)
                return;
            await RefreshPageWithDB();
            // Cleared only after the awaited refresh, so every control event raised during that
            // refresh is still treated as loading rather than as an edit.
            InitialLoad = false;
        }

        async Task MakePage()
        {
            var direction = Globals.SisService.GetStreetDirectionLookup(true);
            var streetType = Globals.SisService.GetStreetTypeLookup(true);
            var state = Globals.SisService.GetStateLookup();
            var county = Globals.SisService.GetCountyLookup();
            var language = Globals.SisService.GetLanguageLookup();
            // The five service calls run at the same time, and the .Result reads below do not
            // block because WhenAll has already completed every task.
            await Task.WhenAll(direction, streetType, state, county, language);
            StreetDirectionLookUp = direction.Result;
            StreetTypeLookup = streetType.Result;
            StateCodeLookUp = state.Result;
            CountyLookup = county.Result;
            LanguageSpokenLookUp = language.Result;
            // Each lookup list is shared by a picker and its "1" counterpart for the second
            // address, while the language list feeds only one picker.
            StreetDirectionPicker.ItemsSource = StreetDirectionPicker1.ItemsSource = StreetDirectionLookUp;
            StreetTypePicker.ItemsSource = StreetTypePicker1.ItemsSource = StreetTypeLookup;
            StatePicker.ItemsSource = StatePicker1.ItemsSource = StateCodeLookUp;
            CountyPicker.ItemsSource = CountyPicker1.ItemsSource = CountyLookup;
            LanguageSpokenPicker.ItemsSource = LanguageSpokenLookUp;
            SendMailingPicker.ItemsSource = new List<LookUpData> { new LookUpData { CodeDescription = "English" }, new LookUpData { CodeDescription = "Spanish" } };
            // The lookups are assigned before BindDataToPage runs, and SetPageControls then
            // ResetPageControls follow in that order.
            await BindDataToPage();
            SetPageControls();
            ResetPageControls();
        }

        async void ToolbarBackButton_Clicked(object sender, System.EventArgs e)
        {
            // With no edits the page closes at once; otherwise it closes only when the user
            // answers Yes.
            if (!IsDirty || await DisplayAlert("Back", "All the Unsaved Changes will be lost. Are you sure want to proceed ?", "Yes", "No"))
                await Navigation.PopModalAsync();
        }

        async void ToolbarSaveButton_Clicked(object sender, System.EventArgs e)
        {
            if (PageIsBusy)
                return;
            PageIsBusy = true;
            await SaveData();
            PageIsBusy = false;
        }

        async void ToolbarResetButton_Clicked(object sender, System.EventArgs e)
        {
            // A reset is refused while a save is running or when the user cancels.
            if (PageIsBusy || !await DisplayAlert("Reset Form", "All existing changes on this form will be undone.", "Continue", "Cancel"))
                return;
            // Deletes the update data held by the service for Globals.FamilyIdUHD, then reloads
            // the page from the service.
            await Globals.SisService.DeleteParentPortalDataUpdateHouseholdAddressData(Globals.FamilyIdUHD);
            await RefreshPageWithDB();
        }
    }
}
