/*
 * A fee line with its balance and due-or-credit text, repeated alongside the overall total
 * balance.
 */
namespace Student360Mobile.Models
{
   public class CardFeesAndBilling
    {
        public double Balance { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public string DueorCredit { get; set; }
        public double TotalBalance { get; set; }
        public string TotalBalanceCreditOrDue { get; set; }
    }
}
