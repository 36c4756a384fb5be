/*
 * Describes a host the app can connect to: its auth, service, portal and icon URLs, its location,
 * and feature flags for e-forms, biometrics, registration and meal applications. It is stored as a
 * SQLite row and compares by name, so lists of hosts sort by name. ToString renders the host as
 * JSON.
 */
using System;
using Newtonsoft.Json;

using SQLite;

namespace Student360Mobile.Models
{
    public class HostType : IComparable
    {
        /// <summary>
        /// SQLite assigns Id on insert and stores it in the _id column. It is separate from HostId.
        /// </summary>
        [PrimaryKey, AutoIncrement, Column("_id")]
        public int Id { get; set; }

        public int HostId { get; set; }

        public string name { get; set; }

        public string Version { get; set; }

        public string City { get; set; }

        public string State { get; set; }

        public string Zip { get; set; }

        public string AuthUrl { get; set; }

        public string ServiceUrl { get; set; }
        
        public string PortalUrl { get; set; }
       
        public string IconUrl { get; set; }
       
        public string Website { get; set; }

        public bool isCurrent { get; set; }

        public string CityStateZip { get; set; }

        public bool EnableEForms { get; set; }

        public bool EnableBiometric { get; set; }

        public bool EnableOnlineRegistration { get; set; }

        public bool EnableFamilyRegistration { get; set; }

        public bool EnableFreeReducedMealApp { get; set; }

        /// <summary>
        /// Compare objects by name.
        /// </summary>
        /// <param name="obj">Object to compare.</param>
        public int CompareTo(object obj)
        {
            HostType a = obj as HostType;
            // Any argument that is not a HostType, including null, makes this host sort after it,
            // because 1 is returned.
            if (a == null)
            {
                return 1;
            }
            // An ordinal comparison orders by character code, so "Zeta" sorts before "alpha"
            // because uppercase letters have lower codes.
            return string.Compare(this.name, a.name, StringComparison.Ordinal);
        }

        public override string ToString()
        {
            // Serializes the whole object with Newtonsoft.Json, so the string shows every public
            // property.
            return JsonConvert.SerializeObject(this);
        }
    }
}
