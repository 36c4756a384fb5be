/*
 * Checks, builds and submits the new-student data from the add-student page. It first validates
 * the picker's current student, then selects and validates every other student in turn, stopping
 * at the first failure. It then turns each student detail into a FamilyRegistrationStudentDTO,
 * with the home address taken from address Sequence 0 and the mailing address from Sequence 1 or
 * copied from home. If the form is dirty, the server is asked for duplicates; with none found the
 * list is saved, the user packet is reloaded and the page either replaces the main page or closes.
 * The returned flag reports only the validation result.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;

using Forms9Patch;
using Xamarin.Forms;

using Student360Mobile.Models;
using Student360Mobile.ViewModels;

namespace Student360Mobile.Pages
{
    public partial class OnlineRegStudentAddV10 : ContentPage
    {
        private async Task<bool> SaveData()
        {
            Utilities.DebugTrace("SaveData");
            bool IsValid = true;
            // Remembered so the loop below skips the student already checked just before it.
            int OldIndex = DataItemPicker.SelectedIndex;

            // Work happens only when adding from UHD or when a packet is loaded with Status false;
            // otherwise nothing is validated or saved and the method returns true.
            if (Globals.ORAddNewStudentFromUHD || (Globals.ORUserPackets != null && Globals.ORUserPackets.Status == false))
            {
                var lookup = (LookUpData)DataItemPicker.SelectedItem;
                IsValid = await vm.IsValidData(lookup.Code);
                if (IsValid)
                {
                    var index = 0;
                    // Setting SelectedIndex raises DataItemPicker_SelectedIndexChanged, which
                    // passes that item's Code to vm.PickerItemChanged before it is validated.
                    // Example: three students, OldIndex 1: index 0 is selected and checked, 1 is
                    // skipped, then 2. If index 0 fails, the loop breaks and the picker stays on
                    // it, so the user sees the student that failed.
                    foreach (LookUpData lu in vm.DataItemPickerList)
                    {
                        if (IsValid)
                            if (OldIndex != index)
                            {
                                DataItemPicker.SelectedIndex = index;
                                IsValid = await vm.IsValidData(lu.Code);
                            }
                        if (!IsValid)
                            break;
                        index++;
                    }
                }

                if (IsValid)
                {
                    // The finally block below hides this on every exit from the try, including
                    // exceptions from the service calls.
                    Acr.UserDialogs.UserDialogs.Instance.ShowLoading();
                    try
                    {
                    var studentList = new List<FamilyRegistrationStudentDTO>();
                    // One DTO per student detail, in list order.
                    foreach (OnlineRegistrationStudentDetailDTO ord in vm.PageData.OnlineRegistrationStudentDetail)
                    {
                        var raceList = new List<string>();
                        // A "0" entry becomes an empty string and every other value is kept, so
                        // the array keeps the same length and positions. Example: ["1","0","3"]
                        // gives ["1","","3"].
                        foreach (string race in ord.RaceNew)
                        {
                            if (race != "0")
                                raceList.Add(race);
                            else
                                raceList.Add("");
                        }

                        // StudentId is the 1-based position within this batch (first student 1,
                        // second 2). BirthDate uses a two-digit year, so 5 March 2014 becomes
                        // "03/05/14". Home fields come from the Sequence 0 address;
                        // SameAsPrimaryResidence is read from the Sequence 1 address, where
                        // SameAsPrimaryResidence_Toggled stores it.
                        FamilyRegistrationStudentDTO frs = new FamilyRegistrationStudentDTO
                        {
                            StudentId = studentList.Count + 1,
                            ParentUserId = Globals.User.Id,
                            ParentMemberId = Globals.User.MemberId,
                            FirstName = ord.FirstNameNew,
                            MiddleName = ord.MiddleNameNew,
                            LastName = ord.LastNameNew ?? string.Empty,
                            StudentSuffix = ord.StudentSuffixNew.ToString() ?? string.Empty,
                            BirthDate = ord.BirthDateNew.ToString("MM/dd/yy"),
                            Ethnicity = ord.EthnicityNew ?? string.Empty,
                            Gender = ord.GenderNew ?? string.Empty,
                            Race = raceList.ToArray(),
                            SSN = string.Empty,
                            CellPhone = ord.CellPhoneNew ?? string.Empty,
                            Email = ord.EmailNew ?? string.Empty,
                            GradeLevel = ord.GradeLevelNew.ToString() ?? string.Empty,
                            LivesWith = ord.LivesWithNew ?? string.Empty,

                            HomeAddressType = string.Empty,
                            HomePOBOXNum = ord.OnlineRegistrationStudentAddress.Where(o => o.Sequence == 0).FirstOrDefault().POBoxNew ?? string.Empty,
                            HomeHouseNumber = ord.OnlineRegistrationStudentAddress.Where(o => o.Sequence == 0).FirstOrDefault().HouseNumberNew ?? string.Empty,
                            HomeDirection = ord.OnlineRegistrationStudentAddress.Where(o => o.Sequence == 0).FirstOrDefault().DirectionNew ?? string.Empty,
                            HomeStreet = ord.OnlineRegistrationStudentAddress.Where(o => o.Sequence == 0).FirstOrDefault().StreetNameNew ?? string.Empty,
                            HomeStreetType = ord.OnlineRegistrationStudentAddress.Where(o => o.Sequence == 0).FirstOrDefault().StreetTypeNew ?? string.Empty,
                            HomeAptBldNo = ord.OnlineRegistrationStudentAddress.Where(o => o.Sequence == 0).FirstOrDefault().ApartmentNumberNew ?? string.Empty,
                            HomeCity = ord.OnlineRegistrationStudentAddress.Where(o => o.Sequence == 0).FirstOrDefault().CityNew ?? string.Empty,
                            HomeState = ord.OnlineRegistrationStudentAddress.Where(o => o.Sequence == 0).FirstOrDefault().StateNew ?? string.Empty,
                            HomeZipCode = ord.OnlineRegistrationStudentAddress.Where(o => o.Sequence == 0).FirstOrDefault().ZipCodeNew ?? string.Empty,
                            HomeZipCode2 = ord.OnlineRegistrationStudentAddress.Where(o => o.Sequence == 0).FirstOrDefault().ZipCode2New ?? string.Empty,
                            HomeCounty = ord.OnlineRegistrationStudentAddress.Where(o => o.Sequence == 0).FirstOrDefault().CountryNew ?? string.Empty,
                            HomePhone = ord.OnlineRegistrationStudentAddress.Where(o => o.Sequence == 0).FirstOrDefault().PhoneNew ?? string.Empty,
                            SameAsPrimaryResidence = ord.OnlineRegistrationStudentAddress.Where(o => o.Sequence == 1).FirstOrDefault().SameAsPrimaryResidence
                        };

                        // The mailing address type is left empty when the mailing address matches
                        // home.
                        frs.MailingAddressType = frs.SameAsPrimaryResidence ? "" : "Preferred Mailing Address";
                        // Because ?? binds tighter than ?:, each mailing field is either its own
                        // Sequence 1 value, defaulted to empty, or a copy of the home value set
                        // above. With the switch on, every mailing field equals its home field.
                        frs.MailingPOBOXNum = !frs.SameAsPrimaryResidence ? ord.OnlineRegistrationStudentAddress.Where(o => o.Sequence == 1).FirstOrDefault().POBoxNew ?? string.Empty : frs.HomePOBOXNum;
                        frs.MailingHouseNumber = !frs.SameAsPrimaryResidence ? ord.OnlineRegistrationStudentAddress.Where(o => o.Sequence == 1).FirstOrDefault().HouseNumberNew ?? string.Empty : frs.HomeHouseNumber;
                        frs.MailingDirection = !frs.SameAsPrimaryResidence ? ord.OnlineRegistrationStudentAddress.Where(o => o.Sequence == 1).FirstOrDefault().DirectionNew ?? string.Empty : frs.HomeDirection;
                        frs.MailingStreet = !frs.SameAsPrimaryResidence ? ord.OnlineRegistrationStudentAddress.Where(o => o.Sequence == 1).FirstOrDefault().StreetNameNew ?? string.Empty : frs.HomeStreet;
                        frs.MailingStreetType = !frs.SameAsPrimaryResidence ? ord.OnlineRegistrationStudentAddress.Where(o => o.Sequence == 1).FirstOrDefault().StreetTypeNew ?? string.Empty : frs.HomeStreetType;
                        frs.MailingAptBldNo = !frs.SameAsPrimaryResidence ? ord.OnlineRegistrationStudentAddress.Where(o => o.Sequence == 1).FirstOrDefault().ApartmentNumberNew ?? string.Empty : frs.HomeAptBldNo;
                        frs.MailingCity = !frs.SameAsPrimaryResidence ? ord.OnlineRegistrationStudentAddress.Where(o => o.Sequence == 1).FirstOrDefault().CityNew ?? string.Empty : frs.HomeCity;
                        frs.MailingState = !frs.SameAsPrimaryResidence ? ord.OnlineRegistrationStudentAddress.Where(o => o.Sequence == 1).FirstOrDefault().StateNew ?? string.Empty : frs.HomeState;
                        frs.MailingZipCode = !frs.SameAsPrimaryResidence ? ord.OnlineRegistrationStudentAddress.Where(o => o.Sequence == 1).FirstOrDefault().ZipCodeNew ?? string.Empty : frs.HomeZipCode;
                        frs.MailingZipCode2 = !frs.SameAsPrimaryResidence ? ord.OnlineRegistrationStudentAddress.Where(o => o.Sequence == 1).FirstOrDefault().ZipCode2New ?? string.Empty : frs.HomeZipCode2;
                        frs.MailingCounty = !frs.SameAsPrimaryResidence ? ord.OnlineRegistrationStudentAddress.Where(o => o.Sequence == 1).FirstOrDefault().CountryNew ?? string.Empty : frs.HomeCounty;
                        frs.MailingPhone = !frs.SameAsPrimaryResidence ? ord.OnlineRegistrationStudentAddress.Where(o => o.Sequence == 1).FirstOrDefault().PhoneNew ?? string.Empty : frs.HomePhone;

                        studentList.Add(frs);
                    }

                    // Nothing is sent unless a change handler set IsDirty after loading; the
                    // method still returns true in that case.
                    if (vm.IsDirty)
                    {
                        if (Globals.ORAddNewStudentFromUHD || (Globals.ORUserPackets != null && Globals.ORUserPackets.Status == false))
                        {
                            IsBusy = true;
                            // The whole batch is checked at once; each returned string names one
                            // match and is listed in the alert below.
                            List<string> duplDataFound = await Globals.SisService.StudentAlreadyExist(studentList);
                            if (duplDataFound.Count == 0)
                            {
                                string yearID = "";
                                int selectedAYId = 0;
                                // In the packet case the year comes from the packet's
                                // YearDescription and the id from SelectedYear; when adding from
                                // UHD, both come from the UHD year.
                                if (!Globals.ORAddNewStudentFromUHD)
                                {
                                    yearID = Globals.ORUserPackets.YearDescription;
                                    selectedAYId = Globals.SelectedYear.Id;
                                }
                                else
                                {
                                    yearID = Globals.ORAddNewStudentFromUHDYearV10.AYIdentifier;
                                    selectedAYId = Globals.ORAddNewStudentFromUHDYearV10.Id;
                                }
                                await Globals.SisService.SaveFamilyRegistrationStudent(studentList, yearID);
                                // Waiting on the single task with WhenAll and then awaiting it
                                // only yields its result.
                                var UserPacketTask = Globals.SisService.GetOnlineRegistrationUserPacket(string.Empty, false, selectedAYId);
                                await Task.WhenAll(UserPacketTask);
                                Globals.ORUserPackets = await UserPacketTask;
                                // When adding from UHD, the student list and selected year are
                                // refreshed and the app's root page is replaced; in the packet
                                // case the modal page is closed instead.
                                if (Globals.ORAddNewStudentFromUHD)
                                {
                                    Globals.StudentList = await Globals.SisService.GetParentAssignedStudents(selectedAYId);
                                    Globals.SelectedYear = Globals.ORAddNewStudentFromUHDYearV10;
                                    Globals.NavigationCode = 99;
                                    Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                                    Application.Current.MainPage = new OnlineRegDataFormList();
                                }
                                else
                                {
                                    Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                                    Navigation.PopModalAsync();
                                }
                            }
                            else
                            {
                                // Example with two matches: the heading line, each returned string
                                // on its own line, a blank line, then the two advice lines.
                                string Msg = "student record already exists in our system for";
                                foreach (var obj in duplDataFound)
                                {
                                    Msg += "\n" + obj;
                                }
                                Msg += "\n" + "\n" + @"Addition of this student is not permitted.";
                                Msg += "\n" + @"Please contact the district if you have questions regarding how to proceed.";
                                // Hidden before the alert so the dialog is not covered; the page
                                // stays open so the entries can be changed.
                                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                                await DisplayAlert("Possible Duplicate Entry", Msg, "OK");
                            }
                        }
                    }
                    }
                    finally
                    {
                        Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                    }
                }
            }
            // Also covers the paths that never reach the try, such as the gate failing or a
            // validation failing.
            Acr.UserDialogs.UserDialogs.Instance.HideLoading();
            // False only when a validation check failed; duplicates, a clean form and a successful
            // save all return true.
            return IsValid;
        }
    }
}
