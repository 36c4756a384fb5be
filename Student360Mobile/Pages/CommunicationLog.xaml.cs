/*
 * Shows the staff member's communication log entries as a list and lets them view, edit, delete or
 * add entries, or jump to a student's own pages. GetDataAsync does the loading: on a "first load"
 * pass it reads the log preferences to set the all-staff toggle, then fetches entries and type
 * lookups in parallel, builds each student's display name from the staff name-format preferences,
 * and binds the list newest first. blnFirstTimeLoad is state shared by the constructor,
 * OnAppearing, GetDataAsync and the toggle handler, and it decides when preferences are reread and
 * when toggle changes reload. Another page can set the static StudentId and RedirectToAddNewLog so
 * the next OnAppearing opens the add-new detail page instead of loading.
 */
using static Student360Mobile.Models.UserPreferences;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Student360Mobile.Models;
using Student360Mobile.Enumerations;
using Student360Mobile.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    public partial class CommunicationLog : ContentPage
    {
        /// <summary>
        /// Static, so any page can set it; OnAppearing reads and clears it for the add-new
        /// redirect, and StudentLinkTapped and RedirectToCommLogDetail overwrite it with the tapped
        /// entry's student.
        /// </summary>
        public static int StudentId { get; set; } = 0;
        public static string StudentDisplayName { get; set; } = "";
        public static bool RedirectToAddNewLog { get; set; } = false;
        /// <summary>
        /// Last fetched list, kept so a delete can remove one entry locally and StudentLinkTapped
        /// can find an entry by its display text.
        /// </summary>
        private List<CommunicationLogDTO> commLogData;
        private bool HasViewAllPermission;
        private bool blnFirstTimeLoad = true; // first time loading this page, get comm log preferences from DB

        public CommunicationLog()
        {
            InitializeComponent();

            Title = Resx.AppResources.CommunicationLog;

            // Add New appears whenever V10 is false; otherwise it needs this exact permission
            // name, compared case-sensitively, unlike the view-all check below.
            if (!Globals.DistrictLogin.V10 || Globals.UserPermissionList.Where(o => o.PermissionName == "Add Edit My Communication Log").Count() > 0)
            {
                ToolbarItems.Add(new ToolbarItem
                {
                    Text = Resx.AppResources.AddNew,
                    Icon = "addnew.png",
                    Command = new Command(async () => await OnAddNewLogClicked())
                });
            }

            ToolbarItems.Add(new ToolbarItem
            {
                Text = Resx.AppResources.User + " " + Resx.AppResources.Preferences, // appears below icon
                Icon = "gear.png",
                Command = new Command(() =>
                {
                    // Marks the next load as a first load, so coming back from the preferences
                    // page rereads the log preferences and resets the toggle from them.
                    blnFirstTimeLoad = true;
                    Navigation.PushAsync(new UserPreferencesPage(""));
                })
            });

            // && binds tighter than ||, so this is (not V10 and the older view-all permission) or
            // (V10 and the newer one); names are compared case-insensitively and null names never
            // match.
            if (!Globals.DistrictLogin.V10 && Globals.UserPermissionList.Any(o => o.PermissionName?.ToLower() == "View All Staff Parent Contact Logs".ToLower()) || 
               (Globals.DistrictLogin.V10 && Globals.UserPermissionList.Any(o => o.PermissionName?.ToLower() == "View All Communication Logs".ToLower())))
            {
                HasViewAllPermission = true;
                // Only a starting value; the first-load pass of GetDataAsync sets the toggle again
                // from preferences, and while blnFirstTimeLoad is true
                // OnShowEntriesByAllStaffToggled does not reload.
                ShowEntriesByAllStaffToggle.IsToggled = true;
                stackAllEntries.IsVisible = true;
            }

            IsBusy = false;

            Globals.StaffHomePressed = false;

            // Not removed in OnDisappearing, so a save on the detail page refreshes this list even
            // while this page is covered.
            MessagingCenter.Subscribe<CommunicationLogDetail>(this, "COMMUNICATIONLOGSAVED", async (sender) =>
            {
                await GetDataAsync();
            });
        }

        protected override async void OnAppearing()
        {
            // Subscribed on each appearance and removed in OnDisappearing, so the alert only shows
            // while this page is on screen.
            MessagingCenter.Subscribe<VelneVoService>(this, "NOTC", (sender) =>
            {
                DisplayAlert(Resx.AppResources.NOTC, Resx.AppResources.NOTCMessage, "OK");
            });
            // The static flags are cleared before navigating so that returning from the detail
            // page loads the list instead of redirecting again; this path skips base.OnAppearing
            // and the data load.
            if (StudentId > 0 && RedirectToAddNewLog)
            {
                int StudId = StudentId;
                StudentId = 0;
                RedirectToAddNewLog = false;
                blnFirstTimeLoad = true;
                await RedirectToLogDetail(StudId);
            }
            else
            {
                base.OnAppearing();

                // Returning from the photo picker or camera keeps the current list without
                // refetching.
                if (Globals.ReturningFromPhotoSelectOrCamera)
                {
                    return;
                }

                await GetDataAsync();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<VelneVoService>(this, "NOTC");
        }

        public async Task RedirectToLogDetail(int StudentId)
        {
            // Opens the detail page in AddNew mode for Globals.SelectedStudent with no existing
            // entry.
            await Navigation.PushModalAsync(new CommunicationLogDetail(Globals.SelectedStudent, CommunicationLogDetail.RedirectFrom.AddNew, null));
        }

        public async Task GetDataAsync()
        {
            IsBusy = false; // for some reason beginning of this method might be reached time after time and we don't want it NOT to run

            // Paired with HideLoading in finally, so the overlay closes even when a call throws;
            // errors are only traced and the list keeps its earlier contents.
            UserDialogs.Instance.ShowLoading();
            try
            {

            if (blnFirstTimeLoad)
            {
                Task<CommunicationLogPreferences> prefTask = Globals.SisService.GetCommunicationLogPreferences();

                await Task.WhenAll(prefTask);
                Globals.CommLogPreferences = await prefTask;

                // A CommunicationLogsCreatedBy of 0 turns the toggle on, but only for users with
                // the view-all permission; every other case turns it off.
                if (Globals.CommLogPreferences.CommunicationLogsCreatedBy == 0 && HasViewAllPermission)
                {
                    ShowEntriesByAllStaffToggle.IsToggled = true;
                    stackAllEntries.IsVisible = true;
                }
                else
                {
                    ShowEntriesByAllStaffToggle.IsToggled = false;
                    stackAllEntries.IsVisible = false;
                }
                // Cleared only after the toggle is set, so toggling above does not start a second
                // load through the toggle handler.
                blnFirstTimeLoad = false;
            }

            // Reapplied on every load, so the panel is visible whenever the user has the view-all
            // permission, whatever the preference set above.
            if (HasViewAllPermission)
            {
                stackAllEntries.IsVisible = true;
            }
            else
            {
                stackAllEntries.IsVisible = false;
            }

            // Inverted flag: toggle on sends 0 and off sends 1, the same value the preference uses
            // to turn the toggle on.
            int showEntriesByAllStaff = 1;

            if (ShowEntriesByAllStaffToggle.IsToggled == true)
            {
                showEntriesByAllStaff = 0;
            }

            // Both requests start before either is awaited, so they run concurrently.
            Task<List<CommunicationLogDTO>> CommLogReadTask = Globals.SisService.GetCommunicationLog(0, 0, true, showEntriesByAllStaff);
            Task<List<LookUpData>> CommLogTypeTask = Globals.SisService.GetCommunicationLogTypes();

            await Task.WhenAll(CommLogReadTask, CommLogTypeTask);

            commLogData = await CommLogReadTask;
            List<LookUpData> commLogType = await CommLogTypeTask;

            // Example with First "Ann", Last "Lee", Middle "Marie", nickname "Annie" shown, middle
            // format "SFL": "LNF" gives Lee, Ann "Annie" M; "FNLI" gives Ann "Annie" M L; "FILN"
            // gives A "Annie" M Lee; any other format gives Ann "Annie" M Lee.
            foreach (CommunicationLogDTO item in commLogData)
            {
                var FirstName = item.FirstName;
                var LastName = item.LastName;
                var NickName = item.NickName;
                var MiddleName = item.MiddleName;

                item.StudentDisplayName = "";

                if (Globals.StaffGeneralPreferences.StudentNameFormat == "LNF")
                {
                    item.StudentDisplayName = LastName + ", ";
                }

                if (Globals.StaffGeneralPreferences.StudentNameFormat != "FILN")
                {
                    item.StudentDisplayName = item.StudentDisplayName + FirstName;
                }

                if (Globals.StaffGeneralPreferences.StudentNameFormat == "FILN")
                {
                    // Substring(0, 1) throws on an empty name, and the outer catch then ends the
                    // whole load with only a trace.
                    item.StudentDisplayName = item.StudentDisplayName + FirstName.Substring(0, 1);
                }

                if (Globals.StaffGeneralPreferences.ShowNickname && !string.IsNullOrEmpty(NickName))
                {
                    item.StudentDisplayName = item.StudentDisplayName + " \"" + NickName + "\"";
                }

                if (Globals.StaffGeneralPreferences.StudentMiddleNameFormat == "SEN" && !string.IsNullOrEmpty(MiddleName))
                {
                    item.StudentDisplayName = item.StudentDisplayName + " " + MiddleName;
                }

                if (Globals.StaffGeneralPreferences.StudentMiddleNameFormat == "SFL" && !string.IsNullOrEmpty(MiddleName))
                {
                    item.StudentDisplayName = item.StudentDisplayName + " " + MiddleName.Substring(0, 1);
                }

                if (Globals.StaffGeneralPreferences.StudentNameFormat != "LNF" && Globals.StaffGeneralPreferences.StudentNameFormat != "FNLI")
                {
                    item.StudentDisplayName = item.StudentDisplayName + " " + LastName;
                }

                if (Globals.StaffGeneralPreferences.StudentNameFormat == "FNLI")
                {
                    item.StudentDisplayName = item.StudentDisplayName + " " + LastName.Substring(0, 1);
                }

                try
                {
                    // An entry whose TypeId has no matching lookup gets an empty description
                    // instead of null.
                    item.TypeDescription = commLogType.Where(o => o.Id == item.TypeId).FirstOrDefault()?.Code ?? "";
                }
                catch (Exception)
                {
                    item.TypeDescription = "";
                }

                try
                {
                    item.StaffName = "Created by " + item.StaffName;
                }
                catch (Exception e)
                {
                    Utilities.DebugTrace(e.Message);
                    item.TypeDescription = "";
                }

                // Rows show staff details only when the toggle is on and the all-staff panel is
                // visible.
                if (ShowEntriesByAllStaffToggle.IsToggled == true && stackAllEntries.IsVisible == true)
                {
                    item.AllStaffVisible = true;
                }
                else
                {
                    item.AllStaffVisible = false;
                }

                item.ShowShortNotes = false;
                item.ShowShortNotes = false;

                // Relies on Globals.CommLogPreferences having been loaded by a first-load pass.
                if (Globals.CommLogPreferences.DisplaySingleLineOfNotes == true)
                {
                    item.ShowShortNotes = true;
                }
                else
                {
                    item.ShowShortNotes = false;
                }

                // Every row gets the same fixed edit and delete text; per-entry permissions are
                // checked only when a row is tapped.
                item.CanEditText = "";
                item.CanDeleteText = "Delete";
            }

            // Newest first by date, then by time within a date.
            var data = commLogData.OrderByDescending(o => o.Date).ThenByDescending(o => o.Time);
            CommLogList.ItemsSource = data;

            // Clears any highlighted row after rebinding.
            CommLogList.SelectedItem = null;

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

        public async Task OnAddNewLogClicked()
        {
            // Cleared so the add-new flow does not start from a previously chosen entry.
            Globals.CommLogData = null;

            await Navigation.PushModalAsync(new NavigationPage(new SelectStudentPage(NavigationType.CommunicationLog)));
        }

        public async void OnShowEntriesByAllStaffToggled(object sender, ToggledEventArgs e)
        {
            // This method is executed by a toggle event for each view from which it's run from
            // This method is also run when this page is present and the ItemSource is set in GetDataAsync.
            // We don't need to run this upon initial setting of ItemSource within GetDataAsync, but from then 
            // it's perfect for updates

            if (!blnFirstTimeLoad)
            {
                await GetDataAsync();
            }
        }

        private async void StudentLinkTapped(object sender, EventArgs e)
        {
            // Guards against a second tap starting another load while the first is still awaiting.
            if (!IsBusy)
            {
                if (e == null) return; // has to be an EventArgs parameter because of control, but e is useless

                IsBusy = true;
                UserDialogs.Instance.ShowLoading();

                // Uses the tapped label's bound entry; if there is none, falls back to the first
                // entry whose display name equals the label text.
                StudentId = ((((Label)sender).BindingContext as CommunicationLogDTO) ?? commLogData.Where(o => o.StudentDisplayName == ((Label)sender).Text).FirstOrDefault()).StudentId;

                // Globals.StudentList is replaced with only this student, and element 0 of the
                // results is taken as the selected student and its current enrollment.
                Globals.StudentList = await Globals.SisService.GetStudents(new int[] { StudentId });
                Globals.StudentEnrollments = await Globals.SisService.GetStudentEnrollmentsByStudentIds();
                Globals.SelectedStudent = Globals.StudentList[0];
                Globals.SelectedStudent.CurrentEnrollment = Globals.StudentEnrollments[0];
                Globals.SelectedStudent.DisplayName = ((Label)sender).Text;

                Utilities.SetupStudentList();

                UserDialogs.Instance.HideLoading();

                // The list is unbound before the whole main page is replaced, which leaves this
                // page's navigation stack.
                CommLogList.ItemsSource = null;

                Application.Current.MainPage = new StudentMasterDetailPage();
                IsBusy = false;
            }
        }

        /// <summary>
        /// Refetches the tapped entry by its id so the detail page gets the server's copy rather
        /// than the list row, and opens nothing if that fetch finds no entry.
        /// </summary>
        private async Task RedirectToCommLogDetail(CommunicationLogDTO StudentData, CommunicationLogDetail.RedirectFrom action) 
        {
            UserDialogs.Instance.ShowLoading();

            StudentId = StudentData.StudentId;
            StudentDisplayName = StudentData.StudentDisplayName;
            RedirectToAddNewLog = false;
            Student student;

            // A student already in Globals.StudentList is reused; otherwise it is fetched and
            // becomes Globals.SelectedStudent, replacing the whole student list.
            if (Globals.StudentList == null || Globals.StudentList.Where(o => o.Id == StudentData.StudentId).Count() == 0)
            {
                Acr.UserDialogs.UserDialogs.Instance.ShowLoading();
                Globals.StudentList = await Globals.SisService.GetStudents(new int[] { StudentData.StudentId });
                Globals.StudentEnrollments = await Globals.SisService.GetStudentEnrollmentsByStudentIds();
                Globals.SelectedStudent = Globals.StudentList[0];
                Globals.SelectedStudent.CurrentEnrollment = Globals.StudentEnrollments[0];
                Globals.SelectedStudent.DisplayName = StudentData.StudentDisplayName;

                Utilities.SetupStudentList();

                student = Globals.SelectedStudent;
            }
            else
            {
                student = Globals.StudentList.Where(o => o.Id == StudentData.StudentId).FirstOrDefault();
            }

            // The entry id goes in the first argument, so the result holds that single entry.
            Task<List<CommunicationLogDTO>> CommLogReadTask = Globals.SisService.GetCommunicationLog(StudentData.Id, 0, true, 0);

            await Task.WhenAll(CommLogReadTask);

            var commLogData = await CommLogReadTask;
            StudentData = commLogData.FirstOrDefault();

            UserDialogs.Instance.HideLoading();

            if (StudentData != null)
            {
                await Navigation.PushModalAsync(new CommunicationLogDetail(student, action, StudentData));
            }
        }

        private async void CommLogList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            List<string> ActionSheetButtons = new List<string>();

            CommunicationLogDTO selectedItem = (CommunicationLogDTO)e.Item;

            CommLogList.SelectedItem = null;

            Globals.CommLogData = null;

            // The View button is always there; Edit and Delete are added below only when the rules
            // match.
            ActionSheetButtons.Add("View"); // Always can view everything

            // With V10 false, Edit needs no permission but only for the user's own entries; with
            // V10 true, own entries need the "My" permission and other staff's entries need the
            // "All" one.
            if ((!Globals.DistrictLogin.V10 && selectedItem.StaffId == Globals.User.FacultyStaffId) || 
                (Globals.DistrictLogin.V10 && selectedItem.StaffId == Globals.User.MemberId && Globals.UserPermissionList.Where(o => o.PermissionName == "Add Edit My Communication Log").Count() > 0) ||
                (Globals.DistrictLogin.V10 && selectedItem.StaffId != Globals.User.MemberId && Globals.UserPermissionList.Where(o => o.PermissionName == "Add Edit All Communication Logs").Count() > 0))
            {
                ActionSheetButtons.Add("Edit");
            }

            // Like Edit, but with V10 true the permission must also carry the listed PrivilegeId,
            // and with V10 false a permission is needed as well.
            if (
                (!Globals.DistrictLogin.V10 && selectedItem.StaffId == Globals.User.FacultyStaffId && Globals.UserPermissionList.Where(o => o.PermissionName == "Delete Parent Contact Log Entries").Count() > 0) ||
                (
                 (Globals.DistrictLogin.V10 && selectedItem.StaffId == Globals.User.MemberId && Globals.UserPermissionList.Where(o => o.PermissionName == "Delete My Communication Log" && o.PrivilegeId == 2562).Count() > 0) ||
                 (Globals.DistrictLogin.V10 && selectedItem.StaffId != Globals.User.MemberId && Globals.UserPermissionList.Where(o => o.PermissionName == "Delete All Communication Logs" && o.PrivilegeId == 2563).Count() > 0) 
                )
               )
            {
                ActionSheetButtons.Add("Delete");
            }

            var selectedAction = await DisplayActionSheet("", Resx.AppResources.Cancel, null, ActionSheetButtons.ToArray());

            // The sheet returns the cancel text when Cancel is chosen, so comparing with the same
            // resource string detects it.
            if (selectedAction == Resx.AppResources.Cancel)
            {
                return;
            }

            if (selectedAction == "View")
            {
                IsBusy = false;
                await RedirectToCommLogDetail(selectedItem, CommunicationLogDetail.RedirectFrom.View);
            }
            else if (selectedAction == "Edit")
            {
                IsBusy = false;
                await RedirectToCommLogDetail(selectedItem, CommunicationLogDetail.RedirectFrom.Edit);
            }
            else if (selectedAction == "Delete" && !IsBusy)
            {
                var delete = await DisplayAlert("Delete Entry", "Are you sure you want to delete this Communication Log entry?", "OK", "Cancel");

                if (delete)
                {
                    UserDialogs.Instance.ShowLoading();

                    IsBusy = true;

                    await Globals.SisService.DeleteCommunicationLog(selectedItem.Id);

                    // After the server delete the entry is removed locally and the list re-sorted
                    // and rebound, with no new fetch.
                    commLogData.Remove(selectedItem);

                    var data = commLogData.OrderByDescending(o => o.Date).ThenByDescending(o => o.Time).ToList();
                    CommLogList.ItemsSource = data;

                    IsBusy = false;

                    UserDialogs.Instance.HideLoading();
                }
            }

            // Reset on every path that reaches the end, including after View and Edit return.
            IsBusy = false;
        }
    }
}
