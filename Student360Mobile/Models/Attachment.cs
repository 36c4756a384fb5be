/*
 * A document attached to an assignment, identified by AssignmentId, with its content as a base64
 * string, MIME type, name, description, added date and a Deleted flag.
 */
using System;

namespace Student360Mobile.Models
{
    public class Attachment
    {
        public int AssignmentId { get; set; }
        public string DocumentBase64 { get; set; }
        public string DocumentMimeType { get; set; }
        public string DocumentName { get; set; }
        public string DocumentType { get; set; }
        public int Id { get; set; }
        public DateTime AttachmentAddedOn { get; set; }
        public string AttachmentDescription { get; set; }
        public string FileName { get; set; }
        public bool Deleted { get; set; }

        public string FileType { get; set; }

    }

}
