using System;

namespace Student360Mobile.Models
{
    /// <summary>
    /// High level info about logged-in user and the tokens associated with it
    /// </summary>
    public class LookupToken
    {
        public string access_token { get; set; }
        public string token_type { get; set; }
        public int expires_in { get; set; }
        public string client_id { get; set; }
        public DateTime issued { get; set; }
        public DateTime expires { get; set; }

    }
}
