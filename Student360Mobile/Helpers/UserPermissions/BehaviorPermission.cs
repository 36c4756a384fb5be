/*
 * Permission keys for behavior and discipline features. Most are short codes with a GO_ or PD_
 * prefix, and three are lower-case phrases, two of which are named for V10.
 */
namespace Student360Mobile.Helpers.UserPermissions
{
    public static class BehaviorPermission
    {
        public const string ViewAllStaffParentContactLog = "GO_VAUPL";

        /// <summary>
        /// Phrase-style keys; the exact text, spaces included, is the key.
        /// </summary>
        public const string ViewAllBehaviorReferrals2 = "view all behavior referrals";
        public const string AddEditDisciplineReferralV10 = "add edit discipline referral";
        public const string ViewAllDisciplineReferralV10 = "view all discipline referrals";

        /// <summary>
        /// PD_ codes cover discipline referrals: viewing everyone's or only one's own, creating,
        /// processing, maintaining and assigning.
        /// </summary>
        public const string ViewEveryonesReferral = "PD_VER";
        public const string CreateNewReffralForAnyStudentInSiteYear = "PD_CNRFASITSY";
        public const string CreateNewReferralsAndViewOwn = "PD_CNRAVO";
        public const string ProcessReferralByDisciplonarians = "PD_PRBD";
        public const string MaintainDisciplineAllUser = "PD_MDAL";
        public const string MaintainDisciplineSameUser = "PD_MDSU";
        public const string AssignReferralToDisciplinarians = "PD_ARTD";
    }
}
