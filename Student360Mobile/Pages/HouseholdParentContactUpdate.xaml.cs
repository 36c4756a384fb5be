/*
 * Binds one household contact to the page and handles the toolbar and linked-student navigation.
 * bindDataToPage either uses the contact matching PeopleId from Globals.ParentContactData or
 * builds a blank one, selects the matching picker items, shows linked students when V10 applies,
 * and colours all rows through ControlDataChanged(Guid.Empty). Back and reset ask for
 * confirmation. Save and reset use PageIsBusy to avoid running over another operation. The
 * linked-student list shows only students not flagged for removal, and taps open the
 * linked-student page modally for this contact.
 */
using Student360Mobile.CustomControls;
using Student360Mobile.Models;
using System;
using System.Linq;
using Xamarin.Forms;

namespace Student360Mobile.Pages
{
    public partial class HouseholdParentContactUpdate : ContentPage
    {
        /// <summary>
        /// Picks the contact by PeopleId, or creates a blank one with every original and New field
        /// set, so later comparisons and Trim calls find strings rather than nulls.
        /// </summary>
        private void bindDataToPage()
        {
            parentsData = Globals.ParentContactData.ParentPortalDataUpdateHouseholdParentContacts
                          .Where(o => o.PeopleId == peopleId).FirstOrDefault();
            if (parentsData == null)
            {
                parentsData = new ParentPortalDataUpdateHouseholdParentContactsDTO();
                v10LinkedStudents.IsVisible = false; // its save links it to the family's students
                parentsData.PeopleId = peopleId;
                // Each new contact takes the current TempID and the counter drops by one. If
                // TempID is -1, for example, this contact gets -1 and the next new one gets -2, so
                // ids never repeat within a session.
                parentsData.Id = Globals.TempID;
                Globals.TempID = Globals.TempID - 1;
                parentsData.RemoveContact = false;
                parentsData.GroupIdentifier = string.Empty;
                parentsData.FirstName = string.Empty;
                parentsData.MiddleName = string.Empty;
                parentsData.LastName = string.Empty;
                parentsData.HomePhone = string.Empty;
                parentsData.HomePhoneUnlisted = false;
                parentsData.WorkPhone = string.Empty;
                parentsData.WorkPhoneExt = string.Empty;
                parentsData.CellPhone = string.Empty;
                parentsData.EmergencyPhone = string.Empty;
                parentsData.EmailAddress = string.Empty;
                parentsData.WorkEmailAddress = string.Empty;
                parentsData.Employer = string.Empty;
                parentsData.FirstNameNew = string.Empty;
                parentsData.MiddleNameNew = string.Empty;
                parentsData.LastNameNew = string.Empty;
                parentsData.HomePhoneNew = string.Empty;
                parentsData.HomePhoneUnlistedNew = false;
                parentsData.WorkPhoneNew = string.Empty;
                parentsData.WorkPhoneExtNew = string.Empty;
                parentsData.CellPhoneNew = string.Empty;
                parentsData.EmergencyPhoneNew = string.Empty;
                parentsData.EmailAddressNew = string.Empty;
                parentsData.WorkEmailAddressNew = string.Empty;
                parentsData.EmployerNew = string.Empty;
                parentsData.PrimaryContactNew = false;
                parentsData.LivesWithNew = false;
                parentsData.EmergencyContactNew = false;
                parentsData.CallingSequenceNew = string.Empty;
                parentsData.IsGuardianNew = false;
                parentsData.CanPickUpNew = false;
                parentsData.HasCustodyNew = false;
                parentsData.RestrictedNew = false;
                parentsData.Sequence = 0;
                parentsData.FullDisplayName = string.Empty;
                parentsData.RelationshipDescription = string.Empty;
                // Picker-backed fields start as a single space on both sides, so original and New
                // match and the rows show no change highlight. Languages whose picker is hidden
                // use an empty string instead.
                parentsData.RelationshipNew = " ";
                parentsData.Relationship = " "; 
                parentsData.PrimaryWrittenLanguageNew = " ";
                parentsData.PrimaryWrittenLanguage = " ";
                parentsData.PrimarySpokenLanguageNew = " ";
                parentsData.PrimarySpokenLanguage = " ";

                if (!LanguageWrittenPicker.IsVisible)
                {
                    parentsData.PrimaryWrittenLanguageNew = "";
                    parentsData.PrimaryWrittenLanguage = "";
                }
                if (!LanguageSpokenPicker.IsVisible)
                {
                    parentsData.PrimarySpokenLanguageNew = "";
                    parentsData.PrimarySpokenLanguage = "";
                }
                parentsData.MaritalStatusNew = " ";
                parentsData.MaritalStatus = " ";

                // For a new contact, pickers are matched by CodeDescription against those
                // placeholder values. The written-language picker just takes the first lookup
                // entry.
                RelationshipPicker.SelectedItem = RelationshipLookup
                    .Where(o => o.CodeDescription == parentsData.RelationshipNew).FirstOrDefault();
                MaritalStatusPicker.SelectedItem = MaritalStatusLookup
                    .Where(o => o.CodeDescription == parentsData.MaritalStatusNew).FirstOrDefault();

                LanguageWrittenPicker.SelectedItem = LanguageLookUpWritten.FirstOrDefault();
                LanguageSpokenPicker.SelectedItem = LanguageLookUp
                    .Where(o => o.CodeDescription == parentsData.PrimarySpokenLanguageNew).FirstOrDefault();
                this.ContainerStack.BindingContext = parentsData;
            }
            else
            {
                // For an existing contact, pickers are matched by lookup Id. Written language is
                // matched by CodeDescription containing the stored value, because
                // ControlDataChanged stores the Code for that field.
                this.ContainerStack.BindingContext = parentsData;
                RelationshipPicker.SelectedItem = RelationshipLookup
                    .Where(o => o.Id == parentsData.RelationshipNew).FirstOrDefault();
                MaritalStatusPicker.SelectedItem = MaritalStatusLookup
                    .Where(o => o.Id == parentsData.MaritalStatusNew).FirstOrDefault();
                LanguageSpokenPicker.SelectedItem = LanguageLookUp
                    .Where(o => o.Id == parentsData.PrimarySpokenLanguageNew).FirstOrDefault();
                if (parentsData.PrimaryWrittenLanguageNew != null)
                {
                    LanguageWrittenPicker.SelectedItem = LanguageLookUpWritten
                        .Where(o => o.CodeDescription.Contains(parentsData.PrimaryWrittenLanguageNew)).FirstOrDefault();
                }
            }
            
            // A contact already flagged for removal reopens in the deleted state.
            if (parentsData.RemoveContact)
            {
                MarkedDeleted = true;
                SetControlsState();
            }
            if (Globals.DistrictLogin.V10 && v10LinkedStudents.IsVisible)
            {
                AddLinkedStudents();
            }
            // Colours every visible row against the just-bound data.
            ControlDataChanged(Guid.Empty);
            if (Globals.DistrictLogin.V10 && parentsData != null &&
              parentsData.PeopleId == Globals.ParentContactData.CurrentUserMemberId ) //To Hide Delete Option for Existing Contact
            {
                DeleteContact.IsVisible = false;
                LinkToNewStudent.IsVisible = false;
            }
            else if (Globals.DistrictLogin.V10 && v10LinkedStudents.IsVisible && parentsData != null && //To Remove Link New Student Button after all the Students are Linked
                Globals.ParentContactData.ParentPortalDataUpdateHouseholdParentContacts
                .Where(o=>o.PeopleId== Globals.ParentContactData.CurrentUserMemberId).FirstOrDefault()
                .ParentPortalDataUpdateHouseholdParentLinkedStudents.Count() == parentsData.ParentPortalDataUpdateHouseholdParentLinkedStudents.Count())
            { 
                LinkToNewStudent.IsVisible=false;
            }
            
            // Set here so the picker events raised by later user actions are treated as edits.
            InitialLoad = false;
        }

