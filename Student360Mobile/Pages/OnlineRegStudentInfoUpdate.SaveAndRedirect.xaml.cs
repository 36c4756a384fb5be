/*
 * SaveData validates the students when the user agrees, saves the page and then chooses one of
 * three paths. It can open address sync (V10), open linked-contact adding (non-V10), or rebuild
 * the view model and reload the same student. Reloads run with InitialLoad set true and then reset
 * the picker, agreement checkbox and IsDirty. RedirectToNextPrevious turns a page class name into
 * the modal page to push.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Student360Mobile.ViewModels;
using Student360Mobile.Models;
using Student360Mobile.Services;
using Student360Mobile.Pages;
using System.Threading.Tasks;
using Xamarin.Auth;
using System.Net.Http;
using Acr.UserDialogs;
using static System.Net.Mime.MediaTypeNames;
using System.Runtime.CompilerServices;
using Forms9Patch;
using Microsoft.AppCenter.Crashes;

namespace Student360Mobile.Pages
{
    public partial class OnlineRegStudentInfoUpdate : ContentPage
    {
        /// <summary>
        /// Returns false when validation or saving fails or when a redirect page is pushed. Returns
        /// true after a save and reload, and also when Globals.ORUserPackets.Status is already set,
        /// in which case nothing is saved.
        /// </summary>
        async Task<bool> SaveData()
        {
            Utilities.DebugTrace("SaveData");
            bool IsValid = true;
            // Remembered so the reload can reselect the same student.
            int OldIndex = DataItemPicker.SelectedIndex;

            // Check to make sure everything is validated before disable button. #85227
            if (!Globals.ORUserPackets.Status)       // Student info completed
            {
                // Students are validated only when the box is checked: first the selected one,
                // then each picker entry in order. The picker is moved onto each entry, so it is
                // left on the first one that fails; with three students where the second fails,
                // SelectedIndex ends at 1.
                if (cBoxIAgree.IsChecked)
                {
                    LookUpData item = (LookUpData)DataItemPicker.SelectedItem;
                    IsValid = await vm.IsValidData(item.Code);
                    if (IsValid)
                    {
                        int index = 0;
                        foreach (LookUpData li in vm.DataItemPickerList)
                        {
                            if (IsValid)
                            {
                                DataItemPicker.SelectedIndex = index;
                                IsValid = await vm.IsValidData(li.Code);
                            }

                            if (!IsValid)
                            {
                                break;
                            }
                            index = index + 1;
                        }
                    }
                }

                if (IsValid)
                {
                    UserDialogs.Instance.ShowLoading();
                    // The save carries the agreement flag; on failure the loading indicator is
                    // hidden and nothing is reloaded.
                    IsValid = await vm.SaveData(cBoxIAgree.IsChecked); // #85227

                    if (!IsValid) { UserDialogs.Instance.HideLoading(); return IsValid; }

                    // Update user packet was check.
                    if (cBoxIAgree.IsChecked)
                    {
                        // After an agreed save the user packet is fetched again and replaces
                        // Globals.ORUserPackets, whose Status is checked at the top of the next
                        // call.
                        var UserPacketTask = Globals.SisService.GetOnlineRegistrationUserPacket("");
                        await Task.WhenAll(UserPacketTask);
                        Globals.ORUserPackets = await UserPacketTask;
                    }

                    bool Redirect = false;

                    // Handle V10 Address sync #85585
                    if (Globals.DistrictLogin.V10)
                    {
                        // Display address match selections
                        var AddressTask = await Globals.SisService.GetOnlineRegistrationSyncAddress(vm.PageData);
                        // A non-null result is passed, with the reloaded page data, to the address
                        // sync page, and the method returns false.
                        if (AddressTask != null)
                        {
                            Redirect = true;
                            InitialLoad = true;
                            await vm.GetData();
                            UserDialogs.Instance.HideLoading();
                            await Navigation.PushModalAsync(new OnlineRegistrationAddressSyncV10(vm.PageData, AddressTask));
                            return false;
                        }
                    }
                    else if (!Globals.DistrictLogin.V10 && cBoxIAgree.IsChecked)
                    {
                        // If the new student has linked contacts, give the option to add them.
                        List<OnlineRegistrationLinkStudentToContactDTO> AdditionalParents = await Globals.SisService.GetNewStudentLinkedContacts(Globals.ORCurrentWorkingFormId);
                        // Only reached without V10 and with the box checked.
                        if (AdditionalParents != null && AdditionalParents.Any())
                        {
                            Redirect = true;
                            // InitialLoad stays true while the new view model is bound and the
                            // picker reset, and is cleared before the page is pushed.
                            InitialLoad = true;                       // Avoid data changes 
                            Globals.ORAddNewStudentFromUHD = false;
                            InitialLoad = true;
                            vm = new OnlineRegStudentInfoViewModel();
                            this.BindingContext = vm;
                            vm.LinkScreenId = Globals.ORCurrentWorkingFormId;
                            await vm.GetData();
                            DataItemPicker.ItemsSource = vm.DataItemPickerList;
                            DataItemPicker.SelectedIndex = 0;
                            // Called directly so the first student's form is loaded, whether or
                            // not setting the index raised the event.
                            DataItemPicker_SelectedIndexChanged(null, null);
                            cBoxIAgree.IsChecked = vm.PageData.Status;
                            vm.IsDirty = false;
                            InitialLoad = false;
                            OnlineRegStudentLinkedContactAdd page = new OnlineRegStudentLinkedContactAdd(AdditionalParents);
                            UserDialogs.Instance.HideLoading();
                            await Navigation.PushModalAsync(page);
                            return false;
                        }
                    }

                    // Without a redirect the page reloads in place, reselecting the student held
                    // before the save.
                    if (!Redirect)
                    {
                        InitialLoad = true;
                        vm = new OnlineRegStudentInfoViewModel();
                        this.BindingContext = vm;
                        vm.LinkScreenId = Globals.ORCurrentWorkingFormId;
                        await vm.GetData();
                        DataItemPicker.ItemsSource = vm.DataItemPickerList;
                        DataItemPicker.SelectedIndex = OldIndex;
                        // The handler is called directly only for index 0; other indices depend on
                        // the SelectedIndexChanged event from the assignment.
                        if (DataItemPicker.SelectedIndex == 0)
                        {
                            DataItemPicker_SelectedIndexChanged(null, null);
                        }
                        // The checkbox takes the saved status, and IsDirty is cleared after the
                        // reload.
                        cBoxIAgree.IsChecked = vm.PageData.Status;
                        vm.IsDirty = false;
                        InitialLoad = false;
                        DisableButtons();       // #88214 - Don't allow the person to go back and update
                        UserDialogs.Instance.HideLoading();
                    }
                }
            }
            return IsValid;
        }

        /// <summary>
        /// Each known name pushes a new page instance, and "health/medical" pushes nothing. Any
        /// other name pushes the data form list with Globals.NavigationCode set to 1, unless
        /// IgnoreRedirectToList is true.
        /// </summary>
        public async Task RedirectToNextPrevious(string className, bool IgnoreRedirectToList = false)
        {
            switch (className)
            {
                case "OnlineRegHouseholdParentUpdate":
                    await Navigation.PushModalAsync(new OnlineRegHouseholdParentUpdate());
                    break;
                case "OnlineRegHouseholdAddressUpdate":
                    await Navigation.PushModalAsync(new OnlineRegHouseholdAddressUpdate());
                    break;
                // Matches this class's own className constant, so the page can push a new instance
                // of itself.
                case OnlineRegStudentInfoUpdate.className:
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
                case "health/medical":
                    break;
                default:
                    if (!IgnoreRedirectToList)
                    {
                        Globals.NavigationCode = 1;
                        await Navigation.PushModalAsync(new OnlineRegDataFormList());
                    }
                    break;
            }
        }
    }
}
