namespace Student360Mobile.Models
{
    public class School
    {
        public int Id { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Id and SchoolID are separate fields. Nothing here keeps them equal.
        /// </summary>
        public int SchoolID { get; set; }
    }
}
