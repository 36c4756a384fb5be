/*
 * Describes one child income type with an id, a full name and a short name.
 */
namespace Student360Mobile.Models
{
    public class FreeReducedMealAppChildIncomeType
    {
        public int ID { get; set; }
        public string Name { get; set; }        
        public string ShortName { get; set; }        
    }
}
