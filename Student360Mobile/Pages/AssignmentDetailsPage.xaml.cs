/*
 * Shows one student assignment at a time from a list, with previous and next buttons, and fills in
 * its grade, teacher, attachments and standards scores. The constructor sets aside the
 * system-grade entry and keeps only the other assignments for paging. When a system-grade entry
 * exists, ShowAssignment takes the grade, teacher and course from it instead of from each
 * assignment. OnAppearing leaves the page if staff home was pressed or the selected student has
 * changed; otherwise it renders the current index. Rendering rebinds the page, awaits an
 * attachment fetch filtered by assignment id, and then rebuilds the standards grid.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Student360Mobile.CustomControls;
using Student360Mobile.Models;
using Student360Mobile.Resx;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
	public partial class AssignmentDetailsPage : ContentPage
	{
		/// <summary>
		/// Assignments the user pages through, without system-grade entries, so the index and count
		/// match the visible list.
		/// </summary>
		private readonly List<StudentAssignment> _assignments;
		private List<Attachment> _attachments;
		/// <summary>
		/// First system-grade entry from the incoming list, or null if there is none;
		/// ShowAssignment treats non-null as meaning the page came from a course's assignments.
		/// </summary>
		private readonly StudentAssignment _systemColumn;
		/// <summary>
		/// Position in _assignments of the assignment being shown; the navigation handlers keep it
		/// within 0 to Count - 1.
		/// </summary>
		private int _index;
		private string _email;
		private string _course;
		/// <summary>
		/// Id of the student selected when the page was built; OnAppearing compares it with the
		/// current one to detect a student switch.
		/// </summary>
		private readonly int _oldStuId;
		private StudentAssignment _selectedAssignment;
		private readonly int _siteSectionId;
		private readonly int _termId;

		/// <summary>
		/// The index is applied to the filtered list. The siteSectionId value -1 and termId value 0
		/// mean "take the value from the assignment at that index".
		/// </summary>
		public AssignmentDetailsPage(List<StudentAssignment> assignments, int index, int siteSectionId = -1, int termId = 0, string subjSection = "")
		{
			InitializeComponent();
			AttachmentsListView.ItemTemplate = CreateAttachmentItemTemplate();

			// saving in case they arrived on the page from one of the class's assignments/no grades list, not under Grades
			// no grades assignments showed up on the class's assignments, but not on its grades, but we still have to include them
			// have to remove the system column though, since it doesn't show in the list, so user can't see/open it
			_assignments = assignments.Where(a => !a.SystemGrade).ToList();
			_systemColumn = assignments.FirstOrDefault(a => a.SystemGrade);
			
			_index = index;
			_oldStuId = Globals.SelectedStudent.Id;
			
			// no grades type assignments don't have sitesectionid and termid
			_siteSectionId = siteSectionId == -1 ? _assignments[index].SiteSectionId : siteSectionId;
			_termId = termId == 0 ? _assignments[index].TermDefinitionId : termId;

			SubjSecLabel.Text = subjSection;
			
			HeaderStack.Children.Add(Utilities.SmallHeader());

			// Shows an alert each time a "NOVIEWER" string message is sent while this page is
			// subscribed.
			MessagingCenter.Subscribe<string>(this, "NOVIEWER", (sender) =>
			{
				DisplayAlert(AppResources.NoViewer, AppResources.NoViewerMessage, "OK");
			});
		}

		/// <summary>
		/// Both checks return before rendering, so ShowAssignment only runs while the same student
		/// is still selected.
		/// </summary>
		protected override async void OnAppearing()
		{
			base.OnAppearing();
			if (Globals.StaffHomePressed)
			{
				await Navigation.PopAsync(false);
				return;
			}
			
			// if they had this page loaded while switching students, just clicked back twice to exit
			if (_oldStuId != Globals.SelectedStudent.Id)
			{
				await Navigation.PopAsync(false);
				return;
			}
			
			LeftMetarialIcon.Text = "\ue5c4";
			RightMetarialIcon.Text = "\ue5c8";
			
			await ShowAssignment();
		}

		private async void OnPreviousButtonClicked(object sender, EventArgs e)
		{
			// At index 0 the index stays the same, but the assignment is still re-rendered,
			// including a new attachment fetch.
			if (_index > 0)
			{
				_index--;
			}

			await ShowAssignment();
		}

		private async void OnNextButtonClicked(object sender, EventArgs e)
		{
			// With 5 assignments the index stops at 4.
			if (_index < (_assignments.Count - 1))
			{
				_index++;
			}

			await ShowAssignment();
		}

		private async void OnAttachmentsListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			// Clearing SelectedItem at the end raises this handler again, and this check makes
			// that second call return at once.
			if (AttachmentsListView.SelectedItem == null)
			{
				return;
			}

			if (AttachmentsListView.SelectedItem is Attachment a)
			{
				await GetAttachment(a);
			}
			
			AttachmentsListView.SelectedItem = null;
		}

		private async Task ShowAssignment()
		{
			// Shows a one-based position: index 2 of 5 assignments displays "3" followed by " Of
			// 5".
			AssignmentNumberLabel.Text = (_index + 1).ToString();

			AssignmentCountLabel.Text = $" {AppResources.Of} {_assignments.Count}";

			// Uses a non-greedy pattern, so "<b>Read</b> ch. 3" becomes "Read ch. 3". The cleaned
			// text is written back to the shared assignment object, so later visits find no tags.
			_selectedAssignment = _assignments[_index];

			// removing html from attachment details
			if (_selectedAssignment.AttachmentDetail != null &&
			    _selectedAssignment.AttachmentDetail.Contains("<") &&
			    _selectedAssignment.AttachmentDetail.Contains(">"))
			{
				_selectedAssignment.AttachmentDetail = Regex.Replace(_selectedAssignment.AttachmentDetail, "<.*?>", string.Empty);
			}

			BindingContext = _selectedAssignment;
			
			// Resets the teacher label to plain text and removes earlier tap handlers before
			// deciding whether this assignment's email makes it a link; without this, handlers
			// would pile up across navigation.
			TeacherValue.GestureRecognizers.Clear();
			TeacherValue.Underlined = false;
			TeacherValue.TextColor = Color.Black;
			
			if (_systemColumn != null)   // means we are in course assignments
			{
				GradeValue.Text = _systemColumn?.GradeParentGrid;
				TeacherValue.Text = _systemColumn?.TeacherName;
				_email = _systemColumn?.TeacherEmail;
				_course = _systemColumn?.Course;
			}
			else   // means we are in grades
			{
				GradeValue.Text = _selectedAssignment?.GradeParentGrid;
				TeacherValue.Text = _selectedAssignment?.TeacherName;
				_email = _selectedAssignment?.TeacherEmail;
				_course = _selectedAssignment?.Course;
			}
			
			if (!string.IsNullOrEmpty(_email))
			{
				TeacherValue.TextColor = Color.Blue;
				TeacherValue.Underlined = true;
				
				TapGestureRecognizer tgr = new TapGestureRecognizer();
				tgr.Tapped += EmailTeacher;
				TeacherValue.GestureRecognizers.Add(tgr);
			}

			// When the assignment has no objectives, the grid stays empty and the second separator
			// is hidden.
			StandardsGradesGrid.Children.Clear();
			
			await ShowAttachments(_selectedAssignment);

			// Hiding the buttons at either end means the clamped index checks in the handlers are
			// not normally reached.
			NextButton.IsVisible = (_index < _assignments.Count - 1);
			PreviousButton.IsVisible = (_index > 0);

			if (_selectedAssignment.GradeBookObjectives?.Count > 0)
			{
				ShowStandardsGrades(_selectedAssignment);
			}
			else
			{
				SecondSeparator.IsVisible = false;
			}
		}

		private async void EmailTeacher(object sender, EventArgs e)
		{
			Utilities.DebugTrace("Tapped teacher name");

			// The subject is the student's display name, a dash, and the course taken from
			// whichever source ShowAssignment used.
			string subject = Globals.SelectedStudent.DisplayName + " - " + _course;
			
			await Utilities.SendEmail(_email, subject, "");
		}

		/// <summary>
		/// Fetches by site section and term, with the assignment's due date as both bounds, then
		/// keeps only attachments whose AssignmentId matches.
		/// </summary>
		private async Task ShowAttachments(StudentAssignment assignment)
		{
			// the Attachment boolean is true, checking Document=Null thinking there were none, but there are in API
			if (assignment.Attachment > 0)
			{
				UserDialogs.Instance.ShowLoading();
				_attachments = await Globals.SisService.GetStudentAttachment(_siteSectionId, _termId, assignment.DueDate, assignment.DueDate);
				UserDialogs.Instance.HideLoading();

				// assignment will always pass a list of one attachment unless there are duplicates of that assignment's attachments for some reason
				var a = _attachments.Where(att => att.AssignmentId == assignment.AssignmentId).ToList();
			
				if (a.Count > 0)
				{
					AttachmentsListView.ItemsSource = a;
					AttachmentsListView.IsVisible = true;
					AttachmentHeader.IsVisible = true;
					AttachmentHeaderSeparator.IsVisible = true;
				}
				else
				{
					// When nothing matches, the old ItemsSource stays in place but is hidden.
					AttachmentsListView.IsVisible = false;
					AttachmentHeader.IsVisible = false;
					AttachmentHeaderSeparator.IsVisible = false;
				}
			}
			else
			{
				AttachmentsListView.ItemsSource = null;
				AttachmentsListView.IsVisible = false;
				AttachmentHeader.IsVisible = false;
				AttachmentHeaderSeparator.IsVisible = false;
			}
		}

		private void ShowStandardsGrades(StudentAssignment assignment)
		{
			// rowCount is the grid row being filled. Row 0 holds the headers and row 1 a
			// separator, and then each objective takes a label row and a separator row, so two
			// objectives use rows 2 to 5.
			int rowCount = 0;

			// RowDefinitions have to be added manually for Grid.Row values to work
			StandardsGradesGrid.RowDefinitions = new RowDefinitionCollection
			{
				new RowDefinition { Height = GridLength.Auto }
			};
			
			// headers
			StandardsGradesGrid.Children.Add(new Label{Text = AppResources.Standard, FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))}, 0, rowCount);
			StandardsGradesGrid.Children.Add(new Label{Text = AppResources.Score, FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))}, 1, rowCount);
			rowCount++;

			BoxView boxView = new BoxView{Style = (Style)Application.Current.Resources["separator"], Margin = new Thickness(0, 0, 0, 0)};
			StandardsGradesGrid.Children.Add(boxView , 0, rowCount);
			Grid.SetColumnSpan(boxView, 2);

			// Sorts the assignment's own list in place, using the objectives' comparison.
			assignment.GradeBookObjectives.Sort();
			
			foreach (var gradeBookObjective in assignment.GradeBookObjectives)
			{
				// Each objective's label is indented by (Level - 1) * 10, so level 3 gets 20. Its
				// score cell shows the first score's V10Score when the district login is V10 and
				// its Score otherwise, and stays empty when there are no scores.
				rowCount++;
				
				StandardsGradesGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				
				// label
				StandardsGradesGrid.Children.Add(new Label{Text = gradeBookObjective.Standard, Margin = new Thickness((gradeBookObjective.Level - 1) * 10, 0, 0, 0), Style = (Style)Application.Current.Resources["minorLabel"]}, 0, rowCount);
				
				// grade
				if (gradeBookObjective.StandardsBasedScores?.Count > 0)
				{
					// just get first score because we should only ever get one grade per standard
					StandardsGradesGrid.Children.Add(new Label{Text = Globals.DistrictLogin.V10 ? gradeBookObjective.StandardsBasedScores[0].V10Score : gradeBookObjective.StandardsBasedScores[0].Score.ToString(), HorizontalOptions = LayoutOptions.End, Style = (Style)Application.Current.Resources["minorLabel"]}, 1, rowCount);
				}

				rowCount++;
				StandardsGradesGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				
				boxView = new BoxView{Style = (Style)Application.Current.Resources["separator"], Margin = new Thickness(0, 0, 0, 0)};
				StandardsGradesGrid.Children.Add(boxView , 0, rowCount);
				Grid.SetColumnSpan(boxView, 2);
			}

			SecondSeparator.IsVisible = true;
		}

		/// <summary>
		/// The button's CommandParameter is the list item. Its full attachment is fetched by id
		/// before showing, whereas selecting a list row passes the list item straight to
		/// GetAttachment.
		/// </summary>
		private async void ViewButton_Clicked(object sender, EventArgs e)
		{
			UserDialogs.Instance.ShowLoading();
			Attachment attachment = (Attachment)((Button)sender).CommandParameter;
			var attach = await Globals.SisService.GetAttachment(attachment.Id.ToString(), "Assignment");
			UserDialogs.Instance.HideLoading();
			
			await GetAttachment(attach);
			
			AttachmentsListView.SelectedItem = null;;
		}
		
		/// <summary>
		/// Passes the document's name, Base64 content and MIME type to Utilities.ShowDocument.
		/// </summary>
		private async Task GetAttachment(Attachment attachment)
		{
			await Utilities.ShowDocument(attachment.DocumentName, attachment.DocumentBase64, attachment.DocumentMimeType);
		}
	}
}
