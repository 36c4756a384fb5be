/*
 * Holds release information for the app: the last release, the minimum iOS and Android versions
 * kept as strings, release notes, and flags plus a reason for blocking login.
 */
namespace Student360Mobile.Models
{
    public class CurrentVersion
    {
        public int Id { get; set; }
        public string BlockLoginFor { get; set; }
        public bool BlockLoginForBelowMinimumIos { get; set; }
        public bool BlockLoginForBelowMinimumAndroid { get; set; }
        public string BlockLoginReason { get; set; }
        public string LastRelease { get; set; }
        public string MinimumAndroid { get; set; }
        public string MinimumIos { get; set; }
        public string ReleaseNotes { get; set; }
    }
}
