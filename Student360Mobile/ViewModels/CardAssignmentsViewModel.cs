/*
 * Turns a list of assignment rows and a summary card into bindable values for an assignments card:
 * counts of items due today and tomorrow, a missing count, visibility flags and a card color. The
 * constructor does all the work once, and each property setter raises PropertyChanged so a bound
 * view refreshes. The GoToAssignments command publishes a "GO" message through MessagingCenter
 * with this view model as sender, so navigation is left to whichever subscriber listens for that
 * sender type.
 */
using System.Linq;
using Student360Mobile.Models;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;
using System.Runtime.CompilerServices;

namespace Student360Mobile.ViewModels
{
    internal class CardAssignmentsViewModel : INotifyPropertyChanged
    { 
        List<CardAssignment> assignments;
        readonly StudentSummaryCard card;
        int dueTodayCount;
        int dueTomorrowCount;
        bool hideAssignments;
        int missingCount;
        bool showDetail;
        bool showSummary;
        bool isEnabled;
        Color color;
        public List<CardAssignment> Assignments
        {
            get { return assignments; }
            set
            {
                assignments = value;
                OnPropertyChanged(nameof(Assignments));
            }
        }
        public int DueTodayCount
        {
            get { return dueTodayCount; }
            set
            {
                dueTodayCount = value;
                OnPropertyChanged(nameof(DueTodayCount));
            }
        }
        public int DueTomorrowCount
        {
            get { return dueTomorrowCount; }
            set
            {
                dueTomorrowCount = value;
                OnPropertyChanged(nameof(DueTomorrowCount));
            }
        }
        public ICommand GoToAssignments { get; }

        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                OnPropertyChanged(nameof(IsEnabled));
            }
        }

        public bool HideAssignments
        {
            get { return hideAssignments; }
            set
            {
                hideAssignments = value;
                OnPropertyChanged(nameof(HideAssignments));
            }
        }

        public int MissingCount
        {
            get { return missingCount; }
            set
            {
                missingCount = value;
                OnPropertyChanged(nameof(MissingCount));
            }
        }

        public bool ShowDetail
        {
            get { return showDetail; }
            set
            {
                showDetail = value;
                OnPropertyChanged(nameof(ShowDetail));
            }
        }
        public bool ShowSummary
        {
            get { return showSummary; }
            set
            {
                showSummary = value;
                OnPropertyChanged(nameof(ShowSummary));
            }
        }
        public Color Color
        {
            get { return color; }
            set
            {
                color = value;
                OnPropertyChanged(nameof(Color));
            }
        }
        public CardAssignmentsViewModel() { }
        /// <summary>
        /// The steps run in order inside one try block. If any step throws, for example on a null
        /// card or a null list, the rest are skipped and the error text is saved through
        /// SisService. Properties not yet set keep their defaults of zero, false or null.
        /// </summary>
        public CardAssignmentsViewModel(List<CardAssignment> assignmentParam, StudentSummaryCard cardParam)
        {
            try
            {
                card = cardParam;
                if (assignmentParam != null)
                {
                    foreach (CardAssignment ca in assignmentParam)
                    {
                        // A row with an empty Due text gets its DueDate formatted as MM/dd/yy.
                        // This changes the caller's objects in place. A null Due is left as it is.
                        if (ca.Due == string.Empty)
                        {
                            ca.Due = ca.DueDate.ToString("MM/dd/yy");
                        }
                    }
                }
                Assignments = assignmentParam;
                // IsEnabled must be set before Color, which reads it; a disabled card is drawn in
                // gray.
                IsEnabled = !card.Disabled;
                
                Color = IsEnabled ? Color.FromHex("#00BCD4") : Color.Gray;
                GoToAssignments = new Command(() =>
                {
                    // This is checked when the command runs, not when it is built, so a later
                    // change to IsEnabled takes effect.
                    if (IsEnabled)
                    {
                        MessagingCenter.Send(this, "GO");
                    }
                });
                // Only exact Due texts count: for Due values Today, Today, Tomorrow and a
                // formatted date, DueTodayCount is 2 and DueTomorrowCount is 1.
                DueTodayCount = Assignments.Where(a => a.Due == "Today").Count();
                DueTomorrowCount = Assignments.Where(a => a.Due == "Tomorrow").Count();
                if (Assignments.Count > 0)
                {
                    // The missing count is read from the first row only; an empty list gives 0.
                    MissingCount = Assignments.FirstOrDefault().MissingCount;
                }
                else
                {
                    MissingCount = 0;
                }
                // Only a Display of exactly "Detail" shows the detail layout; any other value,
                // null included, shows the summary.
                ShowDetail = card.Display == "Detail";
                ShowSummary = !ShowDetail;
                HideAssignments = Assignments.Count == 0;
            }
            catch(Exception ex)
            {
                Globals.SisService.SaveErrorToDB("CardAssignmentsViewModel", ex.Message);
            }
        }
        public new event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
