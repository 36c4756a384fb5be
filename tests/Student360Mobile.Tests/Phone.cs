using System;
using System.Linq;
using System.IO;
using System.Net;
using System.Net.Sockets;
using PhoneHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Student360Mobile.Tests
{
    /// <summary>
    /// The app as a user meets it: the server stand-in on a free port of this machine, the phone host's screen,
    /// and App started afresh (new settings file and files folder) for each test.
    /// </summary>
    public class Phone
    {
        static readonly StringWriter log = new StringWriter();
        static readonly object started = StartOnce();
        static Screen screen;
        public static string Output => log.ToString();

        public readonly string Files;

        public Screen Screen => screen;

        static object StartOnce()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Environment.SetEnvironmentVariable("S360_DIRECTORY_URL", "http://127.0.0.1:" + port);
            Student360Mobile.Stubs.Server.Program.Start(port);
            screen = new Screen(log);
            Acr.UserDialogs.UserDialogs.Output = log;
            return port;
        }

        public Phone()
        {
            _ = started;
            Files = Path.Combine(Path.GetTempPath(), "s360-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Files);
            Environment.SetEnvironmentVariable("S360_SETTINGS_FILE", Path.Combine(Files, "settings.json"));
            Droid.Register(screen, Files);
            Launch();
        }

        /// <summary>Starts the app again on the same phone (settings and database kept), as a second launch does. A launch is a new process:
        /// the app's globals hold no one signed in (Globals.Clear, as after Log Out), not what the previous test's user left in this process.</summary>
        public void Launch()
        {
            screen.Start(() =>
            {
                Globals.Clear();
                return new App(Path.Combine(Files, "Student360Mobile.db3"));
            });
            screen.WaitIdle();
        }

        public string Shows => screen.Render();

        /// <summary>Waits for the text on screen; fails with the screen when it does not come.</summary>
        public void Expect(string text)
        {
            if (!screen.WaitFor(text))
                Assert.Fail($"'{text}' did not show. Screen:\n{screen.Render()}\nLog:\n{Output}");
        }

        int Item(string text)
        {
            Expect(text);
            return screen.Find(text);
        }

        public void Tap(string text) { screen.Tap(Item(text)); screen.WaitIdle(); }

        public void Type(string field, string value) { screen.Type(Item(field), value); screen.WaitIdle(); }

        /// <summary>The number of the first item under the line holding the label.</summary>
        public int After(string label)
        {
            Expect(label);
            var line = Shows.Split('\n').SkipWhile(l => !l.Contains(label)).First(l => l.StartsWith("["));
            return int.Parse(line.Substring(1, line.IndexOf(']') - 1));
        }

        public void Answer(string button) { screen.Answer(button); screen.WaitIdle(); }

        /// <summary>From the first page: Continue, find the seeded district, pick it.</summary>
        public void PickDistrict()
        {
            Tap("button: Continue");
            Type("searchbar", "Springfield");
            Tap("row: Springfield Public Schools");
            Expect("button: Login");
        }

        /// <summary>From the first page to a user signed in on the V9 district, through the sign-in page's tab for that kind of user.</summary>
        public void SignInV9(string tab, string user, string password)
        {
            Tap("button: Continue");
            Type("searchbar", "Shelbyville");
            Tap("row: Shelbyville School District");
            Tap("button: " + tab);
            Type("(User Name)", user);
            Type("(Password)", password);
            Tap("button: Login");
        }

        /// <summary>From the first page to a signed-in user.</summary>
        public void SignIn(string user, string password)
        {
            PickDistrict();
            Type("(User Name)", user);
            Type("(Password)", password);
            Tap("button: Login");
        }
    }
}
