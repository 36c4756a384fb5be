/*
 * Shows a card of assigned portal links for a student summary card, with a view model built from
 * both as the binding context.
 */
using System.Collections.Generic;
using Student360Mobile.ViewModels;
using Xamarin.Forms.Xaml;
using Student360Mobile.Models;

namespace Student360Mobile.CustomControls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DistrictDefinedLinksCardView : Xamarin.Forms.ContentView
	{
		public DistrictDefinedLinksCardView (List<AssignedPortal> links, StudentSummaryCard card)
		{
			InitializeComponent ();
			vm = new CardDistrictDefinedLinksViewModel (links, card);
			// Set after InitializeComponent so the bindings built from the XAML pick up this view
			// model.
			BindingContext = vm;
		}
	}
}
