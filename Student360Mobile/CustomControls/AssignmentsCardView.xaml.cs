/*
 * Builds a card view whose XAML bindings read from a view model that wraps the given assignments
 * and summary card.
 */
using Student360Mobile.Models;
using Student360Mobile.ViewModels;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.CustomControls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AssignmentsCardView : ContentView
	{
		public AssignmentsCardView(List<CardAssignment> assignments, StudentSummaryCard card)
		{
			InitializeComponent();
			// Set after InitializeComponent, so the elements loaded from XAML inherit this binding
			// context.
			BindingContext = new CardAssignmentsViewModel(assignments, card);
		}
	}
}
