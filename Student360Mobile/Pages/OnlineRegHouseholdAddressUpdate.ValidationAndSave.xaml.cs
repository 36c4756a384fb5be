/*
 * Checks and saves the household address form and reacts to edits on it. IsValidData first checks
 * the visible home phones. It then applies the required-field rules from familyAddress's Require
 * flags, with one branch per layout chosen by Globals.DistrictLogin.V10, and tints each failing
 * field red through the bound detail rows; the V10 branch also tints changed fields orange.
 * SaveData runs that validation only when the agree box is checked, then posts familyAddress to
 * the service. The TextChanged handlers keep required markers and the V10 city in step, and
 * FieldIsVisible maps a field name onto the district's field-visibility list.
 */
using System;
using System.Linq;
using Student360Mobile.Models;
using Student360Mobile.CustomControls;
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using System.Threading.Tasks;

namespace Student360Mobile.Pages
{
    public partial class OnlineRegHouseholdAddressUpdate : ContentPage
    {
        /// <summary>
        /// Shows at most one alert. Phone errors return false before any required-field rule runs,
        /// so missing fields are not tinted red until the phones pass.
        /// </summary>
        public async Task<bool> IsValidData()
        {
            // IsValid only ever moves from true to false, so each later check adds its failure
            // without clearing earlier ones.
            bool IsValid = true;
            // Gathers one line per bad phone for the alert; with both phones bad it holds a
            // newline and "Home Telephone 1", then a newline and "Home Telephone 2".
            string incorrectList = string.Empty;

            // A phone is checked only while its label is shown, so a hidden phone field can't
            // block the save.
            if (HomePhone1Label.IsVisible)
            {
                if (!Utilities.PhoneValidation(addressData_left.HomePhone1New))
                {
                    IsValid = false;
                    // The colour is set on the detail row bound to the left container, not on the
                    // control itself.
                    addressData_left.HomePhone1BGColor = IxroliaColors.IxroliaRed;

                    incorrectList += "\nHome Telephone 1";
                }
            }

            if (HomePhone2Label.IsVisible)
            {
                if (!Utilities.PhoneValidation(addressData_left.HomePhone2New))
                {
                    IsValid = false;
                    addressData_left.HomePhone2BGColor = IxroliaColors.IxroliaRed;

                    incorrectList += "\nHome Telephone 2";
                }
            }

            if (!IsValid)
            {
                await DisplayAlert(Resx.AppResources.Error, Resx.AppResources.IncorrectInput + incorrectList, "OK");
                return false;
            }

            // In the V10 layout, house number, street and street type are required only while the
            // left PO box is empty. A field that passes is tinted orange if its new value differs
            // from the loaded one, or reset to the normal entry colour.
            if (Globals.DistrictLogin.V10)
            {
                // Example: POBoxNew empty, RequireHouseNumber true and HouseNo holding only
                // spaces; Trim leaves length 0, so the house number turns red.
                if (string.IsNullOrEmpty(addressData_left.POBoxNew) &&
                    HouseNo.IsVisible &&
                    familyAddress.RequireHouseNumber == true &&
                    HouseNo.Text.Trim().Length == 0)
                {
                    addressData_left.HouseNumberBGColor = IxroliaColors.IxroliaRed;
                    IsValid = false;
                }
                else
                {
                    if (addressData_left.HouseNumber != addressData_left.HouseNumberNew)
                        addressData_left.HouseNumberBGColor = IxroliaColors.IxroliaOrange;
                    else
                        addressData_left.HouseNumberBGColor = IxroliaColors.EntryBoxBGColor;
                }

                if (string.IsNullOrEmpty(addressData_left.POBoxNew) &&
                    Street.IsVisible && 
                    familyAddress.RequireStreet == true &&
                    Street.Text.Trim().Length == 0)
                {
                    addressData_left.StreetNameBGColor = IxroliaColors.IxroliaRed;
                    IsValid = false;
                }
                else
                {
                    if (addressData_left.StreetName != addressData_left.StreetNameNew)
                        addressData_left.StreetNameBGColor = IxroliaColors.IxroliaOrange;
                    else
                        addressData_left.StreetNameBGColor = IxroliaColors.EntryBoxBGColor;
                }

                // A selected street type whose Code trims to empty counts the same as no
                // selection.
                if (string.IsNullOrEmpty(addressData_left.POBoxNew) &&
                    StreetTypePicker.IsVisible && 
                    familyAddress.RequireStreetType == true &&
                    ((StreetTypePicker.SelectedItem == null) || (((LookUpData)StreetTypePicker.SelectedItem).Code.Trim().Length == 0)))
                {
                    addressData_left.StreetTypeBGColor = IxroliaColors.IxroliaRed;
                    IsValid = false;
                }
                else
                {
                    if (addressData_left.StreetType != addressData_left.StreetTypeNew)
                        addressData_left.StreetTypeBGColor = IxroliaColors.IxroliaOrange;
                    else
                        addressData_left.StreetTypeBGColor = IxroliaColors.EntryBoxBGColor;
                }

                // City, zip and state have no PO box exception and get no orange change tint.
                if (City.IsVisible && 
                    familyAddress.RequireCity == true && 
                    City.Text.Trim().Length == 0)
                {
                    addressData_left.CityBGColor = IxroliaColors.IxroliaRed;
                    IsValid = false;
                }

                if (Zipv10.IsVisible && 
                    familyAddress.RequireZipCode == true && 
                    Zipv10.Text.Trim().Length == 0)
                {
                    addressData_left.ZipCodeBGColor = IxroliaColors.IxroliaRed;
                    IsValid = false;
                }

                // The second zip part has its own flag, RequireZipCode2, so it can be required
                // apart from the first part.
                if (Zip4v10.IsVisible && 
                    familyAddress.RequireZipCode2 == true && 
                    Zip4v10.Text.Trim().Length == 0)
                {
                    addressData_left.ZipCode2BGColor = IxroliaColors.IxroliaRed;
                    IsValid = false;
                }

                // The null test runs first, so the cast in the else-if is only reached when an
                // item is selected.
                if (StatePicker.IsVisible && familyAddress.RequireState == true && (StatePicker.SelectedItem == null))
                {
                    addressData_left.StateBGColor = IxroliaColors.IxroliaRed;
                    IsValid = false;
                } else if (StatePicker.IsVisible && familyAddress.RequireState == true && (((LookUpData)StatePicker.SelectedItem).CodeDescription.Trim().Length == 0)) 
                {
                    addressData_left.StateBGColor = IxroliaColors.IxroliaRed;
                    IsValid = false;
                }
            }
            else
            {
                // Earlier layout: the same required checks, without the PO box exception or change
                // tint. Here street type only needs a selection, and state and zip come from typed
                // text.
                if (HouseNo.IsVisible && 
                    familyAddress.RequireHouseNumber == true && 
                    HouseNo.Text.Trim().Length == 0)
                {
                    addressData_left.HouseNumberBGColor = IxroliaColors.IxroliaRed;
                    IsValid = false;
                }

                if (Street.IsVisible && 
                    familyAddress.RequireStreet == true && 
                    Street.Text.Trim().Length == 0)
                {
                    addressData_left.StreetNameBGColor = IxroliaColors.IxroliaRed;
                    IsValid = false;
                }

                if (StreetTypePicker.IsVisible && 
                    familyAddress.RequireStreetType == true && 
                    StreetTypePicker.SelectedItem == null)
                {
                    addressData_left.StreetTypeBGColor = IxroliaColors.IxroliaRed;
                    IsValid = false;
                }

                if (City.IsVisible && 
                    familyAddress.RequireCity == true && 
                    City.Text.Trim().Length == 0)
                {
                    addressData_left.CityBGColor = IxroliaColors.IxroliaRed;
                    IsValid = false;
                }


                if (ZipV9.IsVisible && familyAddress.RequireZipCode == true && ZipV9.Text.Trim().Length == 0)
                {
                    addressData_left.ZipCodeBGColor = IxroliaColors.IxroliaRed;
                    IsValid = false;
                }


                if (State.IsVisible && familyAddress.RequireState == true && 
                    State.Text.Trim().Length == 0)
                {
                    addressData_left.StateBGColor = IxroliaColors.IxroliaRed;
                    IsValid = false;
                }


                // Any non-blank part of the right-side PO box address makes its city, state and
                // zip required, unless the Unlisted switch is on.
                if (addressData_right.POBoxAddressLine1New.Trim() != "" ||
                    addressData_right.POBoxAddressLine2New.Trim() != "" ||
                    addressData_right.POBoxAddressLine3New.Trim() != "" ||
                    addressData_right.POBoxAddressCityNew.Trim() != "" ||
                    addressData_right.POBoxAddressStateNew.Trim() != "" ||
                    addressData_right.POBoxAddressZipNew.Trim() != "")
                {
                    // A PO Box has been entered so make sure City, State, and Zip are entered, too.
                    if (!Unlisted.IsToggled)
                    {
                        if (addressData_right.POBoxAddressCityNew.Trim() == "")
                        {
                            addressData_right.POBoxAddressCityBGColor = IxroliaColors.IxroliaRed;
                            IsValid = false;
                        }

                        if (addressData_right.POBoxAddressStateNew.Trim() == "")
                        {
                            addressData_right.POBoxAddressStateBGColor = IxroliaColors.IxroliaRed;
                            IsValid = false;
                        }

                        if (addressData_right.POBoxAddressZipNew.Trim() == "")
                        {
                            addressData_right.POBoxAddressZipBGColor = IxroliaColors.IxroliaRed;
                            IsValid = false;
                        }
                    }
                }
            }


            // The earlier layout ends here; only the V10 layout goes on to check the right-side
            // address.
            if (!Globals.DistrictLogin.V10)  //only required to check if valid not v10, as this is done separately below
            {
                if (!IsValid)
                {
                    await DisplayAlert(Resx.AppResources.Error, Resx.AppResources.RequiredRedField, "OK");
                }
                return IsValid;
            }

            // With Unlisted off, SameAsPrimaryResidence_Toggled shows the right-side rows, so they
            // are checked by the same rules as the left.
            if (!Unlisted.IsToggled)
            {
                if (string.IsNullOrEmpty(addressData_right.POBoxNew) && HouseNo1.IsVisible && familyAddress.RequireHouseNumber == true && HouseNo1.Text.Trim().Length == 0)
                {
                    addressData_right.HouseNumberBGColor = IxroliaColors.IxroliaRed;
                    IsValid = false;
                }
                else
                {
                    if (addressData_right.HouseNumber != addressData_right.HouseNumberNew)
                        addressData_right.HouseNumberBGColor = IxroliaColors.IxroliaOrange;
                    else
                        addressData_right.HouseNumberBGColor = IxroliaColors.EntryBoxBGColor;
                }

                if (string.IsNullOrEmpty(addressData_right.POBoxNew) && Street1.IsVisible && familyAddress.RequireStreet == true && Street1.Text.Trim().Length == 0)
                {
                    addressData_right.StreetNameBGColor = IxroliaColors.IxroliaRed;
                    IsValid = false;
                }
                else
                {
                    if (addressData_right.StreetName != addressData_right.StreetNameNew)
                        addressData_right.StreetNameBGColor = IxroliaColors.IxroliaOrange;
                    else
                        addressData_right.StreetNameBGColor = IxroliaColors.EntryBoxBGColor;
                }

                if (string.IsNullOrEmpty(addressData_right.POBoxNew) && StreetTypePicker1.IsVisible && familyAddress.RequireStreetType == true
                        && ((StreetTypePicker1.SelectedItem == null) || (((LookUpData)StreetTypePicker1.SelectedItem).Code.Trim().Length == 0)))
                {
                    addressData_right.StreetTypeBGColor = IxroliaColors.IxroliaRed;
                    IsValid = false;
                }
                else
                {
                    if (addressData_right.StreetType != addressData_right.StreetTypeNew)
                        addressData_right.StreetTypeBGColor = IxroliaColors.IxroliaOrange;
                    else
                        addressData_right.StreetTypeBGColor = IxroliaColors.EntryBoxBGColor;
                }

                if (City1.IsVisible && familyAddress.RequireCity == true && City1.Text.Trim().Length == 0)
                {
                    // Both the city and the PO box city turn red, because in the V10 layout the
                    // two hold the same value; City_TextChanged keeps them in step.
                    addressData_right.CityBGColor = IxroliaColors.IxroliaRed;
                    addressData_right.POBoxAddressCityBGColor = IxroliaColors.IxroliaRed;
                    IsValid = false;
                }

                if (StatePicker1.IsVisible && familyAddress.RequireState == true && (StatePicker1.SelectedItem == null))
                {
                    addressData_right.StateBGColor = IxroliaColors.IxroliaRed;
                    IsValid = false;
                } else if (StatePicker1.IsVisible && familyAddress.RequireState == true && (((LookUpData)StatePicker1.SelectedItem).CodeDescription.Trim().Length == 0))
                {
                    addressData_right.StateBGColor = IxroliaColors.IxroliaRed;
                    IsValid = false;
                }

                if (Zip1v10.IsVisible && familyAddress.RequireZipCode == true && Zip1v10.Text.Trim().Length == 0)
                {
                    addressData_right.ZipCodeBGColor = IxroliaColors.IxroliaRed;
                    IsValid = false;
                }


                if (Zip41v10.IsVisible && familyAddress.RequireZipCode2 == true && Zip41v10.Text.Trim().Length == 0)
                {
                    addressData_right.ZipCode2BGColor = IxroliaColors.IxroliaRed;
                    IsValid = false;
                }

                // CountryNew holds a county code, as the lookup match in BindDataToPage shows, so
                // CountryBGColor marks the county; only the right side checks it.
                if (CountyPicker1.IsVisible && familyAddress.RequireCounty == true && (CountyPicker1.SelectedItem == null))
                {
                    addressData_right.CountryBGColor = IxroliaColors.IxroliaRed;
                    IsValid = false;
                } else if (CountyPicker1.IsVisible && familyAddress.RequireCounty == true && (((LookUpData)CountyPicker1.SelectedItem).CodeDescription.Trim().Length == 0))
                {
                    addressData_right.CountryBGColor = IxroliaColors.IxroliaRed;
                    IsValid = false;
                }
            }

            // One alert covers every required-field failure; the red backgrounds show which fields
            // failed.
            if (!IsValid)
                await DisplayAlert(Resx.AppResources.Error, Resx.AppResources.RequiredRedField, "OK");

            return IsValid;
        }

