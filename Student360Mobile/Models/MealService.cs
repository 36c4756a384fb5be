/*
 * Summarizes one day of meal account activity. It holds the balance, deposits, meal and a la carte
 * amounts for breakfast, lunch, snack and other, the net and total purchases, and the detailed
 * transactions.
 */
using System;
using System.Collections.Generic;

namespace Student360Mobile.Models
{
    public class MealService
    {
        /// <summary>
        /// The amounts are strings, so any arithmetic on them has to parse them first.
        /// </summary>
        public string Balance { get; set; }
        public string BreakFastALaCarte { get; set; }
        public string BreakFastMeal { get; set; }
        public DateTime Date { get; set; }
        public string Deposits { get; set; }
        public int Id { get; set; }
        public string LunchALaCarte { get; set; }
        public string LunchMeal { get; set; }
        public List<MealServiceDetailItem> MealServiceDetailItems { get; set; }
        public string Net { get; set; }
        public string OtherALaCarte { get; set; }
        public string OtherMeal { get; set; }
        public string SnackALaCarte { get; set; }
        public string SnackMeal { get; set; }
        public string TotalPurchases { get; set; }
    }
}
