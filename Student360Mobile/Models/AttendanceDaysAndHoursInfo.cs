/*
 * Per-student totals of possible and absent time. Days are decimals, so partial days fit, and
 * minutes are longs.
 */
using System;

namespace Student360Mobile.Models
{
    public class AttendanceDaysAndHoursInfo
    {
        public int StudentId { get; set; }
        public Decimal PossibleDays { get; set; }
        public long PossibleMinutes { get; set; }
        public long AbsenceMinutes { get; set; }
        public decimal AbsenceDays { get; set; }

    }
}
