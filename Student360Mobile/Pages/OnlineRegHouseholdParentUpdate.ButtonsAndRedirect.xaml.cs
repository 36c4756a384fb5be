/*
 * Runs the household parent page's button state, refresh and navigation logic. DisableButtons sets
 * which of the add-contact and delete-student stacks show, whether the agree checkbox is enabled,
 * whether student linking is locked on the first form entry, and how the previous/next arrows are
 * coloured. It bases this on the district V10 flag, the packet status, field configuration and the
 * picker's current item. RefreshPage swaps in a fresh view model, loads its data, rebinds the
 * picker and checkbox, and then clears the dirty flag. RedirectToNextPrevious turns a page name
 * string into a new modal page.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Student360Mobile.Models;

namespace Student360Mobile.Pages
{
    public partial class OnlineRegHouseholdParentUpdate : ContentPage
    {
        private void DisableButtons()
        {
            Utilities.DebugTrace("DisableButtons");

            // First check that form should allow adding addition parent
            DeleteStudentStack.IsVisible = false;
            // Without V10, add-contact shows only when exactly one contact is not marked for
            // removal. For example, two active contacts leave it hidden. With V10 it always starts
            // visible. The later checks in this method can still hide it.
            if (!Globals.DistrictLogin.V10 && (vm.PageData.OnlineRegistrationHouseholdParentContacts.Where(o => o.RemoveContact == false).Count() == 1)) { AddNewContactStack.IsVisible = true; }
            else if (Globals.DistrictLogin.V10) { AddNewContactStack.IsVisible = true; } else { AddNewContactStack.IsVisible = false; }

            // Requires a selected picker item. The delete stack shows only when its Code contains
            // "-" or equals "0".
            LookUpData selectedData = (LookUpData)DataItemPicker.SelectedItem;
            if (selectedData.Code.Contains("-") || selectedData.Code == "0") { DeleteStudentStack.IsVisible = true; }

            // Any exception in the linking-lock block is swallowed, so the visibility overrides
            // below still run.
            try
            {
                if (Globals.DistrictLogin.V10 && vm.formData != null)
                {
                    if (Globals.ORUserPackets.Status) { vm.formData.FirstOrDefault().LinkStudentDisabled = true; }

                    // Counts the students on the first form entry that are not being removed from
                    // the contact.
                    Int32 NumberStudents = vm.formData.FirstOrDefault().OnlineRegistrationHouseholdParentLinkedStudents.Where(o => o.RemoveStudentFromContact == false).Count();

                    // First throws when no contact has the current user's member id, and the empty
                    // catch then skips the rest of this block.
                    OnlineRegistrationHouseholdParentContactsDTO CurrentUser = vm.PageData.OnlineRegistrationHouseholdParentContacts.Where(o => o.PeopleId == vm.PageData.CurrentUserMemberId).First();
                    if (CurrentUser != null)
                    {
                        // Counts the current user's linked students with PrimaryContact set,
                        // whatever their removal flag.
                        Int32 TotalActivePrimaryContact = CurrentUser.OnlineRegistrationHouseholdParentLinkedStudents.Where(o => o.PrimaryContact == true).Count();

                        // Linking starts out locked only when the packet status is set. It is also
                        // locked when the user is primary contact for as many students as the form
                        // has active links. For example, 2 active links and 2 primary gives
                        // locked.
                        vm.formData.FirstOrDefault().LinkStudentDisabled = Globals.ORUserPackets.Status;
                        if (TotalActivePrimaryContact == NumberStudents)
                        {
                            vm.formData.FirstOrDefault().LinkStudentDisabled = true;
                        }
                    }
                }

            }
            catch (Exception)
            { }

            // These overrides run after the earlier logic so they win: a set packet status hides
            // both stacks and disables the agree checkbox.
            if (Globals.ORUserPackets.Status)
            {
                AddNewContactStack.IsVisible = false;
                DeleteStudentStack.IsVisible = false;
                cBoxIAgree.IsEnabled = false;
            }

            if (Globals.DistrictLogin.V10 && Globals.ORDisableSelfFieldsOnForm)
            {
                DeleteStudentStack.IsVisible = false;
            }

            // Outside V10, field configuration can also hide add-contact.
            if (!Globals.DistrictLogin.V10 && !vm.FieldIsVisible("Household Parent 2", "Add if none"))
            {
                AddNewContactStack.IsVisible = false;
            }

            // Both arrows are reset to black first, then the one at an end of the list is greyed.
            // For example, with 3 items and index 2, only Next turns grey.
            PreviousStudentMetarialIcon.TextColor = Color.Black;
            NextStudentMetarialIcon.TextColor = Color.Black;
            if (DataItemPicker.Items.Count > 0) { if (DataItemPicker.SelectedIndex == 0) { PreviousStudentMetarialIcon.TextColor = Color.LightGray; } }
            if (DataItemPicker.Items.Count > 0) { if (DataItemPicker.SelectedIndex == DataItemPicker.Items.Count - 1) { NextStudentMetarialIcon.TextColor = Color.LightGray; } }
        }

        /// <summary>
        /// Each call replaces the view model and BindingContext, so anything held from the previous
        /// view model is dropped.
        /// </summary>
        private async Task RefreshPage(Int32 ItemIndex = 0)
        {
            Utilities.DebugTrace("RefreshPage");

            // InitialLoad stays true while the picker index and checkbox are assigned below.
            InitialLoad = true;
            vm = new ViewModels.OnlineRegHouseholdParentViewModel();
            BindingContext = vm;

            vm.LinkScreenId = Globals.ORCurrentWorkingFormId;
            await vm.GetData();

            DataItemPicker.ItemsSource = vm.DataItemPickerList;
            // Set after ItemsSource so the index applies to the new list; defaults to the first
            // item.
            DataItemPicker.SelectedIndex = ItemIndex;

            cBoxIAgree.IsChecked = vm.PageData.Status;

            // Since setup form defaults were set (not marked dirty) when page initial loaded we can to reset to clean
            vm.IsDirty = false;
            InitialLoad = false;
        }

        /// <summary>
        /// Unknown names open the data form list unless IgnoreRedirectToList is true.
        /// </summary>
        public async Task RedirectToNextPrevious(String className, Boolean IgnoreRedirectToList = false)
        {
            switch (className)
            {
                case OnlineRegHouseholdParentUpdate.className:
                    await Navigation.PushModalAsync(new OnlineRegHouseholdParentUpdate());
                    break;
                case "OnlineRegHouseholdAddressUpdate":
                    await Navigation.PushModalAsync(new OnlineRegHouseholdAddressUpdate());
                    break;
                case "OnlineRegStudentInfoUpdate":
                    await Navigation.PushModalAsync(new OnlineRegStudentInfoUpdate());
                    break;
                case "OnlineRegEmergencyContactUpdate":
                    await Navigation.PushModalAsync(new OnlineRegEmergencyContactUpdate());
                    break;
                case "OnlineRegNonResidentParentUpdate":
                    await Navigation.PushModalAsync(new OnlineRegNonResidentParentUpdate());
                    break;
                case "OnlineRegCustomForm":
                    await Navigation.PushModalAsync(new OnlineRegCustomForm());
                    break;
                // This name matches but opens no page.
                case "health/medical":
                    break;
                default:
                    // NavigationCode is set to 1 before the list page is pushed.
                    if (!IgnoreRedirectToList) { Globals.NavigationCode = 1; await Navigation.PushModalAsync(new OnlineRegDataFormList()); }
                    break;
            }
        }

        private void AddNewEmergencyContact_Toggle(object sender, ToggledEventArgs e)
        {
            // Writes to the first form entry, so formData must hold at least one item.
            vm.formData.FirstOrDefault().EmergencySequenceEnabled = e.Value;
        }
    }
}
