/*
 * Describes one scheduled course section for a student: course, teacher, room, meeting times,
 * dates, credits, attendance counts and grading settings, plus lists of attendance details, terms
 * and report card entries. Several values are held twice in different forms, such as Teacher and
 * TeacherName, SiteSectionId and SiteSectionIds, and CourseProfile and TeacherProfile as two lists
 * of the same type. The class keeps none of these pairs in step. GradeBackgroundColor is a
 * Xamarin.Forms Color, so this model depends on the UI library. ToString returns Course.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Student360Mobile.Models
{
    public class StudentSchedule
    {
        public string AbbreviatedTitle
        {
            get; set;
        }

        public int Absences
        {
            get; set;
        }

        public List <AttendanceDetail> AttendanceDetails
        {
            get; set;
        }

        /// <summary>
        /// CalendarAssignments is typed object, so its contents have no fixed shape. Code reading
        /// it must check the runtime type before using it.
        /// </summary>
        public object CalendarAssignments
        {
            get; set;
        }

        public int ConsecutivePeriod
        {
            get; set;
        }

        public string Course
        {
            get; set;
        }

        public DateTime CourseEndDate
        {
            get; set;
        }

        public List<CourseAndTeacherProfile> CourseProfile
        {
            get; set;
        }

        public DateTime CourseStartDate
        {
            get; set;
        }

        public List <CourseTerm> CourseTerms
        {
            get; set;
        }

        public double CreditAttempted
        {
            get; set;
        }

        public double CreditEarned
        {
            get; set;
        }

        public string Curriculum
        {
            get; set;
        }

        public string Description
        {
            get; set;
        }

        public bool DisplayDroppedClasses
        {
            get; set;
        }

        public string Dropped
        {
            get; set;
        }

        public DateTime DroppedDate
        {
            get; set;
        }

        public DateTime EntryDate
        {
            get; set;
        }

        /// <summary>
        /// Color is a value type, so GradeBackgroundColor is never null even when it was not set.
        /// </summary>
        public Color GradeBackgroundColor
        {
            get; set;
        }

        public bool GradeFromGradebook
        {
            get; set;
        }

        public string GradeString
        {
            get; set;
        }

        public string GradingCycle
        {
            get; set;
        }

        public int Id
        {
            get; set;
        }

        public bool IsCurrentLocation
        {
            get; set;
        }

        public bool IsHomeRoom
        {
            get; set;
        }

        public string Meets
        {
            get; set;
        }

        public string PeriodDayCode
        {
            get; set;
        }

        public List<ReportCardGradesStandard> ReportCardGradesStandards
        {
            get; set;
        }

        public List<ReportCardTerm> ReportCardGradesTerms
        {
            get; set;
        }

        public string Room
        {
            get; set;
        }

        public string SchoolName
        {
            get; set;
        }

        public string Section
        {
            get; set;
        }

        public bool ShowOnGradesPage
        {
            get; set;
        }

        public bool ShowStandardTab
        {
            get; set;
        }

        public bool ShowTraditionalTab
        {
            get; set;
        }

        public int SiteSectionId
        {
            get; set;
        }

        public List <int> SiteSectionIds
        {
            get; set;
        }

        public int SiteYearId
        {
            get; set;
        }

        /// <summary>
        /// StaffPicture holds raw image bytes rather than an ImageSource. A view must build the
        /// image itself, for example through ImageSource.FromStream over a MemoryStream.
        /// </summary>
        public byte[] StaffPicture
        {
            get; set;
        }

        public string StartEndTime
        {
            get; set;
        }

        public int StartPeriod
        {
            get; set;
        }

        public string SubjectCode
        {
            get; set;
        }

        public string SubjectTermType
        {
            get; set;
        }

        public int Tardies
        {
            get; set;
        }

        public string Teacher
        {
            get; set;
        }

        public string TeacherEmail
        {
            get; set;
        }

        public int TeacherId
        {
            get; set;
        }

        public int TeacherMemId
        {
            get; set;
        }

        public string TeacherName
        {
            get; set;
        }

        public List<CourseAndTeacherProfile> TeacherProfile
        {
            get; set;
        }

        public string Term
        {
            get; set;
        }

        public bool UsedForGrading
        {
            get; set;
        }

        public DateTime WithdrawalDate
        {
            get; set;
        }

        /// <summary>
        /// Returns Course as it stands, so the result is null when Course is unset.
        /// </summary>
        public override string ToString()
        {
            return Course;
        }
    }
}
