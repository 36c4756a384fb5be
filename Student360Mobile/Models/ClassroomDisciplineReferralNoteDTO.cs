/*
 * One note entry on a classroom discipline referral: when and by whom it was made, its type, its
 * text and its status id.
 */
using System;

namespace Student360Mobile.Models
{
    public class ClassroomDisciplineReferralNoteDTO
    {
        public int Id { get; set; }
        public DateTime EntryDateTime { get; set; }
        public string EntryType { get; set; }
        public string User { get; set; }
        public string Description { get; set; }
        public int StatusId { get; set; }
    }
}
