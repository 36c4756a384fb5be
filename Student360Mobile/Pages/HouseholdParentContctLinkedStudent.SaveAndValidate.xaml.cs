/*
 * Applies per-field visibility and editability rules to the linked-student page, validates the
 * input and writes the edited values into the shared parent contact data in Globals.
 * SetControlsState looks up each field by name in Globals.FamilyDataFieldsList for portalArea; a
 * field with no setting whose control is hidden has its row collapsed, and MarkedDeleted disables
 * the visible fields. SaveData copies the picker choices into pageData, runs IsValidInput, then
 * either appends pageData to the contact's linked students or updates the matching entry one field
 * at a time. The change handlers set IsDirty and call ControlDataChanged only after InitialLoad is
 * false.
 */
using Acr.UserDialogs;
using Student360Mobile.CustomControls;
using Student360Mobile.Models;
using Student360Mobile.Resx;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    public partial class HouseholdParentContctLinkedStudent : ContentPage
    {
        /// <summary>
        /// Called from the constructor and again after Delete. Each field follows the same pattern:
        /// a matching FamilyDataFields entry sets the visibility of the label and control and the
        /// control's enabled state; without an entry, the row height drops to zero only if the
        /// control is already hidden.
        /// </summary>
        private void SetControlsState()
        {
            FamilyDataFields familydatafields;

            // FirstOrDefault yields null when portalArea has no setting for this field name.
            familydatafields = Globals.FamilyDataFieldsList.Where(o => o.Area == portalArea && o.FieldName == "Contact Type").FirstOrDefault();
            if (familydatafields != null)
            {
                RelationshipPicker.IsVisible = familydatafields.Visible;
                RelationshipLabel.IsVisible = familydatafields.Visible;
                RelationshipPicker.IsEnabled = familydatafields.Editable;
                if (MarkedDeleted && familydatafields.Visible)
                {
                    RelationshipPicker.IsEnabled = false;
                }
            }
            else if (RelationshipPicker.IsVisible == false)
            {
                // Collapses the row so that a hidden field leaves no gap in the grid.
                rowRelationship.Height = new GridLength(0);
            }

            // Primary contact has no field setting: it is always shown and is disabled only when
            // the link is marked deleted.
            PrimaryContact.IsVisible = true;
            PrimaryContactLabel.IsVisible = true;
            if (MarkedDeleted)
            {
                PrimaryContact.IsEnabled = false;
            }
            familydatafields = Globals.FamilyDataFieldsList.Where(o => o.Area == portalArea && o.FieldName == "Lives With").FirstOrDefault();
            if (familydatafields != null)
            {
                LivesWith.IsVisible = familydatafields.Visible;
                LivesWithLabel.IsVisible = familydatafields.Visible;
                LivesWith.IsEnabled = familydatafields.Editable;
                if (MarkedDeleted && familydatafields.Visible)
                {
                    LivesWith.IsEnabled = false;
                }
            }
            else if (LivesWith.IsVisible == false)
            {
                rowLivesWith.Height = new GridLength(0);
            }
            familydatafields = Globals.FamilyDataFieldsList.Where(o => o.Area == portalArea && o.FieldName == "Emergency").FirstOrDefault();
            if (familydatafields != null)
            {
                EmergencyContact.IsVisible = familydatafields.Visible;
                EmergencyContactLabel.IsVisible = familydatafields.Visible;
                EmergencyContact.IsEnabled = familydatafields.Editable;
                if (MarkedDeleted && familydatafields.Visible)
                {
                    EmergencyContact.IsEnabled = false;
                }
            }
            else if (EmergencyContact.IsVisible == false)
            {
                rowEmergencyCt.Height = new GridLength(0);
            }
            familydatafields = Globals.FamilyDataFieldsList.Where(o => o.Area == portalArea && o.FieldName == "Emergency Calling Sequence").FirstOrDefault();
            if (familydatafields != null)
            {
                CallingOrderPicker.IsVisible = familydatafields.Visible;
                CallingOrderLabel.IsVisible = familydatafields.Visible;
                CallingOrderPicker.IsEnabled = familydatafields.Editable;
                // For this field the deleted check tests Editable rather than Visible.
                if (MarkedDeleted && familydatafields.Editable)
                {
                    CallingOrderPicker.IsEnabled = false;
                }
            }
            else if (CallingOrderPicker.IsVisible == false)
            {
                rowCallingSeq.Height = new GridLength(0);
            }
            familydatafields = Globals.FamilyDataFieldsList.Where(o => o.Area == portalArea && o.FieldName == "Guardian").FirstOrDefault();
            if (familydatafields != null)
            {
                IsGuardian.IsVisible = familydatafields.Visible;
                IsGuardianLabel.IsVisible = familydatafields.Visible;
                IsGuardian.IsEnabled = familydatafields.Editable;
                if (MarkedDeleted && familydatafields.Visible)
                {
                    IsGuardian.IsEnabled = false;
                }
            }
            else if (IsGuardian.IsVisible == false)
            {
                rowIsGuardian.Height = new GridLength(0);
            }
            familydatafields = Globals.FamilyDataFieldsList.Where(o => o.Area == portalArea && o.FieldName == "Pick Up").FirstOrDefault();
            if (familydatafields != null)
            {
                CanPickUp.IsVisible = familydatafields.Visible;
                CanPickUpLabel.IsVisible = familydatafields.Visible;
                CanPickUp.IsEnabled = familydatafields.Editable;
                if (MarkedDeleted && familydatafields.Visible)
                {
                    CanPickUp.IsEnabled = false;
                }
            }
            else if (CanPickUp.IsVisible == false)
            {
                rowCanPickUp.Height = new GridLength(0);
            }
            familydatafields = Globals.FamilyDataFieldsList.Where(o => o.Area == portalArea && o.FieldName == "Custody").FirstOrDefault();
            if (familydatafields != null)
            {
                HasCustody.IsVisible = familydatafields.Visible;
                HasCustodyLabel.IsVisible = familydatafields.Visible;
                HasCustody.IsEnabled = familydatafields.Editable;
                if (MarkedDeleted && familydatafields.Visible)
                {
                    HasCustody.IsEnabled = false;
                }
            }
            else if (HasCustody.IsVisible == false)
            {
                rowHasCustody.Height = new GridLength(0);
            }
            familydatafields = Globals.FamilyDataFieldsList.Where(o => o.Area == portalArea && o.FieldName == "Restricted").FirstOrDefault();
            if (familydatafields != null)
            {
                Restricted.IsVisible = familydatafields.Visible;
                RestrictedLabel.IsVisible = familydatafields.Visible;
                Restricted.IsEnabled = familydatafields.Editable;
                if (MarkedDeleted && familydatafields.Visible)
                {
                    Restricted.IsEnabled = false;
                }
                // This assignment leaves Restricted disabled whenever a setting exists, whatever
                // Editable says.
                Restricted.IsEnabled = false;
            }
            else if (Restricted.IsVisible == false)
            {
                rowRestricted.Height = new GridLength(0);
            }
        }
        /// <summary>
        /// RemoveStudent is stored on pageData, so the removal flag travels with the record written
        /// into Globals.
        /// </summary>
        private async System.Threading.Tasks.Task SaveData(bool RemoveStudent)
        {
            List<ParentPortalDataUpdateHouseholdParentLinkedStudentsDTO> studentList;

            UserDialogs.Instance.ShowLoading();
            // The picker's LookUpData Id is copied into RelationshipNew only when the stored and
            // new relationship values already differ; the calling sequence below follows the same
            // rule.
            if (pageData.Relationship != pageData.RelationshipNew)
            {
                if (RelationshipPicker.SelectedItem != null)
                {
                    pageData.RelationshipNew = (((LookUpData)RelationshipPicker.SelectedItem).Id);
                }
            }
            if (pageData.CallingSequence != pageData.CallingSequenceNew)
            {
                if (CallingOrderPicker.SelectedItem != null)
                {
                    pageData.CallingSequenceNew = (((LookUpData)CallingOrderPicker.SelectedItem).Id);
                }
            }
            UserDialogs.Instance.HideLoading();
            // On invalid input, Globals and IsDirty are left unchanged, and IsValidInput has
            // already shown the alert.
            if (await IsValidInput())
            {
                UserDialogs.Instance.ShowLoading();
                pageData.RemoveStudentFromContact = RemoveStudent;
                if (_StudentId == 0) // new student added, so add it to parent contact dto
                {
                    // Id and CodeDescription come from the selected LookUpData; a null selection
                    // for a new student has already failed IsValidInput.
                    pageData.StudentId = Convert.ToInt32(((LookUpData)StudentListPicker.SelectedItem).Id);
                    pageData.StudentName = ((LookUpData)StudentListPicker.SelectedItem).CodeDescription;
                    // Copies the contact's linked students into a list, appends pageData and
                    // assigns the list back. FirstOrDefault gives null when no contact has
                    // _PeopleId, and the member access then throws.
                    studentList = Globals.ParentContactData.ParentPortalDataUpdateHouseholdParentContacts.Where(o => o.PeopleId == _PeopleId).FirstOrDefault().ParentPortalDataUpdateHouseholdParentLinkedStudents.ToList();
                    studentList.Add(pageData);
                    Globals.ParentContactData.ParentPortalDataUpdateHouseholdParentContacts.Where(o => o.PeopleId == _PeopleId).FirstOrDefault().ParentPortalDataUpdateHouseholdParentLinkedStudents = studentList;
                    // Sends the LinkedStudentDeleted message even when a student was added, so its
                    // subscribers also run after an add.
                    MessagingCenter.Send(this, "LinkedStudentDeleted");
                }
                else
                {
                    // For an existing student, each edited value is copied onto the entry whose
                    // StudentId equals _StudentId inside the contact with _PeopleId; every line
                    // repeats both lookups.
                    Globals.ParentContactData.ParentPortalDataUpdateHouseholdParentContacts.Where(o => o.PeopleId == _PeopleId).FirstOrDefault().ParentPortalDataUpdateHouseholdParentLinkedStudents.Where(o => o.StudentId == _StudentId).FirstOrDefault().RelationshipNew = pageData.RelationshipNew;
                    Globals.ParentContactData.ParentPortalDataUpdateHouseholdParentContacts.Where(o => o.PeopleId == _PeopleId).FirstOrDefault().ParentPortalDataUpdateHouseholdParentLinkedStudents.Where(o => o.StudentId == _StudentId).FirstOrDefault().PrimaryContactNew = pageData.PrimaryContactNew;
                    Globals.ParentContactData.ParentPortalDataUpdateHouseholdParentContacts.Where(o => o.PeopleId == _PeopleId).FirstOrDefault().ParentPortalDataUpdateHouseholdParentLinkedStudents.Where(o => o.StudentId == _StudentId).FirstOrDefault().LivesWithNew = pageData.LivesWithNew;
                    Globals.ParentContactData.ParentPortalDataUpdateHouseholdParentContacts.Where(o => o.PeopleId == _PeopleId).FirstOrDefault().ParentPortalDataUpdateHouseholdParentLinkedStudents.Where(o => o.StudentId == _StudentId).FirstOrDefault().EmergencyContactNew = pageData.EmergencyContactNew;
                    Globals.ParentContactData.ParentPortalDataUpdateHouseholdParentContacts.Where(o => o.PeopleId == _PeopleId).FirstOrDefault().ParentPortalDataUpdateHouseholdParentLinkedStudents.Where(o => o.StudentId == _StudentId).FirstOrDefault().CallingSequenceNew = pageData.CallingSequenceNew;
                    Globals.ParentContactData.ParentPortalDataUpdateHouseholdParentContacts.Where(o => o.PeopleId == _PeopleId).FirstOrDefault().ParentPortalDataUpdateHouseholdParentLinkedStudents.Where(o => o.StudentId == _StudentId).FirstOrDefault().IsGuardianNew = pageData.IsGuardianNew;
                    Globals.ParentContactData.ParentPortalDataUpdateHouseholdParentContacts.Where(o => o.PeopleId == _PeopleId).FirstOrDefault().ParentPortalDataUpdateHouseholdParentLinkedStudents.Where(o => o.StudentId == _StudentId).FirstOrDefault().CanPickUpNew = pageData.CanPickUpNew;
                    Globals.ParentContactData.ParentPortalDataUpdateHouseholdParentContacts.Where(o => o.PeopleId == _PeopleId).FirstOrDefault().ParentPortalDataUpdateHouseholdParentLinkedStudents.Where(o => o.StudentId == _StudentId).FirstOrDefault().HasCustodyNew = pageData.HasCustodyNew;
                    Globals.ParentContactData.ParentPortalDataUpdateHouseholdParentContacts.Where(o => o.PeopleId == _PeopleId).FirstOrDefault().ParentPortalDataUpdateHouseholdParentLinkedStudents.Where(o => o.StudentId == _StudentId).FirstOrDefault().RestrictedNew = pageData.RestrictedNew;
                }
                // IsDirty is cleared only after the values are written.
                IsDirty = false;
                UserDialogs.Instance.HideLoading();
            }
        }
        /// <summary>
        /// Turns pickers with missing required choices red and returns false if any exists. A
        /// visible relationship that differs from the stored one is tinted orange and one that
        /// matches is cleared; neither case affects validity. Example: Relationship 2 and
        /// RelationshipNew 4 give orange and the input stays valid.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> IsValidInput()
        {
            bool IsValid = true;
            if (RelationshipPicker.SelectedItem == null)
            {
                RelationshipPicker.BackgroundColor = IxroliaColors.IxroliaRed;
                IsValid = false;
            }
            else if (RelationshipPicker.IsVisible && (RelationshipPicker.SelectedItem as LookUpData).CodeDescription.Trim() == "")
            {
                RelationshipPicker.BackgroundColor = IxroliaColors.IxroliaRed;
                IsValid = false;
            }
            else if (RelationshipPicker.IsVisible && pageData.Relationship == pageData.RelationshipNew)
            {
                RelationshipPicker.BackgroundColor = Color.Transparent;
            }
            else if (RelationshipPicker.IsVisible && pageData.Relationship != pageData.RelationshipNew)
            {
                RelationshipPicker.BackgroundColor = IxroliaColors.IxroliaOrange;
            }
            // A student is required only for a new link, where _StudentId is 0.
            if (_StudentId == 0 && StudentListPicker.SelectedItem == null)
            {
                StudentListPicker.BackgroundColor = IxroliaColors.IxroliaRed;
                IsValid = false;
            }
            if (!IsValid)
            {
                // One alert covers every field marked red.
                await DisplayAlert(AppResources.Error, AppResources.RequiredRedField, "OK");
            }
            return IsValid;
        }
        /// <summary>
        /// After the initial load, any picker change marks the page dirty, reports the picker's Id,
        /// and refreshes pageData's StudentId and PID_ID from the selected student. Exceptions,
        /// such as those from a null selection, are caught so the event handler never throws.
        /// </summary>
        private void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (!InitialLoad)
                {
                    IsDirty = true;
                    ControlDataChanged((sender as Picker).Id);
                    pageData.StudentId = Convert.ToInt32(((LookUpData)StudentListPicker.SelectedItem).Id);
                    pageData.PID_ID = Convert.ToInt32(((LookUpData)StudentListPicker.SelectedItem).Code);
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// After the initial load, a text change marks the page dirty and reports the entry's Id;
        /// exceptions are caught.
        /// </summary>
        private void Entry_TextChange(object sender, EventArgs e)
        {
            try
            {
                if (!InitialLoad)
                {
                    IsDirty = true;
                    ControlDataChanged((sender as BaseEntry).Id);
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Shared handler for both the Toggled and PropertyChanged subscriptions. The sender is
        /// cast with as, so a Picker sender becomes null; the exception that follows is caught, but
        /// IsDirty has already been set to true.
        /// </summary>
        private void Switch_Toggled(object sender, EventArgs e)
        {
            try
            {
                if (!InitialLoad)
                {
                    IsDirty = true;
                    ControlDataChanged((sender as Switch).Id);
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// The order matters: the deleted flag and the red color are set before SetControlsState
        /// disables the visible fields, then SaveData(true) writes the removal before the modal
        /// closes and the message is sent.
        /// </summary>
        private async void DeleteLinkedStudent_Clicked(object sender, EventArgs e)
        {
            UserDialogs.Instance.ShowLoading();
            MarkedDeleted = true;
            pageData.RemoveStudentFromContact = true;
            pageData.BGColor = IxroliaColors.IxroliaRed;
            SetControlsState();
            UserDialogs.Instance.HideLoading();
            // If validation fails inside SaveData, the modal still closes and the message is still
            // sent.
            await SaveData(true);
            await Navigation.PopModalAsync();
            MessagingCenter.Send(this, "LinkedStudentDeleted");
        }
    }
}
