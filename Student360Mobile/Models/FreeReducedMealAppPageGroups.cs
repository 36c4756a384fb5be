/*
 * Names a group of application pages, with Order giving the group's position.
 */
namespace Student360Mobile.Models
{
    public class FreeReducedMealAppPageGroups
    {
        public int ID { get; set; }
        public int Order { get; set; }
        public string Name { get; set; }        
    }
}
