using System;
using System.Linq;
using Student360Mobile.Stubs.Server;
using Xunit;

namespace Student360Mobile.Tests
{
    public class FrmaTests
    {
        /// <summary>The current academic year as the server names it.</summary>
        static string ThisYear
        {
            get
            {
                // The same turn as in the E Forms tests: month 8 or later starts the academic year
                // in this calendar year, earlier months in the previous one.
                var ay = DateTime.Today.Month >= 8 ? DateTime.Today.Year : DateTime.Today.Year - 1;
                return $"{ay}-{ay + 1}";
            }
        }

        /// <summary>Signs in as parent1 and opens the meal application of one of the two households.</summary>
        static Phone OpenHousehold(string household)
        {
            var phone = new Phone();
            phone.SignIn("parent1", "Parent#2026");
            phone.Tap("toolbar: Done");
            phone.Screen.Menu();
            phone.Tap("Free/Reduced Meal Application");
            phone.Expect("You are associated with students in multiple households.");
            phone.Tap(household);
            return phone;
        }

        /// <summary>Starts a new application for this year and signs it (pages 1 to 3).</summary>
        static Phone StartAndSign()
        {
            var phone = OpenHousehold("Primary Household");
            phone.Tap("Start New Application");
            // The year prompt is answered with this academic year's label.
            phone.Answer(ThisYear);
            phone.Tap("| Next");
            phone.Tap("| Next");
            // This box must be ticked before the next page.
            // WizardRefusesAMissingSignatureOrCaseNumber shows that Next without it raises an
            // error.
            phone.Tap("check: [ ]");
            phone.Expect("Maria Lopez");
            phone.Tap("| Next");
            phone.Expect("Sofia Ana Lopez");
            phone.Tap("| Next");
            phone.Expect("Supplemental Nutrition Assistance Program");
            return phone;
        }

        /// <summary>A new application signed, past the questions on foster care, homelessness, migrancy and running away (all No), on the children's step.</summary>
        static Phone ToTheChildren()
        {
            var phone = StartAndSign();
            phone.Tap("| Next");
            phone.Tap("button: No");          // foster care
            phone.Tap("| Next");
            // Waits until the page shows a "No" button at index 12. The three questions below all
            // carry a "No" button, so a tap by label could not tell them apart.
            phone.Expect("[12] button: No");
            foreach (var no in new[] { 8, 10, 12 }) // homeless, migrant, runaway
            {
                phone.Screen.Tap(no);
                phone.Screen.WaitIdle();
            }
            phone.Tap("| Next");
            return phone;
        }

        [Fact]
        public void ApplicationWithAnAddedChildIsReopened()
        {
            var phone = ToTheChildren();
            phone.Tap("Add Child");
            phone.Screen.Type(phone.After("First Name *"), "Mateo");
            phone.Screen.Type(phone.After("Last Name *"), "Lopez");
            phone.Tap("| Save");
            phone.Expect("Mateo Lopez");
            // Saves unfinished, so the list shows it as not submitted and it can be reopened with
            // Edit.
            phone.Tap("| Save And Finish Later");
            phone.Tap("Status | Not Submitted");
            phone.Answer("Edit");
            // From the introduction to the children's page, through the answers saved.
            for (var page = 0; page < 7; page++)
                phone.Tap("| Next");
            phone.Expect("Mateo Lopez");
            // The year takes one open application: this one goes, for the tests that start another.
            Program.LastStore.T("frmaApps").Where(a => a["Children"].Any(c => (string)c["FirstName"] == "Mateo")).ToList().ForEach(a => a.Remove());
        }

        [Fact]
        public void ParentSubmitsANewApplicationWithACaseNumber()
        {
            var phone = StartAndSign();
            // Ticking the program makes its case number required, as
            // WizardRefusesAMissingSignatureOrCaseNumber shows.
            phone.Tap("check: [ ]");
            phone.Type("(SNAP Case Number *)", "SN-4471");
            phone.Tap("| Next");
            phone.Tap("| Next");
            phone.Expect("Medicaid or CHIP");
            phone.Tap("tap: No");
            // This control is tapped by its place after the "Yes, but only" option, since its own
            // label is not unique.
            phone.Screen.Tap(phone.Screen.Find("tap: Yes, but only") + 4);
            phone.Screen.WaitIdle();
            phone.Tap("| Next");
            phone.Expect("I certify");
            // Not certified: the submit is refused.
            phone.Tap("| Submit");
            phone.Expect("must be checked before the application can be submitted");
            phone.Answer("Ok");
            phone.Tap("check: [ ]");
            phone.Tap("| Submit");
            // After the submit, Close returns to the household's list, where the new application
            // shows as submitted.
            phone.Tap("| Close");
            phone.Expect("Status | Submitted");
            phone.Expect("Current Status will not update until submission has been accepted.");

            // Last takes the newest application of family 501, so applications left by earlier
            // tests do not match.
            var app = Program.LastStore.T("frmaApps").Last(a => (int)a["FamilyID"] == 501);
            Assert.Equal("submitted", (string)app["Status"]);
            // The case number is kept on the selected program entry.
            Assert.Equal("SN-4471", (string)app["Programs"].First(p => (bool?)p["Selected"] == true)["CaseNumber"]);
            Assert.Equal("Maria Lopez", (string)app["SignedByName"]);
        }

