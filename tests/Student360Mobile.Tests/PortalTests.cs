/*
 * Opens each student-portal page from the menu, signed in as a parent, student or staff user, and
 * checks what it renders, the files it saves and the links it opens. Open handles the sign-in, the
 * pop-up, the student choice and the menu entry. Pick selects a picker option and lets the screen
 * settle. Saved confirms a file written to the test's own folder and returns its text. Log output
 * is shared by all tests, so link checks read only the part written after a recorded length.
 */
using System.IO;
using Xamarin.Forms;
using Xunit;
using ZXing.Net.Mobile.Forms;

namespace Student360Mobile.Tests
{
    /// <summary>The student portals, each opened from the menu as a parent, a student or staff.</summary>
    public class PortalTests
    {
        /// <summary>Signs in, closes the new-announcements pop-up, chooses the student in the menu (parents) and opens a menu entry.</summary>
        static Phone Open(string entry, string student = "Daniel", string user = "parent1", string password = "Parent#2026")
        {
            // Each call makes a new Phone, so a second Open in one test begins again with a fresh
            // app and a new files folder.
            var phone = new Phone();
            phone.SignIn(user, password);
            phone.Tap("toolbar: Done");
            phone.Screen.Menu();
            if (user == "parent1")
            {
                // For the parent, the student picker gets option 1 when the student argument is
                // "Sofia" and option 2 for any other value.
                phone.Screen.Pick(phone.Screen.Find("picker Select Student"), student == "Sofia" ? 1 : 2);
                phone.Screen.WaitIdle();
                // Choosing a student can close the menu, so the menu is opened again when its
                // heading is no longer shown.
                if (!phone.Shows.Contains("== Menu =="))
                    phone.Screen.Menu();
            }
            phone.Tap("| " + entry);
            return phone;
        }

        static void Pick(Phone phone, string picker, int choice)
        {
            phone.Screen.Pick(phone.Screen.Find(picker), choice);
            phone.Screen.WaitIdle();
        }

        /// <summary>
        /// Files is a new folder for each Phone, so a "saved at" line for this path in the shared
        /// log can only come from this test; the assertion runs before the file is read.
        /// </summary>
        static string Saved(Phone phone, string file)
        {
            var path = Path.Combine(phone.Files, file);
            Assert.Contains("saved at " + path, Phone.Output);
            return File.ReadAllText(path);
        }

        [Fact]
        public void AnnouncementsByDateOpenWithTheirAttachment()
        {
            var phone = Open("Announcements");
            phone.Expect("row: Semester exams schedule");
            phone.Expect("row: Quiz tomorrow");
            phone.Tap("row: Welcome back");
            // Viewing the attachment saves it to the files folder as calendar.txt.
            phone.Tap("button: View");
            Assert.Contains("winter break", Saved(phone, "calendar.txt"));

            phone.Screen.Back();
            // A date with no announcements shows the empty-state message.
            phone.Type("date:", "2027-12-01");
            phone.Expect("No announcements for selected date");
        }

        [Fact]
        public void AssignmentsOfACourseAndTermOpenWithAttachmentAndProfile()
        {
            var phone = Open("Assignments");
            phone.Expect("row: Biology - | Cell lab report | Classwork | Missing");
            // Option 2 of the view picker changes the missing-work list to the course view, which
            // has a term picker.
            Pick(phone, "picker : Upcoming Missing", 2);
            phone.Expect("picker : Semester 1");
            phone.Expect("B+ (88.5%)");
            phone.Expect("Points 87 / 100 (87% / B)");
            phone.Tap("row: Chapter 4 quiz");
            phone.Tap("row: parabolas.txt");
            Assert.Contains("Graph y = x^2", Saved(phone, "parabolas.txt"));
            // Taps item number 1 directly, without waiting for any text; the WaitIdle below lets
            // the page settle first.
            phone.Screen.Tap(1);
            phone.Screen.WaitIdle();
            phone.Expect("Quadratic equations worksheet");

            phone.Screen.Back();
            phone.Tap("tap: Teacher Profile");
            phone.Tap("tap: syllabus");
            Assert.Contains("units 1-8", Saved(phone, "syllabus.txt"));

            phone.Screen.Back();
            // Option 2 of the term picker selects a term with no assignments, which gives the
            // message naming the course and the term.
            Pick(phone, "picker : Semester 1", 2);
            phone.Expect("No assignments exist for Algebra II in Semester 2");
        }

