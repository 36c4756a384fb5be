/*
 * Models one child on a free or reduced meal application with name parts, student and foster
 * flags, a nullable HasIncome, and lists of income and program rows. It is marked Serializable.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Student360Mobile.Models
{
    [System.Serializable()]
    public class FreeReducedMealAppChild
    {
        public int ID { get; set; }
        public int AppID { get; set; }
        public int? PeopleID { get; set; }
        public int? StudentID { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public int? SuffixID { get; set; }
        public bool IsStudent { get; set; }
        public bool IsFosterChild { get; set; }
        public bool? HasIncome { get; set; }
        public List<FreeReducedMealAppChildIncome> Income { get; set; }
        public List<FreeReducedMealAppChildProgram> Programs { get; set; }

        [JsonIgnore]
        public string FullName { get; set; }

        [JsonIgnore]
        public int tempId { get; set; }

        [JsonIgnore]
        public bool IsEnrolled { get; set; }

        [JsonIgnore]
        public bool IsSelected { get; set; }
        /// <summary>
        /// Returns ID, so there is no separate value to set.
        /// </summary>
        [JsonIgnore]
        public int Id => ID;
        /// <summary>
        /// Returns the very list Income holds, not a copy, so edits through this alias change
        /// Income too; JsonIgnore keeps the list from being written twice.
        /// </summary>
        [JsonIgnore]
        public List<FreeReducedMealAppChildIncome> FreeReducedMealAppChildrenIncomes => Income;
    }
}
