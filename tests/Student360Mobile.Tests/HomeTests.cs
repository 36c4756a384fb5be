/*
 * Drives the parent and student app through a scripted Phone whose screen is read as text lines,
 * with tappable items written as "[n] ...", and which taps, types or answers prompts by their
 * visible text. Each test starts from Home, which signs in and waits for the home toolbar, then
 * walks through one feature and asserts on what the screen shows. TapAfter and TapBefore turn a
 * visible line into its item number when the same text occurs more than once on a page. The
 * re-enrolment test also signs in to the directory server over HTTP and checks the result outside
 * the app.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xunit;

namespace Student360Mobile.Tests
{
    /// <summary>The parent/student shell and home: menu, year, cards, alerts, headlines, re-enrolment, check-in/out, absence notice.</summary>
    public class HomeTests
    {
        /// <summary>Signs in (on the V9 district when v9) and closes the new-announcements pop-up: the home page shows.</summary>
        static Phone Home(bool v9 = false, string user = "parent1", string password = "Parent#2026")
        {
            // A new Phone per call, so a test that calls Home twice gets a second, separate
            // sign-in.
            var phone = new Phone();
            // The V9 sign-in needs a role: a user whose name starts with "student" signs in as
            // Student, any other as Parent.
            if (v9)
                phone.SignInV9(user.StartsWith("student") ? "Student" : "Parent", user, password);
            else
                phone.SignIn(user, password);
            // Done closes the announcements pop-up; waiting for the Select Year toolbar item makes
            // sure the home page is up before the test goes on.
            phone.Tap("toolbar: Done");
            phone.Expect("toolbar: Select Year");
            return phone;
        }

        /// <summary>Taps the numbered item holding text (after skipping some) that comes after the line holding heading.</summary>
        static void TapAfter(Phone phone, string heading, string text, int skip = 0)
        {
            phone.Expect(heading);
            // Lines are scanned from the first one containing heading, that line included, and
            // only numbered lines holding text count; skip passes over earlier matches, and First
            // throws when none is left, failing the test. With skip 1 and two "tap:" items under
            // the heading, the second one is tapped.
            var line = phone.Shows.Split('\n').SkipWhile(l => !l.Contains(heading)).Where(l => l.StartsWith("[") && l.Contains(text)).Skip(skip).First();
            // The digits between the leading "[" and the first "]" are the item index: "[14]
            // button: View" gives 14.
            phone.Screen.Tap(int.Parse(line.Substring(1, line.IndexOf(']') - 1)));
            // Waiting for the page to settle keeps the caller's next read of Shows from seeing the
            // old screen.
            phone.Screen.WaitIdle();
        }

        /// <summary>Taps the numbered item just before the line holding label (radio buttons and their labels).</summary>
        static void TapBefore(Phone phone, string label)
        {
            phone.Expect(label);
            // Only lines above the first one equal to label once trimmed are kept, and the last
            // numbered one among them is taken: "[7] radio: ( )" followed by "    Check Out" taps
            // item 7.
            var line = phone.Shows.Split('\n').TakeWhile(l => l.Trim() != label).Last(l => l.StartsWith("["));
            phone.Screen.Tap(int.Parse(line.Substring(1, line.IndexOf(']') - 1)));
            phone.Screen.WaitIdle();
        }

        /// <summary>Adds a file through the attachment page's photo-library prompt.</summary>
        static void Attach(Phone phone, string name, string text)
        {
            // The file is written into the phone's Files folder first, because the photo-library
            // prompt is answered with its full path.
            var file = Path.Combine(phone.Files, name);
            File.WriteAllText(file, text);
            phone.Tap("Add Attachments");
            phone.Tap("button: BROWSE");
            // The two prompts are answered in order: the source, then the file path.
            phone.Answer("Choose image from Photo Library");
            phone.Answer(file);
            phone.Tap("button: SAVE");
        }

        [Fact]
        public void MenuEntriesOpenTheirPagesAndAnotherChildReloadsThePage()
        {
            var phone = Home();
            phone.Screen.Menu();
            // Each entry is opened from the side menu, checked by its page title, and the menu is
            // reopened for the next one.
            foreach (var entry in new[] { "Announcements", "Attendance", "Fee Title", "Student Schedule", "Settings" })
            {
                phone.Tap("| " + entry);
                phone.Expect("== " + entry + " ==");
                phone.Screen.Menu();
            }
            phone.Tap("| Announcements");
            phone.Screen.Menu();
            // Choosing another student in the menu's picker keeps the Announcements page and
            // reloads it for that child, shown by "Lopez, Daniel".
            phone.Screen.Pick(phone.Screen.Find("picker Select Student"), 2);
            phone.Screen.WaitIdle();
            phone.Expect("== Announcements ==");
            phone.Expect("Lopez, Daniel");
        }

        [Fact]
        public void PickingAnotherYearReloadsHomeButADisabledYearCannotBePicked()
        {
            var phone = Home();
            phone.Tap("toolbar: Select Year");
            // Tapping the year marked Not enrolled does nothing, so the Select Year page must
            // still be open.
            phone.Tap("2025-2026 (Not enrolled)");
            phone.Expect("== Select Year ==");
            phone.Tap("row: 2027-2028");
            phone.Expect("Grade 04");
            phone.Expect("Projected");
            phone.Expect("No Grades");
            phone.Screen.Menu();
            // The chosen year carries over to the other child, who is not enrolled in it.
            phone.Screen.Pick(phone.Screen.Find("picker Select Student"), 2);
            phone.Screen.WaitIdle();
            phone.Expect("Not Enrolled In 2027-2028");
        }

        [Fact]
        public void HomeCardsShowTheChildsDataAndOpenTheirDetailsAndEntries()
        {
            var phone = Home();
            // The announcement date is counted back from today and formatted MM/dd/yy, so the
            // check holds on any run date.
            phone.Expect(DateTime.Today.AddDays(-2).ToString("MM/dd/yy") + " - Welcome back");
            phone.Expect("Grade 3 Homeroom");
            phone.Expect("tap: Lunch Menus");
            phone.Expect("Fee Title | $27.50 Due");
            // The Book fair headline opens its detail, closed again with Done.
            phone.Tap("Book fair");
            phone.Expect("Books for every reader.");
            phone.Tap("toolbar: Done");
            phone.Tap("tap: More");
            phone.Expect("web: Welcome back to a new term");
            phone.Tap("toolbar: Done");
            // Grades and Student Schedule each have a View button, so TapAfter picks the one under
            // that card's heading.
            TapAfter(phone, "Grades", "button: View");
            phone.Expect("== Traditional ==");
            phone.Screen.Menu();
            phone.Tap("| Home");
            TapAfter(phone, "Student Schedule", "button: View");
            phone.Expect("== Student Schedule ==");
        }

        [Fact]
        public void OnTheV9DistrictAParentSeesAlertsAndTheEnlargedPhoto()
        {
            var phone = Home(v9: true);
            phone.Tap("alertfamilyv10.png");
            phone.Expect("Alerts For Sofia");
            phone.Expect("Pick-up by mother only");
            phone.Screen.Back();
            phone.Screen.WaitIdle();
            // The enlarged photo adds another NoPhoto.png line, so the count must grow by exactly
            // one after the tap.
            var before = phone.Shows.Split('\n').Count(l => l.Contains("NoPhoto.png"));
            phone.Tap("NoPhoto.png");
            Assert.Equal(before + 1, phone.Shows.Split('\n').Count(l => l.Contains("NoPhoto.png")));
        }

        [Fact]
        public void AClosedOptionalFormsHeadlineStaysClosedAndTheDocumentsHeadlineOpensDocuments()
        {
            var phone = Home();
            // Skip 1 taps the second "tap:" item under the heading, which closes the headline; it
            // must stay gone after Home is loaded again.
            TapAfter(phone, "Optional E Forms Available", "tap:", 1);
            Assert.DoesNotContain("Optional E Forms Available", phone.Shows);
            phone.Screen.Menu();
            phone.Tap("| Home");
            phone.Expect("Grade 3 Homeroom");
            Assert.DoesNotContain("Optional E Forms Available", phone.Shows);

            // A second sign-in on the V9 district, where the other student has the Documents
            // headline.
            phone = Home(v9: true);
            phone.Screen.Menu();
            phone.Screen.Pick(phone.Screen.Find("picker Select Student"), 2);
            phone.Screen.WaitIdle();
            TapAfter(phone, "New Documents Published", "tap: View");
            phone.Expect("== Documents ==");
            phone.Expect("Uploaded By | Linda Nguyen");
        }

        [Fact]
        public async Task ReEnrolmentNeedsAStudentAndAGradeThenMarksTheStudent()
        {
            var phone = Home(v9: true);
            phone.Tap("button: RE-ENROLL STUDENTS");
            phone.Expect("Re Enroll Student Into 2027-2028");
            phone.Expect("Re-enroll Daniel Lopez");
            // Next with no student ticked, then with no grade picked, raises an Error alert each
            // time; OK dismisses it.
            phone.Tap("| Next");
            phone.Expect("!! alert: Error");
            phone.Answer("OK");
            phone.Tap("check: [ ]");
            phone.Tap("| Next");
            phone.Expect("!! alert: Error");
            phone.Answer("OK");
            // With a student ticked and grade choice 11 picked, Next moves on to Online
            // Registration.
            phone.Screen.Pick(phone.Screen.Find("picker"), 11);
            phone.Tap("| Next");
            phone.Expect("== Online Registration ==");

            // The trailing "/" keeps the base path, so "token" and "AppApi/..." resolve under it;
            // S360_DIRECTORY_URL must hold the server address.
            var http = new HttpClient { BaseAddress = new Uri(Environment.GetEnvironmentVariable("S360_DIRECTORY_URL") + "/") };
            // A password grant for parent1; "%23" is the URL-encoded "#" of the password.
            var reply = await http.PostAsync("token", new StringContent("grant_type=password&username=parent1&password=Parent%232026&scope=2"));
            http.DefaultRequestHeaders.Add("Authorization", "Bearer " + Newtonsoft.Json.Linq.JObject.Parse(await reply.Content.ReadAsStringAsync())["access_token"]);
            // Once the student is re-enrolled, the re-enroll list for that family and year comes
            // back as an empty JSON array.
            Assert.Equal("[]", await http.GetStringAsync("AppApi/VelneVo/Student/GetReEnrollStudentsList?studentId=0&familyId=501&yearId=10001"));
        }

        [Fact]
        public void ACheckOutRequestIsSavedWithItsAttachmentAndShownAgain()
        {
            var phone = Home(v9: true);
            phone.Tap("button: CHECK IN/ CHECK OUT");
            // Selects the radio button labelled Check Out.
            TapBefore(phone, "Check Out");
            phone.Tap("button: Change");
            // The time prompt gets 07:45, which the reopened request shows as "07:45 AM".
            phone.Answer("07:45");
            phone.Type("(Reason)", "Dentist appointment");
            Attach(phone, "dentist.txt", "Dentist note");
            // The attachment list shows the file under its name with ".jpg" appended.
            phone.Expect("dentist.txt.jpg");
            phone.Tap("| Save");
            phone.Expect("button: CHECK IN/ CHECK OUT");

            phone.Tap("button: CHECK IN/ CHECK OUT");
            phone.Expect("You are editing an existing request that was submitted at");
            phone.Expect("07:45 AM");
            phone.Expect("radio: (o)");
            // The radio line nearest above the Check Out label must be the selected one, so the
            // saved request is a check-out.
            Assert.Contains("(o)", phone.Shows.Split('\n').TakeWhile(l => l.Trim() != "Check Out").Last(l => l.Contains("radio")));
            phone.Expect("editor: Dentist appointment");
            phone.Tap("dentist.txt.jpg");
            // Opening the attachment writes it to Files under the shown name, with the text
            // written before.
            Assert.Equal("Dentist note", File.ReadAllText(Path.Combine(phone.Files, "dentist.txt.jpg")));
        }

        [Fact]
        public void AnAbsenceNoticeOverAWeekendIsSavedAfterConfirmingAndShownAgain()
        {
            var phone = Home(v9: true);
            phone.Tap("button: ABSENCE NOTICE");
            // Days to the next Friday, 0 to 6: a Wednesday gives (5 - 3 + 7) % 7 = 2, a Friday 0,
            // a Saturday (5 - 6 + 7) % 7 = 6. The range then runs from that Friday to the Monday
            // three days later, across the weekend.
            var friday = DateTime.Today.AddDays(((int)DayOfWeek.Friday - (int)DateTime.Today.DayOfWeek + 7) % 7);
            phone.Type("date:", friday.ToString("yyyy-MM-dd"));
            // The end date field is taken as the item two numbers after the first date field.
            phone.Screen.Type(phone.Screen.Find("date:") + 2, friday.AddDays(3).ToString("yyyy-MM-dd"));
            phone.Type("editor:", "Family trip");
            phone.Tap("| Save");
            // The confirmation lists the Saturday in MM/dd/yyyy; Proceed accepts it and returns
            // home.
            phone.Expect(friday.AddDays(1).ToString("MM/dd/yyyy"));
            phone.Answer("Proceed");
            phone.Expect("button: ABSENCE NOTICE");

            phone.Tap("button: ABSENCE NOTICE");
            phone.Expect("You are editing an existing request that was submitted on");
            phone.Expect("editor: Family trip");
            phone.Expect("date: " + friday.AddDays(3).ToString("yyyy-MM-dd"));
        }

        [Fact]
        public void AnAbsenceNoticeWithoutReasonIsSavedButOneOverFiveSchoolDaysIsRefused()
        {
            var phone = Home(v9: true);
            phone.Screen.Menu();
            // This notice is made for the student chosen in the menu picker, not the one shown at
            // sign-in.
            phone.Screen.Pick(phone.Screen.Find("picker Select Student"), 2);
            phone.Screen.WaitIdle();
            phone.Tap("button: ABSENCE NOTICE");
            // An empty reason is still saved: home shows again and reopening finds an existing
            // request.
            phone.Type("editor:", "");
            phone.Tap("| Save");
            phone.Expect("button: ABSENCE NOTICE");
            phone.Tap("button: ABSENCE NOTICE");
            phone.Expect("You are editing an existing request that was submitted on");

            phone.Type("editor:", "Surgery");
            // Next Monday is found the same way; Monday to Monday + 13, a Sunday, covers ten
            // weekdays, over the five-day limit.
            var monday = DateTime.Today.AddDays(((int)DayOfWeek.Monday - (int)DateTime.Today.DayOfWeek + 7) % 7);
            phone.Type("date:", monday.ToString("yyyy-MM-dd"));
            phone.Screen.Type(phone.Screen.Find("date:") + 2, monday.AddDays(13).ToString("yyyy-MM-dd"));
            phone.Tap("| Save");
            phone.Expect("cannot be more than 5 school days");
            phone.Answer("OK");
            // After the refusal, leaving and reopening shows the reason blank again, so the
            // Surgery change was not saved.
            phone.Screen.Back();
            phone.Tap("button: ABSENCE NOTICE");
            phone.Expect("editor: (Reason)");
        }
    }
}
