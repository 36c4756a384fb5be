/*
 * Shows the links returned by the SIS service for a student, sorted by Sequence, and opens a
 * tapped link with the device launcher. While the page is visible it listens for the "NOTC"
 * message from VelneVoService and shows an alert. It stops listening when the page disappears.
 * Staff pages reload on every appearance. Other pages reload only when no student is selected or
 * the selected student has changed since the last appearance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Student360Mobile.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExternalLinks : ContentPage
    {
        /// <summary>
        /// Id of the student whose links were last shown. Zero means none, so the first appearance
        /// with a selected student always loads.
        /// </summary>
        int _oldStuId;
        bool _isStaff;
        List<ParentStudentLinksDTO> pageData;

        public ExternalLinks() : this(false) { }

        public ExternalLinks(bool isStaff = false)
        {
            InitializeComponent();
            Title = Resx.AppResources.ExternalLinks;
            _isStaff = isStaff;
            _oldStuId = 0;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            //Create an anonymous event handling delegate to display an alert notifying the user of SIS NOTC
            MessagingCenter.Subscribe<Services.VelneVoService>(this, "NOTC", (sender) =>
            {
                DisplayAlert(Resx.AppResources.NOTC, Resx.AppResources.NOTCMessage, "OK");
            });

            if (_isStaff)
                await MakePage(); //refresh the user context
            else
            {
                // For example, if _oldStuId is 0 and the selected student has Id 5, the page
                // reloads and stores 5. A later appearance with student 5 skips the reload.
                if (Globals.SelectedStudent == null || Globals.SelectedStudent.Id != _oldStuId)
                    await MakePage(); //refresh the page

                _oldStuId = Globals.SelectedStudent?.Id ?? 0; //remember in case they change in the burger
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<Services.VelneVoService>(this, "NOTC");
        }

        async Task MakePage()
        {
            UserDialogs.Instance.ShowLoading();
            await bindDataToPage();
            UserDialogs.Instance.HideLoading();
        }
        async Task bindDataToPage()
        {
            int studentId = 0;
            // Uses the selected student if its Id is positive, otherwise the first student in
            // StudentList, otherwise 0.
            if (Globals.SelectedStudent != null && Globals.SelectedStudent.Id > 0)
                studentId = Globals.SelectedStudent.Id;
            else if (Globals.StudentList != null && Globals.StudentList.Count > 0)
                studentId = Globals.StudentList[0].Id;

            //initialize api call tasks
            Task<List<ParentStudentLinksDTO>> getLinkTask = Globals.SisService.GetParentStudentLinks(studentId);

            await Task.WhenAll(getLinkTask); //queue all api tasks

            pageData = await getLinkTask;

            // Sorts the links by Sequence, ascending.
            LinksList.ItemsSource = (from o in pageData orderby o.Sequence select o).ToList();
            LinksList.SelectedItem = null;
        }

        async void OnLinksListTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;

            try
            {
                string url = (e.Item as ParentStudentLinksDTO).WebAddress;

                if (!url.ToLower().StartsWith("http://") && !url.ToLower().StartsWith("https://"))
                    url = "http://" + url;

                await Launcher.TryOpenAsync(new Uri(url));
            }
            catch (Exception ex)
            {
                // A malformed address makes new Uri throw. The error is only traced, and the user
                // sees nothing.
                Utilities.DebugTrace(ex.Message);
            }

            // Clears the selection highlight whether or not the launch succeeded.
            LinksList.SelectedItem = null;
        }
    }
}
