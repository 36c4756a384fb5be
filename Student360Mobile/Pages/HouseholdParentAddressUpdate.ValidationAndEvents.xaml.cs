/*
 * Validates the address form and reacts to user edits. IsValidInput first checks the two home
 * phones and stops with an alert if either fails. It then walks each visible address field: a
 * required blank field turns red and fails, an unchanged field turns transparent, and a field
 * whose record value differs from its New value turns orange. Which fields are checked depends on
 * Globals.DistrictLogin.V10 and on the Unlisted toggle, which also drives
 * SameAsPrimaryResidence_Toggled to collapse or restore the second address's rows. The picker and
 * entry change handlers mark the page dirty only after the initial load and pass the control's Id
 * to ControlDataChanged.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Forms9Patch;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Plugin.Settings;
using Student360Mobile.CustomControls;
using Student360Mobile.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.SimpleAudioPlayer;
using Student360Mobile.Models;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HouseholdParentAddressUpdate : ContentPage
    {
        /// <summary>
        /// Returns false after showing exactly one alert. A phone failure gets its own alert
        /// listing the failing labels, and any other failure gets a single RequiredRedField alert
        /// at the end. Control colours are changed as a side effect, so each call also refreshes
        /// the highlighting.
        /// </summary>
        private async Task<bool> IsValidInput()
        {
            Boolean IsValid = true;
            var error = "";
            // A phone entry that is hidden or disabled is skipped, so it can never fail. Each
            // failing label is appended after a newline; with both phones bad, the message is
            // IncorrectInput followed by the two label texts on separate lines.
            if (PhoneHome1.IsVisible && PhoneHome1.IsEnabled && !Utilities.PhoneValidation(PhoneHome1.Text))
            {
                IsValid = false;
                PhoneHome1.BackgroundColor = IxroliaColors.IxroliaRed;
                error += "\n" + HomePhone1Label.Text;
            }

            if (PhoneHome2.IsVisible && PhoneHome2.IsEnabled && !Utilities.PhoneValidation(PhoneHome2.Text))
            {
                error += "\n" + HomePhone2Label.Text;
                IsValid = false;
                PhoneHome2.BackgroundColor = IxroliaColors.IxroliaRed;
            }
            // Returns early on phone errors, so none of the address fields below are recoloured
            // until both phones pass.
            if (!IsValid)
            {
                await DisplayAlert(Resx.AppResources.Error, Resx.AppResources.IncorrectInput + error, "OK");
                return IsValid;
            }

            // Every field below uses the same three-way chain: red and invalid when required and
            // blank, otherwise transparent when the stored value equals its New value, otherwise
            // orange. The required test reads the control's text, but the change test compares
            // addressData_left values rather than the text.
            if (HouseNo.IsVisible && familyAddress.RequireHouseNumber && HouseNo.Text.Trim().Length == 0)
            {
                HouseNo.BackgroundColor = IxroliaColors.IxroliaRed;
                IsValid = false;
            }
            else if (HouseNo.IsVisible && addressData_left.HouseNumber == addressData_left.HouseNumberNew)
            {
                HouseNo.BackgroundColor = Color.Transparent;
            }
            else if (HouseNo.IsVisible && addressData_left.HouseNumber != addressData_left.HouseNumberNew)
            {
                HouseNo.BackgroundColor = IxroliaColors.IxroliaOrange;
            }

            // The street name follows the same rule, using the RequireStreet flag and the
            // StreetName pair.
            if (Street.IsVisible && familyAddress.RequireStreet && Street.Text.Trim().Length == 0)
            {
                Street.BackgroundColor = IxroliaColors.IxroliaRed;
                IsValid = false;
            }
            else if (Street.IsVisible && addressData_left.StreetName == addressData_left.StreetNameNew)
            {
                Street.BackgroundColor = Color.Transparent;
            }
            else if (Street.IsVisible && addressData_left.StreetName != addressData_left.StreetNameNew)
            {
                Street.BackgroundColor = IxroliaColors.IxroliaOrange;
            }

            // A picker fails when nothing is selected, or when the selected item's Code is empty.
            // The second test is reached only when an item is selected, because the null case is
            // caught first.
            if (StreetTypePicker.IsVisible && familyAddress.RequireStreetType && StreetTypePicker.SelectedItem == null)
            {
                StreetTypePicker.BackgroundColor = IxroliaColors.IxroliaRed;
                IsValid = false;
            }
            else if (StreetTypePicker.IsVisible && familyAddress.RequireStreetType && ((LookUpData)StreetTypePicker.SelectedItem).Code.ToString().Length == 0)
            {
                StreetTypePicker.BackgroundColor = IxroliaColors.IxroliaRed;
                IsValid = false;
            }
            else if (StreetTypePicker.IsVisible && addressData_left.StreetType == addressData_left.StreetTypeNew)
            {
                StreetTypePicker.BackgroundColor = Color.Transparent;
            }
            else if (StreetTypePicker.IsVisible && addressData_left.StreetType != addressData_left.StreetTypeNew)
            {
                StreetTypePicker.BackgroundColor = IxroliaColors.IxroliaOrange;
            }

            // The city follows the same rule, using RequireCity and the City pair.
            if (City.IsVisible && familyAddress.RequireCity && City.Text.Trim().Length == 0)
            {
                City.BackgroundColor = IxroliaColors.IxroliaRed;
                IsValid = false;
            }
            else if (City.IsVisible && addressData_left.City == addressData_left.CityNew)
            {
                City.BackgroundColor = Color.Transparent;
            }
            else if (City.IsVisible && addressData_left.City != addressData_left.CityNew)
            {
                City.BackgroundColor = IxroliaColors.IxroliaOrange;
            }

            // The county picker checks CodeDescription rather than Code for blankness, and its
            // change colour is driven by the record's Country and CountryNew values.
            if (CountyPicker.IsVisible && familyAddress.RequireCounty && CountyPicker.SelectedItem == null)
            {
                CountyPicker.BackgroundColor = IxroliaColors.IxroliaRed;
                IsValid = false;
            }
            else if (CountyPicker.IsVisible && familyAddress.RequireCounty && ((LookUpData)CountyPicker.SelectedItem).CodeDescription.Trim().Length == 0)
            {
                CountyPicker.BackgroundColor = IxroliaColors.IxroliaRed;
                IsValid = false;
            }
            else if (CountyPicker.IsVisible && addressData_left.Country == addressData_left.CountryNew)
            {
                CountyPicker.BackgroundColor = Color.Transparent;
            }
            else if (CountyPicker.IsVisible && addressData_left.Country != addressData_left.CountryNew)
            {
                CountyPicker.BackgroundColor = IxroliaColors.IxroliaOrange;
            }

            // With V10 set, the first address uses split zip entries and a state picker, and the
            // second address is checked field by field. Otherwise a single Zip entry, a free-text
            // State entry and the PO box fields are checked.
            if (Globals.DistrictLogin.V10)
            {

                // The main zip entry is required only under RequireZipCode.
                if (Zipv10.IsVisible && familyAddress.RequireZipCode && Zipv10.Text.Trim().Length == 0)
                {
                    Zipv10.BackgroundColor = IxroliaColors.IxroliaRed;
                    IsValid = false;
                }
                else if (Zipv10.IsVisible && addressData_left.ZipCode == addressData_left.ZipCodeNew)
                {
                    Zipv10.BackgroundColor = Color.Transparent;
                }
                else if (Zipv10.IsVisible && addressData_left.ZipCode != addressData_left.ZipCodeNew)
                {
                    Zipv10.BackgroundColor = IxroliaColors.IxroliaOrange;
                }

                // The second zip part has its own RequireZipCode2 flag, so it can be optional
                // while the main zip is required.
                if (Zip4v10.IsVisible && familyAddress.RequireZipCode2 && Zip4v10.Text.Trim().Length == 0)
                {
                    Zip4v10.BackgroundColor = IxroliaColors.IxroliaRed;
                    IsValid = false;
                }
                else if (Zip4v10.IsVisible && addressData_left.ZipCode2 == addressData_left.ZipCode2New)
                {
                    Zip4v10.BackgroundColor = Color.Transparent;
                }
                else if (Zip4v10.IsVisible && addressData_left.ZipCode2 != addressData_left.ZipCode2New)
                {
                    Zip4v10.BackgroundColor = IxroliaColors.IxroliaOrange;
                }

                // The state picker uses the same two-step blank test as the county picker: no
                // selection, or an empty CodeDescription.
                if (StatePicker.IsVisible && familyAddress.RequireState && StatePicker.SelectedItem == null)
                {
                    StatePicker.BackgroundColor = IxroliaColors.IxroliaRed;
                    IsValid = false;
                }
                else if (StatePicker.IsVisible && familyAddress.RequireState && ((LookUpData)StatePicker.SelectedItem).CodeDescription.Trim().Length == 0)
                {
                    StatePicker.BackgroundColor = IxroliaColors.IxroliaRed;
                    IsValid = false;
                }
                else if (StatePicker.IsVisible && addressData_left.State == addressData_left.StateNew)
                {
                    StatePicker.BackgroundColor = Color.Transparent;
                }
                else if (StatePicker.IsVisible && addressData_left.State != addressData_left.StateNew)
                {
                    StatePicker.BackgroundColor = IxroliaColors.IxroliaOrange;
                }
                // The second address is validated only while Unlisted is off, which matches
                // SameAsPrimaryResidence_Toggled hiding those rows when it is on.
                if (Unlisted.IsToggled == false)
                {
                    // The copy must happen before the City1 check below, which compares City with
                    // CityNew on addressData_right.
                    addressData_right.CityNew = addressData_right.POBoxAddressCityNew;//For some reason this was not being done so modifying city were not saving since the value was blank being pulled from the UI

                    // The second-address checks reuse the first address's Require flags but
                    // compare addressData_right values; no street type picker is checked for this
                    // address.
                    if (HouseNo1.IsVisible && familyAddress.RequireHouseNumber && HouseNo1.Text.Trim().Length == 0)
                    {
                        HouseNo1.BackgroundColor = IxroliaColors.IxroliaRed;
                        IsValid = false;
                    }
                    else if (HouseNo1.IsVisible && addressData_right.HouseNumber == addressData_right.HouseNumberNew)
                    {
                        HouseNo1.BackgroundColor = Color.Transparent;
                    }
                    else if (HouseNo1.IsVisible && addressData_right.HouseNumber != addressData_right.HouseNumberNew)
                    {
                        HouseNo1.BackgroundColor = IxroliaColors.IxroliaOrange;
                    }

                    if (Street1.IsVisible && familyAddress.RequireStreet && Street1.Text.Trim().Length == 0)
                    {
                        Street1.BackgroundColor = IxroliaColors.IxroliaRed;
                        IsValid = false;
                    }
                    else if (Street1.IsVisible && addressData_right.StreetName == addressData_right.StreetNameNew)
                    {
                        Street1.BackgroundColor = Color.Transparent;
                    }
                    else if (Street1.IsVisible && addressData_right.StreetName != addressData_right.StreetNameNew)
                    {
                        Street1.BackgroundColor = IxroliaColors.IxroliaOrange;
                    }

                    // City1 also serves as the PO box city entry in the non-V10 branch, so the
                    // same control is coloured by both paths.
                    if (City1.IsVisible && familyAddress.RequireCity && City1.Text.Trim().Length == 0)
                    {
                        City1.BackgroundColor = IxroliaColors.IxroliaRed;
                        IsValid = false;
                    }
                    else if (City1.IsVisible && addressData_right.City == addressData_right.CityNew)
                    {
                        City1.BackgroundColor = Color.Transparent;
                    }
                    else if (City1.IsVisible && addressData_right.City != addressData_right.CityNew)
                    {
                        City1.BackgroundColor = IxroliaColors.IxroliaOrange;
                    }

                    // These checks mirror the state, zip and county checks of the first address,
                    // applied to the "1" controls.
                    if (StatePicker1.IsVisible && familyAddress.RequireState && StatePicker1.SelectedItem == null)
                    {
                        StatePicker1.BackgroundColor = IxroliaColors.IxroliaRed;
                        IsValid = false;
                    }
                    else if (StatePicker1.IsVisible && familyAddress.RequireState && ((LookUpData)StatePicker1.SelectedItem).CodeDescription.Trim().Length == 0)
                    {
                        StatePicker1.BackgroundColor = IxroliaColors.IxroliaRed;
                        IsValid = false;
                    }
                    else if (StatePicker1.IsVisible && addressData_right.State == addressData_right.StateNew)
                    {
                        StatePicker1.BackgroundColor = Color.Transparent;
                    }
                    else if (StatePicker1.IsVisible && addressData_right.State != addressData_right.StateNew)
                    {
                        StatePicker1.BackgroundColor = IxroliaColors.IxroliaOrange;
                    }

                    if (Zip1v10.IsVisible && familyAddress.RequireZipCode && Zip1v10.Text.Trim().Length == 0)
                    {
                        Zip1v10.BackgroundColor = IxroliaColors.IxroliaRed;
                        IsValid = false;
                    }
                    else if (Zip1v10.IsVisible && addressData_right.ZipCode == addressData_right.ZipCodeNew)
                    {
                        Zip1v10.BackgroundColor = Color.Transparent;
                    }
                    else if (Zip1v10.IsVisible && addressData_right.ZipCode != addressData_right.ZipCodeNew)
                    {
                        Zip1v10.BackgroundColor = IxroliaColors.IxroliaOrange;
                    }

                    if (Zip41v10.IsVisible && familyAddress.RequireZipCode2 && Zip41v10.Text.Trim().Length == 0)
                    {
                        Zip41v10.BackgroundColor = IxroliaColors.IxroliaRed;
                        IsValid = false;
                    }
                    else if (Zip41v10.IsVisible && addressData_right.ZipCode2 == addressData_right.ZipCode2New)
                    {
                        Zip41v10.BackgroundColor = Color.Transparent;
                    }
                    else if (Zip41v10.IsVisible && addressData_right.ZipCode2 != addressData_right.ZipCode2New)
                    {
                        Zip41v10.BackgroundColor = IxroliaColors.IxroliaOrange;
                    }

                    // As with the first address, the county colour here follows the Country and
                    // CountryNew pair of addressData_right.
                    if (CountyPicker1.IsVisible && familyAddress.RequireCounty && CountyPicker1.SelectedItem == null)
                    {
                        CountyPicker1.BackgroundColor = IxroliaColors.IxroliaRed;
                        IsValid = false;
                    }
                    else if (CountyPicker1.IsVisible && familyAddress.RequireCounty && ((LookUpData)CountyPicker1.SelectedItem).CodeDescription.Trim().Length == 0)
                    {
                        CountyPicker1.BackgroundColor = IxroliaColors.IxroliaRed;
                        IsValid = false;
                    }
                    else if (CountyPicker1.IsVisible && addressData_right.Country == addressData_right.CountryNew)
                    {
                        CountyPicker1.BackgroundColor = Color.Transparent;
                    }
                    else if (CountyPicker1.IsVisible && addressData_right.Country != addressData_right.CountryNew)
                    {
                        CountyPicker1.BackgroundColor = IxroliaColors.IxroliaOrange;
                    }

                }

            }
            else
            {
                // Non-V10 districts check only the zip and the free-text state in this branch. The
                // house, street, type, city and county checks above have already run for every
                // district.
                if (Zip.IsVisible && familyAddress.RequireZipCode && Zip.Text.Trim().Length == 0)
                {
                    Zip.BackgroundColor = IxroliaColors.IxroliaRed;
                    IsValid = false;
                }
                else if (Zip.IsVisible && addressData_left.ZipCode == addressData_left.ZipCodeNew)
                {
                    Zip.BackgroundColor = Color.Transparent;
                }
                else if (Zip.IsVisible && addressData_left.ZipCode != addressData_left.ZipCodeNew)
                {
                    Zip.BackgroundColor = IxroliaColors.IxroliaOrange;
                }

                // Here State is a text entry, so a blank-text test replaces the picker's selection
                // tests.
                if (State.IsVisible && familyAddress.RequireState && State.Text.Trim().Length == 0)
                {
                    State.BackgroundColor = IxroliaColors.IxroliaRed;
                    IsValid = false;
                }
                else if (State.IsVisible && addressData_left.State == addressData_left.StateNew)
                {
                    State.BackgroundColor = Color.Transparent;
                }
                else if (State.IsVisible && addressData_left.State != addressData_left.StateNew)
                {
                    State.BackgroundColor = IxroliaColors.IxroliaOrange;
                }

                if (addressData_left.POBoxAddressLine1New.Trim() != "" ||
                    addressData_left.POBoxAddressLine2New.Trim() != "" ||
                    addressData_left.POBoxAddressLine3New.Trim() != "" ||
                    addressData_left.POBoxAddressCityNew.Trim() != "" ||
                    addressData_left.POBoxAddressStateNew.Trim() != "" ||
                    addressData_left.POBoxAddressZipNew.Trim() != "")
                {
                    // These requirements apply only while Unlisted is off, the same condition
                    // under which the second-address rows are shown.
                    if (!Unlisted.IsToggled)
                    {
                        if (addressData_left.POBoxAddressLine1New.Trim() == "")
                        {
                            AddressLine1.BackgroundColor = IxroliaColors.IxroliaRed;
                            IsValid = false;
                        }
                        if (addressData_left.POBoxAddressCityNew.Trim() == "")
                        {
                            City1.BackgroundColor = IxroliaColors.IxroliaRed;
                            IsValid = false;
                        }
                        if (addressData_left.POBoxAddressStateNew.Trim() == "")
                        {
                            State1.BackgroundColor = IxroliaColors.IxroliaRed;
                            IsValid = false;
                        }
                        if (addressData_left.POBoxAddressZipNew.Trim() == "")
                        {
                            Zip1.BackgroundColor = IxroliaColors.IxroliaRed;
                            IsValid = false;
                        }
                    }
                }
            }

            // Reaching this point means both phones passed, so any failure is a blank required
            // field and is reported by one general alert.
            if (!IsValid)
                await DisplayAlert(Resx.AppResources.Error, Resx.AppResources.RequiredRedField, "OK");

            return IsValid;
        }
        /// <summary>
        /// Changes raised during the initial load are ignored, so binding values does not mark the
        /// form dirty. Any exception from the cast or from ControlDataChanged is caught and
        /// dropped, so a failing handler never reaches the user.
        /// </summary>
        void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (!InitialLoad)
                {
                    IsDirty = true;
                    ControlDataChanged((sender as Picker).Id);
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// With Unlisted off, the second-address rows get automatic height and their controls are
        /// shown; with it on, the rows collapse to zero height and the controls are hidden. A row
        /// is changed only when its label is visible, so fields whose labels are already hidden
        /// stay collapsed.
        /// </summary>
        void SameAsPrimaryResidence_Toggled(object sender, EventArgs e)
        {
            // A toggle during the initial load still applies the layout below but does not count
            // as an edit.
            if (!InitialLoad)
            {
                IsDirty = true;
            }

            GridLength RowHeight = GridLength.Auto;
            var visible = false;
            // RowHeight and visible are always set together, so a row and its controls never
            // disagree.
            if (Unlisted.IsToggled != true)
            {
                RowHeight = GridLength.Auto;
                visible = true;
            }
            else
            {
                RowHeight = new GridLength(0);
                visible = false;
            }

            // V10 districts switch the house, direction, street, type, apartment, city, state, zip
            // and county rows. Other districts switch the three address lines, city, state and the
            // single zip row.
            if (Globals.DistrictLogin.V10)
            {

                if (POBoxLabel1.IsVisible)
                {
                    rowPOBox1.Height = RowHeight;
                    POBox1.IsVisible = visible;
                }

                if (HouseLabel1.IsVisible)
                {
                    rowHouse1.Height = RowHeight;
                    HouseNo1.IsVisible = visible;
                }

                if (StreetDirectionLabel1.IsVisible)

                {
                    rowDirection1.Height = RowHeight;
                    StreetDirectionPicker1.IsVisible = visible;
                }

                if (StreetLabel1.IsVisible)
                {
                    rowStreet1.Height = RowHeight;
                    Street1.IsVisible = visible;
                }

                if (StreetTypeLabel1.IsVisible)
                {
                    rowStreetType1.Height = RowHeight;
                    StreetTypePicker1.IsVisible = visible;
                }
                if (AptLotLabel1.IsVisible)
                {
                    rowAptLot1.Height = RowHeight;
                    AptLot1.IsVisible = visible;
                }

                if (CityLabel1.IsVisible)
                {
                    rowCity1.Height = RowHeight;

                    City1.IsVisible = visible;
                }

                if (StateLabel1.IsVisible)
                {
                    rowState1.Height = RowHeight;

                    // Both the state entry and the state picker follow the toggle, whichever one
                    // the district actually shows.
                    State1.IsVisible = visible;
                    StatePicker1.IsVisible = visible;
                }

                if (ZipLabel1.IsVisible)
                {
                    rowZip1.Height = RowHeight;

                    // The zip stack and each of its parts, the zip, the separator and the
                    // four-digit entry, are switched one by one.
                    StackV10Zip1.IsVisible = visible;
                    Zip1v10.IsVisible = visible;
                    ZipSeparator1v10.IsVisible = visible;
                    Zip41v10.IsVisible = visible;

                    // A zip stack that ends up hidden is also given a zero width request. The
                    // first address's stack is checked here too, not only the second one.
                    if (!Stackv10Zip.IsVisible)
                    {
                        Stackv10Zip.WidthRequest = 0;
                    }

                    if (!StackV10Zip1.IsVisible)
                    {
                        StackV10Zip1.WidthRequest = 0;
                    }

                }

                // The county row is the last V10 row switched; in the non-V10 branch no county row
                // is touched.
                if (CountyLabel1.IsVisible)
                {
                    rowCounty1.Height = RowHeight;

                    CountyPicker1.IsVisible = visible;
                }
            }
            else if (Globals.DistrictLogin.V10 == false)
            {
                // The three free-text address lines replace the structured house and street rows
                // used for V10 districts.
                if (AddressLine1Label.IsVisible)
                {
                    rowAddressLine1.Height = RowHeight;

                    AddressLine1.IsVisible = visible;
                }

                if (AddressLine2Label.IsVisible)
                {
                    rowAddressLine2.Height = RowHeight;

                    AddressLine2.IsVisible = visible;
                }

                if (AddressLine3Label.IsVisible)
                {
                    rowAddressLine3.Height = RowHeight;

                    AddressLine3.IsVisible = visible;
                }
                if (CityLabel1.IsVisible)
                {
                    rowCity1.Height = RowHeight;

                    City1.IsVisible = visible;
                }

                if (StateLabel1.IsVisible)
                {
                    rowState1.Height = RowHeight;

                    State1.IsVisible = visible;
                }

                // In this branch the zip row holds the single Zip1 entry instead of the split V10
                // entries.
                if (ZipLabel1.IsVisible)
                {
                    Zip1.IsVisible = visible;
                    rowZip1.Height = RowHeight;
                }
            }

        }
        /// <summary>
        /// Works like the picker handler but for BaseEntry controls, and fires on every text change
        /// after the initial load. Any exception from the cast or from ControlDataChanged is
        /// likewise caught and dropped.
        /// </summary>
        void Entry_TextChange(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (!InitialLoad)
                {
                    IsDirty = true;
                    ControlDataChanged((sender as BaseEntry).Id);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
