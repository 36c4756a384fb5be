/*
 * Shows and edits the signed-in user's preferences. On each appearance it loads communication log
 * preferences from the SIS service into Globals, and also behavior referral preferences for
 * teachers who are allowed to see them. It does this fetch only once per page instance, then sets
 * the visibility and state of each control from the user type, district login flags, device
 * settings and permissions. Toggle handlers write changes either to the device Settings or back
 * through Globals.SisService. Other buttons handle logout, feedback email, the privacy policy and
 * navigation to the password, email and notification pages.
 */
namespace Student360Mobile.Pages
{
  using Acr.UserDialogs;
  using Student360Mobile.Enumerations;
  using Student360Mobile.Helpers;
  using Student360Mobile.Interfaces;
  using Student360Mobile.Models;
  using static Student360Mobile.Models.UserPreferences;
  using Student360Mobile.Resx;
  using global::System;
  using global::System.Collections.Generic;
  using global::System.Linq;
  using global::System.Threading.Tasks;
  using Xamarin.Essentials;
  using Xamarin.Forms;
  using Xamarin.Forms.Xaml;
  using Globals = Globals;
  using Settings = Helpers.Settings;
  using Utilities = Utilities;

  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class UserPreferencesPage : ContentPage
  {
    /// <summary>
    /// Filled by BindPreferences, which runs only for teachers; OnStudentPhotoToggled reads this
    /// object and saves it back.
    /// </summary>
    private OneSISAttendance oneSISAttendancePreferences;
    /// <summary>
    /// Cleared after the first successful fetch, so a later OnAppearing, for example on returning
    /// from a pushed page, reuses the preferences already stored in Globals.
    /// </summary>
    private bool blnRefreshPreferences = true;
    /// <summary>
    /// Becomes true in OnAppearing only for teachers on non-V10 districts who hold the GO_VAUPL
    /// permission; nothing on this page sets it back to false.
    /// </summary>
    private bool showBehaviorPreferencesBlock = false;
    /// <summary>
    /// Compared with the two master-detail page names when ChangePasswordPage sends "PopAsync";
    /// with the default empty value neither branch matches and the message has no effect.
    /// </summary>
    private string redirectFromPage = "";
    public UserPreferencesPage(string redirectFrom = "")
    {
      this.InitializeComponent();
      redirectFromPage = redirectFrom;
    }

    protected async override void OnAppearing()
    {
      bool boolCancelEvent = false;
      // Unsubscribing first keeps repeated OnAppearing calls from stacking duplicate handlers,
      // each of which would replace MainPage again.
      MessagingCenter.Unsubscribe<ChangePasswordPage>(this, "PopAsync");
      MessagingCenter.Subscribe<ChangePasswordPage>(this, "PopAsync", (sender) =>
      {
        // A matching origin replaces the whole MainPage with a fresh master-detail page, which
        // discards this page's navigation stack; the staff variant opens on
        // NavigationType.SelectStudent.
        if (redirectFromPage == "StudentMasterDetailPage")
        {
          boolCancelEvent = true;
          Application.Current.MainPage = new StudentMasterDetailPage();
        }
        else if (redirectFromPage == "StaffMasterDetailPage")
        {
          boolCancelEvent = true;
          Application.Current.MainPage = new StaffMasterDetailPage(NavigationType.SelectStudent);
        }
      });

      base.OnAppearing();
      if (boolCancelEvent)
      {
        return;
      }

      if (Globals.User.UserType == (int)UserType.Teacher && !Globals.DistrictLogin.V10)
      {
        if (Globals.UserPermissionList.Any(o => o.PermissionCode == "GO_VAUPL"))
        {
          showBehaviorPreferencesBlock = true;
        }
      }

      // The change email button appears only for parents, and only when the district enables it.
      this.ChangeEmailButton.IsVisible = Globals.DistrictLogin.DisplayChangeEmailAddress && Globals.User.UserType == (byte)UserType.Parent;

      if (blnRefreshPreferences)
      {
        // Task.WhenAll over a single task simply waits for it, and the following await then
        // returns the result that has already completed.
        Task<CommunicationLogPreferences> prefTask = Globals.SisService.GetCommunicationLogPreferences();
        await Task.WhenAll(prefTask);
        Globals.CommLogPreferences = await prefTask;

        if (showBehaviorPreferencesBlock)
        {
          Task<DisciplineReferralPreferences> behTask = Globals.SisService.GetBehaviorReferralPreferences();
          await Task.WhenAll(behTask);
          Globals.DisciplineReferralPreferences = await behTask;
          // A null result is replaced with a default object so that the toggle bindings below and
          // the referral handlers can dereference it.
          if (Globals.DisciplineReferralPreferences == null)
          {
            Globals.DisciplineReferralPreferences = new DisciplineReferralPreferences();
          }
        }

        blnRefreshPreferences = false;
      }

      if (Globals.User.UserType == (int)UserType.Student && !Globals.DistrictLogin.AllowStudentsToChangeTheirPassword)
      {
        this.ChangePasswordButton.IsVisible = false;
      }

      NotificationPrefsButton.IsVisible = Globals.DisplayNotificationPrefs;
      DistrictNameLabel.Text = Globals.CurrentHost.name;
      AppVersionLabel.Text = "Mobile v" + Utilities.GetVersionString();
      WebVersionLabel.Text = "Web " + Globals.DistrictLogin.OneSISVersion;
      ClassicVersionLabel.Text = "Classic " + Globals.DistrictLogin.LegacyVersion;
      YearLabel.Text = Globals.CopyrightYear;
      // If reading the build date throws, the label is hidden rather than letting the page fail to
      // load.
      try
      {
        BuildDateLabel.Text = "Build " + Utilities.GetBuildDate();
      }
      catch (Exception)
      {
        BuildDateLabel.IsVisible = false;
      }

      // fingerprint option
      fingerprintStack.IsVisible = false;
      // The biometric row is shown only when the host enables it, a password is remembered and the
      // platform service reports biometrics available; any exception hides the row and is traced.
      try
      {
        if (Globals.CurrentHost.EnableBiometric && !string.IsNullOrEmpty(Settings.RememberedPassword))
        {
          IBiometricPopupInterface loader = DependencyService.Get<IBiometricPopupInterface>();
          if (loader.BiometricAvailable())
          {
            fingerprintStack.IsVisible = true;
          }
        }
      }
      catch (Exception ex)
      {
        fingerprintStack.IsVisible = false;
        Utilities.DebugTrace(ex.Message ?? "");
      }
      // Restoring a stored true value raises OnFingerprintToggled, which returns at once because
      // Settings.UseFingerprint is already true.
      if (fingerprintStack.IsVisible)
      {
        this.fingerprintToggle.IsToggled = Settings.UseFingerprint;
      }

      this.UserNameLabel.Text = Globals.User.UserName;
      // This replaces the earlier visibility. Because && binds tighter than ||, the button shows
      // for a teacher without AD passwords on V10 or without staff Google authentication, for any
      // parent, or for a student the district allows. For example, a student with the allowance
      // off matches none of these and stays hidden.
      this.ChangePasswordButton.IsVisible = Globals.User.UserType == (int)UserType.Teacher && !Globals.DistrictLogin.StaffUserUseADPassword
                                             && (Globals.DistrictLogin.V10 || !Globals.DistrictLogin.ActivateGoogleAuthenticationForStaff)
                                             || Globals.User.UserType == (int)UserType.Parent || Globals.User.UserType == (int)UserType.Student && Globals.DistrictLogin.AllowStudentsToChangeTheirPassword;
      // For teachers the section always shows on non-V10 districts; on V10 it needs the "View My
      // Communication Log" permission.
      if (Globals.User.UserType == (int)UserType.Teacher)
      {
        if (!Globals.DistrictLogin.V10 || Globals.UserPermissionList.Where(o => o.PermissionName == "View My Communication Log").Count() > 0)
        {
          this.CommunicationLogStack.IsVisible = true;
          // Which permission name unlocks the all-staff toggle depends on V10, and the match
          // ignores case. A CommunicationLogsCreatedBy of 0 means all staff, matching the values
          // written by OnEntriesCreatedByAllStaffToggled.
          if ((!Globals.DistrictLogin.V10 && Globals.UserPermissionList.Where(o => o.PermissionName?.ToLower() == "View All Staff Parent Contact Logs".ToLower()).Count() > 0) ||
              (Globals.DistrictLogin.V10 && Globals.UserPermissionList.Where(o => o.PermissionName?.ToLower() == "View All Communication Logs".ToLower()).Count() > 0))
          {
            this.EntriesCreatedByAllStaffLabel.IsVisible = true;
            this.EntriesCreatedByAllStaffToggle.IsVisible = true;
            this.EntriesCreatedByAllStaffToggle.IsToggled = false;
            if (Globals.CommLogPreferences.CommunicationLogsCreatedBy == 0)
            {
              this.EntriesCreatedByAllStaffToggle.IsToggled = true;
            }
          }
          else
          {
            this.EntriesCreatedByAllStaffLabel.IsVisible = false;
            this.EntriesCreatedByAllStaffToggle.IsVisible = false;
          }
          this.CommLogNotesToggle.IsToggled = Globals.CommLogPreferences.DisplaySingleLineOfNotes;
        }
      }


      if (showBehaviorPreferencesBlock)
      {
        this.BehaviorReferrallStack.IsVisible = true;
        this.BehaviorReferralAllStaffToggle.IsToggled = Globals.DisciplineReferralPreferences.pub_blnshowAllStaffEntries;
        this.BehaviorReferralOneLineNoteToggle.IsToggled = Globals.DisciplineReferralPreferences.DisplaySingleLineOfNotes;
      }
      else
      {
        this.BehaviorReferrallStack.IsVisible = false;
      }

      // Both the user type and UserIsTeacher must hold before the attendance preferences are
      // loaded.
      if (Globals.User.UserType == (int)UserType.Teacher && Globals.User.UserIsTeacher)
      {
        this.teacherStack.IsVisible = true;
        this.gotoMyClassAtLogin.IsToggled = Settings.GoToMyClassesAfterLogin;

        await this.BindPreferences();
      }

      this.defaultAbsenceCodeLabel.Text = Settings.AbsenceCodeForScanning;
      // The page body becomes visible only after every control's visibility and state has been
      // set.
      this.PageView.IsVisible = true;
    }
    private void OnChangePasswordClicked(object sender, EventArgs e)
    {
      Navigation.PushAsync(new ChangePasswordPage());
    }

    private async void OnPrivacyPolicyClicked(object sender, EventArgs e)
    {
      await Utilities.ShowPrivacyPolicy();
    }

    /// <summary>
    /// After confirmation, Globals.Clear empties the session and KickstartPage replaces the whole
    /// app page; declining only shows a toast.
    /// </summary>
    private async void OnLogoutClicked(object sender, EventArgs e)
    {
      bool confirmLogout = await this.DisplayAlert(AppResources.LogOutTitle, AppResources.LogOutQuestion, AppResources.Yes, AppResources.No);
      if (confirmLogout)
      {
        UserDialogs.Instance.Toast(AppResources.LogoutConfirmed, TimeSpan.FromMilliseconds(1500));
        {
          Globals.Clear();
          Application.Current.MainPage = new KickstartPage();
        }
      }
      else
      {
        UserDialogs.Instance.Toast(AppResources.LogoutCanceled, TimeSpan.FromMilliseconds(1500));
      }
    }

    /// <summary>
    /// The early return covers OnAppearing restoring a true value. Turning the toggle on with
    /// biometrics unavailable changes nothing. Every other path, including exceptions, clears
    /// AskFingerprint. A failed authentication resets the toggle, which re-enters this handler
    /// through the off branch.
    /// </summary>
    private async void OnFingerprintToggled(object sender, ToggledEventArgs e)
    {
      if (this.fingerprintToggle.IsToggled && Settings.UseFingerprint)
      {
        return;
      }

      try
      {
        if (this.fingerprintToggle.IsToggled)
        {
          IBiometricPopupInterface loader = DependencyService.Get<IBiometricPopupInterface>();
          if (loader.BiometricAvailable())
          {
            await loader.Authenticate("", "", "", "Cancel");
            Settings.AskFingerprint = false;
            if (loader.IsAuthenticated)
            {
              Settings.UseFingerprint = true;
            }
            else
            {
              Settings.UseFingerprint = false;
              this.fingerprintToggle.IsToggled = false;
            }
          }
        }
        else
        {
          Settings.UseFingerprint = false;
          Settings.AskFingerprint = false;
        }
      }
      catch (Exception ex)
      {
        Settings.UseFingerprint = false;
        Settings.AskFingerprint = false;
        Utilities.DebugTrace(ex.Message ?? "");
      }
    }
    private void OnStudentPhotoToggled(object sender, ToggledEventArgs e)
    {
      // The comparison stops a save when BindPreferences sets the toggle to the value it has just
      // loaded.
      if (this.studentPhotoToggle.IsToggled != this.oneSISAttendancePreferences.ShowPhotos)
      {
        this.oneSISAttendancePreferences.ShowPhotos = this.studentPhotoToggle.IsToggled;
        Globals.SisService.SaveOneSISAttendancePreferences(this.oneSISAttendancePreferences);
      }
    }
    private void OnCommLogNotesToggled(object sender, ToggledEventArgs e)
    {
      // The comparison skips a save when OnAppearing sets the toggle from the stored value.
      if (this.CommLogNotesToggle.IsToggled != Globals.CommLogPreferences.DisplaySingleLineOfNotes)
      {
        Globals.CommLogPreferences.DisplaySingleLineOfNotes = this.CommLogNotesToggle.IsToggled;
        Globals.SisService.SaveOneSISCommunicationLogPreferences(Globals.CommLogPreferences);
      }
    }

    /// <summary>
    /// The preference follows the toggle, and UseAttendance is set to true in both cases.
    /// </summary>
    private void OnGotoMyClassAtLoginToggled(object sender, ToggledEventArgs e)
    {
      if (this.gotoMyClassAtLogin.IsToggled)
      {
        Settings.GoToMyClassesAfterLogin = true;
      }
      else
      {
        Settings.GoToMyClassesAfterLogin = false;
      }

      Settings.UseAttendance = true;
    }

    /// <summary>
    /// The stored value is 0 when the toggle is on (all staff) and 1 when it is off; it is saved on
    /// every toggle, with no comparison.
    /// </summary>
    private void OnEntriesCreatedByAllStaffToggled(object sender, ToggledEventArgs e)
    {
      if (this.EntriesCreatedByAllStaffToggle.IsToggled)
      {
        Globals.CommLogPreferences.CommunicationLogsCreatedBy = 0;
      }
      else
      {
        Globals.CommLogPreferences.CommunicationLogsCreatedBy = 1;
      }

      Globals.SisService.SaveOneSISCommunicationLogPreferences(Globals.CommLogPreferences);
    }

    /// <summary>
    /// Unlike the one-line-note handler, this saves on every toggle event, with no comparison
    /// against the stored value.
    /// </summary>
    private void BehaviorReferralAllStaffToggled(object sender, ToggledEventArgs e)
    {
      Globals.DisciplineReferralPreferences.pub_blnshowAllStaffEntries = this.BehaviorReferralAllStaffToggle.IsToggled;
      Globals.SisService.SaveBehaviorReferralPreferences(Globals.DisciplineReferralPreferences);
    }
    private void BehaviorReferralOneLineNoteToggled(object sender, ToggledEventArgs e)
    {
      if (this.BehaviorReferralOneLineNoteToggle.IsToggled != Globals.DisciplineReferralPreferences.DisplaySingleLineOfNotes)
      {
        Globals.DisciplineReferralPreferences.DisplaySingleLineOfNotes = this.BehaviorReferralOneLineNoteToggle.IsToggled;
        Globals.SisService.SaveBehaviorReferralPreferences(Globals.DisciplineReferralPreferences);
      }
    }

    /// <summary>
    /// Setting the toggle here raises OnStudentPhotoToggled, whose comparison finds the values
    /// equal and skips saving.
    /// </summary>
    private async Task BindPreferences()
    {
      this.oneSISAttendancePreferences = await Globals.SisService.GetOneSISAttendancePreferences();
      this.studentPhotoToggle.IsToggled = this.oneSISAttendancePreferences.ShowPhotos;
    }

    /// <summary>
    /// The district's V10 flag decides which notification preferences page is pushed.
    /// </summary>
    private void OnNotificationPreferencesButtonClicked(object sender, EventArgs e)
    {
      if (Globals.DistrictLogin.V10)
      {
        Navigation.PushAsync(new NotificationPreferencesV10Page());
        return;
      }
      else
      {
        Navigation.PushAsync(new NotificationPreferencesV9Page());
        return;
      }
    }

    /// <summary>
    /// Clearing the setting also clears the label, because the label is re-read from Settings.
    /// </summary>
    private void OnDefaultAbsenceClearClicked(object sender, EventArgs e)
    {
      Settings.AbsenceCodeForScanning = string.Empty;
      this.defaultAbsenceCodeLabel.Text = Settings.AbsenceCodeForScanning;
    }

    /// <summary>
    /// Choosing Cancel or dismissing the sheet matches no case, so nothing happens; the null
    /// argument means the sheet has no destructive button.
    /// </summary>
    private async void OnFeedbackClicked(object sender, EventArgs e)
    {
      var result = await this.DisplayActionSheet(
        AppResources.Feedback,
        "Cancel",
        null,
        "Email",
        "App Store");

      switch (result)
      {
        case "Email":
          {
            // Email is async void, so this call is not awaited and the handler ends before the
            // mail composer opens.
            this.Email();
            break;
          }

        case "App Store":
          {
            await Utilities.GoToStore();
            break;
          }
      }
    }

    /// <summary>
    /// The body holds the district, the user name, the app version, the device idiom and model, and
    /// the OS platform and version. It ends with an empty "Brief Description: " line for the user
    /// to fill in, and the subject carries the same version string.
    /// </summary>
    private async void Email()
    {
      string body = $"School District: {Globals.DistrictLogin.DistrictName}\nUser Name: {Globals.User.UserName}\nIxrolia SIS Student 360 Version: {Utilities.GetVersionString()}\n"
                + $"Device: {DeviceInfo.Idiom} {DeviceInfo.Model}\n"
                + $"OS Version: {DeviceInfo.Platform} {DeviceInfo.Version}\n"
                + "Brief Description: ";
      await Utilities.SendEmail("sismobile@sisvendor.example", $"Ixrolia SIS Student 360 Feedback - v{Utilities.GetVersionString()}", body);
    }

    private void ChangeEmailButton_Clicked(object sender, EventArgs e)
    {
      Navigation.PushAsync(new ChangeEmailPage());
    }
  }
}
