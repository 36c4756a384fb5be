/*
 * Decides whether an online-registration form field is enabled, for a binding whose parameter is
 * "area|field" and whose value is a parent number, a field value or a grade, depending on the
 * area. Each area branch rewrites the area and field into the names used by
 * Globals.FamilyDataFieldsList, and some branches return a fixed answer first, such as race slots
 * R1–R7 enabled by race count. Otherwise, while the user packet's Status is not true, the matching
 * FamilyDataFields record is found and one of its flags is returned, chosen by registration mode.
 * Any exception is traced and yields false.
 */
using System;
using System.Globalization;
using System.Linq;
using Student360Mobile.Models;
using Xamarin.Forms;

namespace Student360Mobile.Converters
{
    public class OnlineRegFieldsEnableConverter : IValueConverter
    {

        /// <summary>
        /// The parameter must be a string containing '|'. If it is null or has no '|', Split or the
        /// [1] index throws, and the outer catch returns false.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                string portalArea = ((string)parameter).Split('|')[0];
                // Set only in the non-V10 student branch, when the student id parses to a negative
                // number. It makes the final lookup return VisibleSelfRegistration.
                bool NewAdministratorRegistration = false;
                String FieldName = ((string)parameter).Split('|')[1];

                // Non-V10 parent fields live in numbered areas. For example, value 2 gives
                // "Household Parent 2", while registering a new family always uses parent 1.
                if (portalArea == "HouseholdParent")
                {
                    if (!Globals.DistrictLogin.V10)
                    {
                        if (Globals.RegisterNewFamily)
                        {
                            portalArea = "Household Parent 1";
                        }
                        else
                        {
                            // Unboxing requires value to be a boxed int. Any other type throws,
                            // which ends in false.
                            portalArea = "Household Parent " + ((int)value).ToString();
                        }
                    }
                    else
                    {
                        // With this flag set, the three name fields are disabled whatever the
                        // field list says.
                        if (Globals.ORDisableSelfFieldsOnForm)
                        {
                            if (FieldName == "First Name" || FieldName == "Last Name" || FieldName == "Middle Name")
                                return false;
                        }
                        portalArea = "Online Registration-Parent/Contact";
                        if (FieldName == "Email Address") FieldName = "Email";
                        if (FieldName == "Employer") FieldName = "Place of Work";
                    }
                }

