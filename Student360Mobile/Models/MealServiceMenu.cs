/*
 * Holds one day's menu with its list of monthly lunch choices. Choice is typed as object, so it
 * can take any JSON value.
 */
using System;
using System.Collections.Generic;

namespace Student360Mobile.Models
{
    public class MealServiceMenu
    {
        public System.Object Choice { get; set; }
        public DateTime Date { get; set; }
        public int Id { get; set; }        
        public List<MonthlyLunchMenuChoice> MonthlyLunchMenuChoices { get; set; }
    }
}
