// The phone host: starts the app as the Android main activity does and lets a user drive it from the console
// (files in S360_FILES_DIR, default ./files).
using System;
using System.IO;
using PhoneHost;

var files = Path.GetFullPath(Environment.GetEnvironmentVariable("S360_FILES_DIR") ?? "files");
var screen = new Screen(Console.Out);
Droid.Register(screen, files);
screen.Start(() => new Student360Mobile.App(Path.Combine(files, "Student360Mobile.db3")));
Console.WriteLine(Screen.Help);
do
{
    screen.WaitIdle();
    Console.Write(screen.Render() + "> ");
}
while (Console.ReadLine() is string line && screen.Command(line));
screen.Sleep();
