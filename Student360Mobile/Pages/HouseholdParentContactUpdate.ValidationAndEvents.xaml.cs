/*
 * Validates, tracks and highlights edits to one household contact, and reloads or deletes it
 * through Globals.SisService. Picker and entry events mark the page dirty once the first load has
 * finished, then call ControlDataChanged for that control. ControlDataChanged copies picker
 * selections into the contact's New fields and colours each control orange when its New value
 * differs from the original. RefreshPageWithDB replaces the shared Globals.ParentContactData and
 * rebuilds the page through MakePage. IsValidInput checks formats first and required fields
 * second, colouring failing controls red.
 */
using Acr.UserDialogs;
using Newtonsoft.Json;
using Student360Mobile.CustomControls;
using Student360Mobile.Models;
using Student360Mobile.Resx;
using System;
using System.Linq;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Xamarin.Essentials.Permissions;

namespace Student360Mobile.Pages
{
    public partial class HouseholdParentContactUpdate : ContentPage
    {
        #region Validation
        /// <summary>
        /// Returns true only when both passes succeed. Format errors are reported and returned
        /// before the required-field pass runs, so at most one of the two alerts is ever shown.
        /// </summary>
        private async Task<bool> IsValidInput()
        {
            bool IsValid = true;
            string invlidFields = "";

            // A field is checked only when it is both visible and enabled, so hidden or disabled
            // phone and email fields never block saving.
            if (PhoneHome.IsVisible == true && PhoneHome.IsEnabled == true && !Utilities.PhoneValidation(PhoneHome.Text))
            {
                IsValid = false;

                PhoneHome.BackgroundColor = IxroliaColors.IxroliaRed;
                // Each failing field adds a newline and its label. For example, a bad home phone
                // and a bad cell phone produce IncorrectInput followed by the home phone label and
                // the cell phone label on separate lines.
                invlidFields += "\n" + PhoneHomeLabel.Text;
            }

            if (PhoneWork.IsVisible == true && PhoneWork.IsEnabled == true && !Utilities.PhoneValidation(PhoneWork.Text))
            {
                IsValid = false;

                PhoneWork.BackgroundColor = IxroliaColors.IxroliaRed;
                invlidFields += "\n" + PhoneWorkLabel.Text;
            }

            if (PhoneCell.IsVisible == true && PhoneCell.IsEnabled == true && !Utilities.PhoneValidation(PhoneCell.Text))
            {
                IsValid = false;

                PhoneCell.BackgroundColor = IxroliaColors.IxroliaRed;
                invlidFields += "\n" + PhoneCellLabel.Text;
            }

            if (PhoneEmergency.IsVisible == true && PhoneEmergency.IsEnabled == true && !Utilities.PhoneValidation(PhoneEmergency.Text))
            {
                IsValid = false;

                PhoneEmergency.BackgroundColor = IxroliaColors.IxroliaRed;
                invlidFields += "\n" + PhoneEmergencyLabel.Text;
            }

            if (Email.IsVisible == true && Email.IsEnabled == true && !Utilities.EmailValidation(Email.Text))
            {
                IsValid = false;

                Email.BackgroundColor = IxroliaColors.IxroliaRed;
                invlidFields += "\n" + EmailLabel.Text;
            }

            if (EmailWork.IsVisible == true && EmailWork.IsEnabled == true && !Utilities.EmailValidation(EmailWork.Text))
            {
                IsValid = false;

                EmailWork.BackgroundColor = IxroliaColors.IxroliaRed;
                invlidFields += "\n" + EamilWorkLabel.Text;
            }

            // The required-name and relationship checks below run only when every format check has
            // passed.
            if (!IsValid)
            {
                await DisplayAlert(AppResources.Error, AppResources.IncorrectInput + invlidFields, "OK");
            }
            else
            {
                // Each required control gets one of three colours: red if blank (which fails
                // validation), transparent if unchanged, and orange if its New value differs from
                // the original.
                if (LastName.IsVisible == true && LastName.Text.Trim().Length == 0)
                {
                    LastName.BackgroundColor = IxroliaColors.IxroliaRed;
                    IsValid = false;
                }
                else if (LastName.IsVisible == true && parentsData.LastName == parentsData.LastNameNew)
                {
                    LastName.BackgroundColor = Color.Transparent;
                }
                else if (LastName.IsVisible == true && parentsData.LastName != parentsData.LastNameNew)
                {
                    LastName.BackgroundColor = IxroliaColors.IxroliaOrange;
                }

                if (FirstName.IsVisible == true && FirstName.Text.Trim().Length == 0)
                {
                    FirstName.BackgroundColor = IxroliaColors.IxroliaRed;
                    IsValid = false;
                }
                else if (FirstName.IsVisible == true && parentsData.FirstName == parentsData.FirstNameNew)
                {
                    FirstName.BackgroundColor = Color.Transparent;
                }
                else if (FirstName.IsVisible == true && parentsData.FirstName != parentsData.FirstNameNew)
                {
                    FirstName.BackgroundColor = IxroliaColors.IxroliaOrange;
                }

                // Emptiness is judged by the selected lookup item's CodeDescription after
                // trimming, so an item whose description is only spaces fails as blank.
                if (RelationshipPicker.IsVisible == true && (RelationshipPicker.SelectedItem as LookUpData).CodeDescription.Trim() == "")
                {
                    RelationshipPicker.BackgroundColor = IxroliaColors.IxroliaRed;
                    IsValid = false;
                }
                else if (RelationshipPicker.IsVisible == true && parentsData.Relationship == parentsData.RelationshipNew)
                {
                    RelationshipPicker.BackgroundColor = Color.Transparent;
                }
                else if (RelationshipPicker.IsVisible == true && parentsData.Relationship != parentsData.RelationshipNew)
                {
                    RelationshipPicker.BackgroundColor = IxroliaColors.IxroliaOrange;
                }

                if (!IsValid)
                {
                    await DisplayAlert(AppResources.Error, AppResources.RequiredRedField, "OK");
                }
            }

            return IsValid;
        }