        [Fact]
        public void EmailTeacherOfACourseAddressesItsTeacherAboutTheCourse()
        {
            var phone = Open("Assignments");
            Pick(phone, "picker : Upcoming Missing", 2);
            // Only log text written after this length is searched, so links opened by earlier
            // tests cannot satisfy the check.
            var before = Phone.Output.Length;
            phone.Tap("tap: Linda Nguyen");
            // The subject is percent-encoded: %2C is a comma and %20 a space, so it holds the
            // student's name and the course.
            Assert.Contains("[open] mailto:staff1@springfield.example?subject=Lopez%2C%20Daniel%20-%20Algebra%20II", Phone.Output.Substring(before));
        }

        [Fact]
        public void AttendanceByDateAndByCourseWithLegend()
        {
            var phone = Open("Attendance");
            phone.Expect("| Tardy | 1 Period(s) | T");
            phone.Tap("| Absent - excused | Full Day | A");
            phone.Expect("MTH201-01");
            phone.Tap("button: Legend");
            phone.Expect("== Attendance Code Legend ==");

            phone.Screen.Back();
            // Two Backs leave the legend and then the day's detail, returning to the attendance
            // list.
            phone.Screen.Back();
            // Option 4 of the view picker lists attendance by course, with counts per course.
            Pick(phone, "picker : Attendance By Date", 4);
            phone.Expect("row: 2 | Biology | Robert Hale | 0 | 1");
            phone.Tap("row: 1 | Algebra II | Linda Nguyen | 1 | 0");
            phone.Expect("== Attendance Detail ==");
            var before = Phone.Output.Length;
            phone.Tap("tap: Linda Nguyen");
            Assert.Contains("[open] mailto:staff1@springfield.example", Phone.Output.Substring(before));
        }

        [Fact]
        public void ScheduleActionsLeadToTheCoursePages()
        {
            var phone = Open("Student Schedule");
            Pick(phone, "picker : Today Schedule", 3);
            phone.Tap("row: 2 | Full Year | Biology | Robert Hale | Lab 1");
            // The row offers an action sheet titled with the course name and section, and for this
            // course it has no teacher-profile choice.
            phone.Expect("!! choose: Biology SCI110-02");
            Assert.DoesNotContain("Teacher Profile", phone.Shows);
            phone.Answer("Cancel");

            phone.Tap("row: 1 | Full Year | Algebra II");
            phone.Answer("Class Information");
            phone.Expect("== Algebra II Class Information ==");
            phone.Expect("Bring a graphing calculator");
            phone.Screen.Back();
            // The schedule reloads its rows when it shows again: a row of the old list tapped meanwhile is not selected.
            phone.Screen.WaitIdle();
            phone.Tap("row: 1 | Full Year | Algebra II");
            phone.Answer("Assignments");
            phone.Expect("picker : Algebra II");
        }

        [Fact]
        public void BehaviorIncidentsOpenTheirDetails()
        {
            var phone = Open("Behavior");
            phone.Expect("Dress code");
            phone.Tap("Classroom disruption");
            phone.Expect("== Behavior Details ==");
            phone.Expect("After-school detention");
            phone.Expect("Room 204");
        }

        [Fact]
        public void DocumentsOpenInlineOrFetched()
        {
            var phone = Open("Documents");
            phone.Tap("row: Immunization record");
            Assert.Contains("immunizations up to date", Saved(phone, "immunization.txt"));
            phone.Tap("button: View");
            Assert.Contains("on track", Saved(phone, "progress.txt"));
        }

