/*
 * Builds the student home screen from a view model (`vm`) and shared `Globals` state. On
 * appearing, it reloads the view model only when the selected year or student has changed, then
 * rebuilds two stacks of summary cards from the view model's left and right column lists. Each
 * card entry is matched by its Component string to a card view. An entry is skipped when its
 * Display is off or its data is null. A not-enrolled label replaces the school name when the
 * student has no current enrollment and no withdrawal text, checked at construction and again on
 * each enrollment-changed message.
 */
using System;

using Student360Mobile.Resx;
using Student360Mobile.ViewModels;
using Student360Mobile.Models;
using System.Linq;
using Acr.UserDialogs;
using Student360Mobile.CustomControls;
using Xamarin.Forms;
using System.Threading.Tasks;
using Student360Mobile.Interfaces;
using Student360Mobile.Helpers;

namespace Student360Mobile.Pages
{
	public partial class StudentHomePage : ContentPage
	{
		/// <summary>
		/// Ids of the year and student last loaded; both start at 0, so the first appearance loads
		/// data unless a selected id is itself 0.
		/// </summary>
		int studentId;
		int yearId;

		public StudentHomePage()
		{
			InitializeComponent();

			SizeChanged += StudentHomePage_SizeChanged;

			ToolbarItems.Add(new ToolbarItem("Select Year", "calendaricon.png", async () => {
						await Navigation.PushAsync(new SelectYearPage(false, "NEWYEAR"));
					}, ToolbarItemOrder.Default, 0)); 

			NotEnrolledLabel.Text = string.Empty;
			NotEnrolledLabel.IsVisible = false;

			SchoolName.IsVisible = true;

			//For now, only display if the student is NOT enrolled
			if (Globals.SelectedStudent.CurrentEnrollment == null && string.IsNullOrEmpty(vm.WithdrawalText))
			{
				SchoolName.IsVisible = false;
				NotEnrolledLabel.IsVisible = true;
				NotEnrolledLabel.Text = AppResources.NotEnrolledIn + " " + Globals.SelectedYear.Description;
			}
			// The same enrollment check runs again whenever the view model reports an enrollment
			// change, so the label tracks data reloaded after construction.
			MessagingCenter.Subscribe<StudentHomeViewModel>(this, "STUDENTENROLLMENTCHANGED", (sender) =>
			{
				NotEnrolledLabel.Text = string.Empty;
				NotEnrolledLabel.IsVisible = false;

				SchoolName.IsVisible = true;

				//For now, only display if the student is NOT enrolled
				if (Globals.SelectedStudent.CurrentEnrollment == null && string.IsNullOrEmpty(vm.WithdrawalText))
				{
					SchoolName.IsVisible = false;
					NotEnrolledLabel.IsVisible = true;
					NotEnrolledLabel.Text = AppResources.NotEnrolledIn + " " + Globals.SelectedYear.Description;
				}
			});
			
		}

		void StudentHomePage_SizeChanged(object sender, EventArgs e)
		{
			// A width of 680 or more puts the columns side by side; for example 700 gives
			// horizontal, 400 stacks them vertically.
			bool landscape = Width >= 680;

			ColumnStack.Orientation = landscape ? StackOrientation.Horizontal : StackOrientation.Vertical;
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();

			// Coming back with the same year and student keeps the existing cards and skips the
			// reload.
			if (yearId != Globals.SelectedYear.Id || studentId != Globals.SelectedStudent.Id)
			{
				yearId = Globals.SelectedYear.Id;
				studentId = Globals.SelectedStudent.Id;

				IsBusy = true;

				UserDialogs.Instance.ShowLoading();
				// ConfigureAwait(true) resumes on the UI context, which AddCards needs because it
				// changes layout children.
				await vm.InitializeViewModel().ConfigureAwait(true);

				AddCards();

				UserDialogs.Instance.HideLoading();

				IsBusy = false;
			}
		}

