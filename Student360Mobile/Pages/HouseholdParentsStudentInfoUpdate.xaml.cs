/*
 * Partial code-behind for a page where a parent edits one student's details, and in V10 districts
 * that student's primary and mailing addresses. bindDataToPage takes the student whose StudentId
 * matches from Globals.StudentInfo and binds the layouts to it. It sets each picker to the lookup
 * entry matching the pending "New" value, and it builds the race checkboxes when races are shown.
 * SaveData writes picker selections back into those "New" fields and calls SaveRace to pack the
 * chosen races. When the input is valid, it sends the whole StudentInfo object to
 * Globals.SisService and clears IsDirty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Student360Mobile.Resx;
using ImageCircle.Forms.Plugin.Abstractions;
using Acr.UserDialogs;
using Student360Mobile.CustomControls;
using System.Threading.Tasks;
using Student360Mobile.Models;

namespace Student360Mobile.Pages
{
    public partial class HouseholdParentsStudentInfoUpdate : ContentPage
    {
        /// <summary>
        /// Loads the student and fills the page: shared state first, then picker selections, then
        /// which labels are marked required, then the race checkboxes.
        /// </summary>
        private void bindDataToPage()
        {
            StudentInfo = Globals.StudentInfo;
            // The first detail whose StudentId matches becomes the record the page edits, and
            // every later binding and save goes through this object.
            StudentToDisplay = StudentInfo.ParentPortalDataUpdateStudentDetail.Where(o => o.StudentId == StudentId).FirstOrDefault();
            StudentInfoStack.BindingContext = StudentToDisplay;

            // Each picker selects the lookup entry whose Id equals the pending value; with no
            // match, FirstOrDefault yields null and the picker is left with no selection.
            GenderPicker.SelectedItem = GenderTypesLookUp.Where(o => o.Id == StudentToDisplay.GenderNew).FirstOrDefault() as LookUpData;
            EthnicityPicker.SelectedItem = EthnicityTypeLookUp.Where(o => o.Id == StudentToDisplay.EthnicityNew).FirstOrDefault() as LookUpData;
            LivesWithPicker.SelectedItem = LivesWithLookUp.Where(o => o.Id == StudentToDisplay.LivesWithNew).FirstOrDefault() as LookUpData;

            // V10 districts also show two address blocks, and each address field is marked
            // required only when the matching StudentInfo Require flag is set.
            if (Globals.DistrictLogin.V10)
            {
                // The address list is read by position, so index 0 is taken as the primary address
                // and index 1 as the mailing address, and the list needs at least two entries.
                PrimaryAddressData_V10 = StudentInfo.ParentPortalDataUpdateStudentDetail.Where(o => o.StudentId == StudentId).FirstOrDefault().ParentPortalDataUpdateStudentAddress.ToList()[0];
                PrimaryAddressStack_v10.BindingContext = PrimaryAddressData_V10;
                MailingAddressData_V10 = StudentInfo.ParentPortalDataUpdateStudentDetail.Where(o => o.StudentId == StudentId).FirstOrDefault().ParentPortalDataUpdateStudentAddress.ToList()[1];
                MailingAddressStack_v10.BindingContext = MailingAddressData_V10;
                // Direction, street type and county are matched to lookups by Code, while state is
                // matched by Id, which follows how SaveData writes each one back.
                StreetDirectionPicker.SelectedItem = StreetDirectionLookUp.Where(o => o.Code == PrimaryAddressData_V10.DirectionNew).FirstOrDefault() as LookUpData;
                StreetDirectionPicker1.SelectedItem = StreetDirectionLookUp.Where(o => o.Code == MailingAddressData_V10.DirectionNew).FirstOrDefault() as LookUpData;
                StreetTypePicker.SelectedItem = StreetTypeLookup.Where(o => o.Code == PrimaryAddressData_V10.StreetTypeNew).FirstOrDefault() as LookUpData;
                StreetTypePicker1.SelectedItem = StreetTypeLookup.Where(o => o.Code == MailingAddressData_V10.StreetTypeNew).FirstOrDefault() as LookUpData;
                StatePicker.SelectedItem = StateCodeLookUp.Where(o => o.Id == PrimaryAddressData_V10.StateNew).FirstOrDefault() as LookUpData;
                StatePicker1.SelectedItem = StateCodeLookUp.Where(o => o.Id == MailingAddressData_V10.StateNew).FirstOrDefault() as LookUpData;
                CountyPicker.SelectedItem = CountyLookup.Where(o => o.Code == PrimaryAddressData_V10.CountryNew).FirstOrDefault() as LookUpData;
                CountyPicker1.SelectedItem = CountyLookup.Where(o => o.Code == MailingAddressData_V10.CountryNew).FirstOrDefault() as LookUpData;

                if (StudentInfo.RequireCity)
                {
                    CityLabel.Text = AppResources.City + " *";
                    CityLabel1.Text = AppResources.City + " *";
                }
                if (StudentInfo.RequireHouseNumber)
                {
                    HouseLabel.Text = AppResources.House + " *";
                    HouseLabel1.Text = AppResources.House + " *";
                }
                if (StudentInfo.RequireStreet)
                {
                    StreetLabel.Text = AppResources.Street + " *";
                    StreetLabel1.Text = AppResources.Street + " *";
                }
                if (StudentInfo.RequireZipCode)
                {
                    ZipLabel.Text = AppResources.ZipCode + " *";
                    ZipLabel1.Text = AppResources.ZipCode + " *";
                }
                if (StudentInfo.RequireCounty)
                {
                    CountyLabel.Text = AppResources.County + " *";
                    CountyLabel1.Text = AppResources.County + " *";
                }
                if (StudentInfo.RequireStreetType)
                {
                    StreetTypeLabel.Text = AppResources.StreetType + " *";
                    StreetTypeLabel1.Text = AppResources.StreetType + " *";
                }
                if (StudentInfo.RequireState)
                {
                    StateLabel.Text = AppResources.State + " *";
                    StateLabel1.Text = AppResources.State + " *";
                }
            }
            else
            {
                // Outside V10, the name, ethnicity, gender and birth date labels are always marked
                // required with a trailing asterisk.
                FirstNameLabel.Text = AppResources.FirstName + " *";
                LastNameLabel.Text = AppResources.LastName + " *";
                EthnicityLabel.Text = AppResources.Ethnicity + " *";
                GenderLabel.Text = AppResources.Gender + " *";
                BirthDateLabel.Text = AppResources.BirthDate + " *";
            }

            // The race section is only built when races are visible, so RaceStack keeps its
            // earlier content otherwise.
            if (blnRaceVisible)
            {
                AddDynamicRaces();
            }
        }

        /// <summary>
        /// Rebuilds the race section as a two-column grid with the description on the left and a
        /// checkbox on the right, one row per lookup entry, using the loop counter as the row
        /// index.
        /// </summary>
        private void AddDynamicRaces()
        {
            Grid RaceBoxes = new Grid()
            {
                RowDefinitions = new RowDefinitionCollection()
                {
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions = new ColumnDefinitionCollection()
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto },
                },
                RowSpacing = 0,
                ColumnSpacing = 0
            };

            // The stack is cleared first so repeated calls don't stack up duplicate race grids.
            RaceStack.Children.Clear();
            // Sorts the lookup list in place, which fixes the row order and also the ClassId each
            // checkbox receives.
            RaceTypeLookUp.Sort();
            int count = 0;
            foreach (LookUpData raceitem in RaceTypeLookUp)
            {
                RaceBoxes.Children.Add(new Label
                {
                    Text = raceitem.CodeDescription,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
                }, 0, count);

                bool ValueChecked = false;
                // The checkbox's starting state comes from the pending RaceNew values, not from
                // the saved Race values.
                ValueChecked = StudentToDisplay.RaceNew.Contains(raceitem.Id);
                // The box starts unchecked and only takes ValueChecked after its handler is
                // attached, so every pre-selected race raises CheckedChanged once during loading.
                var newRaceItem = new CheckBox
                {
                    ClassId = count.ToString(),
                    Margin = new Thickness(0, 0, 0, 0),
                    IsChecked = false,
                    IsEnabled = blnRaceEnabled,
                    IsVisible = blnRaceVisible
                };
                // Each handler captures its own raceitem, because a C# foreach variable is new on
                // each pass, so a box always reports its own race Id.
                newRaceItem.CheckedChanged += (sender, e) =>
                {
                    // Changes made while InitialLoad is set, such as the pre-selection above,
                    // don't mark the page as dirty.
                    if (!InitialLoad)
                        IsDirty = true;
                    // The box turns orange when its state differs from the saved Race list. For
                    // example, a race saved as selected but now unchecked is highlighted, and
                    // re-checking it clears the highlight.
                    if (((StudentToDisplay.Race.Contains(raceitem.Id) && !newRaceItem.IsChecked) || (!StudentToDisplay.Race.Contains(raceitem.Id) && newRaceItem.IsChecked)))
                        (sender as CheckBox).BackgroundColor = IxroliaColors.IxroliaOrange;
                    else
                        (sender as CheckBox).BackgroundColor = Color.Transparent;

                    // The race Id is forwarded so the shared handler knows which race changed.
                    Race_CheckedChange(sender, e, raceitem.Id);
                };
                RaceBoxes.Children.Add(newRaceItem, 1, count);
                // Setting the state here, after the handler exists, runs the highlight and
                // Race_CheckedChange for each race that starts out checked.
                newRaceItem.IsChecked = ValueChecked;

                count += 1;
            }

            // The heading is added before the grid, and since the stack was cleared it ends up at
            // the top.
            RaceStack.Children.Add(new Label
            {
                Text = AppResources.Race + " * ",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                FontAttributes = FontAttributes.Bold
            });
            RaceStack.Children.Add(RaceBoxes);
        }

        /// <summary>
        /// Copies picker selections into the pending fields, packs the races, and saves only if
        /// IsValidInput passes. Otherwise nothing is sent and IsDirty keeps its value.
        /// </summary>
        async Task SaveData()
        {
            // A picker value is copied back only when the pending value already differs from the
            // saved one. Otherwise the pending field keeps its value.
            if (StudentToDisplay.Gender != StudentToDisplay.GenderNew)
            {
                StudentToDisplay.GenderNew = (GenderPicker.SelectedItem as LookUpData).Id;
            }
            if (StudentToDisplay.LivesWith != StudentToDisplay.LivesWithNew)
            {
                StudentToDisplay.LivesWithNew = (LivesWithPicker.SelectedItem as LookUpData).Id;
            }
            if (StudentToDisplay.Ethnicity != StudentToDisplay.EthnicityNew)
            {
                StudentToDisplay.EthnicityNew = (EthnicityPicker.SelectedItem as LookUpData).Id;
            }
            // Races are packed before validation, so IsValidInput sees the final RaceNew slots.
            SaveRace();

            if (Globals.DistrictLogin.V10)
            {
                if (PrimaryAddressData_V10.Direction != PrimaryAddressData_V10.DirectionNew)
                {
                    PrimaryAddressData_V10.DirectionNew = (StreetDirectionPicker.SelectedItem as LookUpData).Code;
                }
                if (MailingAddressData_V10.Direction != MailingAddressData_V10.DirectionNew)
                {
                    MailingAddressData_V10.DirectionNew = (StreetDirectionPicker1.SelectedItem as LookUpData).Code;
                }
                if (PrimaryAddressData_V10.StreetType != PrimaryAddressData_V10.StreetTypeNew)
                {
                    PrimaryAddressData_V10.StreetTypeNew = (StreetTypePicker.SelectedItem as LookUpData).Code;
                }
                if (MailingAddressData_V10.StreetType != MailingAddressData_V10.StreetTypeNew)
                {
                    MailingAddressData_V10.StreetTypeNew = (StreetTypePicker1.SelectedItem as LookUpData).Code;
                }
                if (PrimaryAddressData_V10.State != PrimaryAddressData_V10.StateNew)
                {
                    PrimaryAddressData_V10.StateNew = (StatePicker.SelectedItem as LookUpData).Id;
                }
                if (MailingAddressData_V10.State != MailingAddressData_V10.StateNew)
                {
                    MailingAddressData_V10.StateNew = (StatePicker1.SelectedItem as LookUpData).Id;
                }
                if (PrimaryAddressData_V10.Country != PrimaryAddressData_V10.CountryNew)
                {
                    PrimaryAddressData_V10.CountryNew = (CountyPicker.SelectedItem as LookUpData).Code;
                }
                if (MailingAddressData_V10.Country != MailingAddressData_V10.CountryNew)
                {
                    MailingAddressData_V10.CountryNew = (CountyPicker1.SelectedItem as LookUpData).Code;
                }
                // With the toggle on, the mailing address becomes a copy of the primary one. This
                // runs after the per-field picker copies above, so any mailing picker values are
                // overwritten.
                if (Unlisted.IsToggled)
                {
                    MailingAddressData_V10.SameAsPrimaryResidence = true;
                    MailingAddressData_V10.POBoxNew = PrimaryAddressData_V10.POBoxNew;
                    MailingAddressData_V10.HouseNumberNew = PrimaryAddressData_V10.HouseNumberNew;
                    MailingAddressData_V10.DirectionNew = PrimaryAddressData_V10.DirectionNew;
                    MailingAddressData_V10.StreetNameNew = PrimaryAddressData_V10.StreetNameNew;
                    MailingAddressData_V10.StreetTypeNew = PrimaryAddressData_V10.StreetTypeNew;
                    MailingAddressData_V10.ApartmentNumberNew = PrimaryAddressData_V10.ApartmentNumberNew;
                    MailingAddressData_V10.CityNew = PrimaryAddressData_V10.CityNew;
                    MailingAddressData_V10.StateNew = PrimaryAddressData_V10.StateNew;
                    MailingAddressData_V10.ZipCodeNew = PrimaryAddressData_V10.ZipCodeNew;
                    MailingAddressData_V10.ZipCode2New = PrimaryAddressData_V10.ZipCode2New;
                    MailingAddressData_V10.CountryNew = PrimaryAddressData_V10.CountryNew;
                    MailingAddressData_V10.PhoneNew = PrimaryAddressData_V10.PhoneNew;
                }
            }
            // Validation is awaited before the loading indicator appears, so a failed check shows
            // no spinner and sends nothing.
            if (await IsValidInput())
            {
                UserDialogs.Instance.ShowLoading();
                // The whole StudentInfo object is sent, not just the displayed student, so edits
                // held in other entries of that object are sent too.
                await Globals.SisService.SaveParentPortalDataUpdateStudent(StudentInfo);
                IsDirty = false;
                UserDialogs.Instance.HideLoading();
            }
        }

        /// <summary>
        /// Moves the selected race values into the front slots of the fixed-size RaceNew list and
        /// fills the remaining slots with the blank race marker.
        /// </summary>
        void SaveRace()
        {
            // Skipped when races are read-only or hidden, so RaceNew then keeps its current
            // contents.
            if (blnRaceEnabled && RaceStack.IsVisible)
            {
                int y = 0;
                // The loop runs once per selected race, counting down from Count - 1 to 0, while y
                // counts up the slots being filled.
                int totalRaces = SelectedRacesNew.Count - 1;
                HashSet<string> removableRaces = new HashSet<string>();

                while (totalRaces >= 0)
                {
                    // Each pass writes whatever element Last() returns into the next slot and then
                    // removes it from the set. For example, with {A, B} and five slots, this gives
                    // RaceNew = [B, A, blank, blank, blank].
                    StudentToDisplay.RaceNew[y] = SelectedRacesNew.Last();
                    removableRaces.Add(SelectedRacesNew.Last());
                    SelectedRacesNew.Remove(StudentToDisplay.RaceNew[y]);
                    totalRaces -= 1;
                    y += 1;
                }
                // Slots after the last selected race are reset to StudentBlankRace, so races
                // deselected since the last save don't linger.
                for (int i = y; i < StudentToDisplay.RaceNew.Count(); i++)
                {
                    StudentToDisplay.RaceNew[i] = StudentInfo.StudentBlankRace;
                }
                // The drain emptied SelectedRacesNew, so it is replaced by a set holding the same
                // values, which leaves the selection intact for a later save.
                SelectedRacesNew = removableRaces;
            }
        }
    }
}
