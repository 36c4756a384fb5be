/*
 * Shows a family's emergency contacts, fetched from the SIS service and sorted by calling order,
 * and opens a modal update page to edit one or add one. Each time the page appears it
 * re-subscribes to the "NOTC" message and reloads the list behind a loading indicator. Tapping a
 * contact first fetches the relationship lookup and attaches it to each of that contact's
 * associated students. The update page receives the whole loaded DTO plus the ID of the chosen or
 * new contact.
 */
using Student360Mobile.Models;
using Student360Mobile.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HouseholdParentsEmergencyCtList : ContentPage
    {
        public ParentPortalDataUpdateEmergencyContactsDTO pageData { get; set; }

        public HouseholdParentsEmergencyCtList()
        {
            InitializeComponent();

            //init
            pageData = new ParentPortalDataUpdateEmergencyContactsDTO();

            AddContact.Text = Resx.AppResources.AddContact;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Removing any earlier subscription first keeps repeated appearances from stacking
            // duplicate alert handlers.
            MessagingCenter.Unsubscribe<VelneVoService>(this, "NOTC");
            MessagingCenter.Subscribe<VelneVoService>(this, "NOTC", (sender) =>
            {
                DisplayAlert(Resx.AppResources.NOTC, Resx.AppResources.NOTCMessage, "OK");
            });
            try
            {
                // Load failures are only written to the debug trace, so the page stays up with
                // whatever list it had.
                await MakePage();
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }
        }

        protected override void OnDisappearing()
        {
            MessagingCenter.Unsubscribe<VelneVoService>(this, "NOTC");
            base.OnDisappearing();
        }

        private async Task MakePage()
        {
            Acr.UserDialogs.UserDialogs.Instance.ShowLoading();
            try
            {
                await bindDataToPage();
                Title = PageHeader;
            }
            finally
            {
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
            }
        }

        private async Task bindDataToPage()
        {
            BindingContext = pageData;
            var HouseholdParentsTask = Globals.SisService.GetParentPortalDataUpdateEmergencyContacts(Globals.FamilyIdUHD);
            await Task.WhenAll(HouseholdParentsTask);
            pageData = await HouseholdParentsTask;
            
            // Sorts a copy by CallingOrder, so contacts stored with orders 2 then 1 are listed 1
            // then 2.
            this.parentInfoList.ItemsSource = pageData.ParentPortalDataUpdateEmergencyContactDetail.OrderBy(o => o.CallingOrder).ToList();

            // Clears the selection so the same row can be tapped again.
            parentInfoList.SelectedItem = null;
        }

        async void OnparentInfoListTapped(object sender, ItemTappedEventArgs e)
        {
            ParentPortalDataUpdateEmergencyContactDetailDTO parentData = e.Item as ParentPortalDataUpdateEmergencyContactDetailDTO;
            var RelationShipTask = Globals.SisService.GetRelationshipLookup("", true);
            await Task.WhenAll(RelationShipTask);
            List<LookUpData> relationships = await RelationShipTask;
            foreach (var item in parentData.AssociatedStudents)
            {
                item.RelationshipList = relationships;
            }
            await Navigation.PushModalAsync(new Pages.HouseholdParentsEmergencyCtUpdate(pageData, parentData.PeopleId));
        }
        async void AddContat_Clicked(object sender, EventArgs e)
        {
            // Each new contact gets a value one below the previous one, so repeated adds never
            // share an ID.
            Globals.TempID--;
            await Navigation.PushModalAsync(new Pages.HouseholdParentsEmergencyCtUpdate(pageData, Globals.TempID));
        }

        public string PageHeader
        {
            get
            {
                return Resx.AppResources.EmergencyContacts;
            }
        }
    }
}