        /// <summary>
        /// Returns whether the caller may move on. It returns false only when validation ran and
        /// failed. It returns true after a save, when the packet is already submitted, or while
        /// IsPageBusy is set. Validation runs only with the agree box checked, so an unchecked form
        /// is saved as it is, with Status set from MarkCompleted.
        /// </summary>
        public async Task<bool> SaveData(bool MarkCompleted)
        {
            // IsDirty is forced true, so the save below runs whenever the other conditions hold,
            // whether or not anything was edited.
            IsDirty = true;
            // While ResetButton_Tapped holds IsPageBusy, this returns success without showing the
            // loading dialog or saving.
            if (IsPageBusy)
                return true;

            UserDialogs.Instance.ShowLoading(null);
            bool IsValid = true;

            // A submitted packet is never saved again, and the method still returns true.
            if (Globals.ORUserPackets.Status)
            {
                //can't save - band is submitted
            }
            else
            {
                if (cBoxIAgree.IsChecked)
                {
                    IsValid = await IsValidData();
                }

                // this.IsBusy stays set while the service call is awaited, so a second click that
                // gets here meanwhile skips the save.
                if (IsValid && IsDirty && !this.IsBusy && !Globals.ORUserPackets.Status)
                {
                    this.IsBusy = true;

                    familyAddress.Status = MarkCompleted;

                    // Re-reads the first detail row from familyAddress so the PO box lines are
                    // cleared on the object that is sent.
                    addressData_left = familyAddress.OnlineRegistrationHouseholdAddressesDetail.FirstOrDefault();

                    // A row marked same as primary residence is sent with all six mailing PO box
                    // lines blank.
                    if (addressData_left.SameAsPrimaryResidence)
                    {
                        addressData_left.POBoxAddressLine1New = string.Empty;
                        addressData_left.POBoxAddressLine2New = string.Empty;
                        addressData_left.POBoxAddressLine3New = string.Empty;
                        addressData_left.POBoxAddressCityNew = string.Empty;
                        addressData_left.POBoxAddressStateNew = string.Empty;
                        addressData_left.POBoxAddressZipNew = string.Empty;
                    }

                    await Globals.SisService.SaveOnlineRegistrationHouseholdAddresses(familyAddress);

                    IsDirty = false;
                    this.IsBusy = false;
                }
            }

            UserDialogs.Instance.HideLoading();

            // Cleared on every path that reaches here, including the submitted-packet path.
            IsPageBusy = false;

            return IsValid;
        }


