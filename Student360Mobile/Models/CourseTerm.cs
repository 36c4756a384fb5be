/*
 * Describes one course term: start and end dates, long, medium and short descriptions, a sequence,
 * a term type id and a ParentId.
 */
using System;

namespace Student360Mobile.Models
{
    public class CourseTerm
    {
        public DateTime EndDate { get; set; }
        public int Id { get; set; }
        public string LongDescription { get; set; }
        public string MediumDescription { get; set; }
        public int ParentId { get; set; }
        public int Sequence { get; set; }
        public string ShortDescription { get; set; }
        public DateTime StartDate { get; set; }
        public int TermTypeId { get; set; }

        /// <summary>
        /// Any control or string formatting that shows a CourseTerm as text shows its long
        /// description; a null LongDescription yields null.
        /// </summary>
        public override string ToString()
        {
            return LongDescription;
        }
    }
}
