/*
 * Models one adult on a free or reduced meal application with name parts, income rows and stored
 * income type ids. IncomeSubTypeIds is rebuilt from Income on every read. It is null when Income
 * is null; otherwise it holds one entry per row with duplicates kept, so rows with sub-types 4, 4
 * and 7 give [4, 4, 7]. It and the members after it are JsonIgnore.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Student360Mobile.Models
{
    public class FreeReducedMealAppAdult
    {
        public int ID { get; set; }
        public int AppID { get; set; }
        public int? PeopleID { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public int? SuffixID { get; set; }
        public bool IsDeployed { get; set; }
        public List<FreeReducedMealAppAdultIncome> Income { get; set; }
        public List<int> IncomeTypeIds { get; set; }
        /// <summary>
        /// The income sub-types this adult has income rows for.
        /// </summary>
        [JsonIgnore]
        public List<int> IncomeSubTypeIds => Income?.Select(o => o.AdultIncomeSubTypeID).ToList();

        [JsonIgnore]
        public bool OtherParent { get; set; }

        [JsonIgnore]
        public string FullName { get; set; }

        [JsonIgnore]
        public int tempId { get; set; }

    }
}
