/*
 * Extends Student with a lunch code, an optional expiry date and a direct-certification flag.
 */
using System;

namespace Student360Mobile.Models
{
    public class FreeReducedMealAppStudentLunchStatus : Student
    {        
        public string LunchCode { get; set; }
        public DateTime? Expires { get; set; }
        public bool IsDirectCertification { get; set; }
    }
}
