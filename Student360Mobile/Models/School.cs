namespace Student360Mobile.Models
{
    public class School
    {
        public int Id { get => SchoolID; set => SchoolID = value; }
        public string Description { get; set; }
        /// <summary>
        /// Id is another name for SchoolID.
        /// </summary>
        public int SchoolID { get; set; }
    }
}
