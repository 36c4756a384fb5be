/*
 * Lists the household's students that the parent may view and lets the parent start adding a new
 * student through online registration. Each time the page appears it re-subscribes to an alert
 * sent through MessagingCenter, shows a loading overlay, fetches the family's student update data
 * and filters the shared student list down to active enrollments with view permission. Tapping a
 * row opens a modal update page for that student. The add button picks a registration year by one
 * of two service paths, chosen by Globals.DistrictLogin.V10, then fills shared Globals fields
 * before pushing the matching registration page.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using Acr.UserDialogs;
using Xamarin.Forms;
using Student360Mobile.Models;
using Student360Mobile.Services;

namespace Student360Mobile.Pages
{
	public partial class HouseholdParentsStudentInfoList
	{
		public ParentPortalDataUpdateHouseholdParentsDTO pageData { get; set; }

		/// <summary>
		/// The add button stays visible until bindDataToPage applies the server's
		/// AllowUserToAddStudent flag.
		/// </summary>
		public HouseholdParentsStudentInfoList()
		{
			InitializeComponent();


            Title = Resx.AppResources.StudentInformation;
            AddContact.Text = "Add Student";


		}

		/// <summary>
		/// Set when Globals.NavigationCode is non-zero during a bind; nothing in this class clears
		/// it, so once true the custom header is rebuilt on every later appearance.
		/// </summary>
		private bool showBackHeader;

		protected override async void OnAppearing()
		{
			base.OnAppearing();

            // Unsubscribing first keeps repeated appearances from registering the handler twice,
            // which would show the alert once per registration.
            MessagingCenter.Unsubscribe<VelneVoService>(this, "NOTC");
            MessagingCenter.Subscribe<VelneVoService>(this, "NOTC", (sender) =>
            {
                DisplayAlert(Resx.AppResources.NOTC, Resx.AppResources.NOTCMessage, "OK");
            });

            await MakePage();
		}

		/// <summary>
		/// Dropping the subscription stops the alert from showing while the page is off screen.
		/// </summary>
		protected override void OnDisappearing()
		{
			MessagingCenter.Unsubscribe<VelneVoService>(this, "NOTC");
			base.OnDisappearing();
		}

		/// <summary>
		/// If bindDataToPage throws, HideLoading is not reached and the overlay stays up.
		/// </summary>
		private async Task MakePage()
		{
            UserDialogs.Instance.ShowLoading();
            // Globals.SelectedYear must already be set, or reading Description throws.
            YearLabel.Text = Resx.AppResources.AcademicYear + " " + Globals.SelectedYear.Description;

            await bindDataToPage();

            UserDialogs.Instance.HideLoading();
		}


		private async Task bindDataToPage()
		{

            // Removes a header added on an earlier appearance before possibly adding it again.
            mainStack.Children.Clear();


            if (Globals.NavigationCode != 0)
                showBackHeader = true;

            if (showBackHeader)
            {
                // Resets the shared code so it is consumed once, while showBackHeader keeps the
                // header for this page.
                Globals.NavigationCode = 0;

                var backTap = new TapGestureRecognizer();
                backTap.Tapped += (s, e) =>
                {
                    // Tapping the back icon replaces the whole application root instead of popping
                    // the navigation stack.
                    Application.Current.MainPage = new StudentMasterDetailPage();
                };

                var MainStackDashboard = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Start,
                    BackgroundColor = IxroliaColors.IxroliaBlue,
                    HeightRequest = 57,
                    Orientation = StackOrientation.Horizontal,
                    Children = {
                        new Label {Text = "\uE5C4", Style = (Style)Application.Current.Resources["MetarialIconBig"],
                            TextColor = Color.WhiteSmoke,
                            HorizontalOptions = LayoutOptions.Start,
                            VerticalOptions = LayoutOptions.Center,
                            GestureRecognizers = {
                                backTap
                            }
                        },

                        new Label {Text = Resx.AppResources.StudentInformation, Style = (Style)Application.Current.Resources["pageHeaderLabel"],
                            Margin = new Thickness(20, 0, 0,0),
                            TextColor = Color.White, HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Center}
                    }
                };

                mainStack.Children.Add(MainStackDashboard);
            }

            
            var StudentInfoTask = Globals.SisService.GetParentPortalDataUpdateStudent(Globals.FamilyIdUHD);

            // Awaiting a one-element WhenAll is the same as awaiting the task itself, so the next
            // await returns at once.
            await Task.WhenAll(new Task<ParentPortalDataUpdateStudentDTO>[] { StudentInfoTask });
 
            // Stored globally; AddContat_Clicked later reads ORActivatedForGradeLevels from it.
            Globals.StudentInfo = await StudentInfoTask;
            AddContact.IsVisible = Globals.StudentInfo.AllowUserToAddStudent;

            // Worked case: details for students 5 (permission true) and 7 (false) give [5]. Only a
            // student with Id 5 and an active current enrollment is then listed; students with no
            // enrollment are dropped.
            var ParentHasPermissionStudent = Globals.StudentInfo.ParentPortalDataUpdateStudentDetail.Where(o => o.ParentHasViewPermission == true).Select(o => o.StudentId).ToList();
            StudentInfoList.ItemsSource = Globals.StudentList.Where(o => o.CurrentEnrollment != null && o.CurrentEnrollment.IsActive == true &&
                                                                         ParentHasPermissionStudent.Contains(o.Id)).ToList();

            
            // Clears the selection so the last tapped row does not stay highlighted when the page
            // is shown again.
            StudentInfoList.SelectedItem = null;

		}

        /// <summary>
        /// Items are cast to Student, and the update page gets the Id and "FirstName LastName".
        /// </summary>
        async void OnStudentInfoListTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
            {
                return;
            }
            else
            {
                await Navigation.PushModalAsync(new HouseholdParentsStudentInfoUpdate((e.Item as Student).Id, (e.Item as Student).FirstName + " " + (e.Item as Student).LastName));
            }
        }

        /// <summary>
        /// Navigation happens only when success is true and selectedYear has an Id above zero.
        /// Cancelling a dialog leaves selectedYear as a new Year whose Id is the default, so
        /// nothing opens.
        /// </summary>
        async void AddContat_Clicked(object sender, EventArgs e)
        {

            var success = false;
            var selectedYear = new Year();

            if (Globals.DistrictLogin.V10)
            {
                //For V10.2 -- select data from webservice GetORYears below:
                var ORYearsTask = Globals.SisService.GetORYears(0, 0, false);

                await Task.WhenAll(new Task<List<Year>>[] { ORYearsTask });

                var ORYears = await ORYearsTask;
                


                // The branch depends on the year count, and no branch handles zero years, which
                // leaves success false.
                if (Globals.DistrictLogin.V10 == true && ORYears.Count > 1)
                {
                    var YearDescriptions = new List<string>();
                    foreach (var v in ORYears)
                    {
                        var prefix = "";
                        // Only statuses 1 and 2 get a prefix. For example, status 2 with
                        // identifier X is shown as "The upcoming school year X".
                        if (v.Status == 1) prefix = "The current school year ";
                        if (v.Status == 2) prefix = "The upcoming school year ";
                        YearDescriptions.Add(prefix + v.AYIdentifier);
                    }
                    var yearChoice = await DisplayActionSheet("For which year do you want to register students?", "Cancel", null, YearDescriptions.ToArray()).ConfigureAwait(true);

                    //strip prefix from selection if user selects in OR
                    if (yearChoice != null && yearChoice.Length > 0)
                    {
                        // Stripping both prefixes turns the chosen label back into an AYIdentifier
                        // for matching. "Cancel" matches no year, so success stays false.
                        yearChoice = yearChoice.Replace("The current school year ", "").Replace("The upcoming school year ", "");
                    }

                    if (ORYears.Where(o => o.AYIdentifier == yearChoice).Any())
                    {
                        selectedYear = ORYears.Where(o => o.AYIdentifier == yearChoice).FirstOrDefault();
                        success = true;
                    }
                }
                else if (Globals.DistrictLogin.V10 == true && ORYears.Count == 1)
                {
                    var message = "";
                    selectedYear = ORYears.FirstOrDefault();
                    // Per the inline notes, status 1 is current, 3 prior and 2 upcoming. Any other
                    // status leaves the message empty, yet success is still set.
                    if (selectedYear.Status == 1) //current year
                        message = "Students registered using this process will be registered in the school year currently in progress: " + selectedYear.Description + ".";
                    else if (selectedYear.Status == 3) //prior to current year
                        message = "Students registered using this process will be registered in the " + selectedYear.Description + " school year, which begins on " + selectedYear.ORStartDate.ToString("MM/dd/yy") + ".";
                    else if (selectedYear.Status == 2) //next year
                        message = "Students registered using this process will be registered in the upcoming " + selectedYear.Description + " school year, which begins on " + selectedYear.ORStartDate.ToString("MM/dd/yy") + ".";

                    await DisplayAlert("Add New Student", message, "OK");
                    success = true;
                }
            }
                //For V9.1 -- select data from webservice GetOnlineRegistrationYears below:
            else if (Globals.DistrictLogin.V10 == false)
            {
                var ORYearsTask = Globals.SisService.GetOnlineRegistrationYears(true);

                await Task.WhenAll(new Task<List<Year>>[] { ORYearsTask });	 

                var ORYears = await ORYearsTask;
                
                string selectYearMessage = "";
                if (ORYears.Count() > 1)
                {
                    selectYearMessage = "In which year do you want to add this student\n";
                    var YearDescriptions = new List<string>();
                    foreach (var v in ORYears)
                    {
                        var value = v.Description;
                        // Years with status above 1 get " which begins on " plus StartDate in
                        // MM/dd/yy format.
                        if (v.Status > 1)
                            value = value + " which begins on " + v.StartDate.ToString("MM/dd/yy");
                        YearDescriptions.Add(value);
                    }

                    var yearChoice = await DisplayActionSheet("For which year do you want to register students?", "Cancel", null, YearDescriptions.ToArray()).ConfigureAwait(true);

                    //strip suffix from selection
                    if (yearChoice != null && yearChoice.Contains("w"))
                    {
                        // Everything from the first 'w' on is dropped and the rest is trimmed. For
                        // example, "Spring Term which begins on ..." becomes "Spring Term" for
                        // matching against Description.
                        yearChoice = yearChoice.Split('w')[0].Trim();
                    }

                    if (yearChoice != null && ORYears.Where(o => o.Description == yearChoice).Any())
                        selectedYear = ORYears.Where(o => o.Description == yearChoice).FirstOrDefault();
                    
                }
                else if (ORYears.Count() == 1)
                    selectedYear = ORYears.FirstOrDefault();

                // Grade levels for the chosen year take precedence. The family-wide
                // ORActivatedForGradeLevels is shown only when the year returns none.
                if (selectedYear.Id > 0)
                {
                    var GradeLevelsForNewStudents = await Globals.SisService.GetORYearGradeLevels(selectedYear.Id);
                    selectYearMessage = "The new student will be added using the Online Registration screens\n";
                    if (!String.IsNullOrEmpty(Globals.StudentInfo.ORActivatedForGradeLevels) && String.IsNullOrEmpty(GradeLevelsForNewStudents))
                    {
                        selectYearMessage = selectYearMessage + "Currently students can be added only in grades " + Globals.StudentInfo.ORActivatedForGradeLevels;
                    }
                    else if (!String.IsNullOrEmpty(GradeLevelsForNewStudents))
                    {
                        selectYearMessage = selectYearMessage + "Currently students can be added only in grades " + GradeLevelsForNewStudents;
                    }

                    success = await DisplayAlert("Add New Student", selectYearMessage, "OK", "Cancel");
                }
            }
            

            if ((selectedYear != null && selectedYear.Id > 0) && success == true)
            {
                // Decrements a shared counter before either registration page opens.
                Globals.TempID--;

                // The V9 path loads families, family data fields, the user packet for the chosen
                // year and the user years into Globals before navigating.
                if (Globals.DistrictLogin.V10 == false)
                {
                    UserDialogs.Instance.ShowLoading();

                    var OnlineRegistrationFamiliesTask = Globals.SisService.GetOnlineRegistrationFamilies(true);

                    await Task.WhenAll(new Task<List<OnlineRegistrationFamilies>>[] { OnlineRegistrationFamiliesTask });

                    Globals.onlineRegistrationFamilies = await OnlineRegistrationFamiliesTask;

                    var FamilyDataFieldListTask = Globals.SisService.GetFamilyDataFields(true);
                    var UserPacketTask = Globals.SisService.GetOnlineRegistrationUserPacket("0", true, selectedYear.Id);

                    // GetUserYears runs alongside the other two calls but is not in the WhenAll;
                    // it is awaited on its own when assigned below.
                    var ORYearTask = Globals.SisService.GetUserYears();
                    await Task.WhenAll(new Task[] { UserPacketTask, FamilyDataFieldListTask });

                    Globals.FamilyDataFieldsList = await FamilyDataFieldListTask;
                    Globals.ORUserPackets = await UserPacketTask;
                    Globals.YearList = await ORYearTask;



                    // The packet must contain a form whose ScreenName is "Student Information",
                    // otherwise _form is null and reading its Id throws with the overlay still
                    // shown.
                    var _form = Globals.ORUserPackets.OnlineRegistrationForms.Where(O => O.ScreenName == "Student Information").FirstOrDefault();
                    Globals.ORCurrentWorkingFormId = _form.Id;
                    Globals.ORCurrentWorkingFormName = _form.ScreenName;

                    Globals.ORStudent = new OnlineRegistrationStudentDTO();
                    Globals.ORNewItem = false;
                    Globals.ORAddNewStudentFromUHD = true;
                    // The working sequence is one past that form's Sequence; for example, a form
                    // with Sequence 3 sets it to 4.
                    Globals.ORCurrentWorkingSeq = Globals.ORUserPackets.OnlineRegistrationForms.Where(o => o.Id == _form.Id && o.ScreenName == _form.ScreenName).FirstOrDefault().Sequence + 1;

                    UserDialogs.Instance.HideLoading();
                    await Navigation.PushModalAsync(new OnlineRegStudentInfoUpdate());
                }
                else
                {
                    // The V10 page gets its year through Globals rather than a constructor
                    // argument, so these assignments must come before the push.
                    Globals.ORAddNewStudentFromUHD = true;
                    Globals.ORAddNewStudentFromUHDYearV10 = selectedYear;

                    await Navigation.PushModalAsync(new OnlineRegStudentAddV10());

                }

            }
        }
	}
}
