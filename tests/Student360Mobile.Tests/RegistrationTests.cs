using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Student360Mobile.Stubs.Server;
using Xunit;

namespace Student360Mobile.Tests
{
    /// <summary>Online registration (the packet and its forms) and registering a new family from the sign-in page.</summary>
    public class RegistrationTests : IDisposable
    {
        // The registration pages keep the students typed in Globals.FamilyRegistrationStudentList, which the next registration in this
        // process would show (Globals.Clear, run at each launch, leaves it).
        public RegistrationTests() => Dispose();

        public void Dispose()
        {
            Globals.FamilyRegistrationStudentList = null;
        }

        /// <summary>Taps the first item with the text that comes after the line with the label.</summary>
        static void TapAfter(Phone phone, string label, string text)
        {
            phone.Expect(label);
            var lines = phone.Screen.Render().Split('\n');
            var line = lines.SkipWhile(l => !l.Contains(label)).First(l => l.StartsWith("[") && l.Contains(text));
            phone.Screen.Tap(int.Parse(line.Substring(1, line.IndexOf(']') - 1)));
            phone.Screen.WaitIdle();
        }

        /// <summary>Ticks the unticked box whose label "ORI Agree" is listed under it (the box carries no text of its own).</summary>
        internal static void TickAgree(Phone phone) =>
            phone.Screen.Tap(int.Parse(Regex.Match(phone.Screen.Render(), @"\[(\d+)\] check: \[ \]\n    ORI Agree").Groups[1].Value));

        static Phone OpenPacket(string user = "parent1", string password = "Parent#2026")
        {
            var phone = new Phone();
            phone.SignIn(user, password);
            phone.Tap("toolbar: Done");
            TapAfter(phone, "Online Registration In Progress", "View");
            return phone;
        }

        /// <summary>parent1 on the V9 district opens the packet of one family from the menu's "Online Registration".</summary>
        static Phone OpenV9Packet(string family)
        {
            var phone = new Phone();
            phone.SignInV9("Parent", "parent1", "Parent#2026");
            phone.Tap("toolbar: Done");
            phone.Screen.Menu();
            phone.Tap("| Online Registration");
            phone.Tap("tap: " + family);
            return phone;
        }

        [Fact]
        public void PacketListsTheFamilysFormsAndAttachments()
        {
            var phone = OpenPacket();
            phone.Expect("Household of Maria Lopez");
            phone.Expect("Household Addresses | Incomplete");
            phone.Expect("Sofia Lopez");
            phone.Expect("Proof of residence | * | A utility bill or lease in your name | [No file attached]");
        }

        [Fact]
        public void NextStepsFromOneFormToTheNext()
        {
            var phone = OpenPacket();
            phone.Tap("Household Addresses");
            phone.Expect("== OnlineRegHouseholdAddressUpdate ==");
            phone.Tap("button: Next");
            phone.Expect("== OnlineRegHouseholdParentUpdate ==");
            phone.Expect("Form 2 Of 7");
            phone.Expect("entry: Maria");
        }

        [Fact]
        public void HouseholdAddressSavedShowsAgainOnReopening()
        {
            var phone = OpenPacket();
            phone.Tap("Household Addresses");
            phone.Screen.Type(phone.After("Street *"), "Maple");
            phone.Screen.Pick(phone.After("Street Type *"), 3);
            phone.Tap("check: [ ]");
            phone.Tap("button: Save");
            phone.Tap("button: List");
            phone.Tap("Household Addresses | Complete | Last Updated");
            phone.Expect("baseentry: Maple");
            phone.Expect("picker : RD - Road");
            phone.Expect("check: [x]");
            Assert.DoesNotContain("Language Spoken At Home", phone.Shows);
            phone.Tap("button: List");
            phone.Expect("Household Addresses | Complete | Last Updated");
        }