        #endregion

        #region Events

        /// <summary>
        /// bindDataToPage sets picker selections in code, and that raises this event. The
        /// InitialLoad check keeps those programmatic changes from marking the page dirty. After
        /// the first load, any change refreshes only this picker's row. Exceptions are swallowed.
        /// </summary>
        private void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (InitialLoad == false)
                {
                    IsDirty = true;
                    Picker p = sender as Picker;

                    ControlDataChanged(p.Id);
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Same rule as the picker handler, applied to entries: user edits after the first load set
        /// IsDirty and recolour only the edited entry.
        /// </summary>
        private void Entry_TextChange(object sender, EventArgs e)
        {
            try
            {
                if (InitialLoad == false)
                {
                    IsDirty = true;
                    BaseEntry be = sender as BaseEntry;

                    ControlDataChanged(be.Id);
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Marks this contact for removal in the shared household data and saves the whole
        /// household at once. The loading indicator is shown for the duration, and the modal closes
        /// afterwards.
        /// </summary>
        private async void DeleteContact_Clicked(object sender, EventArgs e)
        {
            UserDialogs.Instance.ShowLoading();

            MarkedDeleted = true;

            // Each of these four lines looks up the first contact in the global list whose
            // PeopleId matches this page's. The first sets the removal flag, and the rest clear
            // the calling sequence and the written-language fields.
            Globals.ParentContactData.ParentPortalDataUpdateHouseholdParentContacts.Where(o => o.PeopleId == peopleId).FirstOrDefault().RemoveContact = true;
            Globals.ParentContactData.ParentPortalDataUpdateHouseholdParentContacts.Where(o => o.PeopleId == peopleId).FirstOrDefault().CallingSequenceNew = "";
            Globals.ParentContactData.ParentPortalDataUpdateHouseholdParentContacts.Where(o => o.PeopleId == peopleId).FirstOrDefault().PrimaryWrittenLanguage = "";
            Globals.ParentContactData.ParentPortalDataUpdateHouseholdParentContacts.Where(o => o.PeopleId == peopleId).FirstOrDefault().PrimaryWrittenLanguageNew = "";
            // The entire Globals.ParentContactData object is sent, not just this contact, so any
            // other pending contact edits are saved too.
            await Globals.SisService.SaveParentPortalDataUpdateHouseholdParentData(Globals.ParentContactData);

            UserDialogs.Instance.HideLoading();
            await Navigation.PopModalAsync();
        }

        /// <summary>
        /// Refreshes change highlighting. Guid.Empty refreshes every row; a control's Id refreshes
        /// only that control. Rows whose height is 0 are skipped. Picker rows also write their
        /// selection into the New fields, while entry rows only compare the values already held on
        /// parentsData.
        /// </summary>
        void ControlDataChanged(Guid ControlId)
        {
            // Any exception ends the refresh silently, so rows after the one that threw keep their
            // earlier colour.
            try
            {
                if (rowFirstName.Height.Value != 0)
                {
                    // For example, an edit to MiddleName passes MiddleName.Id, which matches only
                    // the MiddleName block. Every other block leaves its colour as it was.
                    if (ControlId == Guid.Empty || ControlId == FirstName.Id)
                    {
                        FirstName.BackgroundColor = Color.Transparent;
                        if (parentsData.FirstName != parentsData.FirstNameNew)
                        {
                            FirstName.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
                if (rowMiddleName.Height.Value != 0)
                {
                    if (ControlId == Guid.Empty || ControlId == MiddleName.Id)
                    {
                        MiddleName.BackgroundColor = Color.Transparent;
                        if (parentsData.MiddleName != parentsData.MiddleNameNew)
                        {
                            MiddleName.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
                if (rowLastName.Height.Value != 0)
                {
                    if (ControlId == Guid.Empty || ControlId == LastName.Id)
                    {
                        LastName.BackgroundColor = Color.Transparent;
                        if (parentsData.LastName != parentsData.LastNameNew)
                        {
                            LastName.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
                if (rowPhoneHome.Height.Value != 0)
                {
                    if (ControlId == Guid.Empty || ControlId == PhoneHome.Id)
                    {
                        PhoneHome.BackgroundColor = Color.Transparent;
                        if (parentsData.HomePhone != parentsData.HomePhoneNew)
                        {
                            PhoneHome.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
                if (rowPhoneWork.Height.Value != 0)
                {
                    if (ControlId == Guid.Empty || ControlId == PhoneWork.Id)
                    {
                        PhoneWork.BackgroundColor = Color.Transparent;
                        if (parentsData.WorkPhone != parentsData.WorkPhoneNew)
                        {
                            PhoneWork.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
                if (rowPhoneWorkExt.Height.Value != 0)
                {
                    if (ControlId == Guid.Empty || ControlId == PhoneWorkExt.Id)
                    {
                        PhoneWorkExt.BackgroundColor = Color.Transparent;
                        if (parentsData.WorkPhoneExt != parentsData.WorkPhoneExtNew)
                        {
                            PhoneWorkExt.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
                if (rowPhoneCell.Height.Value != 0)
                {
                    if (ControlId == Guid.Empty || ControlId == PhoneCell.Id)
                    {
                        PhoneCell.BackgroundColor = Color.Transparent;
                        if (parentsData.CellPhone != parentsData.CellPhoneNew)
                        {
                            PhoneCell.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
                if (rowPhoneEmergency.Height.Value != 0)
                {
                    if (ControlId == Guid.Empty || ControlId == PhoneEmergency.Id)
                    {
                        PhoneEmergency.BackgroundColor = Color.Transparent;
                        if (parentsData.EmergencyPhone != parentsData.EmergencyPhoneNew)
                        {
                            PhoneEmergency.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
                if (rowEmail.Height.Value != 0)
                {
                    if (ControlId == Guid.Empty || ControlId == Email.Id)
                    {
                        Email.BackgroundColor = Color.Transparent;
                        if (parentsData.EmailAddress != parentsData.EmailAddressNew)
                        {
                            Email.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
                if (rowEmailWork.Height.Value != 0)
                {
                    if (ControlId == Guid.Empty || ControlId == EmailWork.Id)
                    {
                        EmailWork.BackgroundColor = Color.Transparent;
                        if (parentsData.WorkEmailAddress != parentsData.WorkEmailAddressNew)
                        {
                            EmailWork.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
                if (rowEmployer.Height.Value != 0)
                {
                    if (ControlId == Guid.Empty || ControlId == Employer.Id)
                    {
                        Employer.BackgroundColor = Color.Transparent;
                        if (parentsData.Employer != parentsData.EmployerNew)
                        {
                            Employer.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
                if (rowRelationship.Height.Value != 0)
                {
                    if (ControlId == Guid.Empty || ControlId == RelationshipPicker.Id)
                    {
                        // The type test leaves RelationshipNew and RelationshipDescription
                        // unchanged when nothing is selected. The comparison trims both sides, so
                        // values differing only by padding count as unchanged.
                        if (RelationshipPicker.SelectedItem is LookUpData)
                        {
                            parentsData.RelationshipNew = ((LookUpData)RelationshipPicker.SelectedItem).Id;
                            parentsData.RelationshipDescription = ((LookUpData)RelationshipPicker.SelectedItem).CodeDescription;
                        }
                        RelationshipPicker.BackgroundColor = Color.Transparent;
                        if (parentsData.RelationshipNew.Trim() != parentsData.Relationship.Trim())
                        {
                            RelationshipPicker.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
                if (rowMaritalStatus.Height.Value != 0)
                {
                    if (ControlId == Guid.Empty || ControlId == MaritalStatusPicker.Id)
                    {
                        // Marital status and spoken language take the selected item's Id directly,
                        // with no null check. Marital status is compared without trimming, while
                        // spoken language is trimmed.
                        parentsData.MaritalStatusNew = ((LookUpData)MaritalStatusPicker.SelectedItem).Id;
                        MaritalStatusPicker.BackgroundColor = Color.Transparent;
                        if (parentsData.MaritalStatus != parentsData.MaritalStatusNew)
                        {
                            MaritalStatusPicker.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
                if (rowLanguageSpoken.Height.Value != 0)
                {
                    if (ControlId == Guid.Empty || ControlId == LanguageSpokenPicker.Id)
                    {
                        parentsData.PrimarySpokenLanguageNew = ((LookUpData)LanguageSpokenPicker.SelectedItem).Id;
                        LanguageSpokenPicker.BackgroundColor = Color.Transparent;
                        if (parentsData.PrimarySpokenLanguage.Trim() != parentsData.PrimarySpokenLanguageNew.Trim())
                        {
                            LanguageSpokenPicker.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
                if (rowLanguageWritten.Height.Value != 0)
                {
                    if (ControlId == Guid.Empty || ControlId == LanguageWrittenPicker.Id)
                    {
                        // This inner try lets the colour update still run if reading the selection
                        // throws. Written language stores the trimmed Code rather than the Id that
                        // the other pickers use.
                        try
                        {
                            parentsData.PrimaryWrittenLanguageNew = ((LookUpData)LanguageWrittenPicker.SelectedItem).Code.Trim();
                        }
                        catch (Exception)
                        {

                        }
                        LanguageWrittenPicker.BackgroundColor = Color.Transparent;
                        // The comparison is untrimmed, unlike the relationship and spoken-language
                        // checks.
                        if (parentsData.PrimaryWrittenLanguage != parentsData.PrimaryWrittenLanguageNew)
                        {
                            LanguageWrittenPicker.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
            }
            catch (Exception)
            { }
        }


        #endregion

        #region Data Refresh
        /// <summary>
        /// Reloads the household from the service and rebuilds the page. PageIsBusy and the loading
        /// indicator cover the whole reload so toolbar actions wait for it.
        /// </summary>
        private async Task RefreshPageWithDB()
        {
            PageIsBusy = true;
            UserDialogs.Instance.ShowLoading();
            try
            {
            Task<ParentPortalDataUpdateHouseholdParentsDTO> HouseholdParentsTask = Globals.SisService.GetParentPortalDataUpdateHouseholdParents(Globals.FamilyIdUHD);
            await Task.WhenAll(HouseholdParentsTask);

            // This replaces the shared household object, so any local edits not yet saved are
            // discarded for every contact.
            Globals.ParentContactData = await HouseholdParentsTask;
            // bindDataToPage repeats this lookup and may swap in a blank contact when none
            // matches.
            parentsData = Globals.ParentContactData.ParentPortalDataUpdateHouseholdParentContacts.Where(o => o.PeopleId == peopleId).FirstOrDefault();

            // set up the page
            MakePage();

            // bindDataToPage can raise change events after InitialLoad is false, for example on a
            // reset reload, and those set IsDirty. This line clears it so a fresh load never
            // counts as an edit.
            IsDirty = false;
            }
            finally
            {
            // The finally block hides the indicator and clears PageIsBusy even if the fetch
            // throws. The exception still reaches the caller.
            UserDialogs.Instance.HideLoading();
            PageIsBusy = false;
            }
           
        }
        #endregion
    }
}
