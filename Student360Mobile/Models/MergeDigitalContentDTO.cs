/*
 * Carries one piece of content with a Sequence for its position, base64 text, and flags for PDF,
 * attachment and compressed content.
 */
namespace Student360Mobile.Models
{
    public class MergeDigitalContentDTO
    {
        public int Id { get; set; }
        public int Sequence { get; set; }
        public bool IsPDF { get; set; }
        public string base64 { get; set; }
        public string Name { get; set; }
        public bool IsAttachment { get; set; }
        public bool compressedContent { get; set; }
    }
}
