/*
 * Shows the selected student's behavior referrals as a list under a student header, and offers row
 * actions based on the user's permission codes, the referral's Status text, and whether the user
 * is its referrer or named disciplinarian. OnAppearing sets up the add icon and the all-staff
 * toggle, fills the header, then awaits GetDataAsync. On its first run, GetDataAsync loads
 * referral preferences into Globals and syncs the toggle before fetching referrals with the
 * toggle's setting. Row actions that save or delete set blnFirstTimeLoad back to true, so the next
 * GetDataAsync reloads preferences again. The same flag keeps the toggle handler from acting while
 * the page sets the toggle in code.
 */
namespace Student360Mobile.Pages
{
    using Acr.UserDialogs;
    using Student360Mobile.Models;
    using ClassroomDisciplineReferralDTO = Student360Mobile.ClassroomDisciplineReferralDTO;
    using static Student360Mobile.Models.UserPreferences;
    using Student360Mobile.Resx;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BehaviorReferralList : ContentPage
    {
        /// <summary>
        /// True until the first load finishes. While true, GetDataAsync reloads preferences and
        /// OnShowEntriesByAllStaffToggled ignores Toggled events.
        /// </summary>
        bool blnFirstTimeLoad = true;
        /// <summary>
        /// Set only in OnAppearing, when V10 is off and the user holds PD_VER. Nothing here clears
        /// it, so once set it stays true for the page instance and decides the all-staff section's
        /// visibility in GetDataAsync.
        /// </summary>
        private bool HasViewAllPermission;

        public BehaviorReferralList()
        {
            this.InitializeComponent();
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            Title = "Behavior Referral";

            // Both permission blocks are skipped under V10, so the add icon keeps its markup state
            // and HasViewAllPermission stays false.
            if (!Globals.DistrictLogin.V10)
            {
                if (Globals.UserPermissionList.Any(o => o.PermissionCode == "PD_CNRFASITSY" || o.PermissionCode == "PD_CNRAVO"))
                {
                    // Puts a single private-use character in the icon label and shows it for users
                    // holding either create code.
                    AddNewMetarialIcon.Text = "\uE147";
                    AddNewMetarialIcon.IsVisible = true;
                }
            }
            if (!Globals.DistrictLogin.V10)
            {
                if (Globals.UserPermissionList.Any(o => o.PermissionCode == "PD_VER"))
                {
                    bool showEntriesByAll = true;
                    HasViewAllPermission = true;
                    this.stackAllEntries.IsVisible = true;
                    // Preferences are null before the first GetDataAsync, so on first appearance
                    // the toggle defaults to on. Setting IsToggled can raise the Toggled handler;
                    // on first appearance blnFirstTimeLoad makes that a no-op, and later the value
                    // written back is the one just read.
                    if (Globals.DisciplineReferralPreferences != null)
                    {
                        showEntriesByAll = Globals.DisciplineReferralPreferences.pub_blnshowAllStaffEntries;
                    }

                    this.ShowEntriesByAllStaffToggle.IsToggled = showEntriesByAll;
                }
            }
            // The header comes only from Globals and needs no service call, so it is filled before
            // the referral load is awaited.
            this.AddFormHeader();
            await GetDataAsync();
            // GetDataAsync normally clears the flag itself. This assignment also clears it when
            // the first-load branch threw before reaching its own assignment.
            blnFirstTimeLoad = false;
        }

        async void OnShowEntriesByAllStaffToggled(Object sender, ToggledEventArgs e)
        {
            // Skips Toggled events raised while OnAppearing or the first GetDataAsync set the
            // toggle in code.
            if (!blnFirstTimeLoad)
            {
                // Only the in-memory Globals copy changes; nothing shown here sends it to the
                // service. The refetch then reads the toggle directly.
                Globals.DisciplineReferralPreferences.pub_blnshowAllStaffEntries = this.ShowEntriesByAllStaffToggle.IsToggled;
                await GetDataAsync();
            }
        }

        public async System.Threading.Tasks.Task GetDataAsync()
        {
            IsBusy = false;
            // The dialog is shown before the try so the finally hides it even when a service call
            // throws.
            UserDialogs.Instance.ShowLoading(null, null);
            try
            {

            bool hideTeams = false;

            if (blnFirstTimeLoad)
            {
                var prefTask = Globals.SisService.GetBehaviorReferralPreferences();
                await System.Threading.Tasks.Task.WhenAll(prefTask);
                Globals.DisciplineReferralPreferences = await prefTask;

                // A null result from the service is replaced by a default instance, so the
                // property reads below and in the toggle handler don't fail.
                if (Globals.DisciplineReferralPreferences == null)
                {
                    Globals.DisciplineReferralPreferences = new DisciplineReferralPreferences();
                }

                // The toggle starts on only when the saved preference is on and the user has
                // view-all rights, or under V10 with view-all rights. Otherwise it is forced off.
                // Example: a user without PD_VER gets false whatever the preference says.
                if ((Globals.DisciplineReferralPreferences.pub_blnshowAllStaffEntries && HasViewAllPermission) || (Globals.DistrictLogin.V10 && HasViewAllPermission))
                {
                    this.ShowEntriesByAllStaffToggle.IsToggled = true;
                    this.stackAllEntries.IsVisible = true;
                }
                else
                {
                    this.ShowEntriesByAllStaffToggle.IsToggled = false;
                    this.stackAllEntries.IsVisible = false;
                }
                blnFirstTimeLoad = false;
            }

            // Visibility is re-applied on every load from HasViewAllPermission alone, overriding
            // what the first-load branch chose.
            if (HasViewAllPermission)
            {
                this.stackAllEntries.IsVisible = true;
            }
            else
            {
                this.stackAllEntries.IsVisible = false;
            }
            var showAllStaff = false;
            // All-staff mode also sets hideTeams. With the toggle off, both flags go to the
            // service as false.
            if (this.ShowEntriesByAllStaffToggle.IsToggled)
            {
                showAllStaff = true;
                hideTeams = true;
            }
            var referralReadTask = Globals.SisService.GetClassroomDisciplineReferrals(showAllStaff, Globals.SelectedStudent.Id, hideTeams);
            await System.Threading.Tasks.Task.WhenAll(referralReadTask);
            var referrals = await referralReadTask;

            // Rewrites each returned row for display. StaffName becomes "Created by " plus the
            // name in all-staff mode and empty otherwise. Notes are tail-truncated to one line
            // when DisplaySingleLineOfNotes is set, and word-wrapped otherwise.
            foreach (ClassroomDisciplineReferralDTO m in referrals)
            {
                m.StaffName = showAllStaff ? "Created by " + m.StaffName : "";
                if (Globals.DisciplineReferralPreferences.DisplaySingleLineOfNotes)
                {
                    m.lineBreakMode = LineBreakMode.TailTruncation;
                }
                else
                {
                    m.lineBreakMode = LineBreakMode.WordWrap;
                }
            }
            BehaviorList.ItemsSource = referrals;
            // Clearing the selection after the new source is bound leaves no row highlighted, so
            // the same row can be tapped again.
            BehaviorList.SelectedItem = null;
            }
            catch (Exception ex)
            {
                // Errors are only traced; the list keeps whatever items it had before.
                Utilities.DebugTrace(ex.Message);
            }
            finally
            {
                UserDialogs.Instance.HideLoading();
            }
        }

        private void AddFormHeader()
        {
            Utilities.DebugTrace("AddFormHeader");
            StudentHeaderGrid.IsVisible = true;

            // Finds the selected student in Globals.StudentList by Id to get the photo, display
            // name and school.
            var student = Globals.StudentList.Where(o => o.Id == Globals.SelectedStudent.Id).FirstOrDefault();
            // Falls back to the bundled NoPhoto.png when the student has no image.
            if (student.image != null)
            {
                HeaderImage.Source = student.image;
            }
            else
                HeaderImage.Source = ImageSource.FromFile("NoPhoto.png");

            FormNameLabel1.Text = student.DisplayName;
            FormNameLabel2.Text = student.SchoolEnroll;
            // The second label defaults to the school and is replaced only when a status text
            // applies. Any exception in this block is swallowed, leaving the school shown.
            try
            {
                // EnrollmentStatus 2 gives the Withdrawn resource text followed by the withdrawal
                // date in MM/dd/yy form; any other value gives an empty string.
                var enrollStatus = Globals.StudentList.Where(o => o.Id == Globals.SelectedStudent.Id).FirstOrDefault().CurrentEnrollment?.EnrollmentStatus == 2 ? AppResources.Withdrawn + " " + string.Format("{0:MM/dd/yy}", Globals.StudentList.Where(o => o.Id == Globals.SelectedStudent.Id).FirstOrDefault().CurrentEnrollment.WithdrawalDate) : string.Empty;
                if (string.IsNullOrEmpty(enrollStatus))
                {
                    // Checked only when not withdrawn: EnrollmentStatus 0 gives the literal
                    // "Projected". A null CurrentEnrollment makes both comparisons false through
                    // the null-conditional, so the label keeps the school.
                    enrollStatus = Globals.StudentList.Where(o => o.Id == Globals.SelectedStudent.Id).FirstOrDefault().CurrentEnrollment?.EnrollmentStatus == 0 ? "Projected" : string.Empty;
                }
                if (!string.IsNullOrEmpty(enrollStatus))
                {
                    FormNameLabel2.Text = enrollStatus;
                }

            }
            catch (Exception)
            {
            }
        }

        private async void AddNewButton_Tapped(System.Object sender, EventArgs e)
        {
            // Opens the detail page in Edit mode for a new referral. It has Id and CourseId 0,
            // Date at DateTime.MinValue, no time, the selected student as its only student, and
            // the current user as referrer.
            List<Student360Mobile.Models.Student> sList = new List<Student360Mobile.Models.Student>();
            sList.Add(Globals.SelectedStudent);
            await this.Navigation.PushModalAsync(new BehaviorReferralDetailPage(new ClassroomDisciplineReferralDTO { Id = 0, CourseId = 0, Date = DateTime.MinValue, Time = null, StudentId = Globals.SelectedStudent.Id, Students = sList, ReferredByUserId = Globals.User.Id }, "Edit"));
        }

        /// <summary>
        /// Builds the action-sheet labels for one referral, in a fixed order: note or admin
        /// comment, Edit, Submit to Admin, View, Delete. Users without a create code but with
        /// PD_VER get View alone. Under V10 the list is always empty.
        /// </summary>
        private List<string> CreateActionSheetForBehavior(ClassroomDisciplineReferralDTO item)
        {
            List<string> buttons = new List<string>();
            bool hasCreatePermission = Globals.UserPermissionList.Any(o => o.PermissionCode == "PD_CNRFASITSY" || o.PermissionCode == "PD_CNRAVO");
            bool hasViewPermission = Globals.UserPermissionList.Any(o => o.PermissionCode == "PD_VER");

            if (!Globals.DistrictLogin.V10 && hasCreatePermission)
            {
                // This tests the same two codes as hasCreatePermission, so it is true whenever
                // this branch runs, and every listed status gets a note label.
                bool hasGenericPermission = Globals.UserPermissionList.Any(o => o.PermissionCode == "PD_CNRFASITSY" || o.PermissionCode == "PD_CNRAVO");
                bool hasProcessPermission = Globals.UserPermissionList.Any(o => o.PermissionCode == "PD_PRBD");
                bool hasAddNotesNewDisciplinePermission = Globals.UserPermissionList.Any(o => o.PermissionCode == "PD_ARTD");
                if (item.Status == "Accepted" || item.Status == "In Progress" || item.Status == "Classroom Action" || item.Status == "No Action Needed" || item.Status == "Closed" || item.Status == "Submitted to Admin" || item.Status == "Rejected")
                {
                    if ((hasProcessPermission || LoggedInUserIsDisciplinarian(item)) || (hasGenericPermission))
                    {
                        // Closed referrals get "Add Admin Comment"; the other listed statuses get
                        // "Add Note".
                        buttons.Add(item.Status == "Closed" ? "Add Admin Comment" : "Add Note");
                    }
                }

                // Edit needs canEdit, an In Progress or Classroom Action status, and
                // canAccessStudent. A Rejected row passes canEdit but not the inner status check,
                // so it gets no Edit.
                if (this.canEdit(item))
                {
                    if (item.Status == "In Progress" || item.Status == "Classroom Action")
                    {
                        if (this.canAccessStudent(item))
                            buttons.Add("Edit");
                    }
                }

                // In Progress rows can be submitted only through canSubmit, which requires the
                // referrer. Rejected rows can be submitted by the referrer or the disciplinarian.
                // Example: the disciplinarian sees Submit on a Rejected row but not on an In
                // Progress one.
                if (item.Status == "In Progress" || item.Status == "Rejected")
                {
                    //owner of full entry only for In Progress
                    if (item.Status == "In Progress" && canSubmit(item))
                    {
                        buttons.Add("Submit to Admin");
                    }

                    //owner of full entry for status of Rejected or disciplinarian
                    else if (item.Status == "Rejected")
                    {
                        if (this.LoggedInUserIsOwner(item) || LoggedInUserIsDisciplinarian(item))
                        {
                            buttons.Add("Submit to Admin");
                        }
                    }
                }

                // View is offered to the referrer or the disciplinarian whatever the status.
                if (LoggedInUserIsOwner(item) || LoggedInUserIsDisciplinarian(item))
                {
                    buttons.Add("View");
                }

                // The status must be in both this list and canDelete's list, which leaves In
                // Progress, Classroom Action and Rejected. canDelete also requires the referrer or
                // the disciplinarian.
                if ((item.Status == "In Progress" || item.Status == "Classroom Action" || item.Status == "Submitted to Admin" || item.Status == "Rejected") && this.canDelete(item))
                {
                    buttons.Add("Delete");
                }
            }
            else if (!Globals.DistrictLogin.V10 && hasViewPermission)
            {
                // can only view entries on the behavior tab

                buttons.Add("View");
            }

            return buttons;
        }

        private bool canEdit(ClassroomDisciplineReferralDTO item)
        {
            return (item.Status == "In Progress" || item.Status == "Rejected" || item.Status == "Classroom Action") && (this.LoggedInUserIsDisciplinarian(item) || this.LoggedInUserIsOwner(item));
        }
        /// <summary>
        /// Unlike canEdit and canDelete, only the referrer qualifies, and Rejected is not accepted.
        /// </summary>
        private bool canSubmit(ClassroomDisciplineReferralDTO item)
        {
            return (item.Status == "In Progress" || item.Status == "Classroom Action") && this.LoggedInUserIsOwner(item);
        }
        private bool canDelete(ClassroomDisciplineReferralDTO item)
        {
            return (item.Status == "In Progress" || item.Status == "Rejected" || item.Status == "Classroom Action") && (this.LoggedInUserIsDisciplinarian(item) || this.LoggedInUserIsOwner(item));
        }

        /// <summary>
        /// Returns false for the single-letter statuses A, S and C, and true for any other value,
        /// including the spelled-out statuses used above.
        /// </summary>
        private bool canAccessStudent(ClassroomDisciplineReferralDTO item)
        {
            var allowAccess = false;

            if (item.Status == "A" || item.Status == "S" || item.Status == "C")
            {
                return allowAccess;
            }

            allowAccess = true;

            return allowAccess;
        }

        /// <summary>
        /// Returns false for statuses A, S or C, or when Globals.StudentListByStaff is null or
        /// empty. Otherwise it returns true as soon as a listed student who is neither unknown nor
        /// a non-student has a matching StudentId in that staff list.
        /// </summary>
        private bool CanAccessStudentV10(ClassroomDisciplineReferralDTO item)
        {
            var allowAccess = false;

            if (item.Status == "A" || item.Status == "S" || item.Status == "C")
            {
                return false;
            }

            if (Globals.StudentListByStaff == null || !Globals.StudentListByStaff.Any())
            {
                return allowAccess;
            }

            foreach (var stud in item.Students)
            {
                if (stud.UnknownStudent == false && stud.NonStudent == false)
                {
                    var studAccess = Globals.StudentListByStaff.Where(o => o.StudentId == stud.Id).Any();

                    if (studAccess)
                    {
                            allowAccess = true;
                        return true;
                    }
                }
            }

            return allowAccess;
        }

        private async void BehaviorList_ItemTapped(System.Object sender, ItemTappedEventArgs e)
        {
            // Acts only when V10 is off. Cancel or a dismissed sheet returns a label no case
            // matches, so nothing happens.
            if (!Globals.DistrictLogin.V10)
            {
                if (e.Item is ClassroomDisciplineReferralDTO selectedItem)
                {
                    List<string> buttons = this.CreateActionSheetForBehavior(selectedItem);
                    var action = await DisplayActionSheet("", AppResources.Cancel, null, buttons.ToArray());
                    // The save call takes a list, so the chosen referral is wrapped in a one-item
                    // list.
                    var refItem = new List<ClassroomDisciplineReferralDTO>();
                    switch (action)
                    {
                        // Each status-changing case sets StatusId, saves, then sets
                        // blnFirstTimeLoad so GetDataAsync reloads preferences and re-syncs the
                        // toggle before refetching.
                        case "Accept":
                            selectedItem.StatusId = "5";
                            refItem.Add(selectedItem);
                            await Globals.SisService.SaveClassroomDisciplineReferral(refItem);
                            this.blnFirstTimeLoad = true;
                            await this.GetDataAsync();
                            break;
                        case "Add Note":
                            await this.Navigation.PushModalAsync(new BehaviorReferralNotes(selectedItem, "Add Note", false));
                            break;
                        case "Add Admin Comment":
                            await this.Navigation.PushModalAsync(new BehaviorReferralNotes(selectedItem, "Add Admin Comment", false));
                            break;
                        case "Classroom Action":
                            selectedItem.StatusId = "7";
                            refItem.Add(selectedItem);
                            await Globals.SisService.SaveClassroomDisciplineReferral(refItem);
                            this.blnFirstTimeLoad = true;
                            await this.GetDataAsync();
                            break;
                        case "Edit":
                            await this.Navigation.PushModalAsync(new BehaviorReferralDetailPage(selectedItem, "Edit"));
                            break;
                        case "Mark No Action Needed":
                            selectedItem.StatusId = "8";
                            refItem.Add(selectedItem);
                            await Globals.SisService.SaveClassroomDisciplineReferral(refItem);
                            this.blnFirstTimeLoad = true;
                            await this.GetDataAsync();
                            break;
                        case "Reject":
                            selectedItem.StatusId = "9";
                            refItem.Add(selectedItem);
                            await Globals.SisService.SaveClassroomDisciplineReferral(refItem);
                            this.blnFirstTimeLoad = true;
                            await this.GetDataAsync();
                            break;
                        case "Reopen":
                            selectedItem.StatusId = "1";
                            refItem.Add(selectedItem);
                            await Globals.SisService.SaveClassroomDisciplineReferral(refItem);
                            this.blnFirstTimeLoad = true;
                            await this.GetDataAsync();
                            break;
                        case "Submit to Admin":
                        case "Submitted":
                            selectedItem.Status = Globals.DistrictLogin.V10 ? "S" : selectedItem.Status;

                            // StatusId becomes 2 only when it is null, 1, 9 or 7; any other
                            // StatusId is saved unchanged.
                            if (selectedItem.StatusId == null ||
                                selectedItem.StatusId == "1" ||
                                selectedItem.StatusId == "9" ||
                                selectedItem.StatusId == "7"
                                )                            //in progress or rejected
                            {
                                selectedItem.StatusId = "2";                  //submited to admin
                            }

                            refItem.Add(selectedItem);
                            await Globals.SisService.SaveClassroomDisciplineReferral(refItem);
                            this.blnFirstTimeLoad = true;
                            await this.GetDataAsync();

                            break;
                        case "View":
                            await this.Navigation.PushModalAsync(new BehaviorReferralDetailPage(selectedItem, "View"));

                            break;
                        case "Delete":
                            // Deletion runs only after the user confirms. GetDataAsync's finally
                            // hides the loading dialog shown here, and the next line hides it
                            // again.
                            if (await DisplayAlert("Delete Referral", "Are you sure you want to delete this referral?", "Ok", "Cancel"))
                            {
                                UserDialogs.Instance.ShowLoading(null, null);
                                await Globals.SisService.DeleteClassroomDisciplineReferral(selectedItem.Id);
                                this.blnFirstTimeLoad = true;
                                await this.GetDataAsync();
                                UserDialogs.Instance.HideLoading();
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Builds "LastName, FirstName", or just LastName when FirstName is empty, and compares it
        /// with Disciplinarian ignoring case. Example: LastName X and FirstName Y give "x, y". An
        /// empty or null Disciplinarian never matches.
        /// </summary>
        private bool LoggedInUserIsDisciplinarian(ClassroomDisciplineReferralDTO currentItem)
        {
            if (!string.IsNullOrEmpty(currentItem.Disciplinarian))
            {
                if ((Globals.User.LastName + (string.IsNullOrEmpty(Globals.User.FirstName) ? "" : (", " + Globals.User.FirstName))).ToLower() == currentItem.Disciplinarian.ToLower())
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        private bool LoggedInUserIsOwner(ClassroomDisciplineReferralDTO currentItem)
        {
            // The referrer check is a plain Id comparison with ReferredByUserId.
            return Globals.User.Id == currentItem.ReferredByUserId;
        }
    }
}
