/*
 * Lets a user edit the household parent contacts of an online registration packet, one contact at
 * a time through DataItemPicker. OnAppearing loads the data through vm.GetData, fills the picker,
 * sets the agree checkbox and the "Form N of M" label, and enables the form arrows. Edits only set
 * IsDirty once InitialLoad is false. SaveData is the single save path: it validates one or all
 * contacts, saves, and can refresh the page. Next, Previous and Return-to-list navigate only when
 * SaveData returns true, while add, delete and cancel rebuild the picker and call DisableButtons.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Student360Mobile.Models;
using Student360Mobile.ViewModels;
using Xamarin.Forms;

namespace Student360Mobile.Pages
{
    public partial class OnlineRegHouseholdParentUpdate : ContentPage
    {
        public const string className = "OnlineRegHouseholdParentUpdate";
        /// <summary>
        /// Stays true while controls are filled in code, so the change handlers below do not set
        /// IsDirty for those programmatic changes; OnAppearing and the reset reload set it true,
        /// then back to false.
        /// </summary>
        private bool InitialLoad = true;

        public OnlineRegHouseholdParentUpdate()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // OnAppearing runs each time the page is shown, including on return from the
            // linked-student modal, so the guard is raised again before any control is refilled.
            InitialLoad = true;
            LeftMetarialIcon.Text = "\ue5c4";
            RightMetarialIcon.Text = "\ue5c8";
            ReturnListMetarialIcon.Text = "\ue241";
            SaveMaterialIcon.Text = "\ue5ca";
            RefreshMaterialIcon.Text = "\ue042";
            AddNewMetarialIcon.Text = "\ue148";
            PreviousStudentMetarialIcon.Text = "\ue5c4";
            NextStudentMetarialIcon.Text = "\ue5c8";
            DeleteNewMetarialIcon.Text = "\ue15d";
            CancelMaterialIcon.Text = "\ue5c4";

            // Both form arrows start gray and turn black only when a neighbouring form exists;
            // PreviousButtonClicked treats a black left arrow as its enabled state.
            LeftMetarialIcon.TextColor = Color.LightGray;
            RightMetarialIcon.TextColor = Color.LightGray;

            vm.LinkScreenId = Globals.ORCurrentWorkingFormId; // Set the To location for navigation link
            Globals.ORNewItem = false;

            // When the packet's Status is true, Save and Refresh are grayed, and SaveData also
            // skips validation and saving and returns true.
            if (Globals.ORUserPackets.Status)
            {
                SaveMaterialIcon.TextColor = Color.LightGray;
                RefreshMaterialIcon.TextColor = Color.LightGray;
            }

            // GetData must finish before DataItemPickerList, PageData and intLastSelectedItemIndex
            // are read below.
            await vm.GetData();
            // Read before the picker is refilled and reset to 0, so that the index stored by
            // StudentNameTaped_GoToLink can be restored at the end of this method.
            int LastItemIndex = vm.intLastSelectedItemIndex;

            DataItemPicker.ItemsSource = vm.DataItemPickerList;

            // Setting the index fires DataItemPicker_SelectedIndexChanged, which passes the first
            // entry's Code to PickerItemChanged; InitialLoad is still true, so the picker's dirty
            // handler leaves IsDirty alone.
            DataItemPicker.SelectedIndex = 0;

            cBoxIAgree.IsChecked = vm.PageData.Status;

            FormTitleLabel.Text = Globals.ORCurrentWorkingFormName; // Form Title

            // With ORCurrentWorkingSeq 2 and MaxForm 4, this shows the Form resource, then 2, the
            // Of resource and 5.
            FormNumberLabel.Text = Resx.AppResources.Form + " " + Globals.ORCurrentWorkingSeq.ToString() + " " + Resx.AppResources.Of + " " + (Globals.ORUserPackets.MaxForm + 1).ToString();

            // A Sequence above 0 means an earlier form exists; on the form with sequence 0 the
            // left arrow stays gray, so PreviousButtonClicked returns without saving.
            if (Globals.ORUserPackets.OnlineRegistrationForms.Where(o => o.Id == Globals.ORCurrentWorkingFormId && o.ScreenName == Globals.ORCurrentWorkingFormName).FirstOrDefault().Sequence > 0)
            {
                LeftMetarialIcon.TextColor = Color.Black;
            }

            if (Globals.ORUserPackets.OnlineRegistrationForms.Where(o => o.Id == Globals.ORCurrentWorkingFormId && o.ScreenName == Globals.ORCurrentWorkingFormName).FirstOrDefault().Sequence < Globals.ORUserPackets.MaxForm)
            {
                RightMetarialIcon.TextColor = Color.Black;
            }
            RightMetarialIcon.TextColor = Color.Black;

            // From here on, user edits set IsDirty.
            InitialLoad = false;

            if (!Globals.DistrictLogin.V10)
            {
                AddNewParentLabel.Text = "Add Parent 2";
            }
            // StudentNameTaped_GoToLink sets this flag before opening the linked-student modal; on
            // return the flag is cleared and the contact that was being viewed is selected again.
            if (vm.blnRedirectFromLinkedStudent == true)
            {
                vm.blnRedirectFromLinkedStudent = false;
                DataItemPicker.SelectedIndex = LastItemIndex;
            }
            DisableButtons();
        }

        async void SaveFormClicked(object sender, EventArgs e)
        {
            Utilities.DebugTrace("SaveFormClicked");
            await SaveData();
        }

        /// <summary>
        /// Returns false only when a validation fails, and then nothing is saved. The selected
        /// contact is validated if the agree box is checked, or if its Code is "0" under V10. With
        /// the box checked, every picker entry is then selected and validated in turn, stopping at
        /// the first failure and leaving the picker on it. For example, with three contacts where
        /// the second fails, the picker ends on index 1 and the method returns false.
        /// </summary>
        async Task<bool> SaveData(bool RefreshAfterSave = true)
        {
            Utilities.DebugTrace("SaveData");
            bool IsValid = true;

            // Captured before the validation loop moves the picker, so RefreshPage can return to
            // the contact the user started on.
            LookUpData OldPrimaryGuardian = (LookUpData)DataItemPicker.SelectedItem;
            int OldIndex = DataItemPicker.SelectedIndex;

            if (!Globals.ORUserPackets.Status)
            {
                // Without the agree box, contacts other than a V10 contact with Code "0" are saved
                // with no validation.
                if (cBoxIAgree.IsChecked || (OldPrimaryGuardian.Code == "0" && Globals.DistrictLogin.V10))
                {
                    IsValid = await vm.IsValidData(OldPrimaryGuardian.Code);

                    if (IsValid && cBoxIAgree.IsChecked) //Current selected item is valid, Let's iterate through all the pickers
                    {
                        int index = 0;
                        foreach (var item in vm.DataItemPickerList)
                        {
                            if (IsValid)
                            {
                                // Selecting the entry fires DataItemPicker_SelectedIndexChanged,
                                // so PickerItemChanged runs for each contact before IsValidData
                                // checks it.
                                DataItemPicker.SelectedIndex = index;
                                IsValid = await vm.IsValidData(item.Code);
                            }

                            if (!IsValid)
                            {
                                break;
                            }
                            index += 1;
                        }
                    }
                }

                if (IsValid)
                {
                    await vm.SaveData(cBoxIAgree.IsChecked);
                    // AddContactClicked sets v10AddNewMode under V10. After the save, this alert
                    // lists the students flagged PrimaryContact on the contact whose PeopleId
                    // matches CurrentUserMemberId, then clears the mode so it is shown once.
                    if (vm.v10AddNewMode == true)
                    {
                        string Message = "This contact has been associated with your students.\n\n";
                        var v10Parent = vm.PageData.OnlineRegistrationHouseholdParentContacts.Where(o => o.PeopleId == vm.PageData.CurrentUserMemberId).First();
                        if (v10Parent != null)
                        {
                            foreach (var item in v10Parent.OnlineRegistrationHouseholdParentLinkedStudents.Where(o => o.PrimaryContact == true))
                            {
                                Message += "\n" + item.StudentName;
                            }
                        }
                        Message += "\n\nUse the fields in the More area for the contact if you want to remove a student from the contact or change student-specific settings for this contact.";
                        await DisplayAlert("New Contact Added", Message, "Ok");
                        vm.v10AddNewMode = false;
                    }
                    // Every caller in this file uses the default of true.
                    if (RefreshAfterSave == true)
                    {
                        await RefreshPage(OldIndex);
                    }
                }
            }
            return IsValid;
        }

        /// <summary>
        /// This and the next three handlers share one pattern: after loading, any picker, entry,
        /// switch or checkbox change marks the page dirty.
        /// </summary>
        void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {

                if (!InitialLoad)
                {
                    vm.IsDirty = true;
                }
            }
            catch (Exception ex)
            {
            }
        }

        void Entry_TextChange(object sender, EventArgs e)
        {
            try
            {

                if (!InitialLoad)
                {
                    vm.IsDirty = true;
                }
            }
            catch (Exception ex)
            {
            }
        }

        void Switch_Toggled(object sender, ToggledEventArgs e)
        {
            try
            {

                if (!InitialLoad)
                {
                    vm.IsDirty = true;
                }
            }
            catch (Exception ex)
            {
            }
        }

        void CheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            Utilities.DebugTrace("CheckBox_CheckedChanged");
            try
            {
                if (!InitialLoad)
                {
                    vm.IsDirty = true;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Saves first, then moves to the form whose sequence is one above the current one; a
        /// failed validation keeps the user on this page.
        /// </summary>
        async void NextButtonClicked(object sender, EventArgs e)
        {
            Utilities.DebugTrace("NextButtonClicked");
            bool IsSaveSuccessful = await SaveData();
            if (IsSaveSuccessful)
            {
                int CurrentFormSequence = Globals.ORUserPackets.OnlineRegistrationForms.Where(o => o.Id == Globals.ORCurrentWorkingFormId && o.ScreenName == Globals.ORCurrentWorkingFormName).FirstOrDefault().Sequence;
                await RedirectToNextPrevious(Utilities.OnlineRegistrationNavigate(CurrentFormSequence + 1));
            }
        }

        async void ReturnToListClicked(object sender, EventArgs e)
        {
            Utilities.DebugTrace("ReturnToListClicked");
            bool IsSaveSuccessful = await SaveData();
            if (IsSaveSuccessful)
            {
                // An empty target is what this page passes when returning to the form list instead
                // of to a neighbouring form.
                await RedirectToNextPrevious(string.Empty);
            }
        }

        async void PreviousButtonClicked(object sender, EventArgs e)
        {
            Utilities.DebugTrace("PreviousButtonClicked");
            // A gray left arrow means there is no earlier form, so the tap is ignored before any
            // save happens.
            if (LeftMetarialIcon.TextColor != Color.Black)
            {
                return;
            }
            bool IsSaveSuccessful = await SaveData();
            if (IsSaveSuccessful)
            {
                int CurrentFormSequence = Globals.ORUserPackets.OnlineRegistrationForms.Where(o => o.Id == Globals.ORCurrentWorkingFormId && o.ScreenName == Globals.ORCurrentWorkingFormName).FirstOrDefault().Sequence;
                // The extra true argument is passed only on this backward path.
                await RedirectToNextPrevious(Utilities.OnlineRegistrationNavigate(CurrentFormSequence - 1), true);
            }
        }

        void PreviousDataItemButtonClicked(object sender, EventArgs e)
        {
            Utilities.DebugTrace("PreviousDataItemButtonClicked");
            // At index 0 nothing happens; the Next handler stops at the last index, Items.Count -
            // 1.
            if (DataItemPicker.SelectedIndex > 0)
            {
                DataItemPicker.SelectedIndex = DataItemPicker.SelectedIndex - 1;
                DisableButtons();
            }
        }

        void NextDataItemButtonClicked(object sender, EventArgs e)
        {
            Utilities.DebugTrace("NextDataItemButtonClicked");
            if (DataItemPicker.SelectedIndex < DataItemPicker.Items.Count - 1)
            {
                DataItemPicker.SelectedIndex = DataItemPicker.SelectedIndex + 1;
                DisableButtons();
            }
        }

        void DataItemPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            Utilities.DebugTrace("DataItemPicker_SelectedIndexChanged");
            try
            {
                LookUpData CurrentSelectedParent = (LookUpData)DataItemPicker.SelectedItem;

                // SelectedItem can be null, for example right after ItemsSource is replaced, so
                // nothing is passed to PickerItemChanged then.
                if (CurrentSelectedParent == null)
                {
                    return;
                }

                vm.PickerItemChanged(CurrentSelectedParent.Code, DataItemPicker.SelectedIndex);
                DisableButtons();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Under V10, the current contact is saved before the new one is added. After AddNewContact
        /// the picker is refilled, the agree box is cleared and the last entry is selected.
        /// </summary>
        async void AddContactClicked(object sender, EventArgs e)
        {
            Utilities.DebugTrace("AddContactClicked");
            if (Globals.DistrictLogin.V10)
            {
                await SaveData();
            }
            vm.v10AddNewMode = Globals.DistrictLogin.V10;
            vm.AddNewContact();
            cBoxIAgree.IsChecked = false;

            DataItemPicker.ItemsSource = vm.DataItemPickerList;

            DataItemPicker.SelectedIndex = DataItemPicker.Items.Count - 1;

            // The add area shows under V10, or otherwise when exactly one contact not marked
            // RemoveContact remains; for example, a non-V10 household with two active contacts
            // hides it.
            if (!Globals.DistrictLogin.V10 && vm.PageData.OnlineRegistrationHouseholdParentContacts.Where(o => o.RemoveContact == false).Count() == 1)
            {
                AddNewContactStack.IsVisible = true;
            }
            else if (Globals.DistrictLogin.V10)
            {
                AddNewContactStack.IsVisible = true;
            }
            else
            {
                AddNewContactStack.IsVisible = false;
            }
            DisableButtons();
        }

        async void DeleteParentClicked(object sender, EventArgs e)
        {
            Utilities.DebugTrace("DeleteParentClicked");
            // Nothing changes unless the user confirms; on confirmation the selected contact's
            // Code goes to RemoveParent and the picker is reset to its first entry.
            var answer = await DisplayAlert(Resx.AppResources.Warning, Resx.AppResources.DeleteMessage, Resx.AppResources.Yes, Resx.AppResources.No);
            if (answer)
            {
                vm.IsDirty = true;
                LookUpData ParentToRemove = (LookUpData)DataItemPicker.SelectedItem;
                vm.RemoveParent(ParentToRemove.Code);
                DataItemPicker.ItemsSource = vm.DataItemPickerList;
                DataItemPicker.SelectedIndex = 0;

                // This count includes contacts marked RemoveContact, unlike the add and cancel
                // handlers, which count only those not marked.
                if (!Globals.DistrictLogin.V10 && vm.PageData.OnlineRegistrationHouseholdParentContacts.Count() == 1)
                {
                    AddNewContactStack.IsVisible = true;
                }
                else if (Globals.DistrictLogin.V10)
                {
                    AddNewContactStack.IsVisible = true;
                }
                else
                {
                    AddNewContactStack.IsVisible = false;
                }

                DisableButtons();
            }
        }

        /// <summary>
        /// Stores IsDirty, the redirect flag and the current picker index, which OnAppearing uses
        /// to restore the selection when this page shows again after the modal.
        /// </summary>
        async void StudentNameTaped_GoToLink(object sender, EventArgs e)
        {
            Utilities.DebugTrace("StudentNameTaped_GoToLink");
            vm.IsDirty = true;
            vm.blnRedirectFromLinkedStudent = true;
            vm.intLastSelectedItemIndex = DataItemPicker.SelectedIndex;
            var StudentInfo = ((TappedEventArgs)e).Parameter as OnlineRegistrationHouseholdParentLinkedStudentsDTO;
            var CurrentParentContact = vm.PageData.OnlineRegistrationHouseholdParentContacts.Where(o => o.PeopleId == StudentInfo.ParentPeopleId).FirstOrDefault();
            await Navigation.PushModalAsync(new OnlineRegHouseholdParentUpdateLinkedStudent(vm.PageData, StudentInfo.ParentPeopleId, StudentInfo.StudentId));
        }

        async void StudentNameTaped_Delete(object sender, EventArgs e)
        {
            Utilities.DebugTrace("StudentNameTaped_Delete");
            var StudentInfo = ((TappedEventArgs)e).Parameter as OnlineRegistrationHouseholdParentLinkedStudentsDTO;
            var CurrentParentContact = vm.PageData.OnlineRegistrationHouseholdParentContacts.Where(o => o.PeopleId == StudentInfo.ParentPeopleId).FirstOrDefault();
            vm.IsDirty = true;
            // If the contact has exactly one linked student not marked RemoveStudentFromContact,
            // the delete is refused; with two or more, the confirm prompt follows. IsDirty is
            // already set either way.
            if (vm.PageData.OnlineRegistrationHouseholdParentContacts.Where(o => o.PeopleId == StudentInfo.ParentPeopleId).FirstOrDefault().OnlineRegistrationHouseholdParentLinkedStudents.Where(o => o.RemoveStudentFromContact == false).Count() == 1)
            {
                // The alert is not awaited, so the method returns at once.
                _ = DisplayAlert(Resx.AppResources.Warning, "Must have atleast one linked student", "OK");
                return;
            }
            var answer = await DisplayAlert(Resx.AppResources.Warning, Resx.AppResources.DeleteMessage, Resx.AppResources.Yes, Resx.AppResources.No);
            if (answer)
            {
                vm.RemoveLinkedStudent(StudentInfo.ParentPeopleId, StudentInfo.StudentId);

                DisableButtons();
            }
        }

        /// <summary>
        /// Only while Status is false. After the user confirms, the stored data for this form is
        /// deleted through SisService, and a new OnlineRegHouseholdParentViewModel is bound and
        /// reloaded. InitialLoad wraps the reload so the change handlers do not set IsDirty, and
        /// IsDirty is also cleared explicitly.
        /// </summary>
        async void ResetButton_Tapped(object sender, EventArgs e)
        {
            Utilities.DebugTrace("ResetButton_Tapped");
            if (!Globals.ORUserPackets.Status)
            {
                var Response = await DisplayAlert(Resx.AppResources.Warning, Resx.AppResources.ORWarningMessage, "OK", Resx.AppResources.Cancel);

                if (Response == true)
                {
                    await Globals.SisService.DeleteOnlineRegistrationHouseholdParentData(Globals.ORCurrentWorkingFormId);

                    //Load ViewModel
                    InitialLoad = true;
                    vm = new OnlineRegHouseholdParentViewModel();
                    BindingContext = vm;
                    vm.LinkScreenId = Globals.ORCurrentWorkingFormId;
                    await vm.GetData();
                    DataItemPicker.ItemsSource = vm.DataItemPickerList;
                    DataItemPicker.SelectedIndex = 0;
                    cBoxIAgree.IsChecked = vm.PageData.Status;
                    vm.IsDirty = false;
                    InitialLoad = false;
                }
            }
        }

        /// <summary>
        /// Removes whichever contact is selected, clears v10AddNewMode, returns the picker to the
        /// first entry, and applies the same add-area rule as AddContactClicked.
        /// </summary>
        void CancelButton_Tapped(object sender, EventArgs e)
        {
            LookUpData ParentToRemove = (LookUpData)DataItemPicker.SelectedItem;
            vm.RemoveParent(ParentToRemove.Code);
            vm.v10AddNewMode = false;
            DataItemPicker.ItemsSource = vm.DataItemPickerList;
            DataItemPicker.SelectedIndex = 0;

            if (!Globals.DistrictLogin.V10 && vm.PageData.OnlineRegistrationHouseholdParentContacts.Where(o => o.RemoveContact == false).Count() == 1)
            {
                AddNewContactStack.IsVisible = true;
            }
            else if (Globals.DistrictLogin.V10)
            {
                AddNewContactStack.IsVisible = true;
            }
            else
            {
                AddNewContactStack.IsVisible = false;
            }

            DisableButtons();
        }
    }
}
