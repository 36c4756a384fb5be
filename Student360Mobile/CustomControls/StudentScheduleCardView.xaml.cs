/*
 * Shows a card of student schedules: the constructor builds a view model from the schedules and
 * summary card and binds the view to it, and tab-change events update that model's selected tab.
 */
using Student360Mobile.Models;
using Student360Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.CustomControls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class StudentScheduleCardView : ContentView
	{
		readonly CardStudentScheduleViewModel vm;

		public StudentScheduleCardView(System.Collections.Generic.List<CardStudentSchedule> schedules, StudentSummaryCard card)
		{
			InitializeComponent ();
			vm = new CardStudentScheduleViewModel (schedules, card);
			this.BindingContext = vm;
		}

		void SelectedIndexChanged (object sender, SelectedTabIndexEventArgs e)
		{
			// Copies the newly selected tab index into the view model that serves as this view's
			// binding context.
			vm.SelectedTab = e.SelectedTabIndex;
		}
	}
}
