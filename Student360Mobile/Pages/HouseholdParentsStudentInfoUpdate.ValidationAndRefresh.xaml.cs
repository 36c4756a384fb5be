/*
 * Checks the form before saving and reloads it from the server. IsValidInput first checks phone
 * and email formats and then the required fields. It paints each checked control red when it
 * fails, orange when its value differs from the original, and transparent when unchanged. It
 * returns false after an alert if anything failed. RefreshPageWithDB fetches the family's update
 * record, picks this page's student, rebuilds the page through MakePage and clears IsDirty,
 * keeping PageIsBusy set and a loading dialog up while it works.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Student360Mobile.Models;
using Student360Mobile.Resx;
using Student360Mobile.CustomControls;
using System.Dynamic;
using Acr.UserDialogs;

namespace Student360Mobile.Pages
{
	public partial class HouseholdParentsStudentInfoUpdate : ContentPage
	{
		/// <summary>
		/// Works in two phases. Format errors return early with their own message, so the
		/// required-field coloring below runs only once all formats pass.
		/// </summary>
		private async Task<bool> IsValidInput()
		{
			bool IsValid = true;
			string FieldMissing = "";

			// Only visible and enabled fields are checked, so a hidden or read-only phone or email
			// is never rejected.
			if (PhoneCell.IsVisible && PhoneCell.IsEnabled && !Utilities.PhoneValidation(PhoneCell.Text))
			{
				IsValid = false;
				PhoneCell.BackgroundColor = IxroliaColors.IxroliaRed;
				// Each failing label goes on its own line. Example: an invalid cell phone and an
				// invalid email produce IncorrectInput followed by "\n" plus the cell label and
				// "\n" plus the email label.
				FieldMissing += "\n" + PhoneCellLabel.Text;
			}
			if (Email.IsVisible && Email.IsEnabled && !Utilities.EmailValidation(Email.Text))
			{
				IsValid = false;
				Email.BackgroundColor = IxroliaColors.IxroliaRed;
				FieldMissing += "\n" + EmailLabel.Text;
			}
			if (Phone.IsVisible && Phone.IsEnabled && !Utilities.PhoneValidation(Phone.Text))
			{
				IsValid = false;
				Phone.BackgroundColor = IxroliaColors.IxroliaRed;
				FieldMissing += "\n" + PhoneLabel.Text;
			}
			if (Phone1.IsVisible && Phone1.IsEnabled && !Utilities.PhoneValidation(Phone1.Text))
			{
				IsValid = false;
				Phone1.BackgroundColor = IxroliaColors.IxroliaRed;
				FieldMissing += "\n" + PhoneLabel1.Text;
			}

			if (!IsValid)
			{
				await DisplayAlert(AppResources.Error, AppResources.IncorrectInput + FieldMissing, "OK");
				return IsValid;
			}

			// Work on V1.0
			// NOTE: To simplify, validate all required fields based on student PPDU instead of: *AddressIncomplete || RequireAddress1 || RequireAddress2
			//       This makes sure that if Home has empty field, even if Mail is filled all fields that are required will turn RED!
			if (Globals.DistrictLogin.V10)
			{
				// City
				if (City.IsVisible && StudentInfo.RequireCity && City.Text.Trim().Length == 0)
				{
					// The Require flags come from StudentInfo. Example: City visible, RequireCity
					// true and text "   " trims to length 0, so the field turns red and IsValid
					// becomes false. When text is present, the color compares the stored City with
					// CityNew, not with the control text.
					City.BackgroundColor = IxroliaColors.IxroliaRed;
					IsValid = false;
				}
				else if (City.IsVisible && PrimaryAddressData_V10.City == PrimaryAddressData_V10.CityNew)
					City.BackgroundColor = Color.Transparent;
				else if (City.IsVisible && PrimaryAddressData_V10.City != PrimaryAddressData_V10.CityNew)
					City.BackgroundColor = IxroliaColors.IxroliaOrange;


				// House number
				if (HouseNo.IsVisible && StudentInfo.RequireHouseNumber && HouseNo.Text.Trim().Length == 0)
				{
					HouseNo.BackgroundColor = IxroliaColors.IxroliaRed;
					IsValid = false;
				}
				else if (HouseNo.IsVisible && PrimaryAddressData_V10.HouseNumber == PrimaryAddressData_V10.HouseNumberNew)
					HouseNo.BackgroundColor = Color.Transparent;
				else if (HouseNo.IsVisible && PrimaryAddressData_V10.HouseNumber != PrimaryAddressData_V10.HouseNumberNew)
					HouseNo.BackgroundColor = IxroliaColors.IxroliaOrange;


				// Street
				if (Street.IsVisible && StudentInfo.RequireStreet && Street.Text.Trim().Length == 0)
				{
					Street.BackgroundColor = IxroliaColors.IxroliaRed;
					IsValid = false;
				}
				else if (Street.IsVisible && PrimaryAddressData_V10.StreetName == PrimaryAddressData_V10.StreetNameNew)
					Street.BackgroundColor = Color.Transparent;
				else if (Street.IsVisible && PrimaryAddressData_V10.StreetName != PrimaryAddressData_V10.StreetNameNew)
					Street.BackgroundColor = IxroliaColors.IxroliaOrange;


				// Zip code
				if (Zipv10.IsVisible && StudentInfo.RequireZipCode && Zipv10.Text.Trim().Length == 0)
				{
					Zipv10.BackgroundColor = IxroliaColors.IxroliaRed;
					IsValid = false;
				}
				else if (Zipv10.IsVisible && PrimaryAddressData_V10.ZipCode == PrimaryAddressData_V10.ZipCodeNew)
					Zipv10.BackgroundColor = Color.Transparent;
				else if (Zipv10.IsVisible && PrimaryAddressData_V10.ZipCode != PrimaryAddressData_V10.ZipCodeNew)
					Zipv10.BackgroundColor = IxroliaColors.IxroliaOrange;

				// Zip code 2
				if (Zip4v10.IsVisible && StudentInfo.RequireZipCode2 && Zip4v10.Text.Trim().Length == 0)
				{
					Zip4v10.BackgroundColor = IxroliaColors.IxroliaRed;
					IsValid = false;
				}
				else if (Zip4v10.IsVisible && PrimaryAddressData_V10.ZipCode2 == PrimaryAddressData_V10.ZipCode2New)
					Zip4v10.BackgroundColor = Color.Transparent;
				else if (Zip4v10.IsVisible && PrimaryAddressData_V10.ZipCode2 != PrimaryAddressData_V10.ZipCode2New)
					Zip4v10.BackgroundColor = IxroliaColors.IxroliaOrange;

				// County
				if (CountyPicker.IsVisible && StudentInfo.RequireCounty && (CountyPicker.SelectedItem as LookUpData).Code.ToString().Length == 0)
				{
					// County, street type and state read the picker's SelectedItem. County's
					// changed check uses Country and CountryNew, the same property the county
					// picker handler writes.
					CountyPicker.BackgroundColor = IxroliaColors.IxroliaRed;
					IsValid = false;
				}
				else if (CountyPicker.IsVisible && PrimaryAddressData_V10.Country == PrimaryAddressData_V10.CountryNew)
					CountyPicker.BackgroundColor = Color.Transparent;
				else if (CountyPicker.IsVisible && PrimaryAddressData_V10.Country != PrimaryAddressData_V10.CountryNew)
					CountyPicker.BackgroundColor = IxroliaColors.IxroliaOrange;


				// Street type
				if (StreetTypePicker.IsVisible && StudentInfo.RequireStreetType && (StreetTypePicker.SelectedItem as LookUpData).Code.ToString().Length == 0)
				{
					StreetTypePicker.BackgroundColor = IxroliaColors.IxroliaRed;
					IsValid = false;
				}
				else if (StreetTypePicker.IsVisible && PrimaryAddressData_V10.StreetType == PrimaryAddressData_V10.StreetTypeNew)
					StreetTypePicker.BackgroundColor = Color.Transparent;
				else if (StreetTypePicker.IsVisible && PrimaryAddressData_V10.StreetType != PrimaryAddressData_V10.StreetTypeNew)
					StreetTypePicker.BackgroundColor = IxroliaColors.IxroliaOrange;


				// State
				if (StatePicker.IsVisible && StudentInfo.RequireState && (StatePicker.SelectedItem as LookUpData).CodeDescription.Trim().Length == 0)
				{
					// For state, "empty" means a blank CodeDescription, whereas county and street
					// type test Code.
					StatePicker.BackgroundColor = IxroliaColors.IxroliaRed;
					IsValid = false;
				}
				else if (StatePicker.IsVisible && PrimaryAddressData_V10.State == PrimaryAddressData_V10.StateNew)
					StatePicker.BackgroundColor = Color.Transparent;
				else if (StatePicker.IsVisible && PrimaryAddressData_V10.State != PrimaryAddressData_V10.StateNew)
					StatePicker.BackgroundColor = IxroliaColors.IxroliaOrange;


				// Primary and Mailing unlisted is FALSE
				if (!Unlisted.IsToggled)
				{
					// City1
					if (City1.IsVisible && StudentInfo.RequireCity && City1.Text.Trim().Length == 0)
					{
						// Mailing fields are compared with the primary controls on screen rather
						// than with stored mailing data, so orange here means the mailing value
						// differs from the primary address. Only city, both zip parts and state
						// are checked for the mailing address.
						City1.BackgroundColor = IxroliaColors.IxroliaRed;
						IsValid = false;
					}
					else if (City1.IsVisible && City.Text == City1.Text)
						City1.BackgroundColor = Color.Transparent;
					else if (City1.IsVisible && City.Text != City1.Text)
						City1.BackgroundColor = IxroliaColors.IxroliaOrange;


					// Zip code 1
					if (Zip1v10.IsVisible && StudentInfo.RequireZipCode && Zip1v10.Text.Trim().Length == 0)
					{
						Zip1v10.BackgroundColor = IxroliaColors.IxroliaRed;
						IsValid = false;
					}
					else if (Zip1v10.IsVisible && Zip1v10.Text == Zipv10.Text)
						Zip1v10.BackgroundColor = Color.Transparent;
					else if (Zip1v10.IsVisible && Zip1v10.Text != Zipv10.Text)
						Zip1v10.BackgroundColor = IxroliaColors.IxroliaOrange;
					// Zip code 2
					if (Zip41v10.IsVisible && StudentInfo.RequireZipCode2 && Zip41v10.Text.Trim().Length == 0)
					{
						Zip41v10.BackgroundColor = IxroliaColors.IxroliaRed;
						IsValid = false;
					}
					else if (Zip41v10.IsVisible && Zip41v10.Text == Zip4v10.Text)
						Zip41v10.BackgroundColor = Color.Transparent;
					else if (Zip41v10.IsVisible && Zip41v10.Text != Zip4v10.Text)
						Zip41v10.BackgroundColor = IxroliaColors.IxroliaOrange;


					// State1
					if (StatePicker1.IsVisible && StudentInfo.RequireState && (StatePicker1.SelectedItem as LookUpData).CodeDescription.Trim().Length == 0)
					{
						// The branches after this one compare the SelectedItem objects. Both state
						// pickers share one ItemsSource list, so picking the same state in both
						// gives the same object and a transparent color.
						StatePicker1.BackgroundColor = IxroliaColors.IxroliaRed;
						IsValid = false;
					}
					else if (StatePicker1.IsVisible && StatePicker1.SelectedItem == StatePicker.SelectedItem)
						StatePicker1.BackgroundColor = Color.Transparent;
					else if (StatePicker1.IsVisible && StatePicker1.SelectedItem != StatePicker.SelectedItem)
						StatePicker1.BackgroundColor = IxroliaColors.IxroliaOrange;
				}
			}
			// All other districts
			else
			{
				// In non-V10 districts, first and last name are required whenever they are
				// visible, whatever their Editable state. Ethnicity and gender fail when their
				// CodeDescription is blank.
				if (FirstName.IsVisible && FirstName.Text.Trim().Length == 0)
				{
					FirstName.BackgroundColor = IxroliaColors.IxroliaRed;
					IsValid = false;
				}
				else if (FirstName.IsVisible && StudentToDisplay.FirstName == StudentToDisplay.FirstNameNew)
					FirstName.BackgroundColor = Color.Transparent;
				else if (FirstName.IsVisible && StudentToDisplay.FirstName != StudentToDisplay.FirstNameNew)
					FirstName.BackgroundColor = IxroliaColors.IxroliaOrange;


				if (LastName.IsVisible && LastName.Text.Trim().Length == 0)
				{
					LastName.BackgroundColor = IxroliaColors.IxroliaRed;
					IsValid = false;
				}
				else if (LastName.IsVisible && StudentToDisplay.LastName == StudentToDisplay.LastNameNew)
					LastName.BackgroundColor = Color.Transparent;
				else if (LastName.IsVisible && StudentToDisplay.LastName != StudentToDisplay.LastNameNew)
					LastName.BackgroundColor = IxroliaColors.IxroliaOrange;


				if (EthnicityPicker.IsVisible && (EthnicityPicker.SelectedItem as LookUpData).CodeDescription.Trim().Length == 0)
				{
					EthnicityPicker.BackgroundColor = IxroliaColors.IxroliaRed;
					IsValid = false;
				}
				else if (EthnicityPicker.IsVisible && StudentToDisplay.Ethnicity == StudentToDisplay.EthnicityNew)
					EthnicityPicker.BackgroundColor = Color.Transparent;
				else if (EthnicityPicker.IsVisible && StudentToDisplay.Ethnicity != StudentToDisplay.EthnicityNew)
					EthnicityPicker.BackgroundColor = IxroliaColors.IxroliaOrange;


				if (GenderPicker.IsVisible && (GenderPicker.SelectedItem as LookUpData).CodeDescription.Trim().Length == 0)
				{
					GenderPicker.BackgroundColor = IxroliaColors.IxroliaRed;
					IsValid = false;
				}
				else if (GenderPicker.IsVisible && StudentToDisplay.Gender == StudentToDisplay.GenderNew)
					GenderPicker.BackgroundColor = Color.Transparent;
				else if (GenderPicker.IsVisible && StudentToDisplay.Gender != StudentToDisplay.GenderNew)
					GenderPicker.BackgroundColor = IxroliaColors.IxroliaOrange;


				// Birth date has no required case; it only gets the changed or unchanged color.
				if (BirthDate.IsVisible && StudentToDisplay.BirthDate == StudentToDisplay.BirthDateNew)
					BirthDate.BackgroundColor = Color.Transparent;
				else if (BirthDate.IsVisible && StudentToDisplay.BirthDate != StudentToDisplay.BirthDateNew)
					BirthDate.BackgroundColor = IxroliaColors.IxroliaOrange;
			}

			// This message is RequiredRedField and, unlike the format phase, does not list the
			// failing fields.
			if (!IsValid)
				await DisplayAlert(AppResources.Error, AppResources.RequiredRedField, "OK");

			return IsValid;
		}

		private async Task RefreshPageWithDB()
		{
			// Setting PageIsBusy first blocks Save and Reset while loading; the finally block
			// clears it and hides the dialog even when a call throws.
			PageIsBusy = true;
			UserDialogs.Instance.ShowLoading();
			try
			{
			Task<ParentPortalDataUpdateStudentDTO> StudentInfoTask = Globals.SisService.GetParentPortalDataUpdateStudent(Globals.FamilyIdUHD);
			// WhenAll over a single task does the same as awaiting that task.
			await Task.WhenAll(StudentInfoTask);

			// Assigning the global is what the StudentInfo property reads.
			Globals.StudentInfo = await StudentInfoTask;
			// FirstOrDefault yields null when no detail row has this StudentId.
			StudentToDisplay = StudentInfo.ParentPortalDataUpdateStudentDetail.Where(o => o.StudentId == StudentId).FirstOrDefault();

			// MakePage loads the lookups, applies the field rules and binds the data, in that
			// order.
			await MakePage();

			// Cleared after binding, so picker and checkbox events raised while rebinding during a
			// reset do not leave the page dirty. It is skipped if anything above throws.
			IsDirty = false;
			}
			finally
			{
			UserDialogs.Instance.HideLoading();
			PageIsBusy = false;
			}
		}
	}
}
