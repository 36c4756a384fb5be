/*
 * Holds a family's registration packet for one year: the user, status flags, and submit messages
 * in English, French and Spanish. It also holds three sequences: the active students, their forms
 * and the attachments.
 */
using System.Collections.Generic;

namespace Student360Mobile.Models
{
    public class OnlineRegistrationDTO
    {
        public int Id { get; set; }
        public int FamilyId { get; set; }
        public int CurrentUserMemberId { get; set; }
    
        public int YearId { get; set; }
        public string YearDescription { get; set; }
        public string UserName { get; set; }
    
        public bool Status { get; set; }
        public bool QRFamily { get; set; }
        public bool FormUpdated { get; set; }
        public string SubmitMessageEnglish { get; set; }
        public string SubmitMessageFrench { get; set; }
        public string SubmitMessageSpanish { get; set; }

        public bool PacketIsReadyToSubmit { get; set; }
        public bool PacketRejected { get; set; }
        public bool AdditionalStudentsAdded { get; set; }
        public bool AssociatedToAllStudents { get; set; }

        /// <summary>
        /// These sequences are plain auto-properties typed as IEnumerable, so they are null until
        /// set and offer no indexing or change notification.
        /// </summary>
        public IEnumerable<OnlineRegistrationActiveStudentDTO> OnlineRegistrationActiveStudents { get; set; }
        
        public IEnumerable<OnlineRegistrationFormsDTO> OnlineRegistrationForms { get; set; }
    
        public IEnumerable<OnlineRegistrationAttachmentsDTO> OnlineRegistrationAttachments { get; set; }

        public bool NewFamily { get; set; }
        public int MaxForm { get; set; }
    }
}
