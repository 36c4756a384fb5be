/*
 * Holds one line of a payment history entry: the account, site, student and the amount deposited.
 * OnlinePaymentTransactionHistory keeps a list of these.
 */
namespace Student360Mobile.Models
{
    public class OnlinePaymentHistoryDetail
    {
        public string AccountDescription {get;set;}
        public double DepositAmount {get;set;}
        public int Id {get;set;}
        public string Site {get;set;}
        public string StudentName { get; set; }
    }
}
