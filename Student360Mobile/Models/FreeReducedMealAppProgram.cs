/*
 * Describes one assistance program with a display order, names, and flags for whether it applies
 * per child, per household or both.
 */
namespace Student360Mobile.Models
{
    public class FreeReducedMealAppProgram
    {
        public int DisplayOrder { get; set; }
        public int ID { get; set; }
        public bool IsChildProgram { get; set; }
        public bool IsHouseholdProgram { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
    }
}
