/*
 * Holds one free and reduced-price meal application: its ids, a status string, and who created,
 * submitted, signed and certified it and when. It also holds the lists of children, adults,
 * household programs, info-sharing entries and completed pages for the household. Newtonsoft.Json
 * serializes every property except the five marked JsonIgnore, which hold only screen state such
 * as popup flags and the continue-or-submit choice.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Student360Mobile.Models
{
    public class FreeReducedMealApp
    {
        public int ID { get; set; }
        public int YearID { get; set; }
        public int FamilyID { get; set; }
        public int FamilyLanguageId { get; set; }
        public string Status { get; set; }
        public DateTime? CreatedDate { get; set; }
        public int CreatedBy { get; set; }
        public string CreatedByName { get; set; }
        public DateTime? SubmittedDate { get; set; }
        public int? SubmittedBy { get; set; }
        public string SubmittedByName { get; set; }
        public string SubmittedByEmail { get; set; }
        public int? SignedBy { get; set; }
        public string SignedByName { get; set; }
        public DateTime? SignedDate { get; set; }
        public int? CertifiedBy { get; set; }
        public DateTime? CertifiedDate { get; set; }
        public string CertifiedByName { get; set; }
        /// <summary>
        /// LastFourSSN is a nullable int, so leading zeros are not kept: digits 0123 are held as
        /// 123. NoSSN is a separate flag beside it.
        /// </summary>
        public int? LastFourSSN { get; set; }
        public bool NoSSN { get; set; }
        public bool ShareInfo { get; set; }

        /// <summary>
        /// None of the lists are initialized here, so each is null on a new instance until a caller
        /// or the deserializer sets it.
        /// </summary>
        public List<FreeReducedMealAppChild> Children { get; set; }
        public List<FreeReducedMealAppAdult> Adults { get; set; }
        public List<FreeReducedMealAppHouseholdProgram> Programs { get; set; }
        public List<FreeReducedMealAppInfoSharing> InfoSharing { get; set; }
        public List<FreeReducedMealAppCompletedPages> CompletedPages { get; set; }

        public List<string> StudentNames { get; set; }
        public List<string> StudentNumbers { get; set; }
        public string PrimaryParentFirstName { get; set; }
        public string PrimaryParentLastName { get; set; }
        public string Note { get; set; }
        public string ApplicationAsPDF { get; set; }
        /// <summary>
        /// JsonIgnore keeps these out of the serialized JSON and out of what is read back. After
        /// deserialization they keep their defaults: false for the plain bools and null for
        /// IsFosterChecked and continueOrSubmit.
        /// </summary>
        [JsonIgnore]        
        public bool? IsFosterChecked { get; set; }
        [JsonIgnore]
        public string continueOrSubmit { get; set; }
        [JsonIgnore]        
        public bool displayPreviousChildPopup { get; set; }
        [JsonIgnore]        
        public bool IsNewApplication { get; set; }
        [JsonIgnore]        
        public bool displayPreviousAdultPopup { get; set; }
    }
}
