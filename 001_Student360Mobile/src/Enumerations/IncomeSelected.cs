using Student360Mobile.Models;

namespace Student360Mobile.Enumerations
{
    public class IncomeSelected
    {
        public int? childId { get; set; }
        public int? adultId { get; set; }
        public int incomeTypeId { get; set; }
        public int? AdultQuestionId { get; set; }
        public int? AdultSubQuestionId { get; set; }
    }
}
