using System.Collections.Generic;

namespace Student360Mobile.Models
{
    public class FeesAndBilling
    {
        /// <summary>
        /// DTO to transfer Fees and Billing details between
        /// application and database
        /// </summary>
        public double AYBalance { get; set; }

        /// <summary>
        /// Balance is text and BalanceSort is a double. Compared as strings, "9.00" sorts after
        /// "10.00", so order rows by BalanceSort.
        /// </summary>
        public string Balance { get; set; }

        public double BalanceSort { get; set; }

        public string Description { get; set; }

        public string FeeCode { get; set; }

        public List<FeePayment> FeePayments { get; set; }

        public int Id { get; set; }

        public double Unapplied { get; set; }

        public bool V10Flag { get; set; }
    }
}
