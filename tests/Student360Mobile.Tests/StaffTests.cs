/*
 * Drives a simulated phone through the staff and teacher screens: student search, barcode ID
 * scans, the support audit page, class attendance and the communication log on V10 and V9. Barcode
 * builds a small greyscale PNG from ZXing pixel data, and a scan prompt is answered with that
 * file's path as if it were a camera picture. Results are checked on the screen and also in
 * Program.LastStore, the server's tables. The communication log tests delete their rows in finally
 * blocks because another test expects exactly one entry for Ava.
 */
using System;
using System.Linq;
using Student360Mobile.Stubs.Server;
using Xunit;

namespace Student360Mobile.Tests
{
    public class StaffTests
    {
        /// <summary>
        /// Signs in as staff1 and taps the toolbar's Done that follows sign-in, which leaves the
        /// phone on Student Search.
        /// </summary>
        Phone SignInStaff()
        {
            var phone = new Phone();
            phone.SignIn("staff1", "Staff#2026");
            phone.Tap("toolbar: Done");
            return phone;
        }

        /// <summary>Writes a PNG (8-bit grey) of a Code 128 barcode of the text, as a camera picture of a student ID would give.</summary>
        static void Barcode(string path, string text)
        {
            // The pixel data holds four bytes per pixel. The barcode is only black and white, so
            // the first byte of each pixel serves as its grey level.
            var pixels = new ZXing.BarcodeWriterPixelData { Format = ZXing.BarcodeFormat.CODE_128, Options = new ZXing.Common.EncodingOptions { Width = 300, Height = 100 } }.Write(text);
            // rows collects the zlib-compressed scanlines for IDAT. leaveOpen is true so rows can
            // still be read after the using block ends; disposing z is what flushes the last
            // compressed block into it.
            var rows = new System.IO.MemoryStream();
            using (var z = new System.IO.Compression.ZLibStream(rows, System.IO.Compression.CompressionLevel.Fastest, true))
                for (int y = 0; y < pixels.Height; y++)
                {
                    // Each PNG scanline starts with a filter-type byte, and 0 means none. A row
                    // 300 pixels wide is therefore 301 bytes before compression.
                    z.WriteByte(0);
                    // The index (y * Width + x) * 4 picks the first byte of pixel x in row y. For
                    // example, x = 2 and y = 1 at width 300 gives 1208.
                    for (int x = 0; x < pixels.Width; x++) z.WriteByte(pixels.Pixels[(y * pixels.Width + x) * 4]);
                }
            var png = new System.IO.MemoryStream();
            // The eight-byte signature that every PNG file starts with.
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            // Writes one chunk: its length (big-endian, counting the data only), the four-letter
            // type, the data, then four zero bytes in place of the CRC.
            void Chunk(string type, byte[] data)
            {
                var head = new byte[8];
                System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(head, data.Length);
                System.Text.Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
                png.Write(head);
                png.Write(data);
                png.Write(new byte[4]); // CRC (not checked by the scanner)
            }
            // IHDR is 13 bytes: width, height, then a bit depth of 8 at byte 8. Bytes 9 to 12 stay
            // zero, which means greyscale colour, the default compression and filter method, and
            // no interlacing.
            var ihdr = new byte[13];
            System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(ihdr, pixels.Width);
            System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(ihdr.AsSpan(4), pixels.Height);
            ihdr[8] = 8;
            Chunk("IHDR", ihdr);
            // rows is only complete here because the using block above has already closed the zlib
            // stream. PNG also needs the chunk order IHDR, IDAT, IEND.
            Chunk("IDAT", rows.ToArray());
            Chunk("IEND", new byte[0]);
            System.IO.File.WriteAllBytes(path, png.ToArray());
        }

        /// <summary>
        /// teacher2 is the account used for the class attendance and communication log tests.
        /// </summary>
        static Phone SignInTeacher()
        {
            var phone = new Phone();
            phone.SignIn("teacher2", "Teacher#2026");
            phone.Tap("toolbar: Done");
            return phone;
        }

        /// <summary>
        /// Opens the side menu and taps an entry; menu items render with a leading "| ".
        /// </summary>
        static void Open(Phone phone, string entry)
        {
            phone.Screen.Menu();
            phone.Tap("| " + entry);
        }

