/*
 * Shows one upcoming event on a modal page. The page title comes from the event, and the event
 * text is wrapped in an HTML document. The event then becomes the binding context for the XAML.
 */
using Student360Mobile.Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CardUpcomingEventDetailPage : ContentPage
    {
		public CardUpcomingEventDetailPage (CardUpcomingEvent cardUpcomingEvent)
		{
            InitializeComponent();
            Title = cardUpcomingEvent.EventTitle;
            // This changes the passed event object itself, so the caller's instance keeps the
            // wrapped HTML afterwards.
            cardUpcomingEvent.EventPlainText = $"<!DOCTYPE html><html><head><meta name=\"viewport\" content=\"width=device-width, initial-scale=1\"></head><body>{cardUpcomingEvent.EventPlainText}</body></html>";
            BindingContext = cardUpcomingEvent;
        }

        private void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            // Dismisses this page as a modal.
            Navigation.PopModalAsync();
        }
    }
}
