/*
 * Plain settable record of per-year grading and display policies, with no logic or validation of
 * its own.
 */
namespace Student360Mobile.Models
{
    public class SchoolYearPolicies
    {
        public bool AllowQuickAddAssignments { get; set; }
        public bool DefaultParentPublish { get; set; }
        public bool DisableAutoSave { get; set; }
        public string DisplayReportCardGrades { get; set; }
        /// <summary>
        /// Calculation types are stored as raw ints rather than enums, so no range is enforced
        /// here.
        /// </summary>
        public int FGradeCalculationType { get; set; }
        public int GPCWRoundToValue { get; set; }
        public int Id { get; set; }
        public bool IsAllowTeacherToSelectAssignmentRoundingInGB { get; set; }
        public bool IsAllowTeacherToSelectGPRoundingInGB { get; set; }
        public bool IsAllowTeacherToSelectSemRoundingInGB { get; set; }
        public bool IsAllowTeacherToSetFinalGradeCalculation { get; set; }
        /// <summary>
        /// Three separate bools describe one rounding choice, and the class does not stop more than
        /// one of them being true, so readers must decide precedence. GPCWRoundToValue holds the
        /// paired number.
        /// </summary>
        public bool IsGPCWRoundDown { get; set; }
        public bool IsGPCWRoundTo { get; set; }
        public bool IsGPCWRoundUp { get; set; }
        /// <summary>
        /// Semester final rounding uses the same three-flag layout, paired with
        /// SemFinalRoundToValue.
        /// </summary>
        public bool IsSemFinalRoundDown { get; set; }
        public bool IsSemFinalRoundTo { get; set; }
        public bool IsSemFinalRoundUp { get; set; }
        public string Name { get; set; }
        public int NumericalGradeRoundTo { get; set; }
        public bool S360AcademicHistoryHideSemesterColumns { get; set; }
        public bool S360AcademicHistoryOnlyShowCompletedCourses { get; set; }
        public bool S360DisplayCategoryScores { get; set; }
        public bool S360GradesDisplayFinalScoreGrade { get; set; }
        public string S360GradesMessage { get; set; }
        public bool ScoreExceedPossible { get; set; }
        public int SemFinalRoundToValue { get; set; }
        public int SemesterFinalGradeCalculation { get; set; }
        public bool ShowInactiveStudents { get; set; }
        public bool ShowMessageOnS360GradesPage { get; set; }
    }
}
