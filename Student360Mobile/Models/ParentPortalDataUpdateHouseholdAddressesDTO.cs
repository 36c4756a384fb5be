/*
 * Describes a household's addresses: the family and current member ids, who last updated the
 * record and when, one Require flag for each address part, a Status flag and the detail rows.
 */
using System;
using System.Collections.Generic;

namespace Student360Mobile.Models
{
    public class ParentPortalDataUpdateHouseholdAddressesDTO
    {
        public int Id { get; set; }
        public int FamilyId { get; set; }
        public int CurrentUserMemberId { get; set; }
        public string LastUpdatedUserName { get; set; }
        public DateTime LastUpdated { get; set; }
        public bool RequireHouseNumber { get; set; }
        public bool RequireStreet { get; set; }
        public bool RequireStreetType { get; set; }
        public bool RequireCity { get; set; }
        public bool RequireState { get; set; }
        public bool RequireZipCode { get; set; }
        public bool RequireZipCode2 { get; set; }
        public bool RequireCounty { get; set; }
        public bool Status { get; set; }
        /// <summary>
        /// Unlike the List properties in other DTOs, this one has no initializer, so it is null
        /// until assigned and must be checked before it is enumerated.
        /// </summary>
        public IEnumerable<ParentPortalDataUpdateHouseholdAddressesDetailDTO> ParentPortalDataUpdateHouseholdAddressesDetail { get; set; }
    }
}
