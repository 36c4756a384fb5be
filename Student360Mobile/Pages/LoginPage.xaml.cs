/*
 * Runs the sign-in screen: it checks that the district settings loaded, builds the role tabs for
 * non-V10 districts, restores the remembered user, shows the district branding and message, stores
 * the current host in the local SQLite database, and runs a version gate that sets `_proceed`.
 * Password, biometric and Google sign-in all end in DoLogin, which gets a token, checks the
 * account status, saves login info and then sends staff and parent/student users down separate
 * data-loading paths that replace Application.Current.MainPage. `_scope` (1 staff, 2 parent, 3
 * student) is set by the tab handlers, sent with the logon and saved as RememberedUserType.
 * `_proceed` gates every login attempt, and most results are handed on through Globals. The
 * district picker switches hosts and rebuilds the page, restoring the previous globals if the
 * switch fails.
 */
using Acr.UserDialogs;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Student360Mobile.CustomControls;
using Student360Mobile.Enumerations;
using Student360Mobile.Helpers;
using Student360Mobile.Interfaces;
using Student360Mobile.Models;
using Student360Mobile.Services;
using Xamarin.Auth;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using UnderlineableLabel = Student360Mobile.CustomControls.UnderlineableLabel;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        static private readonly JsonSerializerSettings jsonSettings = new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore, MissingMemberHandling = MissingMemberHandling.Ignore }; //Ignores nulls and potential undefined object nodes 
        private string _password;
        /// <summary>
        /// Role sent to the logon calls: 1 staff, 2 parent, 3 student, as set by the tab handlers.
        /// SaveLoginInfo and GoogleSignIn_Tapped store it as RememberedUserType, and DoLogin forces
        /// it to 1 on V10 districts.
        /// </summary>
        private int _scope;
        private string _username;
        /// <summary>
        /// Gate checked at the top of DoLogin; while false, login attempts do nothing. The
        /// constructor sets it for automatic registration logins, and each DoVersionCheck run sets
        /// it again, clearing it when the app or device version blocks login.
        /// </summary>
        bool _proceed;
        private Account account;

        /// <summary>
        /// Guards against repeated Google taps: GoogleSignIn_Tapped sets it, and every completion,
        /// failure and cancel path of the Google and login flows clears it.
        /// </summary>
        private bool IsGoogleAuthDisabled = false;
        /// <summary>
        /// Once a biometric prompt fails or is dismissed this stays true, so later appearances of
        /// the same page instance do not prompt again.
        /// </summary>
        private bool _bioMetricCancelled = false;
        
        /// <summary>
        /// The username and password are used only when Globals.RegisterNewFamily is set. They
        /// pre-fill the hidden form as a parent login, so that OnAppearing can log in without user
        /// input.
        /// </summary>
        public LoginPage(string username = "", string password = "")
        {
            InitializeComponent();

            // English stays in force until a parent/student login succeeds;
            // GetDataForParentsAndStudents then switches to the user's language.
            Utilities.SetCulture("en");

            ToolbarItems.Add(new ToolbarItem(Resx.AppResources.Settings, "gear.png", () =>
            {
                Navigation.PushAsync(new SettingsPage());
            }));


            if (Globals.RegisterNewFamily && !string.IsNullOrEmpty(username))
            {
                // The page stays hidden during the automatic login. SetView returns early while
                // IsVisible is false, so the tab setup in DoDataBinding leaves the controls alone
                // in this mode.
                IsVisible = false;
                NavigationPage.SetHasNavigationBar(this, false);
                // Scope 2 is the parent role, the same value ParentTabTapped sets.
                _scope = 2;
                UserName.Text = username;
                Password.Text = password;
                _proceed = true;
            }
            else if (Globals.RegisterNewFamily && string.IsNullOrEmpty(username))
            {
                // A registration without credentials cannot log in automatically, so the flag is
                // cleared and the normal form is shown.
                Globals.RegisterNewFamily = false;
            }
        }

        protected override async void OnAppearing()
        {
            // Unsubscribing first keeps repeated appearances from stacking several "NOTC"
            // handlers, each of which would show its own alert.
            MessagingCenter.Unsubscribe<VelneVoService>(this, "NOTC");
            MessagingCenter.Subscribe<VelneVoService>(this, "NOTC", (sender) =>
            {
                DisplayAlert(Resx.AppResources.NOTC, Resx.AppResources.NOTCMessage, "OK");
            }, null);

            // Setup has to finish before the automatic login, because it sets `_proceed`, the
            // scope and the field values that DoLogin reads.
            await SetupLoginPage();
            base.OnAppearing();

            if (Globals.RegisterNewFamily)
            {
                // The automatic registration login goes through the click handler, which ignores
                // its sender and arguments.
                OnLoginClicked(null, null);
            }
        }

        protected override void OnDisappearing()
        {
            // Pairs with the subscription made in OnAppearing, so a page that is no longer on
            // screen shows no alerts.
            MessagingCenter.Unsubscribe<VelneVoService>(this, "NOTC");
            base.OnDisappearing();
        }

        /// <summary>
        /// The order matters: SetupV9Tabs may reset RememberedUserType to staff before
        /// DoDataBinding reads it to choose a tab, and DoVersionCheck has to run last because it
        /// decides `_proceed`, which both the login button and the fingerprint prompt depend on.
        /// Any exception sends the app back to DistrictSearchPage.
        /// </summary>
        private async Task SetupLoginPage()
        {
            try
            {
                //No DistrictLogin so kick them back to district search. Probably failed to connect
                if (string.IsNullOrEmpty(Globals.DistrictLogin.DistrictName))
                {
                    // An empty district name means the district settings never arrived, so the
                    // user is sent back through GoToLogin for the current host instead of seeing
                    // an empty form.
                    await DisplayAlert(Resx.AppResources.NoResponse, Resx.AppResources.NoResponseLoginMessage, Resx.AppResources.Retry);
                    await Utilities.GoToLogin(Globals.CurrentHost);
                    return;
                }

                UserDialogs.Instance.ShowLoading();

                SetupV9Tabs();
                await DoDataBinding();
                // Besides storing the host, this shows the district picker when more than one host
                // is saved.
                SaveHostEntryInSQL();

                await DoVersionCheck();

                UserDialogs.Instance.HideLoading();

                if (_proceed)
                {
                    // The biometric prompt is offered only when the version check allowed login.
                    await FingerprintPrompt();
                }
            }
            catch (Exception)
            {
                await DisplayAlert(Resx.AppResources.Error, Resx.AppResources.Offline, "OK");
                UserDialogs.Instance.HideLoading();
                Application.Current.MainPage = new NavigationPage(new DistrictSearchPage());
            }
        }

        /// <summary>
        /// Chooses the starting tab from RememberedUserType: 2 parent, 3 student, any other value
        /// staff. Each tab handler sets `_scope` and lays out the form through SetView.
        /// GetDataForParentsAndStudents calls this again to reset the form after a no-school-policy
        /// rejection.
        /// </summary>
        private async Task DoDataBinding()
        {
            switch (Helpers.Settings.RememberedUserType)
            {
                case 2:
                    ParentTabTapped(this, new EventArgs());
                    break;
                case 3:
                    StudentTabTapped(this, new EventArgs());
                    break;
                default:
                    StaffTabTapped(this, new EventArgs());
                    break;
            }

            LoginButton.IsEnabled = true;

            // During an automatic registration login the field already holds the username passed
            // to the constructor, so it is not overwritten.
            if (!Globals.RegisterNewFamily)
                UserName.Text = Helpers.Settings.RememberedUser;

            RememberUserName.IsToggled = Helpers.Settings.RememberUserName;

            // The XAML bindings on this page read from the district settings object.
            BindingContext = Globals.DistrictLogin;

            //Set the user name keyboard back to default for the demo site
            if (Globals.CurrentHost.HostId == 1442)
                UserName.Keyboard = Keyboard.Default;

            DistrictLogo.IsVisible = !string.IsNullOrEmpty(Globals.DistrictLogin.DistrictLogo);

            if (! string.IsNullOrWhiteSpace(Globals.DistrictLogin.DistrictLogo))
            {
                // The base64 text is decoded inside the stream factory, so a new MemoryStream is
                // built from fresh bytes each time the image source is read; the Task.Run itself
                // only creates the ImageSource.
                await Task.Run(() => { Globals.DistrictLogin.Logo = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(Globals.DistrictLogin.DistrictLogo))); });
            }

            // When the district has no logo text, a Logo left on the same DistrictLogin object by
            // an earlier load is still shown.
            if (Globals.DistrictLogin.Logo != null)
            {
                DistrictLogo.Source = Globals.DistrictLogin.Logo;
            }


            LoginScreenMessage.IsVisible = !string.IsNullOrEmpty(Globals.DistrictLogin.DistrictLoginMessage);
            HtmlWebViewSource htmlSource = new HtmlWebViewSource();
            htmlSource.SetBinding(HtmlWebViewSource.HtmlProperty, "HTMLDesc");
            // The district message is wrapped in a minimal HTML document with a viewport meta tag,
            // so the WebView lays it out at device width instead of desktop width.
            htmlSource.Html = @"<!DOCTYPE html><html><head><meta name=""viewport"" content=""width=device-width, initial-scale=1""></head><body>" +
                               Globals.DistrictLogin.DistrictLoginMessage + @"</body></html>";
            LoginScreenMessage.Source = htmlSource; //WebViewSource
        }

        /// <summary>
        /// Tabs appear only for non-V10 districts. Staff is always the first tab, and the parent
        /// and student tabs follow only when the district enables them. A remembered role whose tab
        /// is hidden falls back to staff in both `_scope` and settings. For example, a remembered 3
        /// with ParentPortalShowStudentTab false becomes 1, so DoDataBinding opens the staff tab.
        /// </summary>
        private void SetupV9Tabs()
        {
            LoginTabs.IsVisible = !Globals.DistrictLogin.V10;

            if (LoginTabs.IsVisible)
            {
                List<string> tabButtonsSource = new List<string> { Resx.AppResources.Staff };
                if (Globals.DistrictLogin.ParentPortalShowParentTab)
                    tabButtonsSource.Add(Resx.AppResources.Parent);
                if (Helpers.Settings.RememberedUserType == 2 && !Globals.DistrictLogin.ParentPortalShowParentTab)
                {
                    _scope = 1;
                    Helpers.Settings.RememberedUserType = _scope;
                }

                if (Globals.DistrictLogin.ParentPortalShowStudentTab)
                    tabButtonsSource.Add(Resx.AppResources.Student);
                if (Helpers.Settings.RememberedUserType == 3 && !Globals.DistrictLogin.ParentPortalShowStudentTab)
                {
                    _scope = 1;
                    Helpers.Settings.RememberedUserType = _scope;
                }

                // The order of this list is what GetTabIndex uses to turn a tab's text into its
                // index.
                LoginTabs.TabButtonsSource = tabButtonsSource;
            }

        }

        /// <summary>
        /// Login is allowed by default, and nothing is checked unless the app version is below
        /// LastRelease. Example: app "3.2.0", LastRelease "3.3.0", BlockLoginFor "3.2.5". The
        /// platform minimum check runs first, then 3.2.0 compared with 3.2.5 gives -1, which makes
        /// the update mandatory and blocks login. With BlockLoginFor "3.1.0" the result is 1, so
        /// only an optional warning appears and login continues.
        /// </summary>
        private async Task DoVersionCheck()
        {
            _proceed = true;

            if (Globals.CurrentVersion != null)
            {
                var mobileVersion = Utilities.GetVersionString();
                if (CompareVersionText(mobileVersion, Globals.CurrentVersion.LastRelease) < 0)
                {
                    switch (Device.RuntimePlatform)
                    {
                        case Device.iOS:
                            // A positive result means MinimumIos is above the device's OS version,
                            // so this device is too old for the app.
                            if (Globals.CurrentVersion.BlockLoginForBelowMinimumIos && CompareVersionText(Globals.CurrentVersion.MinimumIos, DeviceInfo.Version.ToString()) > 0)
                            {
                                await DisplayAlert(
                                    Resx.AppResources.DeviceBelowMinimum + " " + Device.iOS,
                                    string.Format("{0} {1} iOS {2} {3} {4} {5}", mobileVersion, Resx.AppResources.CurrentVersionRequires, Globals.CurrentVersion.MinimumIos, Resx.AppResources.DeviceIsRunning, DeviceInfo.Version, Resx.AppResources.NotCompatible),
                                    "OK");
                                LoginButton.IsEnabled = false;
                                _proceed = false;
                                // Returning here skips the update prompts; the button stays
                                // disabled for the life of this page.
                                return;
                            }
                            break;

                        case Device.Android:
                            var result = CompareVersionText(Globals.CurrentVersion.MinimumAndroid, DeviceInfo.Version.ToString());
                            if (Globals.CurrentVersion.BlockLoginForBelowMinimumAndroid && result > 0)
                            {
                                await DisplayAlert(
                                    Resx.AppResources.DeviceBelowMinimum + " " + Device.Android,
                                    string.Format("{0} {1} Android {2} {3} {4} {5}", mobileVersion, Resx.AppResources.CurrentVersionRequires, Globals.CurrentVersion.MinimumAndroid, Resx.AppResources.DeviceIsRunning, DeviceInfo.Version, Resx.AppResources.NotCompatible),
                                    "OK");
                                LoginButton.IsEnabled = false;
                                _proceed = false;
                                return;
                            }
                            break;
                    }

                    // `<= 0` blocks an app that is exactly at the BlockLoginFor version as well as
                    // any older one.
                    if (CompareVersionText(mobileVersion, Globals.CurrentVersion.BlockLoginFor) <= 0)
                    {
                        _proceed = false;
                        var updateNow = await DisplayAlert(Globals.CurrentVersion.LastRelease + " " + Resx.AppResources.Available, mobileVersion + " " + Resx.AppResources.UpdateMandatory, Resx.AppResources.UpdateNow, "OK");

                        if (updateNow)
                        {
                            // Opening the store does not re-enable login; `_proceed` stays false.
                            await Utilities.GoToStore();
                        }
                    }
                    else
                    {
                        _proceed = true;
                        // The null-coalescing operator keeps the alert message from being null
                        // when the resource string is missing.
                        var updateNow = await DisplayAlert(Globals.CurrentVersion.LastRelease + " " + Resx.AppResources.Available, Resx.AppResources.UpdateAvailableWarning ?? "", Resx.AppResources.UpdateNow, "OK");

                        if (updateNow)
                        {
                            await Utilities.GoToStore();
                        }
                    }

                    // This runs only in the outdated branch. Otherwise the button keeps the
                    // enabled state set by DoDataBinding.
                    LoginButton.IsEnabled = _proceed;
                }
            }
        }

        /// <summary>
        /// Compares dot-separated numeric segments from left to right and treats a missing segment
        /// as 0, so "1.2" equals "1.2.0" and "10.1" is greater than "9.9". If either text has a
        /// non-numeric segment at a position both are checked at, the whole strings are compared
        /// with string.Compare instead. A null or empty text splits to a single empty segment,
        /// which fails to parse and also takes that string.Compare fallback.
        /// </summary>
        private static int CompareVersionText(string left, string right)
        {
            var a = (left ?? string.Empty).Split('.');
            var b = (right ?? string.Empty).Split('.');
            for (int i = 0; i < Math.Max(a.Length, b.Length); i++)
            {
                // Both values start at 0 and stay 0 for whichever side has run out of segments.
                int x = 0, y = 0;
                if ((i < a.Length && !int.TryParse(a[i], out x)) || (i < b.Length && !int.TryParse(b[i], out y)))
                    return string.Compare(left, right);
                if (x != y)
                    return x.CompareTo(y);
            }
            return 0;
        }

        private void FocusPassword(object sender, EventArgs e)
        {
            Password.Focus();
        }

        /// <summary>
        /// An async void handler; DoLogin catches its own failures, so nothing escapes to the event
        /// source.
        /// </summary>
        private async void OnLoginClicked(object sender, EventArgs e)
        {
            await this.DoLogin();
        }

        private void OnRememberUserNameToggled(object sender, ToggledEventArgs e)
        {
            // Saved at once: SaveLoginInfo uses it to decide whether to keep the username, and
            // FingerprintPrompt requires it to be on.
            Helpers.Settings.RememberUserName = RememberUserName.IsToggled;
        }

        private async void OnForgotPasswordClicked(object sender, EventArgs e)
        {
            // Password recovery is handed to the host's AuthUrl, opened outside the app.
            await Launcher.TryOpenAsync(new Uri(Globals.CurrentHost.AuthUrl));
        }

        private void OnRegisterNewFamilyClicked(object sender, EventArgs e)
        {
            // Replacing the root page discards this login page.
            Application.Current.MainPage = new NavigationPage(new RegisterNewFamily()); //This is registering a New Family - no longer using the FAMILYSELCTIONPAGE
        }

        /// <summary>
        /// Does nothing while `_proceed` is false. An empty googleAuthToken means a
        /// username/password logon; a non-empty one goes through GoogleLogOn. A non-empty
        /// access_token counts as success, after which the account status is checked and the user
        /// is routed by type. Without a token the user sees a failure alert (only when the device
        /// has internet) and the controls are re-enabled.
        /// </summary>
        private async Task DoLogin(string googleAuthToken = "")
        {
            Utilities.DebugTrace("DoLogin Starts");
            string InvalidUserNameErrorMessage = Resx.AppResources.InvalidUserName;
            if (_proceed)
            {
                _username = UserName.Text;
                _password = Password.Text;
                
                if (Globals.DistrictLogin.V10)
                {
                    // V10 districts use a single logon for every role, so scope 1 is sent and
                    // routing relies on the UserType that GetUser returns.
                    _scope = 1;
                }

                // Only a username or a Google token is required; a blank password is passed to the
                // server as it is.
                if (!string.IsNullOrWhiteSpace(_username) || !string.IsNullOrWhiteSpace(googleAuthToken))
                {
                    try
                    {
                        UserDialogs.Instance.ShowLoading(Resx.AppResources.LoggingIn, MaskType.Black);
                        LoginButton.IsEnabled = false;
                        GoogleSignInStack.IsEnabled = false;
                        if(!string.IsNullOrWhiteSpace(googleAuthToken))
                        {
                            // Google failures report that the user was not found instead of an
                            // invalid username.
                            InvalidUserNameErrorMessage = Resx.AppResources.UserNotFound;
                            Token.Login = await Globals.SisService.GoogleLogOn(googleAuthToken, _scope);
                            UserDialogs.Instance.ShowLoading();
                        }
                        else
                        {
                            Token.Login = await Globals.SisService.LogOn(_username, _password, _scope);
                        }

                        if (!string.IsNullOrWhiteSpace(Token.Login.access_token))
                        {
                            // The years of this user, not those a cancelled family registration left behind.
                            Globals.YearList = null;
                            // The user record is fetched only after the token exists, because it
                            // carries the disabled and locked flags checked below.
                            var userInfo = await Globals.SisService.GetUser();
                            string info = string.Empty;

                            // V10 districts get generic wording, while older ones include the user
                            // name in the message.
                            if (userInfo.UserIsDisabled)
                            {
                                //Account Disabled
                                info = Globals.DistrictLogin.V10
                                   ? "User account is not currently active."
                                   : "User " + userInfo.UserName + " - Account has been disabled";
                            }
                            else if (userInfo.UserIsLocked)
                            {
                                info = Globals.DistrictLogin.V10
                                   ? "User account is currently locked."
                                   : "User " + userInfo.UserName + " - Account is not currently active";
                            }

                            //If we have disabled or locked then show dialog and return to login screen
                            if (!String.IsNullOrEmpty(info))
                            {
                                // Makes the hidden auto-registration page visible and clears the
                                // flag, so the next appearance does not retry with the same
                                // credentials.
                                if (Globals.RegisterNewFamily) //Set up the layout for a potential new RegisterNewFamilyAttempt 
                                {
                                    IsVisible = true;
                                    Globals.RegisterNewFamily = false;
                                }

                                LoginButton.IsEnabled = true;
                                IsGoogleAuthDisabled = false;
                                GoogleSignInStack.IsEnabled = true;
                                await DisplayAlert(Resx.AppResources.LoginFailed, info, "OK");
                            }
                            else
                            {

                                // Globals.User has to be set before SaveLoginInfo, which reads its
                                // UserName for analytics.
                                Globals.User = userInfo;
                                await SaveLoginInfo();

                                //Handle Parent and Student login first as they are a set, single direction screen layout
                                //versus Staff where the user can constantly pivot around to different screen layouts
                                if (Globals.User.UserType != 1)
                                {
                                    await LoginForParentsAndStudents();
                                }
                                else if (Globals.DistrictLogin.ForceSDMADMINAudit && _username == "sdmadmin")
                                {
                                    LoginButton.IsEnabled = false;
                                    MessagingCenter.Unsubscribe<SDMADMINAuditLogPage>(this, "AdminLogComplete");
                                    MessagingCenter.Subscribe<SDMADMINAuditLogPage>(this, "AdminLogComplete", async (sender) =>
                                    {
                                        MessagingCenter.Unsubscribe<SDMADMINAuditLogPage>(this, "AdminLogComplete");
                                        // BeginInvokeOnMainThread moves the loading indicator onto
                                        // the UI thread from inside the message handler.
                                        Device.BeginInvokeOnMainThread(() => { UserDialogs.Instance.ShowLoading(); });
                                        await LoginForStaff();
                                    }, null);
                                    UserDialogs.Instance.HideLoading();
                                    await Navigation.PushModalAsync(new SDMADMINAuditLogPage());
                                }
                                else
                                {
                                    await LoginForStaff();
                                }

                                // The global IAzureHandler instance is used; if no platform
                                // implementation is registered it comes back null and the step is
                                // skipped.
                                var azureHandler = DependencyService.Get<IAzureHandler>(DependencyFetchTarget.GlobalInstance);
                                if (azureHandler != null)
                                {
                                    await azureHandler.SaveRegistrationToAzure(Globals.User.Id);
                                }

                                await Globals.SisService.SaveHostID();
                            }
                            UserDialogs.Instance.HideLoading();
                            // Returning here skips the failure cleanup that follows, which applies
                            // only when no token came back.
                            return;
                        }

                        // When the device is offline no alert is shown, but the controls below are
                        // still re-enabled.
                        if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                        {
                            await DisplayAlert(Resx.AppResources.LoginFailed,
                                InvalidUserNameErrorMessage, "OK");
                        }

                        if (Globals.RegisterNewFamily) //Set up the layout for a potential new RegisterNewFamilyAttempt 
                        {
                            IsVisible = true;
                            Globals.RegisterNewFamily = false;
                        }
                        LoginButton.IsEnabled = true;
                        IsGoogleAuthDisabled = false;
                        GoogleSignInStack.IsEnabled = true;
                        UserDialogs.Instance.HideLoading();
                    }
                    catch (NullReferenceException exception)
                    {
                        // A null reference is only traced and the spinner hidden; no alert is
                        // shown.
                        Utilities.DebugTrace(exception.StackTrace);
                        UserDialogs.Instance.HideLoading();
                    }
                    catch (Exception exception)
                    {
                        // Any other failure is reported as a failed login, using the message
                        // chosen above (invalid user, or user not found for Google).
                        Utilities.DebugTrace(exception.GetType().ToString());
                        await DisplayAlert(Resx.AppResources.LoginFailed,
                            InvalidUserNameErrorMessage, "OK");
                        LoginButton.IsEnabled = true;
                        IsGoogleAuthDisabled = false;
                        GoogleSignInStack.IsEnabled = true;
                        UserDialogs.Instance.HideLoading();
                        
                    }
                }
                else
                {
                    // Reached when there is neither a username nor a Google token.
                    await DisplayAlert(Resx.AppResources.LoginFailed, Resx.AppResources.BlankUser, "OK");
                }

                // Hiding an indicator that is already hidden does no harm, so this catch-all
                // covers every path that reaches here.
                UserDialogs.Instance.HideLoading();
            }
        }

        /// <summary>
        /// Preferences, years and language are fetched at the same time. After that come the
        /// default year, the Class 360 years, a School built from that year, permissions and
        /// today's announcements, and finally the staff shell opens on MyClasses or Classes
        /// according to the setting. The user's years must include one marked Default, because
        /// SelectedYear is dereferenced straight away.
        /// </summary>
        private async Task LoginForStaff()
        {
            var prefTask = Globals.SisService.GetStaffGeneralUserPreferences();
            var userYearsTask = Globals.SisService.GetUserYears();
            var LanguageTask = Globals.SisService.GetUserLanguage();

            // ConfigureAwait(true) keeps the rest of the method on the UI context, which it needs
            // because it later replaces MainPage.
            await Task.WhenAll(prefTask, userYearsTask, LanguageTask).ConfigureAwait(true);

            // The tasks have already finished, so these awaits only take their results.
            var userYears = await userYearsTask;
            Globals.StaffGeneralPreferences = await prefTask;

            var langString = await LanguageTask;
            Globals.UserLanguage = langString;

            Globals.SelectedYear = userYears.Where(o => o.Default).FirstOrDefault();
            // CurrentAttendanceDate is nullable and is copied only when present; otherwise the
            // global keeps its earlier value.
            if (Globals.SelectedYear.CurrentAttendanceDate != null)
            {
                Globals.CurrentAttendanceDate = Globals.SelectedYear.CurrentAttendanceDate.GetValueOrDefault();
            }

            // The icon for returning to the root page; the parent/student path uses "house.png"
            // instead.
            Globals.PopToRootIconName = "studenticon.png";

            //Retrieve years for CLASS 360 if feature is enabled for the site and the user is a teacher
            loadYearsForC360(userYears);

            // The school is built from the default year's ID and name, with no separate lookup.
            Globals.SelectedSchool = new School
            {
                SchoolID = Globals.SelectedYear.SchoolID,
                Description = Globals.SelectedYear.SchoolName,
            };

            Globals.UserPermissionList = await Globals.SisService.GetUserPermission();


            //Prep for New Announcement Message
            var announceTask = Globals.SisService.GetStaffAnnouncements(DateTime.Now.Date);
            await Task.WhenAll(announceTask);

            Globals.NewAnnouncements = await announceTask;

            // Reset first, so a true value left by an earlier login does not carry over. It
            // becomes true only when at least one announcement is new or set to show daily.
            Globals.ShowNewAnnouncements = false;
            if (Globals.NewAnnouncements != null && Globals.NewAnnouncements.Any())
            {
                if (Globals.NewAnnouncements.Where(o => o.IsNewAnnouncement || (o.ShowDaily)).Any())
                {
                    Globals.ShowNewAnnouncements = true;
                }
            }

            var navigationType = Helpers.Settings.GoToMyClassesAfterLogin ? NavigationType.MyClasses : NavigationType.Classes;
         
            UserDialogs.Instance.HideLoading();
            // Replacing MainPage ends the login flow and drops this page.
            Application.Current.MainPage = new StaffMasterDetailPage(navigationType);
        }

        /// <summary>
        /// Stores the years only for non-V10 districts; on V10 YearsC360ForV9Teachers keeps
        /// whatever it held before.
        /// </summary>
        private void loadYearsForC360(List<Year> years)
        {
            if (!Globals.DistrictLogin.V10)
                Globals.YearsC360ForV9Teachers = years;
        }

        /// <summary>
        /// An exception from the data load sets result to 1, which shows an error alert and clears
        /// Globals.User. A false return or an empty student list leaves the user on the login page
        /// with the button enabled. On success the first student is selected, and the app opens
        /// either the online registration forms or the student shell.
        /// </summary>
        private async Task LoginForParentsAndStudents()
        {
            int result = 0;
            try
            {
                if (await GetDataForParentsAndStudents())
                {
                    Utilities.SetupStudentList();

                    UserDialogs.Instance.HideLoading();

                    if (Globals.StudentList == null || Globals.StudentList.Count <= 0)
                    {
                        LoginButton.IsEnabled = true;
                        return;
                    }

                    // Default to the first student in the list, in case the family only has one student
                    Globals.SelectedStudent = Globals.StudentList[0];
                }
                else
                {
                    UserDialogs.Instance.HideLoading();
                    LoginButton.IsEnabled = true;
                    Globals.User = null;
                    return;
                }
            }
            catch
            {
                result = 1;
            }

            switch (result)
            {
                case 1:
                    UserDialogs.Instance.HideLoading();
                    await DisplayAlert(Resx.AppResources.Error,
                        "There was a problem retrieving data. Please try again later.", "OK");
                    LoginButton.IsEnabled = true;
                    Globals.User = null;
                    return;
            }

            Globals.PopToRootIconName = "house.png";

            // Either an automatic registration login or a server-side NewFamilyRegistration flag
            // leads to the registration forms, and the global flag is set so those pages see it.
            if (Globals.RegisterNewFamily || (Globals.User.NewFamilyRegistration))
            {
                Globals.RegisterNewFamily = true;

                // Used when no parent type was chosen earlier.
                if(string.IsNullOrEmpty(Globals.ORParentType))
                    Globals.ORParentType = "Household Parent";

                Application.Current.MainPage = new OnlineRegDataFormList();
            }
            else
            {
                var studentMasterDetailPage = new StudentMasterDetailPage();
                Application.Current.MainPage = studentMasterDetailPage;
            }
        }

        /// <summary>
        /// Returns false and opens nothing when the user has no students, or when a V10 district
        /// has a single portal marked NoSchoolPolicy. Otherwise it loads announcements,
        /// enrollments, language and portals for the first student, sets the notification and
        /// announcement flags, switches culture and returns true.
        /// </summary>
        private async Task<bool> GetDataForParentsAndStudents()
        {
            Globals.SelectedYear = (await Globals.SisService.GetUserYears()).Where(o => o.Default).FirstOrDefault();
            Globals.StudentList = await Globals.SisService.GetParentAssignedStudents(0);

            if (Globals.StudentList?.Count == 0)
            {
                UserDialogs.Instance.HideLoading();
                // UserType 3 gets the student wording; any other type gets a message that names
                // the default year, which therefore has to exist.
                if (Globals.User.UserType == 3)
                    await DisplayAlert("No Enrollments", "Portal is not activated for the year(s) you are enrolled.", "OK");
                else
                    await DisplayAlert("No Enrollments", "You cannot log in because there are no students enrolled in the " + Globals.SelectedYear.Description + " school year.", "OK");
                return false;
            }

            // These four requests start together; GetOnlineRegistrationFamilies is awaited while
            // they run, and WhenAll then collects them.
            var defaultPortalTask = Globals.SisService.GetParentAssignedPortals(Globals.StudentList[0].Id);
            var announceTask = Globals.SisService.GetStudentsNewAnnouncements(Globals.StudentList[0].Id);
            var enrollTask =  Globals.SisService.GetStudentEnrollmentsByStudentIds();
            var LanguageTask = Globals.SisService.GetUserLanguage();
            Globals.onlineRegistrationFamilies = await Globals.SisService.GetOnlineRegistrationFamilies(true);
            // The spinner is hidden before the remaining requests finish, so the user may briefly
            // see an idle screen.
            UserDialogs.Instance.HideLoading();

            await Task.WhenAll(announceTask, enrollTask, defaultPortalTask, LanguageTask).ConfigureAwait(true);

            Globals.NewAnnouncements = await announceTask;

            Globals.StudentEnrollments = await enrollTask;

            var langString = await LanguageTask;
            Globals.UserLanguage = langString;


            var defaultPortals = await defaultPortalTask;

            // Finds the notification preferences portal by its description, ignoring case. If
            // there is no such portal, DisplayNotificationPrefs keeps its earlier value.
            var defaultPortal = defaultPortals
                .FirstOrDefault(p => p.PortalDescription.ToLower() == ("/notificationpreferences").ToLower());
            if (defaultPortal != null)
            {
                Globals.DisplayNotificationPrefs = !(defaultPortal.Disabled);
            }

            
            //This should be on the parent homepage
            Globals.ShowNewAnnouncements = false;
            // Same rule as the staff path: true only when some announcement is new or shown daily.
            if (Globals.NewAnnouncements != null && Globals.NewAnnouncements.Any())
            {
                if (Globals.NewAnnouncements.Where(o => o.IsNewAnnouncement || (o.ShowDaily)).Any())
                {
                    Globals.ShowNewAnnouncements = true;
                }
            }


            // OPTIONAL: If the only portal available is No Access, then load that page
            // As of March 12, 2020 - v10 will have a single No Access page. 
            // Afterwards its a page per folder, thus for logic
            // we just need to know are we at this level and if so return the No Access landing
            if (Globals.DistrictLogin.V10 && defaultPortals != null && defaultPortals.Count() == 1 && defaultPortals.FirstOrDefault().NoSchoolPolicy)
            {
                // Clearing the password and running DoDataBinding again puts the form back in its
                // starting state (tab and remembered username) before the user is turned away.
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("No School Policy", "We are unable to display your students information. Please contact the district and ask them to apply a school policy to your student's school.", "OK");
                Password.Text = "";
                await DoDataBinding();
                return false;
            }

            // The user's language takes effect only once the whole load has succeeded.
            Utilities.SetCulture(Globals.UserLanguage);
            UserDialogs.Instance.HideLoading();
            return true;
        }

        /// <summary>
        /// Hides the district picker unless more than one host is stored. It then lists the hosts
        /// sorted by name and selects the one whose name matches the current host, ignoring case.
        /// The current host is inserted only if its HostId is not yet stored, and because that
        /// happens after the list is filled, a new host appears in the picker only on the next
        /// setup. Database failures are only traced.
        /// </summary>
        private void SaveHostEntryInSQL()
        {
            try
            {
                DistrictPicker.IsVisible = false;
                DistrictPickerLabel.IsVisible = false;

                using (var conn = new SQLite.SQLiteConnection(App.DbLocation))
                {
                    // CreateTable makes sure the table exists before it is queried, which matters
                    // on a first run.
                    conn.CreateTable<HostType>();

                    if (conn.Table<HostType>().Count() > 1)
                    {
                        DistrictPicker.IsVisible = true;
                        DistrictPickerLabel.IsVisible = true;

                        DistrictPicker.Items.Clear();
                        foreach (var s in conn.Table<HostType>().OrderBy(o => o.name))
                        {
                            DistrictPicker.Items.Add(s.name);
                            if (s.name.ToLower() == Globals.CurrentHost.name.ToLower())
                                DistrictPicker.SelectedIndex = DistrictPicker.Items.Count - 1;
                        }
                    }

                    if (conn.Table<HostType>().Where(o => o.HostId == Globals.CurrentHost.HostId).FirstOrDefault() == null)
                    {
                        conn.Insert(Globals.CurrentHost);
                    }


                    conn.Dispose();
                }
            }
            catch (Exception)
            {
                Utilities.DebugTrace("Failed to save HostInfo in DB - LoginPage");
            }
        }

        /// <summary>
        /// Fetches the client information first, then sends the login record in the background. It
        /// remembers the username only if the toggle is on, logs an analytics event, and saves the
        /// password and `_scope` for the next launch.
        /// </summary>
        private async Task SaveLoginInfo()
        {
            var clientInfo = await Globals.SisService.GetClientInformation();

            //don't wait for this to return to do the login
            Task.Run(async () =>
            {
                // The detached task is never awaited, so a failure to save login info cannot stop
                // the login.
                await Globals.SisService.SaveUserLoginInfo(clientInfo).ConfigureAwait(false); 
            });

            Helpers.Settings.RememberedUser = Helpers.Settings.RememberUserName ? UserName.Text : string.Empty;

            Analytics.TrackEvent("Successful login",
                   new Dictionary<string, string> {
                        {"Username", Globals.User.UserName},
                        {"Instance", Globals.CurrentHost.name}
                   });

            // FingerprintPrompt replays this stored value, but only when RememberUserName and
            // UseFingerprint are both on.
            Helpers.Settings.RememberedPassword = Password.Text;
            // On V10 districts this is always 1, because DoLogin forces the scope.
            Helpers.Settings.RememberedUserType = _scope;
        }

        /// <summary>
        /// Runs only if biometrics were not already dismissed, the host allows them, the username
        /// is remembered, fingerprint use is on and a password is stored. On success the stored
        /// password fills the field and DoLogin runs with the remembered username from
        /// DoDataBinding. Any exception is only traced.
        /// </summary>
        private async Task FingerprintPrompt()
        {
            try
            {
                var biometricAllowed = Globals.CurrentHost.EnableBiometric;
                if (!_bioMetricCancelled &
                    biometricAllowed &
                    Helpers.Settings.RememberUserName &
                    Helpers.Settings.UseFingerprint &
                    !string.IsNullOrWhiteSpace(Helpers.Settings.RememberedPassword))
                    {
                    var loader = DependencyService.Get<IBiometricPopupInterface>();

                        if (loader.BiometricAvailable())
                        {
                            // Call iOS or Android Authentication code, pass blank nothing cancel text because this will
                            // work on both, we'll change the text into a Cancel button on iOS
                            await loader.Authenticate("", "", "", "Cancel");

                            // Did we authenticate
                            if (loader.IsAuthenticated)
                            {

                                        // The flag stays true while DoLogin runs and is cleared
                                        // afterwards, so a later appearance of this page can
                                        // prompt again after a biometric login attempt.
                                        _bioMetricCancelled = true;
                                        Password.Text = Helpers.Settings.RememberedPassword;
                                        Analytics.TrackEvent("Successful Biometric Scan");
                                        await DoLogin();
                                        _bioMetricCancelled = false;
                            }
                            else
                            {
                                // A failure or a cancel both count as dismissed, so this page
                                // instance will not prompt again.
                                _bioMetricCancelled = true;
                                Analytics.TrackEvent("Unsuccessful Biometric Scan (may be a canceled attempt)");
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    Utilities.DebugTrace(exception.Message ?? "");
                }
            }

            /// <summary>
            /// Takes a snapshot of the four host-related values first. If the selected name matches
            /// a stored host other than the current one, it fetches that host fresh from the lookup
            /// service, saves it to settings, creates a new VelneVoService for its AuthUrl, loads
            /// its district settings and rebuilds the login page. Any failure restores the snapshot
            /// and shows the offline alert.
            /// </summary>
            private async void DistrictPicker_SelectedIndexChanged(object sender, EventArgs e)
            {
                var previousHost = Globals.CurrentHost;
                var previousService = Globals.SisService;
                var previousSettingsHost = Helpers.Settings.CurrentHost;
                var previousDistrictLogin = Globals.DistrictLogin;
                try
                {
                    if (DistrictPicker.SelectedItem == null)
                    {
                        // The selection can be null, for example while the picker's items are
                        // cleared and refilled, and then nothing changes.
                        return;
                    }

                    using (var conn = new SQLite.SQLiteConnection(App.DbLocation))
                    {
                        var picker = (Picker)sender;

                        // Because the current HostId is left out, selecting the district already
                        // in use does nothing.
                        var data = conn.Table<HostType>().Where(o => o.name == (string)picker.SelectedItem && o.HostId != Globals.CurrentHost.HostId).FirstOrDefault();
                        if (data != null)
                        {
                            UserDialogs.Instance.ShowLoading("Changing District");

                            // This local record is only needed for its HostId; the server's copy
                            // replaces it two lines below.
                            Globals.CurrentHost = data;

                            GetVelneVoHostsService _lookupService = new GetVelneVoHostsService();
                            // The lookup token has to be obtained before GetHost can be called.
                            await _lookupService.GetLookupToken().ConfigureAwait(true);
                            Globals.CurrentHost = await _lookupService.GetHost(Globals.CurrentHost.HostId).ConfigureAwait(true);

                            Helpers.Settings.CurrentHost = await Utilities.SerializeHost(Globals.CurrentHost);
                            Globals.SisService = new VelneVoService(Globals.CurrentHost?.AuthUrl);
                            Globals.DistrictLogin = await Globals.SisService.GetLoginDistrictSettings();


                            Utilities.SetOneSISVersions();

                            UserDialogs.Instance.HideLoading();

                            // A brand-new LoginPage with no credentials runs its setup against the
                            // new globals.
                            Application.Current.MainPage = new NavigationPage(new LoginPage());
                        }


                        conn.Dispose();
                    }
                }
                catch (Exception)
                {
                    // Putting back all four values keeps the service, the host and the stored
                    // settings consistent with the district that was in use before.
                    Globals.CurrentHost = previousHost;
                    Globals.SisService = previousService;
                    Helpers.Settings.CurrentHost = previousSettingsHost;
                    Globals.DistrictLogin = previousDistrictLogin;
                    UserDialogs.Instance.HideLoading();
                    await DisplayAlert(Resx.AppResources.Error, Resx.AppResources.Offline, "OK");
                }

                // Runs after a completed switch or after the catch; the early return for a null
                // selection skips it.
                UserDialogs.Instance.HideLoading();
            }

            //Currently 2.4 / 2.5 migration needs us to create scope tabs - a staff and a parent tab.
            //The RememberUser Representation was going to get saved on if the user started in Staff than if changed
            //to Parent and they select "RememberUser" it sticks to Parent
            #region Version 2.4 tab logic 
            private void StaffTabTapped(object sender, EventArgs e)
            {
                // Each tab handler sets the role and then calls SetView with no argument, so
                // CallerMemberName passes the handler's own name, which SetView's switch uses to
                // choose a layout. A call from any other method falls through to the default case.
                _scope = 1;
                SetView();

            }
            private void ParentTabTapped(object sender, EventArgs e)
            {
                _scope = 2;
                SetView();
            }

            private void StudentTabTapped(object sender, EventArgs e)
            {
                _scope = 3;
                SetView();
            }

            /// <summary>
            /// Returns at once while the page is hidden. Otherwise it first makes every form
            /// control visible and clears the Google margin, then applies the layout for the
            /// calling tab. On V10 districts the forgot-password text, Google visibility and
            /// registration visibility are then overridden whatever the tab.
            /// </summary>
            private void SetView([CallerMemberName] string caller = "")
            {
                if (!IsVisible) //screen tabs being nil for some reason happens with profile pic business
                {
                    return;
                }

                // The reset undoes the previous tab's layout, such as the student Google-only
                // layout that hides the username and password fields.
                UserName.IsVisible = true;
                Password.IsVisible = true;
                RememberUserNameSwitch.IsVisible = true;
                LoginButton.IsVisible = true;
                ForgotPasswordLabel.IsVisible = true;
                GoogleSignInStack.IsVisible = true;
                RegisterNewFamily.IsVisible = true;
                GoogleSignInStack.Margin = new Thickness(0, 0, 0, 0);
                switch (caller)
                {
                    case nameof(StaffTabTapped):
                        // On V10 GetTabIndex always returns 0.
                        LoginTabs.SelectedTabIndex = GetTabIndex(Resx.AppResources.Staff);
                        RegisterNewFamily.IsVisible = false;
                        ForgotPasswordLabel.Text = "Forgot your staff password?";

                        GoogleSignInStack.IsVisible = Globals.DistrictLogin.ActivateGoogleAuthenticationForStaff;
                        // Only the staff tab ties IsEnabled to visibility; the parent and student
                        // cases leave IsEnabled as it was.
                        GoogleSignInStack.IsEnabled = GoogleSignInStack.IsVisible;

                        if (!Globals.DistrictLogin.V10 && GoogleSignInStack.IsVisible)
                        {
                            ForgotPasswordLabel.IsVisible = false;
                        }

                        break;

                    case nameof(ParentTabTapped):
                        LoginTabs.SelectedTabIndex = GetTabIndex(Resx.AppResources.Parent);

                        ForgotPasswordLabel.Text = "Forgot your parent password?";
                        GoogleSignInStack.IsVisible = false;

                        // Self-registration is offered only when the district allows it and the
                        // host enables both family and online registration.
                        RegisterNewFamily.IsVisible = Globals.DistrictLogin.AllowNewFamiliesToSelfRegister && Globals.CurrentHost.EnableFamilyRegistration && Globals.CurrentHost.EnableOnlineRegistration ? true : false;
                        break;
                    case nameof(StudentTabTapped):
                        LoginTabs.SelectedTabIndex = GetTabIndex(Resx.AppResources.Student);

                        // When students cannot change their password the label stays visible but
                        // with empty text.
                        ForgotPasswordLabel.Text = Globals.DistrictLogin.AllowStudentsToChangeTheirPassword ? "Forgot your student password?" : "";
                        GoogleSignInStack.IsVisible = Globals.DistrictLogin.ActivateGoogleAuthenticationForStudent;
                        RegisterNewFamily.IsVisible = false;

                        // On non-V10 districts with student Google sign-in, Google is the only way
                        // in, so the password form is hidden and the Google control moves down 50
                        // units.
                        if (!Globals.DistrictLogin.V10 && GoogleSignInStack.IsVisible)
                        {
                            UserName.IsVisible = false;
                            Password.IsVisible = false;
                            RememberUserNameSwitch.IsVisible = false;
                            LoginButton.IsVisible = false;
                            ForgotPasswordLabel.IsVisible = false;
                            GoogleSignInStack.Margin = new Thickness(0, 50, 0, 0);
                        }

                        break;
                    default:
                        break;
                }

                if (Globals.DistrictLogin.V10)
                {
                    ForgotPasswordLabel.Text = "Forgot your login information?";
                    GoogleSignInStack.IsVisible = Globals.DistrictLogin.GoogleAuthentication;
                    RegisterNewFamily.IsVisible = Globals.DistrictLogin.AllowNewFamiliesToSelfRegister && Globals.CurrentHost.EnableFamilyRegistration && Globals.CurrentHost.EnableOnlineRegistration ? true : false;
                }
            }
            #endregion
            /// <summary>
            /// Saves the current role before authentication starts, disables both sign-in controls
            /// and starts GoogleAuth2021 without awaiting it; the guard flag drops further taps
            /// until a completion or failure path clears it.
            /// </summary>
            private void GoogleSignIn_Tapped(object sender, EventArgs e)
            {
                if(IsGoogleAuthDisabled == false)
                {
                    IsGoogleAuthDisabled = true;
                    //Used for logging in user type selection
                    Helpers.Settings.RememberedUserType = _scope;
                    GoogleSignInStack.IsEnabled = false;
                    LoginButton.IsEnabled = false;
                    GoogleAuth2021();
                }
            }

            private async void GoogleAuth2021()
            {
                //This code signals to the Operating System
                //that you want to open a web browser and sign into your account as part of a flow
                //to give your application authentication privilege against backend resources.
                //The flow concludes on our sis side with a redirect to the Google Page
                //to ultimately perform the google login.
                try
                {
                    // The sign-in page URL is built by appending the page name to the lowercased
                    // AuthUrl, so AuthUrl has to end with a slash. The second Uri is the callback
                    // that completes the WebAuthenticator flow.
                    WebAuthenticatorResult authResult = await WebAuthenticator.AuthenticateAsync(
                        new Uri(Globals.CurrentHost.AuthUrl.ToLower() + "VelneVoGoogleAuth.aspx?callback=VelneVoGoogleAuthResponse.aspx&cr=false&id=" + Globals.DistrictLogin.GoogleClientId),
                        new Uri("tylerxamarinessentials://"));

                    UserDialogs.Instance.ShowLoading();
                    string accessToken = "";

                    //Check for success in webauth.  If the process was cancelled, we will be navigating back to the login page 
                    if (authResult != null)
                    {
                        // Prefers IdToken, then AccessToken, then an "access_token" property. The
                        // empty catch covers a missing key, which leaves the token empty.
                        accessToken = authResult.IdToken ?? authResult.AccessToken;
                        if (string.IsNullOrEmpty(accessToken) && authResult.Properties.Any())
                        {
                            try
                            {
                                accessToken = authResult.Properties["access_token"];
                            }
                            catch (Exception) { }
                        }
                    }

                    //if not, we stop as well
                    if (string.IsNullOrEmpty(accessToken) || accessToken.Length < 10)
                    {
                        UserDialogs.Instance.HideLoading();
                        IsGoogleAuthDisabled = false;
                        GoogleSignInStack.IsEnabled = true;
                        LoginButton.IsEnabled = true;
                        Analytics.TrackEvent("Google Authentication error");
                        Utilities.DebugTrace("Google Authentication error");
                        return;
                    }
                    // The controls are re-enabled after DoLogin whatever the outcome; if login
                    // opened another root page, this only affects the discarded login page.
                    await DoLogin(accessToken);
                    GoogleSignInStack.IsEnabled = true;
                    IsGoogleAuthDisabled = false;
                    LoginButton.IsEnabled = true;
                    UserDialogs.Instance.HideLoading();
                }
                catch (TaskCanceledException)
                {
                    // WebAuthenticator throws TaskCanceledException when the user closes the
                    // browser, which silently re-enables the controls.
                    IsGoogleAuthDisabled = false;
                    GoogleSignInStack.IsEnabled = true;
                    LoginButton.IsEnabled = true;
                }
                catch (Exception)
                {
                    IsGoogleAuthDisabled = false;
                    GoogleSignInStack.IsEnabled = true;
                LoginButton.IsEnabled = true;
                }
            }

            /// <summary>
            /// Completion handler for an OAuth2Authenticator; it detaches both handlers so each
            /// sign-in is handled once. On success it fetches the Google user info with the
            /// returned account, stores that account in SecureStorage as a one-element JSON list
            /// and logs in with the account's id_token. On failure it only re-enables the controls.
            /// </summary>
            private async void OnGoogleAuthCompleted(object sender, AuthenticatorCompletedEventArgs e)
            {
                UserDialogs.Instance.ShowLoading(Resx.AppResources.LoggingIn, MaskType.Black);
                var authenticator = sender as OAuth2Authenticator;
                if (authenticator != null)
                {
                    authenticator.Completed -= OnGoogleAuthCompleted;
                    authenticator.Error -= OnGoogleAuthError;
                }

                if (e.IsAuthenticated)
                {
                    Analytics.TrackEvent("Google Authentication Successfull");
                    var request = new OAuth2Request("GET", new Uri(GoogleAuthConstants.UserInfoUrl), null, e.Account);
                    var response = await request.GetResponseAsync();
                    if (response != null)
                    {
                        var userJson = await response.GetResponseTextAsync();
                        var user = JsonConvert.DeserializeObject<GoogleUserInfo>(userJson);
                    }

                    if (account != null)
                    {
                        // Removes the previous stored entry before the new one is written.
                        SecureStorage.Remove(GoogleAuthConstants.AppName);
                    }

                    // The account is stored as a list so that FindAccountsForServiceAsync can read
                    // it back as List<Account>.
                    var accountList = JsonConvert.SerializeObject(new List<Account>() { e.Account });
                    // A SecureStorage failure is ignored; the login still goes ahead.
                    try
                    {
                        //save user data
                        await SecureStorage.SetAsync(GoogleAuthConstants.AppName, accountList);
                    }
                    catch (Exception)
                    {
                    }

                    //pass Google to the webservice to verify it with Google and login to get token
                    await DoLogin(e.Account.Properties["id_token"]);
                    GoogleSignInStack.IsEnabled = true;
                    IsGoogleAuthDisabled = false;
                    LoginButton.IsEnabled = true;

                    UserDialogs.Instance.HideLoading();
                }
                else
                {
                    GoogleSignInStack.IsEnabled = true;
                    IsGoogleAuthDisabled = false;
                    LoginButton.IsEnabled = true;
                    UserDialogs.Instance.HideLoading();
                }
                UserDialogs.Instance.HideLoading();
            }

            /// <summary>
            /// Re-enables the sign-in controls, detaches both handlers so a later attempt starts
            /// clean, and logs the error message.
            /// </summary>
            private void OnGoogleAuthError(object sender, AuthenticatorErrorEventArgs e)
            {
                IsGoogleAuthDisabled = false;
                GoogleSignInStack.IsEnabled = true;
                LoginButton.IsEnabled = true;
                var authenticator = sender as OAuth2Authenticator;
                if (authenticator != null)
                {
                    authenticator.Completed -= OnGoogleAuthCompleted;
                    authenticator.Error -= OnGoogleAuthError;
                }

                Analytics.TrackEvent("Google Authentication error");
                Utilities.DebugTrace("Google Authentication error: " + e.Message);
            }

            /// <summary>
            /// Reads the JSON saved under the service key and deserializes it into accounts. When
            /// nothing is stored, GetAsync returns null and the deserialization throws, so the
            /// catch returns an empty list, as it does for malformed JSON.
            /// </summary>
            public static async Task<List<Account>> FindAccountsForServiceAsync(string serviceId)
            {
                string test = await SecureStorage.GetAsync(serviceId);

                List<Account> ret;
                try
                {
                    ret = JsonConvert.DeserializeObject<List<Account>>(test);

                }
                catch
                {
                    ret = new List<Account>();
                }

                return ret;

            }

            /// <summary>
            /// Matches the selected tab's localized text against the resource strings and calls the
            /// matching handler so that SetView sees the handler's name; unknown text does nothing.
            /// </summary>
            private void LoginTabs_Changed(object sender, SelectedTabIndexEventArgs e)
            {
                if (e.SelectedTabText == Resx.AppResources.Staff)
                    StaffTabTapped(null, null);
                else if (e.SelectedTabText == Resx.AppResources.Parent)
                    ParentTabTapped(null, null);
                else if (e.SelectedTabText == Resx.AppResources.Student)
                    StudentTabTapped(null, null);

            }

            /// <summary>
            /// On V10 always returns 0. Otherwise it returns the position of the text in
            /// TabButtonsSource, or -1 if it is missing. For example, with tabs [Staff, Student]
            /// because the parent tab is hidden, Student returns 1.
            /// </summary>
            private int GetTabIndex(string tabText)
            {
                if (Globals.DistrictLogin.V10) return 0;

                int count = -1;
                foreach (var item in LoginTabs.TabButtonsSource)
                {
                    count++;
                    if (item == tabText) return count;
                }
                return -1;
            }
        }
    }
