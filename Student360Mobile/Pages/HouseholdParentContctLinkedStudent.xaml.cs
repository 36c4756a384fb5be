/*
 * Edits one student link for a household parent or contact, or creates a new link when the student
 * id passed in is zero. The constructor picks the mode. In add mode it builds a blank record and a
 * picker of eligible students. In edit mode it takes the existing record from
 * Globals.ParentContactData. OnAppearing loads the relationship lookup and only then binds the
 * record to the page, because binding selects from that lookup. Saving goes through SaveData
 * behind a busy flag, and the back button asks for confirmation before leaving when IsDirty is
 * set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Student360Mobile.Models;
using Student360Mobile.Resx;
using Student360Mobile.Services;
using Xamarin.Forms;

namespace Student360Mobile.Pages
{
    public partial class HouseholdParentContctLinkedStudent : ContentPage
    {
        /// <summary>
        /// The record bound to ContainerStack; the pickers are matched against its RelationshipNew
        /// and CallingSequenceNew values.
        /// </summary>
        private ParentPortalDataUpdateHouseholdParentLinkedStudentsDTO pageData;
        private List<LookUpData> StudentList;
        private List<LookUpData> CallingSequenceList;
        private List<LookUpData> RelationshipLookup;
        private bool MarkedDeleted;
        private int _StudentId;
        private int _PeopleId;
        /// <summary>
        /// Set while a save is running so that further taps on Save are ignored.
        /// </summary>
        private bool PageIsBusy = false;
        /// <summary>
        /// Stays true until the first bindDataToPage run has finished.
        /// </summary>
        private bool InitialLoad = true;
        private bool IsDirty;
        /// <summary>
        /// Set in the constructor and acted on in OnAppearing, where the page pops itself before
        /// loading anything.
        /// </summary>
        private bool ClosePageOnAppearing = false;
        private string portalArea = "Parent/Contact Demographics";

        public HouseholdParentContctLinkedStudent(int StudentId, int PeopleId)
        {
            InitializeComponent();

            Title = AppResources.LinkedStudent;
            _StudentId = StudentId;
            _PeopleId = PeopleId;

            RelationshipLabel.Text = AppResources.Relationship + " *";

            // A student id of zero means add mode: a new link from contact PeopleId to a student
            // for whom the current user is primary contact.
            if (StudentId == 0)

            {
                if (Globals.DistrictLogin.V10)
                {
                    // Closes the page when the number of the current user's primary-contact
                    // students equals the number of the contact's existing links. Only the counts
                    // are compared: primary for 2 students and a contact linked to 2 gives 2 == 2,
                    // so the page closes. Both contacts must be in the list, since each
                    // FirstOrDefault result is dereferenced.
                    if (Globals.ParentContactData
                        .ParentPortalDataUpdateHouseholdParentContacts
                        .Where(o => o.PeopleId == Globals.ParentContactData.CurrentUserMemberId).FirstOrDefault()
                        .ParentPortalDataUpdateHouseholdParentLinkedStudents
                        .Where(o => o.PrimaryContact == true).Count() ==
                        Globals.ParentContactData
                        .ParentPortalDataUpdateHouseholdParentContacts
                        .Where(o => o.PeopleId == PeopleId).FirstOrDefault()
                        .ParentPortalDataUpdateHouseholdParentLinkedStudents.Count())
                    {
                        ClosePageOnAppearing = true;
                    }
                }

                UserDialogs.Instance.ShowLoading();
                Header.IsVisible = false;
                StudentListPicker.IsVisible = true;
                StudentListLabel.IsVisible = true;
                StudentList = new List<LookUpData>();
                DeleteLinkedSudent.IsVisible = false;
                // Offers each student for whom the current user is primary contact and who is not
                // yet linked to this contact. Example: primary for students 5 and 7, contact
                // already linked to 7, so only 5 is listed.
                foreach (var LinkedStudents in Globals.ParentContactData
                    .ParentPortalDataUpdateHouseholdParentContacts
                    .Where(o => o.PeopleId == Globals.ParentContactData.CurrentUserMemberId).FirstOrDefault()
                    .ParentPortalDataUpdateHouseholdParentLinkedStudents.Where(o => o.PrimaryContact == true))
                {
                    if (Globals.ParentContactData
                        .ParentPortalDataUpdateHouseholdParentContacts
                        .Where(o => o.PeopleId == PeopleId).FirstOrDefault()
                        .ParentPortalDataUpdateHouseholdParentLinkedStudents
                        .Where(o => o.StudentId == LinkedStudents.StudentId).Count() == 0)
                    {
                        // Id carries the student id and Code the PID_ID, both as strings that are
                        // parsed back to integers below.
                        StudentList.Add(new LookUpData() { Id = LinkedStudents.StudentId.ToString(), CodeDescription = LinkedStudents.StudentName, Code = LinkedStudents.PID_ID.ToString() });
                    }
                }

                StudentListPicker.ItemsSource = StudentList;
                // Preselects the first student; with an empty list nothing is selected and
                // StudentId stays 0.
                StudentListPicker.SelectedIndex = 0;
                // Every old and New field starts blank, so the new link carries no prior values.
                pageData = new ParentPortalDataUpdateHouseholdParentLinkedStudentsDTO();
                pageData.Id = 0;
                pageData.MemberId = _PeopleId;
                pageData.StudentId = 0;
                pageData.RemoveStudentFromContact = false;
                pageData.GroupIdentifier = string.Empty;
                pageData.StudentName = string.Empty;
                pageData.BirthDate = DateTime.MinValue;
                pageData.Relationship = string.Empty;
                pageData.PrimaryContact = false;
                pageData.LivesWith = false;
                pageData.EmergencyContact = false;
                pageData.CallingSequence = string.Empty;
                pageData.IsGuardian = false;
                pageData.CanPickUp = false;
                pageData.HasCustody = false;
                pageData.Restricted = false;
                pageData.RelationshipNew = string.Empty;
                pageData.PrimaryContactNew = false;
                pageData.LivesWithNew = false;
                pageData.EmergencyContactNew = false;
                pageData.CallingSequenceNew = string.Empty;
                pageData.IsGuardianNew = false;
                pageData.CanPickUpNew = false;
                pageData.HasCustodyNew = false;
                pageData.RestrictedNew = false;
                pageData.Sequence = 0;


                // Copies the preselected student's ids into the record; later changes in the
                // picker are not read here.
                if (StudentListPicker.SelectedItem != null)
                {
                    pageData.StudentId = Convert.ToInt32(((LookUpData)StudentListPicker.SelectedItem).Id);
                    pageData.PID_ID = Convert.ToInt32(((LookUpData)StudentListPicker.SelectedItem).Code);
                }
                UserDialogs.Instance.HideLoading();
            }
            else
            {
                // Edit mode binds the existing linked-student record from the global household
                // data instead of a new one.
                pageData = Globals.ParentContactData
                            .ParentPortalDataUpdateHouseholdParentContacts
                            .Where(o => o.PeopleId == PeopleId).FirstOrDefault()
                            .ParentPortalDataUpdateHouseholdParentLinkedStudents.Where(o => o.StudentId == StudentId).FirstOrDefault();

                Header.Text = pageData.StudentName;
                StudentListPicker.IsVisible = false;
                StudentListLabel.IsVisible = false;



                // Delete is hidden for the current user's own links and when the contact has only
                // one linked student, so this page never removes a contact's last link.
                if (Globals.ParentContactData.CurrentUserMemberId == PeopleId)
                {
                    DeleteLinkedSudent.IsVisible = false;
                }
                else if (Globals.ParentContactData.ParentPortalDataUpdateHouseholdParentContacts.Where(o => o.PeopleId == PeopleId).FirstOrDefault().ParentPortalDataUpdateHouseholdParentLinkedStudents.Count() == 1)
                {
                    DeleteLinkedSudent.IsVisible = false;
                }
            }


            CallingSequenceList = new List<LookUpData>();
            // Entry 0 is a blank choice for no calling order, followed by 1 to 10; bindDataToPage
            // falls back to index 0 when CallingSequenceNew matches none of these.
            CallingSequenceList.Add(new LookUpData() { Id = "0", CodeDescription = " ", Code = " " });
            for (var i = 1; i <= 10; i++)
            {
                CallingSequenceList.Add(new LookUpData() { Id = i.ToString(), CodeDescription = i.ToString(), Code = "" });
            }
            CallingOrderPicker.ItemsSource = CallingSequenceList;


            ToolbarResetButton.IsVisible = false;
            SetControlsState();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Shows the NOTC alert whenever VelneVoService sends that message while the page is
            // visible; OnDisappearing removes the subscription.
            MessagingCenter.Subscribe<VelneVoService>(this, "NOTC", (sender) =>
            {
                DisplayAlert(AppResources.NOTC, AppResources.NOTCMessage, "OK");
            }, null);
            // Returns before the lookup is loaded, so nothing is bound on this path.
            if (ClosePageOnAppearing)
            {
                await Navigation.PopModalAsync();
                return;
            }
            UserDialogs.Instance.ShowLoading();
            // The lookup is fetched again each time the page appears and must be in place before
            // MakePage, which selects from it.
            var RelationTypeTask = Globals.SisService.GetRelationshipLookup("", true);
            await Task.WhenAll(RelationTypeTask);
            RelationshipLookup = await RelationTypeTask;
            RelationshipPicker.ItemsSource = RelationshipLookup;
            UserDialogs.Instance.HideLoading();
            MakePage();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<VelneVoService>(this, "NOTC");
        }

        private void MakePage()
        {
            UserDialogs.Instance.ShowLoading();

            bindDataToPage();
            UserDialogs.Instance.HideLoading();
        }

        private void bindDataToPage()
        {
            ContainerStack.BindingContext = pageData;
            // Selects the lookup entry whose Id equals RelationshipNew; with no match the picker
            // has no selection.
            RelationshipPicker.SelectedItem = RelationshipLookup.Where(o => o.Id == pageData.RelationshipNew).FirstOrDefault();

            // Matches on CodeDescription, so a CallingSequenceNew of "3" selects the entry with Id
            // 3. An empty value matches nothing, because the blank entry's description is a space,
            // and lands on index 0.
            if (CallingSequenceList.Where(o => o.CodeDescription == pageData.CallingSequenceNew).Count() > 0)

            {
                CallingOrderPicker.SelectedItem = CallingSequenceList.Where(o => o.CodeDescription == pageData.CallingSequenceNew).FirstOrDefault();
            }
            else
            {
                CallingOrderPicker.SelectedIndex = 0;
            }
           


            // A record already marked for removal reopens in the deleted state.
            if (pageData.RemoveStudentFromContact)
            {
                MarkedDeleted = true;
                SetControlsState();
            }

            // Runs once with an empty id after all controls hold their starting values, before
            // InitialLoad is cleared.
            ControlDataChanged(Guid.Empty);
            InitialLoad = false;
        }

        protected async void ToolbarBackButton_Clicked(object sender, System.EventArgs e)
        {
            // Asks only when IsDirty is set; answering No keeps the page open.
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

        protected async void ToolbarSaveButton_Clicked(object sender, EventArgs e)
        {
            // The flag stays set across the awaited save, so taps during the save do nothing.
            if (!PageIsBusy)
            {

                PageIsBusy = true;
                await SaveData(false);
                PageIsBusy = false;
            }
        }

        protected void ToolbarResetButton_Clicked(object sender, EventArgs e)
        {

        }
    }
}
