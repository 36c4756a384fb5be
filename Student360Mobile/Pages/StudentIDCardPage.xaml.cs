/*
 * Fills a student ID card from the globally selected student and year. It prefers a non-blank full
 * name over the display name and splits the enrollment text into grade and school. While the page
 * is visible, a "NOTC" message from the service shows an alert.
 */
using System;
using Xamarin.Forms;

namespace Student360Mobile.Pages
{
	public partial class StudentIDCardPage : ContentPage
	{
		public StudentIDCardPage()
		{
			InitializeComponent();



			Title = Resx.AppResources.StudentIDCard;
			if (Globals.SelectedStudent != null)
			{
				Studentimage.Source = Globals.SelectedStudent.image;
				if (Globals.SelectedStudent.FullName != null && Globals.SelectedStudent.FullName.Trim() != string.Empty)
				{
					StudentName.Text = Globals.SelectedStudent.FullName;

				}
				else
				{
					StudentName.Text = Globals.SelectedStudent.DisplayName;

				}

				StudentID.Text = "#" + Globals.SelectedStudent.StudentNumber;
				StudentDOB.Text = Globals.SelectedStudent.DateOfBirth.ToString("MM/dd/yy");
				try
				{
					// Grade is the text before the first hyphen, so "05-Central High" gives "05".
					// Errors are only traced, which leaves the field unchanged.
					StudentGrade.Text = (Globals.SelectedStudent.SchoolEnroll.Split('-'))[0];
				}
				catch(Exception e)
				{
					Utilities.DebugTrace(e.Message);
				}
				try
				{
					// Uses the grade set above: removing "05-" from "05-Central High" leaves
					// "Central High".
					StudentSchool.Text = Globals.SelectedStudent.SchoolEnroll.Replace(StudentGrade.Text + "-", "").Trim();
				}
				catch (Exception e)
				{
					Utilities.DebugTrace(e.Message);
				}
				AcademicYear.Text = "Academic Year " + Globals.SelectedYear.Description;
				BarCodeId.BarcodeValue= Globals.SelectedStudent.StudentNumber;
			}


		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			MessagingCenter.Subscribe<Services.VelneVoService>(this, "NOTC", (sender) => {
				DisplayAlert(Resx.AppResources.NOTC, Resx.AppResources.NOTCMessage, "OK");
			});
		}

		protected override void OnDisappearing()
		{
			// Matches the subscribe in OnAppearing, so each appearance registers exactly one
			// handler.
			MessagingCenter.Unsubscribe<Services.VelneVoService>(this, "NOTC");
			base.OnDisappearing();
		}
	}
}
