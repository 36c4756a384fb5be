/*
 * Tests staff behavior referrals on the V9 district: adding, noting, viewing and deleting them.
 * OpenReferrals signs staff in, finds the student and opens the referral list, which each test
 * uses. Some checks read the screen; others read the server's stored records through
 * Program.LastStore to confirm what was saved or removed.
 */
using System;
using System.Linq;
using Student360Mobile.Stubs.Server;
using Xunit;

namespace Student360Mobile.Tests
{
    /// <summary>Behavior referrals of a staff member on a student, on the V9 district.</summary>
    public class ReferralTests
    {
        /// <summary>Staff sign-in on the V9 district, Daniel Lopez found and opened, the referral list opened from his menu.</summary>
        static Phone OpenReferrals()
        {
            var phone = new Phone();
            phone.SignInV9("Staff", "staff1", "Staff#2026");
            phone.Tap("toolbar: Done");
            // A partial last name is enough to find the student's row.
            phone.Type("(Last Name)", "lo");
            phone.Tap("button: Search");
            phone.Tap("row: Daniel Lopez");
            phone.Screen.Menu();
            phone.Tap("| Behavior Referral");
            phone.Expect("Show Entries Created By All Staff");
            return phone;
        }

        [Fact]
        public void AReferralLackingLocationAndDescriptionIsRefusedThenSavedNotedAndListedOnReopening()
        {
            var phone = OpenReferrals();
            // The glyph tap starts a new referral, and CURRENT fills in the current time.
            phone.Tap("tap: \uE147");
            phone.Tap("button: CURRENT");
            phone.Tap("| Save");
            // The refusal lists the missing fields, separated by tabs.
            phone.Expect("Required\tDescription\tLocation");
            phone.Answer("OK");
            // The location picker starts on Classroom; option 3 is stored as Cafeteria, as checked
            // below.
            phone.Screen.Pick(phone.Screen.Find("[1) Classroom"), 3);
            phone.Type("editor: ()", "Threw paper across the room.");
            phone.Tap("| Save");
            phone.Expect("| In Progress | Threw paper across the room.");
            // Reads the saved record from the server store; Single requires exactly one referral
            // with this description.
            var saved = Program.LastStore.T("referrals").Single(d => (string)d["Description"] == "Threw paper across the room.");
            Assert.Equal("Cafeteria", (string)saved["Location"]);

            phone.Tap("| In Progress | Threw paper across the room.");
            phone.Answer("Add Note");
            phone.Type("editor: (Note)", "Spoke with him after class.");
            phone.Tap("| Save");
            // The note is checked after leaving and reopening the referral list from the menu.
            phone.Screen.Menu();
            phone.Tap("| Behavior Referral");
            phone.Tap("| In Progress | Threw paper across the room.");
            phone.Answer("Add Note");
            phone.Expect("| Note | User | Linda Nguyen | Spoke with him after class.");
        }

        [Fact]
        public void TheCourseOfASavedReferralShowsWhenItIsViewed()
        {
            var phone = OpenReferrals();
            phone.Tap("tap: \uE147");
            phone.Tap("button: CURRENT");
            phone.Screen.Pick(phone.Screen.Find("[1) Classroom"), 2);
            // Option 2 of the course picker selects a different course, which the View page shows
            // as Biology.
            phone.Screen.Pick(phone.Screen.Find("[1) Algebra II"), 2);
            phone.Type("editor: ()", "Left the lab without cleaning up.");
            phone.Tap("| Save");
            phone.Tap("| In Progress | Left the lab without cleaning up.");
            phone.Answer("View");
            phone.Expect("Show Administrative Comments");
            Assert.Contains("picker : Biology", phone.Shows);
        }

        [Fact]
        public void DeletingAnInProgressReferralRemovesItFromTheListAndTheServer()
        {
            var phone = OpenReferrals();
            // Deletes a referral from the seeded data that is in progress.
            phone.Tap("| In Progress | Late to class three times this week.");
            phone.Answer("Delete");
            phone.Answer("Ok");
            phone.Expect("Show Entries Created By All Staff");
            Assert.DoesNotContain("Late to class", phone.Shows);
            // The record's id is gone from the server store, so ById returns null.
            Assert.Null(Program.LastStore.ById("referrals", 90102));
        }
    }
}
