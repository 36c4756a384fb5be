/*
 * Stores one income row for a child, keyed by ChildID and ChildIncomeTypeID, with nullable amount,
 * hours and annual figure. It is marked Serializable, and Newtonsoft skips its JsonIgnore flags.
 */
using Newtonsoft.Json;

namespace Student360Mobile.Models
{
    [System.Serializable()]
    public class FreeReducedMealAppChildIncome
    {
        public int ID { get; set; }
        public int ChildID { get; set; }
        public int ChildIncomeTypeID { get; set; }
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