		void AddCards()
		{
			// Clearing first makes a reload replace the cards rather than add duplicates.
			LeftColumn.Children.Clear();
			RightColumn.Children.Clear();

			foreach (StudentSummaryCard card in vm.ColumnLeft)
			{
				AddSingleCard(ref LeftColumn, card);
			}

			foreach (StudentSummaryCard card in vm.ColumnRight)
			{
				AddSingleCard(ref RightColumn, card);
			}
		}

		void AddSingleCard(ref StackLayout stack, StudentSummaryCard card)
		{
			// The Display check ignores case, so "off" or "OFF" both hide the card; unknown
			// Component values fall through the switch and add nothing.
			if (card != null
				&& stack != null && card.Display != null && vm != null
			  && card.Display.ToLower() != "Off".ToLower())
			{
				// Records which component is being built, for use in error logging.
				Globals.AdditionalErrorLogging = card.Component;

				try
				{
					switch (card.Component)
					{
						case "announcementCard":
							if (vm.CardAnnouncements != null)
								stack.Children.Add(new AnnouncementsCardView(vm.CardAnnouncements, card));
							break;
						case "assignmentsCard":
							if (vm.CardAssignments != null)
								stack.Children.Add(new AssignmentsCardView(vm.CardAssignments, card));
							break;
						case "attendanceCard":
							if (vm.CardAttendances != null)
								stack.Children.Add(new AttendanceCardView(vm.CardAttendances, card));
							break;
						case "currentGradesCard":
							if (vm.CardGrades != null)
								stack.Children.Add(new GradesCardView(vm.CardGrades, card));
							break;
						case "mealServiceCard":
							if (vm.CardMealServices != null)
								stack.Children.Add(new MealServiceCardView(vm.CardMealServices, card));
							break;
						case "studentScheduleCard":
							if (vm.CardStudentSchedules != null)
								stack.Children.Add(new StudentScheduleCardView(vm.CardStudentSchedules, card));
							break;
						case "feesAndBillingCard":
							if (vm.CardFeesAndBilling != null)
								stack.Children.Add(new FeesAndBillingCardView(vm.CardFeesAndBilling, card));
							break;
						// Both spellings of the fee card component map to the same view.
						case "feeAndBillingCard":
							if (vm.CardFeesAndBilling != null)
								stack.Children.Add(new FeesAndBillingCardView(vm.CardFeesAndBilling, card));
							break;
						case "districtDefinedLinksCard":
							// Only user types above 1 get the links card, and only when there is
							// at least one link.
							if (Globals.User.UserType > 1)
							{
								if (vm.Links?.Count > 0 && vm.Links != null)
									stack.Children.Add(new DistrictDefinedLinksCardView(vm.Links, card));
							}
							break;
						case "upcomingEventsCard":
							if (vm.CardUpcomingEvents != null)
								stack.Children.Add(new UpcomingEventsCardView(vm.CardUpcomingEvents, card));
							break;
					}
				}
				catch (Exception ex2)
				{
					// A failure in one card is reported and the rest of the column still gets
					// built.
					Utilities.TrackEvent(card.Component + "-" + ex2.Message, "StudentHomePage", "AddSingleCard", 158);
				}
			}
		}

		async void ReEnrollButton_Clicked(object sender, System.EventArgs e)
		{
			UserDialogs.Instance.ShowLoading();

			var years = await Globals.SisService.GetORYears(Globals.SelectedStudent.Id, 0, true).ConfigureAwait(true);

			// With exactly one year it is marked default and the details page opens directly; zero
			// or several years go to the message page instead.
			if (years.Any() && years.Count == 1)
			{
				years.FirstOrDefault().Default = true;

				await Navigation.PushModalAsync(new ReEnrollStudentDetailsPage(years));
			}
			else
			{
				await Navigation.PushModalAsync(new ReEnrollStudentMessagePage(years));
			}

			UserDialogs.Instance.HideLoading();
		}

		async void CheckinOutButton_Clicked(object sender, System.EventArgs e)
		{
			await Navigation.PushAsync(new CheckInOutDetailPage());
		}

		async void AbsentNoticeButton_Clicked(object sender, System.EventArgs e)
		{
			await Navigation.PushAsync(new AbsentNoticeDetailsPage());
		}
	}
}
