/*
 * Decides whether an online registration form field is displayed and returns a bool for a binding
 * whose parameter has the form "Area|Field". The bound value carries context, such as a parent
 * number, a grade or existing text. A branch chosen by area and by Globals.DistrictLogin.V10
 * either returns a fixed answer for certain fields or renames the area and field to match entries
 * in Globals.FamilyDataFieldsList. A field that reaches the end is looked up by Area and
 * FieldName, and the entry's VisibleSelfRegistration or Visible flag decides the result. Globals
 * such as ORNewItem, ORStudent and RegisterNewFamily are read when each binding converts, and any
 * exception is logged and returns false.
 */
using Student360Mobile.Models;
using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace Student360Mobile.Converters {
    public class OnlineRegFieldsDisplayConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            try {
                // A parameter without '|' makes the index 1 lookup throw, and a null parameter
                // throws on Split; both cases end in the catch and return false.
                string portalArea = ((string)parameter).Split('|')[0];
                string FieldName = ((string)parameter).Split('|')[1];

                // Set only in the non-V10 Student branch, when the form student id is negative; it
                // switches the final lookup to VisibleSelfRegistration.
                bool isChild = false;
                FamilyDataFields result;
                // In this branch the value must be the parent number as an int. Example: value 2
                // gives area "Household Parent 2", unless RegisterNewFamily forces "Household
                // Parent 1".
                if (portalArea == "HouseholdParent" && !Globals.DistrictLogin.V10) {
                    if (Globals.RegisterNewFamily)
                        portalArea = "Household Parent 1";
                    else
                        portalArea = "Household Parent " + ((int)value).ToString();
                    // Parent 1 never shows "Email" and parent 2 never shows "EmailReq"; otherwise
                    // both names map to the single "Email Address" entry.
                    if (FieldName == "Email" && (int)value == 1) //Only the 2nd parent will ever have this field
                        return false;
                    if (FieldName == "EmailReq" && (int)value == 2)
                        return false;
                    if (FieldName == "EmailReq" || FieldName == "Email")
                        FieldName = "Email Address";
                    if (Globals.ORNewItem) // These fields are never allowed to be edited on a new entry we the parent
                    {
                        if (FieldName == "Email Address" || FieldName == "Last Name" || FieldName == "First Name" || FieldName == "Relationship") {
                            // Returns true without any lookup, so the list entry's Visible flag is
                            // ignored for these fields.
                            return true;
                        }
                    }
                    if (!Globals.ORNewItem && (FieldName == "Last Name" || FieldName == "First Name" || FieldName == "Relationship")) //These fields are never allowed to be edited on an existing item by the parent
                    {
                        return true;
                    }
                } else if (portalArea == "HouseholdParent" && Globals.DistrictLogin.V10) {
                    // V10 parent fields are stored under this area name, and the renames below
                    // match V10 field names.
                    portalArea = "Online Registration-Parent/Contact";
                    if (FieldName == "Employer")
                        FieldName = "Place of Work";
                    if (FieldName == "EmailReq") // the V10 field requires Email always, not just when login enabled
                        return false;
                    // V10 uses "Email", while the non-V10 parent branch maps the other way, to
                    // "Email Address".
                    if (FieldName == "Email Address")
                        FieldName = "Email";
                    if (Globals.ORDisableSelfFieldsOnForm && FieldName == "Emergency PhoneReqLbl") //If the email field for a guardian is disabled, the emergency contact telephone field should not be required and disabled as well
                        return true;
                    // When self fields are not disabled, the required marker is hidden and the
                    // plain "Emergency PhoneLbl" label goes on to the lookup as "Emergency Phone".
                    if (!Globals.ORDisableSelfFieldsOnForm && FieldName == "Emergency PhoneReqLbl")
                        return false;
                    if (Globals.ORDisableSelfFieldsOnForm && FieldName == "Emergency PhoneLbl")
                        return false;
                    if (FieldName == "Emergency PhoneLbl")
                        FieldName = "Emergency Phone";

                    // On a new item these identity fields return true without a lookup.
                    if (Globals.ORNewItem && (FieldName == "Gender" || FieldName == "Last Name" || FieldName == "First Name" || FieldName == "Ethnicity" || FieldName == "Race" || FieldName == "Birth Date")) {
                        return true;
                    }
                } else if (portalArea == "Student" && Globals.DistrictLogin.V10) {
                    // Maps the page's control names to the names used for V10 student entries
                    // before the checks below.
                    portalArea = "Online Registration-Student";
                    if (FieldName == "LivesWith")
                        FieldName = "Lives With";
                    if (FieldName == "Suffix")
                        FieldName = "Generation";
                    if (FieldName == "Apartment Number")
                        FieldName = "Apt/Bldg";
                    if (FieldName == "CellPhone")
                        FieldName = "Cell Phone";
                    if (FieldName == "Email")
                        FieldName = "Email Address";
                    if (FieldName == "Birth Date")
                        FieldName = "Birthdate";
                    if (FieldName == "Phone")
                        FieldName = "Home Phone";
                    if (Globals.ORNewItem) // These fields are never allowed to be edited on a new entry we the parent
                    {
                        if (FieldName == "Gender" || FieldName == "Last Name" || FieldName == "First Name" || FieldName == "Ethnicity" || FieldName == "Race" || FieldName == "Birthdate") {
                            return true;
                        }
                    }
                    // The race rows depend on how many races Globals.ORStudent.RaceList holds, not
                    // on the field list. Example: 3 races show R1 to R3 and hide R4 to R7. These
                    // rows never reach the final lookup.
                    if (FieldName == "R1" || FieldName == "R2" || FieldName == "R3" || FieldName == "R4" || FieldName == "R5" || FieldName == "R6" || FieldName == "R7") {
                        //V9 and v10 have all the races here. SO we are going to show these fields based on how many race fields the org has.. 7 total I think
                        //At this time its decided that the offical way to enter races is via the eligibility page, so lock this down read only
                        if (FieldName == "R1" && Globals.ORStudent.RaceList.Count >= 1)
                            return true;
                        if (FieldName == "R2" && Globals.ORStudent.RaceList.Count >= 2)
                            return true;
                        if (FieldName == "R3" && Globals.ORStudent.RaceList.Count >= 3)
                            return true;
                        if (FieldName == "R4" && Globals.ORStudent.RaceList.Count >= 4)
                            return true;
                        if (FieldName == "R5" && Globals.ORStudent.RaceList.Count >= 5)
                            return true;
                        if (FieldName == "R6" && Globals.ORStudent.RaceList.Count >= 6)
                            return true;
                        if (FieldName == "R7" && Globals.ORStudent.RaceList.Count >= 7)
                            return true;
                        return false;
                    }
                    // The comparisons are case-sensitive, so "v10AddressPrimary" and
                    // "V10AddressPrimary" are separate keys: the lowercase one returns true only
                    // for value 0 and otherwise falls through to the lookup, while the uppercase
                    // one always returns false.
                    if (FieldName == "v10AddressPrimary" && (int)value == 0) // the other fields are always children of this so we dont have to check them all
                        return true;
                    if (FieldName == "V10AddressPrimary")  // when 0 is false which in this case means dont show the toggle, so always show it
                        return false;
                    // The same-as-primary toggle returns true only when the value is 0, and false
                    // for any other int.
                    if (FieldName == "v10SameAsPrimaryToggle" && (int)value == 0)
                        return true;
                    if (FieldName == "v10SameAsPrimaryToggle")
                        return false;
                } else if (portalArea == "Student" && !Globals.DistrictLogin.V10) {
                    // A student id that parses to a negative number marks the student as a child;
                    // if parsing fails or throws, isChild stays false.
                    try {
                        int FormStudentId;
                        if (int.TryParse(Globals.ORStudentFormStudentId.ToString(), out FormStudentId)) {
                            if (FormStudentId < 0)
                                isChild = true;
                        }
                    } catch (Exception) {
                    }
                    if (FieldName == "Suffixlbl")
                        FieldName = "Suffix";
                    if (FieldName == "Email Address")
                        FieldName = "Email";
                    if (Globals.ORNewItem) // These fields are never allowed to be edited on a new entry
                    {
                        if (FieldName == "Gender" || FieldName == "Last Name" || FieldName == "First Name" || FieldName == "Ethnicity" || FieldName == "Race"
                            || FieldName == "Birth Date") {
                            return true;
                        }
                    }
                    // On an existing item these name and birth date fields are forced to true
                    // along with the new-item set above.
                    if (!Globals.ORNewItem) { //In EDIT always show this other fields show as well but read only
                        if (FieldName == "Last Name" || FieldName == "First Name" || FieldName == "Middle Name" || FieldName == "Birth Date") {
                            return true;
                        }
                    }
                    if (FieldName == "R1" || FieldName == "R2" || FieldName == "R3" || FieldName == "R4" || FieldName == "R5" || FieldName == "R6" || FieldName == "R7") {
                        //Parent will never see races, no edit or noedit.Yes, this is per product
                        int RaceCount = 5;
                        if (Globals.ORStudent != null && Globals.ORStudent.OnlineRegistrationStudentDetail != null && Globals.ORStudent.OnlineRegistrationStudentDetail.Any()) {
                            RaceCount = Globals.ORStudent.OnlineRegistrationStudentDetail.FirstOrDefault().Race.Length;
                        }
                        if (Globals.FamilyRegistrationStudentList != null && Globals.FamilyRegistrationStudentList.Any()) {
                            RaceCount = Globals.FamilyRegistrationStudentList.FirstOrDefault().Race.Length;
                        }
                        // Example: a Race length of 3 gives true for R1 to R3 and false for R4 to
                        // R7, without consulting the field list.
                        if (FieldName == "R1" && RaceCount >= 1)
                            return true;
                        if (FieldName == "R2" && RaceCount >= 2)
                            return true;
                        if (FieldName == "R3" && RaceCount >= 3)
                            return true;
                        if (FieldName == "R4" && RaceCount >= 4)
                            return true;
                        if (FieldName == "R5" && RaceCount >= 5)
                            return true;
                        if (FieldName == "R6" && RaceCount >= 6)
                            return true;
                        if (FieldName == "R7" && RaceCount >= 7)
                            return true;
                        return false;
                    }
                    if (FieldName == "Grade") {
                        // The value must be an int here, and the field shows only when the current
                        // grade is negative.
                        var currentGrade = (int)value;
                        return (currentGrade < 0);
                    }
                    if (FieldName == "P2" || FieldName == "P2Req") //This is for V9 guardian 2. This field isnt editable by the parent if they are filling this out, but the lable changes if a value is present
                    {
                        // The value must be a string or null. An empty value shows "P2" and hides
                        // "P2Req", and a filled value does the reverse.
                        if (string.IsNullOrEmpty((string)value)) {
                            if (FieldName == "P2")
                                return true;
                            else if (FieldName == "P2Req")
                                return false;
                        } else {
                            if (FieldName == "P2Req")
                                return true;
                            else if (FieldName == "P2")
                                return false;
                        }
                    }
                    if (FieldName == "Relationship2") {
                        // The field is renamed and then looked up under area "Student" at the end,
                        // but only when the bound value has text.
                        FieldName = "Relationship";
                        if (value == null || string.IsNullOrEmpty(value.ToString()))
                            return false;
                    }
                } else {
                    if (portalArea == "HouseholdAddress" && Globals.DistrictLogin.V10) {
                        // These V9-style and mailing fields are always hidden for V10 household
                        // addresses.
                        if (FieldName == "House Numberlbl" || FieldName == "Street Typelbl" || FieldName == "StateV9" || FieldName == "Zip CodeV9"
                            || FieldName == "Home Telephone 1" || FieldName == "Home Telephone 2" || FieldName == "Language" || FieldName == "SendMailingsIn")
                            return false;
                        if (FieldName == "Mailing Address Line 1" || FieldName == "Mailing Address Line 2" || FieldName == "Mailing Address Line 3" || FieldName == "Mailing Address State")
                            return false;
                        if (FieldName == "Home Telephone #1" || FieldName == "Home Telephone #2")
                            return false;
                        if (FieldName == "Street TypeV10")
                            FieldName = "Street Type";
                        if (FieldName == "Direction1")
                            FieldName = "Direction";
                        if (FieldName == "Street Name1")
                            FieldName = "Street Name";
                        if (FieldName == "Statev10")
                            FieldName = "State";
                        if (FieldName == "Street Name")
                            FieldName = "Street";
                        if (FieldName == "Apartment Number")
                            FieldName = "Apt/Bldg";
                        if (FieldName == "Zip CodeV10")
                            FieldName = "Zip Code";
                        if (FieldName == "StateDropDown")
                            FieldName = "State";
                        // Every V10 household address field not excluded above returns true
                        // without a lookup.
                        return true;
                    }
                    if (portalArea == "HouseholdAddress" && !Globals.DistrictLogin.V10) {
                        // Non-V10 household address fields live under "Household Data", and the
                        // names below are mapped to that area's entries.
                        portalArea = "Household Data";
                        if (FieldName == "SendMailingsIn")
                            FieldName = "Send mailings in Spanish";
                        if (FieldName == "House Numberlbl")
                            FieldName = "House Number";
                        if (FieldName == "Street Typelbl")
                            FieldName = "Street Type";
                        if (FieldName == "Statelbl" || FieldName == "StateV9")
                            FieldName = "State";
                        if (FieldName == "Zip CodeV9")
                            FieldName = "Zip Code";
                        if (FieldName == "Mailing Address Statelbl")
                            FieldName = "Mailing Address State";
                        // The toggle shows when any of the six mailing address fields in Household
                        // Data has Visible set.
                        if (FieldName == "Same as Primary Residence") {
                            //special logic for this field. In online reg terms, the fields are the parent data info tab , so if there is a value, then show this toggle
                            if ((Globals.FamilyDataFieldsList.Where(o => o.Area == portalArea && (o.FieldName == "Mailing Address Line 1" || o.FieldName == "Mailing Address Line 2" || o.FieldName == "Mailing Address Line 3" || o.FieldName == "Mailing Address City" || o.FieldName == "Mailing Address State" || o.FieldName == "Mailing Address Zip")).Where(o => o.Visible).ToList().Count > 0)) {
                                return true;
                            } else {
                                return false;
                            }
                        }
                        // This one field is looked up in the nonresident area instead.
                        if (FieldName == "Request mailings")
                            portalArea = "Nonresident Data (Online Reg only)";
                        result = Globals.FamilyDataFieldsList.Where(o => o.Area == portalArea && o.FieldName == FieldName).FirstOrDefault();
                        // A found entry returns true directly unless it is one of the listed
                        // fields. Those fields continue to the same lookup below, where the
                        // entry's own visibility flag decides, and a missing entry ends as false.
                        if (result != null && FieldName != "Home Telephone #1" && FieldName != "Home Telephone #2" && FieldName != "Language" && FieldName != "Send mailings in Spanish" && !FieldName.StartsWith("Mailing Address") && FieldName != "Request mailings") //these fields will always not come back, but we want to show them since they display conditionally based on boolean fields
                            return true;
                    } else if (portalArea == "Nonresident Parent") { //get rid of the V9/V10 notation
                        // The value is the nonresident parent number. Example: 1 gives
                        // "Nonresident Parent 1 (Online Reg only)".
                        portalArea = "Nonresident Parent " + ((int)value).ToString() + " (Online Reg only)";
                    } else if (portalArea == "Emergency Contact" && FieldName == "Address") {
                        FieldName = "Address (Includes City, State, Zip)";
                    }
                }
                // The final lookup takes the first entry matching both area and field name, so any
                // duplicates after it are ignored.
                result = Globals.FamilyDataFieldsList.Where(o => o.Area == portalArea && o.FieldName == FieldName).FirstOrDefault();
                if (result != null) {
                    // Self-registration visibility applies to non-V10 users doing a new family
                    // registration, to child students, and whenever RegisterNewFamily is set;
                    // everyone else gets the normal Visible flag.
                    if ((!Globals.DistrictLogin.V10 && Globals.User != null && Globals.User.NewFamilyRegistration) || isChild || Globals.RegisterNewFamily) {
                        return result.VisibleSelfRegistration;
                    } else {
                        return result.Visible;
                    }
                }
                // A field with no matching entry is not displayed.
                return false;
            } catch (Exception ex) {
                // Exceptions here include a bad parameter format, a value of the wrong type for
                // the int or string casts, and missing Globals data; the parameter is logged so
                // the failing binding can be identified.
                Utilities.DebugTrace("OnlineRegFieldsDisplayConverter - param-" + (parameter != null ? parameter.ToString() : null) + " error- " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Throws for any input, so this converter works only on bindings that never write back to
        /// their source.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}
