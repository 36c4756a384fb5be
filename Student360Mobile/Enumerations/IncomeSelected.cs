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
        public bool Dirty { get; set; }

        // The names the adult sub-type questions and the child income questions use for the same answers
        public int? AdultId { get => adultId; set => adultId = value; }
        public int? IncomeTypeId { get => AdultQuestionId; set => AdultQuestionId = value; }
        public int? QuestionId { get => AdultSubQuestionId; set => AdultSubQuestionId = value; }
        public int ControlItemID => incomeTypeId;
    }
}
