/*
 * A short announcement for a dashboard card, with both the formatted body and a plain-text body.
 */
using System;

namespace Student360Mobile.Models
{
   public class CardAnnouncement
    {
        public string Announcement { get; set; }
        public string AnnouncementPlainText { get; set; }
        public string AnnouncementType { get; set; }
        public DateTime EndDate { get; set; }
        public int Id { get; set; }
        /// <summary>
        /// This is kept as an int rather than a bool.
        /// </summary>
        public int IsNewSinceLastLogin { get; set; }
        public DateTime StartDate { get; set; }
        public string Title { get; set; }
    }
}
