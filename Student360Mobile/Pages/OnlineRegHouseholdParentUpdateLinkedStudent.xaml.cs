/*
 * Edits how one household parent or contact is linked to one student during online registration.
 * The constructor picks a mode from StudentId. With 0 it adds a link: a picker lists the active
 * students this contact does not yet have as a non-removed link, and a blank link record is built
 * from the preselected student. Otherwise it edits the contact's existing link for that student.
 * It copies the record's *New values into the *Last fields and fills the calling-order list.
 * OnAppearing then sets the relationship choices and calls MakePage, which binds the record to the
 * form. When the registration packet's Status is set, the inputs and Save are disabled afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Acr.UserDialogs;
using Student360Mobile.Models;
using Student360Mobile.Resx;
using Xamarin.Essentials;

namespace Student360Mobile.Pages
{
    public partial class OnlineRegHouseholdParentUpdateLinkedStudent : ContentPage
    {
        /// <summary>
        /// Students offered in add mode; Id holds the student id, Code the student's PeopleId and
        /// CodeDescription the name.
        /// </summary>
        List<LookUpData> StudentList { get; set; }
        /// <summary>
        /// A blank entry with Id "0", then entries "1" to "10"; bindDataToPage matches it to
        /// CallingSequenceNew by CodeDescription.
        /// </summary>
        List<LookUpData> CallingSequenceList { get; set; }
        /// <summary>
        /// Set by bindDataToPage when the bound record is already flagged RemoveStudentFromContact,
        /// just before SetControlsState runs again.
        /// </summary>
        bool MarkedDeleted = false;
        /// <summary>
        /// Zero selects add mode in the constructor.
        /// </summary>
        int _StudentId { get; set; }
        int _PeopleId { get; set; }
        /// <summary>
        /// Cleared at the end of bindDataToPage, after the first selection of the pickers and the
        /// ControlDataChanged call.
        /// </summary>
        bool InitialLoad = true;
        string portalArea = "Online Registration-Parent/Contact";
        bool PageIsBusy = false;
        bool IsDirty = false;
        List<LookUpData> RelationshipLookUp { get; set; }
        private OnlineRegistrationHouseholdParentsDTO _PageData;
        /// <summary>
        /// The record bound to ContainerStack. In edit mode it is the object held in _PageData's
        /// contact list; in add mode it may be a new record built in the constructor.
        /// </summary>
        OnlineRegistrationHouseholdParentLinkedStudentsDTO _linkedStudentData;
        /// <summary>
        /// The *Last fields hold the record's *New values as they stood when the constructor ran.
        /// </summary>
        string RelationshipLast = null;
        string CallingSequenceLast = null;
        bool PrimaryContactLast = false;
        bool LivesWithLast = false;
        bool EmergencyContactLast = false;
        bool IsGuardianLast = false;
        bool CanPickUpLast = false;
        bool HasCustodyLast = false;
        bool RestrictedLast = false;
        public OnlineRegHouseholdParentUpdateLinkedStudent(OnlineRegistrationHouseholdParentsDTO pageData, int PeopleId, int StudentId)
        {
            InitializeComponent();
            this.Title = AppResources.LinkedStudent;
            _StudentId = StudentId;
            _PeopleId = PeopleId;
            _PageData = pageData;
            // Relationship choices come from the first contact's RelationshipList, whatever
            // PeopleId is.
            RelationshipLookUp = _PageData.OnlineRegistrationHouseholdParentContacts.FirstOrDefault().RelationshipList;
            RelationshipLabel.Text = AppResources.Relationship + " *";
            if (StudentId == 0)
            {
                UserDialogs.Instance.ShowLoading();
                Header.IsVisible = false;
                StudentListPicker.IsVisible = true;
                StudentListLabel.IsVisible = true;
                StudentList = new List<LookUpData>();
                DeleteLinkedSudent.IsVisible = false;
                // A link flagged RemoveStudentFromContact counts as absent, so that student is
                // offered again.
                foreach (OnlineRegistrationActiveStudentDTO LinkedStudents in Globals.ORUserPackets.OnlineRegistrationActiveStudents)
                {
                    if (!_PageData.OnlineRegistrationHouseholdParentContacts.Where(o => o.PeopleId == PeopleId).FirstOrDefault().OnlineRegistrationHouseholdParentLinkedStudents.Where(o => o.RemoveStudentFromContact == false && o.StudentId == LinkedStudents.Id).Any())
                    {
                        StudentList.Add(new LookUpData()
                        {
                            Id = LinkedStudents.Id.ToString(),
                            CodeDescription = LinkedStudents.StudentName,
                            Code = LinkedStudents.PeopleId.ToString()
                        });
                    }
                }
                StudentListPicker.ItemsSource = StudentList;
                // Preselects the first student so the new record built below can take its ids.
                StudentListPicker.SelectedIndex = 0;

                // _StudentId is 0 here, so this finds only a link of this contact whose StudentId
                // is 0; otherwise a fresh record is built.
                _linkedStudentData = _PageData.OnlineRegistrationHouseholdParentContacts.Where(o => o.PeopleId == PeopleId).FirstOrDefault().OnlineRegistrationHouseholdParentLinkedStudents.Where(o => o.StudentId == _StudentId).FirstOrDefault();
                if (_linkedStudentData == null)
                {
                    // Both the stored and the *New values start empty or false, and ParentPeopleId
                    // and MemberId are both the contact's PeopleId.
                    _linkedStudentData = new OnlineRegistrationHouseholdParentLinkedStudentsDTO();
                    _linkedStudentData.ParentPeopleId = _PeopleId;
                    _linkedStudentData.Id = 0;
                    _linkedStudentData.MemberId = _PeopleId;
                    _linkedStudentData.StudentId = 0;
                    _linkedStudentData.RemoveStudentFromContact = false;
                    _linkedStudentData.GroupIdentifier = string.Empty;
                    _linkedStudentData.StudentName = string.Empty;
                    _linkedStudentData.Relationship = string.Empty;
                    _linkedStudentData.PrimaryContact = false;
                    _linkedStudentData.LivesWith = false;
                    _linkedStudentData.EmergencyContact = false;
                    _linkedStudentData.CallingSequence = string.Empty;
                    _linkedStudentData.IsGuardian = false;
                    _linkedStudentData.CanPickUp = false;
                    _linkedStudentData.HasCustody = false;
                    _linkedStudentData.Restricted = false;
                    _linkedStudentData.RelationshipNew = string.Empty;
                    _linkedStudentData.PrimaryContactNew = false;
                    _linkedStudentData.LivesWithNew = false;
                    _linkedStudentData.EmergencyContactNew = false;
                    _linkedStudentData.CallingSequenceNew = string.Empty;
                    _linkedStudentData.IsGuardianNew = false;
                    _linkedStudentData.CanPickUpNew = false;
                    _linkedStudentData.HasCustodyNew = false;
                    _linkedStudentData.RestrictedNew = false;
                    _linkedStudentData.Sequence = 0;
                    // The ?. yields null when no item is selected, and Convert.ToInt32 of a null
                    // string gives 0.
                    _linkedStudentData.StudentId = Convert.ToInt32((StudentListPicker.SelectedItem as LookUpData)?.Id);
                    _linkedStudentData.PID_ID = Convert.ToInt32((StudentListPicker.SelectedItem as LookUpData)?.Code);
                }
                UserDialogs.Instance.HideLoading();
            }
            else
            {
                // Edit mode binds the contact's existing link for this student.
                _linkedStudentData = _PageData.OnlineRegistrationHouseholdParentContacts.Where(o => o.PeopleId == PeopleId).FirstOrDefault().OnlineRegistrationHouseholdParentLinkedStudents.Where(o => o.StudentId == _StudentId).FirstOrDefault();
                Header.Text = _linkedStudentData.StudentName;
                StudentListPicker.IsVisible = false;
                StudentListLabel.IsVisible = false;
                // Counts the contact's links that are not marked for removal. For example, links
                // to two students with one flagged removed give 1, so Delete is hidden and the
                // last remaining link can't be removed here. Delete is also hidden when the
                // contact's PeopleId equals CurrentUserMemberId.
                int iCount = _PageData.OnlineRegistrationHouseholdParentContacts.Where(o => o.PeopleId == PeopleId).FirstOrDefault().OnlineRegistrationHouseholdParentLinkedStudents.Where(o => o.RemoveStudentFromContact == false).Count();
                if (pageData.CurrentUserMemberId == PeopleId || iCount == 1)
                {
                    DeleteLinkedSudent.IsVisible = false;
                }
            }
            // Snapshot of the editable values as they stood when the page was opened.
            RelationshipLast = _linkedStudentData.RelationshipNew;
            CallingSequenceLast = _linkedStudentData.CallingSequenceNew;
            PrimaryContactLast = _linkedStudentData.PrimaryContactNew;
            LivesWithLast = _linkedStudentData.LivesWithNew;
            EmergencyContactLast = _linkedStudentData.EmergencyContactNew;
            IsGuardianLast = _linkedStudentData.IsGuardianNew;
            CanPickUpLast = _linkedStudentData.CanPickUpNew;
            HasCustodyLast = _linkedStudentData.HasCustodyNew;
            RestrictedLast = _linkedStudentData.RestrictedNew;
            CallingSequenceList = new List<LookUpData>();
            // The blank first entry is the fallback selection for a record with no calling order.
            CallingSequenceList.Add(new LookUpData() { Id = "0", CodeDescription = " ", Code = " " });
            for (int i = 1; i <= 10; i++)
            {
                CallingSequenceList.Add(new LookUpData() { Id = i.ToString(), CodeDescription = i.ToString(), Code = "" });
            }
            CallingOrderPicker.ItemsSource = CallingSequenceList;
            // Runs before the page appears; bindDataToPage calls it again for a record already
            // flagged for removal.
            SetControlsState();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Paired with the Unsubscribe in OnDisappearing, so the NOTC alert is shown only while
            // this page is on screen.
            MessagingCenter.Subscribe<Services.VelneVoService>(this, "NOTC", (sender) =>
            {
                DisplayAlert(AppResources.NOTC, AppResources.NOTCMessage, "OK");
                return;
            });
            UserDialogs.Instance.ShowLoading();
            // Set before MakePage so that bindDataToPage can select the matching relationship.
            RelationshipPicker.ItemsSource = RelationshipLookUp;
            UserDialogs.Instance.HideLoading();
            MakePage();
            // Runs after MakePage, so these disables are applied after binding.
            if (Globals.ORUserPackets.Status)
            {
                StudentListPicker.IsEnabled = false;
                RelationshipPicker.IsEnabled = false;
                PrimaryContact.IsEnabled = false;
                LivesWith.IsEnabled = false;
                EmergencyContact.IsEnabled = false;
                CallingOrderPicker.IsEnabled = false;
                IsGuardian.IsEnabled = false;
                CanPickUp.IsEnabled = false;
                HasCustody.IsEnabled = false;
                ToolbarSaveButton.IsEnabled = false;
            }
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<Services.VelneVoService>(this, "NOTC");
        }
        private void MakePage()
        {
            UserDialogs.Instance.ShowLoading();
            bindDataToPage();
            UserDialogs.Instance.HideLoading();
        }
        /// <summary>
        /// Relationship is chosen by matching a lookup Id to RelationshipNew; no match leaves the
        /// selection null.
        /// </summary>
        private void bindDataToPage()
        {
            ContainerStack.BindingContext = _linkedStudentData;
            RelationshipPicker.SelectedItem = RelationshipLookUp.Where(o => o.Id == _linkedStudentData.RelationshipNew).FirstOrDefault();
            // For example, a CallingSequenceNew of "3" selects the entry with Id "3". An empty
            // value or any value outside 1 to 10 falls back to index 0, the blank entry.
            if (CallingSequenceList.Where(o => o.CodeDescription == _linkedStudentData.CallingSequenceNew).Any())
            {
                CallingOrderPicker.SelectedItem = CallingSequenceList.Where(o => o.CodeDescription == _linkedStudentData.CallingSequenceNew).FirstOrDefault();
            }
            else
            {
                CallingOrderPicker.SelectedIndex = 0;
            }
            if (_linkedStudentData.RemoveStudentFromContact)
            {
                MarkedDeleted = true;
                SetControlsState();
            }
            // The calling order stays editable only for emergency contacts. This checks the stored
            // EmergencyContact, not EmergencyContactNew.
            if (_linkedStudentData.EmergencyContact == false)
            {
                CallingOrderPicker.IsEnabled = false;
            }
            // Called with Guid.Empty while InitialLoad is still true.
            ControlDataChanged(Guid.Empty);
            InitialLoad = false;
        }
    }
}
