/*
 * Shows a card's attendance by binding the compiled XAML view to a view model built from the given
 * attendance list and card.
 */
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Student360Mobile.Models;
using Student360Mobile.ViewModels;

namespace Student360Mobile.CustomControls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AttendanceCardView : ContentView
	{
        public AttendanceCardView(List<CardAttendance> attendance, StudentSummaryCard card)
		{
			InitializeComponent ();
            // Set after InitializeComponent so the bindings it creates resolve against this view
            // model.
            BindingContext = new CardAttendanceViewModel(attendance, card);
        }
	}
}