        /// <summary>
        /// Asks before closing only when IsDirty is set; otherwise it closes at once.
        /// </summary>
        protected async void ToolbarBackButton_Clicked(System.Object sender, System.EventArgs e)
        {
            if (IsDirty)
            {
                if (await DisplayAlert("Back", "All the Unsaved Changes will be lost. Are you sure want to proceed ?", "Yes", "No"))
                {
                    await Navigation.PopModalAsync();
                }
            }
            else
            {
                await Navigation.PopModalAsync();
            }

        }

        /// <summary>
        /// The PageIsBusy guard drops repeated taps while a save or reload runs, and the finally
        /// block releases it even if SaveData throws.
        /// </summary>
        protected async void ToolbarSaveButton_Clicked(System.Object sender, System.EventArgs e)
        {
            if (!PageIsBusy)
            {
                PageIsBusy = true;
                try
                {
                    await SaveData();
                }
                finally
                {
                    PageIsBusy = false;
                }
            }
        }

        /// <summary>
        /// Confirmation comes first, so a confirmed reset is ignored if the page is already busy.
        /// </summary>
        protected async void ToolbarResetButton_Clicked(System.Object sender, System.EventArgs e)
        {

            if (await DisplayAlert("Reset Form", "All existing changes on this form will be undone.", "Continue", "Cancel"))
            {
                if (!PageIsBusy)
                {
                    PageIsBusy = true;

                    Acr.UserDialogs.UserDialogs.Instance.ShowLoading();
                    // Deletes the pending household data for the whole family, then reloads the
                    // contact only when its PeopleId is positive. Otherwise the modal closes.
                    await Globals.SisService.DeleteParentPortalDataUpdateHouseholdParentData(Globals.FamilyIdUHD);
                    if (parentsData.PeopleId > 0)
                    {
                        await RefreshPageWithDB();
                        Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                        PageIsBusy = false;
                    }
                    else
                    {
                        Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                        PageIsBusy = false;
                        await Navigation.PopModalAsync();
                    }
                   
                }
            }
        }
        void AddLinkedStudents()
        {
            // ToList builds a fresh list, giving the ListView a new source each time, including
            // when the linked-student page reports a deletion.
            LinkStudentList.ItemsSource = parentsData.ParentPortalDataUpdateHouseholdParentLinkedStudents
                                        .Where(o => o.RemoveStudentFromContact == false).ToList();
        }

        async void OnLinkedStudentListTapped(System.Object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            ParentPortalDataUpdateHouseholdParentLinkedStudentsDTO param = e.Item as ParentPortalDataUpdateHouseholdParentLinkedStudentsDTO;
            await Navigation.PushModalAsync(new HouseholdParentContctLinkedStudent(param.StudentId, peopleId));
        }

        async void LinkToNewStudent_Clicked(System.Object sender, System.EventArgs e)
        {
            // A student id of 0 opens the linked-student page for adding a new link to this
            // contact.
            await Navigation.PushModalAsync(new HouseholdParentContctLinkedStudent(0, peopleId));
        }
    }
}
