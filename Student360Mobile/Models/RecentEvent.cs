/*
 * Pairs a Type label with a Count as a plain settable record.
 */
namespace Student360Mobile.Models
{
    public class RecentEvent
    {
        public int Count { get; set; }
        public string Type { get; set; }
    }
}
