/*
 * Describes one gradebook assignment for a student: the course, term, site and year it belongs to,
 * its dates, its scoring, attachments, teacher details and display flags. Scores appear twice,
 * once as doubles (Earned, Possible, Percentage, Effective) and once as preformatted strings
 * (EarnedValue, PercentageValue, ScoreString). Nothing in the class keeps the two forms in step,
 * so whoever sets one must set the other. AttachmentImageSource is a Xamarin.Forms ImageSource
 * and, unlike Student.image, carries no [JsonIgnore].
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Student360Mobile.Models
{
    public class StudentAssignment
    {
        public ImageSource AttachmentImageSource
        {
            get; set;
        }

        public DateTime AssignedDate
        {
            get; set;
        }

        public string Assignment
        {
            get; set;
        }

        public int AssignmentId
        {
            get; set;
        }

        public string AssignmentShortName
        {
            get; set;
        }

        public int AssignmentStatus
        {
            get; set;
        }

        public int Attachment
        {
            get; set;
        }

        public string AttachmentDetail
        {
            get; set;
        }

        /// <summary>
        /// AttachmentHTMLStrippedDetail is separate from AttachmentDetail, and the class does not
        /// derive one from the other, so both must be set.
        /// </summary>
        public string AttachmentHTMLStrippedDetail
        {
            get; set;
        }

        public string Attachments
        {
            get; set;
        }

        public string Category
        {
            get; set;
        }

        public string Comment
        {
            get; set;
        }

        public string Course
        {
            get; set;
        }

        public string Description
        {
            get; set;
        }

        public DateTime DueDate
        {
            get; set;
        }

        public double Earned
        {
            get; set;
        }

        public string EarnedValue
        {
            get; set;
        }

        public double Effective
        {
            get; set;
        }

        public string Grade
        {
            get; set;
        }

        /// <summary>
        /// No constructor creates this list, so it stays null unless it is supplied.
        /// </summary>
        public List <GradeBookObjective> GradeBookObjectives
        {
            get; set;
        }

        public string GradeParentGrid
        {
            get; set;
        }

        public string GradeStatus
        {
            get; set;
        }

        /// <summary>
        /// NoScore is a separate flag. The numeric score fields keep their own values, 0 if unset,
        /// whether NoScore is true or not.
        /// </summary>
        public bool NoScore
        {
            get; set;
        }

        public double Percentage
        {
            get; set;
        }

        public string PercentageValue
        {
            get; set;
        }

        public double Possible
        {
            get; set;
        }

        public bool ShowCourse
        {
            get; set;
        }

        public string ScoreString
        {
            get; set;
        }

        public bool ShowOnPortal
        {
            get; set;
        }

        public bool ShowStandardBasedScore
        {
            get; set;
        }

        public int SiteId
        {
            get; set;
        }

        public string SiteName
        {
            get; set;
        }

        public int SiteSectionId
        {
            get; set;
        }

        public string SpecialMark
        {
            get; set;
        }

        public string SpecialMarkUI
        {
            get; set;
        }

        public int StudentId
        {
            get; set;
        }

        public string Summary
        {
            get; set;
        }

        public bool SystemGrade
        {
            get; set;
        }

        public string TeacherEmail
        {
            get; set;
        }

        public string TeacherName
        {
            get; set;
        }

        public string Term
        {
            get; set;
        }

        public int TermDefinitionId
        {
            get; set;
        }

        public int YearId
        {
            get; set;
        }

        public DateTime currentAttendanceDate
        {
            get; set;
        }
    }
}