        [Fact]
        public void ParentViewsReopensAndDeletesApplications()
        {
            var phone = OpenHousehold("Secondary Household");
            phone.Tap("Status | Accepted");
            phone.Answer("View");
            // Viewing an accepted application saves a PDF, and its file name carries the
            // application id 80100.
            Assert.Contains("[document] application/pdf saved at", Phone.Output);
            Assert.Contains("FrmaApplication80100.pdf", Phone.Output);

            phone.Tap("Status | Not Submitted");
            phone.Answer("Edit");
            phone.Tap("| Next");
            phone.Tap("| Next");
            // Two pages in, the reopened application shows its saved box as ticked. Cancel then
            // leaves without saving.
            phone.Expect("check: [x]");
            phone.Tap("| Cancel");

            phone.Tap("Status | Not Submitted");
            phone.Answer("Delete");
            phone.Expect("Are you sure you want to delete the application");
            // After confirming, only the accepted application is listed, and the deleted one,
            // 80110, is gone from the store.
            phone.Answer("Ok");
            phone.Expect("Status | Accepted");
            Assert.DoesNotContain("Not Submitted", phone.Shows);
            Assert.DoesNotContain(Program.LastStore.T("frmaApps"), a => (int)a["ID"] == 80110);
        }

        [Fact]
        public void WizardRefusesAMissingSignatureOrCaseNumber()
        {
            var phone = OpenHousehold("Primary Household");
            phone.Tap("Start New Application");
            phone.Answer(ThisYear);
            phone.Tap("| Next");
            phone.Tap("| Next");
            // The third Next, with the box on this page left unticked, raises the error.
            phone.Tap("| Next");
            phone.Expect("!! alert: Error");
            phone.Answer("OK");
            phone.Tap("check: [ ]");
            phone.Tap("| Next");
            phone.Tap("| Next");
            // The program is ticked but no case number is typed, so the wizard names the program
            // whose case number is missing.
            phone.Tap("check: [ ]");
            phone.Tap("| Next");
            phone.Expect("Case Number Required : SNAP");
        }

        [Fact]
        public void RequiredIncomeLeftEmptyIsRefused()
        {
            var phone = ToTheChildren();
            phone.Expect("Daniel José Lopez");
            phone.Tap("| Next");
            // The question text keeps its bold tags, so the screen shows them as written.
            phone.Expect("Does <B>Daniel José Lopez</B>");
            phone.Tap("button: No");          // Sofia
            // Tapped by index, two places after the first "Yes" button.
            phone.Screen.Tap(phone.Screen.Find("button: Yes") + 2);
            phone.Screen.WaitIdle();
            phone.Tap("| Next");
            phone.Expect("Earnings from work");
            phone.Tap("button: Yes");
            phone.Tap("button: Add Income Source");
            phone.Tap("Frequency *");
            phone.Answer("Monthly");
            var add = phone.Screen.Find("button: Add Income Source");
            // Both taps are made by index relative to the Add Income Source button.
            phone.Screen.Tap(add + 2);
            phone.Screen.Tap(add + 4);
            phone.Tap("| Next");
            // An income source with a frequency but no amount stops the wizard until the amount is
            // filled.
            phone.Expect("Income: is Required");
            phone.Answer("OK");
            // The empty amount entry shows as "()", and Find gives its index for typing.
            phone.Screen.Type(phone.Screen.Find("entry: ()"), "450");
            phone.Tap("| Next");
            phone.Expect("Carlos Lopez");
            // Both adults earn wages, and Maria has no self-employment income: Carlos still has to answer that question himself.
            foreach (var adult in new[] { "Maria", "Carlos" })
            {
                phone.Tap("| Next");
                phone.Expect($"Does {adult} Lopez receive other income?");
                foreach (var tap in new[] { 8, 9, 12, 14, 16, 18, 20 }) // Yes to earnings from work alone
                {
                    phone.Screen.Tap(tap);
                    phone.Screen.WaitIdle();
                }
                phone.Tap("| Next");
                // Waits for the next page before tapping by index.
                phone.Expect("[10] button: No");
                phone.Screen.Tap(7);
                phone.Screen.WaitIdle();
                phone.Tap("button: Add Income Source");
                phone.Tap("Frequency *");
                phone.Answer("Monthly");
                phone.Screen.Type(phone.Screen.Find("entry: ()"), "2400");
                // This extra tap is made only on the first adult's page.
                if (adult == "Maria")
                {
                    phone.Screen.Tap(phone.Screen.Find("button: Add Income Source") + 2);
                    phone.Screen.WaitIdle();
                }
            }
            phone.Tap("| Next");
            // The wizard stops on the second adult's self-employment amount, which is still
            // required.
            phone.Expect("Net income from self-employment: is Required");
        }
    }
}
