/*
 * Bundles the filters for a student search: year, student number, names, school, status, course,
 * list, enrollment date, and two switches for viewing all students in the year and fetching
 * homerooms. Property names start in lowercase, unlike the other models, and a serializer that
 * keeps names as written sends them that way.
 */
namespace Student360Mobile.Models
{
    public class StudentSearchCriteria
    {
        public int yearId
        {
            get;set;
        }
        public string studentNumber
        {
            get;set;
        }

        public string lastName
        {
            get;set;
        }

        public string firstName
        {
            get;set;
        }

        /// <summary>
        /// schoolId is a string, while yearId and listId are ints.
        /// </summary>
        public string schoolId
        {
            get;set;
        }

        public string status
        {
            get;set;
        }

        public bool viewAllStudentInThisSchoolYear
        {
            get;set;
        }
        public string courseId
        {
            get;set;
        }

        public int listId
        {
            get;set;
        }

        /// <summary>
        /// enrollmentDate is text, not a DateTime, so its format is whatever the caller writes.
        /// </summary>
        public string enrollmentDate
        {
            get;set;
        }

        public bool getStudentHomerooms
        {
            get;set;
        }

    }
}
