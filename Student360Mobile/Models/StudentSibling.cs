/*
 * Lists one sibling of a student with age, grade, name, school and student id. StudentDetails
 * keeps these in StudentSiblings.
 */
namespace Student360Mobile.Models
{
    public class StudentSibling
    {
        public int Age
        {
            get; set;
        }

        public string Grade
        {
            get; set;
        }

        public string Name
        {
            get; set;
        }

        public string SchoolName
        {
            get; set;
        }

        public int StudentId
        {
            get; set;
        }
    }
}
