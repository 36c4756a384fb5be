/*
 * Plain settable record naming one data area with four independent flags; the class keeps no rule
 * tying Past, Current and Future together.
 */
namespace Student360Mobile.Models
{
    public class PortalDataAreasDTO
    {
        public int Id { get; set; }
        public string Area { get; set; }
        public bool Past { get; set; }
        public bool Current { get; set; }
        public bool Future { get; set; }
        public bool DistrictOnly { get; set; }
    }
}
