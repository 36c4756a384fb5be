/*
 * Describes one page of the application form: its stored form data, creation and update audit
 * fields, and active flag. It also holds its group, its order and whether it is meant for a single
 * child or a single adult.
 */
using System;

namespace Student360Mobile.Models
{
    public class FreeReducedMealAppPages
    {
        public int ID { get; set; }
        public int UserTemplateID { get; set; }
        public string Name { get; set; }
        public string FormData { get; set; }
        /// <summary>
        /// CreatedOn is a non-nullable DateTime, so it holds DateTime.MinValue when the JSON omits
        /// it. LastUpdatedOn and LastUpdatedBy can be null.
        /// </summary>
        public DateTime CreatedOn { get; set; }
        public int CreatedBy { get; set; }
        public string CreatedByName { get; set; }
        public DateTime? LastUpdatedOn { get; set; }
        public int? LastUpdatedBy { get; set; }
        public string LastUpdatedByName { get; set; }
        public bool IsActive { get; set; }
        public int PageGroupID { get; set; }
        public string GroupName { get; set; }
        public int Order { get; set; }
        public bool IsSingleChildPage { get; set; }
        public bool IsSingleAdultPage { get; set; }
        public string Comment { get; set; }
    }
}
