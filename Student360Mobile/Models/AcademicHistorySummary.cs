/*
 * Summary figures for a student's academic history: two class-rank integers, unweighted and
 * weighted GPA as decimals, and V9Flag.
 */
namespace Student360Mobile.Models
{
    public  class AcademicHistorySummary
    {
        public int Id { get; set; }
        public int ClassRankOut { get; set; }
        public int ClassRankIn { get; set; }
        public decimal UnWeightedGPA { get; set; }
        public decimal WeightedGPA { get; set; }
        public bool V9Flag { get; set; }
      
    }
}
