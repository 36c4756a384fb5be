/*
 * Plain settable record of a school year's grading, attendance, gradebook and report-card print
 * options. It has no logic, defaults or validation; every value is whatever was last assigned.
 */
namespace Student360Mobile.Models
{
    public class SchoolYearSettings
    {
        public bool AllowMergeSections { get; set; }
        public bool AllowOverridesOnGradeRecords { get; set; }
        public bool AllowSplitSections { get; set; }
        public bool AllowTeachersToSetGradebookSGFormulas { get; set; }
        /// <summary>
        /// Two bools choose how attendance days are counted, and nothing here makes them exclusive,
        /// so both may be set or both clear. AttendHoursPerDay is a separate double, so fractional
        /// hours such as 6.5 are kept.
        /// </summary>
        public bool AttendDaysBasedOnFullHalf { get; set; }
        public bool AttendDaysBasedOnHoursPerDay { get; set; }
        public double AttendHoursPerDay { get; set; }
        public bool AttendPrintDaysLate { get; set; }
        public bool AttendPrintIndividualClassAbsences { get; set; }
        public bool AttendPrintTimesAccumPerAbsences { get; set; }
        public bool AttendPrintTimesLate { get; set; }
        public bool AutoAddEmail { get; set; }
        public bool AutoSortAllColumnsByAssignmentDate { get; set; }
        public int AverageMostRecent { get; set; }
        public string BehaviorSocialSkill { get; set; }
        public bool C360GradebookAllowCustomComments { get; set; }
        public bool C360GradebookGradingPeriodComments { get; set; }
        public bool C360GradebookLimitNumberOfComments { get; set; }
        public bool CalculateSGColumnsPercentsRoundUp { get; set; }
        public string CitizenShip { get; set; }
        public bool CombineSectionsSameSubject { get; set; }
        /// <summary>
        /// The current cycle ids are plain ints that stay 0 when never assigned, so this class
        /// cannot tell that default apart from a real id of 0.
        /// </summary>
        public int CurrentGradeCycleID { get; set; }
        public int CurrentTermCycleId { get; set; }
        public string Description { get; set; }
        public bool DeterminSGColumnLetterGradesRoundedInt { get; set; }
        public bool DoingElementaryStyleReportCards { get; set; }
        /// <summary>
        /// The English and Spanish grade explanations are independent strings; setting one does not
        /// fill the other.
        /// </summary>
        public string ExplanationOfGrades { get; set; }
        public string ExplanationOfGradesSpanish { get; set; }
        /// <summary>
        /// FirstUpperGrade, GradesPrintHonorRollByMinGPAPoint and TranscriptComment are typed
        /// object. Their runtime type depends on whatever assigned them, so readers must check it
        /// before use.
        /// </summary>
        public object FirstUpperGrade { get; set; }
        public bool GPACalcusUsingSubjectType { get; set; }
        public bool GradebookRCGBehaviorSocialSkills { get; set; }
        public bool GradebookRCGImportFromStandards { get; set; }
        public bool GradebookRCGShowCitizenship { get; set; }
        public bool GradebookRCGShowCommentsFromOtherTeachers { get; set; }
        public bool GradebookRCGShowInstructionalAdaptations { get; set; }
        public bool GradebookRCGShowModifiedCurriculum { get; set; }
        public bool GradesAllowForSignAndReturnTopPortion { get; set; }
        public bool GradesDrawBoxes { get; set; }
        public string GradesGeneralMessageForEveryOne { get; set; }
        /// <summary>
        /// Margin offsets are doubles, so fractional values such as 0.25 are kept.
        /// </summary>
        public double GradesMarginOffsetsExtraInchesFromLeft { get; set; }
        public double GradesMarginOffsetsExtraInchesFromTop { get; set; }
        public string GradesPrePrintedFormNumber { get; set; }
        public bool GradesPrintDatePrintedwithTodaysDate { get; set; }
        public bool GradesPrintDepartmentCode { get; set; }
        public string GradesPrintHonorRollByLetterGrades { get; set; }
        public bool GradesPrintHonorRollByMinGPA { get; set; }
        public object GradesPrintHonorRollByMinGPAPoint { get; set; }
        public bool GradesPrintStudentId { get; set; }
        public bool GradesPrintSubjectNumber { get; set; }
        public bool GradesSortByPeriodsInSchedule { get; set; }
        public bool GradesStudentNameAllUpperCase { get; set; }
        public bool HomeRoomTeacher { get; set; }
        public int Id { get; set; }
        public int ImportCurriculumObjectiveMarksType { get; set; }
        /// <summary>
        /// The maximum and minimum periods are independent ints; nothing here checks that the
        /// minimum is at most the maximum.
        /// </summary>
        public int MaximumPeriodsPerDay { get; set; }
        public int MinumumPeriodPerDay { get; set; }
        public bool MultiPageCompetency { get; set; }
        public string Objectives { get; set; }
        /// <summary>
        /// The Print...OnRptCard options are ints rather than bools, so they can hold more than two
        /// states; no range is enforced.
        /// </summary>
        public int PrintBehSocSkillsOnRptCard { get; set; }
        public int PrintCurriculumOnRptCard { get; set; }
        public bool PrintGradesAllSitesOnRptCard { get; set; }
        public bool PrintPercentageGrades { get; set; }
        public bool PrintStudentBirthDate { get; set; }
        public int PrintTchrCommentOnRptCard { get; set; }
        /// <summary>
        /// SemestersPerYear, TermsPerSemester and ProgressPeriodsPerTerm are separate counts.
        /// Nothing here computes a total from them, for example 2 semesters times 2 terms giving 4
        /// terms.
        /// </summary>
        public int ProgressPeriodsPerTerm { get; set; }
        public string ReportCardSchoolMessageSpanish { get; set; }
        public string SchoolAddress { get; set; }
        public bool SchoolName { get; set; }
        public int SemestersPerYear { get; set; }
        public bool ShowBothLetterAndPercentGrades { get; set; }
        public bool ShowOtherTeacherComments { get; set; }
        public bool SinglePageCoreSubjects { get; set; }
        public bool TeacherCanGenerateEndofTermLetterGrade { get; set; }
        public bool TeachersGradingScales { get; set; }
        public int TermsPerSemester { get; set; }
        public object TranscriptComment { get; set; }
        /// <summary>
        /// The Using... flags are independent bools, and this class keeps no rule that links one to
        /// another.
        /// </summary>
        public bool UsingBehaviorSocialSkillsGrades { get; set; }
        public bool UsingBothSingleAndMultipage { get; set; }
        public bool UsingCitizenshipGrades { get; set; }
        public bool UsingExamGrades { get; set; }
        public bool UsingFinalGrade { get; set; }
        public bool UsingInstructionalAdaptations { get; set; }
        public bool UsingModifiedCurriculum { get; set; }
        public bool UsingOverrideGradePoints { get; set; }
        public bool UsingPercentageGrades { get; set; }
        public bool UsingProgressGrades { get; set; }
        public bool UsingSemesterGrades { get; set; }
        public bool UsingTermGrades { get; set; }
        public bool UsingWeightedGPAs { get; set; }
    }
}
