/*
 * Holds one registration attachment: its type, description, notes, whether it is required, and the
 * file itself.
 */
namespace Student360Mobile.Models
{
    public class OnlineRegistrationAttachmentsDTO
    {
        public int Id { get; set; }
        public int MemberId { get; set; }
        public int DocumentFileId { get; set; }
        public int AttachmentType { get; set; }
        public string AttachmentDescription { get; set; }
        public string AttachmentNotes { get; set; }
        public bool AttachmentRequired { get; set; }
        public string FileDescription { get; set; }
        public string FileName { get; set; }
        public string FileType { get; set; }

        /// <summary>
        /// The file content can travel as raw bytes in MyFile or as text in MyFileBase64String, and
        /// the class does not keep the two in step.
        /// </summary>
        public byte[] MyFile { get; set; }

        public string MyFileBase64String { get; set; }
        public string FileExtension { get; set; }
    }
}