        /// <summary>
        /// In the V10 layout only: while the left PO box is blank, house, street type and street
        /// carry an asterisk as required; typing a PO box drops the asterisk. This matches the PO
        /// box exception in IsValidData. BindDataToPage also calls it with null arguments to set
        /// the labels at load.
        /// </summary>
        private void POBoxLeft_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (Globals.DistrictLogin.V10)
            {
                if (addressData_left.POBoxNew.Trim() == "")
                {
                    HouseLabelV10.Text = Resx.AppResources.House + " *";
                    StreetTypeLabelReq.Text = Resx.AppResources.StreetType + " *";
                    StreetLabel.Text = Resx.AppResources.Street + " *";

                }
                else
                {
                    HouseLabelV10.Text = Resx.AppResources.House;
                    StreetTypeLabelReq.Text = Resx.AppResources.StreetType;
                    StreetLabel.Text = Resx.AppResources.Street;

                }
            }
        }

        /// <summary>
        /// Same as POBoxLeft_TextChanged, but for the right-side labels and PO box.
        /// </summary>
        private void POBoxRight_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (Globals.DistrictLogin.V10)
            {
                if (addressData_right.POBoxNew.Trim() == "")
                {
                    HouseLabel1.Text = Resx.AppResources.House + " *";
                    StreetTypeLabel1.Text = Resx.AppResources.StreetType + " *";
                    StreetLabel1.Text = Resx.AppResources.Street + " *";
                }
                else
                {
                    HouseLabel1.Text = Resx.AppResources.House;
                    StreetTypeLabel1.Text = Resx.AppResources.StreetType ;
                    StreetLabel1.Text = Resx.AppResources.Street;
                }
            }
        }

        /// <summary>
        /// After load, the V10 layout copies the right-side PO box city into CityNew, so the single
        /// city stays equal to what was typed. Any exception is swallowed and the edit goes
        /// uncopied.
        /// </summary>
        private void City_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (Globals.DistrictLogin.V10 && !InitialLoad)
                {
                    // V10 has only the one city, so take it over from the PO box city
                    addressData_right.CityNew = addressData_right.POBoxAddressCityNew;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Looks up the area and field name in Globals.FamilyDataFieldsList; a name that is not
        /// found counts as hidden. In the V10 layout the Visible flag decides. Otherwise,
        /// new-family self-registration users get VisibleSelfRegistration and everyone else gets
        /// Visible.
        /// </summary>
        public bool FieldIsVisible(string portalArea, string FieldName)
        {
            // Phone names are rebuilt from their last character: "Home Telephone 2" becomes "Home
            // Telephone #2".
            if (FieldName.Contains("Home Telephone"))
            {
                FieldName = "Home Telephone #" + FieldName.Last().ToString();
            }
            // Maps the short control name onto the name the field list uses.
            if (FieldName == "SendMailingsIn")
                FieldName = "Send mailings in Spanish";

            var cField = Globals.FamilyDataFieldsList.Where(o => o.Area == portalArea && o.FieldName == FieldName).FirstOrDefault();
            if (cField != null)
            {
                if (Globals.DistrictLogin.V10)
                {
                    return cField.Visible;
                }
                else
                {
                    if (Globals.User.NewFamilyRegistration)
                        return cField.VisibleSelfRegistration;
                    else
                        return cField.Visible;
                }
            }
            else
                return false;
        }
    }
}
