/*
 * Records one data-update screen's name, status, last update time and sequence.
 */
using System;

namespace Student360Mobile.Models
{
    public class ParentPortalDataUpdateForms
    {
        public string ScreenName { get; set; }

        public string Status { get; set; }

        public DateTime LastUpdated { get; set; }

        public int Sequence { get; set; }
    }
}
