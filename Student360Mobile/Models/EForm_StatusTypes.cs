/*
 * Lowercase status labels; Submitted is a substring of NotSubmitted, so a contains-style check
 * would confuse them.
 */
namespace Student360Mobile.Models
{
    public static class EForm_StatusTypes
    {
        public const string NotSubmitted = "not submitted";
        public const string Submitted = "submitted";
        public const string Rejected = "rejected";
        public const string Accepted = "accepted";
        public const string Complete = "complete";
    }
}
