/*
 * Holds one payment transaction with its totals, status, payer names and the per-account lines in
 * OnlinePaymentHistoryDetail.
 */
using System;
using System.Collections.Generic;

namespace Student360Mobile.Models
{
    public class OnlinePaymentTransactionHistory
    {
        public DateTime Date {get;set;}
        public double Deposit {get;set;}
        public int Id {get;set;}
        public string Invoice {get;set;}
        public List<OnlinePaymentHistoryDetail> OnlinePaymentHistoryDetail {get;set;}
        public string ParentName {get;set;}
        public double ServiceCharge {get;set;}
        public string Status {get;set;}
        public double TransactionTotal {get;set;}
        public string UserName {get;set;}
        /// <summary>
        /// PaymentMethod is a byte here, limited to 0 to 255, while OnlinePaymentConfiguration
        /// stores its PaymentMethod as an int.
        /// </summary>
        public byte PaymentMethod { get; set; }
    }
}
