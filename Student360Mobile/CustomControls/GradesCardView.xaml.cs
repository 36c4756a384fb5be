/*
 * Displays grades for a student summary card: the constructor wraps both inputs in a
 * CardGradesViewModel that the XAML bindings read.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Student360Mobile.Models;
using Student360Mobile.ViewModels;


namespace Student360Mobile.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GradesCardView : ContentView
    {
        CardGradesViewModel vm;

        public GradesCardView(List<CardGrade> grades, StudentSummaryCard card)
        {
            InitializeComponent();

            vm = new CardGradesViewModel(grades, card);
            // Bindings declared in the XAML resolve against this view model.
            BindingContext = vm;
        }

	}
}
