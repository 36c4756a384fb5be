/*
 * One scheduled class for a dashboard card, with times as strings, room, teacher and lunch
 * details. It also has flags for whether the class meets today or on the next school day, and for
 * no-school days.
 */
using System;

namespace Student360Mobile.Models
{
   public class CardStudentSchedule
    {
        /// <summary>
        /// Typed as object, so any JSON shape is accepted and left for the caller to interpret.
        /// </summary>
        public object ClassMeets { get; set; }
        public string CourseName { get; set; }
        public string CourseNumber { get; set; }
        public string EndTime { get; set; }
        public string LunchEndTime { get; set; }
        public string LunchSchedule { get; set; }
        public string LunchStartTime { get; set; }
        public string Meets { get; set; }
        public bool MeetsNextSchoolDay { get; set; }
        public bool MeetsToday { get; set; }
        /// <summary>
        /// Nullable, so a missing next school date stays null instead of default(DateTime).
        /// </summary>
        public DateTime? NextSchoolDate { get; set; }
        public bool NoSchoolNextSchoolDate { get; set; }
        public bool NoSchoolToday { get; set; }
        public string Room { get; set; }
        public int Section_ID { get; set; }
        public string StartTime { get; set; }
        public string TeacherFirstName { get; set; }
        public string TeacherLastName { get; set; }
        public bool TodayAfterLastDayOfSchool { get; set; }
        public bool TodayBeforeFirstDayOfSchool { get; set; }
        public DateTime TodaysDate { get; set; }
        public bool DisplayMeets { get; set; }
    }
}
