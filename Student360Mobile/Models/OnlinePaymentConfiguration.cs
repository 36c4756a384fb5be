/*
 * Holds the online payment settings: a maximum deposit, the list of service charge bands, which
 * payment kinds are enabled, and a flag for service fees paid by the parent.
 */
using System.Collections.Generic;

namespace Student360Mobile.Models
{
    public class OnlinePaymentConfiguration
    {
        public string Hexea_PCCTID { get; set; }
        public double MaximumDepositAmount { get; set; }
        public List<OnlinePaymentServiceCharge> OnlinePaymentServiceCharges { get; set; }
        public bool OnlinePaymentServiceFeesPaidByParent { get; set; }
        public string ReceiverEmail { get; set; }
        public bool StudentFinesAndFeesOnlinePayment { get; set; }
        public bool StudentMealOnlinePayment { get; set; }

        /// <summary>
        /// These two flags start true, so service fees stay enabled unless a caller or deserializer
        /// sets them false.
        /// </summary>
        public bool EnableFineAndFeesServiceFee { get; set; } = true;
        public bool EnableMealServiceFee { get; set; } = true;
        public int PaymentMethod { get; set; }
    }
}
