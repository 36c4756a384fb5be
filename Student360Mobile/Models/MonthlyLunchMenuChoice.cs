/*
 * Holds one lunch menu choice code with its description and id.
 */
namespace Student360Mobile.Models
{
    public class MonthlyLunchMenuChoice
    {
        public string Choice { get; set; }
        public string ChoiceDescription { get; set; }
        public int Id { get; set; }
    }
}
