/*
 * A student's attendance for one class period as exchanged with the server, with names, photo
 * bytes, alerts, period codes and absent, present and tardy counts. AttendancePeriods lets an
 * entry hold further entries of the same type. DisplayName, studentname and AttendanceCode are
 * JsonIgnore, so they never come from or go to JSON and must be filled in on the client. CompareTo
 * sorts by DisplayName and so depends on that.
 */
using Student360Mobile.Models;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Student360Mobile.Models
{
    public class AttendancePeriod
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
        /// <summary>
        /// These are raw image bytes, which Json.NET writes and reads as a base64 string.
        /// </summary>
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
        [JsonIgnore]
        public string studentname { get; set; }
        [JsonIgnore]
        public string DisplayName { get; set; }
        [JsonIgnore]
        public string AttendanceCode { get; set; }

        /// <summary>
        /// Accepts either an AttendancePeriod or a ClassroomAttendance and orders by DisplayName,
        /// ascending and culture-sensitive, so "Adams" comes before "Baker". DisplayName must be
        /// non-null on this object.
        /// </summary>
        public int CompareTo(object obj)
        {
            AttendancePeriod p = obj as AttendancePeriod;
            if (p != null)
                return DisplayName.CompareTo(p.DisplayName);
            ClassroomAttendance c = obj as ClassroomAttendance;
            return DisplayName.CompareTo(c.DisplayName);
        }
    }
}
