/*
 * Holds one registration form entry for a student: screen name, status as both a flag and text,
 * last update time, position in Sequence, and a StudentAdded value kept as an int.
 */
using System;

namespace Student360Mobile.Models
{
    public class OnlineRegistrationFormsDTO
    {
        public int Id { get; set; }
        public int StudentId { get; set; }
        public string ScreenName { get; set; }
        public bool Status { get; set; }
        public string FormStatus { get; set; }
        public DateTime LastUpdated { get; set; }
        public int StudentAdded { get; set; }
        public int Sequence { get; set; }
    }
}
