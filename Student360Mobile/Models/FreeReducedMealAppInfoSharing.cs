/*
 * Holds a ShareWith value for one application and waiver program, together with the program name
 * and the list of student ids it applies to.
 */
using System.Collections.Generic;

namespace Student360Mobile.Models
{
    public class FreeReducedMealAppInfoSharing
    {
        public int ID { get; set; }
        public int AppID { get; set; }
        public int WaiverProgramID { get; set; }
        public string ProgramName { get; set; }
        public string ShareWith { get; set; }
        public List<int> StudentIds { get; set; }
    }
}
