/*
 * Plain settable record for one staff member: ids, name parts, a combined StaffName, school, role,
 * status and a scheduling flag. StaffName is stored separately and is not built from the name
 * parts here.
 */
namespace Student360Mobile.Models
{
    public class StaffDTO
    {
        public int StaffId { get; set; }
        public string EmployeeNumber { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public int UserId { get; set; }
        public string StaffName { get; set; }
        public string SchoolName { get; set; }
        public string StaffRole { get; set; }
        public string StaffStatus { get; set; }
        public bool UseInScheduling { get; set; }
    }
}
