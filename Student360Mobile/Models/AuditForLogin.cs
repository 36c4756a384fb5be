/*
 * Audit fields for a sign-in: who added it, two reference numbers, a description, a type, and
 * whether it is an admin login.
 */
using System;

namespace Student360Mobile.Models
{
    public class AuditForLogin
    {
        public string AddedBy { get; set; }
        public string JiraNumber { get; set; }
        public string CRMNumber { get; set; }
        public string Description { get; set; }
        public string Type { get; set; }
        public bool IsAdminLogin { get; set; }
    }
}
