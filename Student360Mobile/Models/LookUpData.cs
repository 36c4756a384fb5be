/*
 * Holds one entry of a code lookup list with its descriptions, default flag and sequence. It also
 * carries several incident, referral and permission fields, and compares entries by Sequence.
 */
using System;
using Newtonsoft.Json;

namespace Student360Mobile.Models
{
    public class LookUpData : IComparable
    {
        public string Id { get; set; }

        public string Code { get; set; }

        public string CodeDescription { get; set; }

        public bool Default { get; set; }

        public int Sequence { get; set; }

        public int DF_ID { get; set; }

        public string CodeDesc { get; set; }

        public string State { get; set; }

        public bool UseInReferral { get; set; }

        public string ValidActionCodes { get; set; }

        public string LastRunByDate { get; set; }

        public string LastRunByUser { get; set; }

        public int SubCodeId { get; set; }

        public int IncidentCodeId { get; set; }

        public int IncidentTypeId { get; set; }

        public bool DelStatus { get; set; }

        public string PermissionCategory { get; set; }

        public int CompareTo(object obj)
        {
            LookUpData l = obj as LookUpData;
            // Sorting a list of these orders it by Sequence ascending, so entries with sequences
            // 1, 3 and 2 come out as 1, 2, 3. The code and description text play no part in the
            // order.
            return this.Sequence.CompareTo(l.Sequence);
        }
    }
}
