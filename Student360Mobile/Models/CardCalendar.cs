/*
 * One calendar day for a card, with event and school-day flags.
 */
namespace Student360Mobile.Models
{
   public class CardCalendar
    {
        public string Date { get; set; }
        public bool HasEvent { get; set; }
        public bool HasSchool { get; set; }
    }
}
