using System;
using System.Linq;
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    public partial class OnlineRegHouseholdParentUpdateLinkedStudent : Xamarin.Forms.ContentPage
    {

        #region Methods

        // method to end the current form
        protected async void ToolbarBackButton_Clicked(System.Object sender, System.EventArgs e)
        {

            if (IsDirty == true)
            {

                var answer = await this.DisplayAlert("Back", "All the Unsaved Changes will be lost. Are you sure want to proceed ?", "Yes", "No");

                if (answer == true)
                {
                    if (_StudentId != 0)
                    {
                        // need to reset the values to the last saved values if nothing is saved...

                        _PageData.OnlineRegistrationHouseholdParentContacts.Where(o => o.PeopleId == _PeopleId).FirstOrDefault()
                            .OnlineRegistrationHouseholdParentLinkedStudents.Where(o => o.StudentId == _StudentId).FirstOrDefault().RelationshipNew = RelationshipLast;

                        _PageData.OnlineRegistrationHouseholdParentContacts.Where(o => o.PeopleId == _PeopleId).FirstOrDefault()
                            .OnlineRegistrationHouseholdParentLinkedStudents.Where(o => o.StudentId == _StudentId).FirstOrDefault().CallingSequenceNew = CallingSequenceLast;

                        _PageData.OnlineRegistrationHouseholdParentContacts.Where(o => o.PeopleId == _PeopleId).FirstOrDefault()
                            .OnlineRegistrationHouseholdParentLinkedStudents.Where(o => o.StudentId == _StudentId).FirstOrDefault().PrimaryContactNew = PrimaryContactLast;

                        _PageData.OnlineRegistrationHouseholdParentContacts.Where(o => o.PeopleId == _PeopleId).FirstOrDefault()
                            .OnlineRegistrationHouseholdParentLinkedStudents.Where(o => o.StudentId == _StudentId).FirstOrDefault().LivesWithNew = LivesWithLast;

                        _PageData.OnlineRegistrationHouseholdParentContacts.Where(o => o.PeopleId == _PeopleId).FirstOrDefault()
                           .OnlineRegistrationHouseholdParentLinkedStudents.Where(o => o.StudentId == _StudentId).FirstOrDefault().EmergencyContactNew = EmergencyContactLast;

                        _PageData.OnlineRegistrationHouseholdParentContacts.Where(o => o.PeopleId == _PeopleId).FirstOrDefault()
                            .OnlineRegistrationHouseholdParentLinkedStudents.Where(o => o.StudentId == _StudentId).FirstOrDefault().IsGuardianNew = IsGuardianLast;

                        _PageData.OnlineRegistrationHouseholdParentContacts.Where(o => o.PeopleId == _PeopleId).FirstOrDefault()
                            .OnlineRegistrationHouseholdParentLinkedStudents.Where(o => o.StudentId == _StudentId).FirstOrDefault().CanPickUpNew = CanPickUpLast;

                        _PageData.OnlineRegistrationHouseholdParentContacts.Where(o => o.PeopleId == _PeopleId).FirstOrDefault()
                            .OnlineRegistrationHouseholdParentLinkedStudents.Where(o => o.StudentId == _StudentId).FirstOrDefault().HasCustodyNew = HasCustodyLast;

                        _PageData.OnlineRegistrationHouseholdParentContacts.Where(o => o.PeopleId == _PeopleId).FirstOrDefault()
                            .OnlineRegistrationHouseholdParentLinkedStudents.Where(o => o.StudentId == _StudentId).FirstOrDefault().RestrictedNew = RestrictedLast;

                    }

                    await Navigation.PopModalAsync();
                }
            }
            else
            {
                await Navigation.PopModalAsync();

            }
        }

        // method to save the current form
        // don't need to send any details.  All the individual fields are tied to the class.
        protected async void ToolbarSaveButton_Clicked(System.Object sender, System.EventArgs e)
        {

            if (PageIsBusy == false)
            {
                PageIsBusy = true;

                await SaveData(false);

                PageIsBusy = false;
            }
        }

        private void SetControlsState()
        {
            // sets the visible and enabled states of the fields in the pane based on the area that has been given access rights in the portal

            // Relationship
            var editInfo = Globals.FamilyDataFieldsList.Where(o => o.Area == portalArea && o.FieldName == "Contact Type")
                                                                 .FirstOrDefault();

            if (editInfo != null)
            {
                RelationshipPicker.IsVisible = editInfo.Visible;
                RelationshipLabel.IsVisible = editInfo.Visible;
                RelationshipPicker.IsEnabled = editInfo.Editable;

                // except if the record is marked to be deleted - then set the below fields to disabled.
                if (MarkedDeleted == true && editInfo.Visible == true)
                {
                    RelationshipPicker.IsEnabled = false;
                }
            }
            else
            {
                if (RelationshipPicker.IsVisible == false)
                {
                    rowRelationship.Height = 0;
                }
            }

            // Primary Contact
            // always visible
            PrimaryContact.IsVisible = true;
            PrimaryContactLabel.IsVisible = true;

            // except if the record is marked to be deleted - then set the below fields to disabled.
            if (MarkedDeleted == true)
            {
                PrimaryContact.IsEnabled = false;
            }

            // Lives With
            editInfo = Globals.FamilyDataFieldsList.Where(o => o.Area == portalArea && o.FieldName == "Lives With")
                                                                 .FirstOrDefault();

            if (editInfo != null)
            {
                LivesWith.IsVisible = editInfo.Visible;
                LivesWithLabel.IsVisible = editInfo.Visible;
                LivesWith.IsEnabled = editInfo.Editable;

                // except if the record is marked to be deleted - then set the below fields to disabled.
                if (MarkedDeleted == true && editInfo.Visible == true)
                {
                    LivesWith.IsEnabled = false;
                }
            }
            else
            {
                if (LivesWith.IsVisible == false)
                {
                    rowLivesWith.Height = 0;
                }
            }

            // Emergency
            editInfo = Globals.FamilyDataFieldsList.Where(o => o.Area == portalArea && o.FieldName == "Emergency")
                                                                 .FirstOrDefault();

            if (editInfo != null)
            {
                EmergencyContact.IsVisible = editInfo.Visible;
                EmergencyContactLabel.IsVisible = editInfo.Visible;
                EmergencyContact.IsEnabled = editInfo.Editable;

                // except if the record is marked to be deleted - then set the below fields to disabled.
                if (MarkedDeleted == true && editInfo.Visible == true)
                {
                    EmergencyContact.IsEnabled = false;
                }
            }
            else
            {
                if (EmergencyContact.IsVisible == false)
                {
                    rowEmergencyCt.Height = 0;
                }
            }

            // Calling Sequence
            editInfo = Globals.FamilyDataFieldsList.Where(o => o.Area == portalArea && o.FieldName == "Emergency Calling Sequence")
                                                                 .FirstOrDefault();

            if (editInfo != null)
            {
                CallingOrderPicker.IsVisible = editInfo.Visible;
                CallingOrderLabel.IsVisible = editInfo.Visible;
                CallingOrderPicker.IsEnabled = editInfo.Editable;

                // except if the record is marked to be deleted - then set the below fields to disabled.
                if (MarkedDeleted == true && editInfo.Editable == true)
                {
                    CallingOrderPicker.IsEnabled = false;
                }
            }
            else
            {
                if (CallingOrderPicker.IsVisible == false)
                {
                    rowCallingSeq.Height = 0;
                }
            }

            // Is Guardian
            editInfo = Globals.FamilyDataFieldsList.Where(o => o.Area == portalArea && o.FieldName == "Guardian")
                                                                 .FirstOrDefault();

            if (editInfo != null)
            {
                IsGuardian.IsVisible = editInfo.Visible;
                IsGuardianLabel.IsVisible = editInfo.Visible;
                IsGuardian.IsEnabled = editInfo.Editable;

                // except if the record is marked to be deleted - then set the below fields to disabled.
                if (MarkedDeleted == true && editInfo.Visible == true)
                {
                    IsGuardian.IsEnabled = false;
                }
            }
            else
            {
                if (IsGuardian.IsVisible == false)
                {
                    rowIsGuardian.Height = 0;
                }
            }

            // Can Pick Up
            editInfo = Globals.FamilyDataFieldsList.Where(o => o.Area == portalArea && o.FieldName == "Pick Up")
                                                                 .FirstOrDefault();

            if (editInfo != null)
            {
                CanPickUp.IsVisible = editInfo.Visible;
                CanPickUpLabel.IsVisible = editInfo.Visible;
                CanPickUp.IsEnabled = editInfo.Editable;

                // except if the record is marked to be deleted - then set the below fields to disabled.
                if (MarkedDeleted == true && editInfo.Visible == true)
                {
                    CanPickUp.IsEnabled = false;
                }
            }
            else
            {
                if (CanPickUp.IsVisible == false)
                {
                    rowCanPickUp.Height = 0;
                }
            }

            // Has Custody
            editInfo = Globals.FamilyDataFieldsList.Where(o => o.Area == portalArea && o.FieldName == "Custody")
                                                                 .FirstOrDefault();

            if (editInfo != null)
            {
                HasCustody.IsVisible = editInfo.Visible;
                HasCustodyLabel.IsVisible = editInfo.Visible;
                HasCustody.IsEnabled = editInfo.Editable;

                // except if the record is marked to be deleted - then set the below fields to disabled.
                if (MarkedDeleted == true && editInfo.Visible == true)
                {
                    HasCustody.IsEnabled = false;
                }
            }
            else
            {
                if (HasCustody.IsVisible == false)
                {
                    rowHasCustody.Height = 0;
                }
            }

        }
        #endregion

    }
}
