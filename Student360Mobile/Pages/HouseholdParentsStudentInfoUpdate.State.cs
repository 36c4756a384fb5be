/*
 * Holds the page's state and its event handlers. Fields keep the loaded student detail, the
 * address records, the lookup lists and the race selections, plus the InitialLoad, IsDirty and
 * PageIsBusy flags that gate the handlers. Picker and race handlers copy the user's choices into
 * the "New" fields.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Student360Mobile.Models;
using Xamarin.Forms;

namespace Student360Mobile.Pages
{
    public partial class HouseholdParentsStudentInfoUpdate
    {
        /// <summary>
        /// Reads and writes Globals.StudentInfo directly, so when a reload assigns the global, the
        /// new value is seen here.
        /// </summary>
        ParentPortalDataUpdateStudentDTO StudentInfo { get { return Globals.StudentInfo; } set { Globals.StudentInfo = value; } }
        ParentPortalDataUpdateStudentDetailDTO StudentToDisplay;
        ParentPortalDataUpdateStudentAddressDTO PrimaryAddressData_V10, MailingAddressData_V10;
        List<LookUpData> GenderTypesLookUp, EthnicityTypeLookUp, RaceTypeLookUp, LivesWithLookUp, StateCodeLookUp, CountyLookup, StreetDirectionLookUp, StreetTypeLookup;
        HashSet<string> SelectedRacesNew = new HashSet<string>();
        bool blnRaceEnabled, blnRaceVisible, InitialLoad = true, IsDirty, PageIsBusy;
        int StudentId;
        string FieldArea = "Student";

        public HouseholdParentsStudentInfoUpdate(int studentId, string studentName)
        {
            InitializeComponent();
            // Chained assignment: the primary-residence label and both address stacks show only
            // for V10 districts.
            PrimaryResidenceLabel.IsVisible = PrimaryAddressStack_v10.IsVisible = MailingAddressStack_v10.IsVisible = Globals.DistrictLogin.V10;
            StudentId = studentId;
            Title = studentName;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Only the first appearance loads data; coming back to the page later keeps the edits
            // on screen.
            if (!InitialLoad)
                return;
            await RefreshPageWithDB();
            // InitialLoad turns false only after the load finishes, so picker events raised during
            // the first binding are ignored.
            InitialLoad = false;
        }

        async Task MakePage()
        {
            await FillLookupData();
            SetControlsState(); // sets whether the race boxes show, before the data is bound
            bindDataToPage();
        }

        async void ToolbarBackButton_Clicked(object sender, EventArgs e)
        {
            // Short-circuit: a clean page closes without asking, and a dirty page closes only when
            // the user answers Yes.
            if (!IsDirty || await DisplayAlert("Back", "All the Unsaved Changes will be lost. Are you sure want to proceed ?", "Yes", "No"))
                await Navigation.PopModalAsync();
        }

        async void ToolbarSaveButton_Clicked(object sender, EventArgs e)
        {
            // PageIsBusy blocks a second save while one is running, and also blocks saving during
            // RefreshPageWithDB.
            if (PageIsBusy)
                return;
            PageIsBusy = true;
            await SaveData();
            PageIsBusy = false;
        }

        async void ToolbarResetButton_Clicked(object sender, EventArgs e)
        {
            if (PageIsBusy || !await DisplayAlert("Reset Form", "All existing changes on this form will be undone.", "Continue", "Cancel"))
                return;
            // Calls the delete for the family's pending update and then reloads from the server;
            // that reload also clears IsDirty.
            await Globals.SisService.DeleteParentPortalDataUpdateStudent(Globals.FamilyIdUHD);
            await RefreshPageWithDB();
        }

        // Copies a picked code into the student's (or address's) new value, as SaveData reads it.
        void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Does nothing during the first load, and does nothing when the picker has no selected
            // LookUpData, for example when SelectedItem is null.
            if (InitialLoad || !((sender as Picker).SelectedItem is LookUpData item))
                return;
            IsDirty = true;
            // Gender, lives-with, ethnicity and state store the item's Id, while direction, street
            // type and county store its Code. The last else catches every remaining picker:
            // CountyPicker writes to the primary address, and any other picker writes to the
            // mailing address.
            if (sender == GenderPicker) StudentToDisplay.GenderNew = item.Id;
            else if (sender == LivesWithPicker) StudentToDisplay.LivesWithNew = item.Id;
            else if (sender == EthnicityPicker) StudentToDisplay.EthnicityNew = item.Id;
            else if (sender == StreetDirectionPicker || sender == StreetDirectionPicker1) ((sender == StreetDirectionPicker) ? PrimaryAddressData_V10 : MailingAddressData_V10).DirectionNew = item.Code;
            else if (sender == StreetTypePicker || sender == StreetTypePicker1) ((sender == StreetTypePicker) ? PrimaryAddressData_V10 : MailingAddressData_V10).StreetTypeNew = item.Code;
            else if (sender == StatePicker || sender == StatePicker1) ((sender == StatePicker) ? PrimaryAddressData_V10 : MailingAddressData_V10).StateNew = item.Id;
            else ((sender == CountyPicker) ? PrimaryAddressData_V10 : MailingAddressData_V10).CountryNew = item.Code;
        }

        /// <summary>
        /// The extra raceId parameter means this method cannot be attached directly as a
        /// CheckedChanged handler; a lambda has to supply the id. The set is updated even during
        /// the first load, so races checked at binding time are recorded, but only later changes
        /// mark the page dirty.
        /// </summary>
        void Race_CheckedChange(object sender, CheckedChangedEventArgs e, string raceId)
        {
            if (e.Value)
                SelectedRacesNew.Add(raceId);
            else
                SelectedRacesNew.Remove(raceId);
            if (!InitialLoad)
                IsDirty = true;
        }
    }
}
