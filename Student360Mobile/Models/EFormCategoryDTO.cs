/*
 * Describes an e-form category by name, status, in-use flag and completion method string. Its
 * audit fields AddedBy, LastUpBy and LastUpOn are nullable, while AddedOn is not.
 */
using System;

namespace Student360Mobile.Models
{
    public class EFormCategoryDTO
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Status { get; set; }
        public bool InUse { get; set; }
        public string CompletionMethod { get; set; }
        public Nullable<int> AddedBy { get; set; }
        public DateTime AddedOn { get; set; }
        public Nullable<int> LastUpBy { get; set; }
        public Nullable<DateTime> LastUpOn { get; set; }
        public bool DelStatus { get; set; }
    }
}
