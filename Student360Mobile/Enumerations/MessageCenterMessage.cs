/*
 * Navigation targets, plus the string keys sent through Xamarin.Forms MessagingCenter, where
 * sender and subscriber must use the same key.
 */
using Student360Mobile.Models;

namespace Student360Mobile.Enumerations
{
	public enum NavigationType
	{
		StudentSummary,
		CommunicationLog,
		MyClasses,
		StaffAnnouncements,
		SelectStudent, 
        ExternalLinks,
        StaffEforms,
        StudentEforms,
        Classes
	}

	/// <summary>
	/// Most keys are the member name in upper case. NotConnected is "NOTC", and the last three keep
	/// their mixed-case spelling. Changing a value breaks any subscriber still using the old text.
	/// </summary>
	public static class MessagingCenterMessage
	{
		public const string Go = "GO";
		public const string Push = "PUSH";
		public const string Pay = "PAY";
		public const string NotConnected = "NOTC";
		public const string TokenExpire = "TOKENEXPIRE";
		public const string MultiComboComplete = "MULTICOMBOCOMPLETE";
		public const string MultiComboButtonModeComplete = "MULTICOMBOBUTTONMODECOMPLETE";
		public const string MultiAttachmenentComplete = "MULTIATTACHMENENTCOMPLETE";
        public const string CommonEditorControlComplete = "COMMONEDITORCONTROLCOMPLETE";
        public const string RefreshData = "REFRESHDATA";
        public const string CommunicationLogSaved = "COMMUNICATIONLOGSAVED";
        public const string StudentEnrollmentchanged = "STUDENTENROLLMENTCHANGED";
        public const string AlertModalPage = "AlertModalPage";
        public const string PopAsync = "PopAsync";
        public const string PopModalAsync = "PopModalAsync";
    }
}