        /// <summary>teacher2 starts a communication log entry on Ava Thompson, found by searching.</summary>
        static Phone NewLogOnAva()
        {
            var phone = SignInTeacher();
            Open(phone, "Communication Log");
            phone.Tap("toolbar: Add New");
            // "thom" is only the start of a last name, so this search finds Ava Thompson by
            // prefix.
            phone.Type("(Last Name)", "thom");
            phone.Tap("button: Search");
            phone.Tap("row: Ava Thompson");
            return phone;
        }

        [Fact]
        public void StaffMenuListsTheStaffEntriesAndLoginLandsOnStudentSearch()
        {
            var phone = SignInStaff();
            phone.Expect("== Student Search ==");
            phone.Screen.Menu();
            foreach (var entry in new[] { "Announcements", "Communication Log", "E Forms", "My Classes", "Select School", "Select Student", "Select Year", "Staff Links", "Settings", "Log Out" })
                phone.Expect("| " + entry);
        }

        [Fact]
        public void StudentSearchFindsByNameAndOpensTheStudent()
        {
            var phone = SignInStaff();
            // The search on "lo" must list Daniel Lopez with his school but not Emma Carter.
            phone.Type("(Last Name)", "lo");
            phone.Tap("button: Search");
            phone.Expect("row: Daniel Lopez | Springfield High School");
            Assert.DoesNotContain("Emma Carter", phone.Shows);
            phone.Tap("row: Daniel Lopez");
            phone.Expect("== Student Summary ==");
            phone.Expect("Grade 10");
        }

        [Fact]
        public void AnEmptySearchOverAllSchoolsIsRefused()
        {
            var phone = SignInStaff();
            // With choice 1 taken in the school picker and no name typed, the app refuses to
            // search.
            phone.Screen.Pick(phone.Screen.Find("picker Select School"), 1);
            phone.Tap("button: Search");
            phone.Expect("!! alert: Search Criteria Empty");
        }

        [Fact]
        public void ScanIdReadsTheStudentNumberFromAnImageAndOpensTheStudent()
        {
            var phone = SignInStaff();
            var png = System.IO.Path.Combine(phone.Files, "id.png");
            // 100203 is the number that the scan must resolve to Emma Carter's summary.
            Barcode(png, "100203");
            phone.Tap("toolbar: Scan ID");
            phone.Expect("!! prompt: Scan a barcode");
            phone.Answer(png);
            phone.Expect("== Student Summary ==");
            phone.Expect("Emma Carter");
        }

        [Fact]
        public void AuditEntryIsRequiredThenSavedAndTheChosenSchoolShowsItsAnnouncements()
        {
            var phone = new Phone();
            // sdmadmin's sign-in goes to an audit page. Tapping Next with its required fields
            // empty raises the alert first.
            phone.SignIn("sdmadmin", "Support#2026");
            phone.Tap("| Next");
            phone.Expect("Following Fields are required");
            phone.Answer("Ok");
            phone.Type("(Your Name *)", "Sam Support");
            // Choice 2 of this picker is what the assertion below finds stored as the type "Issue
            // Investigation".
            phone.Screen.Pick(phone.Screen.Find("picker : -"), 2);
            phone.Type("(Description *)", "Checking attendance setup");
            phone.Tap("| Next");
            phone.Tap("toolbar: Done");
            Assert.Contains(Program.LastStore.T("accessHistory"), a => (string)a["AddedBy"] == "Sam Support" && (string)a["Type"] == "Issue Investigation");

            // Before a school is chosen, the announcements show Welcome back but not the
            // Springfield High School staff meeting. Choosing the school under Select School then
            // brings it up.
            Open(phone, "Announcements");
            phone.Expect("row: Welcome back");
            Assert.DoesNotContain("Staff meeting", phone.Shows);
            Open(phone, "Select School");
            phone.Tap("row: Springfield High School");
            phone.Expect("row: Staff meeting");
            phone.Tap("row: Staff meeting");
            phone.Expect("Staff meeting Thursday after school");
        }

        [Fact]
        public void ClassAttendanceMarkedWithACodeIsSavedAndShownOnReopening()
        {
            var phone = SignInTeacher();
            Open(phone, "My Classes");
            phone.Tap("row: Chemistry-4");
            // Ava has no period in this class today: she can be marked, and the class is still saved.
            phone.Tap("row: Ava Thompson");
            phone.Answer("A - Absent");
            phone.Tap("row: Noah Patel");
            // Tapping a student offers these codes, and the chosen code shows as the last column
            // of that student's row.
            phone.Expect("answer: 1) P - Present  2) A - Absent  3) T - Tardy");
            phone.Answer("T - Tardy");
            phone.Tap("toolbar: Save");
            phone.Tap("row: Chemistry-4");
            phone.Expect("row: Noah Patel | 100302 | T");
        }

