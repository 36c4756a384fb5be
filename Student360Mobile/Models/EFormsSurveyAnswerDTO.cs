/*
 * Records one answer to a survey field, linked through FormID and SurveyFieldID, with an
 * IsCritical flag and audit stamps whose last-update pair is nullable.
 */
using System;

namespace Student360Mobile.Models
{
    public class EFormsSurveyAnswerDTO
    {
        #region Properties

        public int ID { get; set; }
        public int FormID { get; set; }
        public int SurveyFieldID { get; set; }
        public String Answer { get; set; }
        public DateTime AddedOn { get; set; }
        public int Addedby { get; set; }
        public DateTime? LastUpOn { get; set; }
        public Int32? LastUpBy { get; set; }
        public Boolean IsCritical { get; set; }

        #endregion Properties
    }
}
