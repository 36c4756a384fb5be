/*
 * Shows announcements for a student summary card by wrapping the given list and card in a view
 * model used as its binding context.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Student360Mobile.Models;
using Student360Mobile.ViewModels;

namespace Student360Mobile.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AnnouncementsCardView : ContentView
    {
        public AnnouncementsCardView(List<CardAnnouncement> announcements, StudentSummaryCard card)
		{
            InitializeComponent();
            // Set after InitializeComponent so the bindings declared in XAML already exist and
            // pick up this view model.
            BindingContext = new CardAnnouncementsViewModel(announcements, card);
        }
	}
}
