/*
 * Holds one grading term's results for a section, including letter and percent grades, credits,
 * comments and flags. It converts to a string as its GradingTerm text.
 */
namespace Student360Mobile.Models
{
    public class ReportCardTerm
    {
        public int AY_ID { get; set; }
        public string Citizenship { get; set; }
        public string CitizenshipLabel { get; set; }
        public string Comment { get; set; }
        /// <summary>
        /// Credits are doubles, so fractional values such as 0.5 are kept; nothing here checks that
        /// CreditEarned stays at or below CreditAttempted.
        /// </summary>
        public double CreditAttempted { get; set; }
        public double CreditEarned { get; set; }
        public int CustomOrder { get; set; }
        public string DisplayGrade { get; set; }
        public string Grade { get; set; }
        public string GradeDescription { get; set; }
        public string GradingTerm { get; set; }
        public string GradingTermDescription { get; set; }
        public int Id { get; set; }
        public bool IsGradeBookExists { get; set; }
        public bool IsGradeBookGrade { get; set; }
        public string PercentGrade { get; set; }
        public int SSEC_ID { get; set; }
        public int TermDefinitionId { get; set; }
        public int TermGradesDetailTypeId { get; set; }
        public bool V10Flag { get; set; }
        public string Workhabits { get; set; }

        /// <summary>
        /// Returns GradingTerm unchanged, so a term with no GradingTerm set yields null rather than
        /// an empty string.
        /// </summary>
        public override string ToString()
        {
            return GradingTerm;
        }
    }
}
