using Xunit;

namespace Student360Mobile.Tests
{
    public class StartTests
    {
        [Fact]
        public void ParentSignsInFromTheFirstPage()
        {
            var phone = new Phone();
            phone.Expect("button: Continue");
            phone.SignIn("parent1", "Parent#2026");
            phone.Expect("== New Announcements ==");
            phone.Expect("Welcome back");
        }
    }
}
