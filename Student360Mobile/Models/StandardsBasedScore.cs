/*
 * Holds one standards-based score entry and orders entries by their SortBy text.
 */
using System;

namespace Student360Mobile.Models
{
    public class StandardsBasedScore : IComparable
    {
        public int CurriculumCourseObjectiveId { get; set; }
        public int GradeBookAssignmentId { get; set; }
        public int Id { get; set; }
        public int ParentId { get; set; }
        public string Score { get; set; }
        public string SortBy { get; set; }
        public string Standard { get; set; }
        public DateTime StandardDate { get; set; }
        public string V10Score { get; set; }

        /// <summary>
        /// Requires a non-null StandardsBasedScore argument and a non-null SortBy on this instance.
        /// Without them, the as-cast yields null or the call is made on null, and a
        /// NullReferenceException results. string.CompareTo is culture-sensitive, unlike the
        /// ordinal comparison in ReportCardGradesStandard.
        /// </summary>
        public int CompareTo(object obj)
        {
            var standardsBasedScore = obj as StandardsBasedScore;
            return SortBy.CompareTo(standardsBasedScore.SortBy);
        }
    }
}
