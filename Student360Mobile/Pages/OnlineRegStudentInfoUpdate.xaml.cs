/*
 * Drives the online-registration student information form for the form that Globals marks as the
 * current working form. Each time the page appears, it asks the view model to load data, fills the
 * student picker and sets the form counter and arrow colors. It then finishes with DisableButtons,
 * the shared routine that decides which add, delete and arrow controls are usable; reset, delete,
 * student changes and a REFRESHDATA message from the linked contact page run it again. Field
 * handlers set vm.IsDirty only after InitialLoad is cleared, so values written while loading are
 * not counted as edits. Form navigation sets Globals.NavigationCode first, then saves, and moves
 * on only when SaveData returns true.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Student360Mobile.Models;
using Student360Mobile.Resx;
using Student360Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    public partial class OnlineRegStudentInfoUpdate : ContentPage
    {
        public const string className = "OnlineRegStudentInfoUpdate";

        /// <summary>
        /// True while the page fills its own controls. Handlers check it so that bindings and
        /// picker selections made during loading neither set IsDirty nor run extra checks.
        /// OnAppearing and the reset and reload paths set it to true before GetData and back to
        /// false afterwards.
        /// </summary>
        private bool InitialLoad = true;

        public OnlineRegStudentInfoUpdate()
        {
            InitializeComponent();
            // The page itself is the subscriber key. On REFRESHDATA from the address sync page,
            // PageData is cleared and GetData is started without being awaited, so the handler
            // returns before the reload ends and InitialLoad is left as it is.
            MessagingCenter.Subscribe<OnlineRegistrationAddressSyncV10>(this, "REFRESHDATA", (sender) =>
            {
                vm.PageData = null;
                vm.GetData();
            });
            // REFRESHDATA from the linked contact add page reloads nothing; it only reruns
            // DisableButtons so the visible actions match the current student and packet state.
            MessagingCenter.Subscribe<OnlineRegStudentLinkedContactAdd>(this, "REFRESHDATA", (sender) =>
            {
                DisableButtons();
            });
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // OnAppearing runs on every return to the page, not only the first, so InitialLoad is
            // raised again to keep the reload from marking the form dirty.
            InitialLoad = true;
            // Icon labels receive their glyph characters. The form arrows start light gray, and
            // the color doubles as the enabled state, since PreviousButtonClicked ignores taps
            // while the left icon is not black.
            LeftMetarialIcon.Text = "\uE5C4";
            RightMetarialIcon.Text = "\uE5C8";
            ReturnListMetarialIcon.Text = "\uE241";
            SaveMaterialIcon.Text = "\uE5CA";
            RefreshMaterialIcon.Text = "\uE042";
            AddNewMetarialIcon.Text = "\uE148";
            PreviousStudentMetarialIcon.Text = "\uE5C4";
            NextStudentMetarialIcon.Text = "\uE5C8";
            LeftMetarialIcon.TextColor = Color.LightGray;
            RightMetarialIcon.TextColor = Color.LightGray;
            DeleteNewMetarialIcon.Text = "\uE15D";
            // LinkScreenId must be set before GetData so the view model loads data for the form
            // currently being worked on.
            vm.LinkScreenId = Globals.ORCurrentWorkingFormId;
            // When the packet Status is true, the save and refresh icons are greyed;
            // DisableButtons later also hides add and delete for that state.
            if (Globals.ORUserPackets.Status)
            {
                SaveMaterialIcon.TextColor = Color.LightGray;
                RefreshMaterialIcon.TextColor = Color.LightGray;
            }

            // The loading overlay covers only the GetData call; every control below is filled
            // after it, so each one reads the freshly loaded view model.
            Acr.UserDialogs.UserDialogs.Instance.ShowLoading();

            //if we are coming in from V9 UHD, we need this for the special case where a user delete's the new student -> Save -> "Add new Student"?
            vm.V9AddNewModeFromUHD = Globals.ORAddNewStudentFromUHD;
            await vm.GetData();

            Acr.UserDialogs.UserDialogs.Instance.HideLoading();
            // Selecting index 0 raises DataItemPicker_SelectedIndexChanged while InitialLoad is
            // still true, so the first entry is loaded into the view model without being marked
            // dirty and without that handler calling DisableButtons.
            DataItemPicker.ItemsSource = vm.DataItemPickerList;
            DataItemPicker.SelectedIndex = 0;
            // The agreement box mirrors PageData.Status and is set during loading, so its change
            // handler leaves IsDirty alone.
            cBoxIAgree.IsChecked = vm.PageData.Status;
            FormTitleLabel.Text = Globals.ORCurrentWorkingFormName;
            // Counter text is built from resources: with ORCurrentWorkingSeq 3 and MaxForm 5 it
            // reads Form 3 Of 6, the total being MaxForm + 1.
            FormNumberLabel.Text = AppResources.Form + " " + Globals.ORCurrentWorkingSeq.ToString() + " " + AppResources.Of + " " + (Globals.ORUserPackets.MaxForm + 1).ToString();

            // The current form is found by matching both Id and ScreenName; a Sequence above 0
            // turns the left arrow black, which enables Previous.
            if (Globals.ORUserPackets.OnlineRegistrationForms.Where(o => o.Id == Globals.ORCurrentWorkingFormId && o.ScreenName == Globals.ORCurrentWorkingFormName).FirstOrDefault().Sequence > 0)
            {
                LeftMetarialIcon.TextColor = Color.Black;
            }
            // A Sequence below MaxForm turns the right arrow black.
            if (Globals.ORUserPackets.OnlineRegistrationForms.Where(o => o.Id == Globals.ORCurrentWorkingFormId && o.ScreenName == Globals.ORCurrentWorkingFormName).FirstOrDefault().Sequence < Globals.ORUserPackets.MaxForm)
            {
                RightMetarialIcon.TextColor = Color.Black;
            }
            RightMetarialIcon.TextColor = Color.Black;
            InitialLoad = false;

            AddNewParentLabel.Text = AppResources.AddNew + " " + AppResources.Student;

            // Visibility set here is provisional: DisableButtons, called at the end, can hide the
            // add stack again based on packet status, field visibility, parent type, year and V10.
            if (Globals.DistrictLogin.V10==false)
            {
                AddNewContactStack.IsVisible = true;
            }
            else if (Globals.DistrictLogin.V10==true)
            {
                AddNewContactStack.IsVisible = true;
            }
            else
            {
                AddNewContactStack.IsVisible = false;
            }

            DisableButtons();

        }

        /// <summary>
        /// NavigationCode is set to 90 before saving; no navigation is started here, whatever
        /// SaveData returns.
        /// </summary>
        async void SaveFormClicked(object sender, EventArgs e)
        {
            Globals.NavigationCode = 90;
            await SaveData();
        }

        /// <summary>
        /// Only changes after loading count as edits, and any exception raised while setting
        /// IsDirty is swallowed.
        /// </summary>
        void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            Utilities.DebugTrace("Picker_SelectedIndexChanged");
            try
            {
                if (!InitialLoad)
                    vm.IsDirty = true;
            }
            catch (Exception)
            {
                //Not Currently worried about this, some picker are disabled with no data, this can throw an error
            }
        }

        /// <summary>
        /// Same rule as the picker handler: text changes raised while the page fills its entries
        /// are ignored.
        /// </summary>
        void Entry_TextChange(object sender, EventArgs e)
        {
            Utilities.DebugTrace("Entry_TextChange");
            try
            {
                if (!InitialLoad)
                    vm.IsDirty = true;
            }
            catch (Exception)
            {
                //Not Currently worried about this, 
            }
        }

        /// <summary>
        /// Switches bound during load also raise Toggled, hence the InitialLoad check.
        /// </summary>
        void Switch_Toggled(object sender, ToggledEventArgs e)
        {
            Utilities.DebugTrace("Switch_Toggled");
            try
            {
                if (!InitialLoad)
                    vm.IsDirty = true;
            }
            catch (Exception)
            {
                //Not Currently worried about this, 
            }
        }

        void IAgreeCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            Utilities.DebugTrace("CheckBox_CheckedChanged");
            try
            {
                if (!InitialLoad)
                    vm.IsDirty = true;
            }
            catch (Exception)
            {
                //Not Currently worried about this, 
            }
        }

        /// <summary>
        /// Acts on the address with Sequence 1 in the first formData entry, and only after loading,
        /// so restoring a saved switch value does not wipe stored fields.
        /// </summary>
        private void SameAsPrimaryResidence_Toggled(object sender, ToggledEventArgs e)
        {
            Utilities.DebugTrace("SameAsPrimaryResidence_Toggled");
            if (!InitialLoad)
            {
                // Switching on hides that address block and switching off shows it; the chosen
                // value is also stored on the address as SameAsPrimaryResidence.
                if (e.Value)
                {
                    vm.formData.FirstOrDefault().OnlineRegistrationStudentAddress.Where(o => o.Sequence == 1).FirstOrDefault().HideThisObject = true;
                }
                else
                {
                    vm.formData.FirstOrDefault().OnlineRegistrationStudentAddress.Where(o => o.Sequence == 1).FirstOrDefault().HideThisObject = false;
                }
                var SameAsPrimaryResidence=e.Value;
                vm.formData.FirstOrDefault().OnlineRegistrationStudentAddress.Where(o => o.Sequence == 1).FirstOrDefault().SameAsPrimaryResidence = SameAsPrimaryResidence;
                var address = vm.formData.FirstOrDefault().OnlineRegistrationStudentAddress.Where(o => o.Sequence == 1).FirstOrDefault();
                // All New fields are cleared in either direction, so the user starts from an empty
                // address whether the switch was turned on or off.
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
                // The list selections are re-matched against the now-empty codes, and each becomes
                // null unless its list holds an entry with an empty code. CountyListItem is
                // matched from CountryNew, and StateListItem is matched by Id rather than Code.
                address.StreetListItem = address.StreetList.Where(o => o.Code == address.StreetTypeNew).FirstOrDefault();
                address.DirectionListItem = address.DirectionList.Where(o => o.Code == address.DirectionNew).FirstOrDefault();
                address.CountyListItem = address.CountyList.Where(o => o.Code == address.CountryNew).FirstOrDefault();
                address.StateListItem = address.StateList.Where(o => o.Id == address.StateNew).FirstOrDefault();
            }
        }

        async void NextButtonClicked(object sender, EventArgs e)
        {
            Utilities.DebugTrace("NextButtonClicked");
            // The target form is derived from the current Sequence: Sequence 2 sets NavigationCode
            // 3 before saving.
            var CurrentScreenSeq = Globals.ORUserPackets.OnlineRegistrationForms.Where(o => o.Id == Globals.ORCurrentWorkingFormId && o.ScreenName == Globals.ORCurrentWorkingFormName).FirstOrDefault().Sequence;

            Globals.NavigationCode = CurrentScreenSeq + 1;
            //Try to save the before we leave, NOT A VALID FORM because we are not passing it up
            if (await SaveData())
            {
                // Sequence is read again after a successful save and passed, plus one, to
                // Utilities.OnlineRegistrationNavigate to pick the page to open; a failed save
                // leaves the user here.
                CurrentScreenSeq = Globals.ORUserPackets.OnlineRegistrationForms.Where(o => o.Id == Globals.ORCurrentWorkingFormId && o.ScreenName == Globals.ORCurrentWorkingFormName).FirstOrDefault().Sequence;
                await RedirectToNextPrevious(Utilities.OnlineRegistrationNavigate(CurrentScreenSeq + 1), false);
            }
        }

        async void ReturnToListClicked(object sender, EventArgs e)
        {
            Utilities.DebugTrace("ReturnToListClicked");

            // Code 99 is set before saving, and an empty target is passed to
            // RedirectToNextPrevious after a successful save.
            Globals.NavigationCode = 99;
            if (await SaveData())
            {
                await RedirectToNextPrevious(string.Empty, false);
            }
        }

        async void PreviousButtonClicked(object sender, EventArgs e)
        {
            Utilities.DebugTrace("PreviousButtonClicked");
            // The left arrow is black only when OnAppearing found a Sequence above 0, so this
            // guard blocks Previous on the first form.
            if (LeftMetarialIcon.TextColor != Color.Black)
            {
                return;
            }
            var CurrentScreenSeq = Globals.ORUserPackets.OnlineRegistrationForms.Where(o => o.Id == Globals.ORCurrentWorkingFormId && o.ScreenName == Globals.ORCurrentWorkingFormName).FirstOrDefault().Sequence;

            // Mirrors Next in the other direction: Sequence 3 sets NavigationCode 2 and, after a
            // successful save, navigates to OnlineRegistrationNavigate(2).
            Globals.NavigationCode = CurrentScreenSeq - 1;
            //Try to save the before we leave, NOT A VALID FORM because we are not passing it up
            if (await SaveData())
            {
                CurrentScreenSeq = Globals.ORUserPackets.OnlineRegistrationForms.Where(o => o.Id == Globals.ORCurrentWorkingFormId && o.ScreenName == Globals.ORCurrentWorkingFormName).FirstOrDefault().Sequence;
                await RedirectToNextPrevious(Utilities.OnlineRegistrationNavigate(CurrentScreenSeq - 1), false);
            }
        }

        void PreviousDataItemButtonClicked(object sender, EventArgs e)
        {
            Utilities.DebugTrace("PreviousDataItemButtonClicked");
            // Bounds checks keep the index within 0 to Count - 1. The index change raises
            // DataItemPicker_SelectedIndexChanged, which loads that entry, and DisableButtons then
            // updates the student arrows.
            if (DataItemPicker.SelectedIndex > 0)
            {
                DataItemPicker.SelectedIndex--;
                DisableButtons();
            }
        }

        void NextDataItemButtonClicked(object sender, EventArgs e)
        {
            Utilities.DebugTrace("NextDataItemButtonClicked");
            if (DataItemPicker.SelectedIndex < DataItemPicker.Items.Count - 1)
            {
                DataItemPicker.SelectedIndex++;
                DisableButtons();
            }
        }

        void DataItemPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            Utilities.DebugTrace("DataItemPicker_SelectedIndexChanged");
            try
            {
                // Picker items are LookUpData; a null selection, as with index -1 or no items,
                // returns before globals or the view model are touched.
                var SelectedStudent = (LookUpData)DataItemPicker.SelectedItem;
                if (SelectedStudent == null)
                {
                    return;
                }
                // The selected Code is stored in Globals.ORStudentFormStudentId and passed to
                // PickerItemChanged; during loading, DisableButtons is left to the caller.
                Globals.ORStudentFormStudentId = SelectedStudent.Code;
                vm.PickerItemChanged(SelectedStudent.Code);

                if (!InitialLoad)
                {
                    DisableButtons();
                }
            }
            catch (Exception)
            {
                //Not Currently worried about this, 
            }
        }

        void AddContactClicked(object sender, EventArgs e)
        {
            Utilities.DebugTrace("AddContactClicked");
            // The view model adds the new entry, the picker is given the refreshed list and set to
            // its last item, where the new entry is expected, and the agreement box is unticked
            // for it.
            vm.AddNewContact();
            cBoxIAgree.IsChecked = false;
            DataItemPicker.ItemsSource = vm.DataItemPickerList;
            DataItemPicker.SelectedIndex = DataItemPicker.Items.Count - 1;
        }

        async void ResetButton_Tapped(object sender, EventArgs e)
        {
            Utilities.DebugTrace("ResetButton_Tapped");
            // Reset is offered only while the packet Status is false, and only after the user
            // confirms the warning.
            if (Globals.ORUserPackets.Status == false)
            {
                bool answer = await DisplayAlert(AppResources.Warning, AppResources.ORWarningMessage, "OK", AppResources.Cancel);
                if (answer)
                {
                    if (Globals.ORAddNewStudentFromUHD == false)
                    {
                        // Outside the UHD add-new mode, the stored working data for this form is
                        // first deleted on the server, with the loading overlay shown only for
                        // that call.
                        Acr.UserDialogs.UserDialogs.Instance.ShowLoading();
                        ///This removes the workings data
                        await Globals.SisService.DeleteOnlineRegistrationStudentData(Globals.ORCurrentWorkingFormId);
                        Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                        InitialLoad = true;
                        // A new view model replaces vm, and BindingContext must be pointed at it
                        // or the XAML bindings keep showing the old instance; LinkScreenId is set
                        // before GetData as in OnAppearing.
                        vm = new OnlineRegStudentInfoViewModel();
                        BindingContext = vm;
                        vm.LinkScreenId = Globals.ORCurrentWorkingFormId;
                        await vm.GetData();
                        DataItemPicker.ItemsSource = vm.DataItemPickerList;
                        DataItemPicker.SelectedIndex = 0;
                        // Called directly with null arguments, which the handler never reads.
                        // Because InitialLoad is still true, it only loads the first entry, and
                        // DisableButtons is run explicitly at the end.
                        DataItemPicker_SelectedIndexChanged(null, null);
                        cBoxIAgree.IsChecked = vm.PageData.Status;
                        vm.IsDirty = false;
                        InitialLoad = false;
                        DisableButtons();
                    }
                    else
                    {
                        //We just need to refresh this page, because the user can not delete original students when using the 
                        //special request flag ORAddNewStudentFromUHD, so we can safety refresh
                        InitialLoad = true;
                        // No server delete here: the view model is rebuilt with
                        // V9AddNewModeFromUHD set and reloaded the same way as above.
                        vm = new OnlineRegStudentInfoViewModel();
                        BindingContext = vm;
                        vm.V9AddNewModeFromUHD = true;
                        //if we are coming in from V9 UHD, we need this for the special case where a user delete's the new student -> Save -> "Add new Student"?
                        vm.LinkScreenId = Globals.ORCurrentWorkingFormId;
                        await vm.GetData();
                        DataItemPicker.ItemsSource = vm.DataItemPickerList;
                        DataItemPicker.SelectedIndex = 0;
                        DataItemPicker_SelectedIndexChanged(null, null);
                        cBoxIAgree.IsChecked = vm.PageData.Status;
                        vm.IsDirty = false;
                        InitialLoad = false;
                        DisableButtons();
                    }
                }
            }
        }

        void CheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            Utilities.DebugTrace("CheckBox_CheckedChanged");
            // Skipped while loading, so bound initial values neither mark the form dirty nor run
            // MinMaxRaceCheck.
            if (InitialLoad == false)
            {

                vm.IsDirty = true;
                vm.MinMaxRaceCheck();
            }
        }

        //Delete student stack
        async void DeleteStudentClicked(object sender, EventArgs e)
        {
            Utilities.DebugTrace("DeleteStudentClicked");

            // Non-V10 districts get special handling when PageData holds any student not flagged
            // NewStudent. Otherwise, and in V10 districts, a plain yes/no prompt removes the
            // selected entry from the view model without saving.
            if (Globals.DistrictLogin.V10 == false)
            {
                var deleteStudents = vm.PageData.OnlineRegistrationStudentDetail.Where(o => o.NewStudent == false).Any();
                if (deleteStudents)
                {
                    // OK here removes the entry, marks the form dirty and saves at once through
                    // vm.SaveData(false), rather than waiting for the user to save.
                    bool otherstudents = await DisplayAlert("No Student Added", "This form must have information for at least one student.\n\nClick OK if you have decided not to add a new student.\n\nClick Cancel to return to the form and enter information for a new student." , "OK",AppResources.Cancel);
                    if (otherstudents)
                    {
                        ///This removes the workings data
                        vm.IsDirty = true;
                        vm.RemoveStudent();
                        await vm.SaveData(false);

                        //Check to see if there are more students, if so go back other wise pop back stack
                        if (DataItemPicker.Items.Count() == 0)
                        {
                            // Both requests are started before either is awaited, so they run
                            // concurrently; Task.WhenAll waits for both, and the awaits after it
                            // only read finished results. With the picker empty, the household
                            // list page is then pushed modally with NavigationCode 100.
                            var UserPacketListTask = Globals.SisService.GetParentPortalDataUpdateUserPackets(Globals.ORUserPackets.FamilyId);
                            var FamilyDataFieldListTask = Globals.SisService.GetFamilyDataFields(true);

                            await Task.WhenAll(UserPacketListTask, FamilyDataFieldListTask);
                            await UserPacketListTask;
                            Globals.FamilyDataFieldsList = await FamilyDataFieldListTask;

                            Globals.NavigationCode = 100;
                            await Navigation.PushModalAsync(new HouseholdParentsStudentInfoList());
                        }
                        else
                        {
                            // Entries remain, so the page rebuilds its view model in
                            // V9AddNewModeFromUHD and reloads it, as in the reset path.
                            InitialLoad = true;
                            vm = new OnlineRegStudentInfoViewModel();
                            BindingContext = vm;
                            vm.V9AddNewModeFromUHD = true;
                            //if we are coming in from V9 UHD, we need this for the special case where a user delete's the new student -> Save -> "Add new Student"?
                            vm.LinkScreenId = Globals.ORCurrentWorkingFormId;
                            await vm.GetData();
                            DataItemPicker.ItemsSource = vm.DataItemPickerList;
                            DataItemPicker.SelectedIndex = 0;
                            DataItemPicker_SelectedIndexChanged(null, null);
                            cBoxIAgree.IsChecked = vm.PageData.Status;
                            vm.IsDirty = false;
                            InitialLoad = false;
                            DisableButtons();

                        }

                    }

                }
                else
                {
                    //Normal delete prompt
                    bool answer = await DisplayAlert(AppResources.Warning, AppResources.DeleteMessage, AppResources.Yes, AppResources.No);
                    if (answer)
                    {
                        Utilities.DebugTrace("DeleteStudentClicked");
                        // Removal only changes the view model; the picker is rebound, moved to the
                        // first entry and that entry is loaded, with no save here.
                        vm.RemoveStudent();
                        DataItemPicker.ItemsSource = vm.DataItemPickerList;
                        DataItemPicker.SelectedIndex = 0;
                        DataItemPicker_SelectedIndexChanged(null, null);
                        DisableButtons();
                    }
                }
            }
            else
            {
                //Normal delete prompt
                bool answer = await DisplayAlert(AppResources.Warning, AppResources.DeleteMessage, AppResources.Yes, AppResources.No);
                if (answer)
                {
                    Utilities.DebugTrace("DeleteStudentClicked");
                    // Same local removal as the non-V10 prompt above.
                    vm.RemoveStudent();
                    DataItemPicker.ItemsSource = vm.DataItemPickerList;
                    DataItemPicker.SelectedIndex = 0;
                    DataItemPicker_SelectedIndexChanged(null, null);
                    DisableButtons();
                }
            }
        }

        void DisableButtons()
        {
            Utilities.DebugTrace("DisableButtons");

            // Visibility is recomputed from scratch on each call: delete is hidden and the button
            // stack shown, then the rules below run in order, with later ones overriding earlier
            // ones.
            DeleteStudentStack.IsVisible = false;
            ButtonStack.IsVisible = true;
            //Any of the students that are not orginal student numbers are "new students"
            //Setting the delete disable them for this
            if (vm.SelectedStudent != null)
            {
                // Delete is offered when the selected student's string form contains a hyphen or
                // the first formData entry is flagged NewStudent.
                if (vm.SelectedStudent.ToString().Contains("-") || vm.formData.FirstOrDefault().NewStudent)
                {
                    DeleteStudentStack.IsVisible = true;
                }
            }
            // A true packet Status hides add and delete and locks the agreement box.
            if (Globals.ORUserPackets.Status == true)
            {
                DeleteStudentStack.IsVisible = false;
                //Submitted packets do not have access
                AddNewContactStack.IsVisible = false;
                cBoxIAgree.IsEnabled = false;
            }

            // && binds tighter than ||, so this reads as (non-V10 and the add field not visible)
            // or a Nonresident Parent; the parent-type check therefore hides the add stack in V10
            // as well.
            if (Globals.DistrictLogin.V10 == false && vm.FieldIsVisible("Add New (Using Online Registration)") == false || Globals.ORParentType == "Nonresident Parent")
            {
                AddNewContactStack.IsVisible = false;
            }

            if (Globals.DistrictLogin.V10 == false)
            {
                // True when the packet's year in Globals.YearList has AddNewStudentEnabled false;
                // a year missing from the list leaves the add stack unchanged.
                var yearField = Globals.YearList.Where(o => o.Id == Globals.ORUserPackets.YearId && o.AddNewStudentEnabled == false).Any();
                if (yearField == true)
                {
                    AddNewContactStack.IsVisible = false;
                }
            }

            //next/previous for data items
            PreviousStudentMetarialIcon.TextColor = Color.Black;
            NextStudentMetarialIcon.TextColor = Color.Black;
            // Arrows are grayed at the ends of the list: with one entry both turn gray, since
            // index 0 is also the last, and with no entries both stay black.
            if (DataItemPicker.Items.Count > 0 && DataItemPicker.SelectedIndex == 0)
            {
                PreviousStudentMetarialIcon.TextColor = Color.LightGray;
            }
            if (DataItemPicker.Items.Count > 0 && DataItemPicker.SelectedIndex == DataItemPicker.Items.Count - 1)
            {
                NextStudentMetarialIcon.TextColor = Color.LightGray;
            }

            // This V10 rule runs last, so for V10 it always hides add and sets delete visibility
            // from the first formData entry's NewStudent flag, regardless of the checks above.
            if (Globals.DistrictLogin.V10)
            {
                AddNewContactStack.IsVisible = false;
                DeleteStudentStack.IsVisible = vm.formData.FirstOrDefault().NewStudent;
            }
          

        }
    }
}