                else if (portalArea == "Student" && Globals.DistrictLogin.V10)
                {
                    // V10 student fields are renamed to the labels stored under the "Online
                    // Registration-Student" area.
                    portalArea = "Online Registration-Student";
                    if (FieldName == "LivesWith") FieldName = "Lives With";//Lives With
                    if (FieldName == "CellPhone") FieldName = "Cell Phone";//Cell Phone
                    if (FieldName == "Email") FieldName = "Email Address";//Email Address
                    if (FieldName == "Apartment Number") FieldName = "Apt/Bldg";//ApartmentNumber
                    if (FieldName == "Suffix") FieldName = "Generation";//Generation
                    if (FieldName == "Birth Date") FieldName = "Birthdate";
                    if (FieldName == "Phone") FieldName = "Home Phone";//Home Phone
                    // While the packet Status is false, slot Rn is enabled only if the student's
                    // RaceList has at least n entries. For example, 3 races enable R1–R3 and
                    // disable R4–R7. This returns before the UHD check below, and a null ORStudent
                    // or RaceList throws, giving false.
                    if (Globals.ORUserPackets != null && !Globals.ORUserPackets.Status)
                    {
                        if (FieldName == "R1" || FieldName == "R2" || FieldName == "R3" || FieldName == "R4" || FieldName == "R5" || FieldName == "R6" || FieldName == "R7")
                        {
                            if ((FieldName == "R1" && Globals.ORStudent.RaceList.Count >= 1) || (FieldName == "R2" && Globals.ORStudent.RaceList.Count >= 2) ||
                                (FieldName == "R3" && Globals.ORStudent.RaceList.Count >= 3) || (FieldName == "R4" && Globals.ORStudent.RaceList.Count >= 4) ||
                                (FieldName == "R5" && Globals.ORStudent.RaceList.Count >= 5) || (FieldName == "R6" && Globals.ORStudent.RaceList.Count >= 6) || (FieldName == "R7" && Globals.ORStudent.RaceList.Count >= 7))
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }

                    // Reached for race slots only when the block above did not return. Adding a
                    // student from UHD then enables all seven slots.
                    if (Globals.ORAddNewStudentFromUHD && (FieldName == "R1" || FieldName == "R2" || FieldName == "R3" || FieldName == "R4" || FieldName == "R5" || FieldName == "R6" || FieldName == "R7"))
                    {
                        return true;
                    }

                }

                else if (portalArea == "Student" && !Globals.DistrictLogin.V10)
                {
                    // Round-trips the id through ToString and TryParse. A non-numeric id leaves
                    // the flag false, and errors such as a null id are swallowed here.
                    try
                    {
                        Int32 tmpVal;
                        if (Int32.TryParse(Globals.ORStudentFormStudentId.ToString(), out tmpVal))
                            NewAdministratorRegistration = tmpVal < 0 ? true : false;
                    }
                    catch (Exception ex)
                    {
                    }

                    if (FieldName == "Email Address") FieldName = "Email";
                    if (FieldName == "Suffixlbl") FieldName = "Suffix";

                    // RaceCount starts at 5. While Status is false, it takes the Race length of
                    // the first OnlineRegistrationStudentDetail. A non-empty
                    // FamilyRegistrationStudentList overrides that, so its first entry wins. For
                    // example, a length of 3 enables R1–R3 only.
                    if (FieldName == "R1" || FieldName == "R2" || FieldName == "R3" || FieldName == "R4" || FieldName == "R5" || FieldName == "R6" || FieldName == "R7")
                    {
                        var RaceCount = 5;
                        if (Globals.ORUserPackets != null && !Globals.ORUserPackets.Status && Globals.ORStudent != null && Globals.ORStudent.OnlineRegistrationStudentDetail != null && Globals.ORStudent.OnlineRegistrationStudentDetail.Any())
                        {
                            RaceCount = Globals.ORStudent.OnlineRegistrationStudentDetail.FirstOrDefault().Race.Length;
                        }

                        if (Globals.FamilyRegistrationStudentList != null && Globals.FamilyRegistrationStudentList.Any())
                        {
                            RaceCount = Globals.FamilyRegistrationStudentList.FirstOrDefault().Race.Length;
                        }

                        if ((FieldName == "R1" && RaceCount >= 1) || (FieldName == "R2" && RaceCount >= 2) ||
                            (FieldName == "R3" && RaceCount >= 3) || (FieldName == "R4" && RaceCount >= 4) ||
                            (FieldName == "R5" && RaceCount >= 5) || (FieldName == "R6" && RaceCount >= 6) || (FieldName == "R7" && RaceCount >= 7))
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }

                    }

                    // Relationship2 looks up the same data field as Relationship, but is disabled
                    // outright when the bound value is null or empty.
                    if (FieldName == "Relationship2")
                    {
                        FieldName = "Relationship";
                        if (value == null || String.IsNullOrEmpty(value.ToString()))
                        {
                            return false;
                        }
                    }

                    try
                    {
                        // A negative int value enables Grade while Status is false. A non-int
                        // value throws, the error is swallowed, and Grade falls through to the
                        // normal lookup.
                        if (Globals.ORUserPackets != null && !Globals.ORUserPackets.Status && (int)value < 0 && FieldName == "Grade")
                        {
                            return true;
                        }
                    }
                    catch (Exception GradeEx)
                    {

                    }
                }

