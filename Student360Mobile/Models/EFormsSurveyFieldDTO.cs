/*
 * Defines one survey question with its text, its control type, and its required and critical
 * flags, plus the list of critical values tied back to it by SurveyFieldID.
 */
using System;
using System.Collections.Generic;

namespace Student360Mobile.Models
{
    public class EFormsSurveyFieldDTO
    {
        #region Properties

        public int ID { get; set; }
        public Boolean ForTemplate { get; set; }
        /// <summary>
        /// TemplateID and InstanceID are both nullable, so a field may link to a template, an
        /// instance, or neither.
        /// </summary>
        public Int32? TemplateID { get; set; }
        public Int32? InstanceID { get; set; }
        public String QuestionText { get; set; }
        public String ControlType { get; set; }
        public Boolean IsRequired { get; set; }
        public Boolean CriticalQuestion { get; set; }
        public DateTime AddedOn { get; set; }
        public int Addedby { get; set; }
        public DateTime? LastUpOn { get; set; }
        public Int32? LastUpBy { get; set; }
        public List<EFormsSurveyFieldCriticalValueDTO> CriticalValues { get; set; }
        public Int32 EFormControlID { get; set; }

        #endregion Properties
    }
}
