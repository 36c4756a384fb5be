/*
 * Handles validation, change highlighting, field visibility and reloading for the emergency
 * contact edit page. The colours follow one rule: red marks a missing or invalid value, orange
 * marks a field whose model value differs from its stored original, and transparent means
 * unchanged. SetControlsState applies the per-field configuration, and IsValidInput relies on it
 * because it only checks controls that are visible and enabled. The event handlers pass a
 * control's Id to ControlDataChanged to recolour one field, or pass Guid.Empty to recolour them
 * all. All of these methods read and write the page's EmergencyData, PageData, InitialLoad and
 * MarkedDeleted fields.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Forms9Patch;
using Student360Mobile.Models;
using Student360Mobile.Resx;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HouseholdParentsEmergencyCtUpdate : ContentPage
    {
        /// <summary>
        /// Validates in two stages and returns true only when saving may go ahead. The phone stage
        /// runs first, and if any phone fails, the user sees one alert and the method returns false
        /// without checking names or relationships. Otherwise it checks required names, the
        /// relationship and the ticked students. If all of these pass, it looks for students whose
        /// emergency contacts are all unticked and lets the user cancel the save. SaveData calls
        /// this method and saves only on true.
        /// </summary>
        async Task<bool> IsValidInput()
        {
            // IsValid is only ever set to false after this point, so any single failing check is
            // enough to block the save.
            bool IsValid = true;
            //data validation
            string PhoneTypes = "";
            // Only phone entries that are visible and enabled are checked, so a hidden field or a
            // deleted contact's disabled field never blocks the save. Each failing phone is
            // painted red, and its label is added on a new line, so a bad work phone and a bad
            // cell phone add both labels under the IncorrectInput message.
            if (PhoneWork.IsVisible && PhoneWork.IsEnabled && !Utilities.PhoneValidation(PhoneWork.Text))
            {
                IsValid = false;
                PhoneWork.BackgroundColor = IxroliaColors.IxroliaRed;
                PhoneTypes = PhoneTypes + "\n" + PhoneWorkLabel.Text;
            }
            if (PhoneHome.IsVisible && PhoneHome.IsEnabled && !Utilities.PhoneValidation(PhoneHome.Text))
            {
                IsValid = false;
                PhoneHome.BackgroundColor = IxroliaColors.IxroliaRed;
                PhoneTypes = PhoneTypes + "\n" + PhoneHomeLabel.Text;
            }
            if (PhoneCell.IsVisible && PhoneCell.IsEnabled && !Utilities.PhoneValidation(PhoneCell.Text))
            {
                IsValid = false;
                PhoneCell.BackgroundColor = IxroliaColors.IxroliaRed;
                PhoneTypes = PhoneTypes + "\n" + PhoneCellLabel.Text;
            }
            // Phone errors end the check here, so the name and relationship highlights are not
            // refreshed on this pass.
            if (!IsValid)
            {
                await DisplayAlert(AppResources.Error, AppResources.IncorrectInput + PhoneTypes, "OK");
            }
            else
            {
                // For each name field, blank text (after trimming) is marked red and blocks the
                // save. A non-blank field is orange when the model's original and New values
                // differ, and transparent when they match.
                if (LastName.IsVisible && LastName.Text.Trim().Length == 0)
                { LastName.BackgroundColor = IxroliaColors.IxroliaRed; IsValid = false; }
                else if (LastName.IsVisible && EmergencyData.LastName == EmergencyData.LastNameNew)
                { LastName.BackgroundColor = Color.Transparent; }
                else if (LastName.IsVisible && EmergencyData.LastName != EmergencyData.LastNameNew)
                    LastName.BackgroundColor = IxroliaColors.IxroliaOrange;
                if (FirstName.IsVisible && FirstName.Text.Trim().Length == 0)
                { FirstName.BackgroundColor = IxroliaColors.IxroliaRed; IsValid = false; }
                else if (FirstName.IsVisible && EmergencyData.FirstName == EmergencyData.FirstNameNew)
                { FirstName.BackgroundColor = Color.Transparent; }
                else if (FirstName.IsVisible && EmergencyData.FirstName != EmergencyData.FirstNameNew)
                    FirstName.BackgroundColor = IxroliaColors.IxroliaOrange;
                // A relationship counts as missing when nothing is selected, or when the selected
                // entry's CodeDescription is blank. Either case is marked red.
                if (RelationshipPicker.IsVisible && RelationshipPicker.SelectedItem == null)
                { RelationshipPicker.BackgroundColor = IxroliaColors.IxroliaRed; IsValid = false; }
                else if (RelationshipPicker.IsVisible && (RelationshipPicker.SelectedItem as LookUpData).CodeDescription.Trim() == "")
                { RelationshipPicker.BackgroundColor = IxroliaColors.IxroliaRed; IsValid = false; }
                else if (RelationshipPicker.IsVisible && EmergencyData.Relationship == EmergencyData.RelationshipNew)
                { RelationshipPicker.BackgroundColor = Color.Transparent; }
                else if (RelationshipPicker.IsVisible && EmergencyData.Relationship != EmergencyData.RelationshipNew)
                    RelationshipPicker.BackgroundColor = IxroliaColors.IxroliaOrange;
                // Only students ticked for this contact (StudentCheckedNew) need a relationship. A
                // ticked student with no RelationshipItem, or with RelationshipTypeIdNew of 0,
                // gets its row colour set to red. Unticked students are ignored.
                if (EmergencyData.AssociatedStudents != null)
                {
                    foreach (var student in EmergencyData.AssociatedStudents.Where(o => o.StudentCheckedNew))
                    {
                        if (student.RelationshipItem == null || student.RelationshipTypeIdNew == 0)
                        {
                            IsValid = false;
                            student.RelationshipBGColor = IxroliaColors.IxroliaRed;
                        }
                        else
                            student.RelationshipItem = student.RelationshipItem; //force a refresh, as this can be caused by home, cell phone,... changes
                    }
                }
                // One generic required-field alert is shown, however many fields failed.
                if (!IsValid)
                {
                    await DisplayAlert(AppResources.Error, AppResources.RequiredRedField, "OK");
                }
                else if (IsValid && EmergencyData.AssociatedStudents != null && PageData.ParentPortalDataUpdateEmergencyContactDetail != null &&
                    EmergencyData.AssociatedStudents != null)
                {
                    // Collects, one per line, the names of students who would have no ticked
                    // emergency contact.
                    string Studentstring = "";

                    //See if ALL Marked students from page load do not exist in new data
                    if (PageData.ParentPortalDataUpdateEmergencyContactDetail.Any())
                    {
                        // The student list is taken from the first contact in PageData. Each of
                        // those students is then searched for in every contact's
                        // AssociatedStudents, looking for a ticked entry with the same StudentId.
                        // For example, with students A and B, where A is ticked on one contact and
                        // B is ticked on none, Studentstring becomes "\nB" and the warning names
                        // B. An empty contact list skips this check entirely.
                        foreach (HouseholdDataEmergencyContactToStudentDTO student in PageData.ParentPortalDataUpdateEmergencyContactDetail.FirstOrDefault().AssociatedStudents)
                        {
                            // This flag is reset for each student and set when any contact has
                            // that student ticked.
                            bool DID_FIND_STUDENT_ID = false;
                            foreach (ParentPortalDataUpdateEmergencyContactDetailDTO contact in PageData.ParentPortalDataUpdateEmergencyContactDetail)
                            {
                                if (contact.AssociatedStudents.Where(o => o.StudentCheckedNew == true && o.StudentId == student.StudentId).Any())
                                {
                                    //matching students found with expected data set
                                    //conclusion: setup default does not have multiple students marked... no problem!
                                    DID_FIND_STUDENT_ID = true;
                                }
                            }
                            // A student appears in the warning only when no contact matched at
                            // all.
                            if (DID_FIND_STUDENT_ID == false)
                                Studentstring = Studentstring + "\n" + student.StudentName;
                        }
                        // The warning is shown only when at least one student is left without a
                        // contact.
                        if (Studentstring.Length > 0)
                        {
                            // This prompt returns true for "Continue". Choosing "Cancel" turns the
                            // result false, so SaveData does not save.
                            if (!await DisplayAlert(AppResources.Warning, AppResources.NoEmergencyAssociatedMessage + "\n\n" + Studentstring, "Continue", "Cancel"))
                                IsValid = false;

                        }


                    }
                }
            }

            return IsValid;
        }

        /// <summary>
        /// Recolours fields to show whether each New value differs from its original. A ControlId
        /// of Guid.Empty refreshes every field, as bindDataToPage does after loading; a control's
        /// Id refreshes only that control. Fields whose grid row was collapsed to height 0 by
        /// SetControlsState are skipped. Each field is reset to transparent and then set to orange
        /// if changed. For example, original "Ann" edited to "Anne" turns orange, and typing "Ann"
        /// again clears it. Any exception stops the remaining fields quietly, with no message.
        /// </summary>
        private void ControlDataChanged(Guid ControlId)
        {
            try
            {
                //Highlight changes
                if (rowFirstName.Height.Value != 0)
                {
                    if (ControlId == Guid.Empty || ControlId == FirstName.Id)
                    {
                        FirstName.BackgroundColor = Color.Transparent;
                        if (EmergencyData.FirstName != EmergencyData.FirstNameNew)
                            FirstName.BackgroundColor = IxroliaColors.IxroliaOrange;
                    }
                }
                if (rowLastName.Height.Value != 0)
                {
                    if (ControlId == Guid.Empty || ControlId == LastName.Id)
                    {
                        LastName.BackgroundColor = Color.Transparent;
                        if (EmergencyData.LastName != EmergencyData.LastNameNew)
                            LastName.BackgroundColor = IxroliaColors.IxroliaOrange;
                    }
                }
                if (rowMiddleName.Height.Value != 0)
                {
                    if (ControlId == Guid.Empty || ControlId == MiddleName.Id)
                    {
                        MiddleName.BackgroundColor = Color.Transparent;
                        if (EmergencyData.MiddleName != EmergencyData.MiddleNameNew)
                            MiddleName.BackgroundColor = IxroliaColors.IxroliaOrange;
                    }
                }
                if (rowPhoneCell.Height.Value != 0)
                {
                    if (ControlId == Guid.Empty || ControlId == PhoneCell.Id)
                    {
                        PhoneCell.BackgroundColor = Color.Transparent;
                        if (EmergencyData.CellPhone != EmergencyData.CellPhoneNew)
                            PhoneCell.BackgroundColor = IxroliaColors.IxroliaOrange;
                    }
                }
                if (rowPhoneHome.Height.Value != 0)
                {
                    if (ControlId == Guid.Empty || ControlId == PhoneHome.Id)
                    {
                        PhoneHome.BackgroundColor = Color.Transparent;
                        if (EmergencyData.HomePhone != EmergencyData.HomePhoneNew)
                            PhoneHome.BackgroundColor = IxroliaColors.IxroliaOrange;
                    }
                }
                if (rowPhoneWork.Height.Value != 0)
                {
                    if (ControlId == Guid.Empty || ControlId == PhoneWork.Id)
                    {
                        PhoneWork.BackgroundColor = Color.Transparent;
                        if (EmergencyData.WorkPhone != EmergencyData.WorkPhoneNew)
                            PhoneWork.BackgroundColor = IxroliaColors.IxroliaOrange;
                    }
                }
                if (rowPhoneWorkExt.Height.Value != 0)
                {
                    if (ControlId == Guid.Empty || ControlId == PhoneWorkExt.Id)
                    {
                        PhoneWorkExt.BackgroundColor = Color.Transparent;
                        if (EmergencyData.WorkPhoneExt != EmergencyData.WorkPhoneExtNew)
                            PhoneWorkExt.BackgroundColor = IxroliaColors.IxroliaOrange;
                    }
                }
                if (rowAddress.Height.Value != 0)
                {
                    if (ControlId == Guid.Empty || ControlId == Address.Id)
                    {
                        Address.BackgroundColor = Color.Transparent;
                        if (EmergencyData.Address != EmergencyData.AddressNew)
                            Address.BackgroundColor = IxroliaColors.IxroliaOrange;
                    }
                }
                if (rowRelationShip.Height.Value != 0)
                {
                    if (ControlId == Guid.Empty || ControlId == RelationshipPicker.Id)
                    {
                        // This is where a picker choice reaches the model: the selected entry's Id
                        // and CodeDescription are copied into RelationshipNew and
                        // RelationshipDescription. With no LookUpData selected, RelationshipNew
                        // keeps its earlier value, and the colour is judged against that value.
                        if (RelationshipPicker.SelectedItem is LookUpData)
                        {
                            EmergencyData.RelationshipNew = (RelationshipPicker.SelectedItem as LookUpData).Id;
                            EmergencyData.RelationshipDescription = (RelationshipPicker.SelectedItem as LookUpData).CodeDescription;
                        }

                        RelationshipPicker.BackgroundColor = Color.Transparent;
                        if (EmergencyData.RelationshipNew != EmergencyData.Relationship)
                            RelationshipPicker.BackgroundColor = IxroliaColors.IxroliaOrange;
                    }
                }
                if (rowCity.Height.Value != 0)
                {
                    if (ControlId == Guid.Empty || ControlId == City.Id)
                    {
                        City.BackgroundColor = Color.Transparent;
                        if (EmergencyData.CityNew != EmergencyData.City)
                            City.BackgroundColor = IxroliaColors.IxroliaOrange;
                    }
                }
                if (rowState.Height.Value != 0)
                {
                    if (ControlId == Guid.Empty || ControlId == State.Id)
                    {
                        State.BackgroundColor = Color.Transparent;
                        if (EmergencyData.State != EmergencyData.StateNew)
                            State.BackgroundColor = IxroliaColors.IxroliaOrange;
                    }
                }
                if (rowZipCode.Height.Value != 0)
                {
                    if (ControlId == Guid.Empty || ControlId == Zip.Id)
                    {
                        Zip.BackgroundColor = Color.Transparent;
                        if (EmergencyData.ZipCode != EmergencyData.ZipCodeNew)
                            Zip.BackgroundColor = IxroliaColors.IxroliaOrange;
                    }
                }
                if (rowComments.Height.Value != 0)
                {
                    if (ControlId == Guid.Empty || ControlId == Comment.Id)
                    {
                        Comment.BackgroundColor = Color.Transparent;
                        if (EmergencyData.Comment != EmergencyData.CommentNew)
                            Comment.BackgroundColor = IxroliaColors.IxroliaOrange;
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Applies the field configuration to each control. For each field it looks up the
        /// FamilyDataFields record whose Area equals FieldArea and whose FieldName matches exactly.
        /// A record's Visible value drives both the entry and its label, and its Editable value
        /// drives IsEnabled. A contact marked deleted has its visible fields disabled, so it
        /// becomes read-only. With no record, a control that is already hidden has its grid row
        /// collapsed to 0, and a visible control is left unchanged. The constructor calls this
        /// method, and bindDataToPage calls it again for deleted contacts.
        /// </summary>
        void SetControlsState()
        {
            //Setup fields for editing
            FamilyDataFields fields = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "First Name").FirstOrDefault();
            if (fields != null)
            {
                FirstName.IsVisible = fields.Visible; FirstNameLabel.IsVisible = fields.Visible;
                FirstName.IsEnabled = fields.Editable;
                if (MarkedDeleted && fields.Visible)
                    FirstName.IsEnabled = false;
            }
            else if (FirstName.IsVisible == false)
                rowFirstName.Height = 0;

            fields = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "Last Name").FirstOrDefault();
            if (fields != null)
            {
                LastName.IsVisible = fields.Visible; LastNameLabel.IsVisible = fields.Visible;
                LastName.IsEnabled = fields.Editable;
                if (MarkedDeleted && fields.Visible)
                    LastName.IsEnabled = false;
            }
            else if (LastName.IsVisible == false)
                rowLastName.Height = 0;

            fields = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "Middle Name").FirstOrDefault();
            if (fields != null)
            {
                MiddleName.IsVisible = fields.Visible; MiddleNameLabel.IsVisible = fields.Visible;
                MiddleName.IsEnabled = fields.Editable;
                if (MarkedDeleted && fields.Visible)
                    MiddleName.IsEnabled = false;
            }
            else if (MiddleName.IsVisible == false)
                rowMiddleName.Height = 0;

            // The calling order is always shown and is never editable, whatever the configuration
            // says.
            CallingOrder.IsVisible = true;
            CallingOrderLabel.IsVisible = true;
            CallingOrder.IsEnabled = false;

            fields = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "Relationship").FirstOrDefault();
            if (fields != null)
            {
                RelationshipPicker.IsVisible = fields.Visible; RelationshipLabel.IsVisible = fields.Visible;
                RelationshipPicker.IsEnabled = fields.Editable;
                // This check keys on Editable. When Editable is false the picker is already
                // disabled, so a deleted contact's picker ends up disabled either way.
                if (MarkedDeleted && fields.Editable)
                    RelationshipPicker.IsEnabled = false;
            }

            else if (RelationshipPicker.IsVisible == false)
                rowRelationShip.Height = 0;

            fields = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "Home Phone").FirstOrDefault();
            if (fields != null)
            {
                PhoneHome.IsVisible = fields.Visible; PhoneHomeLabel.IsVisible = fields.Visible;
                PhoneHome.IsEnabled = fields.Editable;
                if (MarkedDeleted && fields.Visible)
                    PhoneHome.IsEnabled = false;
            }
            else if (PhoneHome.IsVisible == false)
                rowPhoneHome.Height = 0;

            fields = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "Cell Phone").FirstOrDefault();
            if (fields != null)
            {
                PhoneCell.IsVisible = fields.Visible; PhoneCellLabel.IsVisible = fields.Visible;
                PhoneCell.IsEnabled = fields.Editable;
                if (MarkedDeleted && fields.Visible)
                    PhoneCell.IsEnabled = false;
            }
            else if (PhoneCell.IsVisible == false)
                rowPhoneCell.Height = 0;

            fields = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "Work Phone").FirstOrDefault();
            if (fields != null)
            {
                PhoneWork.IsVisible = fields.Visible; PhoneWorkLabel.IsVisible = fields.Visible;
                PhoneWork.IsEnabled = fields.Editable;
                if (MarkedDeleted && fields.Visible)
                    PhoneWork.IsEnabled = false;
            }
            else if (PhoneWork.IsVisible == false)
                rowPhoneWork.Height = 0;

            // One configuration record controls four controls: address, city, state and zip.
            // Collapsing it hides all four rows together.
            fields = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "Address (Includes City, State, Zip)").FirstOrDefault();
            if (fields != null)
            {
                Address.IsVisible = fields.Visible; AddressLabel.IsVisible = fields.Visible;
                Address.IsEnabled = fields.Editable;

                City.IsVisible = fields.Visible; CityLabel.IsVisible = fields.Visible;
                City.IsEnabled = fields.Editable;

                State.IsVisible = fields.Visible; StateLabel.IsVisible = fields.Visible;
                State.IsEnabled = fields.Editable;

                Zip.IsVisible = fields.Visible; ZipLabel.IsVisible = fields.Visible;
                Zip.IsEnabled = fields.Editable;
                if (MarkedDeleted && fields.Visible) //should NEVER have an address... so disable it
                {
                    Address.IsEnabled = false;
                    City.IsEnabled = false;
                    State.IsEnabled = false;
                    Zip.IsEnabled = false;
                }
            }
            else if (Address.IsVisible == false)
            {
                rowAddress.Height = 0;
                rowCity.Height = 0;
                rowState.Height = 0;
                rowZipCode.Height = 0;
            }

            fields = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "Comment").FirstOrDefault();
            if (fields != null)
            {
                Comment.IsVisible = fields.Visible; CommentLabel.IsVisible = fields.Visible;
                Comment.IsEnabled = fields.Editable;
                if (MarkedDeleted && fields.Visible)
                    Comment.IsEnabled = false;
            }
            else if (Comment.IsVisible == false)
                rowComments.Height = 0;
        }

        /// <summary>
        /// Reloads this family's staged contacts from the service and picks this contact again by
        /// _PeopleId. It then rebuilds the page through MakePage and clears IsDirty. The finally
        /// block hides the loading dialog and clears PageIsBusy even if the service or MakePage
        /// throws, while the exception still reaches the caller. Awaiting Task.WhenAll over a
        /// single task is the same as awaiting that task.
        /// </summary>
        async Task RefreshPageWithDB() //WE perform our interaction with HA URL and SIS Web Services
        {
            PageIsBusy = true;
            Acr.UserDialogs.UserDialogs.Instance.ShowLoading(null);
            try
            {
                var HouseholdParentsTask = Globals.SisService.GetParentPortalDataUpdateEmergencyContacts(Globals.FamilyIdUHD);
                await Task.WhenAll(new[] { HouseholdParentsTask });
                PageData = await HouseholdParentsTask;

                // The reset handler calls this method only when the contact's PeopleId is above 0,
                // so an existing contact is expected to be found.
                EmergencyData = PageData.ParentPortalDataUpdateEmergencyContactDetail.Where(o => o.PeopleId == _PeopleId).FirstOrDefault();
                await MakePage();
                IsDirty = false;
            }
            finally
            {
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                PageIsBusy = false;
            }
        }
        /// <summary>
        /// Handles a student checkbox change. After the initial load it marks the page dirty and
        /// passes the checkbox's Id to ControlDataChanged. For the main student checkbox, it also
        /// copies the relationship into the student models.
        /// </summary>
        void CheckBox_CheckedChanged(System.Object sender, Xamarin.Forms.CheckedChangedEventArgs ev)
        {
            try
            {
                if (!InitialLoad)
                {
                    IsDirty = true;
                    ControlDataChanged((sender as CheckBox).Id);
                }
                // This runs only for checkboxes with ClassId "Main", and only when
                // Entry_TextChange is not in progress. The student id is read from the ClassId of
                // the checkbox's grandparent Grid; if the grandparent is not a Grid, no student
                // matches.
                if ((sender as CheckBox).ClassId == "Main" && !DropDownSelectionChanging)
                {
                    //Flag the students in the ViewModel as checked.. as checkboxes sometimes do not act when changed in data binding
                    string StudentId = "";
                    if ((sender as CheckBox).Parent.Parent.GetType() == typeof(Grid))
                        StudentId = ((sender as CheckBox).Parent.Parent as Grid).ClassId;
                    // Every associated student gets ParentRelation set to the picker's selected id
                    // as an int. Only the matching student's RelationshipItem is re-selected from
                    // its own RelationshipList, for example the entry with Id "3" when the picker
                    // id is "3". With no picker selection, reading the id throws and the catch
                    // ends the handler.
                    foreach (var linked in EmergencyData.AssociatedStudents)
                    {
                        linked.ParentRelation = Convert.ToInt32((RelationshipPicker.SelectedItem as LookUpData).Id);
                        if (linked.StudentId.ToString() == StudentId)
                        {
                            linked.RelationshipItem = linked.RelationshipList.Where
                                (o => o.Id == linked.ParentRelation.ToString())
                                .FirstOrDefault(); //Force checkbox to flag as selected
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
