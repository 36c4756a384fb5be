/*
 * Stores one income row for an adult, keyed by AdultID and a sub-type id, with nullable amount,
 * hours and annual figure. Newtonsoft skips the JsonIgnore flags IncomeClicked and IsDeleted.
 */
using Newtonsoft.Json;

namespace Student360Mobile.Models
{
    public class FreeReducedMealAppAdultIncome
    {
        public int ID { get; set; }
        public int AdultID { get; set; }
        public int AdultIncomeSubTypeID { get; set; }
        public decimal? Amount { get; set; }
        public string Frequency { get; set; }
        public decimal? Hours { get; set; }
        public string Per { get; set; }
        public decimal? ConvertedToAnnual { get; set; }

        [JsonIgnore]
        public bool IncomeClicked { get; set; }
        [JsonIgnore]
        public bool IsDeleted { get; set; }
    }
}
