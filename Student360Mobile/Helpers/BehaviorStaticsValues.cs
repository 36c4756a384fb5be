/*
 * Text and codes for behavior referrals: statuses in two forms, numeric status ids, action labels,
 * media kinds and page modes.
 */
namespace Student360Mobile.Helpers
{

    public static class BehaviorStatus
    {
        /// <summary>
        /// Status display text in its full form; the V10 members below hold one-letter codes.
        /// </summary>
        public const string InProgress = "In Progress";
        public const string Accepted = "Accepted";
        public const string ClassroomAction = "Classroom Action";
        public const string Closed = "Closed";
        public const string NoActionNeeded = "No Action Needed";
        public const string SubmittedToAdmin = "Submitted to Admin";
        public const string Reject = "Rejected";

        /// <summary>
        /// One-letter V10 status codes. These pair by name with the text above only in part:
        /// Completed and Returned have no text form, and Submitted matches SubmittedToAdmin.
        /// </summary>
        public const string InProgressV10 = "P";
        public const string AcceptedV10 = "A";
        public const string SubmittedV10 = "S";
        public const string NoActionNeededV10 = "N";
        public const string CompletedV10 = "C";
        public const string ReturnedV10 = "R";
    }

    public static class BehaviorStatusValues
    {
        /// <summary>
        /// Status ids are held as strings. They run 1–5 and 7–9, with no 6.
        /// </summary>
        public const string InProgress = "1";
        public const string SubmitToAdmin = "2";
        public const string AssignToAdmin = "3";
        public const string Closed = "4";
        public const string Accept = "5";
        public const string ClassroomAction = "7";
        public const string NoActionNeeded = "8";
        public const string Reject = "9";
    }

    public static class BehaviorAction
    {
        /// <summary>
        /// Action labels. Some share text with statuses, such as "Classroom Action", and View and
        /// Edit share text with PageActionMode.
        /// </summary>
        public const string Accept = "Accept";
        public const string AddNote = "Add Note";
        public const string AddAdminComment = "Add Admin Comment";
        public const string AssignToAdmin = "Assign to Admin";
        public const string CreateEvent = "Create Event";
        public const string ClassroomAction = "Classroom Action";
        public const string Edit = "Edit";
        public const string MarkNoActionNeeded = "Mark No Action Needed";
        public const string Reject = "Reject";
        public const string Reopen = "Reopen";
        public const string SubmitToAdmin = "Submit to Admin";
        public const string View = "View";
        public const string Submitted = "Submitted";
        public const string Delete = "Delete";
    }

    public enum MediaFileType
    {
        Image,
        Video
    }

    public static class PageActionMode
    {
        /// <summary>
        /// Page modes: View, Edit or New.
        /// </summary>
        public const string View = "View";
        public const string Edit = "Edit";
        public const string New = "New";
    }

}
