/*
 * One course row of a student's academic history, with credits, per-semester grades and a sortable
 * year key. CompareTo works out a four-digit key from AcademicYear the first time it is needed,
 * for this row and for the other row. It stores that key in Comparator and orders rows newest year
 * first. SetComparator does nothing, so the key is filled in by CompareTo or by any caller that
 * sets Comparator directly.
 */
using System.Collections.Generic;


namespace Student360Mobile.Models
{
    public class AcademicHistory : System.IComparable
    {
        public string AcademicYear { get; set; }
        public int Id { get; set; }
        public string School { get; set; }
        public string Gradelevel { get; set; }
        public string Course { get; set; }
        public double AttemptedCredit { get; set; }
        public double EarnedCredit { get; set; }

        public string Subject { get; set; }
        public string Section { get; set; }
        public string CourseComplete { get; set; }
        public string Teacher { get; set; }
        public string IncludeInGPA { get; set; }
        public string TransferredFrom { get; set; }
        public List<AcademicHistorySemester> AHSemester { get; set; }
        public string Final { get; set; }

        /// <summary>
        /// This is the cached sort key. Once it is non-null it is reused as is, so changing
        /// AcademicYear afterwards does not change the order unless this is reset to null.
        /// </summary>
        public string Comparator { get; set; }

        public void SetComparator()
        {
           
        }

        public int CompareTo(object obj)
        {
            if (Comparator == null)
            {
                int result;
                // "2021" parses whole; "2020-2021" fails and falls back to its last four
                // characters, giving "2021", then to its last two. Keys are padded to four digits.
                if (!int.TryParse(AcademicYear, out result))
                    if (AcademicYear.Length < 4 || !int.TryParse(AcademicYear.Substring(AcademicYear.Length-4,4), out result))
                        if (!int.TryParse(AcademicYear.Substring(AcademicYear.Length-2,2), out result))
                            result = 0;

                // Padding keeps string order equal to numeric order: 5 becomes "0005", which sorts
                // below "2021".
                Comparator = result.ToString("D4");
            }

            AcademicHistory c = obj as AcademicHistory;

            // If the other row already has a key it is used at once; otherwise its key is built
            // below by the same parsing steps and cached on that row.
            if (c.Comparator != null) return c.Comparator.CompareTo(Comparator);
            else
            {
                int result;
                if (!int.TryParse(c.AcademicYear, out result))
                    if (c.AcademicYear.Length < 4 || !int.TryParse(c.AcademicYear.Substring(c.AcademicYear.Length - 4, 4), out result))
                        if(!int.TryParse(c.AcademicYear.Substring(c.AcademicYear.Length - 2, 2), out result))
                            result = 0;

                c.Comparator = result.ToString("D4");
            }
            // The other row's key is compared against this one, which reverses the usual order:
            // this "2020" against other "2021" gives a positive result, so newer years come first.
            return c.Comparator.CompareTo(Comparator);
        }
    }
}
