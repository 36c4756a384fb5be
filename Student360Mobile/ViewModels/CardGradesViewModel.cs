/*
 * Prepares a grades card from a list of course grades: the grade list, the term name of its first
 * entry, a has-grades flag and the card color. GoToGrades sends a plain "GO" message through
 * MessagingCenter, while GoToAssignments sends "GO" with a course-and-section string. Because
 * MessagingCenter also keys on the argument type, subscribers can tell the two messages apart.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Student360Mobile.Models;
using Xamarin.Forms;

namespace Student360Mobile.ViewModels
{
    public class CardGradesViewModel : INotifyPropertyChanged
    {
        string cardDisplay;
        List<CardGrade> grades;
        bool isEnabled;
        bool hasGrades;
        Color color;
        public string CardDisplay
        {
            get { return cardDisplay; }
            set
            {
                cardDisplay = value;
                OnPropertyChanged(nameof(CardDisplay));
            }
        }
        public ICommand GoToGrades { get; }
        public ICommand GoToAssignments { get; }

        public List<CardGrade> Grades
        {
            get { return grades; }
            set
            {
                grades = value;
                OnPropertyChanged(nameof(Grades));
            }
        }

        public bool HasGrades
        {
            get { return hasGrades; }
            set
            {
                hasGrades = value;
                OnPropertyChanged(nameof(HasGrades));
            }
        }

        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                OnPropertyChanged(nameof(IsEnabled));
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

        public CardGradesViewModel() { }
        /// <summary>
        /// A null list or card throws inside the try block. The message is saved through SisService
        /// and later steps are skipped.
        /// </summary>
        public CardGradesViewModel(List<CardGrade> cardGrades, StudentSummaryCard card)
        {
            try
            {
                foreach(CardGrade grade in cardGrades)
                {
                    // Grades with attached standards show the word Standards and an empty status;
                    // the items of the caller's list are changed in place.
                    if(grade.HasAttachedStandards)
                    {
                        grade.Grade = "Standards";
                        grade.GradeStatus = string.Empty;
                    }
                }
                
                Grades = cardGrades;
                GoToGrades = new Command(() =>
                {
                    OpenGradesPage();
                });
                // The command parameter must be an int section ID.
                GoToAssignments = new Command<int>((int SectionID) =>
                {
                    OpenAssignments(SectionID);
                });
                // An empty list leaves CardDisplay null.
                CardDisplay = cardGrades.FirstOrDefault()?.TermName;
                HasGrades = Grades.Count > 0;
                IsEnabled = !card.Disabled;
                Color = IsEnabled ? Color.FromHex("#3F51B5") : Color.Gray;
            }
            catch(Exception ex)
            {
                Globals.SisService.SaveErrorToDB("CardGradesViewModel", ex.Message);
            }
        }

        void OpenGradesPage()
        {
            MessagingCenter.Send(this, "GO");
        }

        /// <summary>
        /// Uses the course name of the first grade with this section: for course Algebra and
        /// section 512 the argument is "Algebra:512". The section is expected to be in Grades,
        /// since the lookup result is dereferenced directly.
        /// </summary>
        void OpenAssignments(int SectionID)
        {
            Utilities.DebugTrace($"Going to assignments for {SectionID}");
            var CourseName = Grades.Where(o => o.SectionID == SectionID).FirstOrDefault().CourseName;
            MessagingCenter.Send(this, "GO", $"{CourseName}:{SectionID}");
        }
        public new event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged(string propName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }
    }
}
