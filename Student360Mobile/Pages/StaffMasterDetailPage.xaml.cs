/*
 * Staff-side navigation shell that keeps a side menu and swaps the detail area as menu items are
 * chosen. The constructor subscribes to the menu list's selection and picks the first detail page
 * from a NavigationType. Menu choices either replace Detail with a fresh NavigationPage or push
 * onto the current detail stack. OnAppearing raises at most one forced modal, such as a password
 * change or new announcements, before any fingerprint prompt. The back button is absorbed so it
 * only pops inside the detail area or closes the menu.
 */
using System;
using System.Collections.Generic;
using Microsoft.AppCenter.Analytics;
using Student360Mobile.Enumerations;
using Student360Mobile.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StaffMasterDetailPage : MasterDetailPage
    {
        public StaffMasterDetailPage(NavigationType nav = NavigationType.SelectStudent)
        {
            InitializeComponent();
            
            // Subscribed before Detail is set; the handler needs menuPage's list as the sender to
            // act at all.
            menuPage.MenuItems.ItemSelected += OnMenuSelected;

            // StudentSummary, SelectStudent and any unlisted value all open the same student
            // picker, set to go on to the student summary.
            switch (nav)
            {
                case NavigationType.StudentSummary:
                    Detail = new NavigationPage(new SelectStudentPage(NavigationType.StudentSummary));
                    break;
                case NavigationType.StaffAnnouncements:
                    Detail = new NavigationPage(new AnnouncementsPage(true));
                    break;
                case NavigationType.MyClasses:
                    Detail = new NavigationPage(new MyClassesPage());
                    break;
                case NavigationType.CommunicationLog:
                    Detail = new NavigationPage(new CommunicationLog());
                    break;
                case NavigationType.SelectStudent:
                    Detail = new NavigationPage(new SelectStudentPage(NavigationType.StudentSummary));
                    break;
                case NavigationType.ExternalLinks:
                    Detail = new NavigationPage(new ExternalLinks(false));
                    break;
                case NavigationType.StaffEforms:
                    // nav is StaffEforms in this branch, so this matches the menu's
                    // /eformsstaff/:staffpage entry.
                    Detail = new NavigationPage(new EFormsListPage(nav));
                    break;
                default:
                    Detail = new NavigationPage(new SelectStudentPage(NavigationType.StudentSummary));
                    break;
            }


        }

        /// <summary>
        /// Returning true means the platform never leaves the page on back. With two or more pages
        /// in the detail stack, an open modal is popped first, otherwise the top page; with only
        /// the root page, back just hides the menu. The pops are started without awaiting.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (Detail.Navigation.NavigationStack.Count > 1)
            {
                if (Detail.Navigation.ModalStack.Count > 0)
                    Detail.Navigation.PopModalAsync();
                else
                    Detail.Navigation.PopAsync();
            }
            else
                IsPresented = false;
            return true;
        }

        /// <summary>
        /// The checks run in priority order: a forced password change, then unread announcements,
        /// then the fingerprint offer. Each of the first two returns after pushing its modal, so
        /// only one of them shows per appearance.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (Globals.User.ForceChangeExpiredPass || Globals.User.ForceChangePassword)
            {
                await Detail.Navigation.PushModalAsync(new NavigationPage(new ChangePasswordPage()))
                    .ConfigureAwait(continueOnCapturedContext: true);
                return;
            }

            // If NewAnnouncements is null, the lifted comparison yields false and the modal is
            // skipped.
            if (Globals.ShowNewAnnouncements && Globals.NewAnnouncements?.Count > 0)
            {
                await Detail.Navigation.PushModalAsync(new NavigationPage(new NewAnnouncementsPage()))
                    .ConfigureAwait(continueOnCapturedContext: true);
                return;
            }

            // Offers fingerprint sign-in only when the host allows biometrics, the user still
            // wants to be asked and it is not yet on. Any failure is traced and swallowed.
            if (Globals.CurrentHost.EnableBiometric && Settings.AskFingerprint && !Settings.UseFingerprint)
            {
                try
                {
                    await Utilities.AskFingerprint();
                }
                catch (Exception ex)
                {
                    Utilities.DebugTrace(ex.Message ?? "");
                }
            }

        }

        private async void OnMenuSelected(object sender, SelectedItemChangedEventArgs e)
        {
            //Switch to the new Page or Module
            var selected = e.SelectedItem;
            // Clearing SelectedItem below raises this event again with a null item, which this
            // check drops.
            if (!(selected is Models.AssignedPortal parentPortal) 
                || !(sender is ListView listView)) return;

            // A missing year is sent as an empty string, and a missing school also yields an empty
            // string through the interpolation.
            Analytics.TrackEvent("Staff Page Changed", new Dictionary<string, string>
            {
                { "Page Portal Description", parentPortal.PortalDescription },
                { "Academic Year", Globals.SelectedYear?.AYIdentifier ?? string.Empty},
                { "SchoolID", $"{Globals.SelectedSchool?.SchoolID}" ?? "" }
            });

            listView.SelectedItem = null; //Don't highlight the menu item

            // Most entries replace Detail, discarding its whole stack. /selectYear and
            // /selectSchool push onto the current stack, so back returns to the prior page.
            // Unmatched descriptions change no page.
            switch (parentPortal.PortalDescription)
            {
                case "/selectStudent":
                    Detail = new NavigationPage(new SelectStudentPage(NavigationType.StudentSummary));
                    break;
                case "/selectYear":
                    await Detail.Navigation.PushAsync(new SelectYearPage(false, "NEWYEAR")).ConfigureAwait(true);
                    break;
                case "/staffAnnouncements":
                    Detail = new NavigationPage(new AnnouncementsPage(true));
                    break;
                case "/mobilePreferences":
                    Detail = new NavigationPage(new UserPreferencesPage("StaffMasterDetailPage"));
                    break;
                case "/selectSchool":
                    await Detail.Navigation.PushAsync(new SelectSchoolPage()).ConfigureAwait(true);
                    break;
                case "/mobileLogout":
                    await Utilities.Logout().ConfigureAwait(true);
                    break;
                case "/externallinks":
                    Detail = new NavigationPage(new ExternalLinks(true));
                    break;
                case "/eformsstaff/:staffpage":
                    Detail = new NavigationPage(new EFormsListPage(NavigationType.StaffEforms));
                    break;
                case "/commLog":
                    Detail = new NavigationPage(new CommunicationLog());
                    break;
                case "/myClasses":
                    Detail = new NavigationPage(new MyClassesPage());
                    break;
            }

            // Runs for matched and unmatched items alike, highlighting the chosen portal before
            // the menu is hidden.
            menuPage.viewModel.ColorizePortals(parentPortal.PortalDescription);
            // close the menu
            IsPresented = false;

        }
    }
}
