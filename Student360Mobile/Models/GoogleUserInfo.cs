namespace Student360Mobile.Models
{
    /// <summary>
    /// Model class to hold Google User Profile Information
    /// ref: https://developers.google.com/identity/protocols/oauth2/scopes#oauth2
    /// </summary>
    public class GoogleUserInfo
    {
        public string Id { get; set; }
        public string Email { get; set; }
        public bool VerifiedEmail { get; set; }
        public string Name { get; set; }
        public string GivenName { get; set; }
        public string FamilyName { get; set; }                      
        /// <summary>
        /// URL of the user’s Google+ profile page.
        /// </summary>
        public string Link { get; set; }
        /// <summary>
        /// URL of the user’s profile picture.
        /// </summary>
        public string Picture { get; set; } 
        public string Gender { get; set; }
    }
}