        [Fact]
        public void GradesOpenTheirDetailWithPreviousAndNextTerms()
        {
            var phone = Open("Grades");
            phone.Expect("picker : S1");
            phone.Expect("Semester grades are final");
            phone.Tap("row: 1 | Full Year | Algebra II | Linda Nguyen | B+");
            phone.Expect("Strong test scores");
            // Moving to the next term shows a Previous link, and the first term's comment is no
            // longer on screen.
            phone.Tap("tap: Next");
            phone.Expect("tap: Previous");
            Assert.DoesNotContain("Strong test scores", phone.Shows);
            phone.Tap("tap: Previous");
            phone.Expect("Strong test scores");
        }

        [Fact]
        public void StandardsGradesOfAnElementaryStudent()
        {
            var phone = Open("Grades", "Sofia");
            // Standards-based grades are on the page's second tab.
            phone.Screen.Tab(2);
            phone.Expect("picker : T2");
            phone.Expect("Reads grade-level text fluently");
            Pick(phone, "picker : T2", 1);
            phone.Tap("tap: 2");
            phone.Expect("== Grade Detail ==");
            phone.Expect("Reading has improved");
            phone.Expect("Follows directions");
        }

        [Fact]
        public void StudentDetailsShowContactsAndMaskTheLocker()
        {
            var phone = Open("Student Details");
            phone.Expect("Maya Ortiz");
            // The locker combination stays hidden until the glyph toggle is tapped.
            Assert.DoesNotContain("12-34-56", phone.Shows);
            phone.Screen.Tap(phone.Screen.Find("tap: \ue8f4"));
            phone.Expect("12-34-56");
            phone.Tap("tap: Carlos Lopez");
            phone.Expect("== Parent Contact Details ==");
            phone.Expect("City Water Dept.");
        }

        [Fact]
        public void PortfolioItemOpens()
        {
            var phone = Open("Student Portfolio");
            phone.Expect("| Short story |");
            phone.Tap("| Cell lab photos |");
            Assert.Contains("Onion epidermis", Saved(phone, "onion-cells.txt"));
        }

        [Fact]
        public void TransportationListsRoutesOrSaysThereAreNone()
        {
            var phone = Open("Transportation");
            phone.Expect("Oak St & 5th Ave");
            phone.Expect("Library 7");

            // The second student has no routes, so the page shows its empty-state text.
            phone = Open("Transportation", "Sofia");
            phone.Expect("No Transportation Data Exists");
        }

        [Fact]
        public void AcademicHistoryHighSchoolOnlySwitch()
        {
            var phone = Open("Academic History");
            phone.Expect("Honors World History");
            phone.Expect("Weighted GPA: 4.00000");
            Assert.DoesNotContain("Pre-Algebra", phone.Shows);
            // The box starts checked, and earlier courses are hidden while it is; unchecking it
            // brings them back.
            phone.Tap("check: [x]");
            phone.Expect("Pre-Algebra");
        }

        [Fact]
        public void StudentIdCardDrawsTheStudentNumberBarcode()
        {
            var phone = Open("Student ID Card", user: "student1", password: "Student#2026");
            phone.Expect("#100202");
            phone.Expect("Springfield High School");
            var card = (ContentPage)phone.Screen.CurrentPage;
            // Loop.Invoke runs the lookup on the UI loop and returns the named barcode view.
            var barcode = phone.Screen.Loop.Invoke(() => card.FindByName<ZXingBarcodeImageView>("BarCodeId"));
            Assert.Equal("100202", barcode.BarcodeValue);
            // The barcode is rendered into an image stream rather than loaded from a file or a
            // URL.
            Assert.IsType<StreamImageSource>(barcode.Source);
        }

        [Fact]
        public void DistrictLinksForParentsAndStaffLinksForStaff()
        {
            var phone = Open("External Links");
            phone.Expect("row: High school athletics");
            var before = Phone.Output.Length;
            phone.Tap("row: District website");
            Assert.Contains("[open] http://www.springfield.example", Phone.Output.Substring(before));

            // A staff sign-in gets its own links list, which does not include the district links
            // that parents see.
            phone = Open("Staff Links", user: "staff1", password: "Staff#2026");
            phone.Expect("row: Payroll and HR");
            Assert.DoesNotContain("District website", phone.Shows);
        }
    }
}
