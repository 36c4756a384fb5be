/*
 * Meal account figures: balance, charges, deposits and rollover balance, all as doubles.
 */
namespace Student360Mobile.Models
{
   public class CardMealService
    {
        public double Balance { get; set; }
        public double Charges { get; set; }
        public double Deposits { get; set; }
        public double Rollover_Balance { get; set; }
    }
}
