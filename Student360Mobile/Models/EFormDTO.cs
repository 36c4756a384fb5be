/*
 * Defines the shape of an e-form layout as exchanged in JSON through Newtonsoft. EFormData holds
 * the Tabs and the last ids used for controls, tabs and pages. Each tab holds pages and each page
 * holds columns, while columns and rows nest inside each other to any depth, with controls as the
 * leaves. EFormControl carries each field's type, value, label, options, attachment and condition
 * settings. EFormDatabaseFieldDTO separately describes a database field by id, name, column and
 * type.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Student360Mobile.Models
{
    public class EFormTab
    {
        /// <summary>
        /// The JsonProperty names match the property names, so they only fix the JSON key if a
        /// property is renamed. Properties without the attribute, such as Visible, are still
        /// serialized under their own names by Newtonsoft's defaults.
        /// </summary>
        [JsonProperty("Pages")]
        public IList<EFormPage> Pages { get; set; }

        [JsonProperty("Name")]
        public string Name { get; set; }

        [JsonProperty("Id")]
        public int Id { get; set; }

        [JsonProperty("Expanded")]
        public bool Expanded { get; set; }

        /// <summary>
        /// Newtonsoft leaves a property untouched when its key is absent, so a tab read from JSON
        /// without Visible keeps this true default; only an explicit false sets it false.
        /// </summary>
        public bool Visible { get; set; } = true;
        public int? ParentObjectId { get; set; }
        public string Condition { get; set; }
    }

    public class EFormPage
    {
        [JsonProperty("Name")]
        public string Name { get; set; }

        [JsonProperty("Columns")]
        public IList<EFormColumn> Columns { get; set; }

        [JsonProperty("Id")]
        public int Id { get; set; }

        [JsonProperty("Expanded")]
        public bool Expanded { get; set; }

        public bool Visible { get; set; } = true;
        public int? ParentObjectId { get; set; }
        public string Condition { get; set; }
    }

    public class EFormColumn
    {
        [JsonProperty("Height")]
        public int Height { get; set; }

        /// <summary>
        /// Neither Rows nor Controls is initialized, so a column read from JSON lacking one of them
        /// has null there, and code walking the tree must check both.
        /// </summary>
        [JsonProperty("Rows")]
        public IList<EFormRow> Rows { get; set; }

        [JsonProperty("Controls")]
        public IList<EFormControl> Controls { get; set; }

        [JsonProperty("Alignment")]
        public string Alignment { get; set; }

        [JsonProperty("Expanded")]
        public bool Expanded { get; set; }
    }

    public class EFormRow
    {
        [JsonProperty("Height")]
        public int Height { get; set; }

        /// <summary>
        /// Columns here and Rows in EFormColumn make the layout recursive, column to row to column
        /// and so on, ending where a level has only Controls.
        /// </summary>
        [JsonProperty("Columns")]
        public IList<EFormColumn> Columns { get; set; }

        [JsonProperty("Controls")]
        public IList<EFormControl> Controls { get; set; }

        [JsonProperty("Alignment")]
        public string Alignment { get; set; }

        [JsonProperty("Expanded")]
        public bool Expanded { get; set; }
    }

    public class EFormControl
    {
        /// <summary>
        /// Nullable, so a control without an id reads as null rather than 0.
        /// </summary>
        [JsonProperty("Id")]
        public int? Id { get; set; }

        [JsonProperty("ControlType")]
        public string ControlType { get; set; }

        [JsonProperty("DataType")]
        public string DataType { get; set; }

        [JsonProperty("Value")]
        public string Value { get; set; }

        [JsonProperty("Label")]
        public string Label { get; set; }

        [JsonProperty("IsRequired")]
        public bool IsRequired { get; set; }

        [JsonProperty("DropdownOptions")]
        public IList<EFormDropdownOption> DropdownOptions { get; set; }

        [JsonProperty("TextProvidedOnInstance")]
        public bool TextProvidedOnInstance { get; set; }

        [JsonProperty("Instructions")]
        public string Instructions { get; set; }

        [JsonProperty("InstructionFormat")]
        public string InstructionFormat { get; set; }

        [JsonProperty("StoreLocation")]
        public string StoreLocation { get; set; }

        [JsonProperty("Width")]
        public string Width { get; set; }

        [JsonProperty("Attachment")]
        public EFormAttachmentDTO Attachment { get; set; }

        /// <summary>
        /// AttachmentId has no JsonProperty attribute but is still read and written under its own
        /// name, independently of the Attachment object above.
        /// </summary>
        public int? AttachmentId { get; set; }

        [JsonProperty("LinkedDBField")]
        public int? LinkedDBField { get; set; }

        [JsonProperty("ParentObjectId")]
        public int? ParentObjectId { get; set; }

        [JsonProperty("Indent")]
        public int? Indent { get; set; }

        [JsonProperty("Condition")]
        public string Condition { get; set; }

        public bool HideLabel { get; set; }
        public string TabName { get; set; }
        public string PageName { get; set; }
        public bool IsCritical { get; set; }
        /// <summary>
        /// The initializers keep IsVisible true and ConditionalAction "show" when the JSON omits
        /// them. An explicit null in the JSON replaces the "show" default with null.
        /// </summary>
        public bool IsVisible { get; set; } = true;
        public object AttachmentOriginal { get; set; }
        public int? AttachmentIdOriginal { get; set; }
        public int? SurveyFieldID { get; set; }
        public string DefaultValue { get; set; }
        public int NoteRows { get; set; }
        public string LinkedCSTFieldName { get; set; }
        public int MaxLength { get; set; }
        private string _conditionalAction = "show";
        public string ConditionalAction
        {
            get => _conditionalAction;
            set => _conditionalAction = value;
        }
        private bool _showTodayButton;
        public bool ShowTodayButton
        {
            get => _showTodayButton;
            set => _showTodayButton = value;
        }
        public string CustomFieldRefName { get; set; }
        public int CustomFieldControlTypeID { get; set; }
        public int? ObjectId { get; set; }
        public int? SectionId { get; set; }

    }

    public class EFormDropdownOption
    {
        [JsonProperty("Code")]
        public string Code { get; set; }

        [JsonProperty("CodeDescription")]
        public string CodeDescription { get; set; }

        /// <summary>
        /// Id is a string here, while tab and page ids are ints and control ids are nullable ints.
        /// </summary>
        [JsonProperty("Id")]
        public string Id { get; set; }

        [JsonProperty("IsCritical")]
        public bool IsCritical { get; set; }
    }

    public class EFormData
    {
        [JsonProperty("Tabs")]
        public IList<EFormTab> Tabs { get; set; }

        /// <summary>
        /// These three ints are stored beside the tabs as separate values; nothing here updates
        /// them when tabs, pages or controls are added.
        /// </summary>
        [JsonProperty("LastUsedControlId")]
        public int LastUsedControlId { get; set; }

        [JsonProperty("LastUsedTabId")]
        public int LastUsedTabId { get; set; }

        [JsonProperty("LastUsedPageId")]
        public int LastUsedPageId { get; set; }
    }

    /// <summary>
    /// Stands apart from the layout tree: none of its properties reference EFormData or its parts.
    /// </summary>
    public class EFormDatabaseFieldDTO
    {
        public int ID { get; set; }
        public string FieldName { get; set; }
        public string ColumnName { get; set; }
        public string FieldType { get; set; }
        public bool IsDataDef { get; set; }
        public int? DataDefType { get; set; }
        public int? DataFieldGroup_ID { get; set; }
        public string DataFieldGroupName { get; set; }
        public string DataValueField { get; set; }
        public string ControlType { get; set; }
        public string Value { get; set; }
    }
}
