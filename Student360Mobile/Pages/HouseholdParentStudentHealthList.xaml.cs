/*
 * Loads the health and medical update data for the parent's students and shows it as a tappable
 * list. Each time the page appears it subscribes to the "NOTC" message, which shows an alert. It
 * then fetches the data under a loading indicator, copies each student's SchoolEnroll from
 * Globals.StudentList and stores the result in Globals.MedicalData. It binds only the viewable
 * records. Tapping a record opens HouseholdParentStudentHealthUpdate modally.
 */
using System;
using System.Linq;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Student360Mobile.Models;
using Xamarin.Forms;

using Student360Mobile.Resx;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Student360Mobile.Pages
{
    public partial class HouseholdParentStudentHealthList : ContentPage
	{
        public ParentPortalDataUpdateHealthMedicalDTO pageData { get; set; }

        public HouseholdParentStudentHealthList ()
		{
			InitializeComponent ();

            Title = AppResources.HealthMedical;
		}

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Paired with the Unsubscribe in OnDisappearing, so the alert handler is registered
            // only while the page is shown.
            MessagingCenter.Subscribe<Services.VelneVoService>(this, "NOTC",
            (sender) => {
                DisplayAlert(AppResources.NOTC, AppResources.NOTCMessage, "OK");
            });
            await MakePage();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<Services.VelneVoService>(this, "NOTC");
        }

        async Task MakePage()
        {
            // The finally block hides the indicator even when loading throws. Errors are only
            // traced, so a failed load leaves the list unchanged.
            UserDialogs.Instance.ShowLoading();
            try
            {
                await bindDataToPage();
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }
            finally
            {
                UserDialogs.Instance.HideLoading();
            }
        }

        async Task bindDataToPage()
        {
            var MedicalDataTask = Globals.SisService.GetParentPortalDataUpdateHealthMedical();
            await Task.WhenAll(MedicalDataTask);

            pageData = await MedicalDataTask;

            foreach (var item in pageData.ParentPortalDataUpdateStudentsHealthMedical)
            {
                // When no student matches, FirstOrDefault returns null and reading SchoolEnroll
                // throws. The catch is inside the loop, so only that record keeps its current
                // SchoolEnroll and the rest are still filled.
                try { item.SchoolEnroll = Globals.StudentList.Where(o => o.Id == item.StudentId).FirstOrDefault().SchoolEnroll; } catch (Exception ex) { Utilities.DebugTrace(ex.Message); }

            }

            Globals.MedicalData = pageData;

            // Records whose ParentHasViewPermission is false stay in Globals.MedicalData but are
            // not listed.
            MedicalStudentList.ItemsSource = Globals.MedicalData.ParentPortalDataUpdateStudentsHealthMedical.Where(o => o.ParentHasViewPermission == true);
        }

        async void OnStudentInfoListTapped(object sender, ItemTappedEventArgs e)
        {
            var item = e.Item as ParentPortalDataUpdateStudentsHealthMedicalDTO;

            await Navigation.PushModalAsync(new HouseholdParentStudentHealthUpdate(item));

        }
    }
}
