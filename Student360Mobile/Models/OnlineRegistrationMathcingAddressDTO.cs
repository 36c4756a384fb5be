/*
 * Extends the student address DTO with full zip strings before and after editing, a Xamarin.Forms
 * background color for each address field, and a list of students with their address type and a
 * Selected tick. The color properties raise no change notification.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace Student360Mobile.Models
{
    public class OnlineRegistrationMathcingAddressDTO : OnlineRegistrationStudentAddressDTO
    {
        public string ZipCodeFull { get; set; }
        public string ZipCodeFullNew { get; set; }
        public Color POBOxBGColor { get; set; }
        public Color HouseNoBGColor { get; set; }
        public Color StreetBGColor { get; set; }
        public Color AptNumberBGColor { get; set; }
        /// <summary>
        /// Starts as an empty list, so students can be added without creating the list first.
        /// </summary>
        public List<OnlineReistationMathcingAddressStudentDTO> OnlineReistationMathcingAddressStudentDTO { get; set; } = new List<OnlineReistationMathcingAddressStudentDTO>();
    }

    public class OnlineReistationMathcingAddressStudentDTO
    {
        public int StudentId { get; set; }
        public string StudentName { get; set; }
        public string AddressType { get; set; }
        public bool Selected { get; set; }
    }
}
