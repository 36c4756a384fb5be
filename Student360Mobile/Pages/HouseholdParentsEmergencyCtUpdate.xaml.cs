/*
 * Shows a modal page for adding or editing one emergency contact in a household's staged update
 * data. The constructor receives every contact and a PeopleId. It either picks that contact or
 * builds a blank one, copying in the family's student list. The model holds each original value
 * beside a New value, and the page binds to EmergencyData. OnAppearing loads the relationship
 * lookup and binds the page. Saving validates with IsValidInput and then sends the whole PageData
 * to the service. Deleting flags RemoveContact and saves without validating.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Student360Mobile.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using System.Collections.Generic;
using static Student360Mobile.Globals;
using System.Runtime.InteropServices;
using Student360Mobile.Services;

namespace Student360Mobile.Pages
{
    public partial class HouseholdParentsEmergencyCtUpdate : ContentPage
    {
        /// <summary>
        /// When editing, this is one element of PageData's contact list, so edits land in the data
        /// that gets saved. For a new contact it is a separate object that SaveData adds to the
        /// list.
        /// </summary>
        ParentPortalDataUpdateEmergencyContactDetailDTO EmergencyData;
        List<LookUpData> RelationLookUp;
        ParentPortalDataUpdateEmergencyContactsDTO PageData;
        /// <summary>
        /// Stays true until the first bindDataToPage finishes, so change events fired during
        /// binding do not mark the page dirty.
        /// </summary>
        bool InitialLoad = true;
        /// <summary>
        /// True only while Entry_TextChange runs, so CheckBox_CheckedChanged skips copying
        /// relationships into the students during that time.
        /// </summary>
        bool DropDownSelectionChanging = false;
        /// <summary>
        /// Matched against FamilyDataFields.Area in SetControlsState.
        /// </summary>
        string FieldArea = "Emergency Contact";
        bool MarkedDeleted = false;
        /// <summary>
        /// Prevents a second save or reset from starting while one is still awaited.
        /// </summary>
        bool PageIsBusy = false;
        /// <summary>
        /// Set by any user change. It decides whether leaving the page asks for confirmation.
        /// </summary>
        bool IsDirty = false;
        int _PeopleId;

        public HouseholdParentsEmergencyCtUpdate(ParentPortalDataUpdateEmergencyContactsDTO UpdateEmergencyContactData, int PeopleId)
        {
            InitializeComponent();
            // Each student row template gets a reference to this page through root.
            BindableLayout.SetItemTemplate(AssociatedStudentsStack, new DataTemplate(new EmergencyContactTemplate { root = this }.LoadDataTemplate));
            PageData = UpdateEmergencyContactData;
            // A null result means no contact has this PeopleId, so the page adds a new one.
            EmergencyData = PageData.ParentPortalDataUpdateEmergencyContactDetail.Where(o => o.PeopleId == PeopleId).FirstOrDefault();

            DeleteEmergencyContact.Text = Student360Mobile.Resx.AppResources.DeleteEmergencyContact;
            LastNameLabel.Text = Student360Mobile.Resx.AppResources.LastName + " *";
            FirstNameLabel.Text = Student360Mobile.Resx.AppResources.FirstName + " *";
            RelationshipLabel.Text = Student360Mobile.Resx.AppResources.DefaultRelationship + " *";

            // For a new contact, every original and New value starts empty, so nothing is
            // highlighted until the user types. An Id of -1 is what SaveData treats as a new
            // record.
            if (EmergencyData == null) //new
            {
                EmergencyData = new ParentPortalDataUpdateEmergencyContactDetailDTO();
                EmergencyData.RemoveContact = false;
                EmergencyData.FirstName = string.Empty;
                EmergencyData.MiddleName = string.Empty;
                EmergencyData.LastName = string.Empty;

                EmergencyData.Relationship = string.Empty;
                EmergencyData.HomePhone = string.Empty;
                EmergencyData.CellPhone = string.Empty;
                EmergencyData.WorkPhone = string.Empty;
                EmergencyData.WorkPhoneExt = string.Empty;
                EmergencyData.Address = string.Empty;
                EmergencyData.City = string.Empty;
                EmergencyData.State = string.Empty;
                EmergencyData.ZipCode = string.Empty;
                EmergencyData.Comment = string.Empty;
                EmergencyData.DoNotAllowToLeave = false;
                EmergencyData.Id = -1;

                EmergencyData.FirstNameNew = string.Empty;
                EmergencyData.MiddleNameNew = string.Empty;
                EmergencyData.LastNameNew = string.Empty;
                EmergencyData.RelationshipNew = string.Empty;
                EmergencyData.CallingOrderNew = 0;
                EmergencyData.HomePhoneNew = string.Empty;
                EmergencyData.CellPhoneNew = string.Empty;
                EmergencyData.WorkPhoneNew = string.Empty;
                EmergencyData.WorkPhoneExtNew = string.Empty;
                EmergencyData.AddressNew = string.Empty;
                EmergencyData.CityNew = string.Empty;
                EmergencyData.StateNew = string.Empty;
                EmergencyData.ZipCodeNew = string.Empty;
                EmergencyData.CommentNew = string.Empty;
                EmergencyData.DoNotAllowToLeaveNew = false;
                EmergencyData.PeopleId = PeopleId;

                List<HouseholdDataEmergencyContactToStudentDTO> AssociatedStudents = new List<HouseholdDataEmergencyContactToStudentDTO>();
                try
                {
                    if (PageData.ParentPortalDataUpdateEmergencyContactDetail.Any())
                    {
                        if (PageData.ParentPortalDataUpdateEmergencyContactDetail.Where(o => o.AssociatedStudents != null && o.AssociatedStudents.Any()).Any())
                        {
                            // The student list is copied from the first contact that has any
                            // associated students. Each copy keeps the name, ids, relationship
                            // list and ParentRelation, with RelationshipTypeId set to 0. Fresh
                            // objects are used so that ticking students here does not change the
                            // other contact's rows. If an exception occurs, the students copied so
                            // far are kept.
                            foreach (HouseholdDataEmergencyContactToStudentDTO AS in PageData.ParentPortalDataUpdateEmergencyContactDetail.Where(o => o.AssociatedStudents != null && o.AssociatedStudents.Any()).FirstOrDefault().AssociatedStudents)
                            {
                                HouseholdDataEmergencyContactToStudentDTO tmp = new HouseholdDataEmergencyContactToStudentDTO();
                                tmp.StudentName = AS.StudentName;
                                tmp.StudentId = AS.StudentId;
                                tmp.RelationshipTypeId = 0;
                                tmp.PeopleId = AS.PeopleId;
                                tmp.RelationshipList = AS.RelationshipList;
                                tmp.ParentRelation = AS.ParentRelation;
                                tmp.EmergencyContactId = AS.EmergencyContactId;
                                AssociatedStudents.Add(tmp);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                }

                EmergencyData.AssociatedStudents = AssociatedStudents;

                HeaderLine1.Text = Student360Mobile.Resx.AppResources.EmergencyContacts;
                // A new contact has nothing to delete or reset, so both of those buttons are
                // hidden.
                HeaderLine2.Text = "Add New";
                DeleteEmergencyContact.IsVisible = false;
                ToolbarResetButton.IsVisible = false;
            }
            else
            {
                HeaderLine1.Text = Student360Mobile.Resx.AppResources.EmergencyContacts;
                HeaderLine2.Text = EmergencyData.FirstName + " " + EmergencyData.LastName;
                EmergencyData = PageData.ParentPortalDataUpdateEmergencyContactDetail.Where(o => o.PeopleId == PeopleId).FirstOrDefault();
            }

            // A contact already flagged for removal opens read-only, through MarkedDeleted, and
            // cannot be deleted again.
            if (EmergencyData.RemoveContact)
            {
                MarkedDeleted = true;
                DeleteEmergencyContact.IsVisible = false;
            }

            // Kept so that RefreshPageWithDB can find this contact again after a reload.
            _PeopleId = PeopleId;
            SetControlsState();
        }

        /// <summary>
        /// Each time the page appears, it subscribes to the "NOTC" message from VelneVoService and
        /// rebuilds the page through MakePage. OnDisappearing removes the subscription, so repeated
        /// appearances do not stack alert handlers.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            MessagingCenter.Subscribe<VelneVoService>(this, "NOTC", (sender) =>
            {
                DisplayAlert(Student360Mobile.Resx.AppResources.NOTC, Student360Mobile.Resx.AppResources.NOTCMessage, "OK");
            });
            await MakePage();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<VelneVoService>(this, "NOTC");
        }

        /// <summary>
        /// Loads the relationship lookup and sets it as the picker's item source before
        /// bindDataToPage runs, because binding selects an item from RelationLookUp.
        /// </summary>
        private async Task MakePage()
        {
            UserDialogs.Instance.ShowLoading();
            Task<List<LookUpData>> RelationShipTask = Globals.SisService.GetRelationshipLookup(string.Empty, true);
            await Task.WhenAll(RelationShipTask);
            RelationLookUp = await RelationShipTask;
            RelationshipPicker.ItemsSource = RelationLookUp;
            bindDataToPage();
            UserDialogs.Instance.HideLoading();
        }

        /// <summary>
        /// Asks for confirmation only when there are unsaved changes. Declining keeps the page
        /// open.
        /// </summary>
        protected async void ToolbarBackButton_Clicked(object sender, EventArgs e)
        {
            if (IsDirty)
            {
                var result = await DisplayAlert("Back", "All the Unsaved Changes will be lost. Are you sure want to proceed ?", "Yes", "No");
                if (result)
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
        /// PageIsBusy makes a second tap during a save do nothing.
        /// </summary>
        protected async void ToolbarSaveButton_Clicked(object sender, EventArgs e)
        {
            if (!PageIsBusy)
            {
                PageIsBusy = true;
                await SaveData();
                PageIsBusy = false;
            }
        }

        /// <summary>
        /// After confirmation, deletes the family's staged contact update data through the service.
        /// An existing contact is then reloaded from the service, while a new contact simply closes
        /// the page.
        /// </summary>
        protected async void ToolbarResetButton_Clicked(object sender, EventArgs e)
        {
            var result = await DisplayAlert("Reset Form", "All existing changes on this form will be undone.", "Continue", "Cancel");
            if (result)
            {
                if (!PageIsBusy)
                {
                    PageIsBusy = true;
                    UserDialogs.Instance.ShowLoading();
                    await Globals.SisService.DeleteParentPortalDataUpdateEmergencyContactData(Globals.FamilyIdUHD);
                    if (EmergencyData.PeopleId > 0)
                    {
                        await RefreshPageWithDB();
                        UserDialogs.Instance.HideLoading();
                        PageIsBusy = false;
                    }
                    else
                    {
                        UserDialogs.Instance.HideLoading();
                        PageIsBusy = false;
                        await Navigation.PopModalAsync();
                    }
                }
            }
        }

        /// <summary>
        /// Binds the contact, selects the picker entry whose Id equals RelationshipNew (none if
        /// nothing matches), and reapplies the read-only state for deleted contacts. It then
        /// recolours every field with Guid.Empty. Clearing InitialLoad last is what lets later
        /// change events count as user edits.
        /// </summary>
        private void bindDataToPage()
        {
            EmergencyInfoStack.BindingContext = EmergencyData;

            if (RelationshipPicker.IsVisible)
            {
                RelationshipPicker.SelectedItem = RelationLookUp.Where(o => o.Id == EmergencyData.RelationshipNew).FirstOrDefault();
            }

            if (EmergencyData.RemoveContact)
            {
                MarkedDeleted = true;
                SetControlsState();
            }
            ControlDataChanged(Guid.Empty);
            InitialLoad = false;
        }

        /// <summary>
        /// If the relationship changed, the picker selection is copied into the model before
        /// validation. A valid new record whose PeopleId is not yet in the list gets Id set to that
        /// PeopleId and a calling order of count plus one; for example, 3 existing contacts gives
        /// 4. The list is then replaced by a copy with the new contact added. The whole PageData is
        /// always saved, not just this contact.
        /// </summary>
        private async Task SaveData()
        {
            if (EmergencyData.Relationship != EmergencyData.RelationshipNew)
            {
                EmergencyData.RelationshipNew = (RelationshipPicker.SelectedItem as LookUpData).Id;
                EmergencyData.RelationshipDescription = (RelationshipPicker.SelectedItem as LookUpData).CodeDescription;
            }

            bool IsValid = await IsValidInput();
            if (IsValid)
            {
                UserDialogs.Instance.ShowLoading();

                if (EmergencyData.Id < 0)   // new Record
                {
                    if (PageData.ParentPortalDataUpdateEmergencyContactDetail.Where(o => o.PeopleId == EmergencyData.PeopleId).Count() == 0)
                    { 
                        EmergencyData.Id = EmergencyData.PeopleId; //For new data id will be same as contact id - so that we can link student to these new created contacts --- special case for create new
                        EmergencyData.CallingOrder = PageData.ParentPortalDataUpdateEmergencyContactDetail.Count() + 1;
                        EmergencyData.CallingOrderNew = EmergencyData.CallingOrder;
                        var TMP = PageData.ParentPortalDataUpdateEmergencyContactDetail.ToList();
                        TMP.Add(EmergencyData);
                        PageData.ParentPortalDataUpdateEmergencyContactDetail = TMP;
                    }
                }
                await Globals.SisService.SaveParentPortalDataUpdateEmergencyContactData(PageData);

                if (EmergencyData.Id < 0)   // new Record
                {
                    await Navigation.PopModalAsync();   // to make sure we are on all emergency contacts screen
                }

                IsDirty = false;
                UserDialogs.Instance.HideLoading();
            }
        }

        /// <summary>
        /// After confirmation, flags the contact for removal and copies the original names and
        /// relationship back into their New values, discarding those edits. It then saves PageData
        /// without validating and closes the page.
        /// </summary>
        private async void DeleteEmergencyContact_Clicked(object sender, EventArgs e)
        {
            var result = await DisplayAlert("Delete", "Are you sure you want to Delete this record.", "Ok", "Cancel");
            if (result)
            {
                UserDialogs.Instance.ShowLoading();
                MarkedDeleted = true;
                EmergencyData.RemoveContact = true;
                EmergencyData.BGColor = IxroliaColors.IxroliaRed;
                EmergencyData.LastNameNew = EmergencyData.LastName;
                EmergencyData.RelationshipNew = EmergencyData.Relationship;
                EmergencyData.FirstNameNew = EmergencyData.FirstName;

                UserDialogs.Instance.HideLoading();

                await Globals.SisService.SaveParentPortalDataUpdateEmergencyContactData(PageData);
                UserDialogs.Instance.HideLoading();
                await Navigation.PopModalAsync();
            }
        }

        /// <summary>
        /// Raises DropDownSelectionChanging for the length of the handler. Any checkbox events
        /// fired meanwhile then skip their student relationship copy. The sender is expected to be
        /// a BaseEntry, and any other sender ends in the catch.
        /// </summary>
        private void Entry_TextChange(object sender, EventArgs e)
        {
            // To Ignore the previous data when Picker SelectedIndex Change results in Entry change event
            DropDownSelectionChanging = true;
            try
            {
                if (!InitialLoad)
                {
                    IsDirty = true;
                    ControlDataChanged((sender as Student360Mobile.CustomControls.BaseEntry).Id);
                }
            }
            catch (Exception ex)
            { }
            DropDownSelectionChanging = false;
        }

        /// <summary>
        /// Passing the picker's Id makes ControlDataChanged copy the new selection into
        /// RelationshipNew and recolour the picker.
        /// </summary>
        private void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (!InitialLoad)
                {
                    IsDirty = true;
                    ControlDataChanged((sender as Picker).Id);
                }
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// Only marks the page dirty; this toggle has no highlight in ControlDataChanged.
        /// </summary>
        private void DoNotAllowStudent_Toggled(object sender, EventArgs e)
        {
            IsDirty = true;
        }
    }
}
