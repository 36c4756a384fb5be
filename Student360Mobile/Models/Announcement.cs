/*
 * An announcement as shown to a parent or student, with its attachments, date window, audience
 * flags and the school, course and teacher it comes from.
 */
using System;
using System.Collections.Generic;

namespace Student360Mobile.Models
{
   public class Announcement
    {
        public List<AnnouncementAttachment> AnnouncementAttachments { get; set; }
        public string AnnouncementType { get; set; }
        public string Course { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// The dates are non-nullable, so a value missing from the payload leaves default(DateTime)
        /// here rather than null.
        /// </summary>
        public DateTime EndDate { get; set; }
        public int Id { get; set; }
        public bool IsNewAnnouncement { get; set; }
        public bool IsValidForParents { get; set; }
        public bool IsValidForStudents { get; set; }
        public DateTime RevisedDate { get; set; }
        public string SchoolName { get; set; }
        public bool ShowDaily { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime StudentBirthDate { get; set; }
        public string StudentName { get; set; }
        public string Teacher { get; set; }
        public string Title { get; set; }
    }
}