        /// <summary>V9 knows street directions and types by id, and has no county on this form.</summary>
        [Fact]
        public void V9NonResidentParentsPacketOpensItsHouseholdAddress()
        {
            var phone = OpenV9Packet("Non-Resident Parent");
            phone.Tap("Household Addresses");
            phone.Expect("baseentry: Lake");
            phone.Expect("picker : RD - Road");
            Assert.DoesNotContain("County", phone.Shows);
        }

        [Fact]
        public void NonResidentParentSavedShowsAgainOnReopening()
        {
            var phone = OpenPacket();
            phone.Tap("Non-Resident Parents");
            phone.Tap("tap: Ruiz, Elena");
            phone.Type("entry: 217-555-0160", "217-555-0188");
            phone.Tap("button: Back");
            phone.Tap("| Return to List");
            phone.Tap("Non-Resident Parents | Incomplete | Last Updated");
            phone.Tap("tap: Ruiz, Elena");
            phone.Expect("entry: 217-555-0188");
        }

        [Fact]
        public void LinkedStudentOfAParentSavedShowsAgainOnReopening()
        {
            var phone = OpenPacket();
            phone.Tap("Household Parents");
            phone.Tap("tap: Sofia Lopez");
            // The calling order.
            phone.Screen.Pick(phone.After("Primary Contact") + 1, 3);
            phone.Tap("button: Save");
            phone.Tap("button: Back");
            // Return to List (its icon) saves the form first.
            phone.Tap("tap: \ue241");
            phone.Tap("Household Parents | Incomplete | Last Updated");
            phone.Tap("tap: Sofia Lopez");
            phone.Expect("picker : 2");
        }

        /// <summary>Maria is linked to both of the packet's students: Link Student opens with no student left to pick.</summary>
        [Fact]
        public void LinkStudentOpensForAParentLinkedToEveryStudent()
        {
            var phone = OpenPacket();
            phone.Tap("Household Parents");
            phone.Expect("entry: Maria");
            phone.Tap("tap: Link Student");
            phone.Expect("== Linked Student ==");
        }

        /// <summary>The packet opened from the V9 menu's "Online Registration".</summary>
        [Fact]
        public void V9NewStudentLinkedToAnEmergencyContactShowsAgainOnReopening()
        {
            var phone = OpenV9Packet("Household Parent");
            phone.Tap("Student Information");
            phone.Tap("| Add New Student");
            phone.Screen.Type(phone.After("First Name *"), "Lily");
            phone.Screen.Type(phone.After("Last Name *"), "Lopez");
            phone.Screen.Pick(phone.After("Grade"), 1);
            TickAgree(phone);
            phone.Tap("| Save");
            // The page that links the new student to the packet's contacts: Rosa Garcia, as a grandparent.
            phone.Screen.Tap(phone.After("Emergency Contacts"));
            phone.Screen.Pick(phone.After("Relationship Of Contact *"), 3);
            phone.Tap("| Save");
            // Return to List saves the form, which offers the links again.
            phone.Tap("| Return to List");
            phone.Expect("[x]\n    Rosa Garcia\n    Relationship Of Contact *\n[5] picker : Grandparent");
            // The form is started over, for the tests that read it as not complete.
            phone.Tap("| Back");
            phone.Answer("Yes");
            phone.Tap("Student Information");
            phone.Tap("| Start Over");
            phone.Answer("OK");
            phone.Expect("picker : Sofia Ana Lopez   [1) Sofia Ana Lopez  2) Daniel José Lopez]");
        }

        /// <summary>The packet's student form gives each student's grade, and the race V10 knows by code and V9 by id.</summary>
        [Fact]
        public void StudentFormShowsTheStudentsGradeAndRaceOnEachVersion()
        {
            foreach (var open in new Func<Phone>[] { () => OpenPacket(), () => OpenV9Packet("Household Parent") })
            {
                var phone = open();
                phone.Tap("Student Information");
                phone.Expect("picker : Sofia Ana Lopez");
                phone.Expect("picker : 03   [1) 01");
                phone.Expect("check: [x]\n    White");
            }
        }

