/*
 * Shapes the contact edit form from district field settings and saves the household contact data.
 * SetControlsState walks a fixed list of field names and looks each one up in
 * Globals.FamilyDataFieldsList for the current portalArea. It applies that entry's Visible and
 * Editable flags to the matching control and label, and for a MarkedDeleted contact it locks the
 * shown fields and hides the delete and linked-student controls. SaveData copies picker selections
 * into parentsData and validates. If parentsData's peopleId is not yet in the contact list, it
 * appends parentsData to Globals.ParentContactData with generated student links, then sends the
 * whole household contact set to the SIS service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Acr.UserDialogs;

using Newtonsoft.Json;

using Student360Mobile.Models;

using Xamarin.Forms;

namespace Student360Mobile.Pages
{
    public partial class HouseholdParentContactUpdate : ContentPage
    {
        void SetControlsState()
        {
            // Each lookup takes the first entry with a matching area and name, so any later
            // duplicate settings are ignored. A visible field that is not editable stays disabled,
            // and MarkedDeleted disables a visible field even when it is editable.
            var field = Globals.FamilyDataFieldsList.Where(o => o.Area == portalArea && o.FieldName == "First Name").FirstOrDefault();

            if (field != null)
            {
                FirstName.IsVisible = field.Visible;
                FirstNameLabel.IsVisible = field.Visible;
                FirstName.IsEnabled = field.Editable;
                if (MarkedDeleted && field.Visible)
                    FirstName.IsEnabled = false;
                // In V10 the name fields are also locked whenever the delete button is showing,
                // whatever the field settings say.
                if (DeleteContact.IsVisible && Globals.DistrictLogin.V10)
                    FirstName.IsEnabled = false;
            }
            else
            {
                // When a field has no setting, its grid row collapses only if the control is
                // already hidden, so a control that is visible by default keeps its row. The same
                // rule holds for every field below.
                if (!FirstName.IsVisible)
                    rowFirstName.Height = 0;
            }

            field = Globals.FamilyDataFieldsList.Where(o => o.Area == portalArea && o.FieldName == "Last Name").FirstOrDefault();

            if (field != null)
            {
                LastName.IsVisible = field.Visible;
                LastNameLabel.IsVisible = field.Visible;
                LastName.IsEnabled = field.Editable;
                if (MarkedDeleted && field.Visible)
                    LastName.IsEnabled = false;
                if (DeleteContact.IsVisible && Globals.DistrictLogin.V10)
                    LastName.IsEnabled = false;
            }
            else
            {
                if (!LastName.IsVisible)
                    rowLastName.Height = 0;
            }

            field = Globals.FamilyDataFieldsList.Where(o => o.Area == portalArea && o.FieldName == "Middle Name").FirstOrDefault();

            if (field != null)
            {
                MiddleName.IsVisible = field.Visible;
                MiddleNameLabel.IsVisible = field.Visible;
                MiddleName.IsEnabled = field.Editable;
                if (MarkedDeleted && field.Visible)
                    MiddleName.IsEnabled = false;
                if (DeleteContact.IsVisible && Globals.DistrictLogin.V10)
                    MiddleName.IsEnabled = false;
            }
            else
            {
                if (!MiddleName.IsVisible)
                    rowMiddleName.Height = 0;
            }

            field = Globals.FamilyDataFieldsList.Where(o => o.Area == portalArea && o.FieldName == "Relationship").FirstOrDefault();

            if (field != null)
            {
                RelationshipPicker.IsVisible = field.Visible;
                RelationshipLabel.IsVisible = field.Visible;
                RelationshipPicker.IsEnabled = field.Editable;
                // Unlike the other fields, Relationship is locked for a deleted contact when its
                // setting is editable, not when it is visible.
                if (MarkedDeleted && field.Editable)
                    RelationshipPicker.IsEnabled = false;
            }
            else
            {
                if (!RelationshipPicker.IsVisible)
                    rowRelationship.Height = 0;
            }

            // In V10, when the linked-students panel is hidden, Relationship is forced visible
            // with an auto-height row, overriding its setting. The panel is read before the
            // MarkedDeleted block at the end hides it, so this override uses the panel state the
            // method started with.
            if (Globals.DistrictLogin.V10 && !v10LinkedStudents.IsVisible)
            {
                RelationshipPicker.IsVisible = true;
                RelationshipLabel.IsVisible = true;
                rowRelationship.Height = GridLength.Auto;
            }

            field = Globals.FamilyDataFieldsList.Where(o => o.Area == portalArea && o.FieldName == "Home Phone").FirstOrDefault();

            if (field != null)
            {
                PhoneHome.IsVisible = field.Visible;
                PhoneHomeLabel.IsVisible = field.Visible;
                PhoneHome.IsEnabled = field.Editable;
                if (MarkedDeleted && field.Visible)
                    PhoneHome.IsEnabled = false;
            }
            else
            {
                if (!PhoneHome.IsVisible)
                    rowPhoneHome.Height = 0;
            }

            field = Globals.FamilyDataFieldsList.Where(o => o.Area == portalArea && o.FieldName == "Home Phone Unlisted").FirstOrDefault();

            if (field != null)
            {
                // The visibility setting for the unlisted flag applies to its whole stack as well
                // as to the switch and its label.
                StackUnlisted.IsVisible = field.Visible;
                Unlisted.IsVisible = field.Visible;
                UnlistedLabel.IsVisible = field.Visible;
                Unlisted.IsEnabled = field.Editable;
                if (MarkedDeleted && field.Visible)
                    Unlisted.IsEnabled = false;
            }
            else
            {
                if (!StackUnlisted.IsVisible)
                    rowPhoneHomeUnlisted.Height = 0;
            }

            field = Globals.FamilyDataFieldsList.Where(o => o.Area == portalArea && o.FieldName == "Work Phone").FirstOrDefault();

            if (field != null)
            {
                PhoneWork.IsVisible = field.Visible;
                PhoneWorkLabel.IsVisible = field.Visible;
                PhoneWork.IsEnabled = field.Editable;
                if (MarkedDeleted && field.Visible)
                    PhoneWork.IsEnabled = false;
            }
            else
            {
                if (!PhoneWork.IsVisible)
                    rowPhoneWork.Height = 0;
            }

            field = Globals.FamilyDataFieldsList.Where(o => o.Area == portalArea && o.FieldName == "Work Phone Extension").FirstOrDefault();

            // The extension is configured only while the work phone is visible. Otherwise it falls
            // to the else branch, and its row collapses if the extension is hidden, even when a
            // setting for it exists.
            if (field != null && PhoneWork.IsVisible)
            {
                PhoneWorkExt.IsVisible = field.Visible;
                PhoneWorkExtLabel.IsVisible = field.Visible;
                PhoneWorkExt.IsEnabled = field.Editable;
                if (MarkedDeleted && field.Visible)
                    PhoneWorkExt.IsEnabled = false;
            }
            else
            {
                if (!PhoneWorkExt.IsVisible)
                    rowPhoneWorkExt.Height = 0;
            }

            field = Globals.FamilyDataFieldsList.Where(o => o.Area == portalArea && o.FieldName == "Cell Phone").FirstOrDefault();

            if (field != null)
            {
                PhoneCell.IsVisible = field.Visible;
                PhoneCellLabel.IsVisible = field.Visible;
                PhoneCell.IsEnabled = field.Editable;
                if (MarkedDeleted && field.Visible)
                    PhoneCell.IsEnabled = false;
            }
            else
            {
                if (!PhoneCell.IsVisible)
                    rowPhoneCell.Height = 0;
            }

            // Either field name counts, and whichever matching entry comes first in the list wins.
            field = Globals.FamilyDataFieldsList.Where(o => o.Area == portalArea && (o.FieldName == "Phone - Emergency" || o.FieldName == "Emergency Phone")).FirstOrDefault();

            if (field != null)
            {
                PhoneEmergency.IsVisible = field.Visible;
                PhoneEmergencyLabel.IsVisible = field.Visible;
                PhoneEmergency.IsEnabled = field.Editable;
                if (MarkedDeleted && field.Visible)
                    PhoneEmergency.IsEnabled = false;
            }
            else
            {
                if (!PhoneEmergency.IsVisible)
                    rowPhoneEmergency.Height = 0;
            }

            field = Globals.FamilyDataFieldsList.Where(o => o.Area == portalArea && o.FieldName == "Marital Status").FirstOrDefault();

            if (field != null)
            {
                MaritalStatusPicker.IsVisible = field.Visible;
                MaritalStatusLabel.IsVisible = field.Visible;
                MaritalStatusPicker.IsEnabled = field.Editable;
                if (MarkedDeleted && field.Visible)
                    MaritalStatusPicker.IsEnabled = false;
            }
            else
            {
                if (!MaritalStatusPicker.IsVisible)
                    rowMaritalStatus.Height = 0;
            }

            field = Globals.FamilyDataFieldsList.Where(o => o.Area == portalArea && o.FieldName == "Primary Language - Spoken").FirstOrDefault();

            if (field != null)
            {
                LanguageSpokenPicker.IsVisible = field.Visible;
                LanguageSpokenLabel.IsVisible = field.Visible;
                LanguageSpokenPicker.IsEnabled = field.Editable;
                if (MarkedDeleted && field.Visible)
                    LanguageSpokenPicker.IsEnabled = false;
            }
            else
            {
                if (!LanguageSpokenPicker.IsVisible)
                    rowLanguageSpoken.Height = 0;
            }

            field = Globals.FamilyDataFieldsList.Where(o => o.Area == portalArea && o.FieldName == "Primary Language - Written").FirstOrDefault();

            if (field != null)
            {
                LanguageWrittenPicker.IsVisible = field.Visible;
                LanguageWrittenLabel.IsVisible = field.Visible;
                LanguageWrittenPicker.IsEnabled = field.Editable;
                if (MarkedDeleted && field.Visible)
                    LanguageWrittenPicker.IsEnabled = false;
            }
            else
            {
                if (!LanguageWrittenPicker.IsVisible)
                    rowLanguageWritten.Height = 0;
            }

            // The email setting is looked up as Email under V10 and as Email Address otherwise.
            field = Globals.FamilyDataFieldsList.Where(o => o.Area == portalArea && ((Globals.DistrictLogin.V10 == false && o.FieldName == "Email Address") || (Globals.DistrictLogin.V10 && o.FieldName == "Email"))).FirstOrDefault();

            if (field != null)
            {
                Email.IsVisible = field.Visible;
                EmailLabel.IsVisible = field.Visible;
                Email.IsEnabled = field.Editable;
                if (MarkedDeleted && field.Visible)
                    Email.IsEnabled = false;
            }
            else
            {
                if (!Email.IsVisible)
                    rowEmail.Height = 0;
            }

            field = Globals.FamilyDataFieldsList.Where(o => o.Area == portalArea && o.FieldName == "Work Email").FirstOrDefault();

            if (field != null)
            {
                EmailWork.IsVisible = field.Visible;
                EamilWorkLabel.IsVisible = field.Visible;
                EmailWork.IsEnabled = field.Editable;
                if (MarkedDeleted && field.Visible)
                    EmailWork.IsEnabled = false;
            }
            else
            {
                if (!EmailWork.IsVisible)
                    rowEmailWork.Height = 0;
            }

            field = Globals.FamilyDataFieldsList.Where(o => o.Area == portalArea && o.FieldName == "Employer").FirstOrDefault();

            if (field != null)
            {
                Employer.IsVisible = field.Visible;
                EmployerLabel.IsVisible = field.Visible;
                Employer.IsEnabled = field.Editable;
                if (MarkedDeleted && field.Visible)
                    Employer.IsEnabled = false;
            }
            else
            {
                if (!Employer.IsVisible)
                    rowEmployer.Height = 0;
            }

            // This block runs after every field has been handled, so hiding the delete button and
            // the panel here does not change the checks above during this call.
            if (MarkedDeleted)
            {
                DeleteContact.IsVisible = false;
                v10LinkedStudents.IsVisible = false;
                v10LinkedStudents.HeightRequest = 0;
            }
        }

        async Task SaveData()
        {
            // The loading indicator covers only the picker copy. It is hidden before validation
            // and shown again only for the save.
            UserDialogs.Instance.ShowLoading();

            // A picker is read only when its New value already differs from the stored value. When
            // the two match, this method does not copy the picker's selection.
            if(parentsData.RelationshipNew != parentsData.Relationship)
            {
                parentsData.RelationshipNew = ((Models.LookUpData)RelationshipPicker.SelectedItem).Id;
            }
            
            if(parentsData.MaritalStatusNew != parentsData.MaritalStatus)
            {
                parentsData.MaritalStatusNew = ((Models.LookUpData)MaritalStatusPicker.SelectedItem).Id;
            }

            if (parentsData.PrimarySpokenLanguageNew != parentsData.PrimarySpokenLanguage)
            {
                parentsData.PrimarySpokenLanguageNew = ((Models.LookUpData)LanguageSpokenPicker.SelectedItem).Id;
            }

            try {
                // The written language stores the trimmed lookup Code rather than its Id. Any
                // exception here, such as one from an empty selection, is swallowed and leaves the
                // New value unchanged.
                if (parentsData.PrimaryWrittenLanguageNew != parentsData.PrimaryWrittenLanguage)
                {
                    parentsData.PrimaryWrittenLanguageNew = ((Models.LookUpData)LanguageWrittenPicker.SelectedItem).Code.Trim();
                }
            } catch (Exception) { }

            UserDialogs.Instance.HideLoading();

            if (await IsValidInput())
            {
                UserDialogs.Instance.ShowLoading();
                try
                {
                // If peopleId is not found in the contact list, parentsData is a contact that
                // still has to be added to it.
                if (Globals.ParentContactData.ParentPortalDataUpdateHouseholdParentContacts.Where(o => o.PeopleId == peopleId).Count() == 0)
                {
                    var list = new List<ParentPortalDataUpdateHouseholdParentLinkedStudentsDTO>();

                    // Links are copied from the current user's own contact entry, taking only the
                    // students for which that entry is the primary contact.
                    foreach (var i in Globals.ParentContactData.ParentPortalDataUpdateHouseholdParentContacts.Where(o => o.PeopleId == Globals.ParentContactData.CurrentUserMemberId).FirstOrDefault().ParentPortalDataUpdateHouseholdParentLinkedStudents.Where(o => o.PrimaryContact))
                    {
                        var t = new ParentPortalDataUpdateHouseholdParentLinkedStudentsDTO();

                        // Each new link takes the current Globals.TempID and then lowers it by
                        // one. Links built from a starting value of -3 get -3, -4 and so on, so no
                        // two links built here share an id.
                        t.Id = Globals.TempID;
                        Globals.TempID--;
                        // Every flag, both the original and the New one, starts false. The
                        // relationship comes from the contact, while student name, student id,
                        // PID_ID and sequence come from the source link.
                        t.CanPickUp = false;
                        t.CanPickUpNew = false;
                        t.EmergencyContact = false;
                        t.EmergencyContactNew = false;
                        t.HasCustody = false;
                        t.HasCustodyNew = false;
                        t.IsGuardian = false;
                        t.IsGuardianNew = false;
                        t.LivesWith = false;
                        t.LivesWithNew = false;
                        t.MemberId = Globals.ParentContactData.CurrentUserMemberId;
                        t.PID_ID = i.PID_ID;
                        t.PrimaryContact = false;
                        t.PrimaryContactNew = false;
                        t.Relationship = parentsData.RelationshipNew;
                        t.RelationshipNew = parentsData.RelationshipNew;
                        t.RemoveStudentFromContact = false;
                        t.Restricted = false;
                        t.RestrictedNew = false;
                        t.StudentName = i.StudentName;
                        t.StudentId = i.StudentId;
                        t.Sequence = i.Sequence;

                        list.Add(t);
                    }

                    // The generated list replaces any linked students that parentsData already
                    // had.
                    parentsData.ParentPortalDataUpdateHouseholdParentLinkedStudents = list;

                    // The contact collection is copied to a list, extended and assigned back, so
                    // the property ends up holding a List whatever collection it held before.
                    var v = Globals.ParentContactData.ParentPortalDataUpdateHouseholdParentContacts.ToList();
                    v.Add(parentsData);

                    Globals.ParentContactData.ParentPortalDataUpdateHouseholdParentContacts = v;

                }

                // The whole household contact set is saved, not only parentsData.
                await Globals.SisService.SaveParentPortalDataUpdateHouseholdParentData(Globals.ParentContactData);

                // A negative Id closes the modal page after the save. IsDirty is cleared only once
                // the save and any close have finished, and the finally block hides the indicator
                // even if either one throws.
                if (parentsData.Id < 0)
                    await Navigation.PopModalAsync();

                IsDirty = false;
                }
                finally
                {
                    UserDialogs.Instance.HideLoading();
                }
            }
        }
    }
}
