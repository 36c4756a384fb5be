/*
 * Shows the staff member's classes that need attendance, with banners for required and optional
 * eForms above the list. Each time the page appears it subscribes to the "NOTC" message and
 * rebuilds its content: MakePage shows a loading indicator, sets up the eForm banners, then loads
 * and filters the classes. The subscription is removed when the page disappears. Tapping a class
 * opens its attendance roster for the global current attendance date, but only if the class passes
 * the same checks the list filter uses.
 */
using System;
using System.Linq;
using Acr.UserDialogs;
using Student360Mobile.Converters;
using Student360Mobile.CustomControls;
using Student360Mobile.Interfaces;
using Student360Mobile.Services;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;

using static Student360Mobile.Globals;

namespace Student360Mobile.Pages
{
    public partial class MyClassesPage : ContentPage, System.ComponentModel.INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Instance ids from the latest eForm check, kept in a field so the optional banner's close
        /// command, which runs later, sends the ids of the most recent check.
        /// </summary>
        string optionalInstanceIds;
        #endregion

        #region IoC

        /// <summary>
        /// Used by both banners' view commands to replace the detail page.
        /// </summary>
        readonly IPageService pageService;
        #endregion

        #region Constructors

        public MyClassesPage()
        {
            InitializeComponent();

            // Banner icon glyphs are set through the properties so that PropertyChanged is raised
            // for any binding.
            ExclamationString = "\uE645";
            BellString = "\uE7F4";

            pageService = new PageService();
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// The handler runs on every appearance, so the banners and class list are rebuilt each
        /// time the page is shown.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // The alert appears whenever VelneVoService sends "NOTC"; the message name must
            // match the sender.
            MessagingCenter.Subscribe<VelneVoService>(this, "NOTC", (sender) =>
            {
                DisplayAlert(Resx.AppResources.NOTC, Resx.AppResources.NOTCMessage, "OK");
            });
            await MakePage();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Pairs with the subscribe in OnAppearing, so repeated appearances keep one handler
            // and no alert shows while the page is hidden.
            MessagingCenter.Unsubscribe<VelneVoService>(this, "NOTC");
        }

        async System.Threading.Tasks.Task MakePage()
        {
            // The indicator covers both service calls, and the eForm banners are awaited before
            // the class list is requested.
            UserDialogs.Instance.ShowLoading();

            await SetupEFormsHeadline();
            await SetupClasses();

            UserDialogs.Instance.HideLoading();
        }


        async System.Threading.Tasks.Task SetupClasses()
        {
            schoolNameLabel.Text = SelectedSchool.Description;
            var myClasses = await SisService.GetMyClasses();

            // A class stays only if it has at least one enrolled student and requires attendance;
            // a class with Enrolled of 0 is dropped even when attendance is required.
            myClasses = myClasses.Where(o => o.Enrolled > 0 && o.AttendanceRequired).ToList();

            // When V10 is set, the list is narrowed further to classes flagged AttendanceToday.
            if (DistrictLogin.V10)
            {
                myClasses = myClasses.Where(o => o.AttendanceToday).ToList();
            }

            listview_MyClasses.ItemsSource = myClasses;
        }


        async System.Threading.Tasks.Task SetupEFormsHeadline()
        {
            var checkEForms = await SisService.CheckForAvailableStaffEForms();

            // Stored before the visibility checks, so it is refreshed even when no optional forms
            // are available.
            optionalInstanceIds = checkEForms.InstanceId;

            // The banner is shown only when the count is positive and the host enables eForms;
            // otherwise it is hidden explicitly, so a banner from an earlier appearance does not
            // linger. For example, a count of 3 gives the message text followed by "(3)".
            if (checkEForms.EFormsAvailable > 0 && CurrentHost.EnableEForms)
            {
                RequiredEFormHeadLine.IsVisible = true;
                RequiredEFormHeadLine.MessageText = $"{Resx.AppResources.ReqEFormsNotSubmitted} ({checkEForms.EFormsAvailable})";
                RequiredEFormHeadLine.IconText = ExclamationString;
                RequiredEFormHeadLine.ViewCommand = new Command(() =>
                {
                    // The required banner opens the list with 0 and the optional banner with 1.
                    pageService.SetDetailPage(new NavigationPage(new EFormsListPage(0, Enumerations.NavigationType.StaffEforms)));
                });
            }
            else
            {
                RequiredEFormHeadLine.IsVisible = false;
            }

            if (checkEForms.OptionalEFormAvailable > 0 && Globals.CurrentHost.EnableEForms)
            {
                OptionalEFormHeadLine.IsVisible = true;
                OptionalEFormHeadLine.IconText = BellString;
                OptionalEFormHeadLine.MessageText = Resx.AppResources.OptionalEFormsAvailable;

                OptionalEFormHeadLine.ViewCommand = new Command(() =>
                {
                    pageService.SetDetailPage(new NavigationPage(new EFormsListPage(1, Enumerations.NavigationType.StaffEforms)));
                } );

                // Marks the optional eForms for the stored ids as seen; the banner hides only when
                // the call returns true and stays visible on false.
                OptionalEFormHeadLine.CloseCommand = new Command(async () =>
                {
                    var success = await SisService.MarkEventsAsSeen("OptionalEForms", optionalInstanceIds, "");

                    OptionalEFormHeadLine.IsVisible = !success;
                });
            }
            else
            {
                OptionalEFormHeadLine.IsVisible = false;
            }
        }


        /// <summary>
        /// The selection is cleared so the same row can be tapped again; non-class items are
        /// ignored.
        /// </summary>
        async void Listview_MyClasses_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var myClass = e.Item as Models.MyClasses;
            if (myClass == null)
                return;

            (sender as ListView).SelectedItem = null;

            // These checks repeat the list filter, so a tap opens a roster only for a class the
            // filter would keep.
            if (DistrictLogin.V10 && !myClass.AttendanceToday)
                return;

            if (myClass.AttendanceRequired && myClass.Enrolled > 0)
            {
                await Navigation.PushAsync(new AttendanceRosterPage(myClass, Globals.CurrentAttendanceDate));
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Each property setter stores the value and then raises PropertyChanged with the
        /// property's name.
        /// </summary>
        public string ExclamationString
        {
            get { return exclamationString; }
            set
            {
                exclamationString = value;
                OnPropertyChanged("ExclamationString");
            }
        }

        public string BellString
        {
            get { return bellString; }
            set
            {
                bellString = value;
                OnPropertyChanged("BellString");
            }
        }

        public bool ShowRequiredEFormsMessage
        {
            get { return showRequiredEFormsMessage; }
            set
            {
                showRequiredEFormsMessage = value;
                OnPropertyChanged("ShowRequiredEFormsMessage");
            }
        }

        public string RequiredEFormsStatus
        {
            get { return requiredEFormsStatus; }
            set
            {
                requiredEFormsStatus = value;
                OnPropertyChanged("RequiredEFormsStatus");
            }
        }

        private string exclamationString;

        private string requiredEFormsStatus;

        private string bellString;

        private bool showRequiredEFormsMessage;
        #endregion

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// With no subscribers the null-conditional call does nothing.
        /// </summary>
        void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
