/*
 * xUnit tests that drive a simulated Phone through the app's start, district search, sign-in,
 * session and log-out flows. Each test builds its own Phone, acts on the screen by visible labels
 * (tapping, typing, answering alerts) and checks the result with Expect, the Shows list or the
 * static Output log. Some tests also reach into process-wide state: an environment variable that
 * points Launch at a settings file, the Globals resume flag, and the server store from
 * Program.LastStore, whose private session table is edited through reflection.
 */
using System;
using System.Linq;
using System.Threading;
using Student360Mobile.Stubs.Server;
using Xunit;

namespace Student360Mobile.Tests
{
    /// <summary>The app's start, district choice, sign-in and session (jobs 1-17).</summary>
    public class StartTests
    {
        [Fact]
        public void FirstLaunchFindsTheDistrictByPartOfItsName()
        {
            var phone = new Phone();
            phone.Expect("button: Privacy Policy");
            phone.Tap("button: Continue");
            // Typing only two letters must not list the district yet, while the longer prefix
            // below must, so the search is checked on both sides.
            phone.Type("searchbar", "Sp");
            Assert.DoesNotContain("Springfield Public Schools", phone.Shows);
            phone.Type("searchbar", "Springf");
            phone.Tap("row: Springfield Public Schools");
            phone.Expect("button: Login");
            Assert.Contains("Welcome to the Springfield Public Schools portal.", phone.Shows);
        }

        [Fact]
        public void SavedDistrictThatCannotBeReachedSendsTheUserBackToSearch()
        {
            var phone = new Phone();
            var settings = System.IO.Path.Combine(phone.Files, "unreachable.json");
            // The currentHost value is itself a JSON string, hence the double escaping. Its
            // AuthUrl is the loopback address on port 1, so reaching the district is expected to
            // fail.
            System.IO.File.WriteAllText(settings, "{\"currentHost\":\"{\\\"HostId\\\":9999,\\\"name\\\":\\\"Shelbyville Schools\\\",\\\"AuthUrl\\\":\\\"http://127.0.0.1:1/\\\"}\"}");
            // The variable is process-wide and has to be set before Launch so that this launch
            // reads the saved district from the file.
            Environment.SetEnvironmentVariable("S360_SETTINGS_FILE", settings);
            phone.Launch();
            phone.Expect("Error reaching Shelbyville Schools. Please search again.");
            phone.Answer("OK");
            phone.Expect("searchbar");
        }

        [Fact]
        public void WrongOrMissingCredentialsAreRefused()
        {
            var phone = new Phone();
            phone.SignIn("parent1", "not-the-password");
            phone.Expect("Invalid User Name");
            phone.Answer("OK");
            // The user name entry is found by the text it now holds and emptied, so the next Login
            // goes to the blank-user check instead of the password check.
            phone.Type("parent1", "");
            phone.Tap("button: Login");
            phone.Expect("Blank User");
        }

        [Fact]
        public void ParentSignsInAndSeesTheNewAnnouncement()
        {
            var phone = new Phone();
            phone.SignIn("parent1", "Parent#2026");
            phone.Expect("== New Announcements ==");
            phone.Expect("Welcome back");
        }

        [Fact]
        public void SecondLaunchGoesToTheSameDistrictWithTheRememberedUser()
        {
            var phone = new Phone();
            phone.PickDistrict();
            phone.Type("(User Name)", "parent1");
            phone.Type("(Password)", "Parent#2026");
            // Tapping the switch that shows off turns it on, and the second Launch below relies on
            // that to fill in the remembered user name.
            phone.Tap("switch: off");
            phone.Tap("button: Login");
            phone.Expect("== New Announcements ==");

            // Launching again on the same Phone keeps its files, so the saved district and user
            // carry over.
            phone.Launch();
            phone.Expect("entry: parent1");
            Assert.Contains("Springfield Public Schools", phone.Shows);
        }

        [Fact]
        public void SettingsBeforeSignInOfferDistrictChoice()
        {
            var phone = new Phone();
            phone.PickDistrict();
            phone.Tap("toolbar: Settings");
            phone.Expect("button: Clear Recent Districts");
            phone.Tap("button: Select District");
            phone.Expect("searchbar");
        }

        [Fact]
        public void ParentWhoMustChangeThePasswordGetsThePasswordPage()
        {
            var phone = new Phone();
            phone.SignIn("parent2", "Parent#2026");
            phone.Expect("== Change Password ==");
        }

        [Fact]
        public void StaffSignsInToStudentSearchAndTheFingerprintOfferMeetsNoReader()
        {
            var phone = new Phone();
            phone.SignIn("staff1", "Staff#2026");
            // Done closes the offer that follows a staff sign-in, and the test expects the
            // fingerprint attempt to have logged that no reader is available.
            phone.Tap("toolbar: Done");
            phone.Expect("== Student Search ==");
            Assert.Contains("[biometric] not available", Phone.Output);
        }

        [Fact]
        public void SupportUserFillsTheAccessAuditFirst()
        {
            var phone = new Phone();
            phone.SignIn("sdmadmin", "Support#2026");
            phone.Type("(Your Name *)", "Pat Admin");
            // Chooses the entry at index 2 of the form's only picker. The form must be complete
            // before Next takes the user on.
            phone.Screen.Pick(phone.Screen.Find("picker"), 2);
            phone.Type("(Description *)", "Checking a ticket");
            phone.Tap("Next");
            phone.Expect("== New Announcements ==");
            // The audit is proven by its row in the server store's accessHistory table, not by
            // anything on screen.
            Assert.Contains(Program.LastStore.T("accessHistory"), e => (string)e["Description"] == "Checking a ticket");
        }

        [Fact]
        public void ExpiredSessionOnResumeGoesBackToSignIn()
        {
            var phone = new Phone();
            phone.PickDistrict();
            phone.Type("(User Name)", "staff1");
            phone.Type("(Password)", "Staff#2026");
            phone.Tap("button: Login");
            phone.Expect("toolbar: Done");
            // a file picked in an earlier test of this process (the host's picker never leaves the app) set the skip of the next check
            Globals.IgnoreOnResumeCheck = false;
            phone.Screen.Sleep();
            // the signed-in sessions end on the server while the app sleeps
            var sessions = (System.Collections.Generic.Dictionary<string, Session>)typeof(Store)
                .GetField("sessions", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Program.LastStore);
            foreach (var session in sessions.Values.Where(s => s.UserId != 0))
                session.Expires = DateTime.UtcNow.AddSeconds(-1);
            phone.Screen.Resume();
            phone.Expect("Session Expired");
            phone.Answer("OK");
            phone.Expect("button: Login");
        }

        [Fact]
        public void LogOutFromTheMenuReturnsToSignIn()
        {
            var phone = new Phone();
            phone.SignIn("staff1", "Staff#2026");
            phone.Tap("toolbar: Done");
            // Opens the app menu, where Log Out is listed.
            phone.Screen.Menu();
            phone.Tap("Log Out");
            phone.Expect("button: Login");
            Assert.Contains("entry: (User Name)", phone.Shows);
        }

        [Fact]
        public void GoogleSignInSaysItIsNotAvailable()
        {
            var phone = new Phone();
            phone.PickDistrict();
            phone.Tap("Sign in with Google");
            // The refusal goes only to the Output log, and the Login page must still be on screen
            // afterward.
            Assert.Contains("Google sign-in is not available", Phone.Output);
            phone.Expect("button: Login");
        }
    }
}
