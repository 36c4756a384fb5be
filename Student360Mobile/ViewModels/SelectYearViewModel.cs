/*
 * Loads the school years for the year picker and marks the globally selected year with the
 * highlight color. GetYears shows a loading indicator and branches on Globals.User.UserType: the
 * value 1 takes the staff path, and any other value takes the student path. Every assignment to
 * Years goes through a setter that re-sorts by StartDate, newest first, and raises a change.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Student360Mobile.Models;
using Xamarin.Forms;

namespace Student360Mobile.ViewModels
{
    public class SelectYearViewModel : INotifyPropertyChanged
    {
        private Models.Student student;
        private List<Year> years;

        public Models.Student Student
        {
            get => student;
            set
            {
                student = value;
                OnPropertyChanged(nameof(Student));
            }
        }

        public List<Year> Years
        {
            get => years;
            set
            {
                // OrderBy followed by Reverse gives newest StartDate first; years with equal
                // StartDate also end up in reverse of their input order. The setter stores a new
                // list, not the caller's.
                years = value.OrderBy(year => year.StartDate).ToList();
                years.Reverse();
                OnPropertyChanged(nameof(Years));
            }
        }

        public SelectYearViewModel()
        {
            Student = Globals.SelectedStudent;
        }

        public async Task GetYears()
        {
            UserDialogs.Instance.ShowLoading();
            
            if (Globals.User.UserType == 1)
            {
                await GetYearsForStaff();
            }
            else
            {
                await GetYearsForStudent();
            }

            UserDialogs.Instance.HideLoading();
        }

        private async Task GetYearsForStudent()
        {
            Years = await Globals.SisService.GetYears();

            // Color and Description are changed after the setter has already notified, which is
            // why Years is announced again below.
            foreach (var year in Years)
            {
                year.Color = year.Id == Globals.SelectedYear.Id ? IxroliaColors.SelectedMenuBackgroundColor : Color.Transparent;

                if (year.Disabled)
                {
                    // Years flagged Disabled keep their place but get this suffix on the shown
                    // name.
                    year.Description += " (Not enrolled)";
                }
            }

            OnPropertyChanged(nameof(Years));
        }

        private async Task GetYearsForStaff()
        {
            var staffSchoolYears = await Globals.SisService.GetUserSchoolYear();
            // Collects the distinct year ids across all of the staff's school-year records, so
            // each year is requested once.
            var yearIds = new List<int>();
            foreach (var staffYear in staffSchoolYears)
            {
                if (!yearIds.Contains(staffYear.YearId))
                {
                    yearIds.Add(staffYear.YearId);
                }
            }

            var years = await Globals.SisService.GetYearByIds(yearIds.ToArray());
            // The setter stores a new empty list; the Add calls below go straight into that stored
            // list without raising a change.
            Years = new List<Year>();

            foreach (var year in years)
            {
                // Drops years whose Description was already added, so only the first year returned
                // with a given name is kept.
                if (Years.FirstOrDefault(y => y.Description == year.Description)==null)
                {
                    year.Color = year.Id == Globals.SelectedYear.Id ? IxroliaColors.SelectedMenuBackgroundColor : Color.Transparent;
                    Years.Add(year);
                }
            }

            // This description order does not last, because the setter re-sorts by StartDate,
            // newest first, and then notifies.
            Years = Years.OrderByDescending(y => y.Description).ToList();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
