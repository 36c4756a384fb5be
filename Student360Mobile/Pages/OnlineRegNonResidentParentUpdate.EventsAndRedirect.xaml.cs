/*
 * Handles events and navigation for the non-resident parent page. The switch and checkbox handlers
 * mark the view model dirty, but only once InitialLoad is false. Tapping an entry stores the
 * picker index and marks the form dirty. It then opens the detail page modally for the entry in
 * the first formData item whose Sequence matches the tap parameter. RedirectToNextPrevious maps a
 * form class name to a new page pushed modally, with a fallback to the data form list.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Student360Mobile.Models;
using Plugin.Settings;

namespace Student360Mobile.Pages
{
    public partial class OnlineRegNonResidentParentUpdate : ContentPage
    {
        private void Switch_Toggled(object sender, ToggledEventArgs e)
        {
            Utilities.DebugTrace("Switch_Toggled");

            try
            {
                // Changes made while the form is first being filled are not counted as edits.
                if (InitialLoad == false)
                    vm.IsDirty = true;
            }
            catch(Exception) { }
        }

        private void CheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            Utilities.DebugTrace("CheckBox_CheckedChanged");

            try
            {
                if (InitialLoad == false)
                    vm.IsDirty = true;
            }
            catch(Exception) { }
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The tap parameter is an entry's Sequence as text, for example "2".
            string Param = ((TappedEventArgs)e).Parameter.ToString();

            // Remember the selected picker index prior to opening Detail Update Screen:
            DropDownIndex = DataItemPicker.SelectedIndex;

            // Marked dirty on every tap, whether or not the detail page changes anything.
            vm.IsDirty = true;

            // use sequence number in data to locate the correct entry
            OnlineRegistrationNonResidentParentListDTO NonResidentParentDTO =
                (vm.formData.FirstOrDefault().OnlineRegistrationNonResidentParentList.Where(o => (o.Sequence.ToString() == Param)).FirstOrDefault());

            var label = "Non Resident Parent " + Param;

            // The detail page gets the matched DTO object itself, plus a label built from Param,
            // such as "Non Resident Parent 2".
            await Navigation.PushModalAsync(new OnlineRegNonResidentParentDetailUpdate(label, NonResidentParentDTO) );

        }

        public async Task RedirectToNextPrevious(string className, bool IgnoreRedirectToList = false)
        {
            // Each known name pushes a fresh page modally on top of this one.
            switch (className)
            {
                case "OnlineRegHouseholdParentUpdate":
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

                case OnlineRegNonResidentParentUpdate.className:
                    await Navigation.PushModalAsync(new OnlineRegNonResidentParentUpdate());
                    break;

                case "OnlineRegCustomForm":
                    await Navigation.PushModalAsync(new OnlineRegCustomForm());
                    break;

                // This name pushes nothing and skips the fallback to the list.
                case "health/medical":
                    break;


                default:
                    // Unknown names set Globals.NavigationCode to 1 and open the data form list,
                    // unless IgnoreRedirectToList is true.
                    if (IgnoreRedirectToList == false)
                    {
                        Globals.NavigationCode = 1;
                        await Navigation.PushModalAsync(new OnlineRegDataFormList());
                    }
                    break;
            }
        }

}

}