        /// <summary>V9's student form has no addresses (V9's load prepares none); a race ticked is saved and comes back.</summary>
        [Fact]
        public void V9StudentFormChangeIsSavedAndComesBack()
        {
            var phone = OpenV9Packet("Household Parent");
            phone.Tap("Student Information");
            phone.Expect("picker : Sofia Ana Lopez");
            Assert.DoesNotContain("Same As Primary Residence", phone.Shows);
            phone.Screen.Tap(phone.After("    White"));
            phone.Tap("| Return to List");
            phone.Tap("Student Information");
            phone.Expect("check: [x]\n    Black");
            // The form is started over, for the tests that read it as not complete.
            phone.Tap("| Start Over");
            phone.Answer("OK");
            phone.Expect("check: [ ]\n    Black");
        }

        /// <summary>From the sign-in page to the step where the code sent by mail is typed; the mail's text is on the server's log.</summary>
        static Phone StartRegistration(string email, out string mail)
        {
            var phone = new Phone();
            phone.PickDistrict();
            phone.Tap("Register New Family");
            phone.Tap("tap: Next");
            phone.Tap("tap: Next");
            phone.Type("(Email Address)", email);
            var log = new StringWriter();
            var output = Console.Out;
            Console.SetOut(log);
            try { phone.Tap("tap: Next"); }
            finally { Console.SetOut(output); }
            phone.Expect("Email Sent To " + email);
            mail = log.ToString();
            return phone;
        }

        [Fact]
        public void CodeFromTheMailOpensTheParentStep()
        {
            var phone = StartRegistration("rivera.family@example.com", out var mail);
            var code = Regex.Match(mail, @"\[mail\] to rivera.family@example.com: .*code is (\d+)").Groups[1].Value;
            Assert.NotEqual("", code);
            phone.Type("(Code)", code);
            phone.Tap("tap: Next");
            phone.Expect("== RegisterFamilyParent ==");
            phone.Expect("Acedemic Year- ");
        }

        static void Pick(Phone phone, string picker, int choice)
        {
            phone.Expect(picker);
            phone.Screen.Pick(phone.Screen.Find(picker), choice);
            phone.Screen.WaitIdle();
        }

        /// <summary>A new family through the code, parent and address steps to the students step.</summary>
        static Phone ToStudentStep(string email)
        {
            var phone = StartRegistration(email, out var mail);
            phone.Type("(Code)", Regex.Match(mail, @"code is (\d+)").Groups[1].Value);
            phone.Tap("tap: Next");
            phone.Type("(First Name)", "Ana");
            phone.Type("(Last Name)", "Rivera");
            Pick(phone, "picker Relationship", 1);
            phone.Tap("| Next");
            phone.Type("(House)", "12");
            phone.Type("(Street)", "Oak");
            Pick(phone, "picker City", 1);
            phone.Tap("| Next");
            phone.Expect("== RegisterFamilyStudent ==");
            return phone;
        }

        /// <summary>Fills the student shown: name, birth date (after its label), gender, ethnicity and the first race.</summary>
        static void Student(Phone phone, string first, string last, string birth)
        {
            phone.Type("entry: (First Name)", first);
            phone.Type("entry: (Last Name)", last);
            var line = phone.Screen.Render().Split('\n').SkipWhile(l => !l.Contains("Birth Date")).First(l => l.StartsWith("["));
            phone.Screen.Type(int.Parse(line.Substring(1, line.IndexOf(']') - 1)), birth);
            Pick(phone, "picker Gender", 1);
            Pick(phone, "picker Ethnicity", 2);
            phone.Tap("check: [ ]");
        }

