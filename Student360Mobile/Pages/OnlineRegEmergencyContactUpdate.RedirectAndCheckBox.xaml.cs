/*
 * Reacts to the per-student check boxes of an emergency contact and moves between registration
 * screens. When a check box with ClassId "Main" changes after loading, every student linked to the
 * first formData entry takes that contact's relationship id, and the student whose row was toggled
 * also gets the matching relationship item. RedirectToNextPrevious turns a screen name into a new
 * modal page and falls back to the form list.
 */
using System;
using System.Linq;
using Student360Mobile.Models;
using Student360Mobile.ViewModels;
using Xamarin.Forms;
using Student360Mobile;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Student360Mobile.Pages;
using Xamarin.Forms.Shapes;

namespace Student360Mobile.Pages
{
    public partial class OnlineRegEmergencyContactUpdate : ContentPage
    {
        /// <summary>
        /// Changes made while InitialLoad is set are ignored, so values filled in by bindings
        /// during a load don't mark the form dirty. DropDownSelectionChanging keeps relation
        /// updates off while the contact picker is switching. Any exception is caught and dropped.
        /// </summary>
        void CheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            Utilities.DebugTrace("CheckBox_CheckedChanged");
            try
            {
                if (!InitialLoad)
                {
                    vm.IsDirty = true;
                    if (((sender as CheckBox).ClassId) == "Main" && DropDownSelectionChanging == false)
                    {
                        string currentStudent = "";

                        // The student id comes from the ClassId of the check box's grandparent
                        // when that is a Grid. Otherwise currentStudent stays empty and no row
                        // below gets a new relationship item.
                        if ((sender as CheckBox).Parent.Parent.GetType() == typeof(Grid))
                            currentStudent = ((sender as CheckBox).Parent.Parent as Grid).ClassId;
                        foreach (OnlineRegistrationEmergencyContactToStudentDTO linked in vm.formData.FirstOrDefault().AssociatedStudents)
                        {
                            linked.ParentRelation = Convert.ToInt32(vm.formData.FirstOrDefault().RelationshipItem.Id);
                            if (linked.StudentId.ToString() == currentStudent)
                            {
                                // FirstOrDefault gives null when no item in the student's
                                // RelationshipList has that id.
                                linked.RelationshipItemChild = (linked.RelationshipList.Where(o => o.Id == linked.ParentRelation.ToString()).FirstOrDefault());
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
       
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
                case "OnlineRegStudentInfoUpdate":
                    await Navigation.PushModalAsync(new OnlineRegStudentInfoUpdate());
                    break;
                case OnlineRegEmergencyContactUpdate.className:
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
                
                
                // Any other name, including the empty string from ReturnToListClicked, opens the
                // form list. The exception is when IgnoreRedirectToList is set, as
                // PreviousButtonClicked does, which leaves the page where it is.
                default:
                    if (!IgnoreRedirectToList)
                    {
                        Globals.NavigationCode = 1;
                        await Navigation.PushModalAsync(new Pages.OnlineRegDataFormList());
                    }
                    break;
            }
        }
    }
}
