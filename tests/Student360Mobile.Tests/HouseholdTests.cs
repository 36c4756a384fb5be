/*
 * Exercises the Update Household Data hub: Open or OpenV9 signs in as parent1, closes the pop-up
 * and opens one form through the side menu, and each test edits, saves, leaves and reopens that
 * form to see the change come back or be refused. Some tests also read Program.LastStore, the
 * server's tables, to check what was saved or to undo it. Tests that add packets or students take
 * a list of the packets first and remove what they added in a finally block, so the registration
 * tests sharing parent1's packet find it as before.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Student360Mobile.Stubs.Server;
using Xunit;

namespace Student360Mobile.Tests
{
    /// <summary>Update household data: each form of the hub edited, saved, and shown again when reopened.
    /// The server is shared by the tests of one run, so each test changes fields no other test reads.</summary>
    public class HouseholdTests
    {
        /// <summary>Signs in as parent1 and opens a form of the Update Household Data hub.</summary>
        static Phone Open(string form)
        {
            // Each call signs in anew; Done closes the pop-up that follows sign-in before the side
            // menu is opened.
            var phone = new Phone();
            phone.SignIn("parent1", "Parent#2026");
            phone.Tap("toolbar: Done");
            phone.Screen.Menu();
            phone.Tap("| Update Household Data");
            phone.Tap("row: " + form);
            return phone;
        }

        /// <summary>Signs in as parent1 on the V9 district and opens a form of the hub for one of parent1's families.</summary>
        static Phone OpenV9(string family, string form)
        {
            var phone = new Phone();
            phone.SignInV9("Parent", "parent1", "Parent#2026");
            phone.Tap("toolbar: Done");
            phone.Screen.Menu();
            phone.Tap("| Update Household Data");
            // On V9 the hub lists parent1's families first; the family row is tapped by its whole
            // visible text, such as "Non-Resident Parent | Daniel Lopez".
            phone.Tap("tap: " + family);
            phone.Tap("row: " + form);
            return phone;
        }

        static void Pick(Phone phone, string picker, int choice)
        {
            // The picker is found by its visible text and choice is the option index; waiting lets
            // fields that depend on it update before the next step.
            phone.Screen.Pick(phone.Screen.Find(picker), choice);
            phone.Screen.WaitIdle();
        }

        static void TypeAfter(Phone phone, string label, string text)
        {
            // Types into the item phone.After returns for label, then waits for the page to
            // settle.
            phone.Screen.Type(phone.After(label), text);
            phone.Screen.WaitIdle();
        }

        /// <summary>Removes the packets begun since the list was taken, and what was saved in them (parent1's packet is the registration tests' too).</summary>
        static void DropPacketsSince(System.Collections.Generic.List<JObject> packets)
        {
            // The tests change this store in place, so removals here are seen by every later test
            // of the run.
            var store = Program.LastStore;
            // Packets not in the list taken earlier are the ones begun since; ToList copies them
            // so removing packets does not change the sequence being looped over.
            foreach (var packet in store.T("orPackets").Except(packets).ToList())
            {
                // A saved form belongs to a packet when its _formId equals the Id of one of the
                // packet's _forms; those are removed before the packet itself.
                store.T("orSaved").Where(d => packet["_forms"].Any(f => (int)f["Id"] == (int)d["_formId"])).ToList().ForEach(d => d.Remove());
                packet.Remove();
            }
        }

        [Fact]
        public void HubListsThePacketFormsInSequence()
        {
            var phone = Open("Addresses");
            phone.Tap("button: Back");
            // Going back from a form shows the hub, whose text is then searched for each title.
            var hub = phone.Shows;
            var order = new[] { "Parent/Contact Information", "Addresses", "Student Information", "Emergency Contacts", "Non-Resident Parents", "Health/Medical" };
            // Each title must appear before the next one; the whole hub text is the failure
            // message.
            for (var i = 1; i < order.Length; i++)
                Assert.True(hub.IndexOf(order[i - 1]) < hub.IndexOf(order[i]), hub);
        }

        [Fact]
        public void FamilyChosenOnAV9DistrictOpensThatFamilysData()
        {
            var phone = OpenV9("Non-Resident Parent | Daniel Lopez", "Addresses");
            // The street Lake belongs to this family's own address, so the chosen family's data
            // was loaded.
            phone.Expect("baseentry: Lake");
        }

        [Fact]
        public void FormsOfAFamilyWithoutTheirDataOpenEmpty()
        {
            var phone = OpenV9("Non-Resident Parent | Daniel Lopez", "Parent/Contact Information");
            // Only app output written after this point is checked for crash markers at the end.
            var log = Phone.Output.Length;
            phone.Expect("== Parent/Contact Information ==");
            phone.Screen.Back();
            phone.Screen.WaitIdle();
            phone.Tap("row: Student Information");
            phone.Expect("Academic Year 2026-2027");
            phone.Screen.Back();
            phone.Screen.WaitIdle();
            phone.Tap("row: Emergency Contacts");
            phone.Expect("button: Add Contact");
            Assert.DoesNotContain("[crash]", Phone.Output.Substring(log));
        }

        [Fact]
        public void V9StreetDirectionAndTypeShowAndAreSaved()
        {
            var phone = OpenV9("Non-Resident Parent | Daniel Lopez", "Addresses");
            phone.Expect("picker : RD - Road");
            // The second direction choice is saved and shows as S - South on reopening, while the
            // street type stays Road.
            Pick(phone, "picker : -", 2);
            phone.Tap("button: Save");
            phone.Tap("button: Back");
            phone.Tap("row: Addresses");
            phone.Expect("picker : S - South");
            phone.Expect("picker : RD - Road");
        }

        /// <summary>Family 504's address has no street direction, and the lookup has no blank one, so its picker shows none: a change is saved all the same.</summary>
        [Fact]
        public void V9AddressWithoutStreetDirectionIsSaved()
        {
            var phone = OpenV9("Non-Resident Parent | Daniel Lopez", "Addresses");
            try
            {
                // The district's data, not a copy another test saved with a direction.
                phone.Tap("button: Reset");
                // Continue confirms the reset prompt; the direction picker then shows "-", the
                // address having none.
                phone.Answer("Continue");
                phone.Expect("picker : -");
                phone.Type("baseentry: Lake", "Shore");
                phone.Tap("button: Save");
                phone.Tap("button: Back");
                phone.Expect("row: Addresses | Updated");
                phone.Tap("row: Addresses");
                phone.Expect("baseentry: Shore");
            }
            finally
            {
                // The other tests read the street as the district's.
                Program.LastStore.T("uhdSaved").Where(d => (string)d["_area"] == "addresses" && (int)d["_familyId"] == 504).ToList().ForEach(d => d.Remove());
            }
        }

        [Fact]
        public void V9StudentAddedFromTheStudentListIsSavedInTheOfferedYearsPacket()
        {
            var phone = OpenV9("Household Parent | Sofia Lopez | Daniel Lopez", "Student Information");
            var store = Program.LastStore;
            // The packets before the save, so the one the save begins can be found and dropped
            // afterwards.
            var packets = store.T("orPackets").ToList();
            try
            {
                phone.Tap("button: Add Student");
                // OK accepts the prompt that Add Student raises on V9.
                phone.Answer("OK");
                TypeAfter(phone, "First Name *", "Zoe");
                TypeAfter(phone, "Last Name *", "Lopez");
                Pick(phone, "picker : -   [1) 01", 1);
                // Uses the registration tests' helper before saving.
                RegistrationTests.TickAgree(phone);
                phone.Tap("| Save");
                // Single fails the test unless the save added exactly one packet.
                var packet = store.T("orPackets").Except(packets).Single();
                // The new packet's year, looked up by its YearId, must be the offered 2027-2028.
                Assert.Equal("2027-2028", (string)store.Year((int)packet["YearId"])["Description"]);
                // One of that packet's saved forms must hold the new first name.
                Assert.Contains(store.T("orSaved"), d => packet["_forms"].Any(f => (int)f["Id"] == (int)d["_formId"]) && d.ToString().Contains("Zoe"));
            }
            finally
            {
                // Runs even when an assertion fails, so the new packet and its saved forms do not
                // stay for later tests.
                DropPacketsSince(packets);
            }
        }

        [Fact]
        public void V9ContactOffersNoStudentLink()
        {
            var phone = OpenV9("Household Parent | Sofia Lopez | Daniel Lopez", "Parent/Contact Information");
            phone.Tap("row: Carlos");
            phone.Expect("baseentry: Carlos");
            // On V9 a contact's page has no Link Student button.
            Assert.DoesNotContain("Link Student", phone.Shows);
        }

        [Fact]
        public void ContactChangeIsSavedAndShownAgain()
        {
            var phone = Open("Parent/Contact Information");
            phone.Tap("row: Carlos");
            // The phone field is found by its current value and replaced.
            phone.Type("baseentry: 217-555-0111", "217-555-0999");
            // Relationship choice 3 shows as Grandparent on reopening.
            Pick(phone, "picker : Father", 3);
            phone.Tap("button: Save");
            phone.Tap("button: Back");
            phone.Tap("row: Carlos");
            phone.Expect("baseentry: 217-555-0999");
            phone.Expect("picker : Grandparent");
        }

        [Fact]
        public void ContactWithoutLastNameIsRefused()
        {
            var phone = Open("Parent/Contact Information");
            phone.Tap("row: Maria");
            // Clearing the last name makes Save raise the Required Red Field message.
            phone.Type("baseentry: Lopez", "");
            phone.Tap("button: Save");
            phone.Expect("Required Red Field");
        }

        [Fact]
        public void NewContactIsLinkedToTheFamilysStudentsWhenSavedThenDeleted()
        {
            var phone = Open("Parent/Contact Information");
            phone.Tap("button: Add New");
            // A contact not yet saved shows no Link Student button.
            Assert.DoesNotContain("Link Student", phone.Shows);
            TypeAfter(phone, "    First Name", "Nora");
            TypeAfter(phone, "    Last Name", "Diaz");
            // Relationship choice 4 is Aunt/Uncle, which the saved row then lists.
            Pick(phone, "[1) Mother", 4);
            phone.Tap("button: Save");
            phone.Tap("row: Nora | Diaz | Aunt/Uncle");
            // Once saved, the contact is linked to both of the family's students.
            phone.Expect("row: Sofia Lopez");
            phone.Expect("row: Daniel Lopez");
            phone.Tap("button: Delete");
            // Delete only marks the contact: its row stays, with Marked for Deletion.
            phone.Expect("row: Nora | Diaz | Aunt/Uncle |  (Marked for Deletion)");
        }

        [Fact]
        public void ContactAddedInAnEarlierSessionIsKeptWhenTheNextIsAdded()
        {
            // Each name is added in its own sign-in.
            foreach (var name in new[] { "Luis", "Pablo" })
            {
                var phone = Open("Parent/Contact Information");
                phone.Tap("button: Add New");
                phone.Expect("    First Name");
                // The form for the second name must open blank, not holding the first contact.
                Assert.DoesNotContain("baseentry: Luis", phone.Shows);
                TypeAfter(phone, "    First Name", name);
                TypeAfter(phone, "    Last Name", "Vega");
                // Relationship choice 6 is Other and language choice 2 Spanish, both checked on
                // the last reopening.
                Pick(phone, "[1) Mother", 6);
                Pick(phone, "picker : English", 2);
                phone.Tap("button: Save");
            }
            // A third sign-in must list both contacts: adding Pablo kept Luis, with his language.
            var again = Open("Parent/Contact Information");
            again.Expect("row: Pablo | Vega | Other");
            again.Tap("row: Luis | Vega | Other");
            again.Expect("picker : Spanish");
        }

        [Fact]
        public void NewContactWithoutRelationshipIsRefusedUntilOneIsPicked()
        {
            var phone = Open("Parent/Contact Information");
            phone.Tap("button: Add New");
            TypeAfter(phone, "    First Name", "Ines");
            TypeAfter(phone, "    Last Name", "Ruiz");
            phone.Tap("button: Save");
            phone.Expect("Required Red Field");
            phone.Answer("OK");
            Pick(phone, "[1) Mother", 3);
            phone.Tap("button: Save");
            phone.Expect("row: Ines | Ruiz | Grandparent");
        }

        [Fact]
        public void StudentLinkedToAContactIsSavedWithIt()
        {
            var phone = Open("Parent/Contact Information");
            phone.Tap("row: Ana");
            phone.Tap("button: Link Student");
            // The link picker offers the student not yet linked, Daniel Lopez.
            phone.Expect("picker Select - Student: Daniel Lopez");
            Pick(phone, "picker : -", 3);
            phone.Tap("button: Save");
            phone.Tap("button: Back");
            // The link page's Save adds the student to the contact; the contact's own Save then
            // sends both.
            phone.Tap("button: Save");
            phone.Tap("button: Back");
            phone.Tap("row: Ana");
            phone.Expect("row: Daniel Lopez");
            // With both students linked, the Link Student button is gone.
            Assert.DoesNotContain("Link Student", phone.Shows);
        }

        [Fact]
        public void LinkedStudentRemovedFromAContactStaysRemoved()
        {
            var phone = Open("Parent/Contact Information");
            phone.Tap("row: Carlos");
            phone.Tap("row: Daniel Lopez");
            phone.Tap("button: Delete");
            // Delete removes the linked student's row at once, before anything is saved.
            Assert.DoesNotContain("row: Daniel Lopez", phone.Shows);
            phone.Tap("button: Save");
            phone.Tap("button: Back");
            phone.Tap("row: Carlos");
            phone.Expect("row: Sofia Lopez");
            // After saving and reopening, Sofia stays linked and Daniel does not come back.
            Assert.DoesNotContain("row: Daniel Lopez", phone.Shows);
        }

        [Fact]
        public void AddressChangeIsSavedAndMarkedUpdated()
        {
            var phone = Open("Addresses");
            phone.Type("baseentry: Evergreen", "Maple");
            phone.Tap("button: Save");
            phone.Tap("button: Back");
            // A saved form is marked Updated in the hub.
            phone.Expect("row: Addresses | Updated");
            phone.Tap("row: Addresses");
            phone.Expect("baseentry: Maple");
        }

        [Fact]
        public void AddressWithoutHouseNumberIsRefused()
        {
            var phone = Open("Addresses");
            // Clearing the house number makes Save refuse the address.
            phone.Type("baseentry: 742", "");
            phone.Tap("button: Save");
            phone.Expect("Required Red Field");
        }

        [Fact]
        public void StudentInformationChangeIsSavedAndShownAgain()
        {
            var phone = Open("Student Information");
            phone.Tap("row: Lopez, Sofia");
            phone.Type("baseentry: Ana", "Marie");
            // Choice 2 of the picker showing Both Parents comes back as Mother.
            Pick(phone, "picker : Both Parents", 2);
            phone.Tap("button: Save");
            phone.Tap("button: Back");
            phone.Tap("row: Lopez, Sofia");
            phone.Expect("baseentry: Marie");
            phone.Expect("picker : Mother");
        }

        [Fact]
        public void StudentRaceIsKeptWhenTheStudentIsSaved()
        {
            var phone = Open("Student Information");
            phone.Tap("row: Lopez, Sofia");
            // The race box comes ticked from the data and must still be ticked after a save.
            phone.Expect("check: [x]");
            phone.Tap("button: Save");
            phone.Tap("button: Back");
            phone.Tap("row: Lopez, Sofia");
            phone.Expect("check: [x]");
        }

        [Fact]
        public void PrimaryResidencePhoneOfAStudentIsSavedWithTheAddress()
        {
            var phone = Open("Student Information");
            phone.Tap("row: Lopez, Daniel");
            TypeAfter(phone, "    Phone", "217-555-0404");
            phone.Tap("button: Save");
            phone.Tap("button: Back");
            phone.Tap("row: Lopez, Daniel");
            phone.Expect("baseentry: 217-555-0404");
            // The number must appear before the Mailing Address section, so it was saved with the
            // residence address.
            Assert.Contains("217-555-0404", phone.Shows.Split("Mailing Address")[0]);
        }

        [Fact]
        public void StudentAddedForTheUpcomingYearJoinsThatYearsPacket()
        {
            var phone = Open("Student Information");
            // The packets before the student is added, for the cleanup in the finally block.
            var packets = Program.LastStore.T("orPackets").ToList();
            phone.Tap("button: Add Student");
            // The prompt is answered with the upcoming year, whose packet the student joins.
            phone.Answer("The upcoming school year 2027-2028");
            TypeAfter(phone, "First Name *", "Mia");
            TypeAfter(phone, "Last Name *", "Lopez");
            TypeAfter(phone, "Birth Date", "2020-05-05");
            Pick(phone, "picker : -   [1) Female", 1);
            Pick(phone, "picker : -   [1) 01", 1);
            Pick(phone, "picker : -   [1) Hispanic", 2);
            Pick(phone, "picker : -   [1) Both Parents", 2);
            TypeAfter(phone, "Email", "mia.lopez@example.com");
            TypeAfter(phone, "    Street", "Birch");
            // Ticks the first race box under the Race label, which comes back as White.
            phone.Screen.Tap(phone.After("Race"));
            // Turning the switch on makes the mailing address the same as the residence.
            phone.Tap("switch: off");
            // Back from the packet list, the student is opened again the same way: every value comes back, and a race ticked then is kept.
            void SaveAndReopen()
            {
                phone.Tap("| Save");
                phone.Expect("== Online Registration ==");
                phone.Expect("Student Information 1 Added | Incomplete");
                // Item 1 leaves the packet list; the student is then opened again through the menu
                // and Add Student.
                phone.Screen.Tap(1);
                phone.Screen.WaitIdle();
                phone.Screen.Menu();
                phone.Tap("| Update Household Data");
                phone.Tap("row: Student Information");
                phone.Tap("button: Add Student");
                phone.Answer("The upcoming school year 2027-2028");
                // The picker at the top shows the student saved before, with her values filled in.
                phone.Expect("picker : Mia Lopez");
            }
            try
            {
                SaveAndReopen();
                phone.Expect("picker : Mother");
                phone.Expect("entry: mia.lopez@example.com");
                phone.Expect("entry: Birch");
                phone.Expect("check: [x]\n    White");
                // The mailing address the same as the residence: the switch comes back on, and the residence is kept as the mailing address.
                phone.Expect("switch: on");
                // The second entry of the student's _address list holds Birch, so the residence
                // street was copied to the mailing address.
                Assert.Equal("Birch", (string)Program.LastStore.T("students").Single(st => (string)st["FirstName"] == "Mia" && (string)st["LastName"] == "Lopez")["_address"][1]["StreetNameNew"]);
                // Ticks the box after White, which comes back as Black.
                phone.Screen.Tap(phone.After("    White"));
                // Turning the switch off opens the mailing address fields for their own street.
                phone.Tap("switch: on");
                // The regex takes the item number on the line right after the first Street label
                // past Mailing Address: "Street\n[42]" gives 42.
                var street = System.Text.RegularExpressions.Regex.Match(phone.Shows, @"Mailing Address[\s\S]*?Street\n\[(\d+)\]").Groups[1].Value;
                phone.Screen.Type(int.Parse(street), "Cedar");
                SaveAndReopen();
                // The second save keeps the newly ticked race, the switch off and the mailing
                // street Cedar.
                phone.Expect("check: [x]\n    Black");
                phone.Expect("switch: off");
                phone.Expect("entry: Cedar");
            }
            finally
            {
                // parent1's packet is the registration tests' too: the student leaves it again, and the year's new packet goes
                DropPacketsSince(packets);
                var store = Program.LastStore;
                // Every Mia Lopez student row is removed, along with her Id in any _students list
                // of users and packets; ToList copies each sequence before items are removed from
                // it.
                foreach (var mia in store.T("students").Where(st => (string)st["FirstName"] == "Mia" && (string)st["LastName"] == "Lopez").ToList())
                {
                    // Users or packets without a _students array give null here and are skipped.
                    foreach (var list in store.T("users").Concat(store.T("orPackets")).Select(o => o["_students"] as JArray).Where(l => l != null))
                        list.Where(id => (int)id == (int)mia["Id"]).ToList().ForEach(id => id.Remove());
                    mia.Remove();
                }
            }
        }

        [Fact]
        public void EmergencyContactChangeIsSavedAndShownAgain()
        {
            var phone = Open("Emergency Contacts");
            phone.Tap("row: Rosa");
            phone.Type("baseentry: 217-555-0150", "217-555-0777");
            phone.Tap("button: Save");
            phone.Tap("button: Back");
            phone.Tap("row: Rosa");
            phone.Expect("baseentry: 217-555-0777");
        }

        [Fact]
        public void EmergencyContactAddedForAStudentIsSavedWithTheStudent()
        {
            var phone = Open("Emergency Contacts");
            phone.Tap("button: Add Contact");
            TypeAfter(phone, "First Name *", "Lena");
            TypeAfter(phone, "Last Name *", "Park");
            // Relationship choice 4 shows as Aunt/Uncle in the saved row.
            Pick(phone, "picker : -", 4);
            // Ticks the box after the Associated Student label, the one for Sofia Lopez.
            phone.Screen.Tap(phone.After("Associated Student"));
            phone.Screen.WaitIdle();
            phone.Tap("button: Save");
            phone.Tap("row: Lena | Park | Aunt/Uncle");
            // The ticked box, the student's name and the numbered relationship picker must appear
            // in exactly this order.
            phone.Expect("check: [x]\n    Sofia Lopez\n[21] picker : Aunt/Uncle");
        }

        [Fact]
        public void EmergencyContactDeletedIsMarkedForDeletion()
        {
            var phone = Open("Emergency Contacts");
            phone.Tap("row: Tom");
            phone.Tap("button: Delete Emergency Contact");
            // Ok confirms the deletion prompt.
            phone.Answer("Ok");
            phone.Expect("row: Tom | Baker | Neighbor |  (Marked for Deletion)");
            // The saved emergency form must list Tom with RemoveContact set to true.
            Assert.Contains(Program.LastStore.T("uhdSaved"), d => (string)d["_area"] == "emergency"
                && d["ParentPortalDataUpdateEmergencyContactDetail"].Any(c => (string)c["FirstName"] == "Tom" && (bool)c["RemoveContact"]));
        }

        [Fact]
        public void NonResidentParentChangeIsSavedAndShownAgain()
        {
            var phone = Open("Non-Resident Parents");
            phone.Type("entry: Chicago", "Peoria");
            // Save on this form returns straight to the hub, which marks it Updated.
            phone.Tap("button: Save");
            phone.Expect("row: Non-Resident Parents | Updated");
            phone.Tap("row: Non-Resident Parents");
            phone.Expect("entry: Peoria");
        }

        [Fact]
        public void DoctorChangeIsSavedWithTheHealthForm()
        {
            var phone = Open("Health/Medical");
            phone.Tap("row: Sofia Lopez");
            // A medication the school gives says so.
            phone.Tap("tap: Albuterol inhaler");
            // The medication detail shows the school gives it; OK closes it.
            phone.Expect("School Administer  -  Yes");
            phone.Answer("OK");
            phone.Tap("tap: Dr. Ann Hill");
            phone.Type("baseentry: Dr. Ann Hill", "Dr. Ann Hale");
            phone.Tap("button: Save");
            phone.Tap("button: Back");
            // The doctor page's Save keeps the change on the student's page; the health form's
            // Save then sends it.
            phone.Tap("button: Save");
            phone.Tap("button: Back");
            phone.Tap("row: Sofia Lopez");
            phone.Expect("tap: Dr. Ann Hale");
        }

        [Fact]
        public void DoctorWithoutNameIsRefused()
        {
            var phone = Open("Health/Medical");
            phone.Tap("row: Daniel Lopez");
            phone.Tap("tap: Add New Doctor");
            // Saving a new doctor with nothing typed raises the required-field message.
            phone.Tap("button: Save");
            phone.Expect("Required Red Field");
        }

        [Fact]
        public void ConditionAndRestrictionAddedAreSavedWithTheHealthForm()
        {
            var phone = Open("Health/Medical");
            phone.Tap("row: Daniel Lopez");
            phone.Tap("tap: Add New Condition");
            // Condition choice 2 comes back as Diabetes.
            Pick(phone, "picker", 2);
            phone.Tap("button: Save");
            phone.Tap("button: Back");
            phone.Tap("tap: Add New Restriction");
            TypeAfter(phone, "Item *", "Milk");
            phone.Tap("button: Save");
            phone.Tap("button: Back");
            phone.Tap("button: Save");
            // A new sign-in reads the health form back from the server, so the condition and
            // restriction were saved there.
            phone = Open("Health/Medical");
            phone.Tap("row: Daniel Lopez");
            phone.Expect("tap: Diabetes");
            phone.Expect("tap: Milk");
        }
    }
}
