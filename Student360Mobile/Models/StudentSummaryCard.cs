/*
 * Describes one dashboard card and its layout. [JsonProperty] maps each C# name to a
 * lowerCamelCase JSON key. Renaming a property leaves its JSON key unchanged, but editing an
 * attribute string changes the key and stops it matching the JSON.
 */
using Newtonsoft.Json;

namespace Student360Mobile.Models
{
    public class StudentSummaryCard
    {
        [JsonProperty("title")]
        public string Title
        {
            get; set;
        }

        [JsonProperty("component")]
        public string Component
        {
            get; set;
        }

        /// <summary>
        /// Position is an int, while ColumnPosition is a string, so the two are read and ordered
        /// differently.
        /// </summary>
        [JsonProperty("position")]
        public int Position
        {
            get; set;
        }

        [JsonProperty("columnPosition")]
        public string ColumnPosition
        {
            get; set;
        }

        [JsonProperty("hasDetailCard")]
        public bool HasDetailCard
        {
            get; set;
        }

        [JsonProperty("hasSummaryCard")]
        public bool HasSummaryCard
        {
            get; set;
        }

        [JsonProperty("display")]
        public string Display
        {
            get; set;
        }

        [JsonProperty("showInSettings")]
        public bool ShowInSettings
        {
            get; set;
        }

        [JsonProperty("disabled")]
        public bool Disabled
        {
            get; set;
        }

        [JsonProperty("disabledMessage")]
        public string DisabledMessage
        {
            get; set;
        }

        /// <summary>
        /// V10 and V9 are separate flags, and nothing here stops both from being true or both
        /// false.
        /// </summary>
        [JsonProperty("v10")]
        public bool V10
        {
            get; set;
        }

        [JsonProperty("v9")]
        public bool V9
        {
            get; set;
        }
    }
}
