/*
 * Loads the household's parent contacts from the SIS service each time the page appears, shows
 * them in a list sorted by Sequence, and opens a modal update page either for a tapped contact or
 * for a new one. OnAppearing clears the navigation guard, re-subscribes to the "NOTC" message and
 * reloads the data, while OnDisappearing drops the subscription. The V10 flag on the district
 * login decides whether adding is offered and how the update page is labelled.
 */
using Student360Mobile.Services;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HouseholdParentContactPage : ContentPage
    {
        public string PageHeader { get; set; }
        /// <summary>
        /// Stops repeated taps from pushing a second modal page; it is cleared only in OnAppearing,
        /// so once the user comes back to this page.
        /// </summary>
        bool IsNavigating;

        public HouseholdParentContactPage(string Header)
        {
            InitializeComponent();            
            if (!Globals.DistrictLogin.V10)
            {
                AddContact.IsVisible = false;
            }
            PageHeader = Header;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            IsNavigating = false;
            // Unsubscribing first keeps a single handler if the page appears again without
            // disappearing in between.
            MessagingCenter.Unsubscribe<VelneVoService>(this, "NOTC");
            MessagingCenter.Subscribe<VelneVoService>(this, "NOTC", (sender) =>
            {
                DisplayAlert(Resx.AppResources.NOTC, Resx.AppResources.NOTCMessage, "OK");
            }, null);

            await MakePage();
            
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<VelneVoService>(this, "NOTC");
        }

        private async System.Threading.Tasks.Task MakePage()
        {
            Acr.UserDialogs.UserDialogs.Instance.ShowLoading();
            try
            {
                await bindDataToPage();

                this.Title = PageHeader;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex);
            }
            finally
            {
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
            }
        }

        private async System.Threading.Tasks.Task bindDataToPage()
        {

            var HouseholdParentsTask = Globals.SisService.GetParentPortalDataUpdateHouseholdParents(Globals.FamilyIdUHD);
            
            await System.Threading.Tasks.Task.WhenAll(HouseholdParentsTask);

            // The result is kept in Globals.ParentContactData as well as bound to the list.
            Globals.ParentContactData = await HouseholdParentsTask;
           
            // ItemsSource is set to a List so the tap handler can cast it back and look up
            // positions.
            parentInfoList.ItemsSource = Globals.ParentContactData.ParentPortalDataUpdateHouseholdParentContacts.OrderBy(o => o.Sequence).ToList();
            // Clears any leftover selection highlight after a reload.
            parentInfoList.SelectedItem = null;
            
        }

        private async void OnparentInfoListTapped(object sender, ItemTappedEventArgs e)
        {
            if (!IsNavigating)
            {
                IsNavigating = true;
                var contact = e.Item as Models.ParentPortalDataUpdateHouseholdParentContactsDTO;
                string prefix = "";
                if (!Globals.DistrictLogin.V10)
                {
                    // The label uses the 1-based position in the sorted list, so the third item
                    // gives "Household Parent 3".
                    prefix = "Household Parent " + ((parentInfoList.ItemsSource as System.Collections.Generic.List<Models.ParentPortalDataUpdateHouseholdParentContactsDTO>).IndexOf(e.Item as Models.ParentPortalDataUpdateHouseholdParentContactsDTO) + 1).ToString();
                }
                else
                {
                    prefix = "Parent/Contact Demographics";
                }

                await Navigation.PushModalAsync(new HouseholdParentContactUpdate(contact.FirstName + " " + contact.LastName, contact.PeopleId, prefix));
            }
        }

        private async void AddContact_Clicked(object sender, EventArgs e)
        {
            if (!IsNavigating)
            {
                IsNavigating = true;
                // Each add lowers TempID by one, for example from -1 to -2, so every new contact
                // gets an id below the one before.
                Globals.TempID--;
                await Navigation.PushModalAsync(new HouseholdParentContactUpdate("Add New", Globals.TempID, "Parent/Contact Demographics"));               
            }
        }

        /// <summary>
        /// Depends only on the V10 flag; it is not stored.
        /// </summary>
        public string PageTitle
        {
            get
            {
                if (Globals.DistrictLogin.V10)
                {
                    return "Parent/Contact Information";
                }
                else
                {
                    return "Household Parents";
                }
            }
        }
    }
}
