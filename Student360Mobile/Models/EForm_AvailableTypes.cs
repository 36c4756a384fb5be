/*
 * Lowercase availability labels: all, or selection by site, class or student.
 */
namespace Student360Mobile.Models
{
    public static class EForm_AvailableTypes
    {
        public const string All = "all";
        public const string BySite = "select by site";
        public const string ByClass = "select by class";
        public const string ByStudent = "select by student";
    }
}
