/*
 * Carries one e-form instance record. It holds the instance and template ids, the students and
 * parent it concerns, status, staff note, and its creation, update and submission details. It also
 * holds the status history, form data and PDF content as base64 strings. Most ids and dates are
 * nullable, so a missing value reads as null rather than 0 or DateTime.MinValue; CreatedOn,
 * CreatedBy, Family_ID and Year_ID are not nullable.
 */
using System;
using System.Collections.Generic;

namespace Student360Mobile.Models
{
    public class EformDTO_Delete
    {
        public int ID { get; set; }
        public int Instance_ID { get; set; }
        public int? ParentMem_ID { get; set; }
        public int? PrimaryParentMem_ID { get; set; }
        public string ParentName { get; set; }
        public int? Student_ID { get; set; }
        public int? Template_ID { get; set; }
        public int? Incident_ID { get; set; }
        public List<string> StudentNames { get; set; }
        public string Status { get; set; }
        public string StaffNote { get; set; }
        public DateTime CreatedOn { get; set; }
        public int CreatedBy { get; set; }
        public string CreatedByName { get; set; }
        public DateTime? LastUpdatedOn { get; set; }
        public int? LastUpdatedBy { get; set; }
        public string LastUpdatedByName { get; set; }
        public string FormData { get; set; }
        /// <summary>
        /// English_JSON and EnglishJSON are two independent properties. Nothing here copies one
        /// into the other, so a value set on one is not seen through the other.
        /// </summary>
        public string English_JSON { get; set; }
        public bool? DelStatus { get; set; }
        public IEnumerable<EformStatusHistoryDTO> StatusHistory { get; set; }
        /// <summary>
        /// SubmittedDate and SubmittedName are separate from SubmittedOn, SubmittedBy and
        /// SubmittedByName, and nothing here keeps the two groups in agreement.
        /// </summary>
        public DateTime? SubmittedDate { get; set; }
        public string SubmittedName { get; set; }
        public bool Required { get; set; }
        public string Student { get; set; }
        public DateTime? DueDate { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public bool AllowMultiple { get; set; }
        public string InstanceName { get; set; }
        public string TemplateType { get; set; }
        public DateTime? SubmittedOn { get; set; }
        public int? SubmittedBy { get; set; }
        public string SubmittedByName { get; set; }
        public bool? ManualSubmission { get; set; }
        public bool? UserCanProcess { get; set; }
        public string Type { get; set; }
        public int UserType { get; set; }
        /// <summary>
        /// StudentIds (ints), strStudentId (strings) and StudentNames are three independent lists;
        /// no code here keeps their lengths or contents in step.
        /// </summary>
        public List<int> StudentIds { get; set; }
        public List<string> strStudentId { get; set; }
        /// <summary>
        /// IsInstanceActive is a string, not a bool, so its content is whatever text the sender
        /// puts in it.
        /// </summary>
        public string IsInstanceActive { get; set; }
        public string AYIdentifier { get; set; }
        public int Family_ID { get; set; }
        public int Year_ID { get; set; }
        public string PDFDataBase64 { get; set; }
        public bool? IsLastStatusDelete { get; set; }
        public string TranslatedPDF { get; set; }
        public string EnglishJSON { get; set; }
        public int? DocToFamily_ID { get; set; }
        public bool? Non_English { get; set; }
    }
}
