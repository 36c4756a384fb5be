/*
 * One file attached to an announcement, linked back to it by PortalCommunicationId.
 */
using System;

namespace Student360Mobile.Models
{
   public class AnnouncementAttachment
    {
        public string AttachmentDescription { get; set; }
        public string AttachmentFileName { get; set; }
        public int AttachmentId { get; set; }
        public string FileType { get; set; }
        public int Id { get; set; }
        /// <summary>
        /// The file content is carried in this string, so it travels inside the same payload as the
        /// rest of the object.
        /// </summary>
        public string MyFileBase64String { get; set; }
        public int PortalCommunicationId { get; set; }
        public DateTime UploadedDate { get; set; }

    }
}
