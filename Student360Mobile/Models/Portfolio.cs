/*
 * Two plain data holders with no logic. Portfolio describes one stored file with its category,
 * owner ids, metadata and optional content. RecentAccessDTO records a name and a time stamp, and
 * Portfolio groups these in RecentAccessHistory.
 */
using System;
using System.Collections.Generic;

namespace Student360Mobile.Models
{

	public class RecentAccessDTO
	{
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public string MiddleName { get; set; }
		public DateTime TimeStamp { get; set; }
	}

    public class Portfolio
    {
        public int CategoryID { get; set; }
        public string Category { get; set; }
        public int StudentID { get; set; }
        public string AYIdentifier { get; set; }
        public string Added { get; set; }
        public string AddedBy { get; set; }

        public string Description { get; set; }
        public string FileBase64 { get; set; }
        public string FileMimeType { get; set; }
        public string FilePath { get; set; }
        public int Id { get; set; }
        public string Name { get; set; }
        
        /// <summary>
        /// Size is a double and SizeUnit is a separate string, while SortSize is its own int;
        /// nothing here derives one from another or keeps them consistent.
        /// </summary>
        public double Size { get; set; }
        public string SizeUnit { get; set; }
        public int SortSize { get; set; }
        public DateTime AddedDate { get; set; }
        public IEnumerable<RecentAccessDTO> RecentAccessHistory { get; set; }
    }
}
