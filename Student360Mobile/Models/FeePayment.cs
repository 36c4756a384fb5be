/*
 * Represents one fee or payment line in a billing record. Its three dates are non-nullable
 * DateTime, so an absent one defaults to DateTime.MinValue. Fee, Payment and RunningBalance are
 * strings, while UnappliedPayments is a double.
 */
using System;

namespace Student360Mobile.Models
{
    /// <summary>
    /// DTO to transfer Fees and Billing details between
    /// application and database.
    /// </summary>
    public class FeePayment
    {
        public DateTime CheckDate { get; set; }

        public string CheckNumber { get; set; }

        public string Comments { get; set; }

        public string Course { get; set; }

        public DateTime Date { get; set; }

        public string Description { get; set; }

        public DateTime DueDate { get; set; }

        public string Fee { get; set; }

        public int Id { get; set; }

        public string NameOnCheck { get; set; }

        public string Payment { get; set; }

        public string RunningBalance { get; set; }

        public string Type { get; set; }

        public double UnappliedPayments { get; set; }
    }
}
