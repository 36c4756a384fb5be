/*
 * Carries one e-form attachment: name, original file name, file data as a base64 string, type,
 * MIME type, extension and audit fields. LastUpBy and LastUpOn are nullable, unlike AddedBy and
 * AddedOn.
 */
using System;

namespace Student360Mobile.Models
{
    public class EFormAttachmentDTO
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string OriginalFileName { get; set; }
        public string FileDataBase64 { get; set; }
        public string FileType { get; set; }
        public string MIMEType { get; set; }
        public string FileExtension { get; set; }
        public int AddedBy { get; set; }
        public DateTime AddedOn { get; set; }
        public int? LastUpBy { get; set; }
        public DateTime? LastUpOn { get; set; }
        public bool DelStatus { get; set; }
    }

}
