/*
 * Drives the emergency contact step of online registration. It loads contacts from the view model,
 * lets the user page between them with DataItemPicker, add, delete or reset them, and saves before
 * leaving for another screen. InitialLoad is raised around every load and reload so the change
 * handlers don't set IsDirty, and IsPageBusy stops a second tap from starting another handler
 * while one awaits. SaveData validates contacts and checks student coverage only when the
 * agreement box is checked, then replaces the view model and reloads it. DisableButtons recomputes
 * which controls show after each change of contact or data.
 */
using Acr.UserDialogs;
using Newtonsoft.Json;
using Student360Mobile.Models;
using Student360Mobile.Resx;
using Student360Mobile.ViewModels;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    public partial class OnlineRegEmergencyContactUpdate : ContentPage
    {

        #region Fields

        /// <summary>
        /// Set by the button handlers for the length of their work; a handler that finds it already
        /// set does nothing.
        /// </summary>
        private bool IsPageBusy;
        /// <summary>
        /// True while DataItemPicker_SelectedIndexChanged hands the new contact to the view model,
        /// so CheckBox_CheckedChanged doesn't rewrite relations during the switch.
        /// </summary>
        private bool DropDownSelectionChanging;
        /// <summary>
        /// Matched in RedirectToNextPrevious to open a new instance of this page.
        /// </summary>
        public const string className = "OnlineRegEmergencyContactUpdate";
        /// <summary>
        /// Starts true and is raised again for each reload. While it is set,
        /// Picker_SelectedIndexChanged, Entry_TextChange and CheckBox_CheckedChanged leave IsDirty
        /// alone.
        /// </summary>
        private bool InitialLoad = true;
        /// <summary>
        /// -1 means no stored position; OnAppearing selects any other value once and then resets it
        /// to -1.
        /// </summary>
        private int DropDownIndex = -1;

        #endregion Fields

        #region Constructors

        public OnlineRegEmergencyContactUpdate()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Loads the form each time the page shows. Data must be fetched before the picker gets its
        /// list. InitialLoad is cleared only after SelectedIndex and IsChecked are set, so those
        /// writes don't mark the form dirty.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            InitialLoad = true;
            LeftMetarialIcon.Text = "\ue5c4";
            RightMetarialIcon.Text = "\ue5c8";
            ReturnListMetarialIcon.Text = "\ue241";
            SaveMaterialIcon.Text = "\ue5ca";
            RefreshMaterialIcon.Text = "\ue042";
            AddNewMetarialIcon.Text = "\ue148";
            PreviousEmergencyCtMetarialIcon.Text = "\ue5c4";
            NextEmergencyCtMetarialIcon.Text = "\ue5c8";
            LeftMetarialIcon.TextColor = Color.LightGray;
            RightMetarialIcon.TextColor = Color.LightGray;
            DeleteNewMetarialIcon.Text = "\ue15d";
            vm.LinkScreenId = Globals.ORCurrentWorkingFormId;
            UserDialogs.Instance.ShowLoading(null);
            // When Globals.ORUserPackets.Status is true, the save and refresh icons are greyed,
            // and SaveData saves nothing in that state.
            if (Globals.ORUserPackets.Status)
            {
                SaveMaterialIcon.TextColor = Color.LightGray;
                RefreshMaterialIcon.TextColor = Color.LightGray;
            }
            FormTitleLabel.Text = Globals.ORCurrentWorkingFormName;
            await vm.GetData();
            FormDataStack.IsEnabled = true;
            DataItemPicker.ItemsSource = vm.DataItemPickerList;

            if (DropDownIndex == -1)
            {
                DataItemPicker.SelectedIndex = 0;
            }
            else
            {
                DataItemPicker.SelectedIndex = DropDownIndex;
                DropDownIndex = -1;
            }

            cBoxIAgree.IsChecked = vm.PageData.Status;

            // The total is MaxForm + 1. For example, ORCurrentWorkingSeq 2 and MaxForm 4 give
            // "Form 2 Of 5" in the resource wording.
            FormNumberLabel.Text = AppResources.Form + " " + Globals.ORCurrentWorkingSeq.ToString() + " " + AppResources.Of + " " + (Globals.ORUserPackets.MaxForm + 1).ToString();

            // PreviousButtonClicked acts only on a black left arrow, so only a form with Sequence
            // above zero can go back.
            if (Globals.ORUserPackets.OnlineRegistrationForms.Where(o => o.Id == Globals.ORCurrentWorkingFormId && o.ScreenName == Globals.ORCurrentWorkingFormName).FirstOrDefault().Sequence > 0)
            {
                LeftMetarialIcon.TextColor = Color.Black;
            }
            if (Globals.ORUserPackets.OnlineRegistrationForms.Where(o => o.Id == Globals.ORCurrentWorkingFormId && o.ScreenName == Globals.ORCurrentWorkingFormName).FirstOrDefault().Sequence < Globals.ORUserPackets.MaxForm)
            {
                RightMetarialIcon.TextColor = Color.Black;
            }
            RightMetarialIcon.TextColor = Color.Black;
            InitialLoad = false;
            AddNewParentLabel.Text = AppResources.AddContact;
            UserDialogs.Instance.HideLoading();
            // Runs after InitialLoad is cleared so the buttons match the contact just selected.
            DisableButtons();
        }

        private async void SaveFormClicked(object sender, EventArgs e)
        {
            if (IsPageBusy == false)
            {
                IsPageBusy = true;
                Utilities.DebugTrace("SaveFormClicked");
                await SaveData();
                IsPageBusy = false;
            }
        }

        private async void NextButtonClicked(object sender, EventArgs e)
        {
            Utilities.DebugTrace("NextButtonClicked");
            if (IsPageBusy == false)
            {
                IsPageBusy = true;
                if (await SaveData() == true)
                {
                    // The current form is found by both Id and ScreenName, and
                    // Utilities.OnlineRegistrationNavigate gives the screen name for Sequence + 1.
                    // A name RedirectToNextPrevious doesn't match sends the user to the form list.
                    var SequenceNo = Globals.ORUserPackets.OnlineRegistrationForms.Where(o => o.Id == Globals.ORCurrentWorkingFormId && o.ScreenName == Globals.ORCurrentWorkingFormName).FirstOrDefault().Sequence;
                    await RedirectToNextPrevious(Utilities.OnlineRegistrationNavigate(SequenceNo + 1), false);
                }
                IsPageBusy = false;
            }
        }

        private async void ReturnToListClicked(object sender, EventArgs e)
        {
            Utilities.DebugTrace("ReturnToListClicked");
            if (IsPageBusy == false)
            {
                IsPageBusy = true;
                if (await SaveData() == true)
                {
                    // The empty name falls to the default case of RedirectToNextPrevious, which
                    // opens the form list.
                    await RedirectToNextPrevious("", false);
                }
                IsPageBusy = false;
            }
        }

        private void PreviousDataItemButtonClicked(object sender, EventArgs e)
        {
            Utilities.DebugTrace("PreviousDataItemButtonClicked");
            if (IsPageBusy == false)
            {
                IsPageBusy = true;
                // Stepping stops at the first entry. Setting SelectedIndex raises
                // DataItemPicker_SelectedIndexChanged, which loads that contact before
                // DisableButtons recolors the arrows.
                if (DataItemPicker.SelectedIndex > 0)
                {
                    DataItemPicker.SelectedIndex = DataItemPicker.SelectedIndex - 1;
                    DisableButtons();
                }
                IsPageBusy = false;
            }
        }

        private void NextDataItemButtonClicked(object sender, EventArgs e)
        {
            Utilities.DebugTrace("NextDataItemButtonClicked");
            if (IsPageBusy == false)
            {
                IsPageBusy = true;
                // Stepping stops at the last entry; e.g. with 3 contacts, index 2 is the end.
                if (DataItemPicker.SelectedIndex < DataItemPicker.Items.Count - 1)
                {
                    DataItemPicker.SelectedIndex = DataItemPicker.SelectedIndex + 1;
                    DisableButtons();
                }
                IsPageBusy = false;
            }
        }

        private async void PreviousButtonClicked(object sender, EventArgs e)
        {
            Utilities.DebugTrace("PreviousButtonClicked");
            // The arrow's color doubles as its enabled state; OnAppearing paints it black only
            // when the form has an earlier sequence.
            if (LeftMetarialIcon.TextColor != Color.Black) return;

            if (IsPageBusy == false)
            {
                IsPageBusy = true;
                var SavedSucceeded = await SaveData();
                IsPageBusy = false;

                if (SavedSucceeded)
                {
                    var SequenceNo = Globals.ORUserPackets.OnlineRegistrationForms.Where(o => o.Id == Globals.ORCurrentWorkingFormId && o.ScreenName == Globals.ORCurrentWorkingFormName).FirstOrDefault().Sequence;
                    // IgnoreRedirectToList is true here, so when no earlier screen name is matched
                    // the page stays put instead of opening the list.
                    await RedirectToNextPrevious(Utilities.OnlineRegistrationNavigate(SequenceNo - 1), true);
                }
            }
        }

        /// <summary>
        /// Hands the chosen contact's Code to the view model and, once loading is over, refreshes
        /// the buttons. Errors are caught and ignored.
        /// </summary>
        private void DataItemPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            Utilities.DebugTrace("DataItemPicker_SelectedIndexChanged");
            try
            {
                DropDownSelectionChanging = true;
                var Picker = (LookUpData)DataItemPicker.SelectedItem;
                // A null selection ends the handler here.
                if (Picker == null) return;
                vm.PickerItemChanged(Picker.Code);
                if (InitialLoad == false) DisableButtons();
                DropDownSelectionChanging = false;
            }
            catch (Exception ex)
            {
            }
        }

        private async void AddContactClicked(object sender, EventArgs e)
        {
            if (IsPageBusy == false)
            {
                IsPageBusy = true;
                Utilities.DebugTrace("AddContactClicked");
                await vm.AddNewEmergencyContact();
                // The agreement box is cleared, so the next SaveData skips validation and saves
                // with agreement false until the user checks it again.
                cBoxIAgree.IsChecked = false;
                DataItemPicker.ItemsSource = vm.DataItemPickerList;
                // The picker list is re-read from the view model and its last entry selected.
                DataItemPicker.SelectedIndex = DataItemPicker.Items.Count - 1;
                IsPageBusy = false;
                DisableButtons();
            }
        }

        private async void ResetButton_Tapped(object sender, EventArgs e)
        {
            Utilities.DebugTrace("ResetButton_Tapped");
            if (IsPageBusy == false)
            {
                IsPageBusy = true;
                // Reset only runs while the packet's Status is false and the user confirms the
                // warning.
                if (Globals.ORUserPackets.Status == false)
                {
                    var response = await DisplayAlert(AppResources.Warning, AppResources.ORWarningMessage, "OK", AppResources.Cancel);
                    if (response == true)
                    {
                        UserDialogs.Instance.ShowLoading(null);
                        // The server copy for this form is deleted first. The page then builds a
                        // fresh view model and reloads it with InitialLoad set, so the reload
                        // doesn't mark anything dirty.
                        await Globals.SisService.DeleteOnlineRegistrationEmergencyContactData(Globals.ORCurrentWorkingFormId);

                        InitialLoad = true;
                        vm = new OnlineRegEmergencyContactViewModel();
                        BindingContext = vm;
                        vm.LinkScreenId = Globals.ORCurrentWorkingFormId;
                        await vm.GetData();
                        DataItemPicker.ItemsSource = vm.DataItemPickerList;
                        DataItemPicker.SelectedIndex = 0;
                        cBoxIAgree.IsChecked = vm.PageData.Status;
                        vm.IsDirty = false;
                        InitialLoad = false;
                        DisableButtons();
                        UserDialogs.Instance.HideLoading();
                    }
                }
                IsPageBusy = false;
            }
        }

        private async void DeleteEmergencyContactClicked(object sender, EventArgs e)
        {
            if (IsPageBusy == false)
            {
                IsPageBusy = true;
                Utilities.DebugTrace("DeleteEmergencyContactClicked");
                var response = await DisplayAlert(AppResources.Warning, AppResources.DeleteMessage
                , AppResources.Yes, AppResources.No);
                if (response == true)
                {
                    // The selected contact's Code is passed to RemoveEmergencyContact, then the
                    // picker returns to the first entry.
                    vm.RemoveEmergencyContact(((LookUpData)DataItemPicker.SelectedItem).Code);
                    DataItemPicker.SelectedIndex = 0;
                    DisableButtons();
                }
                IsPageBusy = false;
            }
        }

        /// <summary>
        /// Recomputes visibility for the whole page, not only buttons. Each block after the
        /// defaults only hides or disables, so later rules win. For example, a packet with Status
        /// true hides add and delete even when contacts exist.
        /// </summary>
        private void DisableButtons()
        {
            Utilities.DebugTrace("DisableButtons");
            ButtonStack.IsVisible = true;
            DeleteEmergencyCtStack.IsVisible = false;
            AddNewContactStack.IsVisible = true;
            DataItemStack.IsVisible = true;
            DataItemPicker.IsVisible = true;
            DeleteEmergencyCtStack.IsVisible = true;
            FormDataStack.IsVisible = true;
            NoDataStack.IsVisible = false;

            // With no active forms, NoDataStack replaces the contact editor.
            if (vm.ActiveFormsCount() == 0)
            {
                DeleteEmergencyCtStack.IsVisible = false;
                DataItemStack.IsVisible = false;
                DataItemPicker.IsVisible = false;
                FormDataStack.IsVisible = false;
                NoDataStack.IsVisible = true;
            }

            if (Globals.ORUserPackets.Status == true)
            {
                DeleteEmergencyCtStack.IsVisible = false;
                AddNewContactStack.IsVisible = false;
                cBoxIAgree.IsEnabled = false;
            }
            FormDataStack.IsEnabled = true;

            // A first formData entry flagged RemoveContact is shown read-only, with every field
            // background set to light grey.
            if (vm.formData.Count > 0 && vm.formData.FirstOrDefault().RemoveContact == true)
            {
                DeleteEmergencyCtStack.IsVisible = false;
                FormDataStack.IsEnabled = false;

                vm.formData.FirstOrDefault().RemoveContact = true;
                vm.formData.FirstOrDefault().AddressNewBGColor = Color.LightGray;
                vm.formData.FirstOrDefault().CallingOrderNewBGColor = Color.LightGray;
                vm.formData.FirstOrDefault().CellPhoneNewBGColor = Color.LightGray;
                vm.formData.FirstOrDefault().CityNewBGColor = Color.LightGray;
                vm.formData.FirstOrDefault().CommentNewBGColor = Color.LightGray;
                vm.formData.FirstOrDefault().DoNotAllowToLeaveNewBGColor = Color.LightGray;
                vm.formData.FirstOrDefault().FirstNameNewBGColor = Color.LightGray;
                vm.formData.FirstOrDefault().HomePhoneNewBGColor = Color.LightGray;
                vm.formData.FirstOrDefault().LastNameNewBGColor = Color.LightGray;
                vm.formData.FirstOrDefault().MiddleNameNewBGColor = Color.LightGray;
                vm.formData.FirstOrDefault().RelationshipNewBGColor = Color.LightGray;
                vm.formData.FirstOrDefault().StateNewBGColor = Color.LightGray;
                vm.formData.FirstOrDefault().WorkPhoneNewBGColor = Color.LightGray;
                vm.formData.FirstOrDefault().WorkPhoneExtBGColor = Color.LightGray;
                vm.formData.FirstOrDefault().ZipCodeNewBGColor = Color.LightGray;
            }

            // Add and delete are hidden when the district flag V10 is false and the "Add New /
            // Delete Existing" field is not visible.
            if (Globals.DistrictLogin.V10 == false && vm.FieldIsVisible("Add New / Delete Existing") == false)
            {
                AddNewContactStack.IsVisible = false;
                DeleteEmergencyCtStack.IsVisible = false;
            }

            PreviousEmergencyCtMetarialIcon.TextColor = Color.Black;
            NextEmergencyCtMetarialIcon.TextColor = Color.Black;
            // The arrows grey at the ends of the list. With 3 contacts, index 0 greys Previous and
            // index 2 greys Next; with one contact both are grey.
            if (DataItemPicker.Items.Count > 0 && DataItemPicker.SelectedIndex == 0) PreviousEmergencyCtMetarialIcon.TextColor = Color.LightGray;
            if (DataItemPicker.Items.Count > 0 && DataItemPicker.SelectedIndex == DataItemPicker.Items.Count - 1) NextEmergencyCtMetarialIcon.TextColor = Color.LightGray;
        }

        /// <summary>
        /// Returns whether the caller may move on. With Status true, nothing is validated or saved
        /// and the result is true. Otherwise, validation runs only with the agreement box checked,
        /// and the save runs once validation and the student check pass. The page is then reloaded
        /// at the old picker index.
        /// </summary>
        private async Task<bool> SaveData()
        {
            Utilities.DebugTrace("SaveData");
            UserDialogs.Instance.ShowLoading(null);

            bool IsValid = true;
            int OldIndex = DataItemPicker.SelectedIndex;

            if (Globals.ORUserPackets.Status == false)
            {
                if (cBoxIAgree.IsChecked)
                {
                    if (DataItemPicker.Items.Count > 0)
                    {
                        var Picker = (LookUpData)DataItemPicker.SelectedItem;
                        // The shown contact is checked first; only if it passes are all contacts
                        // checked in list order.
                        IsValid = await vm.IsValidData(Picker.Code);

                        if (IsValid)
                        {
                            var PickerIndex = 0;
                            foreach (LookUpData item in vm.DataItemPickerList)
                            {
                                if (IsValid)
                                {
                                    // Each contact is selected before it is checked, and the loop
                                    // stops at the first failure, so the picker is left on the
                                    // contact that failed.
                                    DataItemPicker.SelectedIndex = PickerIndex;
                                    IsValid = await vm.IsValidData(item.Code);
                                }

                                if (IsValid == false) break;
                                PickerIndex++;
                            }
                        }
                    }
                }

                if (IsValid)
                {
                    var Procceed = true;

                    // Student coverage is checked only when the box is checked and the global
                    // student list has entries.
                    if (cBoxIAgree.IsChecked && Globals.StudentList.Any())
                    {
                        var StuErrMsg = "";

                        if (vm.PageData.OnlineRegistrationEmergencyContactDetail.Where(o => o.AssociatedStudents != null && o.AssociatedStudents.Any()).Any())
                        {
                            // The students come from the first contact that has any, and each is
                            // looked for, checked, under every contact. For example, with students
                            // A and B, where A is checked under one contact and B under none, the
                            // message lists B.
                            foreach (OnlineRegistrationEmergencyContactToStudentDTO stu in vm.PageData.OnlineRegistrationEmergencyContactDetail.Where(o => o.AssociatedStudents != null && o.AssociatedStudents.Any()).FirstOrDefault().AssociatedStudents)
                            {
                                bool StuFound = false;
                                //Check if all selected students have atleast one emergency contact
                                foreach (OnlineRegistrationEmergencyContactDetailDTO s in vm.PageData.OnlineRegistrationEmergencyContactDetail)
                                {
                                    if (s.AssociatedStudents != null)
                                    {
                                        if (s.AssociatedStudents.Where(x=>x.StudentCheckedNew== true  && x.StudentId==stu.StudentId).Any())
                                        {
                                            StuFound = true;
                                        }
                                    }
                                }
                                if (StuFound == false)
                                {
                                    StuErrMsg = StuErrMsg + "\n" + stu.StudentName;
                                }
                            }
                        }

                        if (StuErrMsg.Length > 0)
                        {
                            // Continue keeps IsValid true and saves anyway; Cancel stops the save
                            // and returns false.
                            if (!await DisplayAlert(AppResources.Warning, AppResources.NoEmergencyAssociatedMessage + "\n\n" + StuErrMsg, "Continue", "Cancel"))
                            {
                                Procceed = false;
                                IsValid = false;
                            }
                        }
                    }

                    if (Procceed)
                    {
                        // The agreement state is saved with the data. The view model is then
                        // replaced and reloaded, the old picker index restored and IsDirty
                        // cleared, all while InitialLoad is set.
                        await vm.SaveData(cBoxIAgree.IsChecked);
                        InitialLoad = true;
                        vm = new OnlineRegEmergencyContactViewModel();
                        BindingContext = vm;
                        vm.LinkScreenId = Globals.ORCurrentWorkingFormId;
                        await vm.GetData();
                        DataItemPicker.ItemsSource = vm.DataItemPickerList;
                        DataItemPicker.SelectedIndex = OldIndex;
                        cBoxIAgree.IsChecked = vm.PageData.Status;
                        vm.IsDirty = false;
                        InitialLoad = false;
                    }
                }

            }
            UserDialogs.Instance.HideLoading();
            return IsValid;
        }

        private void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            Utilities.DebugTrace("Picker_SelectedIndexChanged");
            try
            {
                // Marks the form dirty only after loading, so values set by bindings during a load
                // or reload don't count as edits.
                if (InitialLoad == false) vm.IsDirty = true;
            }
            catch (Exception ex)
            {
            }
        }

        private void Entry_TextChange(object sender, EventArgs e)
        {
            Utilities.DebugTrace("Entry_TextChange");
            try
            {
                if (InitialLoad == false) vm.IsDirty = true;
            }
            catch (Exception ex)
            {
            }
        }

        private void Entry_TextChange(object sender, TextChangedEventArgs e)
        {
            Utilities.DebugTrace("Entry_TextChange");
            try
            {
                if (InitialLoad == false) vm.IsDirty = true;
            }
            catch (Exception ex)
            {
            }
        }
        #endregion Methods
    }
}
