/*
 * Shows the household data update forms for the current family and opens the matching editing page
 * when one is tapped. Each time the page appears it shows a loading indicator. It then fetches the
 * form packets and the family data field definitions together, stores the field definitions in
 * Globals, and binds the forms sorted by sequence. When more than one registration family exists,
 * a toolbar item sets a navigation code and broadcasts "GO" so a subscriber can switch family.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Student360Mobile.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdateHouseholdDataParent : ContentPage
    {
        public UpdateHouseholdDataParent()
        {
            InitializeComponent();
            // The null-conditional makes a null family list compare as false, so the switch item
            // appears only for two or more families.
            if (Globals.onlineRegistrationFamilies?.Count > 1)
            {
                this.ToolbarItems.Add(new ToolbarItem("Switch family", "studenticon.png", delegate ()
                {
                    // The code is set before the message is sent, so a subscriber handling "GO"
                    // can read it.
                    Globals.NavigationCode = 100;
                    MessagingCenter.Send(this, "GO");
                }));

            }
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // This runs on every appearance, so coming back from a form page reloads the list.
            await MakePage();
        }

        private async Task MakePage()
        {
            Acr.UserDialogs.UserDialogs.Instance.ShowLoading();
            await bindDataToPage();
            YearLabel.Text = Globals.SelectedYear.Description;
            Acr.UserDialogs.UserDialogs.Instance.HideLoading();
        }

        private async Task bindDataToPage()
        {
            Task<HouseholdDataUpdateParent> UserPacketListTask = Globals.SisService.GetParentPortalDataUpdateUserPackets(Globals.FamilyIdUHD);
            Task<List<FamilyDataFields>> FamilyDataFieldListTask = Globals.SisService.GetFamilyDataFields(true);
            // Both service calls start before either is awaited, so they run concurrently. The
            // awaits that follow only read results that are already complete.
            await Task.WhenAll(UserPacketListTask, FamilyDataFieldListTask);
            HouseholdDataUpdateParent UserPacketList = await UserPacketListTask;
            Globals.FamilyDataFieldsList = await FamilyDataFieldListTask;

            householdDataFormsListView.ItemsSource = UserPacketList.ParentPortalDataUpdateForms.OrderBy(o => o.Sequence).ToList();
        }

        private async void OnhouseholdDataFormsListTapped(object sender, SelectedItemChangedEventArgs e)
        {
            // Setting SelectedItem to null below raises this handler again, and this check ends
            // that second call.
            if (householdDataFormsListView.SelectedItem == null)
                return;
            var selectedResult = householdDataFormsListView.SelectedItem as ParentPortalDataUpdateForms;
            // Clearing the selection lets the same row be tapped again.
            householdDataFormsListView.SelectedItem = null;
            // Matching uses the lowercased screen name, so differences in letter case are ignored.
            // A name that is not listed does nothing. Address and non-resident pages open modally,
            // and the others are pushed onto the stack.
            switch (selectedResult.ScreenName.ToString().ToLower())
            {
                case "household parents":
                case "parent/contact information":
                    await Navigation.PushAsync(new HouseholdParentContactPage(selectedResult.ScreenName.ToString()));
                    break;
                case "household addresses":
                case "addresses":
                    await Navigation.PushModalAsync(new HouseholdParentAddressUpdate());
                    break;
                case "student information":
                    await Navigation.PushAsync(new HouseholdParentsStudentInfoList());
                    break;
                case "emergency contacts":
                    await Navigation.PushAsync(new HouseholdParentsEmergencyCtList());
                    break;
                case "non-resident parents":
                    await Navigation.PushModalAsync(new HouseholdParentNonResidentUpdate());
                    break;
                case "health/medical":
                    await Navigation.PushAsync(new HouseholdParentStudentHealthList());
                    break;
            }
        }
    }
}
