/*
 * Describes one adult income subtype, linked to its parent type by AdultIncomeTypeID, with an
 * optional deletion date.
 */
using System;
using Newtonsoft.Json;

namespace Student360Mobile.Models
{
    public class FreeReducedMealAppAdultIncomeSubType
    {
        public int ID { get; set; }
        public int AdultIncomeTypeID { get; set; }        
        public string Name { get; set; }        
        public string ShortName { get; set; }
        public DateTime? IncomeSubTypeDeleted { get; set; }
        /// <summary>
        /// Read-only alias for AdultIncomeTypeID that is left out of JSON.
        /// </summary>
        [JsonIgnore]
        public int IncomeTypeId => AdultIncomeTypeID;
    }
}
