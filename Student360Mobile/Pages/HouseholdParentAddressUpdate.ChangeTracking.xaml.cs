/*
 * Keeps the address edit page's highlighting in step with what the user has changed, switches off
 * the controls that do not apply to the district's login mode, and reloads the page from stored
 * data. ControlDataChanged reads the pickers into the addressData_left ...New fields and paints
 * each visible control orange when its value differs from the value it started with. Right-hand
 * (stack 2) controls are compared with their left-hand counterparts rather than with stored data.
 * ResetPageControls hides controls, and ControlDataChanged skips hidden controls, so hiding a
 * control here also leaves it out of highlighting. RefreshPageWithDB rebuilds the page through
 * MakePage, with a loading dialog and the PageIsBusy flag around it.
 */
using System;
using System.Collections.Generic;
using Student360Mobile.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Xamarin.Forms.PlatformConfiguration;

namespace Student360Mobile.Pages
{
	public partial class HouseholdParentAddressUpdate : ContentPage
    {


        /// <summary>
        /// Recolours changed controls. Pass Guid.Empty to re-evaluate every visible control, or
        /// pass a control's Id to re-evaluate only that one. Controls are visited in a fixed order,
        /// stack 1 (addressData_left) first and then stack 2 (addressData_right). A control whose
        /// IsVisible is false is skipped entirely, so its colour and its ...New value are left as
        /// they were.
        /// </summary>
        private void ControlDataChanged(Guid ControlId)
        {
            // Any exception ends the whole pass without a report. Controls after the failing one
            // keep their previous colour and their ...New values are not refreshed.
            try
            {
                // Stack 1 Controls
                // ***** Picker Controls *****
                // StreetDirection Picker
                if (StreetDirectionPicker.IsVisible == true)
                {
                    // The same test appears before every control. Guid.Empty matches all controls,
                    // and any other value matches only the control whose Id it equals.
                    if (ControlId == Guid.Empty || ControlId == StreetDirectionPicker.Id)
                    {
                        // Each block first clears the colour and then sets orange only on a
                        // difference. A control that is changed back to its original value
                        // therefore loses its highlight on the next call.
                        StreetDirectionPicker.BackgroundColor = Color.Transparent;
                        // The else below pairs with the inner V10 test, so neither assignment runs
                        // when nothing is selected. The comparison further down still runs in that
                        // case, using whatever DirectionNew already held.
                        if (StreetDirectionPicker.SelectedItem != null)
                        if (Globals.DistrictLogin.V10)
                        {
                            // V10 districts store the lookup Code and the others store the lookup
                            // Id. The original Direction value must use the same form for the
                            // comparison below to be meaningful.
                            addressData_left.DirectionNew = ((Models.LookUpData)StreetDirectionPicker.SelectedItem).Code;
                        }
                        else
                        {
                            addressData_left.DirectionNew = ((Models.LookUpData)StreetDirectionPicker.SelectedItem).Id;
                        }

                        // Example: Direction "N" and a picker whose selected item has Code "S" in
                        // V10 mode gives DirectionNew "S", which differs, so the picker turns
                        // orange. Picking "N" again clears the highlight.
                        if (addressData_left.DirectionNew != addressData_left.Direction)
                        {
                            StreetDirectionPicker.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }

                // StreetType Picker
                if (ControlId == Guid.Empty || ControlId == StreetTypePicker.Id)
                {
                    // Unlike the other stack 1 controls, this picker has no IsVisible guard, so it
                    // is updated and coloured even when hidden.
                    StreetTypePicker.BackgroundColor = Color.Transparent;
                    if (StreetTypePicker.SelectedItem != null)
                    if (Globals.DistrictLogin.V10)
                    {
                        addressData_left.StreetTypeNew = ((Models.LookUpData)StreetTypePicker.SelectedItem).Code;
                    }
                    else
                    {
                        addressData_left.StreetTypeNew = ((Models.LookUpData)StreetTypePicker.SelectedItem).Id;
                    }

                    if (addressData_left.StreetTypeNew != addressData_left.StreetType)
                    {
                        StreetTypePicker.BackgroundColor = IxroliaColors.IxroliaOrange;
                    }
                }

                // State Picker
                if (StatePicker.IsVisible == true)
                {
                    if (ControlId == Guid.Empty || ControlId == StatePicker.Id)
                    {
                        StatePicker.BackgroundColor = Color.Transparent;
                        // The selected item is cast with no null check. An empty selection raises
                        // an exception, which the catch absorbs, ending the pass.
                        addressData_left.StateNew = ((LookUpData)StatePicker.SelectedItem).Id;
                        if (addressData_left.State != addressData_left.StateNew)
                        {
                            StatePicker.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
                // County Picker
                if (CountyPicker.IsVisible == true)
                {
                    if (ControlId == Guid.Empty || ControlId == CountyPicker.Id)
                    {
                        CountyPicker.BackgroundColor = Color.Transparent;
                        // The county picker's Code is stored in CountryNew and compared with
                        // Country.
                        addressData_left.CountryNew = ((LookUpData)CountyPicker.SelectedItem).Code;
                        if (addressData_left.Country != addressData_left.CountryNew)
                        {
                            CountyPicker.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
                // Language Spoken at home Picker
                if (LanguageSpokenPicker.IsVisible == true)
                {
                    if (ControlId == Guid.Empty || ControlId == LanguageSpokenPicker.Id)
                    {
                        LanguageSpokenPicker.BackgroundColor = Color.Transparent;
                        addressData_left.LanguageAtHomeNew = ((LookUpData)LanguageSpokenPicker.SelectedItem).Id;
                        if (addressData_left.LanguageAtHome != addressData_left.LanguageAtHomeNew)
                        {
                            LanguageSpokenPicker.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
                // Send Mailing Picker
                if (SendMailingPicker.IsVisible == true)
                {
                    if (ControlId == Guid.Empty || ControlId == SendMailingPicker.Id)
                    {
                        SendMailingPicker.BackgroundColor = Color.Transparent;
                        // Index 0 means false and every other index means true. That includes -1,
                        // which a Picker reports when nothing is selected.
                        if (SendMailingPicker.SelectedIndex == 0)
                        {
                            addressData_left.SendMailingsInSpanishNew = false;
                        }
                        else
                        {
                            addressData_left.SendMailingsInSpanishNew = true;
                        }
                        if (addressData_left.SendMailingsInSpanish != addressData_left.SendMailingsInSpanishNew)
                        {
                            SendMailingPicker.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
                // ***** TextBox Controls *****
                if (HouseNo.IsVisible == true)
                {
                    if (ControlId == Guid.Empty || ControlId == HouseNo.Id)
                    {
                        HouseNo.BackgroundColor = Color.Transparent;
                        // Text boxes only compare fields that already exist. This method never
                        // reads the entry's Text, so HouseNumberNew and the other text ...New
                        // fields must already hold the typed value when it is called.
                        if (addressData_left.HouseNumber != addressData_left.HouseNumberNew)
                        {
                            HouseNo.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
                // POBox
                if (POBox.IsVisible == true)
                {
                    if (ControlId == Guid.Empty || ControlId == POBox.Id)
                    {
                        POBox.BackgroundColor = Color.Transparent;
                        if (addressData_left.POBox != addressData_left.POBoxNew)
                        {
                            POBox.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
                if (Street.IsVisible == true)
                {
                    if (ControlId == Guid.Empty || ControlId == Street.Id)
                    {
                        Street.BackgroundColor = Color.Transparent;
                        if (addressData_left.StreetName != addressData_left.StreetNameNew)
                        {
                            Street.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
                if (AptLot.IsVisible == true)
                {
                    if (ControlId == Guid.Empty || ControlId == AptLot.Id)
                    {
                        AptLot.BackgroundColor = Color.Transparent;
                        if (addressData_left.ApartmentNumber != addressData_left.ApartmentNumberNew)
                        {
                            AptLot.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
                if (City.IsVisible == true)
                {
                    if (ControlId == Guid.Empty || ControlId == City.Id)
                    {
                        // Writes a trace entry each time City is evaluated.
                        Utilities.DebugTrace("City");
                        City.BackgroundColor = Color.Transparent;
                        if (addressData_left.City != addressData_left.CityNew)
                        {
                            City.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
                if (State.IsVisible == true)
                {
                    if (ControlId == Guid.Empty || ControlId == State.Id)
                    {
                        State.BackgroundColor = Color.Transparent;
                        // The State entry and StatePicker both compare State with StateNew. Only
                        // StatePicker's block writes StateNew, and it runs earlier in the same
                        // pass.
                        if (addressData_left.State != addressData_left.StateNew)
                        {
                            State.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
                if (Zip.IsVisible == true)
                {
                    if (ControlId == Guid.Empty || ControlId == Zip.Id)
                    {
                        Zip.BackgroundColor = Color.Transparent;
                        // Zip and Zipv10 share ZipCode/ZipCodeNew, so they highlight together
                        // whenever both are visible.
                        if (addressData_left.ZipCode != addressData_left.ZipCodeNew)
                        {
                            Zip.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
                if (PhoneHome1.IsVisible == true)
                {
                    if (ControlId == Guid.Empty || ControlId == PhoneHome1.Id)
                    {
                        PhoneHome1.BackgroundColor = Color.Transparent;
                        if (addressData_left.HomePhone1 != addressData_left.HomePhone1New)
                        {
                            PhoneHome1.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
                if (PhoneHome2.IsVisible == true)
                {
                    if (ControlId == Guid.Empty || ControlId == PhoneHome2.Id)
                    {
                        PhoneHome2.BackgroundColor = Color.Transparent;
                        if (addressData_left.HomePhone2 != addressData_left.HomePhone2New)
                        {
                            PhoneHome2.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
                if (Zipv10.IsVisible == true)
                {
                    if (ControlId == Guid.Empty || ControlId == Zipv10.Id)
                    {
                        Zipv10.BackgroundColor = Color.Transparent;
                        if (addressData_left.ZipCode != addressData_left.ZipCodeNew)
                        {
                            Zipv10.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
                if (Zip4v10.IsVisible == true)
                {
                    if (ControlId == Guid.Empty || ControlId == Zip4v10.Id)
                    {
                        Zip4v10.BackgroundColor = Color.Transparent;
                        // The four-digit box is tracked separately through ZipCode2/ZipCode2New.
                        if (addressData_left.ZipCode2 != addressData_left.ZipCode2New)
                        {
                            Zip4v10.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
                // Stack 2 Controls
                // StreetType Picker
                if (StreetTypePicker1.IsVisible == true)
                {
                    // From here on, stack 2 controls are coloured by comparison with the matching
                    // stack 1 control, not with addressData_right's original values. A right-hand
                    // field turns orange when it differs from the left-hand field.
                    if (ControlId == Guid.Empty || ControlId == StreetTypePicker1.Id)
                    {
                        StreetTypePicker1.BackgroundColor = Color.Transparent;
                        if (StreetTypePicker1.SelectedItem != null)
                        {
                            // Stack 2 always stores the Code, whatever the V10 setting. That
                            // stored value plays no part in the colouring below.
                            addressData_right.StreetTypeNew = ((LookUpData)StreetTypePicker1.SelectedItem).Code;
                        }
                        // SelectedItem is typed object, so != compares references. Two pickers
                        // differ unless they hold the same LookUpData instance, for example when
                        // both pickers share one item list.
                        if (StreetTypePicker.SelectedItem != StreetTypePicker1.SelectedItem)
                        {
                            StreetTypePicker1.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }

                    }

                }

                // StreetDirection Picker
                if (StreetDirectionPicker1.IsVisible == true)
                {
                    if (ControlId == Guid.Empty || ControlId == StreetDirectionPicker1.Id)
                    {
                        StreetDirectionPicker1.BackgroundColor = Color.Transparent;
                        if (StreetDirectionPicker1.SelectedItem != null)
                        {
                            addressData_right.DirectionNew = ((LookUpData)StreetDirectionPicker1.SelectedItem).Code;
                        }
                        if (StreetDirectionPicker1.SelectedItem != StreetDirectionPicker.SelectedItem)
                        {
                            StreetDirectionPicker1.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }

                    }

                }

                // State Picker
                if (StatePicker1.IsVisible == true)
                {
                    if (ControlId == Guid.Empty || ControlId == StatePicker1.Id)
                    {
                        StatePicker1.BackgroundColor = Color.Transparent;
                        if (StatePicker1.SelectedItem != null)
                        {
                            // The right-hand state picker stores the lookup Id, matching the
                            // left-hand StatePicker.
                            addressData_right.StateNew = ((LookUpData)StatePicker1.SelectedItem).Id;
                        }
                        if (StatePicker1.SelectedItem != StatePicker.SelectedItem)
                        {
                            StatePicker1.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
                // County Picker
                if (CountyPicker1.IsVisible == true)
                {
                    if (ControlId == Guid.Empty || ControlId == CountyPicker1.Id)
                    {
                        CountyPicker1.BackgroundColor = Color.Transparent;
                        if (CountyPicker1.SelectedItem != null)
                        {
                            // The county picker's Code goes into addressData_right.CountryNew.
                            addressData_right.CountryNew = ((LookUpData)CountyPicker1.SelectedItem).Code;
                        }
                        if (CountyPicker1.SelectedItem != CountyPicker.SelectedItem)
                        {
                            CountyPicker1.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
                //  HouseNo Entry
                if (HouseNo1.IsVisible == true)
                {
                    if (ControlId == Guid.Empty || ControlId == HouseNo1.Id)
                    {
                        HouseNo1.BackgroundColor = Color.Transparent;
                        // String comparison is by value. A null Text and an empty Text count as
                        // different, so a never-touched entry can be highlighted against an
                        // emptied one.
                        if (HouseNo1.Text != HouseNo.Text)
                        {
                            HouseNo1.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
                // POBox Entry
                if (POBox1.IsVisible == true)
                {
                    if (ControlId == Guid.Empty || ControlId == POBox1.Id)
                    {
                        POBox1.BackgroundColor = Color.Transparent;
                        if (POBox1.Text != POBox.Text)
                        {
                            POBox1.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
                //  Street Entry
                if (Street1.IsVisible == true)
                {
                    if (ControlId == Guid.Empty || ControlId == Street1.Id)
                    {
                        Street1.BackgroundColor = Color.Transparent;
                        if (Street1.Text != Street.Text)
                        {
                            Street1.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
                //  AptLot Entry
                if (AptLot1.IsVisible == true)
                {
                    if (ControlId == Guid.Empty || ControlId == AptLot1.Id)
                    {
                        AptLot1.BackgroundColor = Color.Transparent;
                        if (AptLot1.Text != AptLot.Text)
                        {
                            AptLot1.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
                //  City Entry
                if (City1.IsVisible == true)
                {
                    if (ControlId == Guid.Empty || ControlId == City1.Id)
                    {
                        City1.BackgroundColor = Color.Transparent;
                        if (City1.Text != City.Text)
                        {
                            City1.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
                //  State Entry
                if (State1.IsVisible == true)
                {
                    if (ControlId == Guid.Empty || ControlId == State1.Id)
                    {
                        State1.BackgroundColor = Color.Transparent;
                        if (State1.Text != State.Text)
                        {
                            State1.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
                //  Zip Entry
                if (Zip1.IsVisible == true)
                {
                    if (ControlId == Guid.Empty || ControlId == Zip1.Id)
                    {
                        Zip1.BackgroundColor = Color.Transparent;
                        if (Zip1.Text != Zip.Text)
                        {
                            Zip1.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
                if (Zip1v10.IsVisible == true)
                {
                    if (ControlId == Guid.Empty || ControlId == Zip1v10.Id)
                    {
                        Zip1v10.BackgroundColor = Color.Transparent;
                        // The V10 five-digit zip on the right is compared with the left-hand
                        // Zipv10 text.
                        if (Zip1v10.Text != Zipv10.Text)
                        {
                            Zip1v10.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
                if (Zip41v10.IsVisible == true)
                {
                    if (ControlId == Guid.Empty || ControlId == Zip41v10.Id)
                    {
                        Zip41v10.BackgroundColor = Color.Transparent;
                        // The V10 four-digit zip on the right is compared with the left-hand
                        // Zip4v10 text.
                        if (Zip41v10.Text != Zip4v10.Text)
                        {
                            Zip41v10.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Hides the controls that the current login mode does not use. Setting a grid row's Height
        /// to 0 collapses that row, so hidden controls leave no blank gap. SetPageControls also
        /// sets IsVisible from the field list and can show a control again that this method hid, so
        /// the order of the two calls decides what stays visible.
        /// </summary>
        public void ResetPageControls()
        {
            // V10 mode drops the home phones, language, mailing-language option, the three mailing
            // address lines, and the plain State and Zip entries. It uses the state pickers and
            // the split zip boxes instead.
            if (Globals.DistrictLogin.V10)
            {
                // Hide Stack 1 Controls
                // Phone Home 1
                rowHomePhone1.Height = 0;
                HomePhone1Label.IsVisible = false;
                PhoneHome1.IsVisible = false;

                // Phone Home 2
                rowHomePhone2.Height = 0;
                HomePhone2Label.IsVisible = false;
                PhoneHome2.IsVisible = false;

                // Language at Home
                rowLanguageHome.Height = 0;
                LanguageSpokenatHomeLabel.IsVisible = false;
                LanguageSpokenPicker.IsVisible = false;

                // Send Mailings In
                rowSendMailing.Height = 0;
                SendMailingsInLabel.IsVisible = false;
                SendMailingPicker.IsVisible = false;

                // Address Line 1
                rowAddressLine1.Height = 0;
                AddressLine1Label.IsVisible = false;
                AddressLine1.IsVisible = false;

                // Address Line 2
                rowAddressLine2.Height = 0;
                AddressLine2Label.IsVisible = false;
                AddressLine2.IsVisible = false;

                // Address Line 3
                rowAddressLine3.Height = 0;
                AddressLine3Label.IsVisible = false;
                AddressLine3.IsVisible = false;

                // Hiding these entries takes them out of ControlDataChanged as well, because it
                // skips invisible controls.
                State.IsVisible = false;
                State1.IsVisible = false;
                Zip.IsVisible = false;
                Zip1.IsVisible = false;
            }
            else
            {
                // POBox
                rowPOBox.Height = 0;
                // Non-V10 mode drops the PO box, the county pickers, and several right-hand street
                // fields. It keeps the plain State and Zip entries instead of the pickers and
                // split zip boxes.
                POBoxLabel.IsVisible = false;
                POBox.IsVisible = false;

                // POBox1
                rowPOBox1.Height = 0;
                POBoxLabel1.IsVisible = false;
                POBox1.IsVisible = false;

                // County
                rowCounty.Height = 0;
                CountyLabel.IsVisible = false;
                CountyPicker.IsVisible = false;

                // County1
                rowCounty1.Height = 0;
                CountyLabel1.IsVisible = false;
                CountyPicker1.IsVisible = false;

                // HouseNo1
                rowHouse1.Height = 0;
                HouseLabel1.IsVisible = false;
                HouseNo1.IsVisible = false;

                // Street Direction1
                rowDirection1.Height = 0;
                StreetDirectionLabel1.IsVisible = false;
                StreetDirectionPicker1.IsVisible = false;

                // Street1
                rowStreet1.Height = 0;
                StreetLabel1.IsVisible = false;
                Street1.IsVisible = false;

                // StreetType1
                rowStreetType1.Height = 0;
                StreetTypeLabel1.IsVisible = false;
                StreetTypePicker1.IsVisible = false;

                // Apt1
                rowAptLot1.Height = 0;
                AptLotLabel1.IsVisible = false;
                AptLot1.IsVisible = false;



                // The state pickers and the V10 zip stacks are hidden without collapsing any row
                // height.
                StatePicker.IsVisible = false;
                StatePicker1.IsVisible = false;
                // Zip v10
                Stackv10Zip.IsVisible = false;
                Zipv10.IsVisible = false;
                ZipSeparator.IsVisible = false;
                Zip4v10.IsVisible = false;
                StackV10Zip1.IsVisible = false;
                Zip1v10.IsVisible = false;
                ZipSeparator1v10.IsVisible = false;
                Zip41v10.IsVisible = false;
            }
        }

        /// <summary>
        /// Reloads the page through MakePage while a loading dialog is shown and PageIsBusy is
        /// true.
        /// </summary>
        private async Task RefreshPageWithDB()
		{
			// The busy flag is set before the dialog appears and cleared after it is hidden, so it
			// covers the whole reload.
			PageIsBusy = true;
			UserDialogs.Instance.ShowLoading();
			try
			{
            await MakePage();
			// IsDirty is cleared only when MakePage completes. If MakePage throws, the flag keeps
			// its value and the exception propagates to the caller.
			IsDirty = false;
			}
			finally
			{
			// The finally block always removes the dialog and clears PageIsBusy, even when the
			// reload fails.
			UserDialogs.Instance.HideLoading();
			PageIsBusy = false;
			}
		}

    }
}
