/*
 * Plain data shape for one grade-level lookup row, with no behavior. It holds identifiers, a code
 * with its descriptions, a numeric ranking, the grade it promotes to and the site it belongs to.
 */
namespace Student360Mobile
{
    public class GradeLevelsLookupDTO
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public string Abbreviated { get; set; }
        public int Ranking { get; set; }
        public int StateReportingCodeId { get; set; }
        public string CodeDescription { get; set; }
        public int PromoteToGradeId { get; set; }
        public string PromoteToGrade { get; set; }
        public string VTransGradeLevel { get; set; }
        public int SiteID { get; set; }
        /// <summary>
        /// Nullable, so a row may carry no order at all, unlike the always-present Ranking.
        /// </summary>
        public int? Order { get; set; }
    }
}