                else if (portalArea == "HouseholdAddress" && !Globals.DistrictLogin.V10)
                {
                    // Non-V10 address fields sit under "Household Data", except the two mailing
                    // fields, which are moved to the nonresident area.
                    portalArea = "Household Data";

                    if (FieldName == "SendMailingsIn") FieldName = "Send mailings in Spanish";
                    if (FieldName == "Zip CodeV9") FieldName = "Zip Code";
                    if (FieldName == "Statelbl" || FieldName == "StateV9") FieldName = "State";
                    if (FieldName == "Request mailings" || FieldName == "Send mailings in Spanish")
                        portalArea = "Nonresident Data (Online Reg only)";

                    FamilyDataFields tmpFamilyDatafields = Globals.FamilyDataFieldsList.Where(o => o.Area == portalArea && o.FieldName == FieldName).FirstOrDefault();
                    // A found record returns its Visible flag here, whatever the registration
                    // mode. Without a record, the field falls through to the shared lookup below.
                    if (tmpFamilyDatafields != null && Globals.ORUserPackets != null && !Globals.ORUserPackets.Status)
                    {
                        return tmpFamilyDatafields.Visible;
                    }
                }
                else if (portalArea == "HouseholdAddress" && Globals.DistrictLogin.V10)
                {
                    portalArea = "Online Registration-Parent/Contact";
                    // These V10 address fields are always disabled, before any renaming.
                    if (FieldName == "House Numberlbl" || FieldName == "Street Typelbl" || FieldName == "State" || FieldName == "Zip CodeV9" || FieldName == "Home Telephone 1" || FieldName == "Home Telephone 2" || FieldName == "Language" || FieldName == "SendMailingsIn")
                    {
                        return false;
                    }
                    if (FieldName == "Mailing Address Line 1" || FieldName == "Mailing Address Line 2" || FieldName == "Mailing Address Line 3" || FieldName == "Mailing Address State")
                    {
                        return false;
                    }

                    // Order matters: "Street Name1" becomes "Street Name", which is then turned
                    // into "Street" further down, so both spellings end as "Street".
                    if (FieldName == "Street TypeV10") FieldName = "Street Type";
                    if (FieldName == "Direction1") FieldName = "Direction";
                    if (FieldName == "Street Name1") FieldName = "Street Name";
                    if (FieldName == "Statev10") FieldName = "State";
                    if (FieldName == "Street Name") FieldName = "Street";
                    if (FieldName == "Apartment Number") FieldName = "Apt/Bldg";
                    if (FieldName == "StateDropDown") FieldName = "State";
                    if (FieldName == "Zip CodeV10") FieldName = "Zip Code";
                    if (FieldName == "Mailing Address City") FieldName = "City";
                }
                else if (portalArea == "Nonresident Parent")
                {
                    // For example, value 1 gives "Nonresident Parent 1 (Online Reg only)". A
                    // non-int value throws, giving false.
                    portalArea = portalArea +" " + ((int)value).ToString() + " (Online Reg only)";
                }

                else if (portalArea == "Emergency Contact" && FieldName == "Address")
                {
                    FieldName = "Address (Includes City, State, Zip)";
                }

                // A true packet Status disables every field that reaches this point.
                if (Globals.ORUserPackets != null && Globals.ORUserPackets.Status)
                {
                    return false;
                }
                else
                {
                    // Takes the first record matching both area and field name. No match gives
                    // false, and a null list throws, which also gives false.
                    FamilyDataFields tmpFamilyDatafields = Globals.FamilyDataFieldsList.Where(o => o.Area == portalArea && o.FieldName == FieldName).FirstOrDefault();
                    if (tmpFamilyDatafields != null)
                    {
                        // Self-registration cases are a non-V10 user's new-family registration, a
                        // negative student id, or RegisterNewFamily. These use
                        // VisibleSelfRegistration. Otherwise non-V10 uses Visible, and V10 uses
                        // VisibleSelfRegistration when adding from UHD and Editable otherwise.
                        if ((!Globals.DistrictLogin.V10 && Globals.User != null && Globals.User.NewFamilyRegistration) || NewAdministratorRegistration || Globals.RegisterNewFamily)
                        {
                            return tmpFamilyDatafields.VisibleSelfRegistration;
                        }
                        else
                        {
                            if (!Globals.DistrictLogin.V10)
                            {
                                // Repeats the same query, so this is the Visible flag of the
                                // record already found.
                                return Globals.FamilyDataFieldsList.Where(o => o.Area == portalArea && o.FieldName == FieldName).FirstOrDefault().Visible;
                            }
                            else
                            {
                                if (Globals.ORAddNewStudentFromUHD)
                                {
                                    return tmpFamilyDatafields.VisibleSelfRegistration;
                                }
                                else
                                {
                                    return tmpFamilyDatafields.Editable;
                                }
                            }
                        }
                    }
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Logs the raw parameter so a bad "area|field" pair can be found. The field is
                // then left disabled.
                Utilities.DebugTrace("OnlineRegFieldsEnableConverter - param-" + (parameter == null ? null : parameter.ToString()) + " error- " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// One-way only: any two-way binding that writes back would throw.
        /// </summary>
        public object ConvertBack(object value, Type targetType,
                                  object parameter,
                                  CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }
}
