/*
 * Pairs a username string with an integer usertype, nothing more.
 */
namespace Student360Mobile.Models
{
    class user_remember
    {
        public string username { get; set; }
        public int usertype { get; set; }
    }
}
