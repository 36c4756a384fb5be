/*
 * Carries one class section's data for the mobile app as a flat set of auto-properties with no
 * behavior. The data covers scheduling (meeting text, period, room, term and date span),
 * attendance and grading status, merged-section links, additional-teacher permissions, seating
 * charts and gradebook configuration flags. Nothing in the class validates or relates its values.
 * Any consistency between fields, such as a merged flag and its matching merged ID, comes from
 * whoever fills the object.
 */
using System;
using System.Collections.Generic;
using Forms9Patch;
using Student360Mobile.ViewModels;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Student360Mobile.Models
{
    public class MyClasses
    {
        public int Id {get;set;}
        public string Meets {get;set;}
        public int MeetsOrder { get; set; }
        public int TermId { get; set; }
        public string Term { get; set; }

        public string Course {get;set;}
        public string Instructor {get;set;}
        public string SubjectCode { get; set; }
        
        public string Section {get;set;}
        /// <summary>
        /// TodaysAttendance and TodaysGrading are plain ints that default to 0, and the class gives
        /// no meaning to any particular value.
        /// </summary>
        public int TodaysAttendance { get; set; }
        public int TodaysGrading { get; set; }
        public string Room { get; set; }
        public int Enrolled { get; set; }
        public bool AttendanceRequired { get; set; }
        public bool MergedForAttendance { get; set; }
        public bool MergedForGrading { get; set; }
        public string MergedSectionName { get; set; }
        public int MergedTGS_ID { get; set; }
        public int MergedGradebookSSEC_ID { get; set; }
       
        public int PeriodNumber { get; set; }
        public bool LunchIndicator { get; set; }
        /// <summary>
        /// UpdatedDate is nullable, so null rather than DateTime.MinValue marks an unset value;
        /// RelatedTopic below behaves the same way.
        /// </summary>
        public DateTime? UpdatedDate { get; set; }
        public bool UsedForGrading { get; set; }
        public int SubjectId { get; set; }
        public int SiteSubjectListId { get; set; }
        public bool CourseSelected { get; set; }
        public int TeacherId { get; set; }

        /// <summary>
        /// These DateTime properties are not nullable, so an unset value reads as DateTime.MinValue
        /// rather than null, and any comparison against it treats that as a real date.
        /// </summary>
        public DateTime PriorToStartofYear { get; set; }
        public DateTime BeyondEndofYear { get; set; }
        public int SSEC_ID { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public bool IsCurrentCourse { get; set; }
        public bool GradebookMustAlignToObjective { get; set; }

        public int DataBucket_ID { get; set; }

        public bool AdditionalTeacher { get; set; }
        public bool AdditionalTeacherSearchAttendance { get; set; }
        public bool AdditionalTeacherSubmitAttendance { get; set; }
        public bool AdditionalTeacherAccessGradebook { get; set; }

        public int SeatingCharts { get; set; }
        public string DefaultSeatingChart { get; set; }

        public int GradeCycleId { get; set; }
        public int GradePostedStatus { get; set; }

        public bool IsHomeRoom { get; set; }

        public int MergedAttendancePrimarySubjectID { get; set; }
        public int ProjectedStudent { get; set; }
        public int GT_ID { get; set; }
        public bool GBDisplayConfigExists { get; set; }
        public bool GBViewExists { get; set; 
        }

        public int? RelatedTopic { get; set; }

        /// <summary>
        /// Boolean and bool name the same System.Boolean type, so the mixed spellings here and
        /// below change nothing.
        /// </summary>
        public Boolean ScoreStandardsByAssignment { get; set; }
        public bool HybridGradebook { get; set; }

        /// <summary>
        /// ColumnsToExport has no initializer and stays null until assigned, so a caller must check
        /// it before iterating.
        /// </summary>
        public List<string> ColumnsToExport { get; set; }
        public Boolean GradebookAutoCalcObjScores { get; set; }
        public Boolean HasDefaultAttendanceCode { get; set; }
        public Boolean AttendanceToday { get; set; }
        public Boolean GBCurrMarksNumericForStandards { get; set; }
        public bool MergedAttendanceSection { get; set; }
        public bool MergedGradebookSection { get; set; }
        public bool ObjectiveReportCardUsesObjectiveGrades { get; set; }
        public bool ObjectiveReportCardUsesSubjectGrades { get; set; }
        public bool StandardsForReportCardsOnly { get; set; }
        public bool GradeScaleExists { get; set; }
        public bool GradebookAccess { get; set; }
        public String ReportingSectionName { get; set; }
        public string TermFrom { get; set; }
    }
}
