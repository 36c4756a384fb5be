/*
 * Drives the app end to end through a scripted Phone: sign in, open E Forms from the menu, fill
 * fields, then submit or save for later. Each step is checked against the screen text and, for
 * submitted forms, against the PDF the app writes when it shows one. Every test builds its own
 * Phone and relies on the forms, students and users already seeded in the server. Fields are found
 * by their label. Taps use the text a control shows, so each tap must match text on the current
 * screen.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Student360Mobile.Tests
{
    public class EFormsTests
    {
        /// <summary>Types into the first input listed after the label's line.</summary>
        static void Fill(Phone phone, string label, string value)
        {
            // Waiting for the label first means the split below reads a screen that already shows
            // it.
            phone.Expect(label);
            var lines = phone.Shows.Split('\n');
            // Starts at the label's line and takes the first later line beginning with "[", which
            // is how the screen lists a numbered control. If the label is on no line, FindIndex
            // gives -1 and Skip(-1) skips nothing, so the search starts at the top. First throws
            // when no bracketed line follows.
            var line = lines.Skip(System.Array.FindIndex(lines, l => l.Contains(label))).First(l => l.StartsWith("["));
            // The number between the brackets is the control index. A line "[7] entry: ..." gives
            // 7, and the text is typed into control 7.
            phone.Screen.Type(int.Parse(line.Substring(1, line.IndexOf(']') - 1)), value);
            // Lets the app finish reacting to the typed text before the caller's next step reads
            // the screen.
            phone.Screen.WaitIdle();
        }

        /// <summary>The PDF the app saved when it showed a submitted form.</summary>
        static string ShownPdf() => File.ReadAllText(Regex.Matches(Phone.Output, @"\[document\] application/pdf saved at (\S+)").Last().Groups[1].Value);

        /// <summary>parent1 signed in, the E Forms list opened from the menu and its optional forms shown.</summary>
        static Phone OpenOptionalForms()
        {
            var phone = new Phone();
            phone.SignIn("parent1", "Parent#2026");
            // Every sign-in in these tests is followed by this tap before the home screen or menu
            // is used.
            phone.Tap("toolbar: Done");
            phone.Screen.Menu();
            phone.Tap("| E Forms");
            phone.Tap("button: Optional");
            return phone;
        }

        [Fact]
        public void ParentFillsInAndSubmitsTheRequiredFormFromTheHomeHeadline()
        {
            var phone = new Phone();
            phone.SignIn("parent1", "Parent#2026");
            phone.Tap("toolbar: Done");
            phone.Expect("Req E Forms Not Submitted (1)");
            // Opens the required-forms list from the home headline, which counts one form not yet
            // submitted.
            phone.Tap("tap: View");
            phone.Tap("row: Emergency contact form");
            phone.Expect("Who should we call about Daniel at Springfield High School?");

            // A required field left empty stops the submit.
            phone.Tap("| Next");
            phone.Tap("| Submit");
            phone.Expect("!! alert: Error");
            phone.Expect("Contact name");
            phone.Answer("OK");

            // Goes back to the page holding the required fields that the failed submit named.
            phone.Tap("| Previous");
            Fill(phone, "Contact name", "Ana Rivera");
            Fill(phone, "Contact phone", "555-0101");
            phone.Tap("| Next");
            // Ticks the confirmation box, which the PDF later shows as "[X]".
            phone.Tap("check: [ ]");
            phone.Tap("| Submit");
            phone.Answer("OK");
            phone.Expect("row: Emergency contact form | for Daniel Lopez | No due date | Submitted by Maria Lopez");

            // The submitted form opens as its PDF.
            phone.Tap("row: Emergency contact form");
            // Field values appear in the PDF as parenthesised literal strings, so each check looks
            // for the exact label and value text.
            Assert.Contains("(Contact name: Ana Rivera)", ShownPdf());
            Assert.Contains("([X] The information above is correct)", ShownPdf());
        }

        [Fact]
        public void ClosingTheCriticalMessageLeavesTheSubmittedForm()
        {
            var phone = OpenOptionalForms();
            phone.Tap("row: Photo release");
            // This "No" answer makes the app show a message page after the submit. Closing it must
            // land on the list with the form already marked submitted.
            phone.Tap("tap: No");
            phone.Tap("| Submit");
            phone.Answer("OK");
            phone.Expect("Please call the school office");
            phone.Tap("toolbar: Close");
            phone.Expect("row: Photo release | for Sofia Lopez | No due date | Submitted by Maria Lopez");
        }

        [Fact]
        public void StaffSavesAFormForLaterAndReopensIt()
        {
            var phone = new Phone();
            phone.SignIn("staff1", "Staff#2026");
            phone.Tap("toolbar: Done");
            phone.Expect("== Student Search ==");
            phone.Screen.Menu();
            phone.Tap("| E Forms");
            phone.Tap("row: Staff handbook acknowledgement");
            Fill(phone, "Full name as signature", "Linda Nguyen");
            // Saving for later keeps the form listed as not submitted.
            phone.Tap("| Save And Finish Later");
            phone.Expect("row: Staff handbook acknowledgement | No due date | Not Submitted");

            phone.Tap("row: Staff handbook acknowledgement");
            // Reopening asks whether to continue the unfinished form, and continuing restores the
            // typed entry.
            phone.Expect("Unfinished E Form");
            phone.Answer("Continue");
            phone.Expect("entry: Linda Nguyen");
        }

        [Fact]
        public void ParentPicksTheYearAndAttachesAPhotoToAForm()
        {
            var photo = Path.Combine(Path.GetTempPath(), "release.jpg");
            File.WriteAllBytes(photo, new byte[] { 0xFF, 0xD8, 0xFF, 0xC0, 0, 11, 8, 0, 2, 0, 3, 1, 1, 0x11, 0, 0xFF, 0xD9 });
            // The academic year turns in month 8: from month 8 on it is this calendar year and the
            // next, before that the previous year and this one. In month 3 of year Y the label
            // reads "(Y-1)-Y".
            var year = System.DateTime.Today.Month >= 8 ? System.DateTime.Today.Year : System.DateTime.Today.Year - 1;
            var phone = OpenOptionalForms();
            phone.Tap("row: Zoo trip permission");
            phone.Expect("For which year are you submitting this e-Form?");
            phone.Tap($"tap: {year}-{year + 1}");
            // Browse offers a choice of source, then takes a file path, so two answers follow.
            phone.Tap("button: BROWSE");
            phone.Answer("Choose image from Photo Library");
            phone.Answer(photo);
            phone.Expect("baseentry: release.jpg");

            // Saved for later and reopened, the stored slip stays above the controls after it.
            phone.Tap("| Save And Finish Later");
            phone.Tap("row: Zoo trip permission");
            phone.Answer("Continue");
            phone.Expect("baseentry: release.jpg");
            // The attached file must be listed before the control that comes after it on the page.
            // Shows is passed as the failure message.
            Assert.True(phone.Shows.IndexOf("baseentry: release.jpg") < phone.Shows.IndexOf("Phone on the trip day"), phone.Shows);
            phone.Tap("| Submit");
            phone.Answer("OK");
            phone.Expect("row: Zoo trip permission | for Sofia Lopez | No due date | Submitted by Maria Lopez");

            phone.Tap("row: Zoo trip permission");
            Assert.Contains("(Signed permission slip: release.jpg)", ShownPdf());
            // The attachment is embedded in the PDF as an image object, not only named.
            Assert.Contains("/Subtype /Image /Width 3 /Height 2", ShownPdf());
        }
    }
}
