/*
 * Summarizes one parent's data-update state for a family and a year. It holds the user, a status
 * flag, the last update time, whether they are the primary parent, and the status of each
 * data-update form.
 */
using System;
using System.Collections.Generic;

namespace Student360Mobile.Models
{
    public class HouseholdDataUpdateParent
    {
        public int FamilyId { get; set; }
        public int CurrentUserMemberId { get; set; }
        public string YearDescription { get; set; }
        public string UserName { get; set; }
        public bool Status { get; set; }
        public DateTime LastUpdated { get; set; }
        public bool PrimaryParent { get; set; }
        public IEnumerable<ParentPortalDataUpdateForms> ParentPortalDataUpdateForms { get; set; }
    }
}
