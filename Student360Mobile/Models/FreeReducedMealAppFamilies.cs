/*
 * Groups the students of one family with the user's parent type and a flag for whether the user
 * can see all of those students.
 */
using System.Collections.Generic;

namespace Student360Mobile.Models
{
    public class FreeReducedMealAppFamilies
    {
        public int FamilyID { get; set; }
        public string ParentType { get; set; }
        public List<Student> Students { get; set; }
        public bool UserCanSeeAllStudents { get; set; }
    }
}
