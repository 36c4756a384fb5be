/*
 * Groups report-card terms under one school and site-year. The list starts empty rather than null,
 * and ToString returns SchoolName.
 */
using System.Collections.Generic;

namespace Student360Mobile.Models
{
    public class SiteYearTermCollection
    {
        public string SchoolName { get; set; }
        public List<ReportCardTerm> ReportCardTerms { get; set; } = new List<ReportCardTerm>();
        public int SiteYearId { get; set; }
        public override string ToString()
        {
            return SchoolName;
        }
    }
}
