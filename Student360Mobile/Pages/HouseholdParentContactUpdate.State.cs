/*
 * Holds the contact edit page's shared state and runs its first load. The constructor stores the
 * contact's PeopleId and a prefix, and subscribes to the linked-student page's
 * "LinkedStudentDeleted" message so the linked list can be redrawn. OnAppearing runs only on the
 * first appearance. It fetches the relationship, marital status and language lookups in parallel,
 * fills the pickers, then loads the household data, which ends in MakePage binding the contact and
 * setting control state.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Student360Mobile.Models;
using Xamarin.Forms;

namespace Student360Mobile.Pages
{
    public partial class HouseholdParentContactUpdate
    {
        /// <summary>
        /// The contact being edited. It is found in Globals.ParentContactData by PeopleId or
        /// created blank in bindDataToPage, and each original field is compared with its matching
        /// New field.
        /// </summary>
        ParentPortalDataUpdateHouseholdParentContactsDTO parentsData;
        List<LookUpData> RelationshipLookup, MaritalStatusLookup, LanguageLookUp, LanguageLookUpWritten;
        bool MarkedDeleted, InitialLoad = true, IsDirty, PageIsBusy;
        int peopleId;
        string portalArea;

        public HouseholdParentContactUpdate(string name, int PeopleId, string prefix)
        {
            InitializeComponent();
            Title = name;
            peopleId = PeopleId;
            portalArea = prefix;
            v10LinkedStudents.IsVisible = Globals.DistrictLogin.V10; // only V10 links students to a contact
            LinkStudentList.ItemTemplate = CreateLinkStudentListItemTemplate();
            MessagingCenter.Subscribe<HouseholdParentContctLinkedStudent>(this, "LinkedStudentDeleted", sender => AddLinkedStudents());
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Later appearances, such as returning from a linked-student modal, skip the reload,
            // so edits held in parentsData are kept.
            if (!InitialLoad)
                return;
            var relationship = Globals.SisService.GetRelationshipLookup();
            var marital = Globals.SisService.GetMaritalStatusLookup();
            var language = Globals.SisService.GetLanguageLookup();
            await Task.WhenAll(relationship, marital, language);
            RelationshipLookup = relationship.Result;
            MaritalStatusLookup = marital.Result;
            LanguageLookUp = language.Result;
            LanguageLookUpWritten = language.Result;
            RelationshipPicker.ItemsSource = RelationshipLookup;
            MaritalStatusPicker.ItemsSource = MaritalStatusLookup;
            LanguageSpokenPicker.ItemsSource = LanguageLookUp;
            LanguageWrittenPicker.ItemsSource = LanguageLookUpWritten;
            await RefreshPageWithDB();
            InitialLoad = false;
        }

        void MakePage()
        {
            bindDataToPage();
            SetControlsState();
        }
    }
}