        [Fact]
        public void NewFamilyRegistersItsStudentsAndSignsIn()
        {
            var phone = ToStudentStep("rivera.home@example.com");
            Student(phone, "Lucas", "Rivera", "05/20/2016");
            phone.Tap("tap: Add Student");
            phone.Expect("picker : Student 2");
            Student(phone, "Mia", "Rivera", "08/02/2019");
            phone.Tap("tap: Add Student");
            phone.Type("entry: (First Name)", "Extra");
            phone.Tap("tap: Delete Student");
            phone.Expect("picker : Student 2   [1) Student 1  2) Student 2]");
            phone.Tap("| Next");
            phone.Answer("Register Family Student Proceed Button");
            phone.Expect("rivera.home@example.com");
            phone.Type("baseentry: ()", "Rivera#2026");
            phone.Type("baseentry: ()", "Rivera#2026");
            phone.Tap("| Save");
            phone.Expect("Household of Ana Rivera");
            phone.Expect("Student Information 2 Added | Incomplete");
        }

        [Fact]
        public void StudentAlreadyAtTheDistrictIsRefused()
        {
            var phone = ToStudentStep("lopez.again@example.com");
            Student(phone, "Sofia", "Lopez", "04/12/2018");
            phone.Tap("| Next");
            phone.Expect("Duplicate Student\nSofia Lopez 04/12/2018");
        }

        /// <summary>From the packet list: Add Student, the student's name, birth date, gender, grade, ethnicity and race, then Save.</summary>
        static Phone AddStudent(string first, string last, string birth)
        {
            var phone = OpenPacket("orfamily1", "Family#2026");
            phone.Tap("| Add Student");
            phone.Expect("picker : ");
            // A student added before shows first: add another.
            if (phone.Screen.Find("picker : New Student") == 0)
                phone.Tap("| Add Student");
            phone.Screen.Type(phone.After("First Name *"), first);
            phone.Screen.Type(phone.After("Last Name *"), last);
            phone.Screen.Type(phone.After("Birth Date"), birth);
            phone.Screen.Pick(phone.After("Gender"), 2);
            phone.Screen.Pick(phone.After("Grade"), 1);
            phone.Screen.Pick(phone.After("Ethnicity"), 2);
            phone.Screen.Tap(phone.After("Race"));
            phone.Tap("| Save");
            return phone;
        }

        [Fact]
        public void NewStudentJoinsThePacket()
        {
            var phone = AddStudent("Leo", "Bennett", "2021-06-01");
            phone.Expect("Student Information 1 Added | Incomplete");
        }

        [Fact]
        public void StudentAddedToThePacketWhoIsAlreadyAtTheDistrictIsRefused()
        {
            var phone = AddStudent("Emma", "Carter", "2011-02-17");
            phone.Expect("!! alert: Possible Duplicate Entry");
            phone.Expect("Emma Carter 02/17/11");
        }

        [Fact]
        public void PacketWithEveryFormCompleteIsSubmitted()
        {
            // The server refuses the packet when its form was reopened meanwhile: the app says so, and the next try goes through.
            var family = (int)Program.LastStore.T("users").Single(u => (string)u["UserName"] == "orfamily2")["FamilyId"];
            var form = Program.LastStore.T("orPackets").Single(p => (int)p["FamilyId"] == family)["_forms"].Single();
            var saved = Program.LastStore.T("orSaved").Single(d => (int)d["_formId"] == (int)form["Id"]);
            var phone = OpenPacket("orfamily2", "Family#2026");
            phone.Expect("!! alert: Submit Forms ?");
            saved["Status"] = false;
            phone.Answer("Yes");
            phone.Expect("!! alert: Error");
            phone.Answer("OK");
            saved["Status"] = true;

            phone = OpenPacket("orfamily2", "Family#2026");
            phone.Expect("!! alert: Submit Forms ?");
            phone.Answer("Yes");
            phone.Expect("Congratulations");
            phone.Answer("OK");
            phone.Expect("Emergency Contacts | Submitted");
        }

