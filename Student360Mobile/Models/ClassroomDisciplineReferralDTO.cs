/*
 * Carries one classroom discipline referral as a plain property bag. It holds the ids and names of
 * the student, the referring staff member and the event, the incident details, and the form
 * settings sent with it. Each PBIS lookup list is paired with a string holding the chosen value,
 * and the max-length and lock properties travel alongside the text fields they concern. The class
 * only stores values and runs no logic of its own.
 */
using System;
using System.Collections.Generic;

namespace Student360Mobile.Models
{
    public class ClassroomDisciplineReferralDTO
    {
        public int Id { get; set; }
        public int StudentId { get; set; }
        public int ReferredByUserId { get; set; }
        public int CourseId { get; set; }
        public string StatusId { get; set; }
        public string LocationId { get; set; }
        /// <summary>
        /// Nullable, unlike the other ids, so a referral with no event can be told apart from one
        /// whose event id is 0. EventNumber is a separate string and is not derived from it.
        /// </summary>
        public int? EventId { get; set; }
        public string EventNumber { get; set; }
        public string FunctionalMotivationId { get; set; }
        public string IncidentCodeId { get; set; }
        public string StudentNumber { get; set; }
        public string NickName { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string StaffName { get; set; }
        public int StaffId { get; set; }
        public string Site { get; set; }
        public string Year { get; set; }
        /// <summary>
        /// Date is a DateTime but Time is a plain string, so this class never combines them and a
        /// caller must join or parse them itself.
        /// </summary>
        public DateTime Date { get; set; }
        public string Time { get; set; }
        public string Status { get; set; }
        public string Disciplinarian { get; set; }
        public string RoomBus { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Like every List property in this class, Students has no initializer and stays null until
        /// assigned, so readers should check it before iterating.
        /// </summary>
        public List<Student> Students { get; set; }
        public string Context { get; set; }
        public string InvolvingType { get; set; }
        public string ReportedBy { get; set; }
        public string ReportedByName { get; set; }
        /// <summary>
        /// A count, not a list: it records how many unidentified students took part, separately
        /// from Students.
        /// </summary>
        public int UnknownStudents { get; set; }
        public string Location { get; set; }
        public string AdminComment { get; set; }
        public string EventComment { get; set; }

        /// <summary>
        /// The PBIS properties below come in pairs: a List of LookUpData options and a string for
        /// the one chosen, e.g. PBISLocation with PBISSelectedLocation. The selected string is not
        /// checked against its list, so it can hold a value missing from the options.
        /// </summary>
        public bool AllowPBISOptions { get; set; }
        public bool UserManagedPBIS { get; set; }

        public List<LookUpData> PBISTimeRange { get; set; }
        public string PBISSelectedTimeRange { get; set; }
        public List<LookUpData> PBISLocation { get; set; }
        public string PBISSelectedLocation { get; set; }
        public string HomeroomTeacher { get; set; }
        public List<LookUpData> PBISOfficeManagedCount { get; set; }
        public string PBISSelectedOfficeManagedCount { get; set; }
        public List<LookUpData> PBISOthersInvolved { get; set; }
        public string PBISSelectedOthersInvolved { get; set; }
        public List<LookUpData> PBISPriorInterventions { get; set; }
        public string PBISSelectedPriorInterventions { get; set; }
        public List<LookUpData> PBISMotivation { get; set; }
        public string PBISSelectedMotivation { get; set; }
        public string InterventionTypesDates { get; set; }

        public bool StudentsFromAllSchools { get; set; }
        public bool HideMultiEventComments { get; set; }

        public List<LookUpData> EventComments { get; set; }
        public bool UseDisciplineTeams { get; set; }
        public bool IsDisciplineTeamMember { get; set; }
        public List<LookUpData> Schools { get; set; }
        public bool ShowStudentLink { get; set; }
        /// <summary>
        /// These limits are only numbers carried with the referral. No setter here trims or rejects
        /// longer text, so the description, comments and parent information can exceed them unless
        /// the caller checks.
        /// </summary>
        public int EventDescriptionMaxLength { get; set; }
        public int EventCommentMaxLength { get; set; }
        public int StudentCommentsMaxLength { get; set; }
        public int AdministrativeCommentsMaxLength { get; set; }
        public int ParentInformationMaxLength { get; set; }
        /// <summary>
        /// The lock flags travel with the values they guard, ReportedBy and AdminComment, but the
        /// setters of those values ignore them.
        /// </summary>
        public bool LockReportedBy { get; set; }
        public bool LockAdministrativeComments { get; set; }
        public string ParentInformation { get; set; }
        public int ReferralSiteId { get; set; }
    }
}
