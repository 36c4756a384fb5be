/*
 * Loads student details from Globals.SisService into Details, whose setter raises PropertyChanged
 * so the bound page refreshes. OnContactTapped opens a StudentDetailsContactInfoPage for the
 * tapped contact through PageService, and GetData shows the loading indicator around the service
 * call.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Student360Mobile.Models;
using Student360Mobile.Pages;
using Student360Mobile.Services;
using Xamarin.Forms;

namespace Student360Mobile.ViewModels
{
    /// <summary>
    /// View model for the student details page: the selected student's details and contacts.
    /// </summary>
    public class StudentDetailsViewModel : INotifyPropertyChanged
    {
        readonly PageService pageService = new PageService();
        StudentDetails details = new StudentDetails();

        public StudentDetails Details { get => details; set { details = value; OnPropertyChanged(nameof(Details)); } }

        public string VisibleMetarialIcon => "\ue8f4";
        public string NotVisibleMetarialIcon => "\ue8f5";

        /// <summary>
        /// True only for staff users of a V10 district; it is computed on each read and never
        /// announced through PropertyChanged.
        /// </summary>
        public bool IsV10Staff => Globals.DistrictLogin.V10 && Globals.User.UserType == UserType.Staff;

        public ICommand OnContactTapped { get; }

        public StudentDetailsViewModel()
        {
            // Built once here so bindings keep one command; the tapped contact arrives as the
            // command parameter.
            OnContactTapped = new Command<StudentDetailsParentContact>(async contact => await pageService.PushAsync(new StudentDetailsContactInfoPage(contact)));
        }

        public async Task GetData()
        {
            pageService.ShowLoading();
            Details = await Globals.SisService.GetStudentDetails();
            pageService.HideLoading();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
