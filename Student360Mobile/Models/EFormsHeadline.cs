/*
 * Maps a three-field JSON headline onto properties whose JsonProperty attributes fix the
 * camel-case keys, including the lowercase e in optionaleFormAvailable.
 */
using Newtonsoft.Json;

namespace Student360Mobile.Models
{
    public class EFormsHeadline
    {
        [JsonProperty("eFormsAvailable")]
        public int EFormsAvailable { get; set; }

        [JsonProperty("instanceId")]
        public string InstanceId { get; set; }

        [JsonProperty("optionaleFormAvailable")]
        public int OptionalEFormAvailable { get; set; }
    }
}
