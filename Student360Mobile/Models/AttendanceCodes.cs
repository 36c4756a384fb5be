/*
 * An attendance code and description with its Sequence and boolean settings such as Default,
 * OfficeUse, TeacherOverride, Posted and Tardy. Id is a string here.
 */
namespace Student360Mobile.Models
{
   public class AttendanceCodes
    {
        public string Id { get; set; }
        public string Code { get; set; }
        public string CodeDescription { get; set; }
        public int Sequence { get; set; }
        public bool Default { get; set; }
        public bool OfficeUse { get; set; }
        public bool TeacherOverride { get; set; }
        public bool PromptForPartialMinutes { get; set; }
        public bool Posted { get; set; }
        public bool Tardy { get; set; }
    }
}
