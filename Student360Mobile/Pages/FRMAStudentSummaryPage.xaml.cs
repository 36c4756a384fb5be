/*
 * Runs the free/reduced meal summary page for a household. It settles which family is shown, loads
 * years, applications and student lunch statuses into the controls built by InitializeComponent,
 * and routes footer and list taps to start, edit, view or delete actions. The constructor may
 * start a household lookup, which OnAppearing awaits before CheckFamily, so Globals.FRMAFamily is
 * set or a family picker has been pushed before anything loads. CheckFamily calls MakePage, which
 * runs getYears, getApplications and getStudents in turn. The fields these fill (frmaYears,
 * familyApps, data) are read later by the tap handlers. Year and family changes arrive through
 * MessagingCenter and re-run CheckFamily.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Student360Mobile.Enumerations;
using Student360Mobile.Models;
using Student360Mobile.Resx;
using Student360Mobile.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
namespace Student360Mobile.Pages
{
    public partial class FRMAStudentSummaryPage : ContentPage
    {
        /// <summary>
        /// Handed unchanged to FRMACustomForm for each new application; this file never adds
        /// entries to it.
        /// </summary>
        private List<FreeReducedMealAppChild> unenrolledChildren = new List<FreeReducedMealAppChild>();
        /// <summary>
        /// Years the portal allows for this area, filtered from Globals.YearList by getYears;
        /// distinct from frmaYears, which lists the household's own years.
        /// </summary>
        private List<Year> FRMAYears;
        private bool Redirecting;
        /// <summary>
        /// Statuses of the visible students, rebuilt by getStudents; the start-new handler reads it
        /// to spot direct certification.
        /// </summary>
        private List<FreeReducedMealAppStudentLunchStatus> data;
        /// <summary>
        /// Household applications from the latest getApplications call; getUnSubmittedApps looks
        /// only at the newest of them.
        /// </summary>
        private List<FreeReducedMealApp> familyApps;
        /// <summary>
        /// True while OnAppearing loads data; the start-new tap returns at once while it is set.
        /// </summary>
        private bool isBusy = false;
        /// <summary>
        /// Set by ShowYearSelector after a year switch so the next OnAppearing tells the user which
        /// year is now shown.
        /// </summary>
        private bool displayYearChangePopup = false;
        /// <summary>
        /// Years the household's students belong to; they drive the footer's enabled state and the
        /// choices offered in ShowYearSelector.
        /// </summary>
        private List<Year> frmaYears = new List<Year>();
        private FreeReducedMealApp applicationNew;
        /// <summary>
        /// Household lookup started by the constructor. Awaiting the finished task on later
        /// appearances returns its stored result without a new lookup.
        /// </summary>
        private Task<bool> householdCheck;

        public FRMAStudentSummaryPage(FreeReducedMealAppFamilies selectedFamily)
        {
            // Builds the controls first, because every later step writes to those fields.
            InitializeComponent();

            // With no family given, the page finds one itself; the task is stored rather than
            // awaited because a constructor cannot await.
            if (selectedFamily == null)
            {
                householdCheck = CheckAndSelectMultipleHousehold();
            }
            AddNewMetarialIcon.Text = "\ue145";
            displayYearChangePopup = false;
        }

        private async Task<List<FreeReducedMealAppFamilies>> GetFRMAFamies()
        {
            List<FreeReducedMealAppFamilies> families = new List<FreeReducedMealAppFamilies>();

            families = await Globals.SisService.GetFrmaFamilies(Globals.SelectedYear.Id);
            return families;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Subscribed on each appearance and removed in OnDisappearing, so this alert only
            // shows while the page is on screen.
            MessagingCenter.Subscribe<VelneVoService>(this, "NOTC", (sender) =>
            {
                DisplayAlert(AppResources.NOTC, AppResources.NOTCMessage, "OK");
            });
            if (displayYearChangePopup)
            {
                // The flag is cleared before the alert so that a later appearance does not repeat
                // it.
                displayYearChangePopup = false;
                string message = "You are now viewing data for " + Globals.SelectedYear.Description + ".\n\nTo change this, select the calendar icon in the upper right corner of the screen.";
                await DisplayAlert("Academic Year Changed", message, "OK");
            }
            isBusy = true;
            if (householdCheck != null)
            {
                await householdCheck;
            }
            await CheckFamily();
            isBusy = false;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<VelneVoService>(this, "NOTC");
        }

        private async Task CheckFamily()
        {
            // With no family chosen yet, for example while the picker is open, nothing loads and
            // the footer stays hidden; only the family-change subscription below is registered.
            if (Globals.FRMAFamily != null)
            {
                // Cleared first so that repeated calls leave a single year item.
                ToolbarItems.Clear();
                ToolbarItems.Add(new ToolbarItem(AppResources.AcademicYear, "calendaricon.png", async () => {
                    int oldYearId = Globals.SelectedYear.Id;
                    // One-shot subscription: the handler removes itself and reloads only when the
                    // year id actually changed, so picking the same year again does nothing.
                    MessagingCenter.Subscribe<SelectYearPage>(this, "FRMASELECTYEAR", async (sender) =>
                    {
                        MessagingCenter.Unsubscribe<SelectYearPage>(this, "FRMASELECTYEAR");
                        if (oldYearId != Globals.SelectedYear.Id)
                        {
                            await CheckFamily();
                        }
                    });
                    if (Globals.FRMAFamily != null)
                    {
                        await Navigation.PushAsync(new SelectYearPage(false, "FRMASELECTYEAR"));
                    }
                }, ToolbarItemOrder.Default, 0));
                await MakePage();
                // The button is shown only after MakePage has run; it stays hidden for users who
                // cannot see every student.
                if (Globals.FRMAFamily.UserCanSeeAllStudents)
                {
                    AddNewButtonStack.IsVisible = true;
                }
            }

            // Unsubscribing first leaves exactly one handler however often this method runs; a
            // choice made in FRMASelectFamily re-runs it.
            MessagingCenter.Unsubscribe<FRMASelectFamily>(this, "FRMAFamilyChange");
            MessagingCenter.Subscribe<FRMASelectFamily>(this, "FRMAFamilyChange", async (sender) =>
            {
                await CheckFamily();
            });
        }

        private async Task MakePage()
        {
            // The loads run one after another under a single loading overlay; getApplications and
            // getStudents both read Globals.FRMAFamily.
            UserDialogs.Instance.ShowLoading();
            await getYears();
            await getApplications();
            await getStudents();
            UserDialogs.Instance.HideLoading();
        }

        private async Task getApplications()
        {
            // Users who cannot see every student get the not-associated notice and no start-new
            // button.
            if (Globals.FRMAFamily.UserCanSeeAllStudents)
            {
                NoApplicationLabel.IsVisible = false;
                // The list is cleared before the fetch so that a reload, such as one after a
                // delete, does not show old rows.
                StudentAppsList.ItemsSource = null;
                familyApps = (await Globals.SisService.GetFrmaAppsByFamilyID(Globals.FRMAFamily.FamilyID));
                if (familyApps.Any())
                {
                    StudentAppsList.IsVisible = true;

                    // Newest first, the same order getUnSubmittedApps uses.
                    StudentAppsList.ItemsSource = familyApps.OrderByDescending(O => O.CreatedDate);

                    showCurrentStatusLabel.IsVisible = false;
                    // Status is compared in lower case; any application still marked submitted
                    // shows the note that current status waits for acceptance.
                    if (familyApps.Where(o => o.Status.ToLower() == "submitted").Any())
                    {
                        showCurrentStatusLabel.IsVisible = true;
                    }
                }
                else
                {
                    NoApplicationLabel.IsVisible = true;
                }
            }
            else
            {
                HouseholdNotAssociate.IsVisible = true;
                AddNewButtonStack.IsVisible = false;
            }
        }

        private async Task getYears()
        {
            if (Globals.YearList == null)
            {
                Globals.YearList = await Globals.SisService.GetUserYears();
            }
            Task<List<PortalDataAreasDTO>> t1 = Globals.SisService.GetPortalDataAreas();
            Task<List<Year>> yearTask = Globals.SisService.GetFRMAYearsForParent(Globals.FRMAFamily.FamilyID); //Get All years the students that the family is associated with.  In case they attend two different schools with different date ranges.

            Task.WhenAll(t1, yearTask);

            List<PortalDataAreasDTO> portals = await t1;
            frmaYears = await yearTask;
            if (frmaYears != null)
            {
                // If the selected year is Past, the footer is greyed and disabled; the next check
                // re-enables it when the year is listed and not Past. If the selected year is
                // absent from frmaYears, neither check matches and the footer keeps its previous
                // state.
                if (frmaYears.Any(o => o.Id == Globals.SelectedYear.Id && o.Status == Statuses.Past)) //show grey icon
                {
                    AddNewButtonStack.IsEnabled = false;

                    AddNewMetarialIcon.TextColor = Xamarin.Forms.Color.Silver;
                    AddNewLabel.TextColor = Xamarin.Forms.Color.Silver;
                }
            }

            if (frmaYears != null)
            {
                if (frmaYears.Any(o => o.Id == Globals.SelectedYear.Id && o.Status != Statuses.Past))
                {
                    AddNewButtonStack.IsEnabled = true;

                    AddNewMetarialIcon.TextColor = Xamarin.Forms.Color.White;
                    AddNewLabel.TextColor = Xamarin.Forms.Color.White;
                }
            }

            // The portal flags choose which year statuses are kept: status 0 needs Past, 1 needs
            // Current and 2 needs Future. With only Current set, only status-1 years remain.
            if (portals.Where(o => o.Area == "Free/Reduced Meal Application").Any())
            {
                var frmaPortal = portals.Where(o => o.Area == "Free/Reduced Meal Application").FirstOrDefault();
                FRMAYears = Globals.YearList.Where(o => (o.Status == 0 && frmaPortal.Past) || (o.Status == 1 && frmaPortal.Current) || (o.Status == 2 && frmaPortal.Future)).ToList();
            }
        }

        private async Task getStudents()
        {
            List<FreeReducedMealAppStudentLunchStatus> studentsWithStatus = await Globals.SisService.GetFRMAStudentStatus(Globals.FRMAFamily.FamilyID, Globals.SelectedYear.Id);

            // The full result is also kept globally, including students that are not listed here.
            Globals.FMAStudentLunchStatus = studentsWithStatus;
            // Only students flagged CanSee are listed, in the family's order; a visible student
            // with no status row is dropped.
            List<int> studentIds = Globals.FRMAFamily.Students.Where(o => o.CanSee).Select(o => o.Id).ToList();

            data = new List<FreeReducedMealAppStudentLunchStatus>();

            foreach (int Id in studentIds)
            {
                if (studentsWithStatus.Where(o => o.Id == Id).Any())
                {
                    data.Add(studentsWithStatus.Where(o => o.Id == Id).FirstOrDefault());
                }
            }

            // The expiry column collapses to zero width when no student has an Expires value.
            if (!studentsWithStatus.Where(o => o.Expires.HasValue).Any())
            {
                HeaderExpire.Width = 0;
                ExpireHeaderLabel.IsVisible = false;
            }

            StudentStatusList.ItemsSource = data;
            // Sized so every row fits without inner scrolling: 100 per row plus 15, so 3 students
            // request 315.
            StudentStatusList.HeightRequest = data.Count() * 100 + 15;
        }

        private async Task<bool> CheckAndSelectMultipleHousehold()
        {
            // Redirecting reports whether a picker was pushed and starts false on each run.
            Redirecting = false;

            List<FreeReducedMealAppFamilies> families = await GetFRMAFamies();

            // Several households open FRMASelectFamily, and its choice returns through the
            // FRMAFamilyChange message. Exactly one household is taken directly. With none,
            // Globals.FRMAFamily is left as it was.
            if (families.Count() > 1)
            {
                ToolbarItems.Clear();
                Redirecting = true;
                await Navigation.PushModalAsync(new FRMASelectFamily(families));

            }
            else if (families.Count == 1)
            {
                Globals.FRMAFamily = families.FirstOrDefault();
            }
            return Redirecting;
        }

        private async void StartNewApplication_Clicked(object sender, EventArgs e)
        {

            if (isBusy) return;

            // When every listed student is directly certified, or the list is empty, the notice is
            // shown instead of an application.
            if (data.Where(o => !o.IsDirectCertification).Any())
            {

                if (await ShowYearSelector()) //handles the actions if user changes the year to one previous or future
                {


                    // ShowYearSelector may switch the year and reload data, so the list is checked
                    // again here.
                    if (data != null)
                    {
                        if (data.Where(o => !o.IsDirectCertification).Any())
                        {
                            // Only the newest application counts; an older unsubmitted one behind
                            // a newer application does not trigger the prompt.
                            FreeReducedMealApp unsubmittedapp = getUnSubmittedApps();

                            if (unsubmittedapp != null)
                            {
                                string inputDate = unsubmittedapp.CreatedDate?.ToString("MM/dd/yyyy") ?? "";
                                // ConfirmAsync returns true for its first button, here "Start
                                // New"; false reopens the unsubmitted application.
                                if (await UserDialogs.Instance.ConfirmAsync("The most recent application was not submitted. It was started on " + inputDate + " by " + unsubmittedapp.CreatedByName + ".\n\nDo you want to continue with that application or start a new one?\n\n", "Unsubmitted Application", "Start New", "Continue Previous"))
                                {
                                    StartNewApplication();
                                }
                                else
                                {
                                    await EditApplication(unsubmittedapp);
                                }
                            }
                            else
                            {

                                StartNewApplication();

                            }
                        }
                    }
                }
            }
            else
            {
                await DisplayAlert("No Need To Continue", "The students in your household are pre-qualified for free/reduced meals through state direct certification. \n\nYou do not need to fill out this application.", "Close");
            }
        }

        private async Task<bool> ShowYearSelector()
        {
            // Returns true when a new application may proceed. A choice is offered only when the
            // selected year is not the latest-starting one and more than one year has a Status
            // other than 0. Otherwise the result says whether the selected year is not Past.
            bool result = false;
            if (frmaYears != null)
            {
                if (frmaYears.Any())
                {
                    // The year with the latest StartDate is the default target; if it is already
                    // selected, the prompt is skipped.
                    var fiscalYear = frmaYears.OrderByDescending(o => o.StartDate).FirstOrDefault().Id;
                    if (Globals.SelectedYear.Id != fiscalYear)
                    {
                        if (frmaYears.Where(o => o.Status != 0).Count() > 1)
                        {
                            List<string> yearOptions = new List<string>();
                            foreach (Year y in frmaYears.Where(o => o.Status != 0))
                            {
                                yearOptions.Add(y.Description);
                            }

                            string yearChoice = await DisplayActionSheet("For which year do you want to create the application?", "Cancel", null, yearOptions.ToArray()).ConfigureAwait(true);

                            if (!frmaYears.Where(o => o.Description == yearChoice).Any()) //they selected something unexpected
                            {
                                // Cancel returns its own label, which matches no description, so
                                // it ends here with false.
                                return result;
                            }

                            Year newYear = frmaYears.Where(o => o.Description == yearChoice).FirstOrDefault();

                            // Choosing the year already selected proceeds without a reload; a
                            // different year updates Globals, reloads through CheckFamily and
                            // flags the popup for the next appearance.
                            if (newYear.Id != Globals.SelectedYear.Id)
                            {
                                Globals.SelectedYear = newYear;
                                displayYearChangePopup = true;
                                await CheckFamily();
                            }
                            result = true;
                            return result;
                        }
                    }
                    if (Globals.SelectedYear.Status != Statuses.Past)
                    {
                        result = true;
                    }
                }
            }
            return result;
        }

        private async void StartNewApplication()
        {
            UserDialogs.Instance.ShowLoading();
            // Both requests start before either is awaited, so they run at the same time.
            Task<List<FreeReducedMealAppPageGroups>> groupTask = Globals.SisService.GetFrmaPageGroups();
            Task<List<FreeReducedMealAppPages>> GroupPagesTask = Globals.SisService.GetFrmaPages(Globals.SelectedYear.Id);

            Task.WhenAll(groupTask, GroupPagesTask);

            List<FreeReducedMealAppPageGroups> group = await groupTask;
            List<FreeReducedMealAppPages> applicationPages = await GroupPagesTask;

            CheckApplicationSaveEvent();
            // The temporary id and IsNewApplication mark the application as unsaved; it reaches
            // the form with no children, adults or completed pages.
            applicationNew = new FreeReducedMealApp
            {
                FamilyID = Globals.FRMAFamily.FamilyID,
                YearID = Globals.SelectedYear.Id,
                ID = Globals.getTempID(),
                IsNewApplication = true,
                CreatedBy = Globals.User.MemberId,
                Children = new List<FreeReducedMealAppChild>(),
                Adults = new List<FreeReducedMealAppAdult>(),
                CompletedPages = new List<FreeReducedMealAppCompletedPages>()
            };

            // When this check fails, a family-changed warning is shown instead of the form.
            if (await GetFamilyStudent())
            {
                await Navigation.PushModalAsync(new FRMACustomForm(applicationPages, group, applicationNew, unenrolledChildren));
                UserDialogs.Instance.HideLoading();
            }
            else
            {
                await showFamilyChangedWarning();
            }
        }

        private FreeReducedMealApp getUnSubmittedApps()
        {
            if (familyApps != null)
            {
                if (familyApps.Any())
                {
                    // Newest by CreatedDate; only its lower-cased status is compared with "not
                    // submitted".
                    FreeReducedMealApp lastapp = familyApps.OrderByDescending(o => o.CreatedDate).FirstOrDefault();

                    if ((lastapp.Status.ToLower() == "not submitted"))
                    {
                        return lastapp;
                    }
                }
            }
            return null;
        }

        async void StudentAppsList_ItemSelected(System.Object sender, Xamarin.Forms.SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem;

            if (item is FreeReducedMealApp app)
            {
                // Actions follow status: submitted or accepted can be viewed, while not submitted
                // or rejected can be edited or deleted. Any other status shows a sheet with only
                // Cancel, and deleted applications get no sheet at all.
                if (app.Status.ToLower() != "deleted")
                {

                    List<string> items = new List<string>();

                    if (app.Status.ToLower() == "submitted" || app.Status.ToLower() == "accepted")
                    {
                        items.Add("View");
                    }
                    if (app.Status.ToLower() == "not submitted")
                    {
                        items.Add("Edit");
                        items.Add("Delete");
                    }
                    if (app.Status.ToLower() == "rejected")
                    {
                        items.Add("Edit");
                        items.Add("Delete");
                    }

                    string response = await DisplayActionSheet("Action", "Cancel", null, items.ToArray());

                    if (response == "Delete")
                    {
                        // A missing CreatedDate shows today's date in the prompt.
                        if (await DisplayAlert("Delete Application", "Are you sure you want to delete the application started on " + (app.CreatedDate ?? DateTime.Now).ToString("MM/dd/yy"), "Ok", "Cancel"))
                        {
                            await Globals.SisService.DeleteFrmaApplication(app.ID);
                            StudentAppsList.SelectedItem = null;
                            // Reloads so that the deleted row disappears and the labels are
                            // recomputed.
                            await getApplications();
                        }
                    }
                    else if (response == "View")
                    {
                        UserDialogs.Instance.ShowLoading();
                        FreeReducedMealApp personalApp = await Globals.SisService.GetFrmaAppWithPdf(app.ID);
                        UserDialogs.Instance.HideLoading();
                        // The name is built from the id, so id 42 gives FrmaApplication42.pdf, and
                        // its extension picks the PDF mime type.
                        string fileName = "FrmaApplication" + personalApp.ID.ToString() + ".pdf";
                        await Utilities.ShowDocument(fileName, personalApp.ApplicationAsPDF, MimeTypes.GetMimeType(fileName));
                    }
                    else if (response == "Edit")
                    {
                        await EditApplication(app);
                    }
                }
            }
            // Clearing the selection lets the same row be tapped again, since ItemSelected does
            // not fire for an item that is already selected.
            StudentAppsList.SelectedItem = null;
        }
    }
}
