using System.IO;
using Xunit;

namespace Student360Mobile.Tests
{
    /// <summary>The student portals (issue 5), each opened from the menu as a parent or a student.</summary>
    public class PortalTests
    {
        /// <summary>Signs in, closes the new-announcements pop-up, chooses the student in the menu and opens a menu entry.</summary>
        static Phone Open(string entry, string student = "Lopez, Daniel", string user = "parent1", string password = "Parent#2026")
        {
            var phone = new Phone();
            phone.SignIn(user, password);
            phone.Expect("== ");
            if (phone.Shows.Contains("== New Announcements =="))
                phone.Tap("toolbar: Done");
            phone.Expect("== Student Summary ==");
            phone.Screen.Menu();
            if (user == "parent1")
            {
                phone.Screen.Pick(phone.Screen.Find("picker Select Student"), student == "Lopez, Sofia" ? 1 : 2);
                phone.Screen.WaitIdle();
                if (!phone.Shows.Contains("== Menu =="))
                    phone.Screen.Menu();
            }
            phone.Tap("row:  | " + entry);
            return phone;
        }

        [Fact]
        public void AssignmentAttachmentOpensFromTheRow()
        {
            var phone = Open("Assignments");
            phone.Screen.Pick(phone.Screen.Find("picker : Upcoming"), 2);
            phone.Screen.WaitIdle();
            phone.Tap("row: Chapter 4 quiz");
            phone.Tap("row: parabolas.txt");
            System.Console.WriteLine(phone.Shows);
            System.Console.WriteLine(Phone.Output);
            Assert.Contains("[document] text/plain saved at", Phone.Output);
        }
    }
}
