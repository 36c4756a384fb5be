/*
 * Holds one student payment account row and orders instances by DateOfBirth, latest first, through
 * IComparable.
 */
using System;

namespace Student360Mobile.Models
{
    public class OnlinePayment : IComparable
    {
        public double AccountBalance {get;set;}
        public string AccountCode {get;set;}
        public string AccountDescription {get;set;}
        public DateTime BillDate {get;set;}
        public DateTime DateOfBirth {get;set;}
        public double DepositAmount {get;set;}
        public int FinesAndFeesAccountId { get; set; }
        public int Id {get;set;}
        public Boolean PendingOnlinePayment { get; set; }
        public string Site {get;set;}
        public int SiteId {get;set;}
        public int StudentId {get;set;}
        public string StudentIdentifier {get;set;}
        public string StudentName {get;set;}
        public int ViewType {get;set;}

        public string GLCode { get; set; }

        public int CompareTo(object obj)
        {
            // Compares the other object's DateOfBirth against this one's, reversing the usual
            // order. If this date is earlier, Compare returns a positive value and this item sorts
            // after the other, so a default sort runs from latest to earliest. The argument is
            // cast with as, so anything but an OnlinePayment, null included, makes the property
            // access throw NullReferenceException.
            return DateTime.Compare((obj as OnlinePayment).DateOfBirth, DateOfBirth);
        }
    }
}
