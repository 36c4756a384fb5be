/*
 * Prepares an upcoming-events card. The card's Disabled flag sets IsEnabled, a missing event list
 * becomes an empty one, and HasNoEvents records whether there is anything to show.
 * ViewUpcomingEventDetail opens a modal detail page for the event passed as its parameter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Student360Mobile.Models;
using Student360Mobile.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Student360Mobile.ViewModels
{
    public class CardUpcomingEventsViewModel : INotifyPropertyChanged
    {

        private List<CardUpcomingEvent> upcomingEvents;
        private bool isEnabled;
        private bool hasNoEvents;

        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                OnPropertyChanged();
            }
        }

        public List<CardUpcomingEvent> UpcomingEvents
        {
            get { return upcomingEvents; }
            set
            {
                upcomingEvents = value;
                OnPropertyChanged();
            }
        }

        public ICommand ViewUpcomingEventDetail { get; private set; }

        public bool HasNoEvents
        {
            get
            {
                return hasNoEvents;
            }
            set
            {
                hasNoEvents = value;
                OnPropertyChanged();
            }
        }

        public CardUpcomingEventsViewModel()
        {

        }

        public CardUpcomingEventsViewModel(List<CardUpcomingEvent> eventsParam, StudentSummaryCard cardParam)
        {
            // An exception is logged by its message through SaveErrorToDB and ends construction,
            // leaving the remaining properties at their defaults.
            try
            {
                if (cardParam != null)
                {
                    this.IsEnabled = !cardParam.Disabled;

                }
                else
                {
                    IsEnabled = false;
                }

                // A null list is replaced so bindings receive an empty list rather than null, and
                // HasNoEvents ends up true in both the null and the empty case.
                if (eventsParam != null)
                {
                    UpcomingEvents = eventsParam;
                    this.HasNoEvents = UpcomingEvents.Count == 0;
                }
                else
                {
                    UpcomingEvents = new List<CardUpcomingEvent>();
                    this.HasNoEvents = true;
                }

                // The command parameter is the tapped event. Its detail page is wrapped in a
                // NavigationPage so it gets its own navigation bar, then pushed modally on the
                // current main page without awaiting the push.
                this.ViewUpcomingEventDetail = new Command<CardUpcomingEvent>((CardUpcomingEvent sender) =>
                {
                    var navPage = Application.Current.MainPage.Navigation;
                    navPage.PushModalAsync(new NavigationPage(new CardUpcomingEventDetailPage(sender)));
                });

            }
            catch (Exception e)
            {
                Globals.SisService.SaveErrorToDB("CardUpcomingEventsViewModel", e.Message);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        void OnPropertyChanged([CallerMemberName] string propertyName = "") =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

    }
}
