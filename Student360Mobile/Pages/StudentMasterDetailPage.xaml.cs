/*
 * Runs the student-side master/detail shell: the menu page supplies a student picker, a portal
 * list and a name link, and this class replaces the Detail page in response to them. Menu taps and
 * "GO"/"PAY" messages from the dashboard card view models both lead to GoToNewPortal, which maps a
 * portal's description string to a new detail page and then recolours the menu to highlight that
 * entry. Each appearance may first push a modal password-change or announcements page, or offer
 * fingerprint login, and then reloads the menu data. Changing student reloads the portals and
 * rebuilds the current page only if the new student still has access to it. Much of the shared
 * state lives in Globals: the selected student and year, user flags, family ids and a navigation
 * code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Microsoft.AppCenter.Analytics;
using Plugin.Settings.Abstractions;
using Student360Mobile.Enumerations;
using Student360Mobile.Models;
using Student360Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Student360Mobile.Helpers;
using Student360Mobile.Resx;

namespace Student360Mobile.Pages {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class StudentMasterDetailPage {

		#region Constructor
		/// <summary>
		/// The picker's selection is set before SelectedIndexChanged is hooked up, so this initial
		/// assignment does not run OnStudentSelected.
		/// </summary>
		public StudentMasterDetailPage() {
			InitializeComponent();

			//set the value again so it will display as it should
			menuPage.StudentPicker.SelectedItem = Globals.SelectedStudent;
			menuPage.StudentPicker.SelectedIndexChanged += OnStudentSelected;
			
			menuPage.MenuItems.ItemSelected += OnMenuSelected;

			var StudentNameTapped = new TapGestureRecognizer();
			// Tapping the student name only does something for parent users: it closes the menu
			// and opens a student selection page in the detail area.
			StudentNameTapped.Tapped += (s, e) => {
				if (Globals.User.UserType == StudentSisUserTypes.Parent) {
					IsPresented = false;
					var name = NavigationType.StudentSummary;
					Detail = new NavigationPage(new SelectStudentPage(name));
				}
			};
			menuPage.StudentNameLink.GestureRecognizers.Add(StudentNameTapped);

			//set the detail page for the menu choice
			Detail = new NavigationPage(new StudentHomePage());

			// Subscriptions use this page as the subscriber and are registered once per instance,
			// from the constructor.
			SubscribeToMessages();
		}
		#endregion

		/// <summary>
		/// On Android, OnAppearing skips its work when this is true and clears it.
		/// </summary>
		private bool hasFired;

		/// <summary>
		/// Always returns true, so the platform never handles back itself. With more than one page
		/// on the detail stack, a modal page is popped first if there is one, otherwise the top
		/// navigation page. At the root, back only closes the menu. The pops are started but not
		/// awaited.
		/// </summary>
		protected override bool OnBackButtonPressed() {
			//if their are pages on the stack pop the one that is showing
			if (Detail.Navigation.NavigationStack.Count > 1) {
				//lets check to see if this is a modal stack (big picture) first
				if(Detail.Navigation.ModalStack.Count>0)
					Detail.Navigation.PopModalAsync();
				else
					Detail.Navigation.PopAsync();
			} else {
				IsPresented = false;
			}
			return true;
		}


		protected override async void OnAppearing() {
			// Other platforms always run the body. Android runs it only while hasFired is false;
			// otherwise the flag is reset and nothing else happens.
			if(Device.RuntimePlatform!=Device.Android || !hasFired) {
				base.OnAppearing();


				// One-shot flag: it is consumed and cleared here, and the return also skips the
				// menu reload below.
				if(Globals.SkipStudentMasterDetailPageLoad) {
					Globals.SkipStudentMasterDetailPageLoad = false;
					return;
				}
			
				//Does the parent have to change their password due to expiration?
				if(Globals.User.ForceChangeExpiredPass || Globals.User.ForceChangePassword) {
					// Only one start-up prompt is chosen, in this order: forced password change,
					// then new announcements, then the fingerprint offer. ConfigureAwait(true)
					// keeps the rest of the method on the UI context, which the later UI calls
					// need.
					await Detail.Navigation.PushModalAsync(new NavigationPage(new ChangePasswordPage())).ConfigureAwait(true);
				} else if(Globals.ShowNewAnnouncements && Globals.NewAnnouncements?.Count > 0) {
					await Detail.Navigation.PushModalAsync(new NavigationPage(new NewAnnouncementsPage())).ConfigureAwait(true);
				} else {
					// Biometric
					if(Globals.CurrentHost.EnableBiometric) {
						// The fingerprint offer is made only if the host enables biometrics,
						// asking is still switched on and fingerprint use is not yet active.
						if(Student360Mobile.Helpers.Settings.AskFingerprint && !Student360Mobile.Helpers.Settings.UseFingerprint) {
							try {
								await Utilities.AskFingerprint();
							} catch(Exception ex) {
								// A failing prompt is only traced, so the menu still loads
								// afterwards.
								Utilities.DebugTrace(ex.Message ?? "");
							}
						}
					}
				}

				//get the menu items and apply any formatting the platform requires
				UserDialogs.Instance.ShowLoading();
				await GetMenuData();
				UserDialogs.Instance.HideLoading();
			} else {
				hasFired = false;
			}
		}

		/// <summary>
		/// Reloads the menu view model's portals, passing a single colour string.
		/// CheckIfPageIsValid makes the same call.
		/// </summary>
		async Task GetMenuData() {
			await menuPage.viewModel.GetData(new[] {
				"#ffffff"
			});
		}

		void SubscribeToMessages() {
			//HACK: tells the parent page to default to the home page.  
			//Each viewmodel, when performing the message send needs to reset the menu selection
			MessagingCenter.Subscribe<SelectYearPage>(this, "NEWYEAR", async (sender) => {
				// SelectYearPage sends this (GoToNewPortal opens it with the "NEWYEAR" key). The
				// menu is reloaded for the new year and the detail resets to the home page.
				await GetMenuData();
				//default to home page
				Detail = new NavigationPage(new StudentHomePage());
			});

			// Card "GO" handlers look up the portal by description and select it in the menu list.
			// That raises ItemSelected, so OnMenuSelected records analytics and navigates. If the
			// user has no such portal, nothing happens.
			MessagingCenter.Subscribe<CardGradesViewModel>(this, "GO", (sender) => {
				var selectedPortal = menuPage.viewModel.Portals.FirstOrDefault(p => p.PortalDescription == "/reportcardgrades");
				if (selectedPortal != null) {
					menuPage.MenuItems.SelectedItem = selectedPortal;
				}
			});

			MessagingCenter.Subscribe<CardAnnouncementsViewModel>(this, "GO", (sender) => {
				var selectedPortal = menuPage.viewModel.Portals.FirstOrDefault(p => p.PortalDescription == "/announcements");
				if (selectedPortal != null) {
					menuPage.MenuItems.SelectedItem = selectedPortal;
				}
			});

			MessagingCenter.Subscribe<CardAttendanceViewModel>(this, "GO", (sender) => {
				var selectedPortal = menuPage.viewModel.Portals.FirstOrDefault(p => p.PortalDescription == "/attendance");
				if (selectedPortal != null) {
					menuPage.MenuItems.SelectedItem = selectedPortal;
				}
			});

			MessagingCenter.Subscribe<CardAssignmentsViewModel>(this, "GO", (sender) => {
				var selectedPortal = menuPage.viewModel.Portals.FirstOrDefault(p => p.PortalDescription == "/assignments");
				if (selectedPortal != null) {
					menuPage.MenuItems.SelectedItem = selectedPortal;
				}
			});

			MessagingCenter.Subscribe<CardFeesAndBillingViewModel>(this, "GO", (sender) => {
				var selectedPortal = menuPage.viewModel.Portals.FirstOrDefault(p => p.PortalDescription == "/feesandbilling");
				if (selectedPortal != null) {
					menuPage.MenuItems.SelectedItem = selectedPortal;
				}
			});

			// The fees card's "PAY" message goes to the online payment portal instead of its own
			// page.
			MessagingCenter.Subscribe<CardFeesAndBillingViewModel>(this, "PAY", (sender) => {
				var selectedPortal = menuPage.viewModel.Portals.FirstOrDefault(p => p.PortalDescription == "/onlinepayment");
				if (selectedPortal != null) {
					menuPage.MenuItems.SelectedItem = selectedPortal;
				}
			});
			MessagingCenter.Subscribe<CardMealServiceViewModel>(this, "GO", (sender) => {
				var selectedPortal = menuPage.viewModel.Portals.FirstOrDefault(p => p.PortalDescription == "/mealservice");
				Utilities.DebugTrace("going to meal service");
				if (selectedPortal != null) {
					menuPage.MenuItems.SelectedItem = selectedPortal;
				}
			});
			MessagingCenter.Subscribe<CardMealServiceViewModel>(this, "PAY", (sender) => {
				var selectedPortal = menuPage.viewModel.Portals.FirstOrDefault(p => p.PortalDescription == "/onlinepayment");
				Utilities.DebugTrace("going to online payment");
				if (selectedPortal != null) {
					menuPage.MenuItems.SelectedItem = selectedPortal;
				}
			});

			// This subscription carries a string argument, so it is separate from the
			// parameterless "GO" above. It navigates directly through GoToNewPortal, skipping
			// OnMenuSelected and its analytics. The course name is passed on for parsing, such as
			// "name:sectionId".
			MessagingCenter.Subscribe<CardGradesViewModel, string>(this, "GO", async (sender, courseName) => {
				var selectedPortal = menuPage.viewModel.Portals.FirstOrDefault(p => p.PortalDescription == "/assignments");
				if (selectedPortal != null) {
					Utilities.DebugTrace($"Going to assignments for {courseName}");
					await GoToNewPortal(selectedPortal, courseName);
				} else {
					Utilities.DebugTrace($"Assignments permission not found");
				}
			});

			MessagingCenter.Subscribe<CardStudentScheduleViewModel>(this, "GO", (sender) => {
				var selectedPortal = menuPage.viewModel.Portals.FirstOrDefault(p => p.PortalDescription == "/schedule");
				Utilities.DebugTrace("going to student schedule");
				if (selectedPortal != null) {
					menuPage.MenuItems.SelectedItem = selectedPortal;
				}
			});
			MessagingCenter.Subscribe<HouseholdParentMultipleFamilies>(this, "GO", (sender) => {
				Detail = new NavigationPage(new UpdateHouseholdDataParent());
			});
			// ORParentType starts as "Household Parent". If the family list is null or has no
			// family matching FamilyIdUHD, the lookup throws, the exception is swallowed and the
			// default stays.
			MessagingCenter.Subscribe<HouseholdParentMultipleFamilies>(this, "PUSH", (sender) => {
				Globals.NavigationCode = 0;
				Globals.ORParentType = "Household Parent";
				try {
					Globals.ORParentType = Globals.onlineRegistrationFamilies.Where(o => o.FamilyId == Globals.FamilyIdUHD).FirstOrDefault().ParentType;
				} catch(Exception) {

				}
				Detail = new NavigationPage(new OnlineRegDataFormList());
			});
			MessagingCenter.Subscribe<UpdateHouseholdDataParent>(this, "GO", (sender) => {
				Detail = new NavigationPage(new HouseholdParentMultipleFamilies(true));
			});
		}

		/// <summary>
		/// Ignores anything that is not a Student, and ignores picking the already selected
		/// student. Otherwise the loading indicator is shown and the page is revalidated.
		/// </summary>
		async void OnStudentSelected(object sender, EventArgs e) {
			var studentPicker = sender as Picker;
			if (studentPicker != null) {
				var selected = studentPicker.SelectedItem;
				var student = selected as Student;
				if (student != null) {
					if (Globals.SelectedStudent == student) {
						return;
					}

					UserDialogs.Instance.ShowLoading();
					// The student is looked up again by Id in StudentList, so Globals holds that
					// list's instance; if no Id matches, it becomes null.
					Globals.SelectedStudent = Globals.StudentList.FirstOrDefault(s => s.Id == student.Id);
					await CheckIfPageIsValid();
				}
			}
		}

		/// <summary>
		/// Reloads the portals for the newly selected student, then maps the full type name of the
		/// detail root page to the portal it needs. For example, with an AttendancePage root and an
		/// enabled Attendance portal, a fresh AttendancePage is built; if that portal is missing or
		/// disabled, the home page is shown. StudentIDCardPage is always kept. ExternalLinks
		/// depends only on IsMyLinksTile. Any unlisted type, including StudentHomePage, falls to
		/// the home page.
		/// </summary>
		async Task CheckIfPageIsValid() {
			// The root page is captured before the await and used later to rebuild the same page
			// type.
			var page = Detail as NavigationPage;
			await menuPage.viewModel.GetData(new[] {
				"#ffffff"
			});

			string pgType = (Detail as NavigationPage).RootPage.GetType().ToString();

			Utilities.DebugTrace(pgType);

			bool isNotValid;
			switch(pgType) {
				case "Student360Mobile.Pages.AcademicHistoryPage":
					isNotValid = !menuPage.viewModel.Portals.Any(p => p.PortalName == AppResources.AcademicHistory && !p.Disabled);
					break;
				case "Student360Mobile.Pages.AnnouncementsPage":
					isNotValid = !menuPage.viewModel.Portals.Any(p => p.PortalName == AppResources.Announcements && !p.Disabled);
					break;
				case "Student360Mobile.Pages.AssignmentsPage":
					isNotValid = !menuPage.viewModel.Portals.Any(p => p.PortalName == AppResources.Assignments && !p.Disabled);
					break;
				case "Student360Mobile.Pages.AttendancePage":
					isNotValid = !menuPage.viewModel.Portals.Any(p => p.PortalName == AppResources.Attendance && !p.Disabled);
					break;
				case "Student360Mobile.Pages.BehaviorPage":
					isNotValid = !menuPage.viewModel.Portals.Any(p => p.PortalName == AppResources.Behavior && !p.Disabled);
					break;
				case "Student360Mobile.Pages.CourseSchedulePage":
					isNotValid = !menuPage.viewModel.Portals.Any(p => p.PortalName == AppResources.StudentSchedule && !p.Disabled);
					break;
				case "Student360Mobile.Pages.StudentDocumentsPage":
					isNotValid = !menuPage.viewModel.Portals.Any(p => p.PortalName == AppResources.Documents && !p.Disabled);
					break;
				case "Student360Mobile.Pages.ExternalLinks":
					isNotValid = !menuPage.viewModel.Portals.Any(p => p.IsMyLinksTile);
					break;
				case "Student360Mobile.Pages.FeesAndBillingPage":
					isNotValid = !menuPage.viewModel.Portals.Any(p => p.PortalName == AppResources.FeeTitle && !p.Disabled);
					break;
				case "Student360Mobile.Pages.GradesTabbedPage":
					isNotValid = !menuPage.viewModel.Portals.Any(p => p.PortalName == AppResources.Grades && !p.Disabled);
					break;
				case "Student360Mobile.Pages.MealServiceTabbedPage":
					isNotValid = !menuPage.viewModel.Portals.Any(p => p.PortalName == AppResources.MealService && !p.Disabled);
					break;
				case "Student360Mobile.Pages.MealServiceTransactionsPage":
					isNotValid = !menuPage.viewModel.Portals.Any(p => p.PortalName == AppResources.MealService && !p.Disabled);
					break;
				case "Student360Mobile.Pages.OnlinePaymentPage":
					isNotValid = !menuPage.viewModel.Portals.Any(p => p.PortalName == AppResources.OnlinePayment && !p.Disabled);
					break;
				case "Student360Mobile.Pages.StudentDetailsPage":
					isNotValid = !menuPage.viewModel.Portals.Any(p => p.PortalName == AppResources.StudentDetails && !p.Disabled);
					break;
				case "Student360Mobile.Pages.StudentPortfolioPage":
					isNotValid = !menuPage.viewModel.Portals.Any(p => p.PortalName == AppResources.StudentPortfolio && !p.Disabled);
					break;
				case "Student360Mobile.Pages.TransportationPage":
					isNotValid = !menuPage.viewModel.Portals.Any(p => p.PortalName == AppResources.Transportation && !p.Disabled);
					break;
				case "Student360Mobile.Pages.UpdateHouseholdDataParent":
					isNotValid = !menuPage.viewModel.Portals.Any(p => p.PortalName == AppResources.UpdateHouseholdData && !p.Disabled);
					break;
				case "Student360Mobile.Pages.StudentIDCardPage":
					isNotValid = false;
					break;
				default:
					isNotValid = true;
					break;
			}

			if (isNotValid) {
				Detail = new NavigationPage(new StudentHomePage());
			} else {
				// Activator.CreateInstance needs a public parameterless constructor, and the new
				// page gets none of the old page's constructor arguments (for example, the course
				// filter on AssignmentsPage).
				Detail = new NavigationPage((Page)Activator.CreateInstance(page.RootPage.GetType()));
			}
			// Closes the menu whichever page was chosen.
			IsPresented = false;
		}

		/// <summary>
		/// Only an AssignedPortal selected from a ListView is handled. Analytics records the portal
		/// description, student id and academic year, using empty strings when the student or year
		/// is missing.
		/// </summary>
		async void OnMenuSelected(object sender, SelectedItemChangedEventArgs e) {
			//make sure there is an item selected
			if (e.SelectedItem is AssignedPortal selectedPortal && sender is ListView lv) {
				// Track event
				var eventName = "Student Page Changed";
				var eventProps = new Dictionary<string, string> {
					{ "Page Portal Description", selectedPortal.PortalDescription },
					{ "Student Id", Globals.SelectedStudent?.Id.ToString() ?? string.Empty },
					{ "Academic Year", Globals.SelectedYear?.AYIdentifier ?? string.Empty },
				};
				Analytics.TrackEvent(eventName, eventProps);

				// Reset
				lv.SelectedItem = null;
				
				await GoToNewPortal(selectedPortal);
			}
		}

		/// <summary>
		/// A disabled portal is ignored completely: no navigation, no recolouring, and the menu
		/// stays open. An unknown description changes no page but still recolours the menu and
		/// closes it.
		/// </summary>
		async Task GoToNewPortal(AssignedPortal selectedPortal, string courseName = "") {
			if (!selectedPortal.Disabled) {
				switch(selectedPortal?.PortalDescription) {
					case "/mobileHome":
						Detail = new NavigationPage(new StudentHomePage());
						break;
					case "/announcements":
						Detail = new NavigationPage(new AnnouncementsPage());
						break;
					case "/assignments":
						if (!string.IsNullOrEmpty(courseName)) {
							// "Algebra:1234" gives course "Algebra" and section 1234. "Algebra"
							// gives section 0. "Algebra:x" fails TryParse and also leaves 0. With
							// more than one colon, only the first two parts are used.
							string course = courseName.IndexOf(':') > -1 ? courseName.Split(':')[0] : courseName;
							int sectionId = 0;
							if (courseName.IndexOf(':') > -1) {
								int.TryParse(courseName.Split(':')[1], out sectionId);
							}
							Detail = new NavigationPage(new AssignmentsPage(sectionId, -1, course));
						} else {
							Detail = new NavigationPage(new AssignmentsPage());
						}
						break;
					case "/attendance":
						Detail = new NavigationPage(new AttendancePage());
						break;
					case "/schedule":
						Detail = new NavigationPage(new CourseSchedulePage());
						break;
					case "/behavior":
						Detail = new NavigationPage(new BehaviorPage());
						break;
					case "/discipline":
						Detail = new NavigationPage(new BehaviorPage());
						break;
					case "/studentdocuments":
						Detail = new NavigationPage(new StudentDocumentsPage());
						break;
					case "/feesandbilling":
						Detail = new NavigationPage(new FeesAndBillingPage());
						break;
					case "/reportcardgrades":
						Detail = new NavigationPage(new GradesTabbedPage());
						break;
					case "/mealservice":
						// V10 users get the transactions page; all others get the tabbed meal
						// page.
						if (Globals.User.V10)
							Detail = new NavigationPage(new MealServiceTransactionsPage());
						else
							Detail = new NavigationPage(new MealServiceTabbedPage());
						break;
					case "/onlinepayment":
						Detail = new NavigationPage(new OnlinePaymentPage());
						break;
					case "/studentdetails":
						Detail = new NavigationPage(new StudentDetailsPage());
						break;
					case "/portfolios":
						Detail = new NavigationPage(new StudentPortfolioPage());
						break;
					case "/transportation":
						Detail = new NavigationPage(new TransportationPage());
						break;
					case "/academichistory":
						Detail = new NavigationPage(new AcademicHistoryPage());
						break;
					case "/staffAnnouncements":
						Detail = new NavigationPage(new AnnouncementsPage(true));
						break;
					case "/mobilePreferences":
						Detail = new NavigationPage(new UserPreferencesPage("StudentMasterDetailPage"));
						break;
					case "/mobileLogout":
						await Utilities.Logout();
						break;
					// The family list is made non-null first. A non-V10 district with anything
					// other than exactly one family (an empty list included) clears the list and
					// opens the family chooser, with NavigationCode left at 100. Otherwise the
					// code is reset to 0 and the update form opens directly.
					case "/parentportaldataupdate":
						Globals.FamilyIdUHD = Globals.User.FamilyId;
						Globals.NavigationCode = 100;
						if(Globals.onlineRegistrationFamilies == null) { Globals.onlineRegistrationFamilies = new List<OnlineRegistrationFamilies>(); }
						if (!Globals.DistrictLogin.V10) {
							if (Globals.onlineRegistrationFamilies?.Count != 1) {
								Globals.onlineRegistrationFamilies = new List<OnlineRegistrationFamilies>();
								Detail = new NavigationPage(new HouseholdParentMultipleFamilies(true));
								break;
							}
						}
						Globals.NavigationCode = 0;
						Detail = new NavigationPage(new UpdateHouseholdDataParent());
						break;
					case "/freereducedmealappsummary":
						Globals.FRMAFamily = null;
						Detail = new NavigationPage(new FRMAStudentSummaryPage(null));
						break;
					case "/externallinks":
						Detail = new NavigationPage(new ExternalLinks(false));
						break;
					case "/idcard":
						Detail = new NavigationPage(new StudentIDCardPage());
						break;
					case "/commLog":
						// These staff entries replace the whole application main page, leaving
						// this shell entirely.
						Application.Current.MainPage = new StaffMasterDetailPage(NavigationType.CommunicationLog);
						break;
					case "/myClasses":
						Application.Current.MainPage = new StaffMasterDetailPage(NavigationType.MyClasses);
						break;
					case "/selectSchool":
						// School and year selection are pushed onto the current detail stack, so
						// the back button pops them.
						await Detail.Navigation.PushAsync(new SelectSchoolPage());
						break;
					case "/selectYear":
						await Detail.Navigation.PushAsync(new SelectYearPage(false, "NEWYEAR"));
						break;
					case "/selectStudent":
						Application.Current.MainPage = new StaffMasterDetailPage(NavigationType.StudentSummary);
						break;
					case "/onlineregistration":
						Globals.FamilyIdUHD = Globals.User.FamilyId;
						Globals.NavigationCode = 100;
						// Families are fetched only when none are cached. Non-V10 districts then
						// clear the list and open the family chooser; V10 districts go straight to
						// the registration form list.
						if(Globals.onlineRegistrationFamilies == null || Globals.onlineRegistrationFamilies.Any() == false) { Globals.onlineRegistrationFamilies = await Globals.SisService.GetOnlineRegistrationFamilies(true); }
						if(!Globals.DistrictLogin.V10) {
							Globals.onlineRegistrationFamilies = new List<OnlineRegistrationFamilies>();
							Detail = new NavigationPage(new HouseholdParentMultipleFamilies(false));
						} else {
							Globals.NavigationCode = 0;
							Globals.ORParentType = "Household Parent";
							try {
								// The null-conditional keeps the "Household Parent" default when
								// no family matches the id.
								Globals.ORParentType = Globals.onlineRegistrationFamilies.Where(o => o.FamilyId == Globals.FamilyIdUHD).FirstOrDefault()?.ParentType ?? Globals.ORParentType;
							} catch(Exception) {

							}
							Detail = new NavigationPage(new OnlineRegDataFormList());
						}
						break;
					case "/eforms":
						Detail = new NavigationPage(new EFormsListPage());
						break;
					case "/eformsstaff/:staffpage":
						Detail = new NavigationPage(new EFormsListPage(NavigationType.StaffEforms));
						break;
					case "/behaviorreferrallist":
						Detail = new NavigationPage(new BehaviorReferralList());
						break;
				}

				//double check the current item
				foreach (var item in menuPage.viewModel.Portals) {
					// Matching is by PortalDescription. For labels, a disabled entry turns light
					// gray even when it is the selected one; icon colour ignores Disabled.
					item.BackgroundColor = (item.PortalDescription == selectedPortal.PortalDescription) ? IxroliaColors.SelectedMenuBackgroundColor : Color.Transparent;
					item.LabelColor = item.Disabled ? Color.LightGray : (item.PortalDescription == selectedPortal.PortalDescription) ? IxroliaColors.IxroliaBlue : IxroliaColors.FontColor;
					item.IconColor = (item.PortalDescription == selectedPortal.PortalDescription) ? IxroliaColors.IxroliaBlue : IxroliaColors.IconColor;
				}

				// Closes the menu after any handled portal, including one with no matching case.
				IsPresented = false;
			}
		}
	}
}
