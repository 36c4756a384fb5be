/*
 * Loads a family's household addresses from the SIS service, shows them in one or two address
 * panels, and writes the edited picker values back before saving the whole address set.
 * BindDataToPage must run before SaveData, because it fills familyAddress, addressData_left and
 * addressData_right, which SaveData edits and sends. Globals.DistrictLogin.V10 chooses between two
 * layouts. With it set, the first and last detail entries each get their own panel and pickers
 * keyed by lookup Code. Without it, a single address drives both panels, its pickers are keyed by
 * lookup Id, and it also carries language and mailing options.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Student360Mobile.CustomControls;
using Student360Mobile.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    public partial class HouseholdParentAddressUpdate : ContentPage
    {
        async Task BindDataToPage()
        {
            var getAddressTask = Globals.SisService.GetParentPortalDataUpdateHouseholdAddresses(Globals.FamilyIdUHD);

            await Task.WhenAll(getAddressTask);

            familyAddress = await getAddressTask;
            // In both layouts the left panel shows the first detail entry of the loaded address
            // set.
            addressData_left = familyAddress.ParentPortalDataUpdateHouseholdAddressesDetail.FirstOrDefault(); 
            ContainerStackleft.BindingContext = addressData_left; //// BIND UPDATE Address TO CONTROL
            
            // In the V10 layout each required field gets a trailing asterisk on both label sets,
            // one set per address panel. Labels of optional fields keep the text they already
            // have.
            if (Globals.DistrictLogin.V10)
            {
                if (familyAddress.RequireCity)
                {
                    CityLabel.Text = Resx.AppResources.City + " *";
                    CityLabel1.Text = Resx.AppResources.City + " *";
                }
                if (familyAddress.RequireCounty)
                {
                    CountyLabel.Text = Resx.AppResources.County + " *";
                    CountyLabel1.Text = Resx.AppResources.County + " *";
                }
                if (familyAddress.RequireHouseNumber)
                {
                    HouseLabel.Text = Resx.AppResources.House + " *";
                    HouseLabel1.Text = Resx.AppResources.House + " *";
                }
                if (familyAddress.RequireState)
                {
                    StateLabel.Text = Resx.AppResources.State + " *";
                    StateLabel1.Text = Resx.AppResources.State + " *";
                }
                if (familyAddress.RequireStreet)
                {
                    StreetLabel.Text = Resx.AppResources.Street + " *";
                    StreetLabel1.Text = Resx.AppResources.Street + " *";
                }
                if (familyAddress.RequireStreetType)
                {
                    StreetTypeLabel.Text = Resx.AppResources.StreetType + " *";
                    StreetTypeLabel1.Text = Resx.AppResources.StreetType + " *";
                }
                if (familyAddress.RequireZipCode)
                {
                    ZipLabel.Text = Resx.AppResources.ZipCode + " *";
                    ZipLabel1.Text = Resx.AppResources.ZipCode + " *";
                }

                // On a one-entry detail list, LastOrDefault returns the same object as
                // FirstOrDefault, so with a single address both panels edit the same detail entry.
                addressData_right = familyAddress.ParentPortalDataUpdateHouseholdAddressesDetail.LastOrDefault(); 
                ContainerStackright.BindingContext = addressData_right; //// BIND UPDATE Address TO CONTROL

                // V10 pickers are matched by lookup Code, except state, which uses Id. SaveData
                // writes Code and Id back the same way, so the key used here and there must stay
                // in step. A value with no matching lookup leaves the picker without a selection.
                StreetDirectionPicker.SelectedItem = StreetDirectionLookUp.Where(o => o.Code == addressData_left.DirectionNew).FirstOrDefault();
                StreetDirectionPicker1.SelectedItem = StreetDirectionLookUp.Where(o => o.Code == addressData_right.DirectionNew).FirstOrDefault();

                StreetTypePicker.SelectedItem = StreetTypeLookup.Where(o => o.Code == addressData_left.StreetTypeNew).FirstOrDefault();
                StreetTypePicker1.SelectedItem = StreetTypeLookup.Where(o => o.Code == addressData_right.StreetTypeNew).FirstOrDefault();

                StatePicker.SelectedItem = StateCodeLookUp.Where(o => o.Id == addressData_left.StateNew).FirstOrDefault();
                StatePicker1.SelectedItem = StateCodeLookUp.Where(o => o.Id == addressData_right.StateNew).FirstOrDefault();
                CountyPicker.SelectedItem = CountyLookup.Where(o => o.Code == addressData_left.CountryNew).FirstOrDefault();
                CountyPicker1.SelectedItem = CountyLookup.Where(o => o.Code == addressData_right.CountryNew).FirstOrDefault();
                City1.Text = addressData_right.CityNew;
            }
            else
            {
                // Without V10 only the first label set is marked, since SaveData in this layout
                // edits only the left address.
                if (familyAddress.RequireCity)
                    CityLabel.Text = Resx.AppResources.City + " *";
                if (familyAddress.RequireCounty)
                    CountyLabel.Text = Resx.AppResources.County + " *";
                if (familyAddress.RequireHouseNumber)
                    HouseLabel.Text = Resx.AppResources.House + " *";
                if (familyAddress.RequireState)
                    StateLabel.Text = Resx.AppResources.State + " *";
                if (familyAddress.RequireStreet)
                    StreetLabel.Text = Resx.AppResources.Street + " *";
                if (familyAddress.RequireStreetType)
                    StreetTypeLabel.Text = Resx.AppResources.StreetType + " *";
                if (familyAddress.RequireZipCode)
                    ZipLabel.Text = Resx.AppResources.ZipCode + " *";

                // The right panel is bound to the same object as the left one, so both panels edit
                // the first detail entry.
                ContainerStackright.BindingContext = addressData_left; //// BIND UPDATE Address TO CONTROL

                // Here lookups are matched by Id rather than Code, which matches what the non-V10
                // branch of SaveData writes back.
                StreetDirectionPicker.SelectedItem = StreetDirectionLookUp.Where(o => o.Id == addressData_left.DirectionNew).FirstOrDefault();
                StreetTypePicker.SelectedItem = StreetTypeLookup.Where(o => o.Id == addressData_left.StreetTypeNew).FirstOrDefault();
                LanguageSpokenPicker.SelectedItem = LanguageSpokenLookUp.Where(o => o.Id == addressData_left.LanguageAtHomeNew).FirstOrDefault();

                // The mailing picker defaults to index 0 and moves to 1 only when it is shown and
                // SendMailingsInSpanishNew is true. SaveData maps index 0 back to false and any
                // other index to true.
                SendMailingPicker.SelectedIndex = 0;
                if (SendMailingPicker.IsVisible && addressData_left.SendMailingsInSpanishNew == true)
                {
                    SendMailingPicker.SelectedIndex = 1;
                }
            }

            // Both calls run before InitialLoad is cleared, so they still see the value
            // InitialLoad had during loading.
            ControlDataChanged(Guid.Empty);
            SameAsPrimaryResidence_Toggled(null, null);
            InitialLoad = false;
        }
        async Task SaveData()
        {
            // Nothing is copied from the pickers or sent unless IsValidInput passes.
            if (await IsValidInput())
            {
                if (Globals.DistrictLogin.V10)
                {
                    // Right-side pickers are copied only when they have a selection, and the right
                    // state only when its picker is also shown. An empty picker therefore leaves
                    // the loaded value in place.
                    if (StreetDirectionPicker.SelectedItem != null)
                        addressData_left.DirectionNew = (StreetDirectionPicker.SelectedItem as LookUpData).Code;

                    if (StreetDirectionPicker1.SelectedItem != null)
                        addressData_right.DirectionNew = (StreetDirectionPicker1.SelectedItem as LookUpData).Code;

                    addressData_left.StreetTypeNew = (StreetTypePicker.SelectedItem as LookUpData).Code;

                    if (StreetTypePicker1.SelectedItem != null)
                        addressData_right.StreetTypeNew = (StreetTypePicker1.SelectedItem as LookUpData).Code;

                    addressData_left.StateNew = (StatePicker.SelectedItem as LookUpData).Id;

                    if (StatePicker1.IsVisible && StatePicker1.SelectedItem != null)
                        addressData_right.StateNew = (StatePicker1.SelectedItem as LookUpData).Id;

                    addressData_left.CountryNew = (CountyPicker.SelectedItem as LookUpData).Code;

                    if (CountyPicker1.SelectedItem != null)
                        addressData_right.CountryNew = (CountyPicker1.SelectedItem as LookUpData).Code;
                }
                else
                {
                    // This branch stores lookup Ids, the same key BindDataToPage used to select
                    // them.
                    if (StreetDirectionPicker.SelectedItem != null)
                        addressData_left.DirectionNew = (StreetDirectionPicker.SelectedItem as LookUpData).Id;
                    addressData_left.StreetTypeNew = (StreetTypePicker.SelectedItem as LookUpData).Id;
                    addressData_left.LanguageAtHomeNew = (LanguageSpokenPicker.SelectedItem as LookUpData).Id;
                    // SameAsPrimaryResidence comes from the Unlisted toggle. When it is true, the
                    // six PO box fields are blanked so that no separate mailing address is kept.
                    addressData_left.SameAsPrimaryResidence = Unlisted.IsToggled;

                    if (addressData_left.SameAsPrimaryResidence == true)
                    {
                        addressData_left.POBoxAddressLine1New = string.Empty;
                        addressData_left.POBoxAddressLine2New = string.Empty;
                        addressData_left.POBoxAddressLine3New = string.Empty;
                        addressData_left.POBoxAddressCityNew = string.Empty;
                        addressData_left.POBoxAddressStateNew = string.Empty;
                        addressData_left.POBoxAddressZipNew = string.Empty;
                    }

                    if (SendMailingPicker.SelectedIndex == 0)
                    {
                        addressData_left.SendMailingsInSpanishNew = false;
                    }
                    else
                    {
                        addressData_left.SendMailingsInSpanishNew = true;
                    }
                }

                // familyAddress is sent whole; addressData_left and addressData_right were taken
                // from its detail list, so the values set above go with it. IsDirty is cleared
                // only after the save call returns.
                UserDialogs.Instance.ShowLoading();
                await Globals.SisService.SaveParentPortalDataUpdateHouseholdAddressData(familyAddress);
                IsDirty = false;
                UserDialogs.Instance.HideLoading();
            }
        }
    }
}
