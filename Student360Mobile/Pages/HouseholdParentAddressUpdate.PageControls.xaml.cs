/*
 * Decides which address, phone and mailing controls are shown and which can be edited, using field
 * rules in Globals.FamilyDataFieldsList. Each rule is looked up by area and field name, and its
 * Visible and Editable flags are copied to the left-hand control, the right-hand control and their
 * labels. Lookups run in a fixed order, and several later lookups target the same mailing controls
 * again, so the last matching rule wins. A final check hides the whole right-hand stack and its
 * header when no mailing field is visible outside V10 mode.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Newtonsoft.Json;
using Student360Mobile.Models;
using Acr.UserDialogs;
using Xamarin.Essentials;

namespace Student360Mobile.Pages
{
    public partial class HouseholdParentAddressUpdate : ContentPage
    {
        /// <summary>
        /// Each field lookup takes the first rule in list order whose Area equals FieldArea (one
        /// case uses "Household Data") and whose FieldName matches. A found rule only changes
        /// IsVisible and IsEnabled, and row heights stay as they are. When no rule is found, a row
        /// is collapsed only if its control is already hidden.
        /// </summary>
        private void SetPageControls()
        {
            // An exception ends the setup silently, so every field after the failing lookup keeps
            // its previous visibility and enabled state.
            try
            {

                //-----------------Address-----------------//

                //House Number
                var f = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "House Number").FirstOrDefault();
                // A rule drives both stacks at once. Visible sets IsVisible on the control and its
                // label, and Editable sets IsEnabled, so a visible but non-editable field shows
                // read-only.
                if (f != null)
                {
                    this.HouseNo.IsVisible = f.Visible;
                    this.HouseLabel.IsVisible = f.Visible;
                    this.HouseNo.IsEnabled = f.Editable;

                    this.HouseNo1.IsVisible = f.Visible;
                    this.HouseLabel1.IsVisible = f.Visible;
                    this.HouseNo1.IsEnabled = f.Editable;
                }
                else
                {
                    // With no rule, the visibility set earlier (in XAML or by ResetPageControls)
                    // stands. Its row is collapsed only if that control is hidden, and each side
                    // is checked separately.
                    if (!this.HouseNo.IsVisible)
                        this.rowHouse.Height = 0;
                    if (!this.HouseNo1.IsVisible)
                        this.rowHouse1.Height = 0;
                }


                //PO Box
                f = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "PO Box").FirstOrDefault();
                if (f != null)
                {
                    this.POBox.IsVisible = f.Visible;
                    this.POBoxLabel.IsVisible = f.Visible;
                    this.POBox.IsEnabled = f.Editable;

                    this.POBox1.IsVisible = f.Visible;
                    this.POBoxLabel1.IsVisible = f.Visible;
                    this.POBox1.IsEnabled = f.Editable;
                }
                else
                {
                    if(!this.POBox.IsVisible)
                        this.rowPOBox.Height = 0;
                    if(!this.POBox1.IsVisible)
                        this.rowPOBox1.Height = 0;
                }

                //Street Direction
                f = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "Direction").FirstOrDefault();
                if (f != null)
                {
                    this.StreetDirectionPicker.IsVisible = f.Visible;
                    this.StreetDirectionLabel.IsVisible = f.Visible;
                    this.StreetDirectionPicker.IsEnabled = f.Editable;

                    this.StreetDirectionPicker1.IsVisible = f.Visible;
                    this.StreetDirectionLabel1.IsVisible = f.Visible;
                    this.StreetDirectionPicker1.IsEnabled = f.Editable;
                }
                else
                {
                    if (!this.StreetDirectionPicker.IsVisible)
                        this.rowDirection.Height = 0;
                    if (!this.StreetDirectionPicker1.IsVisible)
                        this.rowDirection1.Height = 0;
                }

                //Street
                f = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && (o.FieldName == "Street Name" || o.FieldName == "Street")).FirstOrDefault();
                // Either "Street Name" or "Street" matches. When both exist, whichever comes first
                // in the list is used.
                if (f != null)
                {
                    this.Street.IsVisible = f.Visible;
                    this.StreetLabel.IsVisible = f.Visible;
                    this.Street.IsEnabled = f.Editable;

                    this.Street1.IsVisible = f.Visible;
                    this.StreetLabel1.IsVisible = f.Visible;
                    this.Street1.IsEnabled = f.Editable;
                }
                else
                {
                    if (!this.Street.IsVisible)
                        this.rowStreet.Height = 0;
                    if (!this.Street1.IsVisible)
                        this.rowStreet1.Height = 0;
                }




                //StreetType
                f = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "Street Type").FirstOrDefault();
                if (f != null)
                {
                    this.StreetTypePicker.IsVisible = f.Visible;
                    this.StreetTypeLabel.IsVisible = f.Visible;
                    this.StreetTypePicker.IsEnabled = f.Editable;

                    this.StreetTypePicker1.IsVisible = f.Visible;
                    this.StreetTypeLabel1.IsVisible = f.Visible;
                    this.StreetTypePicker1.IsEnabled = f.Editable;
                }
                else
                {
                    if (!this.StreetTypePicker.IsVisible)
                        this.rowStreetType.Height = 0;
                    if (!this.StreetTypePicker1.IsVisible)
                        this.rowStreetType1.Height = 0;
                }

                //Apt/Lot
                f = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && (o.FieldName == "Apartment Number" || o.FieldName == "Apt/Bldg")).FirstOrDefault();
                // Either "Apartment Number" or "Apt/Bldg" matches, whichever comes first in the
                // list.
                if (f != null)
                {
                    this.AptLot.IsVisible = f.Visible;
                    this.AptLotLabel.IsVisible = f.Visible;
                    this.AptLot.IsEnabled = f.Editable;

                    this.AptLot1.IsVisible = f.Visible;
                    this.AptLotLabel1.IsVisible = f.Visible;
                    this.AptLot1.IsEnabled = f.Editable;
                }
                else
                {
                    if (!this.AptLot.IsVisible)
                        this.rowAptLot.Height = 0;
                    if (!this.AptLot1.IsVisible)
                        this.rowAptLot1.Height = 0;
                }

                //City (primary address)
                f = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "City").FirstOrDefault();
                if (f != null)
                {
                    this.City.IsVisible = f.Visible;
                    this.CityLabel.IsVisible = f.Visible;
                    this.City.IsEnabled = f.Editable;

                    this.City1.IsVisible = f.Visible;
                    this.CityLabel1.IsVisible = f.Visible;
                    this.City1.IsEnabled = f.Editable;

                }
                else
                {
                    // Without a City rule, a hidden left-hand City collapses both city rows,
                    // whether or not City1 is visible.
                    if (!this.City.IsVisible)
                    {
                        this.rowCity.Height = 0;
                        this.rowCity1.Height = 0;
                    }
                }

                //City (mailing address)
                f = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "Mailing Address City").FirstOrDefault();
                // This rule overrides what the "City" rule set for City1. Example: City with
                // Visible true, Editable false, plus Mailing Address City with Visible false,
                // shows City read-only and hides City1.
                if (f != null)
                {
                    this.City1.IsVisible = f.Visible;
                    this.CityLabel1.IsVisible = f.Visible;
                    this.City1.IsEnabled = f.Editable;

                }
                else
                {
                    if (!this.City1.IsVisible)
                        this.rowCity1.Height = 0;
                }

                //State (primary address)
                f = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "State").FirstOrDefault();
                if (f != null)
                {
                    // The State rule applies to both the text entries and the pickers, so each is
                    // shown or hidden together and ResetPageControls decides which of them
                    // remains.
                    this.State.IsVisible = f.Visible;
                    this.StateLabel.IsVisible = f.Visible;
                    this.State.IsEnabled = f.Editable;

                    this.StatePicker.IsVisible = f.Visible;
                    this.StatePicker.IsEnabled = f.Editable;

                    this.State1.IsVisible = f.Visible;
                    this.StateLabel1.IsVisible = f.Visible;
                    this.State1.IsEnabled = f.Editable;

                    this.StatePicker1.IsVisible = f.Visible;
                    this.StatePicker1.IsEnabled = f.Editable;

                }
                else
                {
                    // The missing-rule test here uses the label, not the entry, and collapses both
                    // state rows.
                    if (!this.StateLabel.IsVisible)
                    {
                        this.rowState.Height = 0;
                        this.rowState1.Height = 0;
                    }
                }

                //State (mailing address)
                f = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "Mailing Address State").FirstOrDefault();
                if (f != null)
                {
                    this.State1.IsVisible = f.Visible;
                    this.StateLabel1.IsVisible = f.Visible;
                    this.State1.IsEnabled = f.Editable;

                }
                else
                {
                    if (!this.StateLabel1.IsVisible)
                        this.rowState1.Height = 0;
                }

                //Zip (primary address)
                f = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "Zip Code").FirstOrDefault();
                // The Zip Code rule covers both the plain zip entries and the V10 split-zip stacks
                // on both sides.
                if (f != null)
                {
                    this.Zip.IsVisible = f.Visible;
                    this.Zip.IsEnabled = f.Editable;

                    this.Stackv10Zip.IsVisible = f.Visible;
                    this.Zipv10.IsVisible = f.Visible;
                    this.ZipLabel.IsVisible = f.Visible;
                    this.Zipv10.IsEnabled = f.Editable;

                    this.Zip1.IsVisible = f.Visible;
                    this.Zip1.IsEnabled = f.Editable;

                    this.StackV10Zip1.IsVisible = f.Visible;
                    this.Zip1v10.IsVisible = f.Visible;
                    this.ZipLabel1.IsVisible = f.Visible;
                    this.Zip1v10.IsEnabled = f.Editable;
                }
                else
                {
                    if (!this.ZipLabel.IsVisible)
                    {
                        this.rowZip.Height = 0;
                        this.rowZip1.Height = 0;
                    }
                }

                //Zip (secondary address)
                f = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "Zip Code 2").FirstOrDefault();
                if (f != null)
                {
                    // Zip Code 2 controls the separator and the four-digit box on both sides. With
                    // no rule, nothing is changed or collapsed.
                    this.ZipSeparator.IsVisible = f.Visible;

                    this.Zip4v10.IsVisible = f.Visible;
                    this.Zip4v10.IsEnabled = f.Editable;

                    this.ZipSeparator1v10.IsVisible = f.Visible;

                    this.Zip41v10.IsVisible = f.Visible;
                    this.Zip41v10.IsEnabled = f.Editable;
                }

                //Zip (mailing address)
                f = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "Mailing Address Zip").FirstOrDefault();
                // This first Mailing Address Zip lookup sets only Zip1 and its label. The second
                // lookup further down sets them again and also covers the V10 right-hand zip
                // boxes.
                if (f != null)
                {
                    this.ZipLabel1.IsVisible = f.Visible;
                    this.Zip1.IsVisible = f.Visible;
                    this.Zip1.IsEnabled = f.Editable;
                }
                else
                {
                    if (!this.ZipLabel1.IsVisible)
                    {
                        this.rowZip1.Height = 0;
                    }
                }

                //'County

                f = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "County").FirstOrDefault();
                // Without a County rule, a hidden left-hand picker collapses both county rows.
                if (f != null)
                {
                    this.CountyPicker.IsVisible = f.Visible;
                    this.CountyLabel.IsVisible = f.Visible;
                    this.CountyPicker.IsEnabled = f.Editable;

                    this.CountyPicker1.IsVisible = f.Visible;
                    this.CountyLabel1.IsVisible = f.Visible;
                    this.CountyPicker1.IsEnabled = f.Editable;
                }
                else
                {
                    if (!this.CountyPicker.IsVisible)
                    {
                        this.rowCounty.Height = 0;
                        this.rowCounty1.Height = 0;
                    }
                }

                //'Phone Home1

                f = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "Home Telephone #1").FirstOrDefault();
                // The home phones, language, mailing-language and mailing address lines exist only
                // on the left-hand side, so each rule affects a single control.
                if (f != null)
                {
                    this.PhoneHome1.IsVisible = f.Visible;
                    this.HomePhone1Label.IsVisible = f.Visible;
                    this.PhoneHome1.IsEnabled = f.Editable;
                }
                else
                {
                    if (!this.PhoneHome1.IsVisible)
                    {
                        this.rowHomePhone1.Height = 0;
                    }
                }


                //Phone Home2

                f = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "Home Telephone #2").FirstOrDefault();
                if (f != null)
                {
                    this.PhoneHome2.IsVisible = f.Visible;
                    this.HomePhone2Label.IsVisible = f.Visible;
                    this.PhoneHome2.IsEnabled = f.Editable;
                }
                else
                {
                    if (!this.PhoneHome2.IsVisible)
                    {
                        this.rowHomePhone2.Height = 0;
                    }
                }

                //AddressLine 1 (mailing address)
                f = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "Mailing Address Line 1").FirstOrDefault();
                if (f != null)
                {
                    this.AddressLine1.IsVisible = f.Visible;
                    this.AddressLine1Label.IsVisible = f.Visible;
                    this.AddressLine1.IsEnabled = f.Editable;

                }
                else 
                {
                    if (!this.AddressLine1.IsVisible)
                        this.rowAddressLine1.Height = 0;
                }

                //AddressLine 2 (mailing address)
                f = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "Mailing Address Line 2").FirstOrDefault();
                if (f != null)
                {
                    this.AddressLine2.IsVisible = f.Visible;
                    this.AddressLine2Label.IsVisible = f.Visible;
                    this.AddressLine2.IsEnabled = f.Editable;

                }
                else
                {
                    if (!this.AddressLine2.IsVisible)
                        this.rowAddressLine2.Height = 0;
                }

                //AddressLine 3 (mailing address)
                f = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "Mailing Address Line 3").FirstOrDefault();
                if (f != null)
                {
                    this.AddressLine3.IsVisible = f.Visible;
                    this.AddressLine3Label.IsVisible = f.Visible;
                    this.AddressLine3.IsEnabled = f.Editable;
                }
                else
                {
                    if (!this.AddressLine3.IsVisible)
                        this.rowAddressLine3.Height = 0;

                }

                //City (mailing address, when address is editable, this field is Household data)
                f = Globals.FamilyDataFieldsList.Where(o => o.Area == "Household Data" && o.FieldName == "Mailing Address City").FirstOrDefault();
                // This lookup uses the fixed area "Household Data" instead of FieldArea. Because
                // it runs after the earlier City1 lookups, a match here overrides them both.
                if (f != null)
                {
                    this.City1.IsVisible = f.Visible;
                    this.CityLabel1.IsVisible = f.Visible;
                    this.City1.IsEnabled = f.Editable;

                }
                else
                {
                    if (!this.City1.IsVisible)
                        this.rowCity1.Height = 0;
                }


                //State (mailing address)
                f = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "Mailing Address State").FirstOrDefault();
                // This repeats the earlier Mailing Address State lookup and also applies the rule
                // to StatePicker1, overriding what the State rule set for it.
                if (f != null)
                {
                    this.State1.IsVisible = f.Visible;
                    this.StateLabel1.IsVisible = f.Visible;
                    this.State1.IsEnabled = f.Editable;
                    this.StatePicker1.IsVisible = f.Visible;
                    this.StatePicker1.IsEnabled = f.Editable;

                }
                else
                {
                    if (!this.StateLabel1.IsVisible)
                        this.rowState1.Height = 0;
                }




                //Zip (mailing address)
                f = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "Mailing Address Zip").FirstOrDefault();
                // This repeats the Mailing Address Zip lookup and overrides the Zip Code rule for
                // the right-hand V10 zip boxes, the separator and the four-digit box.
                if (f != null)
                {
                    this.Zip1.IsVisible = f.Visible;

                    this.StackV10Zip1.IsVisible = f.Visible;
                    this.Zip1v10.IsVisible = f.Visible;

                    this.ZipSeparator1v10.IsVisible = f.Visible;

                    this.Zip41v10.IsVisible = f.Visible;
                    this.ZipLabel1.IsVisible = f.Visible;
                    this.Zip1.IsEnabled = f.Editable;
                    this.Zip1v10.IsEnabled = f.Editable;
                    this.Zip41v10.IsEnabled = f.Editable;
                }
                else
                {
                    if (!this.ZipLabel1.IsVisible)
                        this.rowZip1.Height = 0;
                }

                //'Language Spoken in Household
                f = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "Language").FirstOrDefault();
                if (f != null)
                {
                    this.LanguageSpokenPicker.IsVisible = f.Visible;
                    this.LanguageSpokenatHomeLabel.IsVisible = f.Visible;
                    this.LanguageSpokenPicker.IsEnabled = f.Editable;
                }
                else
                {
                    if (!this.LanguageSpokenPicker.IsVisible)
                        this.rowLanguageHome.Height = 0;
                }

                //'Send mailings in Spanish
                f = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "Send mailings in Spanish").FirstOrDefault();
                if (f != null)
                {
                    this.SendMailingPicker.IsVisible = f.Visible;
                    this.SendMailingsInLabel.IsVisible = f.Visible;
                    this.SendMailingPicker.IsEnabled = f.Editable;
                }
                else
                {
                    if (!this.SendMailingPicker.IsVisible)
                        this.rowSendMailing.Height = 0;
                }

                //'Unlisted
                f = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "Mailing Address").FirstOrDefault();
                // The Mailing Address rule shows or hides the same-as-primary toggle stack, its
                // label and the Unlisted switch together. Only the switch takes the Editable flag.
                if (f != null)
                {
                    this.StackToggleUseSame.IsVisible = f.Visible;
                    this.SameAsPrimaryLabel.IsVisible = f.Visible;
                    this.Unlisted.IsVisible = f.Visible;
                    this.Unlisted.IsEnabled = f.Editable;
                }
                else
                {
                    if (!this.Unlisted.IsVisible)
                        this.rowSendMailing.Height = 0;
                }

                // This runs last because it reads the label visibility the steps above produced.
                // Outside V10, when every mailing label is hidden, the second header and the
                // right-hand container are hidden as well. In V10 mode the right-hand stack is
                // never hidden here.
                if (!Globals.DistrictLogin.V10 && !AddressLine1Label.IsVisible && !AddressLine2Label.IsVisible && !AddressLine3Label.IsVisible && !CityLabel1.IsVisible && !StateLabel1.IsVisible && !ZipLabel1.IsVisible)
                {
                    this.Header2_Line1.IsVisible = false;
                    this.Header2_Line2.IsVisible = false;

                    this.ContainerStackright.IsVisible = false;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
