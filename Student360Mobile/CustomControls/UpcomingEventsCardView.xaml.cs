/*
 * Shows a card whose XAML bindings read from a CardUpcomingEventsViewModel built from the supplied
 * upcoming events and summary card.
 */
using System.Collections.Generic;
using Student360Mobile.Models;
using Student360Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpcomingEventsCardView : ContentView
    {
        public UpcomingEventsCardView(List<CardUpcomingEvent> cardUpcomingEvents, StudentSummaryCard card)
        {
            InitializeComponent();
            // The view model is assigned only after the XAML is loaded, and the view keeps no
            // other reference to the arguments.
            BindingContext = new CardUpcomingEventsViewModel(cardUpcomingEvents, card);
        }
    }
}
