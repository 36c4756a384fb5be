/*
 * Builds the list of schools a staff user can pick for the selected year. The constructor copies
 * the globally selected student. GetSchools wraps GetSchoolListForStaff in a loading indicator.
 * That method fetches the user's school-year records, keeps one School per school id whose year
 * matches Globals.SelectedYear, and sorts the result. Schools raises no change notification, so a
 * bound view does not see the new list unless it reads Schools again after GetSchools completes.
 */
using Acr.UserDialogs;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Student360Mobile.Models;

namespace Student360Mobile.ViewModels
{
    public class SelectSchoolViewModel : INotifyPropertyChanged
    {
        private Models.Student student;

        public SelectSchoolViewModel()
        {
            Student = Globals.SelectedStudent;
        }

        public Models.Student Student
        {
            get => student;
            set
            {
                student = value;
                OnPropertyChanged(nameof(Student));
            }
        }

        public List<School> Schools { get; set; }

        public async Task GetSchools()
        {
            UserDialogs.Instance.ShowLoading();

            await GetSchoolListForStaff();
            

            UserDialogs.Instance.HideLoading();
        }

        /// <summary>
        /// A record matches when either its year description or its year id equals the selected
        /// year's.
        /// </summary>
        private async Task GetSchoolListForStaff()
        {
            var staffSchools = await Globals.SisService.GetUserSchoolYear();
            var schoolIds = new List<int>();
            Schools = new List<School>();

            foreach (var staffSchool in staffSchools)
            {
                // An id is recorded only when its record matches the year, so a record from
                // another year does not block a later matching record for the same school.
                if (!schoolIds.Contains(staffSchool.SchoolId))
                {
                    if (staffSchool.YearDescription == Globals.SelectedYear.Description ||
                        staffSchool.YearId == Globals.SelectedYear.Id)
                    {
                        schoolIds.Add(staffSchool.SchoolId);
                        var school = new School();
                        school.Description = staffSchool.SchoolName;
                        school.SchoolID = staffSchool.SchoolId;
                        Schools.Add(school);
                    }
                }
            }

            // Sorts by name from Z to A; for example, "West High" comes before "East Middle".
            Schools = Schools.OrderByDescending(y => y.Description).ToList();
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
