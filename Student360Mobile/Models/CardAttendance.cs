/*
 * One row of attendance figures for a dashboard card: per-class days and hours present against
 * totals, with today's and total absences and tardies.
 */
namespace Student360Mobile.Models
{
   public class CardAttendance
    {
        public string Class { get; set; }
        public double DaysPresent { get; set; }
        public double HoursPresent { get; set; }
        /// <summary>
        /// Marks the row that carries the totals rather than a single class.
        /// </summary>
        public bool IsTotalRow { get; set; }
        public string Marked { get; set; }
        public string Meets { get; set; }
        public int TodaysAbsences { get; set; }
        public int TodaysTardies { get; set; }
        public int TotalAbsences { get; set; }
        public double TotalDays { get; set; }
        public double TotalHours { get; set; }
        public int TotalTardies { get; set; }


    }
}
