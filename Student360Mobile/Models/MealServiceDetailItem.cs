/*
 * Describes one processed meal account transaction. Charge and deposit are held as text, and
 * fltAmount holds the amount as a double.
 */
using System;

namespace Student360Mobile.Models
{
    public class MealServiceDetailItem
    {
        public string Charge { get; set; }
        public string Deposit { get; set; }
        public int Id { get; set; }
        public string Item { get; set; }
        public string ItemType { get; set; }
        public string MealGroup { get; set; }
        public DateTime Processed { get; set; }
        public string TransactionType { get; set; }
        public double fltAmount { get; set; }
    }
}