        [Fact]
        public void WrongCodeIsRefused()
        {
            var phone = StartRegistration("wrong.code@example.com", out _);
            phone.Type("(Code)", "000000");
            phone.Tap("tap: Next");
            phone.Expect("!! alert: Invalid Email/Code Combination");
            phone.Answer("Close");
            phone.Expect("Email Sent To wrong.code@example.com");
        }
    
        [Fact]
        public void StudentInformationSavedShowsAgainOnReopening()
        {
            var phone = OpenPacket();
            phone.Tap("Student Information");
            phone.Screen.Type(phone.After("Middle Name"), "Marie");
            phone.Tap("| Save");
            phone.Tap("| Return to List");
            phone.Tap("Student Information | Incomplete | Last Updated");
            phone.Expect("entry: Marie");
        }

        [Fact]
        public void StudentAddressGivenToAnotherStudentShowsAgainOnReopening()
        {
            var phone = OpenPacket();
            phone.Tap("Student Information");
            // Sofia's own address: a street Daniel does not have, which is offered to him.
            phone.Screen.Type(phone.After("Street"), "Maple");
            phone.Tap("| Save");
            phone.Expect("Daniel Lopez");
            phone.Tap("Apply this address to the students below");
            phone.Tap("| Return to List");
            phone.Tap("Student Information | Incomplete | Last Updated");
            phone.Screen.Pick(phone.Screen.Find("picker : Sofia"), 2);
            phone.Expect("picker : Daniel José Lopez");
            phone.Expect("entry: Maple");
            // The form is started over, for the tests that read it.
            phone.Tap("| Start Over");
            phone.Answer("OK");
        }

        [Fact]
        public void StudentInformationMarkedCompleteWithoutFirstNameIsRefused()
        {
            var phone = OpenPacket();
            phone.Tap("Student Information");
            phone.Screen.Type(phone.After("First Name *"), "");
            TickAgree(phone);
            phone.Tap("| Save");
            phone.Expect("!! alert: Error\nRequired Red Field\nFirst Name");
        }

        [Fact]
        public void EmergencyContactSavedShowsAgainOnReopening()
        {
            var phone = OpenPacket();
            phone.Tap("Emergency Contacts");
            phone.Type("entry: 217-555-0150", "217-555-0199");
            phone.Screen.Pick(phone.After("Relationship *"), 4);
            // Sofia's relationship to the contact (the first student's picker).
            phone.Screen.Pick(phone.After("Relationship Of Contact *"), 5);
            // Return to List saves the form first.
            phone.Tap("| Return to List");
            phone.Tap("Emergency Contacts | Incomplete | Last Updated");
            phone.Expect("entry: 217-555-0199");
            phone.Expect("picker : Aunt/Uncle");
            phone.Expect("picker : Neighbor");
        }

        [Fact]
        public void AttachmentIsAddedDownloadedAndDeleted()
        {
            var phone = OpenPacket("orfamily1", "Family#2026");
            var photo = Path.Combine(Directory.CreateDirectory(Path.Combine(phone.Files, "Pictures")).FullName, "certificate.jpg");
            File.WriteAllText(photo, "birth certificate");
            phone.Tap("Birth certificate");
            phone.Answer("Edit");
            phone.Tap("button: BROWSE");
            phone.Answer("Choose image from Photo Library");
            phone.Answer(photo);
            phone.Tap("button: SAVE");
            phone.Tap("Birth certificate | A copy of the new student's birth certificate | certificate.jpg");
            phone.Answer("Download");
            // The viewer's stand-in keeps the file the server sent back in the phone's files folder.
            var kept = Path.Combine(phone.Files, "certificate.jpg");
            Assert.True(System.Threading.SpinWait.SpinUntil(() => Phone.Output.Contains("[document] image/jpeg saved at " + kept), 20000));
            Assert.Equal("birth certificate", File.ReadAllText(kept));
            phone.Tap("Birth certificate");
            phone.Answer("Delete");
            phone.Expect("Birth certificate | A copy of the new student's birth certificate | [No file attached]");
        }
    }
}