        [Fact]
        public void ScanAttendanceMarksAllAbsentWithTheDefaultCodeAndScannedIdsPresent()
        {
            var phone = SignInTeacher();
            var png = System.IO.Path.Combine(phone.Files, "id.png");
            Barcode(png, "100302");
            Open(phone, "My Classes");
            phone.Tap("row: Physics-5");
            // The first OK starts the scan, the second answer sets the default code, and the last
            // OK confirms. Every student is then marked A before any ID is read.
            phone.Tap("toolbar: Scan Attendance");
            phone.Answer("OK");
            phone.Answer("Absent - A");
            phone.Answer("OK");
            phone.Expect("row: Ava Thompson | 100301 | A");
            // The scanned number 100302 turns Noah Patel present. The prompt comes back for
            // another scan, and the cancel command ends scanning.
            phone.Answer(png);
            phone.Expect("row: Noah Patel | 100302 | P");
            phone.Expect("!! prompt");
            phone.Screen.Command("cancel");
            phone.Tap("toolbar: Save");
            phone.Tap("row: Physics-5");
            phone.Expect("row: Ava Thompson | 100301 | A");
            phone.Expect("row: Noah Patel | 100302 | P");
            Open(phone, "Settings");
            // Reads the line that follows the "Scanning" heading on Settings. The default code
            // chosen during the scan (A) has to be kept there.
            Assert.Equal("A", phone.Shows.Split("Scanning")[1].Split('\n')[1].Trim());
        }

        [Fact]
        public void CommunicationLogAttachmentWithADocumentTypeIsAddedAndComesBackOnReopening()
        {
            var phone = NewLogOnAva();
            phone.Tap("button: Add Attachments");
            // Choice 2 of Document Type is the one shown back as "Type - Note".
            phone.Screen.Pick(phone.Screen.Find("picker Document Type"), 2);
            var file = System.IO.Path.Combine(phone.Files, "permission.txt");
            System.IO.File.WriteAllText(file, "Field trip permission");
            phone.Tap("button: BROWSE");
            phone.Answer("Choose image from Photo Library");
            phone.Answer(file);
            phone.Tap("button: SAVE");
            phone.Expect("Type - Note");
            phone.Tap("Reason | Select Reason");
            phone.Screen.Tap(PreferencesTests.After(phone, "check: [ ]"));
            phone.Tap("button: Ok");
            PreferencesTests.Set(phone, "Subject *", "Permission slip");
            // The finally block removes Ava's rows (student id 70001) even when an assertion
            // fails. The next test uses Single on that id, which needs an empty start.
            try
            {
                phone.Tap("button: Save");
                phone.Tap("row: " + DateTime.Today.ToString("MM/dd/yy") + " | Ava Thompson");
                phone.Answer("View");
                phone.Expect("permission.txt");
                phone.Expect("Type - Note");
            }
            finally
            {
                // The next test counts Ava's entries.
                Program.LastStore.T("commLogs").Where(l => (int)l["StudentId"] == 70001).ToList().ForEach(l => l.Remove());
            }
        }

