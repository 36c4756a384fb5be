/*
 * Supplies a course picker and an assignment list for the selected student. BuildCourseList fills
 * Schedule with a leading entry for upcoming and missing work, followed by the courses used for
 * grading, with each course's terms trimmed to the grade types the school year uses.
 * GetAssignments loads assignments for SiteSectionId and TermId within a date range.
 * SetupAssignments then pulls out the system grade item, filters, sorts by due date newest first
 * and builds each item's score text. A negative TermId, the constructor default, limits the list
 * to a window around today.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Student360Mobile.Models;
using Student360Mobile.Services;
using Student360Mobile.Resx;

namespace Student360Mobile.ViewModels
{
	public class AssignmentsViewModel : INotifyPropertyChanged
	{
		private List<StudentAssignment> _assignments;
		private List<StudentSchedule> _schedule;
		private readonly PageService _pageService;
		private StudentAssignment _sysCol;
		private bool _showProfile;
		private bool _showClassInfo;
		private StudentSchedule _selectedCourse;
		private string _courseName;

		public List<StudentAssignment> Assignments 			{ get { return this._assignments; }
			set {
				_assignments = value;
				this.OnPropertyChanged("Assignments"); }
		}

		public StudentAssignment SysCol {
			get{return _sysCol;}
			set {
				_sysCol = value;
				OnPropertyChanged("SysCol");
			}
		}

		public bool ShowProfile {get {return _showProfile;}
			set {
				_showProfile = value;
				OnPropertyChanged("ShowProfile");
			}
		}

		public bool ShowClassInfo {get {return _showClassInfo;}
			set {
				_showClassInfo = value;
				OnPropertyChanged("ShowClassInfo");
			}
		}

		public bool FirstTime { get; set; }
		public int OldStuId { get; set; }

		public List<StudentSchedule> Schedule {
			get { return _schedule; }
			set
			{
				_schedule = value;
				OnPropertyChanged("Schedule");
			}
		}

		/// <summary>
		/// The setter reads the new course's profile lists, so the value must not be null; each
		/// flag is true only when its list has items.
		/// </summary>
		public StudentSchedule SelectedCourse {
			get { return _selectedCourse; }
			set
			{
				_selectedCourse = value;
				OnPropertyChanged("SelectedCourse");
				ShowProfile = _selectedCourse.TeacherProfile?.Count > 0;
				ShowClassInfo = _selectedCourse.CourseProfile?.Count > 0;
			}
		}

		public int SiteSectionId { get; set; }
		public int TermId { get; set; }

		#region Implementation of INotifyPropertyChanged.

		public event PropertyChangedEventHandler PropertyChanged;
		private void OnPropertyChanged(string propertyName)
		{
			this.PropertyChanged?.Invoke((object) this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion

		public AssignmentsViewModel(int siteSectionId = 0, int termId = -1, string courseName = "")
		{
			_assignments = new List<StudentAssignment>();
            FirstTime = true;
			Schedule = new List<StudentSchedule>();
			SiteSectionId = siteSectionId;
			TermId = termId;
			_pageService = new PageService();
			_courseName = courseName;
		}

		/* Description:	BuildCourseList()
		 * 
		 * Description: Calls service to get list of courses and terms and appends into Courses List
		 * Dependencies: Schedule
		 */    public async Task BuildCourseList()
		{
			
			// The placeholder carries section id 0 and is added before the fetch, so it always
			// heads the list.
			_pageService.ShowLoading();
			Schedule.Clear();
			Schedule.Add(new StudentSchedule() { Course = AppResources.UpcomingMissing, 
				UsedForGrading = true, 
				SiteSectionIds = new List<int>() { 0} 
			});

			var scheduleTask = Globals.SisService.GetStudentSchedule(3);
			var userSchoolYearTask = Globals.SisService.GetSchoolYearSettings();
			// Schedule and year settings are requested together and awaited as a pair before
			// either is used.
			await Task.WhenAll( new Task[] { scheduleTask, userSchoolYearTask }).ConfigureAwait(true);
			var scheduleData = await scheduleTask.ConfigureAwait(true);
			var schoolYearSettings = await userSchoolYearTask.ConfigureAwait(true);

			if (scheduleData?.Count > 0)
			{
				// For non-V10 logins a term is kept when its ShortDescription contains the letter
				// of an enabled grade type: Y final, S semester, T term, P progress. Example: with
				// only semester grades on, terms S1 and Y reduce to S1. Missing settings turn
				// every flag off, which empties every term list.
				if (!Globals.DistrictLogin.V10)
				{
					bool UsingFinalGrade = schoolYearSettings?.UsingFinalGrade ?? false;
					bool UsingSemesterGrades = schoolYearSettings?.UsingSemesterGrades ?? false;
					bool UsingTermGrades = schoolYearSettings?.UsingTermGrades ?? false;
					bool UsingProgressGrades = schoolYearSettings?.UsingProgressGrades ?? false;

					foreach (StudentSchedule ssch in scheduleData)
					{
						if (ssch.CourseTerms?.Count > 0)  //if no termdata there is no need to sort
						{
							List<CourseTerm> fList = ssch.CourseTerms.Where(t => (UsingFinalGrade && t.ShortDescription.IndexOf('Y') > -1)
							 || (UsingSemesterGrades && t.ShortDescription.IndexOf('S') > -1)
							 || (UsingTermGrades && t.ShortDescription.IndexOf('T') > -1)
							 || (UsingProgressGrades && t.ShortDescription.IndexOf('P') > -1)).ToList<CourseTerm>();
							ssch.CourseTerms = fList;
						}
					}
				}

				Schedule.AddRange(
					scheduleData.Where(c => c.UsedForGrading).ToList());
				// List.AddRange raises no notification, so the change is announced explicitly.
				OnPropertyChanged("Schedule");

			}

			_pageService.HideLoading();
		}

		
		public async Task GetAssignments(DateTime start = new DateTime(), DateTime end = new DateTime())
		{
			_pageService.ShowLoading();
			if (start == default(DateTime))
			{
				start = Globals.SelectedYear.StartDate;
			}
			if (end == default(DateTime))
			{
				end = Globals.SelectedYear.EndDate;
			}
			Assignments = await Globals.SisService.
				GetStudentAssignments(SiteSectionId, TermId, start, end);

			SetupAssignments();
			_pageService.HideLoading();
		}

		void SetupAssignments()
		{
			if (Assignments == null) { return; }
			// The system grade entry is moved out of the list into SysCol.
			SysCol = Assignments.FirstOrDefault(a => { return a.SystemGrade; });
			if (SysCol != null)
				Assignments.Remove(SysCol);

			if (Globals.User.UserType > 1)
				Assignments = Assignments.Where(a => { return a.ShowOnPortal; }).ToList();

			// Items not in status 3 are kept if due at most 31 days ahead, with no lower limit;
			// status 3 items are kept if due no earlier than 31 days ago. Example: an open item
			// due 40 days ahead is dropped, one due 90 days ago stays, and a status 3 item due 40
			// days ago is dropped.
			if (TermId < 0)
			{
				var thirtyDaysAhead = DateTime.Today + TimeSpan.FromDays(31);
				var thirtyDaysAgo = DateTime.Today - TimeSpan.FromDays(31);
				Assignments = Assignments.Where(a => { return DateTime.Compare(a.DueDate, thirtyDaysAhead) <= 0 && a.AssignmentStatus != 3 ||
				DateTime.Compare(a.DueDate,thirtyDaysAgo) >= 0 && a.AssignmentStatus == 3; }).ToArray().ToList();
			}

			if (Assignments.Count == 0)
				return;

			Assignments = Assignments.OrderByDescending(a => a.DueDate).ToList();
			foreach (StudentAssignment a in Assignments)
			{
				if (a.Attachment > 0) { a.AttachmentImageSource = Xamarin.Forms.ImageSource.FromFile("paperclip.png"); }
				// Items show their course name only in the view whose SiteSectionId is 0.
				a.ShowCourse = SiteSectionId == 0;
				if (!String.IsNullOrEmpty(a.Grade) || a.Earned != 0)
				{
					// A Possible of 0 shows as "--" and suppresses the percentage suffix. Example:
					// Earned 8, Possible 10, Percentage 80, Grade B gives the Points label then "8
					// / 10 (80% / B)". V10 logins use EarnedValue and PercentageValue instead.
					string sPossible = (a.Possible == 0) ? "--" : String.Format("{0}", a.Possible);
					if (Globals.DistrictLogin.V10)
					{
						a.ScoreString = AppResources.Points + " " + a.EarnedValue + " / " + sPossible;
						if (sPossible != "--")
							a.ScoreString += " (" + a.PercentageValue + "% / " + a.Grade + ")";
					}
					else
					{
						a.ScoreString = String.Format("{0} {1} / {2}", AppResources.Points, a.Earned, sPossible);
						if (sPossible != "--") {
							a.ScoreString += String.Format(" ({0}% / {1})", a.Percentage, a.Grade); }
					}
				}
				// Items with standards objectives get the standards label, either alone or
				// appended to an existing score.
				if (a.GradeBookObjectives?.Count > 0)
				{
					if (string.IsNullOrEmpty(a.ScoreString))
					{
						a.ScoreString = AppResources.StandardsScores;
					}
					else
					{
						a.ScoreString = a.ScoreString + "(" + AppResources.StandardsScores + ")";
					}
				}
			}
			// Item fields were changed in place, so the list is announced again.
			OnPropertyChanged("Assignments");
		}
	}
}
