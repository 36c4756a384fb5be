/*
 * Applies per-field display rules and fills the picker lookups for the student update page.
 * SetControlsState looks up each form field in Globals.FamilyDataFieldsList by FieldArea and field
 * name. It copies the matching entry's Visible flag to the control and its label, and its Editable
 * flag to the control; when no entry exists, it collapses the field's grid row only if the control
 * is already hidden. FillLookupData fetches lookup lists from Globals.SisService in concurrent
 * batches, keeps them in fields and assigns them as picker items. Address rules and address
 * lookups run only for V10 districts and cover both the primary-address controls and their mailing
 * copies with the "1" suffix.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using Student360Mobile.Models;

namespace Student360Mobile.Pages
{
    public partial class HouseholdParentsStudentInfoUpdate : ContentPage
    {
        /// <summary>
        /// MakePage calls this after FillLookupData and before bindDataToPage. Every block follows
        /// one pattern: the first list entry that matches both FieldArea and the name wins
        /// (FirstOrDefault), and a row's height is only ever set to zero here. A row collapsed on
        /// one run therefore stays collapsed when a later refresh runs this again.
        /// </summary>
        private void SetControlsState()
        {
            // Example with FieldArea "Student": an entry with FieldName "First Name", Visible true
            // and Editable false shows the name entry and its label, but the entry cannot be
            // edited.
            var stateList = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "First Name").FirstOrDefault();
            if (stateList != null)
            {
                // An entry with Visible false hides the control and label but leaves the row
                // height as it is, so the row keeps its space; only the no-entry path below
                // shrinks the row.
                FirstName.IsVisible = stateList.Visible;
                FirstNameLabel.IsVisible = stateList.Visible;
                FirstName.IsEnabled = stateList.Editable;
            }
            else
            {
                // With no entry, the control keeps the visibility it already has from the XAML,
                // and only a hidden control gets its row squeezed to zero height.
                if (!FirstName.IsVisible)
                    rowFirstName.Height = 0;
            }
            stateList = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "Last Name").FirstOrDefault();
            if (stateList != null)
            {
                LastName.IsVisible = stateList.Visible;
                LastNameLabel.IsVisible = stateList.Visible;
                LastName.IsEnabled = stateList.Editable;
            }
            else
            {
                if (!LastName.IsVisible)
                    rowLastName.Height = 0;
            }
            stateList = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "Middle Name").FirstOrDefault();
            if (stateList != null)
            {
                MiddleName.IsVisible = stateList.Visible;
                MiddleNameLabel.IsVisible = stateList.Visible;
                MiddleName.IsEnabled = stateList.Editable;
            }
            else
            {
                if (!MiddleName.IsVisible)
                    rowMiddleName.Height = 0;
            }
            stateList = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "Birth Date").FirstOrDefault();
            if (stateList != null)
            {
                BirthDate.IsVisible = stateList.Visible;
                BirthDateLabel.IsVisible = stateList.Visible;
                BirthDate.IsEnabled = stateList.Editable;
            }
            else
            {
                if (!BirthDate.IsVisible)
                    rowBirthDate.Height = 0;
            }
            stateList = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "Gender").FirstOrDefault();
            if (stateList != null)
            {
                GenderPicker.IsVisible = stateList.Visible;
                GenderLabel.IsVisible = stateList.Visible;
                GenderPicker.IsEnabled = stateList.Editable;
            }
            else
            {
                if (!GenderPicker.IsVisible)
                    rowGender.Height = 0;
            }
            stateList = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "CellPhone").FirstOrDefault();
            if (stateList != null)
            {
                PhoneCell.IsVisible = stateList.Visible;
                PhoneCellLabel.IsVisible = stateList.Visible;
                PhoneCell.IsEnabled = stateList.Editable;
            }
            else
            {
                if (!PhoneCell.IsVisible)
                    rowPhoneCell.Height = 0;
            }

            // Either name matches; if the list holds both, whichever comes first in list order
            // decides.
            stateList = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && (o.FieldName == "Email Address" || o.FieldName == "Email")).FirstOrDefault();
            if (stateList != null)
            {
                Email.IsVisible = stateList.Visible;
                EmailLabel.IsVisible = stateList.Visible;
                Email.IsEnabled = stateList.Editable;
            }
            else
            {
                if (!Email.IsVisible)
                    rowEmail.Height = 0;
            }
            stateList = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && (o.FieldName == "LivesWith" || o.FieldName == "Lives With")).FirstOrDefault();
            if (stateList != null)
            {
                LivesWithPicker.IsVisible = stateList.Visible;
                LivesWithLabel.IsVisible = stateList.Visible;
                LivesWithPicker.IsEnabled = stateList.Editable;
            }
            else
            {
                if (!LivesWithPicker.IsVisible)
                    rowLivesWith.Height = 0;
            }
            stateList = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "Ethnicity").FirstOrDefault();

            if (stateList != null)
            {
                EthnicityPicker.IsVisible = stateList.Visible;
                EthnicityLabel.IsVisible = stateList.Visible;
                EthnicityPicker.IsEnabled = stateList.Editable;
            }
            else
            {
                if (!EthnicityPicker.IsVisible)
                    rowEthnicity.Height = 0;
            }
            // Race choices live in a stack rather than in a single control, so only the stack's
            // visibility is set here.
            stateList = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "Race").FirstOrDefault();
            if (stateList != null)
            {
                RaceStack.IsVisible = stateList.Visible;
                // The Editable and Visible flags are stored for the binding step that runs after
                // this method, rather than being applied to individual race controls now.
                blnRaceEnabled = stateList.Editable;
                blnRaceVisible = stateList.Visible;

            }
            else
            {
                if (!RaceStack.IsVisible)
                    rowRace.Height = 0;
            }
            // Address fields get rules only for V10 districts; otherwise the address controls keep
            // their XAML state, and the constructor has already hidden the address stacks.
            if (Globals.DistrictLogin.V10)
            {
                stateList = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "House Number").FirstOrDefault();
                if (stateList != null)
                {
                    // One entry drives both the primary control and its mailing copy, so an entry
                    // always shows, hides, locks or unlocks the two addresses together.
                    HouseNo.IsVisible = stateList.Visible;
                    HouseLabel.IsVisible = stateList.Visible;
                    HouseNo.IsEnabled = stateList.Editable;
                    HouseNo1.IsVisible = stateList.Visible;
                    HouseLabel1.IsVisible = stateList.Visible;
                    HouseNo1.IsEnabled = stateList.Editable;


                }
                else
                {
                    // For house number, direction, street, street type and apartment, each row
                    // collapses on its own control's visibility.
                    if (!HouseNo.IsVisible)
                        rowHouse.Height = 0;
                    if (!HouseNo1.IsVisible)
                        rowHouse1.Height = 0;
                }
                stateList = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "Direction").FirstOrDefault();
                if (stateList != null)
                {
                    StreetDirectionPicker.IsVisible = stateList.Visible;
                    StreetDirectionLabel.IsVisible = stateList.Visible;
                    StreetDirectionPicker.IsEnabled = stateList.Editable;
                    StreetDirectionPicker1.IsVisible = stateList.Visible;
                    StreetDirectionLabel1.IsVisible = stateList.Visible;
                    StreetDirectionPicker1.IsEnabled = stateList.Editable;


                }
                else
                {
                    if (!StreetDirectionPicker.IsVisible)
                        rowDirection.Height = 0;
                    if (!StreetDirectionPicker1.IsVisible)
                        rowDirection1.Height = 0;
                }
                stateList = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && (o.FieldName == "Street Name" || o.FieldName == "Street")).FirstOrDefault();
                if (stateList != null)
                {
                    Street.IsVisible = stateList.Visible;
                    StreetLabel.IsVisible = stateList.Visible;
                    Street.IsEnabled = stateList.Editable;
                    Street1.IsVisible = stateList.Visible;
                    StreetLabel1.IsVisible = stateList.Visible;
                    Street1.IsEnabled = stateList.Editable;
                }
                else
                {
                    if (!Street.IsVisible)
                        rowStreet.Height = 0;
                    if (!Street1.IsVisible)
                        rowStreet1.Height = 0;
                }
                stateList = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "Street Type").FirstOrDefault();
                if (stateList != null)
                {
                    StreetTypePicker.IsVisible = stateList.Visible;
                    StreetTypeLabel.IsVisible = stateList.Visible;
                    StreetTypePicker.IsEnabled = stateList.Editable;
                    StreetTypePicker1.IsVisible = stateList.Visible;
                    StreetTypeLabel1.IsVisible = stateList.Visible;
                    StreetTypePicker1.IsEnabled = stateList.Editable;


                }
                else
                {
                    if (!StreetTypePicker.IsVisible)
                        rowStreetType.Height = 0;
                    if (!StreetTypePicker1.IsVisible)
                        rowStreetType1.Height = 0;
                }
                stateList = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && (o.FieldName == "Apartment Number" || o.FieldName == "Apt/Bldg")).FirstOrDefault();
                if (stateList != null)
                {
                    AptLot.IsVisible = stateList.Visible;
                    AptLotLabel.IsVisible = stateList.Visible;
                    AptLot.IsEnabled = stateList.Editable;
                    AptLot1.IsVisible = stateList.Visible;
                    AptLotLabel1.IsVisible = stateList.Visible;
                    AptLot1.IsEnabled = stateList.Editable;


                }
                else
                {
                    if (!AptLot.IsVisible)
                        rowAptLot.Height = 0;
                    if (!AptLot1.IsVisible)
                        rowAptLot1.Height = 0;
                }
                stateList = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "City").FirstOrDefault();
                if (stateList != null)
                {
                    City.IsVisible = stateList.Visible;
                    CityLabel.IsVisible = stateList.Visible;
                    City.IsEnabled = stateList.Editable;
                    City1.IsVisible = stateList.Visible;
                    CityLabel1.IsVisible = stateList.Visible;
                    City1.IsEnabled = stateList.Editable;
                }
                else
                {
                    // City, State, Zip and County differ from the street fields: both the primary
                    // and the mailing row collapse together, judged only by the primary control
                    // (for State, by StateLabel).
                    if (!City.IsVisible)
                    {
                        rowCity.Height = 0; ;
                        rowCity1.Height = 0;
                    }
                }
                stateList = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "State").FirstOrDefault();
                if (stateList != null)
                {
                    StateLabel.IsVisible = stateList.Visible;
                    StatePicker.IsVisible = stateList.Visible;
                    StatePicker.IsEnabled = stateList.Editable;
                    StateLabel1.IsVisible = stateList.Visible;
                    StatePicker1.IsVisible = stateList.Visible;
                    StatePicker1.IsEnabled = stateList.Editable;
                }
                else
                {
                    if (!StateLabel.IsVisible)
                    {
                        rowState.Height = 0; ;
                        rowState1.Height = 0;
                    }
                } 
                // The Zip Code entry sets the whole zip group on both addresses, including the
                // separators and the +4 entries.
                stateList = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "Zip Code").FirstOrDefault();
                if (stateList != null)
                {
                    Stackv10Zip.IsVisible = stateList.Visible;
                    Zipv10.IsVisible = stateList.Visible;
                    ZipLabel.IsVisible = stateList.Visible;
                    Zipv10.IsEnabled = stateList.Editable;
                    ZipSeparator.IsVisible = stateList.Visible;
                    Zip4v10.IsVisible = stateList.Visible;
                    Zip4v10.IsEnabled = stateList.Editable;
                    StackV10Zip1.IsVisible = stateList.Visible;
                    Zip1v10.IsVisible = stateList.Visible;
                    ZipLabel1.IsVisible = stateList.Visible;
                    Zip1v10.IsEnabled = stateList.Editable;
                    ZipSeparator1v10.IsVisible = stateList.Visible;
                    Zip41v10.IsVisible = stateList.Visible;
                    Zip41v10.IsEnabled = stateList.Editable;

                }
                else
                {
                    if (!ZipLabel.IsVisible)
                    {
                        rowZip.Height = 0;
                        rowZip1.Height = 0;
                    }
                }
                // This block may override the +4 parts set just above, so it must stay after the
                // Zip Code block. It has no else branch, so without a "Zip Code 2" entry the +4
                // parts keep what the Zip Code block gave them. Example: Zip Code visible and Zip
                // Code 2 with Visible false shows the five-digit boxes but hides both separators
                // and both +4 entries.
                stateList = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "Zip Code 2").FirstOrDefault();
                if (stateList != null)
                {
                    ZipSeparator.IsVisible = stateList.Visible;
                    Zip4v10.IsVisible = stateList.Visible;
                    Zip4v10.IsEnabled = stateList.Editable;
                    ZipSeparator1v10.IsVisible = stateList.Visible;
                    Zip41v10.IsVisible = stateList.Visible;
                    Zip41v10.IsEnabled = stateList.Editable;
                }

                stateList = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "County").FirstOrDefault();
                if (stateList != null)
                {
                    CountyPicker.IsVisible = stateList.Visible;
                    CountyLabel.IsVisible = stateList.Visible;
                    CountyPicker.IsEnabled = stateList.Editable;
                    CountyPicker1.IsVisible = stateList.Visible;
                    CountyLabel1.IsVisible = stateList.Visible;
                    CountyPicker1.IsEnabled = stateList.Editable;
                }
                else
                {
                    if (!CountyPicker.IsVisible)
                    {
                        rowCounty.Height = 0;
                        rowCounty1.Height = 0;
                    }
                }
                // This runs after the State block and touches only the mailing state controls. A
                // district can therefore show the state on the primary address while hiding or
                // locking it on the mailing address.
                stateList = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "Mailing Address State").FirstOrDefault();
                
                if (stateList != null)
                {
                   
                    StateLabel1.IsVisible = stateList.Visible;
                    StatePicker1.IsVisible = stateList.Visible;
                    StatePicker1.IsEnabled = stateList.Editable;
                }

                else
                {
                    // With no entry, rowState1 collapses if the mailing state label is hidden; the
                    // State block above may already have collapsed it.
                    if (!StateLabel1.IsVisible)
                        rowState1.Height = 0;
                }
                // The Mailing Address entry controls only the same-as-primary toggle row: the
                // stack, its label and the Unlisted switch. The mailing field rows themselves
                // follow the per-field entries above.
                stateList = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "Mailing Address").FirstOrDefault();
                if (stateList != null)
                {
                    StackToggleUseSame.IsVisible = stateList.Visible;
                    SameAsPrimaryLabel.IsVisible = stateList.Visible;
                    Unlisted.IsVisible = stateList.Visible;
                    Unlisted.IsEnabled = stateList.Editable;
                }
                else
                {
                    // With no entry, the mailing-address header row collapses only when the
                    // Unlisted switch is hidden.
                    if (!Unlisted.IsVisible)
                        rowHeader_MailingAddr.Height = 0;
                }
            }
        }
        private async Task FillLookupData()
        {
            // All four requests start before any of them is awaited, so they run at the same time.
            // If one fails, its exception comes out of the WhenAll await, and none of the lookup
            // fields below are assigned.
            var GenderTypesask = Globals.SisService.GetGenderTypeLookup();
            var EthnicityTypeTask = Globals.SisService.GetEthnicityTypeLookup();
            var RaceTypeTask = Globals.SisService.GetRaceTypeLookup();
            var LivesWithTask = Globals.SisService.GetLivesWithLookup();
            await Task.WhenAll(GenderTypesask, EthnicityTypeTask, RaceTypeTask, LivesWithTask);

            // The tasks have already completed by this point, so these awaits only unwrap the
            // results. RaceTypeLookUp is kept in its field but is not bound to a picker here.
            GenderTypesLookUp = await GenderTypesask;
            EthnicityTypeLookUp = await EthnicityTypeTask;
            RaceTypeLookUp = await RaceTypeTask;
            LivesWithLookUp = await LivesWithTask;

            if (Globals.DistrictLogin.V10)
            {
                // The second batch starts only after the first has finished. The arguments are
                // passed exactly as written.
                var StateTask = Globals.SisService.GetStateLookup("", true);
                var CountyTask = Globals.SisService.GetCountyLookup(false, "", true);
                var StreetDirectionTask = Globals.SisService.GetStreetDirectionLookup(false, "", true);
                var StreetTypeTask = Globals.SisService.GetStreetTypeLookup(false, "", true);

                await Task.WhenAll(StateTask, CountyTask, StreetDirectionTask, StreetTypeTask);

                StateCodeLookUp = await StateTask;
                
                CountyLookup = await CountyTask;
                StreetDirectionLookUp = await StreetDirectionTask;
                StreetTypeLookup = await StreetTypeTask;

                // The primary and mailing pickers share the same list instance as their
                // ItemsSource.
                StreetDirectionPicker.ItemsSource = StreetDirectionLookUp;
                StreetDirectionPicker1.ItemsSource = StreetDirectionLookUp;

                StreetTypePicker.ItemsSource = StreetTypeLookup;
                StreetTypePicker1.ItemsSource = StreetTypeLookup;

                StatePicker.ItemsSource = StateCodeLookUp;
                StatePicker1.ItemsSource = StateCodeLookUp;

                CountyPicker.ItemsSource = CountyLookup;
                CountyPicker1.ItemsSource = CountyLookup;
            }
            // These assignments come after the V10 block, so a failing V10 lookup leaves the
            // gender, lives-with and ethnicity pickers without items.
            GenderPicker.ItemsSource = GenderTypesLookUp;
            LivesWithPicker.ItemsSource = LivesWithLookUp;
            EthnicityPicker.ItemsSource = EthnicityTypeLookUp;
        }
    }



}
