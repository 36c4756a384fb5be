/*
 * Changes settings through the Settings page and checks that they last past a log-out and a new
 * sign-in. Fields and switches render with no text of their own, so After finds one by the label
 * line above it. Set and Toggle act on the item that After returns. OpenSettings and LogOutAndIn
 * move between pages, and each test signs in with its own seeded user.
 */
using System;
using System.Linq;
using Xunit;

namespace Student360Mobile.Tests
{
    /// <summary>Settings (menu "Settings"): password, e-mail, notification preferences, staff toggles, log out.</summary>
    public class PreferencesTests
    {
        /// <summary>The number of the first item listed after the line holding the label (fields and switches carry no text of their own).</summary>
        internal static int After(Phone phone, string label)
        {
            // Expect waits for the label first, so FindIndex finds it and does not return -1.
            phone.Expect(label);
            var lines = phone.Shows.Split('\n');
            var at = Array.FindIndex(lines, l => l.Contains(label));
            // The label's own line is skipped, unlike Phone.After, which can return the label line
            // itself if it starts with "["; First throws when no numbered item follows.
            var item = lines.Skip(at + 1).First(l => l.StartsWith("["));
            return int.Parse(item.Substring(1, item.IndexOf(']') - 1));
        }

        internal static void Set(Phone phone, string label, string text) { phone.Screen.Type(After(phone, label), text); phone.Screen.WaitIdle(); }

        /// <summary>
        /// Switches are flipped through the screen's text command "toggle &lt;number&gt;" rather
        /// than through a tap.
        /// </summary>
        internal static void Toggle(Phone phone, string label) { phone.Screen.Command("toggle " + After(phone, label)); phone.Screen.WaitIdle(); }

        internal static void OpenSettings(Phone phone)
        {
            phone.Tap("toolbar: Done");
            phone.Screen.Menu();
            phone.Tap("| Settings");
        }

        internal static void LogOutAndIn(Phone phone, string user, string password)
        {
            phone.Tap("button: Log Out");
            // "Yes" confirms the log-out; the sign-in page that follows keeps the district already
            // chosen.
            phone.Answer("Yes");
            phone.Type("(User Name)", user);
            phone.Type("(Password)", password);
            phone.Tap("button: Login");
        }

        static void ChangePassword(Phone phone, string current, string next, string again)
        {
            Set(phone, "Current Password", current);
            Set(phone, "New Password", next);
            Set(phone, "Re Enter Password", again);
            phone.Tap("button: Save");
        }

        [Fact]
        public void ChangePasswordRefusesWrongOrMismatchedAndTheNewOneSignsIn()
        {
            var phone = new Phone();
            phone.SignIn("prefs1", "Prefs#2026");
            OpenSettings(phone);
            phone.Tap("button: Change Password");
            // A wrong current password is refused with an alert before the new ones are compared.
            ChangePassword(phone, "Wrong#2026", "Newpass#2027", "Newpass#2027");
            phone.Expect("!! alert: Invalid Password");
            phone.Answer("OK");
            // The current password is right this time, but the two new ones differ.
            ChangePassword(phone, "Prefs#2026", "Newpass#2027", "Newpass#2028");
            phone.Expect("Non Matching Passwords");
            phone.Answer("OK");
            ChangePassword(phone, "Prefs#2026", "Newpass#2027", "Newpass#2027");
            // A valid change returns the user to the summary page.
            phone.Expect("== Student Summary ==");
            phone.Screen.Menu();
            phone.Tap("| Settings");

            // Only the new password works after the change, so signing in with the old one fails.
            LogOutAndIn(phone, "prefs1", "Prefs#2026");
            phone.Expect("!! alert: Login Failed");
            phone.Answer("OK");
            // After the failed sign-in the password field shows masked text, and the new password
            // is typed over it.
            phone.Type("entry: ****", "Newpass#2027");
            phone.Tap("button: Login");
            phone.Expect("toolbar: Done");
        }

        [Fact]
        public void ChangeEmailRefusesATakenAddressAndKeepsTheNewOne()
        {
            var phone = new Phone();
            phone.SignIn("prefs2", "Prefs#2026");
            OpenSettings(phone);
            phone.Tap("button: Change Email");
            phone.Type("(New Email)", "parent1@springfield.example");
            phone.Type("(Re Enter Email)", "parent1@springfield.example");
            phone.Tap("button: Save");
            phone.Expect("!! alert: Email Exists");
            phone.Answer("OK");
            // Both fields hold the refused address, and Find takes the first match; once the first
            // field is retyped it no longer matches, so the next call reaches the re-enter field.
            phone.Type("parent1@springfield.example", "raj.patel+kids@mail.example");
            phone.Type("parent1@springfield.example", "raj.patel+kids@mail.example");
            phone.Tap("button: Save");
            phone.Expect("button: Notification Preferences");

            LogOutAndIn(phone, "prefs2", "Prefs#2026");
            OpenSettings(phone);
            phone.Tap("button: Change Email");
            // After signing in again, the saved address shows in a disabled field.
            phone.Expect("entry: raj.patel+kids@mail.example (disabled)");
        }

