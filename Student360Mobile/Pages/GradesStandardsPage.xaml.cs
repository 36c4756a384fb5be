/*
 * Shows standards-based report card grades for one course and one term at a time. The constructor
 * stores the schedules, terms and policies, sets the header and grades message, then, when there
 * are schedules, loads the course picker with courses that have standards. Changing the course
 * swaps in that course's terms and picks a term. Picking a term redraws a two-column grid of
 * standards and grades. Tapping a grade opens a detail page for the current course and term.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Student360Mobile.Models;
using Xamarin.Forms;

namespace Student360Mobile.Pages
{
	public partial class GradesStandardsPage : global::Xamarin.Forms.ContentPage
	{
		readonly List<StudentSchedule> _grades;
		/// <summary>
		/// Starts as the constructor's list but is replaced by the selected course's terms on every
		/// course change, so SelectTerm indexes the list the term picker actually shows.
		/// </summary>
		List<ReportCardTerm> _terms;
		SchoolYearPolicies _policies;

		public GradesStandardsPage(List<StudentSchedule> grades, List<ReportCardTerm> terms, SchoolYearPolicies policies)
		{
			InitializeComponent();

			_grades = grades;
			_policies = policies;
			_terms = terms;

			HeaderStack.Children.Add(Utilities.SmallHeader());
			GradesMessageLabel.Text = _policies.S360GradesMessage;
			GradesMessageLabel.IsVisible = !string.IsNullOrEmpty(_policies.S360GradesMessage);

			HeaderStack.Children.Clear();
			HeaderStack.Children.Add(Utilities.SmallHeader());

			MakePage();
		}

		void MakePage()
		{
			// Setting SelectedIndex to 0 raises CoursePicker_SelectedIndexChanged, which fills the
			// term picker and leads to ShowGrades.
			if (_grades.Count > 0)
			{
				CoursePicker.ItemsSource = _grades
					.Where(g => g.ReportCardGradesStandards?.Count > 0)
					.ToList();

				CoursePicker.SelectedIndex = 0;
			}
			else
			{
				NoGradesLabel.IsVisible = true;
				NoGradesLabel.Text = "No grades for " + Globals.SelectedYear.Description;
			}
		}

		void TermPicker_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (TermPicker.SelectedItem == null)
				return;

			ShowGrades();
		}

		/// <summary>
		/// Terms are scanned last to first, and every course's standards are checked for that term,
		/// matched by ToString, with a nonempty display grade or grade. With four terms and grades
		/// only through the second, index 1 is picked.
		/// </summary>
		void SelectTerm()
		{
			// we want to select the latest term for which we have grades

			for (int i = _terms.Count - 1; i >= 0; i--)
			{
				string termDesc = _terms[i].ToString();

				foreach (var course in _grades)
				{
					if (course.ReportCardGradesStandards == null)
						continue;

					foreach (var std in course.ReportCardGradesStandards)
					{
						if (std.ReportCardGradesTerms.Any(t => t.GradingTerm.ToString() == termDesc && (!string.IsNullOrEmpty(t.DisplayGrade) || !string.IsNullOrEmpty(t.Grade))))
						{
							// This raises TermPicker_SelectedIndexChanged, which draws the grid.
							TermPicker.SelectedIndex = i;
							Utilities.DebugTrace(string.Format("Picking {0}", _terms[i]));
							return;
						}
					}
				}
			}

			Utilities.DebugTrace("No grades found. Picking first term.");

			TermPicker.SelectedIndex = 0;
		}

		void CoursePicker_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (CoursePicker.SelectedItem == null)
				return;

			StudentSchedule selectedCourse = CoursePicker.SelectedItem as StudentSchedule;
			_terms = selectedCourse?.ReportCardGradesTerms;
			TermPicker.ItemsSource = _terms;

			SelectTerm();
		}

		void ShowGrades()
		{
			StudentSchedule selectedCourse = CoursePicker.SelectedItem as StudentSchedule;

			StandardsGrid.Children.Clear();
			// Rows and columns are rebuilt on each call so redraws do not pile up; the grade
			// column is fixed at 70 units.
			StandardsGrid.RowDefinitions = new RowDefinitionCollection();
			int row = 0;

			StandardsGrid.ColumnDefinitions = new ColumnDefinitionCollection
			{
				new ColumnDefinition { Width = GridLength.Star },
				new ColumnDefinition { Width = 70 }
			};

			if (selectedCourse == null)
				return;

			// Sorts the course's own list in place, which sets the display order.
			selectedCourse.ReportCardGradesStandards.Sort();

			foreach (ReportCardGradesStandard std in selectedCourse.ReportCardGradesStandards)
			{
				// Level 1 gets no indent and each deeper level adds 10, so level 3 is indented 20.
				var indent = (std.Level - 1) * 10;

				StandardsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

				// Null when the standard has no entry for the selected term.
				ReportCardTerm stt = std.ReportCardGradesTerms.FirstOrDefault(m => m.GradingTerm == (TermPicker.SelectedItem).ToString());

				Label description = new Label
				{
					VerticalOptions = LayoutOptions.Start,
					FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
					Text = std.Standard,
					Margin = new Thickness(indent, 0, 0, 0),
					LineBreakMode = LineBreakMode.WordWrap
				};

				Label grade = new Label
				{
					VerticalOptions = LayoutOptions.Start,
					FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
					Text = string.IsNullOrEmpty(stt?.DisplayGrade) ? (stt?.Grade) ?? "" : stt.DisplayGrade,
					HorizontalOptions = LayoutOptions.End,
					TextColor = Color.Blue
				};

				// let the user tap the grade to see why
				grade.Effects.Add(Effect.Resolve("Student360Mobile.UnderlineEffect"));

				TapGestureRecognizer tsc = new TapGestureRecognizer();
				tsc.Tapped += GradeTapped;
				grade.GestureRecognizers.Add(tsc);

				StandardsGrid.Children.Add(description, 0, row);
				// The row advances only after the grade is added, so both labels share a row.
				StandardsGrid.Children.Add(grade, 1, row++);
			}
		}

		async void GradeTapped(object sender, EventArgs e)
		{
			StudentSchedule selectedCourse = CoursePicker.SelectedItem as StudentSchedule;
			string selectedTerm = (TermPicker.SelectedItem as ReportCardTerm).ToString();

			await Navigation.PushAsync(new GradeDetailPage(selectedCourse, selectedTerm));
		}
	}
}
