/*
 * Flags saying which address parts must be filled in: city, county, house number, state, street,
 * street type and both zip code fields.
 */
namespace Student360Mobile.Models
{
    public class AddressSettingsDTO
    {
        public bool RequireCity { get; set; }
        public bool RequireCounty { get; set; }
        public bool RequireHouseNumber { get; set; }
        public bool RequireState { get; set; }
        public bool RequireStreet { get; set; }
        public bool RequireStreetType { get; set; }
        public bool RequireZipCode { get; set; }
        public bool RequireZipCode2 { get; set; }
    }
}
