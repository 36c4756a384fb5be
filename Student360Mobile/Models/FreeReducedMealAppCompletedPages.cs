/*
 * Records one completed page of an application, with child and adult ids kept alongside the page
 * id.
 */
namespace Student360Mobile.Models
{
    public class FreeReducedMealAppCompletedPages
    {
        public int ID { get; set; }
        public int AppID { get; set; }
        public int PageID { get; set; }
        public int ChildID { get; set; }
        public int AdultID { get; set; }
    }
}
