namespace Student360Mobile.Models
{
    public class FreeReducedMealAppHouseholdProgram
    {
        public int ID { get; set; }
        public int AppID { get; set; }
        public int ProgramID { get; set; }       
        public string CaseNumber { get; set; }
        public bool? Selected { get; set; }
    }
}
