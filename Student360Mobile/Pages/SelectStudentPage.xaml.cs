/*
 * A student picker page that works in two modes, chosen by the signed-in user's type and the
 * NavigationType passed in. For user type 1 it shows search fields, loads the school list and
 * general preferences through Globals.SisService, and runs searches whose results it keeps in
 * Globals.SearchResults. For other users it binds Globals.StudentList. Tapping a row either fills
 * the static CommunicationLog fields and closes the modal, or loads that student and moves on to
 * the student screens. Before moving on it checks whether the selected year is disabled; if so it
 * opens SelectYearPage and resumes from MessagingCenter "NEWYEAR"/"NEWSCHOOL" handlers. The
 * _returning flag stops the staff screen from reloading each time the page reappears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Acr.UserDialogs;

using Student360Mobile.CustomControls;
using Student360Mobile.Interfaces;
using Student360Mobile.Models;
using Student360Mobile.Resx;
using Student360Mobile.Services;
using Student360Mobile.Enumerations;

using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Application = Xamarin.Forms.Application;
using NavigationPage = Xamarin.Forms.NavigationPage;
using MasterDetailPage = Xamarin.Forms.MasterDetailPage;
using ZXing.Mobile;
using ZXing.Net.Mobile.Forms;

namespace Student360Mobile.Pages
{
    /// <summary>
    /// Select student page.
    /// </summary>
    public partial class SelectStudentPage : ContentPage
    {
        /// <summary>
        /// Year list returned by GetYears; each student selection path refills it and then looks up
        /// the selected year in it.
        /// </summary>
        List<Year> years = new List<Year>();
        /// <summary>
        /// Schools for SitePicker, loaded and sorted in SetupStaffScreen.
        /// </summary>
        List<SchoolYear> _schools;
        /// <summary>
        /// Staff general preferences, loaded in SetupStaffScreen and passed to every search in
        /// DoSearch.
        /// </summary>
        GeneralPreferences _prefs;
        /// <summary>
        /// When true, SetupStaffScreen does nothing, so coming back from a pushed page keeps the
        /// current search screen; the NEWYEAR/NEWSCHOOL handlers clear it so the next appearance
        /// reloads.
        /// </summary>
        bool _returning;

        /// <summary>
        /// Fixed at construction; it decides which toolbar items exist and what a tap on a row
        /// does.
        /// </summary>
        private readonly NavigationType _nav;

        /// <summary>
        /// InstanceId from the last eForms header check, sent back to MarkEventsAsSeen when the
        /// optional eForms headline is closed.
        /// </summary>
        string optionalInstanceIds;

        readonly IPageService pageService;
        /// <summary>
        /// Gets or sets the exclamation string.
        /// </summary>
        /// <value>The exclamation string.</value>
        public string ExclamationString
        {
            // Holds the icon character for the required eForms headline; raising PropertyChanged
            // lets any binding to it refresh.
            get { return exclamationString; }
            set
            {
                exclamationString = value;
                OnPropertyChanged("ExclamationString");
            }
        }

        /// <summary>
        /// Gets or sets the bell string.
        /// </summary>
        /// <value>The bell string.</value>
        public string BellString
        {
            // Holds the icon character for the optional eForms headline.
            get { return bellString; }
            set
            {
                bellString = value;
                OnPropertyChanged("BellString");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="T:Student360Mobile.Pages.SelectStudentPage"/> show required e forms message.
        /// </summary>
        /// <value><c>true</c> if show required e forms message; otherwise, <c>false</c>.</value>
        public bool ShowRequiredEFormsMessage
        {
            // Raises PropertyChanged on each set, including when the value is unchanged.
            get { return showRequiredEFormsMessage; }
            set
            {
                showRequiredEFormsMessage = value;
                OnPropertyChanged("ShowRequiredEFormsMessage");
            }
        }

        /// <summary>
        /// Gets or sets the required e forms status.
        /// </summary>
        /// <value>The required e forms status.</value>
        public string RequiredEFormsStatus
        {
            // Raises PropertyChanged so a binding to the status text refreshes.
            get { return requiredEFormsStatus; }
            set
            {
                requiredEFormsStatus = value;
                OnPropertyChanged("RequiredEFormsStatus");
            }
        }
        string exclamationString;

        string requiredEFormsStatus;

        string bellString;

        bool showRequiredEFormsMessage;

        /// <summary>
        /// Initializes a new instance of the <see cref="Student360Mobile.Pages.SelectStudentPage"/> class.
        /// </summary>
        public SelectStudentPage(NavigationType nav = NavigationType.StudentSummary)
        {
            // Must run before StudentList and the other XAML-named controls are used below.
            InitializeComponent();

            pageService = new PageService();
            _nav = nav;

            // Uses the non-short-circuit & operator, so both sides are evaluated, but with two
            // bools the result matches &&. Only user type 1 in StudentSummary mode gets the Scan
            // ID and action-sheet toolbar items.
            if (Globals.User.UserType == 1 & _nav == NavigationType.StudentSummary)
            {
                this.Title = "Student Search";
                ToolbarItems.Add(new ToolbarItem("Scan ID", "barcode.png", async () =>
                {
                    await Scan();
                }));

                ToolbarItems.Add(new ToolbarItem(AppResources.Action, "hamburgermenu.png", async () =>
                {
                    await OnActionSheetSimpleClicked();
                }));
            }

            // In communication log mode the page is shown modally, so the toolbar is reduced to a
            // single Back item that closes the modal.
            if (_nav == NavigationType.CommunicationLog)
            {
                ToolbarItems.Clear();
                ToolbarItems.Add(new ToolbarItem("Back", "", async () =>
                {
                    await Navigation.PopModalAsync();
                }));
            }

            // iOS-only platform setting; on other platforms this call has no effect.
            StudentList.On<iOS>().SetSeparatorStyle(SeparatorStyle.FullWidth);

            // Default handlers: picking any year or school clears _returning so the next MakePage
            // reloads the staff screen. ResetYearSchoolSubscriptions removes every
            // NEWYEAR/NEWSCHOOL handler and puts back only these two.
            MessagingCenter.Subscribe(this, "NEWYEAR", (SelectYearPage sender) =>
            {
                _returning = false;
            });

            MessagingCenter.Subscribe(this, "NEWSCHOOL", (SelectSchoolPage sender) =>
            {
                _returning = false;
            });

            // Character codes for the headline icons; SetupEFormsHeadline copies them into the
            // headline controls.
            ExclamationString = "\uE645";
            BellString = "\uE7F4";

        }

        /// <summary>
        /// Builds the action sheet from permissions (communication log only if permitted, My
        /// Classes only for teachers, then the three fixed entries). It dispatches by comparing the
        /// returned text with those same labels, so a cancel or any text that matches no branch
        /// does nothing.
        /// </summary>
        async Task OnActionSheetSimpleClicked()
        {
            // The same literal is used as the button label and in the comparison below, so both
            // must stay equal.
            var staffAnnouncements = "Staff Announcements";

            List<string> buttons = new List<string>();

            if (Globals.ShowCommunicationLogLinkPermission())
            {
                buttons.Add(AppResources.CommunicationLog);
            }

            if (Globals.User.UserIsTeacher)
            {
                buttons.Add(AppResources.MyClasses);
            }

            buttons.Add(AppResources.SelectYear);
            buttons.Add(staffAnnouncements);
            buttons.Add(AppResources.Preferences);

            var action = await DisplayActionSheet("", "Cancel", null, buttons.ToArray());

            if (action == "Scan ID")
                await Scan();

            else if (action == AppResources.CommunicationLog)
                await Navigation.PushAsync(new CommunicationLog());

            else if (action == AppResources.MyClasses)
                Application.Current.MainPage = new NavigationPage(new MyClassesPage());

            else if (action == AppResources.SelectSchool)
            {
                // Records the school before the change so the handler can set _returning true when
                // the same school comes back, which makes SetupStaffScreen skip its reload.
                var oldSchoolId = Globals.SelectedSchool.Id;

                MessagingCenter.Subscribe(this, "NEWSCHOOL", async (SelectSchoolPage sender) =>
                {
                    _returning = oldSchoolId == Globals.SelectedSchool.Id;
                    await SetupStaffScreen();
                });

                await Navigation.PushAsync(new SelectSchoolPage());
            }

            else if (action == AppResources.SelectYear)
            {
                // Records the current year so the handler can tell whether the user actually
                // changed it; an unchanged year sets _returning and SetupStaffScreen skips the
                // reload.
                var oldYearId = Globals.SelectedYear.Id;

                // Clears handlers added by earlier selections so they cannot run again on this
                // NEWYEAR message.
                ResetYearSchoolSubscriptions();

                MessagingCenter.Subscribe(this, "NEWYEAR", async (SelectYearPage sender) =>
                {
                    _returning = oldYearId == Globals.SelectedYear.Id;
                    await SetupStaffScreen();
                });

                await Navigation.PushAsync(new SelectYearPage(false, "NEWYEAR"));
            }

            else if (action == AppResources.Preferences)
                await Navigation.PushAsync(new UserPreferencesPage(""));

            else if (action == staffAnnouncements)
                await Navigation.PushAsync(new AnnouncementsPage(true));
        }

        /// <summary>
        /// Runs on every appearance. The NOTC subscription is removed in OnDisappearing, so there
        /// is at most one such handler while the page is visible. MakePage also runs each time; the
        /// _returning flag keeps the staff screen from reloading.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            MessagingCenter.Subscribe(this, "NOTC", (VelneVoService sender) =>
            {
                DisplayAlert(AppResources.NOTC, AppResources.NOTCMessage, "OK");
            });

            await MakePage();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<VelneVoService>(this, "NOTC");
        }

        /// <summary>
        /// Fills the year label, builds the screen for the user type, and only then makes PageGrid
        /// visible.
        /// </summary>
        async Task MakePage()
        {
            YearLabel.Text = AppResources.AcademicYear + " " + Globals.SelectedYear.Description;

            if (Globals.User.UserType != 1)
            {
                SetupParentScreen();
            }
            else
            {
                await SetupStaffScreen();
            }

            PageGrid.IsVisible = true;
        }

        /// <summary>
        /// Setups for the parent screen.
        /// </summary>
        void SetupParentScreen()
        {
            if (Globals.StudentList == null)
            {
                UserDialogs.Instance.ShowLoading();

                if (Globals.StudentList?.Count == 1)
                {
                    Globals.SelectedStudent = Globals.StudentList.FirstOrDefault();

                    var StudentSummaryPage = new NavigationPage(new StudentHomePage());
                    (Application.Current.MainPage as MasterDetailPage).Detail = StudentSummaryPage;
                }

                UserDialogs.Instance.HideLoading();
            }

            // An empty list returns early, so StudentList stays hidden; a null list goes on and is
            // bound as null.
            if (Globals.StudentList?.Count == 0)
                return;

            StudentList.ItemsSource = Globals.StudentList;
            StudentList.IsVisible = true;
        }

        /// <summary>
        /// The flag is set before the first await, so a second call that arrives while loading (for
        /// example OnAppearing and a NEWYEAR handler together) returns at once instead of starting
        /// another load.
        /// </summary>
        async Task SetupStaffScreen()
        {
            if (!_returning)
            {
                _returning = true;

                SearchFields.IsVisible = true;

                UserDialogs.Instance.ShowLoading();

                // Shows the previous search results right away while schools and preferences load.
                if (Globals.SearchResults?.Count > 0)
                {
                    StudentList.ItemsSource = Globals.SearchResults;
                    StudentList.IsVisible = true;
                }

                // Both requests start before either is awaited, so they run at the same time; the
                // later awaits only read results that are already finished.
                var schoolTask = Globals.SisService.GetStudentSearchSchoolByYearId();
                var prefTask = Globals.SisService.GetStaffGeneralUserPreferences();

                await Task.WhenAll(new Task[]
                {
                    schoolTask, prefTask
                });

                _prefs = await prefTask;
                _schools = await schoolTask;
                _schools.Sort();
                // Starts filling the eForms headlines from a separate service call.
                SetupEFormsHeadline();

                SitePicker.ItemsSource = _schools;

                // DefaultSchoolId is a string. For "12" the school with SchoolId 12 is selected;
                // if no school has id 12, the first school is used. Text that does not parse as an
                // int selects index 0.
                if (int.TryParse(_prefs.DefaultSchoolId, out int schoolId))
                {
                    SitePicker.SelectedItem = _schools.FirstOrDefault(s => s.SchoolId == schoolId) ?? _schools.FirstOrDefault();
                }
                else
                {
                    SitePicker.SelectedIndex = 0;
                }

                // Searches automatically when preferences ask for it, or when the list is bound to
                // an earlier search that found nothing. This search uses the default school id,
                // not the picker selection.
                if (_prefs.PrepopulateStudent || (StudentList.ItemsSource != null && Globals.SearchResults?.Count == 0))
                {
                    await DoSearch(_prefs.DefaultSchoolId);
                }

                UserDialogs.Instance.HideLoading();
            }

        }

        /// <summary>
        /// Setups the eForms headline.
        /// </summary>
        /// <returns>The eForms headline.</returns>
        async Task SetupEFormsHeadline()
        {
            var header = await Globals.SisService.CheckForAvailableStaffEForms();
            optionalInstanceIds = header.InstanceId;

            if (header.EFormsAvailable > 0 && Globals.CurrentHost.EnableEForms)
            {
                RequiredEFormHeadLine.IsVisible = true;
                RequiredEFormHeadLine.MessageText = $"{AppResources.ReqEFormsNotSubmitted} ({header.EFormsAvailable})";
                RequiredEFormHeadLine.IconText = ExclamationString;

                // Replaces the detail page with the eForms list; the required headline passes 0
                // and the optional one passes 1 as the first argument.
                RequiredEFormHeadLine.ViewCommand = new Command(() =>
                {
                    pageService.SetDetailPage(new NavigationPage(new EFormsListPage(0, NavigationType.StaffEforms)));
                });
            }

            if (header.OptionalEFormAvailable > 0 && Globals.CurrentHost.EnableEForms)
            {
                OptionalEFormHeadLine.IsVisible = true;
                OptionalEFormHeadLine.IconText = BellString;
                OptionalEFormHeadLine.MessageText = AppResources.OptionalEFormsAvailable;

                OptionalEFormHeadLine.ViewCommand = new Command(() =>
                {
                    pageService.SetDetailPage(new NavigationPage(new EFormsListPage(1, NavigationType.StaffEforms)));
                });

                OptionalEFormHeadLine.CloseCommand = new Command(async () =>
                {
                    // Hides the headline only when MarkEventsAsSeen returns true; if it returns
                    // false the headline stays visible.
                    OptionalEFormHeadLine.IsVisible = !await Globals.SisService.MarkEventsAsSeen("OptionalEForms", optionalInstanceIds, "");
                });
            }
        }
        /// <summary>
        /// Students the list view item tapped.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        async void StudentListViewItemTapped(object sender, SelectedItemChangedEventArgs e)
        {

            // Resetting SelectedItem to null at the end of this handler raises the event again
            // with a null item, and this return ends that second call.
            if (e.SelectedItem == null)
                return;

            if (_nav == NavigationType.CommunicationLog)
            {
                // Search results here are StudentSearchResult rows; any other item type is
                // ignored.
                object item = StudentList.SelectedItem as object;
                var selectedStudent = item as StudentSearchResult;

                if (selectedStudent == null)
                    return;

                // Static fields read by CommunicationLog; the redirect flag tells it to open the
                // new-log form.
                CommunicationLog.StudentId = selectedStudent.StudentId;
                CommunicationLog.StudentDisplayName = selectedStudent.DisplayName;
                CommunicationLog.RedirectToAddNewLog = true;

                //Check if the CommLog searched student is not the same as the current logged in student
                //if not then refetch all the students for the logged in staff user
                //including any selected filters
                if (Globals.StudentList == null || Globals.StudentList.Where(o => o.Id == selectedStudent.StudentId).Count() == 0)
                {
                    // Loads the chosen student as the selected student and rebuilds the student
                    // list before the modal closes.
                    await SetupSelectedStudentForStaff(selectedStudent);
                    Utilities.SetupStudentList();
                }

                await Navigation.PopModalAsync();
            }
            else if (Globals.User.UserType != 1)
            {
                await OnSelectStudentForParent();
            }
            else
            {
                await OnSelectStudentForStaff();
            }

            // Without this reset, tapping the same row again would not raise a selection change.
            StudentList.SelectedItem = null;// Reset to null so you can select same student again
        }

        /// <summary>
        /// Tells AdminLogin what to do when user clicks on a select student
        /// </summary>
        /// <returns></returns>
        async Task OnSelectStudentForStaff()
        {
            // Pattern match both checks the type and names the row; a non-result row does nothing.
            if (!(StudentList.SelectedItem is StudentSearchResult selectedStudent))
                return;

            await SetupSelectedStudentForStaff(selectedStudent);
        }

        /// <summary>
        /// Loads the full student record for the tapped row and sets it as Globals.SelectedStudent,
        /// reading index 0 of the result. Enrollments and years are fetched together. The first
        /// enrollment becomes CurrentEnrollment, or an empty StudentEnrollment when there are none.
        /// Example: if the selected year exists and is not disabled in StudentSummary mode, the app
        /// goes straight to the summary; if it is disabled, a modal SelectYearPage opens and the
        /// handlers below continue once a different year or school is chosen.
        /// </summary>
        async Task SetupSelectedStudentForStaff(StudentSearchResult selectedStudent)
        {
            Globals.StudentList = await Globals.SisService.GetStudents(new int[] { selectedStudent.StudentId });
            Globals.SelectedStudent = Globals.StudentList[0];

            var enrollTask = Globals.SisService.GetStudentEnrollmentsByStudentIds();
            var yearTask = Globals.SisService.GetYears();

            await Task.WhenAll(new Task[] { enrollTask, yearTask});

            Globals.StudentEnrollments = await enrollTask;

            years = await yearTask;

            StudentEnrollment selectedEnrollment = new StudentEnrollment();

            if(Globals.StudentEnrollments?.Count > 0)
            {
                selectedEnrollment = Globals.StudentEnrollments[0];
            }

            Globals.SelectedStudent.CurrentEnrollment = selectedEnrollment;
            Globals.SelectedStudent.DisplayName = selectedStudent.DisplayName;

            var yearThisYear = years.FirstOrDefault(y => y.Id == Globals.SelectedYear.Id);

            if (yearThisYear != null)
            {
                if (!yearThisYear.Disabled)
                {
                    // Only StudentSummary mode moves on here; in communication log mode the tap
                    // handler closes the modal itself.
                    if (_nav == NavigationType.StudentSummary)
                        StaffProceedToStudentSummary();
                }
                else
                {
                    var oldYearId = Globals.SelectedYear.Id;
                    var oldSchoolId = Globals.SelectedSchool.Id;

                    // Drops handlers from earlier selections so only the defaults and the two
                    // handlers below react.
                    ResetYearSchoolSubscriptions();

                    MessagingCenter.Subscribe(this, "NEWYEAR", (SelectYearPage sender) =>
                    {
                        if (oldYearId != Globals.SelectedYear.Id)
                        {
                            StaffProceedToStudentSummary();
                        }
                    });

                    MessagingCenter.Subscribe(this, "NEWSCHOOL", (SelectSchoolPage sender) =>
                    {
                        if (oldSchoolId != Globals.SelectedSchool.Id)
                        {
                            StaffProceedToStudentSummary();
                        }
                    });
                    await Navigation.PushModalAsync(new NavigationPage(new SelectYearPage(true, "NEWYEAR")));
                }
            }
            else
            {
                //This should only happen if years are massively messed up
                Utilities.DebugTrace("didn't correctly get years, proceeding");
                // When the selected year is not in the fetched list, the staff path still
                // continues to the summary.
                StaffProceedToStudentSummary();
            }
        }

        /// <summary>
        /// Builds the student list, formats the display name, then replaces the whole main page
        /// with StudentMasterDetailPage, so this page and its navigation stack are discarded.
        /// </summary>
        void StaffProceedToStudentSummary()
        {
            UserDialogs.Instance.HideLoading();
            Utilities.SetupStudentList();
            Utilities.FormatStudentNameForStaff();
            UserDialogs.Instance.HideLoading();
            Application.Current.MainPage = new StudentMasterDetailPage();
        }

        /// <summary>
        /// Unsubscribe removes every NEWYEAR/NEWSCHOOL handler this page added, and the two new
        /// subscriptions only clear _returning, matching the constructor's defaults.
        /// </summary>
        private void ResetYearSchoolSubscriptions()
        {
            MessagingCenter.Unsubscribe<SelectYearPage>(this, "NEWYEAR");
            MessagingCenter.Unsubscribe<SelectSchoolPage>(this, "NEWSCHOOL");
            MessagingCenter.Subscribe(this, "NEWYEAR", (SelectYearPage sender) => { _returning = false; });
            MessagingCenter.Subscribe(this, "NEWSCHOOL", (SelectSchoolPage sender) => { _returning = false; });
        }

        /// <summary>
        /// Refuses to search when all three text fields are blank and the picker item's text is
        /// "ALL" in any case. Example: blank fields with "All" selected show an alert; blank fields
        /// with a specific school search that whole school.
        /// </summary>
        async void OnSearchButtonClicked(object sender, EventArgs e)
        {
            if ((string.IsNullOrWhiteSpace(StudentNumberEntry.Text)) &&
                (string.IsNullOrWhiteSpace(LastNameEntry.Text)) &&
                (string.IsNullOrWhiteSpace(FirstNameEntry.Text)) &&
                (SitePicker.SelectedItem?.ToString().ToUpper() == "ALL"))
            {
                UserDialogs.Instance.HideLoading();
                await DisplayAlert(AppResources.SearchCriteriaEmpty, AppResources.SearchCriteriaEmptyMessage, "OK");
                return;
            }
            // With no SchoolYear selected, school id 0 is sent.
            var searchResultsSchoolIDSelected = (SitePicker.SelectedItem as SchoolYear)?.SchoolId ?? 0;
            var schoolId = searchResultsSchoolIDSelected.ToString();

            await DoSearch(schoolId);
        }

        /// <summary>
        /// Stores the results in Globals.SearchResults so SetupStaffScreen can show them again
        /// later, then binds them to the list.
        /// </summary>
        async Task DoSearch(string schoolId)
        {
            UserDialogs.Instance.ShowLoading();

            Globals.SearchResults = await Globals.SisService.GetStudentsBySearchCriteria(StudentNumberEntry.Text, LastNameEntry.Text, FirstNameEntry.Text, schoolId, _prefs, false);

            StudentList.ItemsSource = Globals.SearchResults;
            StudentList.IsVisible = true;

            UserDialogs.Instance.HideLoading();
        }

        /// <summary>
        /// Tells LoginPage what to do when a user clicks on a select student
        /// </summary>
        /// <returns></returns>
        async Task OnSelectStudentForParent()
        {
            // Clearing the selection raises the selection event again with null, which the tap
            // handler ignores.
            Globals.SelectedStudent = (StudentList.SelectedItem as Student);
            StudentList.SelectedItem = null;

            //Disable the ability for a parent to view a disabled year
            years = await Globals.SisService.GetYears();
            // A disabled year is not opened for the parent; instead SelectYearPage is pushed and
            // the handlers below continue.
            var yearThisYear = years.FirstOrDefault(y => y.Id == Globals.SelectedYear.Id);

            var oldYearId = Globals.SelectedYear.Id;
            var oldSchoolId = Globals.SelectedSchool.Id;

            ResetYearSchoolSubscriptions();

            // Proceeds only when the year actually changed, so coming back with the same disabled
            // year does nothing.
            MessagingCenter.Subscribe(this, "NEWYEAR", async (SelectYearPage sender) =>
            {
                if (oldYearId != Globals.SelectedYear.Id)
                {
                    await ParentProceedToStudentSummary();
                }
            });

            MessagingCenter.Subscribe(this, "NEWSCHOOL", async (SelectSchoolPage sender) =>
            {
                if (oldSchoolId != Globals.SelectedSchool.Id)
                {
                    await ParentProceedToStudentSummary();
                }
            });

            if (yearThisYear != null)
            {
                if (yearThisYear.Disabled)
                {
                    await Navigation.PushAsync(new SelectYearPage(false, "NEWYEAR"));
                }
                else
                {
                    await ParentProceedToStudentSummary();
                }
            }
            else
            {
                //This should never happen
                await ParentProceedToStudentSummary();
            }

        }

        /// <summary>
        /// Parents the proceed to student summary.
        /// </summary>
        /// <returns>The proceed to student summary.</returns>
        async Task ParentProceedToStudentSummary()
        {
            // Does nothing unless another page sits on the navigation stack, since every branch
            // below pops pages.
            if (Navigation.NavigationStack.Count > 1)
            {
                var portals = await Globals.SisService.GetParentAssignedPortals(0);

                // User type 1 looks at stack index 1, others at index 0. That page's type is
                // mapped to its portal path; an unknown page type pops one page straight away.
                var tabIndex = Globals.User.UserType == 1 ? 1 : 0;
                var ultimatePage = Navigation.NavigationStack[tabIndex];

                var description = "";

                if (ultimatePage is AcademicHistoryPage)
                {
                    description = "/academichistory";
                }

                else if ((ultimatePage as AnnouncementsPage) != null)
                {
                    description = "/announcements";
                }

                else if ((ultimatePage as AssignmentsPage) != null)
                {
                    description = "/assignments";
                }

                else if ((ultimatePage as AttendancePage) != null)
                {
                    description = "/attendance";
                }

                else if ((ultimatePage as CourseSchedulePage) != null)
                {
                    description = "/schedule";
                }

                else if ((ultimatePage as BehaviorPage) != null)
                {
                    description = "/discipline";
                }

                else if ((ultimatePage as ExternalLinks) != null)
                {
                    description = "/externallinks";
                }

                else if ((ultimatePage as StudentDocumentsPage) != null)
                {
                    description = "/studentdocuments";
                }

                else if ((ultimatePage as StudentPortfolioPage) != null)
                {
                    description = "/portfolios";
                }

                else if ((ultimatePage as FeesAndBillingPage) != null)
                {
                    description = "/feesandbilling";
                }

                else if ((ultimatePage as GradesTabbedPage) != null)
                {
                    description = "/reportcardgrades";
                }

                else if (ultimatePage is MealServiceTabbedPage || ultimatePage is MealServiceTransactionsPage)
                {
                    description = "/mealservice";
                }

                else if ((ultimatePage as OnlinePaymentPage) != null)
                {
                    description = "/onlinepayment";
                }

                else if ((ultimatePage as StudentDetailsPage) != null)
                {
                    description = "/studentdetails";
                }

                else if ((ultimatePage as TransportationPage) != null)
                {
                    description = "/transportation";
                }

                else if ((ultimatePage as UpdateHouseholdDataParent) != null)
                {
                    description = "/parentportaldataupdate";
                }

                else
                {
                    await Navigation.PopAsync();
                }

                // Pops the stack further depending on whether that portal is still enabled for the
                // new student.
                await CheckIfDisabled(portals, description);
            }
        }

        /// <summary>
        /// Check to see if selected Report Card has been disabled
        /// </summary>
        /// <param name="portals"></param>
        /// <param name="description"></param>
        /// <returns></returns>
        async Task CheckIfDisabled(List<AssignedPortal> portals, string description)
        {

            // Example: for "/attendance" with a matching portal whose ShowAsMenu is true, one page
            // is popped; with ShowAsMenu false, or with no matching portal, the stack returns to
            // its root. "/externallinks" always pops one page, whatever the portal list holds.
            var portal = portals.FirstOrDefault(p => p.PortalDescription == description);

            if (description == "/externallinks")
            {
                await Navigation.PopAsync();
            }
            else if (portal == null)
            {
                //the main parent web page is turned off
                await Navigation.PopToRootAsync();
                return;
            }
            else
            {
                if (!portal.ShowAsMenu)
                {
                    await Navigation.PopToRootAsync();
                }
                else
                {
                    await Navigation.PopAsync();
                }
            }
        }

        /// <summary>
        /// Pushes a ZXing scanner page; a successful scan closes it, puts the scanned text in the
        /// student number field and searches with the school currently in the picker.
        /// </summary>
        async Task Scan()
        {
            var options = new MobileBarcodeScanningOptions
            {
                TryHarder = true,
                AssumeGS1 = true,
                AutoRotate = true
            };

            var scanPage = new ZXingScannerPage(options)
            {
                IsScanning = true,
                IsAnalyzing = true,
                Title = "Scan a barcode"
            };


            // Scanning stops first so further results are not reported while the page closes; the
            // UI work is posted to the main thread.
            scanPage.OnScanResult += (result) =>
                {
                    scanPage.IsScanning = false;
                    scanPage.IsAnalyzing = false;
                    Device.BeginInvokeOnMainThread(async () =>
                    {

                        await Navigation.PopAsync();
                        // The name fields are cleared so the search matches on the scanned number
                        // alone.
                        FirstNameEntry.Text = "";
                        LastNameEntry.Text = "";
                        StudentNumberEntry.Text = result.Text;

                        var searchResultsSchoolIDSelected = (SitePicker.SelectedItem as SchoolYear)?.SchoolId ?? 0;
                        var schoolId = searchResultsSchoolIDSelected.ToString();

                        await DoSearch(schoolId);

                        // Selecting an exact student-number match raises the selection event,
                        // which runs the normal tap flow for that student; with no match the
                        // results are just left on screen.
                        if (((List<StudentSearchResult>)StudentList.ItemsSource).Any(s => s.StudentNumber == result.Text))
                        {
                            StudentList.SelectedItem = ((List<StudentSearchResult>)StudentList.ItemsSource).First(s => s.StudentNumber == result.Text);
                        }

                    });
                };

            await Navigation.PushAsync(scanPage);
        }
    }
}
