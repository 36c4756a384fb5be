using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Student360Mobile.Helpers;
using Student360Mobile.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Settings = Student360Mobile.Core.Settings;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Pages/StudentDetailsPage.xaml")]
    public partial class StudentDetailsPage : ContentPage
    {
        public StudentDetailsPage()
        {
            InitializeComponent();
            LoadStudent();

#if DEBUG
            testBtn.IsVisible = true;
#else
                testBtn.IsVisible = false;
#endif
        }

        private void LoadStudent()
        {
            if (Settings.IsLoggedInJWT != "true")
            {
                return;
            }
            var task = Task.Factory.StartNew(() => {
                DoAction();
            });
        }

        public void DoAction()
        {
            var bgw = new System.ComponentModel.BackgroundWorker();
            object[] parentValues = null;

            bgw.DoWork += (sender, e) =>
            {
                var huddles = App.Database.GetHuddles();
                var huddle = huddles.FirstOrDefault(i => i.IsPrimary) ?? huddles.FirstOrDefault();
                if (huddle != null)
                {
                    parentValues = new object[4];
                    parentValues[0] = Settings.UserName;
                    parentValues[1] = huddle.BaseUrl;
                    parentValues[2] = huddle.BuildingId;
                    parentValues[3] = huddle.DistrictId;
                }
            };

            bgw.RunWorkerCompleted += (sender, e) =>
            {
                if (parentValues == null)
                {
                    return;
                }

                var huddles = App.Database.GetHuddles();
                var huddle = huddles.FirstOrDefault(i => i.IsPrimary) ?? huddles.FirstOrDefault();
                if (huddle == null)
                {
                    return;
                }

                Device.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {

                    using (var client = new HttpClient())
                    {
                        client.Timeout = TimeSpan.FromMinutes(3);
                        client.MaxResponseContentBufferSize = Constants.MAX_BUFFER;
                        string strURL = (string)parentValues[1] + "/api/v1/students?$expand=guardians,schedule,picture,languages,statistics,races,flags&$skip=0&$limit=1000&calculateTotal=true&codesToTranslate=true&userViewAssignments.person.personID=" + (string)parentValues[0] + "&format=json";

                        var resultApp = await client.GetAsync(strURL);
                        if (!resultApp.IsSuccessStatusCode)
                        {
                            return;
                        }

                        var contentApp = await resultApp.Content.ReadAsStringAsync();
                        var schoolsApp = JsonConvert.DeserializeObject<StudentsData>(contentApp);

                        testLbl.Text = "Student Found: " + schoolsApp.DataList.Count;

                        var klist = schoolsApp.DataList.GetRange(0, schoolsApp.DataList.Count);

                        App.Database.SaveStudents(klist);

                        App.StudentAssigned = App.Database.GetStudentAssociated(true);

                        if (App.StudentAssigned.Count > 0)
                        {
                            App.HuddleAssigned = App.Database.GetHuddles().Where(i => i.IsPrimary).FirstOrDefault();

                            MessagingCenter.Send(App.Instance, "HuddleCreated");
                        }

                    }
                    }
                    catch (Exception)
                    {
                    }

                });

            };

            bgw.RunWorkerAsync();
        }

        async void OnButtonClicked(object sender, EventArgs args)
        {
            UserDialogs.Instance.ShowLoading("Loading student data...");
            var bgw = new System.ComponentModel.BackgroundWorker();
            object[] parentValues = null;

            bgw.DoWork += (workerSender, workArgs) =>
            {
                var huddles = App.Database.GetHuddles();
                var huddle = huddles.FirstOrDefault(i => i.IsPrimary) ?? huddles.FirstOrDefault();
                if (huddle != null)
                {
                    parentValues = new object[4];
                    parentValues[0] = Settings.UserName;
                    parentValues[1] = huddle.BaseUrl;
                    parentValues[2] = huddle.BuildingId;
                    parentValues[3] = huddle.DistrictId;
                }
            };

            bgw.RunWorkerCompleted += (workerSender, completedArgs) =>
            {
                if (parentValues == null)
                {
                    UserDialogs.Instance.HideLoading();
                    return;
                }

                var huddles = App.Database.GetHuddles();
                var huddle = huddles.FirstOrDefault(i => i.IsPrimary) ?? huddles.FirstOrDefault();
                if (huddle == null)
                {
                    UserDialogs.Instance.HideLoading();
                    return;
                }

                Device.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {

                    using (var client = new HttpClient())
                    {
                        client.Timeout = TimeSpan.FromMinutes(3);
                        client.MaxResponseContentBufferSize = Constants.MAX_BUFFER;
                        string strURL = (string)parentValues[1] + "/api/v1/students?$expand=guardians,schedule,picture,languages,statistics,races,flags&$skip=0&$limit=1000&calculateTotal=true&codesToTranslate=true&userViewAssignments.person.personID=" + (string)parentValues[0] + "&format=json";

                        var resultApp = await client.GetAsync(strURL);
                        if (!resultApp.IsSuccessStatusCode)
                        {
                            testLbl.Text = "Error !!!";
                            UserDialogs.Instance.HideLoading();
                            return;
                        }

                        var contentApp = await resultApp.Content.ReadAsStringAsync();
                        var schoolsApp = JsonConvert.DeserializeObject<StudentsData>(contentApp);

                        testLbl.Text = "Student Found: " + schoolsApp.DataList.Count;

                        var klist = schoolsApp.DataList.GetRange(0, schoolsApp.DataList.Count);

                        App.Database.SaveStudents(klist);

                        App.StudentAssigned = App.Database.GetStudentAssociated(true);

                        if (App.StudentAssigned.Count > 0)
                        {
                            App.HuddleAssigned = App.Database.GetHuddles().Where(i => i.IsPrimary).FirstOrDefault();

                            MessagingCenter.Send(App.Instance, "HuddleCreated");
                        }

                        UserDialogs.Instance.HideLoading();

                    }
                    }
                    catch (Exception)
                    {
                        testLbl.Text = "Error !!!";
                        UserDialogs.Instance.HideLoading();
                    }


                });

            };

            bgw.RunWorkerAsync();
        }
    }
}
