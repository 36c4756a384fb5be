/*
 * Plain data record for one school year at a school: its school and year identifiers, school name,
 * code, type and state, its calendar, its start, end and current attendance dates, and two flags.
 */
using System;
namespace Student360Mobile.Models
{
	public class UserSchoolYear
	{
		public int CalendarId { get; set; }
		public DateTime CurrentAttendanceDate { get; set; }
		public bool DisplayStudentAlertsOnAttendance { get; set; }
		public DateTime EndDate { get; set; }
		public bool Restricted { get; set; }
		public string SchoolCode { get; set; }
		public int SchoolId { get; set; }
		public string SchoolName { get; set; }
		public string SchoolType { get; set; }
		public int SchoolYearId { get; set; }
		public DateTime StartDate { get; set; }
		public string State { get; set; }
		public string YearDescription { get; set; }
		public int YearId { get; set; }
	}
}
