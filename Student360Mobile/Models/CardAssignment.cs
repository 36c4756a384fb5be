/*
 * An assignment line for a dashboard card, with due date and due text, a missing flag, and counts
 * of items due today, due tomorrow and missing.
 */
using System;

namespace Student360Mobile.Models
{
    public class CardAssignment
    {
        public string AssignmentName { get; set; }
        public string Class { get; set; }
        public string Due { get; set; }
        public DateTime DueDate { get; set; }
        public int DueTodayCount { get; set; }
        public int DueTomorrowCount { get; set; }
        public bool IsMissing { get; set; }
        public int MissingCount { get; set; }
        public int SSEC { get; set; }
    }
}
