/*
 * A student row in a teacher's classroom attendance list, with names, photo, alerts, period data
 * and absent, present and tardy counts. It has the same fields as AttendancePeriod and adds
 * DisplayPhoto and Suffix. Unlike in AttendancePeriod, studentname has no JsonIgnore here, so it
 * is read from and written to JSON. Rows sort by DisplayName, which is set only on the client.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Student360Mobile.Models
{
    public class ClassroomAttendance : IComparable
    {
        public int Absent { get; set; }
        public int AdminId { get; set; }
        public string AdminMarkedBy { get; set; }
        public bool ApplyAttendanceToAllPeriods { get; set; }
        public IList<AttendancePeriod> AttendancePeriods { get; set; }
        public bool AttendanceTaken { get; set; }
        public System.DateTime ClassStartTime { get; set; }
        public string Comment { get; set; }
        public int EnrollmentStatus { get; set; }
        public string FirstName { get; set; }
        public string Grade { get; set; }
        public int Id { get; set; }
        public bool IsEdit { get; set; }
        public bool IsStudentHoliday { get; set; }
        public string LastName { get; set; }
        public int LockAttendanceAfter { get; set; }
        public bool MarkedByAdmin { get; set; }
        public string MiddleName { get; set; }
        public string NickName { get; set; }
        public string PeriodCode { get; set; }
        public string PeriodDescription { get; set; }
        public int PeriodId { get; set; }
        public string PeriodValue { get; set; }
        public string Periods { get; set; }
        public byte[] Picture { get; set; }
        public int Present { get; set; }
        public string SeatingChartComment { get; set; }
        public int Sequence { get; set; }
        public IList<StudentAlert> StudentAlerts { get; set; }
        public string StudentId { get; set; }
        public string StudentNumber { get; set; }
        public int Tardies { get; set; }
        public string TardyTime { get; set; }
        public bool UpdateMultiplePeriodsWarning { get; set; }
        public bool V10Flag { get; set; }
        public bool isDisabled { get; set; }
        public int siteSectionId { get; set; }
        /// <summary>
        /// JsonIgnore keeps this view setting out of every JSON payload.
        /// </summary>
        [JsonIgnore]
        public bool DisplayPhoto { get; set; }

      
        public string studentname { get; set; }
        [JsonIgnore]
        public string DisplayName { get; set; }
        [JsonIgnore]
        public string AttendanceCode { get; set; }
        public string Suffix { get; set; }
        /// <summary>
        /// Orders ascending by DisplayName with culture-sensitive comparison, so names sort as
        /// "Adams", "Baker", "Clark". This row's DisplayName must be set before sorting, and obj
        /// must be a ClassroomAttendance.
        /// </summary>
        public int CompareTo(object obj)
        {
            ClassroomAttendance c = obj as ClassroomAttendance;
            return DisplayName.CompareTo(c.DisplayName);
        }
    }
}
