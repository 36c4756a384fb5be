/*
 * One city, state and zip code match from a lookup, with an Id and a display sequence.
 */
namespace Student360Mobile.Models
{
    public class CityStateZipLookup
    {
        public int Id { get; set; }
        public int Sequence { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }
    }
}
