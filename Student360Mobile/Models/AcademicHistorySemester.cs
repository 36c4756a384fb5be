/*
 * One semester's grade within an academic history row. Highlighted starts false.
 */
namespace Student360Mobile.Models
{
   public class AcademicHistorySemester
    {
        public int Id { get; set; }
        public string Description { get; set; }
        public string Grade { get; set; }
        public bool Highlighted { get; set; } = false;
    }
}