        [Fact]
        public void CommunicationLogEntryIsAddedForASearchedStudentEditedAndDeleted()
        {
            var phone = NewLogOnAva();
            // Saving with no reason and no subject has to raise the required-field alert.
            phone.Tap("button: Save");
            phone.Expect("Required Red Field");
            phone.Answer("OK");
            phone.Tap("Reason | Select Reason");
            phone.Screen.Tap(PreferencesTests.After(phone, "check: [ ]"));
            phone.Tap("button: Ok");
            // The contact-type picker is found by its option text. Choice 2, E-mail, shows as
            // EMAIL in the list row.
            phone.Screen.Pick(phone.Screen.Find("Phone call  2) E-mail"), 2);
            PreferencesTests.Set(phone, "Subject *", "Asked about lab safety form");
            phone.Tap("button: Save");
            phone.Expect("row: " + DateTime.Today.ToString("MM/dd/yy") + " | Ava Thompson | EMAIL | Asked about lab safety form");
            // Single fails unless exactly one entry exists for Ava, which is why the earlier
            // attachment test deletes its rows.
            var log = Program.LastStore.T("commLogs").Single(l => (int)l["StudentId"] == 70001);
            Assert.Equal("Behavior", (string)log["Reason"]);

            phone.Tap("row: " + DateTime.Today.ToString("MM/dd/yy") + " | Ava Thompson");
            phone.Answer("Edit");
            // A line break typed in the editor is stored as <br>, as the assertion two lines down
            // checks.
            phone.Type("editor: Asked about lab safety form", "Lab safety form returned\nSigned by a parent");
            phone.Tap("button: Save");
            phone.Expect("| Ava Thompson | EMAIL | Lab safety form returned");
            // Reads Ava's stored notes afresh on each call, so it always gives the value after the
            // latest save.
            string Notes() => (string)Program.LastStore.T("commLogs").Single(l => (int)l["StudentId"] == 70001)["Notes"];
            Assert.Equal("Lab safety form returned<br>Signed by a parent", Notes());
            // Opened and saved again unchanged: the break the editor shows is stored as the same <br>.
            phone.Tap("row: " + DateTime.Today.ToString("MM/dd/yy") + " | Ava Thompson");
            phone.Answer("Edit");
            phone.Tap("button: Save");
            Assert.Equal("Lab safety form returned<br>Signed by a parent", Notes());

            phone.Tap("row: " + DateTime.Today.ToString("MM/dd/yy") + " | Ava Thompson");
            phone.Answer("Delete");
            phone.Answer("OK");
            Assert.DoesNotContain("Ava Thompson", phone.Shows);
            // Deleting must remove the row both from the list and from the server's table.
            Assert.DoesNotContain(Program.LastStore.T("commLogs"), l => (int)l["StudentId"] == 70001);
        }

        /// <summary>On V9 the entry is staff1's own by the staff id, its attachment opens by the document id, and Notes may stay empty.</summary>
        [Fact]
        public void V9CommunicationLogEntryWithAnAttachmentIsSavedOpenedEditedAndDeleted()
        {
            // A parent signed in on an earlier launch: the next launch holds none of the parent's students (Daniel is searched, not the parent's first child).
            new Phone().SignIn("parent1", "Parent#2026");
            var phone = new Phone();
            // Signs in on the V9 district, taking the Staff tab.
            phone.SignInV9("Staff", "staff1", "Staff#2026");
            phone.Tap("toolbar: Done");
            Open(phone, "Communication Log");
            phone.Tap("toolbar: Add New");
            phone.Type("(Last Name)", "lo");
            phone.Tap("button: Search");
            phone.Tap("row: Daniel Lopez");
            // Choice 3 of the contact type is the one shown as MEET in the row. Choice 1 of the
            // next picker is the first of Parent and Student.
            phone.Screen.Pick(phone.Screen.Find("Phone call  2) E-mail"), 3);
            phone.Screen.Pick(phone.Screen.Find("Parent  2) Student"), 1);
            phone.Tap("button: Add Attachments");
            var file = System.IO.Path.Combine(phone.Files, "conference.txt");
            System.IO.File.WriteAllText(file, "Signed conference note");
            phone.Tap("button: BROWSE");
            phone.Answer("Choose image from Photo Library");
            phone.Answer(file);
            phone.Type("entry: (Description *)", "Conference note");
            phone.Tap("button: SAVE");
            try
            {
                phone.Tap("button: Save");
                var row = "row: " + DateTime.Today.ToString("MM/dd/yy") + " | Daniel Lopez | MEET";
                phone.Tap(row);
                phone.Answer("View");
                // Deleting the kept copy first means the file read below can only come from the
                // tap on the attachment. The viewer keeps it as the file's name plus ".jpg".
                System.IO.File.Delete(file + ".jpg");
                phone.Tap("tap: conference.txt.jpg");
                Assert.Equal("Signed conference note", System.IO.File.ReadAllText(file + ".jpg"));
                phone.Tap("button: Back");

                phone.Tap(row);
                phone.Answer("Edit");
                // The editor is empty here because Notes was left blank when the entry was
                // created.
                phone.Type("editor: ()", "Met with both parents.");
                phone.Tap("button: Save");
                phone.Expect(row + " | Met with both parents.");
                phone.Tap(row);
                phone.Answer("Delete");
                phone.Answer("OK");
                Assert.DoesNotContain("MEET", phone.Shows);
            }
            finally
            {
                // Removes every MEET row, whichever student it belongs to, so the table holds none
                // for later tests.
                Program.LastStore.T("commLogs").Where(l => (string)l["TypeId"] == "MEET").ToList().ForEach(l => l.Remove());
            }
        }
    }
}
