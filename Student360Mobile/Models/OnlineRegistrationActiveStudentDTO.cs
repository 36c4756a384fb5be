/*
 * Holds one student listed in a family's online registration, with grade level text and a numeric
 * ranking. It also carries flags for a new student, a primary contact and forms submitted
 * manually.
 */
using System;

namespace Student360Mobile.Models
{
    public class OnlineRegistrationActiveStudentDTO
    {
        public int Id { get; set; }
        public int PeopleId { get; set; }
        public string StudentName { get; set; }
        public DateTime DateOfBirth { get; set; }
        public string GradeLevel { get; set; }
        public int GradeLevelRanking { get; set; }
        public bool UserIsPrimaryContact { get; set; }
        public bool NewStudent { get; set; }
        public bool FormsSubmittedManually { get; set; }
    }
}
