/*
 * Describes one adult income type with its name and the question text stored for it.
 */
namespace Student360Mobile.Models
{
    public class FreeReducedMealAppAdultIncomeType
    {
        public int ID { get; set; }
        public string Name { get; set; }        
        public string Question { get; set; }                
    }
}
