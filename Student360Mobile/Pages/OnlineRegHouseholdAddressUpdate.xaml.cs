/*
 * Loads the household addresses into the page and handles its buttons, toggles and navigation.
 * BindDataToPage fetches the record for Globals.ORCurrentWorkingFormId and binds its first detail
 * row to the left container and its last to the right. It then preselects pickers from the lookup
 * lists that OnAppearing filled, and adjusts labels and rows for the layout chosen by
 * Globals.DistrictLogin.V10. Every navigation button saves through SaveData first and moves only
 * when it returns true. The reset deletes the stored data on the service and binds the page again.
 * InitialLoad stays true during binding, so the change handlers don't mark the form dirty.
 */
using Acr.UserDialogs;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Student360Mobile.Pages {
	public partial class OnlineRegHouseholdAddressUpdate : ContentPage {
		/// <summary>
		/// Must run after the lookup lists are set, since each picker preselection searches them.
		/// It ends by clearing InitialLoad, so it also finishes the load state for OnAppearing and
		/// for the reset.
		/// </summary>
		private async Task BindDataToPage() {
			var getAddressTask = Globals.SisService.GetOnlineRegistrationHouseholdAddresses(Globals.ORCurrentWorkingFormId);
			// WhenAll over one task just awaits it, so the next await reads an already finished
			// result.
			await Task.WhenAll(getAddressTask);
			familyAddress = await getAddressTask;
			// Left Address binding
			addressData_left = familyAddress.OnlineRegistrationHouseholdAddressesDetail.FirstOrDefault();
			ContainerStackleft.BindingContext = addressData_left;
			// Top Right Address
			addressData_right = familyAddress.OnlineRegistrationHouseholdAddressesDetail.LastOrDefault();
			ContainerStackright.BindingContext = addressData_right;
			if (Globals.DistrictLogin.V10) {
				#region V10 UI Logics
				#region UI logics Requirements_OR_to_V10_MailingAddress
				// Appends an asterisk to each label whose field the record requires; IsValidData
				// enforces the same Require flags.
				if (familyAddress.RequireCity) {
					CityLabel.Text = Resx.AppResources.City + " *";
					CityLabel1.Text = Resx.AppResources.City + " *";
				}
				if (familyAddress.RequireCounty) {
					CountyLabel.Text = Resx.AppResources.County + " *";
					CountyLabel1.Text = Resx.AppResources.County + " *";
				}
				if (familyAddress.RequireHouseNumber) {
					HouseLabel.Text = Resx.AppResources.House + " *";
					HouseLabel1.Text = Resx.AppResources.House + " *";
				}
				if (familyAddress.RequireState) {
					StateLabel.Text = Resx.AppResources.State + " *";
					StateLabel1.Text = Resx.AppResources.State + " *";
				}
				if (familyAddress.RequireStreet) {
					StreetLabel.Text = Resx.AppResources.Street + " *";
					StreetLabel1.Text = Resx.AppResources.Street + " *";
				}
				if (familyAddress.RequireStreetType) {
					StreetTypeLabel.Text = Resx.AppResources.StreetType + " *";
					StreetTypeLabel1.Text = Resx.AppResources.StreetType + " *";
				}
				if (familyAddress.RequireZipCode) {
					ZipLabel.Text = Resx.AppResources.ZipCode + " *";
					ZipLabel1.Text = Resx.AppResources.ZipCode + " *";
				}
				#endregion Requirements_OR_to_V10_MailingAddress
				#region Right Side Address data bind
				// Binds the right row a second time; LastOrDefault returns the same object as
				// above.
				addressData_right = familyAddress.OnlineRegistrationHouseholdAddressesDetail.LastOrDefault();
				ContainerStackright.BindingContext = addressData_right;

				// Street Directions dropdown population
				var streetDirectionLookUpEmptyRow = StreetDirectionLookUp.Where(o => o.Code == addressData_right.DirectionNew).FirstOrDefault();
				StreetDirectionPicker1.SelectedItem = streetDirectionLookUpEmptyRow;

				// Street Types dropdown population
				var streetType = StreetTypeLookup.Where(o => o.Code == addressData_left.StreetTypeNew).FirstOrDefault();
				StreetTypePicker.SelectedItem = streetType;
				var streetType1 = StreetTypeLookup.Where(o => o.Code == addressData_right.StreetTypeNew).FirstOrDefault();
				StreetTypePicker1.SelectedItem = streetType1;
				// State dropdown population   
				var objState = StateLookUp.Where(o => o.Id == addressData_left.StateNew).FirstOrDefault();
				StatePicker.SelectedItem = objState;
				var objState1 = StateLookUp.Where(o => o.Id == addressData_right.StateNew).FirstOrDefault();
				StatePicker1.SelectedItem = objState1;

				var country = CountyLookup.Where(o => o.Code == addressData_left.CountryNew).FirstOrDefault();
				CountyPicker.SelectedItem = country;
				var country1 = CountyLookup.Where(o => o.Code == addressData_right.CountryNew).FirstOrDefault();
				CountyPicker1.SelectedItem = country1;

				var directionNew = StreetDirectionLookUp.Where(o => o.Code == addressData_left.DirectionNew).FirstOrDefault();
				StreetDirectionPicker.SelectedItem = directionNew;
				// Set value to city from V10 textbox
				addressData_right.POBoxAddressCityNew = addressData_right.CityNew;
				Zip1.IsVisible = false;
				addressData_left.POBoxAddressCityNew = addressData_left.CityNew;

				// Calls the handlers by hand with null arguments to set row visibility and
				// required markers for the loaded data. InitialLoad is still true, so nothing is
				// marked dirty and the right side is not blanked.
				SameAsPrimaryResidence_Toggled(null, null);
				POBoxLeft_TextChanged(null, null);
				POBoxRight_TextChanged(null, null);
				#endregion Right Side Address Data bind
				#endregion V10 UI Logics
			} else {
				#region Version 7.4 UI Logics
				// The earlier layout uses the single zip entry, so the two-part zip stacks and
				// their label are hidden.
				StackV10Zip1.IsVisible = false;
				ZipLabelv10.IsVisible = false;
				StackV10Zip.IsVisible = false;
				ZipLabelv10.IsVisible = false;
				#region Left Side Address Data bind
				StatePicker.IsVisible = false;
				// Unlike the V10 branch, lookups here match on Id.
				var directionNew = StreetDirectionLookUp.Where(o => o.Id == addressData_left.DirectionNew).FirstOrDefault();
				StreetDirectionPicker.SelectedItem = directionNew;
				var streetType = StreetTypeLookup.Where(o => o.Id == addressData_left.StreetTypeNew).FirstOrDefault();
				StreetTypePicker.SelectedItem = streetType;
				// The language is set as an item on the row itself rather than as a picker
				// selection.
				addressData_left.LanguageSpokenAtHomeItem = LanguageSpokenLookUp.Where(o => o.Id == addressData_left.LanguageAtHomeNew).FirstOrDefault();
				// Send Mailings dropdown population 
				SendMailingPicker.SelectedIndex = 0;
				// Index 1, Spanish, is chosen only when the picker is shown and the row asks for
				// Spanish mailings; otherwise it stays at 0.
				if (SendMailingPicker.IsVisible && addressData_left.SendMailingsInSpanishNew) {
					SendMailingPicker.SelectedIndex = 1;
				}
				// The right container and its header are hidden when none of the six mailing
				// address fields is visible for Household Data.
				bool anySubFieldVisble = true;
				if (!this.FieldIsVisible("Household Data", "Mailing Address Line 1") &&
					!this.FieldIsVisible("Household Data", "Mailing Address Line 2") &&
					!this.FieldIsVisible("Household Data", "Mailing Address Line 3") &&
					!this.FieldIsVisible("Household Data", "Mailing Address City") &&
					!this.FieldIsVisible("Household Data", "Mailing Address State") &&
					!this.FieldIsVisible("Household Data", "Mailing Address Zip")) {
					anySubFieldVisble = false;
				}
				ContainerStackright.IsVisible = anySubFieldVisble;
				Header2_Line2.IsVisible = anySubFieldVisble;
				#endregion Left Side Address data bind
				#endregion Version 7.4 UI Logics
			}
			InitialLoad = false;
		}
		/// <summary>
		/// Any picker change after load marks the form dirty. For the mailing language picker, it
		/// also sets SendMailingsInSpanishNew from the index and tints the picker orange when that
		/// differs from the loaded value. Exceptions are swallowed, including the one raised when
		/// the sender is not a Picker.
		/// </summary>
		void Picker_SelectedIndexChanged(object sender, EventArgs e) {
			try {
				if (InitialLoad == false) {
					IsDirty = true;
					// Send Mailings in Spanish
					if ((sender as Picker).Id == SendMailingPicker.Id) {
						if (SendMailingPicker.SelectedIndex == 0) {
							addressData_left.SendMailingsInSpanishNew = false;
						} else {
							addressData_left.SendMailingsInSpanishNew = true;
						}

						SendMailingPicker.BackgroundColor = (addressData_left.SendMailingsInSpanish == addressData_left.SendMailingsInSpanishNew ? Color.Transparent : IxroliaColors.IxroliaOrange);
					}
				}
			} catch (Exception ex) { }
		}
		/// <summary>
		/// Shows the right-side rows when Unlisted is off and collapses them when it is on. Only
		/// rows whose label is visible are touched, so fields hidden by configuration stay hidden.
		/// </summary>
		void SameAsPrimaryResidence_Toggled(System.Object sender, System.EventArgs e) {
			if (!InitialLoad) {
				IsDirty = true;
			}
			var hideRow = new GridLength(0);
			var hideRowview = false;
			// Unlisted off gives Auto row height with visible entries; Unlisted on leaves height 0
			// with hidden entries.
			if (!Unlisted.IsToggled) {
				hideRow = GridLength.Auto;
				hideRowview = true;
			}
			if (Globals.DistrictLogin.V10) {
				#region Blank out the Mailing Address Fields that correspond to a hidden "checkbox-controlled" residential Address field
				// After load, showing the rows clears every right-side value, old and new alike,
				// and deselects the right-side pickers.
				if (hideRowview && !InitialLoad) {
					addressData_right.POBox = string.Empty;
					addressData_right.POBoxNew = string.Empty;
					addressData_right.HouseNumber = string.Empty;
					addressData_right.HouseNumberNew = string.Empty;
					addressData_right.Direction = string.Empty;
					addressData_right.DirectionNew = string.Empty;
					addressData_right.StreetName = string.Empty;
					addressData_right.StreetNameNew = string.Empty;
					addressData_right.StreetType = string.Empty;
					addressData_right.StreetTypeNew = string.Empty;
					addressData_right.ApartmentNumber = string.Empty;
					addressData_right.ApartmentNumberNew = string.Empty;
					addressData_right.City = string.Empty;
					addressData_right.CityNew = string.Empty;
					addressData_right.State = string.Empty;
					addressData_right.StateNew = string.Empty;
					StatePicker1.SelectedIndex = -1;
					StreetTypePicker1.SelectedIndex = -1;
					CountyPicker1.SelectedIndex = -1;
					StreetDirectionPicker1.SelectedIndex = -1;
					addressData_right.ZipCode = string.Empty;
					addressData_right.ZipCodeNew = string.Empty;
					addressData_right.ZipCode2 = string.Empty;
					addressData_right.ZipCode2New = string.Empty;
					addressData_right.Country = string.Empty;
					addressData_right.CountryNew = string.Empty;
					addressData_right.HomePhone1New = string.Empty;
					addressData_right.HomePhone2New = string.Empty;
					addressData_right.LanguageAtHomeNew = "0";
					addressData_right.POBoxAddressLine1New = string.Empty;
					addressData_right.POBoxAddressLine2New = string.Empty;
					addressData_right.POBoxAddressLine3New = string.Empty;
					addressData_right.POBoxAddressCityNew = string.Empty;
					addressData_right.POBoxAddressStateNew = string.Empty;
					addressData_right.POBoxAddressZipNew = string.Empty;
				}
				#endregion Blank out the Mailing Address Fields that correspond to a hidden "checkbox-controlled" residential Address field

				#region Resize V10 Right Side UI controls
				if (POBoxLabel1.IsVisible) {
					rowPOBox1.Height = hideRow; POBox1.IsVisible = hideRowview;
				}
				if (HouseLabel1.IsVisible) {
					rowHouse1.Height = hideRow; HouseNo1.IsVisible = hideRowview;
				}
				if (StreetDirectionLabel1.IsVisible) {
					rowDirection1.Height = hideRow; StreetDirectionPicker1.IsVisible = hideRowview;
				}
				if (StreetLabel1.IsVisible) {
					rowStreet1.Height = hideRow; Street1.IsVisible = hideRowview;
				}
				if (StreetTypeLabel1.IsVisible) {
					rowStreetType1.Height = hideRow; StreetTypePicker1.IsVisible = hideRowview;
				}
				if (AptLotLabel1.IsVisible) {
					rowAptLot1.Height = hideRow; AptLot1.IsVisible = hideRowview;
				}
				if (CityLabel1.IsVisible) {
					rowCity1.Height = hideRow; City1.IsVisible = hideRowview;
				}
				if (StateLabel1.IsVisible) {
					rowState1.Height = hideRow; State1.IsVisible = hideRowview; StatePicker1.IsVisible = hideRowview;
				}
				if (ZipLabel1.IsVisible) {
					rowZip1.Height = hideRow;
					StackV10Zip1.IsVisible = hideRowview; Zip1v10.IsVisible = hideRowview; ZipSeparator1v10.IsVisible = hideRowview; Zip41v10.IsVisible = hideRowview;
					// A hidden zip stack also gets zero width, so it takes no horizontal space.
					if (!StackV10Zip1.IsVisible) {
						StackV10Zip1.WidthRequest = 0;
					}
				}
				if (CountyLabel1.IsVisible) {
					rowCounty1.Height = hideRow; CountyPicker1.IsVisible = hideRowview;
				}
				#endregion Resize V10 Right Side UI controls
			} else if (!Globals.DistrictLogin.V10) {
				#region Resize Right Side UI controls
				// Earlier layout: the right side holds three mailing address lines, city, state
				// and a single zip.
				if (AddressLine1Label.IsVisible) {
					rowAddressLine1.Height = hideRow; AddressLine1.IsVisible = hideRowview;
				}
				if (AddressLine2Label.IsVisible) {
					rowAddressLine2.Height = hideRow; AddressLine2.IsVisible = hideRowview;
				}
				if (AddressLine3Label.IsVisible) {
					rowAddressLine3.Height = hideRow; AddressLine3.IsVisible = hideRowview;
				}
				if (CityLabel1.IsVisible) {
					rowCity1.Height = hideRow; City1.IsVisible = hideRowview;
				}
				if (StateLabel1.IsVisible) {
					rowState1.Height = hideRow; State1.IsVisible = hideRowview;
				}
				if (ZipLabel1.IsVisible) {
					Zip1.IsVisible = hideRowview;
					rowZip1.Height = hideRow;
				}
				#endregion Resize Right Side UI controls

			}
		}
		/// <summary>
		/// Marks the form dirty only after load; the save buttons read the box's checked value
		/// themselves.
		/// </summary>
		void CheckBox_CheckedChanged(System.Object sender, Xamarin.Forms.CheckedChangedEventArgs e) {
			Utilities.DebugTrace("CheckBox_CheckedChanged");
			try {
				if (!InitialLoad) {
					IsDirty = true;
				}
			} catch (Exception ex) { }

		}
		/// <summary>
		/// Saves in place, with the agree box as the completion mark, and stays on the page
		/// whatever the result.
		/// </summary>
		async void SaveFormClicked(object sender, EventArgs e) {
			Utilities.DebugTrace("PreviousDataItemButtonClicked");
			await SaveData(cBoxIAgree.IsChecked);
		}
		async void NextButtonClicked(object sender, EventArgs e) {
			Utilities.DebugTrace("NextButtonClicked");
			if (await SaveData(cBoxIAgree.IsChecked)) {
				// Finds this form's Sequence in the packet by Id and screen name, then opens the
				// screen for the next step; step 3, for example, asks
				// Utilities.OnlineRegistrationNavigate for step 4.
				var currentstep = Globals.ORUserPackets.OnlineRegistrationForms.Where(o => o.Id == Globals.ORCurrentWorkingFormId && o.ScreenName == Globals.ORCurrentWorkingFormName).FirstOrDefault().Sequence;
				var screenName = Utilities.OnlineRegistrationNavigate(currentstep + 1);
				await RedirectToNextPrevious(screenName);
			}
		}
		async void ReturnToListClicked(object sender, EventArgs e) {
			Utilities.DebugTrace("ReturnToListClicked");
			if (await SaveData(cBoxIAgree.IsChecked)) {
				// The empty name falls to the default case, which opens the form list.
				await RedirectToNextPrevious(string.Empty);
			}
		}
		async void PreviousButtonClicked(object sender, EventArgs e) {
			Utilities.DebugTrace("PreviousButtonClicked");
			// The previous arrow counts as disabled unless its icon is black.
			if (LeftMetarialIcon.TextColor != Color.Black)
				return;
			if (await SaveData(cBoxIAgree.IsChecked)) {
				var currentstep = Globals.ORUserPackets.OnlineRegistrationForms.Where(o => o.Id == Globals.ORCurrentWorkingFormId && o.ScreenName == Globals.ORCurrentWorkingFormName).FirstOrDefault().Sequence;
				var screenName = Utilities.OnlineRegistrationNavigate(currentstep - 1);
				// Passing true keeps an unmatched name for the previous step from opening the form
				// list.
				await RedirectToNextPrevious(screenName, true);
			}
		}
		async void ResetButton_Tapped(object sender, EventArgs e) {
			Utilities.DebugTrace("ResetButton_Tapped");
			// IsPageBusy is held for the whole reset, so SaveData and a second reset skip their
			// work meanwhile; it is released on cancel, on success and after a caught failure.
			if (IsPageBusy == false) {// One http call is going on, then can't be move to next one
				IsPageBusy = true;
				if (!Globals.ORUserPackets.Status) {
					if (await DisplayAlert(Resx.AppResources.Warning, Resx.AppResources.ORWarningMessage, "OK", Resx.AppResources.Cancel)) {
						try {
							#region On Iam Agree click
							UserDialogs.Instance.ShowLoading();
							await Globals.SisService.DeleteOnlineRegistrationHouseholdAddressData(Globals.ORCurrentWorkingFormId);
							// Raised before binding again, so handlers fired while the controls
							// refill don't mark the form dirty or blank the right side.
							InitialLoad = true;
							SendMailingPicker.BackgroundColor = Color.Transparent;
							await BindDataToPage();
							// Picks up the status from the freshly loaded record, and IsDirty is
							// then cleared because the page matches the stored data.
							cBoxIAgree.IsChecked = familyAddress.Status;// update the status into form local copy
							IsDirty = false;
							InitialLoad = false;
							UserDialogs.Instance.HideLoading();
							#endregion On Iam Agree click
						} catch (Exception ex) {
							// On failure, InitialLoad is lowered again so later edits still count
							// as changes.
							InitialLoad = false;
							UserDialogs.Instance.HideLoading();
							await DisplayAlert(Resx.AppResources.Warning, ex.Message, "OK");
						}
					}
				}
				IsPageBusy = false;
			}
		}
		/// <summary>
		/// Opens the page for a known screen name as a modal. "health/medical" opens nothing. Any
		/// other name sets Globals.NavigationCode to 1 and opens the form list, unless
		/// IgnoreRedirectToList is true.
		/// </summary>
		public async Task RedirectToNextPrevious(string className, bool IgnoreRedirectToList = false) {
			switch (className) {
				case "OnlineRegHouseholdParentUpdate": await Navigation.PushModalAsync(new OnlineRegHouseholdParentUpdate()); break;
				case OnlineRegHouseholdAddressUpdate.className: await Navigation.PushModalAsync(new OnlineRegHouseholdAddressUpdate()); break;
				case "OnlineRegStudentInfoUpdate": await Navigation.PushModalAsync(new OnlineRegStudentInfoUpdate()); break;
				case "OnlineRegEmergencyContactUpdate": await Navigation.PushModalAsync(new OnlineRegEmergencyContactUpdate()); break;
				case "OnlineRegNonResidentParentUpdate": await Navigation.PushModalAsync(new OnlineRegNonResidentParentUpdate()); break;
				case "OnlineRegCustomForm": await Navigation.PushModalAsync(new OnlineRegCustomForm()); break;
				case "health/medical": break;
				default: if (!IgnoreRedirectToList) { Globals.NavigationCode = 1; await Navigation.PushModalAsync(new OnlineRegDataFormList()); } break;
			}
		}
	}
}
