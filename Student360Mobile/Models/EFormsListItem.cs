/*
 * Describes one eForm entry as listed for the user, combining values read from JSON with display
 * state for the view. Most members map straight from the payload, and several loosely shaped ones
 * are typed Object so that any JSON token can land in them. The JsonIgnore members cover the
 * instance name text, the create-new text and flag, the due-date colors, font and text, and the
 * row and deadline colors. Newtonsoft skips them, so they keep default values unless code sets
 * them. Color members use the Xamarin.Forms type, which ties this model to that UI library.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Student360Mobile.Models
{
    public class EFormsListItem
    {
        #region Properties

        public String AYIdentifier { get; set; }

        public Boolean AllowMultiple { get; set; }

        public int CreatedBy { get; set; }

        public string CreatedByName { get; set; }

        public DateTime CreatedOn { get; set; }

        public Boolean DelStatus { get; set; }

        /// <summary>
        /// Declared as Object, so Newtonsoft stores whatever token arrives: a JSON number lands as
        /// a long, a string as a string, and an object as a JObject. Readers must test the type
        /// before casting, and the same holds for Incident_ID, StatusHistory, Template_ID,
        /// UserCanProcess and strStudentId.
        /// </summary>
        public Object DocToFamily_ID { get; set; }

        public DateTime? DueDate { get; set; }

        public DateTime? EndDate { get; set; }

        public int Family_ID { get; set; }

        public String FormData { get; set; }

        /// <summary>
        /// Nullable, so an item can lack this value, while Instance_ID, a plain int, defaults to 0
        /// when the payload omits it.
        /// </summary>
        public Int32? ID { get; set; }

        public Object Incident_ID { get; set; }

        public String InstanceName { get; set; }

        public int Instance_ID { get; set; }

        /// <summary>
        /// A string rather than a bool, so the value is carried exactly as received and must be
        /// parsed before any true/false test.
        /// </summary>
        public String IsInstanceActive { get; set; }

        public bool IsLastStatusDelete { get; set; }

        public int? LastUpdatedBy { get; set; }

        public string LastUpdatedByName { get; set; }

        public DateTime? LastUpdatedOn { get; set; }

        public bool? ManualSubmission { get; set; }

        public bool Non_English { get; set; }

        public string PDFDataBase64 { get; set; }

        public Int32? ParentMem_ID { get; set; }

        public string ParentName { get; set; }

        public Int32? PrimaryParentMem_ID { get; set; }

        public Boolean Required { get; set; }

        public String StaffNote { get; set; }

        public DateTime? StartDate { get; set; }

        public string Status { get; set; }

        public Object StatusHistory { get; set; }

        public String Student { get; set; }

        public List<int> StudentIds { get; set; }

        public IList<string> StudentNames { get; set; }

        public int? Student_ID { get; set; }

        public int? SubmittedBy { get; set; }

        public string SubmittedByName { get; set; }

        public DateTime? SubmittedDate { get; set; }

        public string SubmittedName { get; set; }

        public DateTime? SubmittedOn { get; set; }

        public String TemplateType { get; set; }

        public Object Template_ID { get; set; }

        public String TranslatedPDF { get; set; }

        public String EnglishPDF { get; set; }

        public string Type { get; set; }

        public Object UserCanProcess { get; set; }

        public int UserType { get; set; }

        public int Year_ID { get; set; }

        public Object strStudentId { get; set; }

        /// <summary>
        /// Unlike the JsonIgnore members further down, these four carry no attribute, so Newtonsoft
        /// reads and writes them with the rest of the payload.
        /// </summary>
        public string ForLabelText { get; set; }

        public string SubmittedString { get; set; }

        public string SubmittedYearString { get; set; }

        public Color SubmittedColor { get; set; }

        public String EnglishJSON { get; set; }

        public List<EFormsSurveyFieldDTO> SurveyFields { get; set; }

        public bool DisplayCriticalMessage { get; set; }

        public string CriticalMessage { get; set; }

        public bool IsSurvey { get; set; }

        public bool IsMobile { get; set; }

        public bool StudentsCanComplete { get; set; }

        public bool ParentsCanComplete { get; set; }

        public bool NonResidentParentsCanComplete { get; set; }

        public bool StaffCanComplete { get; set; }

        public string Frequency { get; set; }

        public bool CompletionDue { get; set; }

        public string CompletionDueOption { get; set; }

        public bool HasBeenReOpened { get; set; }

        public bool NonresidentParents { get; set; }

        [JsonIgnore]
        public string InstanceNameString { get; set; }

        [JsonIgnore]
        public String CreateNewString { get; set; }

        [JsonIgnore]
        public Color DueDateBackgroundColor { get; set; }

        [JsonIgnore]
        public String DueDateFontFamily { get; set; }

        [JsonIgnore]
        public Color DueDateTextColor { get; set; }

        [JsonIgnore]
        public String DueDateDisplayString { get; set; }

        [JsonIgnore]
        public Color RowBackgroundColor { get; set; }

        [JsonIgnore]
        public Color DeadlineLabelColor { get; set; }

        [JsonIgnore]
        public Boolean ShowCreateNew { get; set; }

        public List<EFormsSurveyAnswerDTO> SurveyAnswers { get; set; }

        public List<EFormDatabaseFieldDTO> DatabaseFields { get; set; }
        public bool ShowInAllYears { get; set; }
        public string GradeLevel { get; set; }

        #endregion Properties
    }
}
