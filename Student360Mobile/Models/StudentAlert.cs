/*
 * Carries one alert attached to a student, holding its type, program, service, contact and date
 * range as plain settable values with no behaviour. Unlike StudentAlertsDTO, it stores AlertIcon
 * as a string, and StudentSearchResult uses this type for its alerts.
 */
using Newtonsoft.Json.Linq;
using System;

namespace Student360Mobile.Models
{
    public class StudentAlert
    {
        public string AlertIcon
        {
            get; set;
        }

        public string AlertType
        {
            get; set;
        }

        public string ContactName
        {
            get; set;
        }

        public string ContactRelationship
        {
            get; set;
        }

        public string Description
        {
            get; set;
        }

        /// <summary>
        /// EndDate and StartDate are not nullable, so an alert with no end date reads as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime EndDate
        {
            get; set;
        }

        public int Id
        {
            get; set;
        }

        public string Program
        {
            get; set;
        }

        public int Sequence
        {
            get; set;
        }

        public string Service
        {
            get; set;
        }

        public DateTime StartDate
        {
            get; set;
        }

        public int StudentId
        {
            get; set;
        }

        public bool UserHasPermisison
        {
            get; set;
        }

    }
}
