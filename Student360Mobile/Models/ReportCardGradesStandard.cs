/*
 * Represents one report-card standard row, with its per-term grades in ReportCardGradesTerms, and
 * orders rows by their SortBy text through CompareTo.
 */
using System;
using System.Collections.Generic;

namespace Student360Mobile.Models
{
    public class ReportCardGradesStandard : IComparable
    {
        public int Id { get; set; }
        public int Level { get; set; }
        public List<ReportCardTerm> ReportCardGradesTerms { get; set; }
        public int SSEC_ID { get; set; }
        public string SortBy { get; set; }
        public string Standard { get; set; }
        public int StandardId { get; set; }

        /// <summary>
        /// Compares SortBy ordinally, so "A10" sorts before "A9" because '1' precedes '9', and a
        /// null SortBy sorts before any string. Any argument that is not a
        /// ReportCardGradesStandard, null included, returns -1, which places this instance first.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is ReportCardGradesStandard gradesStandard)
            {
                return string.Compare(SortBy, gradesStandard.SortBy, StringComparison.Ordinal);
            }
            return -1;
        }
    }
}
