/*
 * Plain settable record for one contact person: name parts, phone numbers, relationship and role
 * flags, with no behavior of its own.
 */
namespace Student360Mobile.Models
{
    public class PrimaryContact
    {
        public string CellPhone { get; set; }
        public int ContactType { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string HomePhone1 { get; set; }
        public string HomePhone2 { get; set; }
        public int Id { get; set; }
        public string LastName { get; set; }
        public string MaritalStatus { get; set; }
        public string MiddleName { get; set; }
        /// <summary>
        /// The four Online...Blocked flags are independent bools; this class does not make
        /// OnlinePaymentBlocked imply the more specific ones, or the reverse.
        /// </summary>
        public bool OnlineFinesAndFeesPaymentBlocked { get; set; }
        public bool OnlineMealPaymentBlocked { get; set; }
        public bool OnlinePaymentBlocked { get; set; }
        public bool OnlineRegistrationBlocked { get; set; }
        public string OtherPhone { get; set; }
        public string Pager { get; set; }
        public string Prefix { get; set; }
        public bool PrimaryParent { get; set; }
        public bool PrimaryParentSpouse { get; set; }
        public string Relationship { get; set; }
        public string SSN { get; set; }
        public string Suffix { get; set; }
        /// <summary>
        /// WorkPhone is typed object, unlike the string phone fields, so readers must check its
        /// runtime type before treating it as text.
        /// </summary>
        public object WorkPhone { get; set; }
    }
}
