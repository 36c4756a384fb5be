/*
 * Holds one service charge band, given by a StartingValue to EndingValue range and its charge.
 * OnlinePaymentConfiguration keeps a list of these, and this class does not enforce any ordering
 * of the bounds.
 */
namespace Student360Mobile.Models
{
    public class OnlinePaymentServiceCharge
    {
        public double EndingValue {get;set;}
        public int Id { get; set; }
        public double ServiceCharge {get;set;}
        public double StartingValue {get;set;}
    }
}
