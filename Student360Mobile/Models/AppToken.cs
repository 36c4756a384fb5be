/*
 * Token response received after sign-in: the access token with its type and lifetime, plus the
 * signed-in user's names, type and ids.
 */
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace Student360Mobile.Models
{
    public class AppToken
    {
        public string access_token { get; set; }
        public string token_type { get; set; }
        public int expires_in { get; set; }
        /// <summary>
        /// JSON keys that contain a colon or start with a dot are not valid C# names, so
        /// JsonProperty maps them onto these properties.
        /// </summary>
        [JsonProperty("as:client_id")]
        public string client_id { get; set; }
        public string userName { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string userType { get; set; }
        public string userId { get; set; }
        public string studentId { get; set; }
        [JsonProperty(".issued")]
        public string issued { get; set; }
        [JsonProperty(".expires")]
        public string expires { get; set; }
    }
}
