using Newtonsoft.Json;

namespace Student360Mobile.Models
{
    public class FreeReducedMealAppHouseholdProgram
    {
        public int ID { get; set; }
        public int AppID { get; set; }
        public int ProgramID { get; set; }       
        public string CaseNumber { get; set; }
        public bool? Selected { get; set; }
        /// <summary>
        /// The names of the students in this program, for display.
        /// </summary>
        [JsonIgnore]
        public string Students { get; set; }
    }
}
