/*
 * Carries one eForm merge field: its display and field names, a category, a string value, and five
 * flags that mark which kinds of form or letter may use it.
 */
namespace Student360Mobile.Models
{
    public class EFormMergeFieldDTO
    {
        public int ID { get; set; }
        public string DisplayName { get; set; }
        public string FieldName { get; set; }
        public string Category { get; set; }
        public bool UseOnFamilyForm { get; set; }
        public bool UseOnStudentForm { get; set; }
        public bool UseOnBehaviorLetter { get; set; }
        public bool UseOnFRMA { get; set; }
        public bool UseOnStudentGPA { get; set; }
        public string Value { get; set; }
    }

}
