/*
 * Code-behind for the add-student page of online registration. Each time the page appears it loads
 * the view model in add-new mode, fills the student picker and sets up the header. The InitialLoad
 * flag keeps load-time change events from marking the form dirty. After that, edits set
 * vm.IsDirty, which SaveData and the back button rely on. The previous and next buttons and the
 * picker change handler keep the view model on the chosen student, and DisableButtons greys out
 * the arrow at either end of the list.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Student360Mobile.ViewModels;
using Student360Mobile.Models;
using ImageCircle.Forms.Plugin.Abstractions;

namespace Student360Mobile.Pages
{
    public partial class OnlineRegStudentAddV10 : ContentPage
    {
        /// <summary>
        /// True from the start of OnAppearing until the picker is filled; while true, change
        /// handlers leave IsDirty alone and the picker handler skips DisableButtons.
        /// </summary>
        private bool InitialLoad = true;

        public OnlineRegStudentAddV10()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs on every appearance, so data is reloaded and the picker goes back to its first
        /// student each time.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();

            // Set before loading so that bindings firing change events during GetData are not
            // taken as user edits.
            InitialLoad = true;

            // Set Icons
            SaveMaterialIcon.Text = "\uE5CA";
            BackMaterialIcon.Text = "\uE5C4";
            AddNewMetarialIcon.Text = "\uE148";

            PreviousStudentMetarialIcon.Text = "\uE5C4";
            NextStudentMetarialIcon.Text = "\uE5C8";

            DeleteNewMetarialIcon.Text = "\uE15D";

            // Both values are set before GetData is called.
            vm.LinkScreenId = 0;
            Acr.UserDialogs.UserDialogs.Instance.ShowLoading();
            vm.V10AddNewMode = true;
            await vm.GetData();
            Acr.UserDialogs.UserDialogs.Instance.HideLoading();

            // Assigned after GetData so the list is filled. Selecting index 0 raises
            // DataItemPicker_SelectedIndexChanged while InitialLoad is still true, so the view
            // model gets the first student but the arrows are only set by the DisableButtons call
            // below.
            DataItemPicker.ItemsSource = vm.DataItemPickerList;
            DataItemPicker.SelectedIndex = 0;

            FormTitleLabel.Text = "Add New Student";

            InitialLoad = false;
            DisableButtons();
            // With a UHD year set, the grade limits and academic year are shown; without one, the
            // header block is hidden.
            if (Globals.ORAddNewStudentFromUHDYearV10 != null)
            {
                RegisterFamilyStudentTitle3Label.Text = "Registration is currently available only for students in the following grades:" + vm.GradesDataV10;
                YearLabel.Text = Student360Mobile.Resx.AppResources.AcedemicYear + "- " + Globals.ORAddNewStudentFromUHDYearV10.AYIdentifier;
            }
            else
            {
                // hide 5 fields at top part of screen
                YearLabel.IsVisible = false;
                RegisterFamilyStudentStepInfoStack.IsVisible = false;
                RegisterFamilyStudentTitle1Label.IsVisible = false;
                RegisterFamilyStudentTitle2Label.IsVisible = false;
                RegisterFamilyStudentTitle3Label.IsVisible = false;
            }
        }

        /// <summary>
        /// The validation result from SaveData is not used here; SaveData itself navigates or
        /// alerts.
        /// </summary>
        private async void SaveFormClicked(object sender, EventArgs e)
        {
            await SaveData();
        }

        /// <summary>
        /// This and the next three handlers only mark the form dirty once loading is done; any
        /// exception is swallowed.
        /// </summary>
        void Picker_SelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
            Utilities.DebugTrace("Picker_SelectedIndexChanged");
            try
            {
                if (!InitialLoad)
                {
                    vm.IsDirty = true;
                }
            }
            catch(Exception)
            { }
        }

        void Entry_TextChange(System.Object sender, System.EventArgs e)
        {
            Utilities.DebugTrace("Entry_TextChange");
            try
            {
                if (!InitialLoad)
                {
                    vm.IsDirty = true;
                }
            }
            catch(Exception)
            { }
        }

        void Switch_Toggled(System.Object sender, Xamarin.Forms.ToggledEventArgs e)
        {
            Utilities.DebugTrace("Switch_Toggled");
            try
            {
                if (!InitialLoad)
                {
                    vm.IsDirty = true;
                }
            }
            catch(Exception)
            { }
        }

        void IAgreeCheckBox_CheckedChanged(System.Object sender, Xamarin.Forms.CheckedChangedEventArgs e)
        {
            Utilities.DebugTrace("CheckBox_CheckedChanged");
            try
            {
                if (!InitialLoad)
                {
                    vm.IsDirty = true;
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// The Sequence 1 address is the mailing one: turning the switch on hides it and off shows
        /// it. In both cases the flag is stored and every mailing field is cleared, so SaveData
        /// sends either a copy of home or whatever is entered afresh.
        /// </summary>
        private void SameAsPrimaryResidence_Toggled(object sender, ToggledEventArgs e)
        {
            Utilities.DebugTrace("SameAsPrimaryResidence_Toggled");
            if (!InitialLoad)
            {
                if (e.Value == true)
                {
                    vm.formData.FirstOrDefault().OnlineRegistrationStudentAddress.Where(o => o.Sequence == 1).FirstOrDefault().HideThisObject = true;
                }
                else
                {
                    vm.formData.FirstOrDefault().OnlineRegistrationStudentAddress.Where(o => o.Sequence == 1).FirstOrDefault().HideThisObject = false;
                }

                var val = e.Value;

                vm.formData.FirstOrDefault().OnlineRegistrationStudentAddress.Where(o => o.Sequence == 1).FirstOrDefault().SameAsPrimaryResidence = val;

                var address = vm.formData.FirstOrDefault().OnlineRegistrationStudentAddress.Where(o => o.Sequence == 1).FirstOrDefault();
                address.CountryNew = string.Empty;
                address.ZipCodeNew = string.Empty;
                address.ZipCode2New = string.Empty;
                address.StateNew = string.Empty;
                address.CityNew = string.Empty;
                address.ApartmentNumberNew = string.Empty;
                address.StreetNameNew = string.Empty;
                address.DirectionNew = string.Empty;
                address.HouseNumberNew = string.Empty;
                address.StreetTypeNew = string.Empty;
                address.PhoneNew = string.Empty;
                address.POBoxNew = string.Empty;
                // Each list is searched for the now-empty code, so each selection becomes the
                // entry with an empty code or null when there is none.
                address.StreetListItem = address.StreetList.Where(o => o.Code == address.StreetTypeNew).FirstOrDefault();
                address.DirectionListItem = address.DirectionList.Where(o => o.Code == address.DirectionNew).FirstOrDefault();
                address.CountyListItem = address.CountyList.Where(o => o.Code == address.CountryNew).FirstOrDefault();
                address.StateListItem = address.StateList.Where(o => o.Id == address.StateNew).FirstOrDefault();
            }
        }

        /// <summary>
        /// Does nothing on the first student; the index change also raises
        /// DataItemPicker_SelectedIndexChanged.
        /// </summary>
        private void PreviousDataItemButtonClicked(System.Object sender, System.EventArgs e)
        {
            Utilities.DebugTrace("PreviousDataItemButtonClicked");
            if (DataItemPicker.SelectedIndex > 0)
            {
                DataItemPicker.SelectedIndex = DataItemPicker.SelectedIndex - 1;
                DisableButtons();
            }
        }

        private void NextDataItemButtonClicked(System.Object sender, System.EventArgs e)
        {
            Utilities.DebugTrace("NextDataItemButtonClicked");
            // Example: with 3 items and index 2 selected, nothing happens.
            if (DataItemPicker.SelectedIndex < DataItemPicker.Items.Count - 1)
            {
                DataItemPicker.SelectedIndex = DataItemPicker.SelectedIndex + 1;
                DisableButtons();
            }
        }

        private void DataItemPicker_SelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
            Utilities.DebugTrace("DataItemPicker_SelectedIndexChanged");
            try
            {
                LookUpData selectedItem = (LookUpData)DataItemPicker.SelectedItem;

                // Null while the picker is empty or being refilled, so the handler returns before
                // touching Globals or the view model.
                if (selectedItem == null) return;

                // The selected Code is stored globally before the view model switches to it.
                Globals.ORStudentFormStudentId = selectedItem.Code;

                vm.PickerItemChanged(selectedItem.Code);

                if (!InitialLoad)
                {
                    DisableButtons();
                }
            }
            catch (Exception)
            { }

        }

        /// <summary>
        /// After AddNewContact the ItemsSource is assigned again to refresh the picker, and the
        /// last entry is selected.
        /// </summary>
        private void AddContactClicked(System.Object sender, System.EventArgs e)
        {
            Utilities.DebugTrace("AddContactClicked");
            vm.AddNewContact();
            DataItemPicker.ItemsSource = vm.DataItemPickerList;
            DataItemPicker.SelectedIndex = DataItemPicker.Items.Count - 1;
        }

        /// <summary>
        /// Unsaved changes need a Yes before the modal page is closed; with a clean form it closes
        /// at once.
        /// </summary>
        async void BackButton_Tapped(object sender, EventArgs e)
        {
            // check for dirty logic
            if (vm.IsDirty)
            {
                var answer = await DisplayAlert("Back", "All the Unsaved Changes will be lost. Are you sure want to proceed ?", "Yes", "No");
                if (answer) _ = Navigation.PopModalAsync();
            }
            else
            {
                _ = Navigation.PopModalAsync();
            }
        }

        /// <summary>
        /// Attached to each race check box by CreateRaceItemTemplate; after loading it marks the
        /// form dirty and runs MinMaxRaceCheck.
        /// </summary>
        void CheckBox_CheckedChanged(System.Object sender, Xamarin.Forms.CheckedChangedEventArgs e)
        {
            Utilities.DebugTrace("CheckBox_CheckedChanged");
            if (!InitialLoad)
            {
                vm.IsDirty = true;
                vm.MinMaxRaceCheck();
            }
        }

        /// <summary>
        /// After confirmation the current student is removed. If that empties the list, a fresh
        /// add-new form is loaded the same way OnAppearing does, so the page always has a student
        /// to show.
        /// </summary>
        async void DeleteStudentClicked(System.Object sender, System.EventArgs e)
        {
            Utilities.DebugTrace("DeleteStudentClicked");

            bool answer = await this.DisplayAlert(Student360Mobile.Resx.AppResources.Warning, Student360Mobile.Resx.AppResources.DeleteMessage, Student360Mobile.Resx.AppResources.Yes, Student360Mobile.Resx.AppResources.No);
            if (answer == true)
            {
                Utilities.DebugTrace("DeleteStudentClicked");

                Acr.UserDialogs.UserDialogs.Instance.ShowLoading();

                vm.RemoveStudent();

                if (vm.DataItemPickerList.Count == 0)
                {

                    vm.LinkScreenId = 0;
                    vm.V10AddNewMode = true;

                    await vm.GetData();
                }

                DataItemPicker.ItemsSource = vm.DataItemPickerList;
                DataItemPicker.SelectedIndex = 0;
                // Called directly so the global id and view model follow the first item even when
                // setting index 0 raised no change event.
                DataItemPicker_SelectedIndexChanged(null, null);

                DisableButtons();

                Acr.UserDialogs.UserDialogs.Instance.HideLoading();

            }

        }

        /// <summary>
        /// Disable next or prev buttons on first and last record
        /// </summary>
        private void DisableButtons()
        {
            // Both arrows are reset to black, then the one at the end of the list is greyed.
            // Example: 3 items at index 0 grey only Previous; a single item greys both; an empty
            // picker leaves both black.
            Utilities.DebugTrace("DisableButtons");
            // Initialize
            PreviousStudentMetarialIcon.TextColor = Color.Black;
            NextStudentMetarialIcon.TextColor = Color.Black;

            if ((DataItemPicker.Items.Count > 0) && (DataItemPicker.SelectedIndex == 0))
            {
                PreviousStudentMetarialIcon.TextColor = Color.LightGray;
            }

            if ((DataItemPicker.Items.Count > 0) && (DataItemPicker.SelectedIndex == DataItemPicker.Items.Count - 1))
            {
                NextStudentMetarialIcon.TextColor = Color.LightGray;
            }
        }

    }
}
