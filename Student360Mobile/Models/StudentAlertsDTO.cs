/*
 * Mirrors StudentAlert field for field and adds IsConfidential. It is the alert type stored in
 * Student.StudentAlerts, and every member is an auto-property with no behaviour.
 */
using System;

namespace Student360Mobile.Models
{
    public class StudentAlertsDTO
    {
        public int Id
        {
            get;
            set;
        }
        public int StudentId
        {
            get;
            set;
        }
        public string AlertType
        {
            get;
            set;
        }
        public string Program
        {
            get;
            set;
        }
        public string Service
        {
            get;
            set;
        }
        public string Description
        {
            get;
            set;
        }
        public DateTime StartDate
        {
            get;
            set;
        }
        public DateTime EndDate
        {
            get;
            set;
        }
        /// <summary>
        /// AlertIcon holds raw icon bytes. When serialized with Newtonsoft.Json, a byte array is
        /// written and read as a base64 string.
        /// </summary>
        public byte[] AlertIcon
        {
            get;
            set;
        }
        public int Sequence
        {
            get;
            set;
        }
        public string ContactName
        {
            get;
            set;
        }
        public string ContactRelationship
        {
            get;
            set;
        }
        public bool UserHasPermisison
        {
            get;
            set;
        }
        /// <summary>
        /// IsConfidential exists only on this type, so a conversion to StudentAlert has nowhere to
        /// put it.
        /// </summary>
        public bool IsConfidential
        {
            get;
            set;
        }

    }

   
}