        [Fact]
        public void NotificationPreferencesOfAStudentAreSavedAndShownAgain()
        {
            var phone = new Phone();
            phone.SignIn("prefs2", "Prefs#2026");
            OpenSettings(phone);
            phone.Tap("button: Notification Preferences");
            phone.Tap("row: Patel, Noah");
            // Option 2 of the absence picker reads back later as "Daily".
            phone.Screen.Pick(After(phone, "Is Absent"), 2);
            Set(phone, "Receives Score Lower", "low");
            phone.Tap("button: Save");
            // A non-numeric score threshold is refused at save time.
            phone.Expect("Must Be Numeric");
            phone.Answer("OK");
            Set(phone, "Receives Score Lower", "65");
            Toggle(phone, "As Witness");
            phone.Tap("button: Save");
            phone.Expect("row: Patel, Noah");

            phone.Screen.Back();
            // Waits for the page to settle after Back, so the Log Out button is found on the
            // settings page.
            phone.Screen.WaitIdle();
            LogOutAndIn(phone, "prefs2", "Prefs#2026");
            OpenSettings(phone);
            phone.Tap("button: Notification Preferences");
            phone.Tap("row: Patel, Noah");
            phone.Expect("picker : Daily");
            phone.Expect("baseentry: 65");
            // The text after the label is split into lines, and the line below the label must show
            // the switch as on.
            Assert.Contains("switch: on", phone.Shows.Split("As Witness")[1].Split('\n')[1]);
        }

        [Fact]
        public void V9NotificationSwitchOfTwoChildrenIsSavedAndShownOnEachReopening()
        {
            var phone = new Phone();
            phone.SignInV9("Parent", "parent1", "Parent#2026");
            OpenSettings(phone);
            phone.Tap("button: Notification Preferences");
            // Turns on the first switch that is off; each of the three reopenings that follow must
            // show it on, then leaves with Cancel.
            phone.Screen.Command("toggle " + phone.Screen.Find("switch: off"));
            phone.Tap("toolbar: Save");
            for (int i = 0; i < 3; i++)
            {
                phone.Tap("button: Notification Preferences");
                phone.Expect("Available For");
                Assert.Contains("switch: on\n    Attendance", phone.Shows);
                phone.Tap("toolbar: Cancel");
            }
        }

        [Fact]
        public void StaffTogglesAreSavedAndReadBackAfterSigningIn()
        {
            var phone = new Phone();
            phone.SignIn("teacher2", "Teacher#2026");
            OpenSettings(phone);
            Toggle(phone, "Display Student Photo");
            Toggle(phone, "Go To My Class At Login");
            Toggle(phone, "Display Single Line Note");
            Toggle(phone, "Entries Created By All Staff");

            LogOutAndIn(phone, "teacher2", "Teacher#2026");
            // The page after the pop-up is My Classes, because the "go to my class" toggle was
            // saved as on.
            phone.Tap("toolbar: Done");
            phone.Expect("== My Classes ==");
            phone.Screen.Menu();
            phone.Tap("| Settings");
            foreach (var label in new[] { "Display Student Photo", "Go To My Class At Login", "Display Single Line Note" })
                Assert.Equal("switch: on", phone.Shows.Split(label)[1].Split('\n')[1].Split("] ")[1].Trim());
            // The fourth toggled switch is expected to read back as off.
            Assert.Equal("switch: off", phone.Shows.Split("Entries Created By All Staff")[1].Split('\n')[1].Split("] ")[1].Trim());
        }

        [Fact]
        public void FeedbackPrivacyAndFingerprintGoToTheirStandIns()
        {
            var phone = new Phone();
            phone.SignIn("parent1", "Parent#2026");
            OpenSettings(phone);
            // No biometric option is shown, and the log records that biometrics are not available.
            Assert.DoesNotContain("Biometric", phone.Shows);
            Assert.Contains("[biometric] not available on this phone", Phone.Output);
            phone.Tap("button: Privacy Policy");
            // Links and mail are not opened for real; they are written to the log as "[open]"
            // lines.
            Assert.Contains("[open] https://sisvendor.example/privacy-policy", Phone.Output);
            phone.Tap("button: Feedback");
            phone.Expect("!! choose: Feedback");
            phone.Answer("Email");
            Assert.Contains("[open] mailto:sismobile@sisvendor.example", Phone.Output);
        }
    }
}
