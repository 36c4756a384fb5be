/*
 * Handles validation, change tracking and saving for one student linked to a parent. Each field
 * has an original value and a "New" value on _linkedStudentData. ControlDataChanged compares them
 * to colour controls orange when changed, and IsValidInput marks missing required values red.
 * SaveData copies picker values into the New fields and validates them. It then appends the link
 * when _StudentId is 0, or writes the New values into the matching entry in _PageData. The change
 * handlers mark the page dirty only after InitialLoad is false. Delete marks the link removed,
 * disables controls through SetControlsState, saves and closes the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Student360Mobile.Models;
using Student360Mobile.Resx;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    public partial class OnlineRegHouseholdParentUpdateLinkedStudent : ContentPage
    {
        /// <summary>
        /// RemoveStudent is true only on the delete path.
        /// </summary>
        private async System.Threading.Tasks.Task SaveData(bool RemoveStudent)
        {
            // set any new values to be saved
            UserDialogs.Instance.ShowLoading();
            // The picker value is copied only when the stored New value already differs from the
            // original and an item is selected. Otherwise the New value set earlier by
            // ControlDataChanged stands.
            if (_linkedStudentData.Relationship != _linkedStudentData.RelationshipNew && RelationshipPicker.SelectedItem != null)
            {
                _linkedStudentData.RelationshipNew = (RelationshipPicker.SelectedItem as LookUpData).Id;

            }
            if (_linkedStudentData.CallingSequence != _linkedStudentData.CallingSequenceNew && CallingOrderPicker.SelectedItem != null)
            {
                _linkedStudentData.CallingSequenceNew = (CallingOrderPicker.SelectedItem as LookUpData).Id;

            }
            // Loading is hidden before validation because IsValidInput may show an alert that the
            // overlay would cover.
            UserDialogs.Instance.HideLoading();
            if (await IsValidInput() == true)
            {
                UserDialogs.Instance.ShowLoading();
                // Set before branching; the new-link branch overrides it to false.
                _linkedStudentData.RemoveStudentFromContact = RemoveStudent;
                // A _StudentId of 0 means a new link, so the student comes from StudentListPicker
                // rather than an existing entry.
                if (_StudentId == 0)
                {
                    _linkedStudentData.StudentId = Convert.ToInt32((StudentListPicker.SelectedItem as LookUpData).Id);
                    _linkedStudentData.StudentName = (StudentListPicker.SelectedItem as LookUpData).CodeDescription;
                    _linkedStudentData.RemoveStudentFromContact = false;
                    // Copies the contact's linked students into a new list, appends the new link
                    // and assigns the list back to the property.
                    List<OnlineRegistrationHouseholdParentLinkedStudentsDTO> l = _PageData.OnlineRegistrationHouseholdParentContacts.Where(o => o.PeopleId == _PeopleId).FirstOrDefault().OnlineRegistrationHouseholdParentLinkedStudents.ToList();
                    l.Add(_linkedStudentData);
                    _PageData.OnlineRegistrationHouseholdParentContacts.Where(o => o.PeopleId == _PeopleId).
                        FirstOrDefault().OnlineRegistrationHouseholdParentLinkedStudents = l;

                    
                }
                else
                {
                    // find student
                    _PageData.OnlineRegistrationHouseholdParentContacts.Where(o => o.PeopleId == _PeopleId).
                        FirstOrDefault().OnlineRegistrationHouseholdParentLinkedStudents.Where(o => o.StudentId == _StudentId).FirstOrDefault().RelationshipNew =
                        _linkedStudentData.RelationshipNew;
                    // Each assignment repeats the lookup by PeopleId and StudentId and copies one
                    // New field into the first matching entry. Only New fields are written in this
                    // branch.
                    _PageData.OnlineRegistrationHouseholdParentContacts.Where(o => o.PeopleId == _PeopleId).
                        FirstOrDefault().OnlineRegistrationHouseholdParentLinkedStudents.Where(o => o.StudentId == _StudentId).FirstOrDefault().PrimaryContactNew =
                        _linkedStudentData.PrimaryContactNew;
                    _PageData.OnlineRegistrationHouseholdParentContacts.Where(o => o.PeopleId == _PeopleId).
                        FirstOrDefault().OnlineRegistrationHouseholdParentLinkedStudents.Where(o => o.StudentId == _StudentId).FirstOrDefault().LivesWithNew =
                        _linkedStudentData.LivesWithNew;
                    _PageData.OnlineRegistrationHouseholdParentContacts.Where(o => o.PeopleId == _PeopleId).
                        FirstOrDefault().OnlineRegistrationHouseholdParentLinkedStudents.Where(o => o.StudentId == _StudentId).FirstOrDefault().EmergencyContactNew =
                        _linkedStudentData.EmergencyContactNew;
                    _PageData.OnlineRegistrationHouseholdParentContacts.Where(o => o.PeopleId == _PeopleId).
                        FirstOrDefault().OnlineRegistrationHouseholdParentLinkedStudents.Where(o => o.StudentId == _StudentId).FirstOrDefault().CallingSequenceNew =
                        _linkedStudentData.CallingSequenceNew;
                    _PageData.OnlineRegistrationHouseholdParentContacts.Where(o => o.PeopleId == _PeopleId).
                        FirstOrDefault().OnlineRegistrationHouseholdParentLinkedStudents.Where(o => o.StudentId == _StudentId).FirstOrDefault().IsGuardianNew =
                        _linkedStudentData.IsGuardianNew;
                    _PageData.OnlineRegistrationHouseholdParentContacts.Where(o => o.PeopleId == _PeopleId).
                        FirstOrDefault().OnlineRegistrationHouseholdParentLinkedStudents.Where(o => o.StudentId == _StudentId).FirstOrDefault().CanPickUpNew =
                        _linkedStudentData.CanPickUpNew;
                    _PageData.OnlineRegistrationHouseholdParentContacts.Where(o => o.PeopleId == _PeopleId).
                        FirstOrDefault().OnlineRegistrationHouseholdParentLinkedStudents.Where(o => o.StudentId == _StudentId).FirstOrDefault().HasCustodyNew =
                        _linkedStudentData.HasCustodyNew;


                    _PageData.OnlineRegistrationHouseholdParentContacts.Where(o => o.PeopleId == _PeopleId).
                        FirstOrDefault().OnlineRegistrationHouseholdParentLinkedStudents.Where(o => o.StudentId == _StudentId).FirstOrDefault().RestrictedNew =
                    _linkedStudentData.RestrictedNew;
                }
                // Cleared only after validation passes, so a failed save leaves the page dirty and
                // Back still asks before discarding.
                IsDirty = false;

                UserDialogs.Instance.HideLoading();
            }

        }

        /// <summary>
        /// Red marks a required value that is missing or blank and makes the result false. Orange
        /// marks a value that differs from the original, and transparent marks an unchanged one.
        /// </summary>
        private async Task<bool> IsValidInput()
        {
            bool IsValid = true;

            


            // validate data
            if (RelationshipPicker.SelectedItem == null)
            {

                // A null relationship selection fails whether or not the picker is visible.
                RelationshipPicker.BackgroundColor = IxroliaColors.IxroliaRed;
                IsValid = false;
            }
            else if (RelationshipPicker.IsVisible == true && (RelationshipPicker.SelectedItem as LookUpData).CodeDescription.Trim().Length == 0)
            {
                // A visible picker whose item description is blank or whitespace also fails.
                RelationshipPicker.BackgroundColor = IxroliaColors.IxroliaRed;
                IsValid = false;
            }

            else if (RelationshipPicker.IsVisible == true &&
                 _linkedStudentData.Relationship == _linkedStudentData.RelationshipNew
                 )
            {
                RelationshipPicker.BackgroundColor = Color.Transparent;
            }
            else if (RelationshipPicker.IsVisible == true &&
                        _linkedStudentData.Relationship != _linkedStudentData.RelationshipNew
                        )
            {
                RelationshipPicker.BackgroundColor = IxroliaColors.IxroliaOrange;
            }
            // Reset first so a colour from an earlier failed check does not linger.
            CallingOrderPicker.BackgroundColor = Color.Transparent;
            // An emergency contact must have a calling sequence other than "0". For example,
            // EmergencyContactNew true with CallingSequenceNew " 0 " fails after Trim.
            if (_linkedStudentData.EmergencyContactNew == true && _linkedStudentData.CallingSequenceNew.Trim() =="0" )
            {
                CallingOrderPicker.BackgroundColor = IxroliaColors.IxroliaRed;
                IsValid = false;
            }
            else if (_linkedStudentData.EmergencyContactNew == true && _linkedStudentData.CallingSequenceNew != _linkedStudentData.CallingSequence)
            {
                CallingOrderPicker.BackgroundColor = IxroliaColors.IxroliaOrange;
            }





            // A student must be chosen only when creating a new link.
            if (_StudentId == 0 && StudentListPicker.SelectedItem == null)
            {
                StudentListPicker.BackgroundColor = IxroliaColors.IxroliaRed;
                IsValid = false;
            }

            // One alert covers every failed field; the red backgrounds show which ones.
            if (IsValid == false)
            {
                await DisplayAlert(
                   AppResources.Error,
                   AppResources.RequiredRedField,
                   "OK");
            }
            return IsValid;
        }

        /// <summary>
        /// Every picker shares this handler. After marking dirty and refreshing colours, it
        /// re-reads StudentId and PID_ID from StudentListPicker. If that picker has no selection,
        /// the cast gives null and the catch swallows the exception after the earlier steps have
        /// run.
        /// </summary>
        private void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (InitialLoad == false)
                {
                    IsDirty = true;
                    ControlDataChanged((sender as Picker).Id);
                    _linkedStudentData.StudentId = Convert.ToInt32((StudentListPicker.SelectedItem as LookUpData).Id);
                    _linkedStudentData.PID_ID = Convert.ToInt32((StudentListPicker.SelectedItem as LookUpData).Code);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same pattern as the picker handler for entries, without the student reassignment.
        /// </summary>
        private void Entry_TextChange(object sender, EventArgs e)
        {
            try
            {
                if (InitialLoad == false)
                {
                    IsDirty = true;
                    ControlDataChanged((sender as CustomControls.BaseEntry).Id);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same pattern for switches, keyed by the switch's Id.
        /// </summary>
        private void Switch_Toggled(object sender, EventArgs e)
        {
            try
            {
                if (InitialLoad == false)
                {
                    IsDirty = true;
                    ControlDataChanged((sender as Switch).Id);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// SetControlsState runs after MarkedDeleted is set so the fields are disabled.
        /// PopModalAsync runs after SaveData returns, whether or not validation passed.
        /// </summary>
        private async void DeleteLinkedStudent_Clicked(object sender, EventArgs e)
        {
            UserDialogs.Instance.ShowLoading();
            MarkedDeleted = true;
            _linkedStudentData.RemoveStudentFromContact = true;
            _linkedStudentData.BGColor = IxroliaColors.IxroliaRed;
            SetControlsState();
            UserDialogs.Instance.HideLoading();
            await SaveData(true);
            await Navigation.PopModalAsync();
        }

        /// <summary>
        /// ControlDataChanged refreshes only the block whose control Id matches, or every block
        /// when given Guid.Empty. Rows collapsed to height 0 are skipped. Each block resets the
        /// background to transparent, then colours it orange if the original and New values differ.
        /// The single catch means an exception in one block skips all blocks after it.
        /// </summary>
        private void ControlDataChanged(Guid ControlId)
        {
            try
            {
                if (rowRelationship.Height.Value != 0)
                {
                    if (ControlId == Guid.Empty ||
                        ControlId == RelationshipPicker.Id)
                    {
                        if (RelationshipPicker.SelectedItem != null)
                        {
                            _linkedStudentData.RelationshipNew = (RelationshipPicker.SelectedItem as LookUpData).Id;
                        }
                        RelationshipPicker.BackgroundColor = Color.Transparent;
                        if (_linkedStudentData.Relationship != _linkedStudentData.RelationshipNew)
                        {
                            RelationshipPicker.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
                                  

                if (rowPrimaryContact.Height.Value != 0)
                {
                    if (ControlId == Guid.Empty ||
                        ControlId == PrimaryContact.Id)
                    {
                        PrimaryContact.BackgroundColor = Color.Transparent;
                        if (_linkedStudentData.PrimaryContact != _linkedStudentData.PrimaryContactNew)
                        {
                            PrimaryContact.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }

                

                if (rowLivesWith.Height.Value != 0)
                {
                    if (ControlId == Guid.Empty ||
                        ControlId == LivesWith.Id)
                    {
                        LivesWith.BackgroundColor = Color.Transparent;
                        if (_linkedStudentData.LivesWith != _linkedStudentData.LivesWithNew)
                        {
                            LivesWith.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
                if (rowEmergencyCt.Height.Value != 0)
                {
                    if (ControlId == Guid.Empty ||
                        ControlId == EmergencyContact.Id)
                    {
                        EmergencyContact.BackgroundColor = Color.Transparent;
                        if (_linkedStudentData.EmergencyContact != _linkedStudentData.EmergencyContactNew)
                        {
                            EmergencyContact.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                        // The calling order picker is editable only while the New emergency
                        // contact flag is true.
                        if (_linkedStudentData.EmergencyContactNew == true)
                        {
                            CallingOrderPicker.IsEnabled = true;
                        }
                        else
                        {
                            CallingOrderPicker.IsEnabled = false;
                        }
                    }
                }
                if (rowCallingSeq.Height.Value != 0)
                {
                    if (ControlId == Guid.Empty ||
                    ControlId == CallingOrderPicker.Id)
                    {
                        // Reads the selected item without a null check, so with no selection the
                        // exception skips the Guardian, Pick Up and Custody blocks.
                        _linkedStudentData.CallingSequenceNew = (CallingOrderPicker.SelectedItem as LookUpData).Id;
                        CallingOrderPicker.BackgroundColor = Color.Transparent;
                        // An empty original is normalized to "0" before comparing. For example,
                        // original "" and New "0" compare as unchanged and show no orange.
                        if (_linkedStudentData.CallingSequence == string.Empty)
                        {
                            _linkedStudentData.CallingSequence = "0";
                        }
                        if (_linkedStudentData.CallingSequence != _linkedStudentData.CallingSequenceNew)
                        {
                            CallingOrderPicker.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }

                if (rowIsGuardian.Height.Value != 0)
                {
                    if (ControlId == Guid.Empty ||
                        ControlId == IsGuardian.Id)
                    {
                        IsGuardian.BackgroundColor = Color.Transparent;
                        if (_linkedStudentData.IsGuardian != _linkedStudentData.IsGuardianNew)
                        {
                            IsGuardian.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }

                if (rowCanPickUp.Height.Value != 0)
                {
                    if (ControlId == Guid.Empty ||
                        ControlId == CanPickUp.Id)
                    {
                        CanPickUp.BackgroundColor = Color.Transparent;
                        if (_linkedStudentData.CanPickUp != _linkedStudentData.CanPickUpNew)
                        {
                            CanPickUp.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
                if (rowHasCustody.Height.Value != 0)
                {
                    if (ControlId == Guid.Empty ||
                        ControlId == HasCustody.Id)
                    {
                        HasCustody.BackgroundColor = Color.Transparent;
                        if (_linkedStudentData.HasCustody != _linkedStudentData.HasCustodyNew)
                        {
                            HasCustody.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

        }
    }
}
