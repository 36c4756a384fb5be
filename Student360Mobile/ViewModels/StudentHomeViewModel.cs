/*
 * Backs a student home screen. After construction, InitializeViewModel starts nineteen service
 * requests through Globals.SisService, awaits them in turn, and publishes each result through a
 * property that raises PropertyChanged so bound views refresh. From that data, GetData derives
 * banners and buttons from the login's V10 flag and the user type, prunes and disables summary
 * cards against the assigned portals, splits the remaining cards into left and right columns, and
 * sets the alert flags. The constructor only wires commands that replace the detail page, toggle
 * the large photo or hide banners. State is shared with the rest of the app through Globals, which
 * both the commands and GetData read and write.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using ImageCircle.Forms.Plugin.Abstractions;
using Plugin.SimpleAudioPlayer;
using Student360Mobile.Interfaces;
using Student360Mobile.Models;
using Student360Mobile.Pages;
using Student360Mobile.Resx;
using Student360Mobile.Services;
using Xamarin.Forms;
using Student360Mobile.Enumerations;
using Xamarin.Essentials;
#pragma warning disable 618

namespace Student360Mobile.ViewModels
{
    /// <summary>
    /// Bindable state for the home screen. Every public property setter assigns its field and then
    /// raises PropertyChanged with the property's name, whether or not the value changed.
    /// </summary>
    public class StudentHomeViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Created in the constructor and used only by the navigation commands, which swap the
        /// app's detail page instead of pushing onto a stack.
        /// </summary>
        private readonly IPageService _pageService;
        private List<StudentAlert> alerts;
        private List<CardAnnouncement> cardAnnouncements;
        private List<CardAssignment> cardAssignments;
        private List<CardAttendance> cardAttendances;
        private List<CardCalendar> cardCalendarEvents;
        private List<CardFeesAndBilling> cardFeesAndBilling;
        private List<CardGrade> cardGrades;
        private List<CardMealService> cardMealServices;
        private List<StudentSummaryCard> cardPrefs;
        private List<CardStudentSchedule> cardStudentSchedules;
        private List<CardUpcomingEvent> cardUpcomingEvents;
        private List<StudentSummaryCard> columnLeft;
        private List<StudentSummaryCard> columnRight;
        private List<AssignedPortal> links;
        private OnlinePaymentConfiguration onlinePayment;
        private string onlineRegStatus;
        private string requiredEFormsStatus;
        private string optionalEFormsStatus;
        private List<RecentEvent> recentEvents;
        /// <summary>
        /// Re-enrollment years fetched in GetData. Only the first entry is read, and only on
        /// non-V10 logins, to decide ShowReEnrollButton.
        /// </summary>
        private List<Year> ORyears;
        /// <summary>
        /// Backs PSAlerts, which SetupAlerts fills with the programs-and-services alerts the user
        /// has permission for.
        /// </summary>
        private List<StudentAlert> psAlerts;
        private Student selectedStudent;

        private bool showOnlineRegMessage;
        private bool showDocumentsHeadline;
        private bool hasAnyAlerts;
        private bool showOptionalEFormsMessage;
        private bool showRequiredEFormsMessage;
        private bool showBigPhoto;
        private bool _shouldDisplayAlerts;
        private bool _hasFamilyAlert;
        private bool _hasHoldAlert;
        private bool _hasMedicalAlertV9;
        private bool _hasMedicalAlertV10;
        private bool _hasReleaseAlert;
        private bool _hasIEPAlert;
        private bool showReEnrollButton;
        private bool showCheckInOutButton;
        private bool showAbsentNoticeButton;

        private int imageSize;
        private string withdrawalText;
        private string projectedText;
        /// <summary>
        /// Instance ids from the e-forms headline, stored by GetData and sent back by
        /// MarkOptionalEFormsSeen. The field is null until GetData has run.
        /// </summary>
        private string optionalInstanceIds;
        private string documentsMessage;
        private string bellString;
        private string exclamationString;
        private string closeString;


        public string BellString
        {
            get => bellString;
            set
            {
                bellString = value;
                OnPropertyChanged("BellString");
            }
        }

        public string ExclamationString
        {
            get => exclamationString;
            set
            {
                exclamationString = value;
                OnPropertyChanged("ExclamationString");
            }
        }


        public string CloseString
        {
            get => closeString;
            set
            {
                closeString = value;
                OnPropertyChanged("CloseString");
            }
        }


        public bool ShowDocumentsHeadline
        {
            get => showDocumentsHeadline;
            set
            {
                showDocumentsHeadline = value;
                OnPropertyChanged("ShowDocumentsHeadline");
            }
        }

        public string DocumentsMessage
        {
            get => documentsMessage;
            set
            {
                documentsMessage = value;
                OnPropertyChanged("DocumentsMessage");
            }
        }

        /// <summary>
        /// Never null once GetData has run, because a null service result is replaced with an empty
        /// list. The alerts page and SetupAlerts both read it.
        /// </summary>
        public List<StudentAlert> Alerts
        {
            get => alerts;
            set
            {
                alerts = value;
                OnPropertyChanged("Alerts");
            }
        }

        /// <summary>
        /// Flips ShowBigPhoto each time it runs.
        /// </summary>
        public ICommand BigPhotoToggle { get; }

        public List<CardAnnouncement> CardAnnouncements
        {
            get => cardAnnouncements;
            set
            {
                cardAnnouncements = value;
                OnPropertyChanged("CardAnnouncements");
            }
        }

        public List<CardAssignment> CardAssignments
        {
            get => cardAssignments;
            set
            {
                cardAssignments = value;
                OnPropertyChanged("CardAssignments");
            }
        }

        public List<CardAttendance> CardAttendances
        {
            get => cardAttendances;
            set
            {
                cardAttendances = value;
                OnPropertyChanged("CardAttendances");
            }
        }

        public List<CardCalendar> CardCalendarEvents
        {
            get => cardCalendarEvents;
            set
            {
                cardCalendarEvents = value;
                OnPropertyChanged("CardCalendarEvents");
            }
        }

        public List<CardFeesAndBilling> CardFeesAndBilling
        {
            get => cardFeesAndBilling;
            set
            {
                cardFeesAndBilling = value;
                OnPropertyChanged("CardFeesAndBilling");
            }
        }

        public List<CardGrade> CardGrades
        {
            get => cardGrades;
            set
            {
                cardGrades = value;
                OnPropertyChanged("CardGrades");
            }
        }

        public List<CardMealService> CardMealServices
        {
            get => cardMealServices;
            set
            {
                cardMealServices = value;
                OnPropertyChanged("CardMealServices");
            }
        }

        /// <summary>
        /// The user's card layout. SetupCards removes and disables entries in place, and the column
        /// lists are built from what remains.
        /// </summary>
        public List<StudentSummaryCard> CardPreferences
        {
            get => cardPrefs;
            set
            {
                cardPrefs = value;
                OnPropertyChanged("CardPreferences");
            }
        }

        public List<CardStudentSchedule> CardStudentSchedules
        {
            get => cardStudentSchedules;
            set
            {
                cardStudentSchedules = value;
                OnPropertyChanged("CardStudentSchedules");
            }
        }

        public List<CardUpcomingEvent> CardUpcomingEvents
        {
            get => cardUpcomingEvents;
            set
            {
                cardUpcomingEvents = value;
                OnPropertyChanged("CardUpcomingEvents");
            }
        }

        /// <summary>
        /// Rebuilt at the end of GetData from the remaining CardPreferences entries with
        /// ColumnPosition "L", ordered by Position. ColumnRight does the same for "R".
        /// </summary>
        public List<StudentSummaryCard> ColumnLeft
        {
            get => columnLeft;
            set
            {
                columnLeft = value;
                OnPropertyChanged("ColumnLeft");
            }
        }

        public List<StudentSummaryCard> ColumnRight
        {
            get => columnRight;
            set
            {
                columnRight = value;
                OnPropertyChanged("ColumnRight");
            }
        }
        public int ImageSize
        {
            get => imageSize;
            set
            {
                imageSize = value;
                OnPropertyChanged("ImageSize");
            }
        }
        /// <summary>
        /// Set in GetData before SetupAlerts runs, so it uses the IEP flag derived from the alert
        /// list, not the student's IEPStatus.
        /// </summary>
        public bool HasAnyAlerts
        {
            get => hasAnyAlerts;
            set
            {
                hasAnyAlerts = value;
                OnPropertyChanged("HasAnyAlerts");
            }
        }

        public bool HasFamilyAlert
        {
            get => _hasFamilyAlert;
            set
            {
                _hasFamilyAlert = value;
                OnPropertyChanged("HasFamilyAlert");
            }
        }

        public bool HasHoldAlert
        {
            get => _hasHoldAlert;
            set
            {
                _hasHoldAlert = value;
                OnPropertyChanged("HasHoldAlert");
            }
        }

        public bool HasIEPAlert
        {
            get => _hasIEPAlert;
            set
            {
                _hasIEPAlert = value;
                OnPropertyChanged("HasIEPAlert");
            }
        }

        /// <summary>
        /// HasMedicalAlertV9 and HasMedicalAlertV10 split the same medical-alert check by login
        /// flag, so at most one of them is true.
        /// </summary>
        public bool HasMedicalAlertV10
        {
            get => _hasMedicalAlertV10;
            set
            {
                _hasMedicalAlertV10 = value;
                OnPropertyChanged("HasMedicalAlertV10");
            }
        }

        public bool HasMedicalAlertV9
        {
            get => _hasMedicalAlertV9;
            set
            {
                _hasMedicalAlertV9 = value;
                OnPropertyChanged("HasMedicalAlertV9");
            }
        }

        public bool HasReleaseAlert
        {
            get => _hasReleaseAlert;
            set
            {
                _hasReleaseAlert = value;
                OnPropertyChanged("HasReleaseAlert");
            }
        }
        public List<AssignedPortal> Links
        {
            get => links;
            set
            {
                links = value;
                OnPropertyChanged("Links");
            }
        }
        /// <summary>
        /// Created in the constructor. Each navigation command among these replaces the whole
        /// detail page through the page service.
        /// </summary>
        public ICommand OnAlertImageTapped { get; }
        public ICommand OpenOnlineRegistration { get; }
        public ICommand OpenRequiredEForms { get; }
        public ICommand OpenOptionalEForms { get; }
        public ICommand MarkOptionalEFormsSeen { get; }
        public ICommand OpenDocuments { get; }
        public ICommand MarkDocumentsSeen { get; }

        public OnlinePaymentConfiguration OnlinePaymentConfig
        {
            get => onlinePayment;
            set
            {
                onlinePayment = value;
                OnPropertyChanged("OnlinePaymentConfig");
            }
        }

        public string OnlineRegistrationStatus
        {
            get => onlineRegStatus;
            set
            {
                onlineRegStatus = value;
                OnPropertyChanged(nameof(OnlineRegistrationStatus));
            }
        }

        /// <summary>
        /// True whenever the status text still has characters left after "submitted" is removed.
        /// GetData has the worked cases.
        /// </summary>
        public bool ShowOnlineRegMessage
        {
            get => showOnlineRegMessage;
            set
            {
                showOnlineRegMessage = value;
                OnPropertyChanged(nameof(ShowOnlineRegMessage));
            }
        }

        public string RequiredEFormsStatus
        {
            get => requiredEFormsStatus;
            set
            {
                requiredEFormsStatus = value;
                OnPropertyChanged(nameof(RequiredEFormsStatus));
            }
        }

        public string OptionalEFormsStatus
        {
            get => optionalEFormsStatus;
            set
            {
                optionalEFormsStatus = value;
                OnPropertyChanged(nameof(OptionalEFormsStatus));
            }
        }

        public bool ShowReEnrollButton
        {
            get => showReEnrollButton;
            set
            {
                showReEnrollButton = value;
                OnPropertyChanged("ShowReEnrollButton");
            }
        }

        public bool ShowCheckInOutButton
        {
            get => showCheckInOutButton;
            set
            {
                showCheckInOutButton = value;
                OnPropertyChanged("ShowCheckInOutButton");
            }
        }

        public bool ShowAbsentNoticeButton
        {
            get => showAbsentNoticeButton;
            set
            {
                showAbsentNoticeButton = value;
                OnPropertyChanged("ShowAbsentNoticeButton");
            }
        }


        public List<StudentAlert> PSAlerts
        {
            get => psAlerts;
            set
            {
                psAlerts = value;
                OnPropertyChanged("PSAlerts");
            }
        }

        public List<RecentEvent> RecentEvents
        {
            get => recentEvents;
            set
            {
                recentEvents = value;
                OnPropertyChanged("RecentEvents");
            }
        }

        /// <summary>
        /// Holds the Student object captured from Globals at construction. GetData writes
        /// CurrentEnrollment onto it and raises the change by hand, because that nested write
        /// bypasses this setter.
        /// </summary>
        public Student SelectedStudent
        {
            get => selectedStudent;
            set
            {
                selectedStudent = value;
                OnPropertyChanged("SelectedStudent");
            }
        }

        public bool ShowBigPhoto
        {
            get => showBigPhoto;
            set
            {
                showBigPhoto = value;
                OnPropertyChanged("ShowBigPhoto");
            }
        }

        /// <summary>
        /// Separate from HasAnyAlerts. On V10 logins it can stay false even when alerts exist.
        /// </summary>
        public bool ShouldDisplayAlerts
        {
            get => _shouldDisplayAlerts;
            set
            {
                _shouldDisplayAlerts = value;
                OnPropertyChanged("ShouldDisplayAlerts");
            }
        }

        public bool ShowOptionalEFormsMessage
        {
            get => showOptionalEFormsMessage;
            set
            {
                showOptionalEFormsMessage = value;
                OnPropertyChanged(nameof(ShowOptionalEFormsMessage));
            }
        }

        public bool ShowRequiredEFormsMessage
        {
            get => showRequiredEFormsMessage;
            set
            {
                showRequiredEFormsMessage = value;
                OnPropertyChanged(nameof(ShowRequiredEFormsMessage));
            }
        }

        /// <summary>
        /// Non-empty only for withdrawn enrollments. ProjectedText is recomputed only when this is
        /// empty.
        /// </summary>
        public string WithdrawalText
        {
            get => withdrawalText;
            set
            {
                withdrawalText = value;
                OnPropertyChanged("WithdrawalText");
            }
        }

        public string ProjectedText
        {
            get => projectedText;
            set
            {
                projectedText = value;
                OnPropertyChanged("ProjectedText");
            }
        }




        /// <summary>
        /// Sets up commands and defaults only. No data is loaded until InitializeViewModel is
        /// awaited.
        /// </summary>
        public StudentHomeViewModel()
        {
            // Casts the main page to MasterDetailPage, so this throws if the root page is of
            // another type. The alerts page receives the Alerts list as it stands at tap time.
            OnAlertImageTapped = new Command(async () =>
            {
                await ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.PushAsync(new StudentAlertsPage(Alerts));
            });

            BigPhotoToggle = new Command(() =>
            {
                ShowBigPhoto = !ShowBigPhoto;
                Utilities.DebugTrace($"Show big photo: {ShowBigPhoto}");
            });

            ImageSize = 24;
            // Captures the global student object once, so later changes to Globals.SelectedStudent
            // do not replace it here. GetData still reads ids from the global.
            SelectedStudent = Globals.SelectedStudent;
            ShowBigPhoto = false;
            ShowOptionalEFormsMessage = false;
            ShowRequiredEFormsMessage = false;

            _pageService = new PageService();

            OpenOnlineRegistration = new Command(async () =>
            {

                // Works on the signed-in user's family and sets navigation code 100 before any
                // page change. The non-V10 path leaves it at 100, while the V10 path resets it to
                // 0.
                Globals.FamilyIdUHD = Globals.User.FamilyId;
                Globals.NavigationCode = 100;
                // Fetches the family list only when the global cache is null or empty, so later
                // taps reuse it.
                if (Globals.onlineRegistrationFamilies == null || !Globals.onlineRegistrationFamilies.Any())
                {
                    Globals.onlineRegistrationFamilies = await Globals.SisService.GetOnlineRegistrationFamilies(true);
                }

                // On non-V10 logins the cache is swapped for an empty list before navigating, so
                // the next tap fetches the families again.
                if (!Globals.DistrictLogin.V10)
                {
                    Globals.onlineRegistrationFamilies = new List<OnlineRegistrationFamilies>();
                    _pageService.SetDetailPage(new NavigationPage(new HouseholdParentMultipleFamilies(false)));
                    return;
                }

                Globals.NavigationCode = 0;
                // Default parent type, kept when the lookup below finds nothing or fails.
                Globals.ORParentType = "Household Parent";
                // Catches the exception that Where throws if the service returned a null list,
                // leaving the default in place.
                try
                {
                    // If no cached family has this FamilyId, ?. yields null and ORParentType
                    // keeps "Household Parent".
                    Globals.ORParentType = Globals.onlineRegistrationFamilies.Where(o => o.FamilyId == Globals.FamilyIdUHD)
                        .FirstOrDefault()?.ParentType ?? Globals.ORParentType;
                }
                catch (Exception)
                {
                    // ignored
                }


                // Reached only on V10 logins, after ORParentType is settled.
                _pageService.SetDetailPage(new NavigationPage(new OnlineRegDataFormList()));
            });

            // The first EFormsListPage argument is 0 here for required forms and 1 in the next
            // command for optional forms.
            OpenRequiredEForms = new Command(() =>
            {
                _pageService.SetDetailPage(new NavigationPage(new EFormsListPage(0, NavigationType.StudentEforms)));
            });
            OpenOptionalEForms = new Command(() =>
            {
                _pageService.SetDetailPage(new NavigationPage(new EFormsListPage(1, NavigationType.StudentEforms)));
            });

            // The command returns at once while the service call runs on a pool thread. The
            // optional-forms message hides only when the call reports success; on failure it stays
            // shown.
            MarkOptionalEFormsSeen = new Command(() =>
            {
                Task.Run(async () =>
                {
                    var success = await Globals.SisService.MarkEventsAsSeen("OptionalEForms", optionalInstanceIds, "");
                    ShowOptionalEFormsMessage = !success;
                });
            });

            OpenDocuments = new Command(() =>
            {
                _pageService.SetDetailPage(new NavigationPage(new StudentDocumentsPage()));
            });

            // Hides the documents banner locally only. No service call records the documents as
            // seen, so the next GetData can show the banner again.
            MarkDocumentsSeen = new Command(() =>
            {
                ShowDocumentsHeadline = false;
            });
            

            // Assigned once here. The setters notify so bound views pick up the values.
            BellString = "\uE7F4";
            ExclamationString = "\uE645";
            CloseString = "\uE5CD";

        }

        /// <summary>
        /// Public entry for loading, awaited after construction. Running it again re-fetches
        /// everything, but flags that GetData only ever sets to true, such as
        /// ShowRequiredEFormsMessage, keep a true value from an earlier run.
        /// </summary>
        public async Task InitializeViewModel()
        {
            await GetData();
        }

        /// <summary>
        /// Starts every independent request before awaiting any, so they run concurrently.
        /// ConfigureAwait(true) makes each await resume on the captured context, so the setters and
        /// their change events run there. Results are awaited one by one in a fixed order, and the
        /// derived flags, card layout and alerts are then computed from them.
        /// </summary>
        private async Task GetData()
        {
            var cardAnnouncementsTask = Globals.SisService.GetCardAnnouncements().ConfigureAwait(true);
            var cardAssignmentsTask = Globals.SisService.GetCardAssignmnets().ConfigureAwait(true);
            var cardAttendanceTask = Globals.SisService.GetCardAttendance().ConfigureAwait(true);
            // The calendar card covers the current month and year from the device clock.
            var cardCalendarEventTask = Globals.SisService
                .GetCardStudentCalendar(DateTime.Now.Month, DateTime.Now.Year).ConfigureAwait(true);
            var cardFeesAndBillingTask = Globals.SisService.GetCardFeesAndBilling().ConfigureAwait(true);
            var cardGradeTask = Globals.SisService.GetCardStudentGrades().ConfigureAwait(true);
            var cardMealServiceTask = Globals.SisService.GetCardMealService().ConfigureAwait(true);
            var cardPrefsTask = Globals.SisService.GetOneSISStudentSummaryAngularUserPreferences().ConfigureAwait(true);
            var cardStudentScheduleTask = Globals.SisService.GetCardStudentSchedule().ConfigureAwait(true);
            var cardUpcomingEventsTask = Globals.SisService.GetCardUpcomingEvents().ConfigureAwait(true);
            // Portals for the selected student feed Links. The call with 0 further down feeds only
            // the card permission checks in SetupCards.
            var linkTask = Globals.SisService.GetParentAssignedPortals(Globals.SelectedStudent.Id).ConfigureAwait(true);
            var onlinePaymentTask = Globals.SisService.GetOnlinePaymentConfiguration().ConfigureAwait(true);
            var onlineRegTask = Globals.SisService.GetOnlineRegistrationStatus().ConfigureAwait(true);
            var recentEventsTask = Globals.SisService.GetStudentRecentEvents().ConfigureAwait(true);
            var alertTask = Globals.SisService.GetStudentAlerts().ConfigureAwait(true);
            var enrollTask = Globals.SisService.GetStudentEnrollment(0, 0).ConfigureAwait(true);
            var portalTask = Globals.SisService.GetParentAssignedPortals(0).ConfigureAwait(true);
            var ORYearTask = Globals.SisService.GetORYears(Globals.SelectedStudent.Id, Globals.SelectedYear.Id, true)
                .ConfigureAwait(true);
            // Not configured, so this await also resumes on the captured context by default.
            var eFormsHeadlineTask = Globals.SisService.CheckForAvailableEForms();

            // await binds tighter than ??, so only a null result becomes an empty list.
            // CardPreferences gets the same treatment, so the column queries below never see null.
            Alerts = await alertTask ?? new List<StudentAlert>();
            CardAnnouncements = await cardAnnouncementsTask;
            CardAssignments = await cardAssignmentsTask;
            CardAttendances = await cardAttendanceTask;
            CardCalendarEvents = await cardCalendarEventTask;
            CardFeesAndBilling = await cardFeesAndBillingTask;
            CardGrades = await cardGradeTask;
            CardMealServices = await cardMealServiceTask;
            CardPreferences = await cardPrefsTask ?? new List<StudentSummaryCard>();
            CardStudentSchedules = await cardStudentScheduleTask;
            CardUpcomingEvents = await cardUpcomingEventsTask;
            Links = await linkTask;
            OnlinePaymentConfig = await onlinePaymentTask;
            OnlineRegistrationStatus = await onlineRegTask;
            ORyears = await ORYearTask;
            EFormsHeadline eFormsHeadline = await eFormsHeadlineTask;

            // Kept for MarkOptionalEFormsSeen, which sends these ids back to the service.
            optionalInstanceIds = eFormsHeadline.InstanceId;

            // Initial IEP flag from the alert list. SetupAlerts later overwrites it with the
            // student's IEPStatus, but HasAnyAlerts is computed in between and uses this value.
            if (Alerts != null)
                if (Alerts.Any(o => o.AlertType == "IEP"))
                    HasIEPAlert = true;

            // Both e-forms banners need e-forms activated and a user type other than 1. With 3
            // required forms pending, the status reads the resource text followed by " (3)".
            if ((eFormsHeadline.EFormsAvailable > 0) && Utilities.EFormsActivated(false) &&
                (Globals.User.UserType != 1))
            {
                ShowRequiredEFormsMessage = true;
                RequiredEFormsStatus = Resx.AppResources.ReqEFormsNotSubmitted + $" ({eFormsHeadline.EFormsAvailable})";
            }

            if ((eFormsHeadline.OptionalEFormAvailable > 0) && Utilities.EFormsActivated(false) &&
                (Globals.User.UserType != 1))
            {
                ShowOptionalEFormsMessage = true;
                OptionalEFormsStatus = Resx.AppResources.OptionalEFormsAvailable;
            }


            // Writes the backing fields directly, so this reset raises no change event. Only the
            // setters below notify, and only when a button is turned on.
            showCheckInOutButton = false;
            showAbsentNoticeButton = false;

            // The document banner and the check-in/out and absent-notice buttons are evaluated
            // only on non-V10 logins, for user types other than 1.
            if (Globals.DistrictLogin.V10 == false)
            {
                if (Globals.User.UserType != 1)
                {
                    var documents = await Globals.SisService.GetStudentDocuments(false);
                    var checkInOutButtonSetting = await Globals.SisService.GetCheckInOutButtonSettings(Globals.SelectedStudent.Id);

                    // && binds tighter than ||, so type 2 is checked against the parent flags and
                    // type 3 against the student flags. Any other type gets neither button.
                    if (Globals.User.UserType == 2 && checkInOutButtonSetting.AllowParentEnterCheckInOutMobile ||
                        Globals.User.UserType == 3 && checkInOutButtonSetting.AllowStudentEnterCheckInOutMobile)
                    {
                        ShowCheckInOutButton = true;
                    }

                    if (Globals.User.UserType == 2 && checkInOutButtonSetting.AllowParentEnterAbsentNotice ||
                        Globals.User.UserType == 3 && checkInOutButtonSetting.AllowStudentEnterAbsentNotice)
                    {
                        ShowAbsentNoticeButton = true;
                    }

                    var count = 0;

                    // A null list gives null > 0, which is false, so the block is skipped.
                    if (documents?.Count > 0)
                    {
                        // Counts documents created within the last eight days, measured from now.
                        // A document created three days ago counts; one created nine days ago does
                        // not.
                        var checkDate = DateTime.Now.AddDays(-8);
                        count = documents.Where(d => d.CreatedOn > checkDate).Count();

                        if (count > 0)
                        {
                            ShowDocumentsHeadline = true;
                            // Notes are compared lowercased. With two recent documents, one of
                            // them a behavior letter, the message is the published text, then the
                            // behavior note in parentheses, then " (2)".
                            var behaviorDocuments = documents.Where(d => d.CreatedOn > checkDate && d.Notes.ToLower() == "behavior letter").Count();
                            DocumentsMessage = (behaviorDocuments > 0 ? Resx.AppResources.NewDocumentsPublished + $" ({Resx.AppResources.IncludesBehavior})" : Resx.AppResources.NewDocumentsPublished) + $" ({count})";
                        }
                    }
                }
            }

            // A V10 status gets the "Online Registration " prefix, so any non-empty V10 status
            // makes the banner below show.
            if (Globals.DistrictLogin.V10 && !string.IsNullOrEmpty(OnlineRegistrationStatus))
                OnlineRegistrationStatus =
                    "Online Registration " + OnlineRegistrationStatus;

            // Removes "submitted" after lowercasing. A status of exactly "Submitted" leaves an
            // empty string and hides the banner, while "Not Submitted" leaves "not " and shows it.
            // A null status counts as empty.
            ShowOnlineRegMessage = (OnlineRegistrationStatus ?? string.Empty).ToLower().Replace("submitted", "").Length > 0;

            // Only the first year matters. With no years, the button keeps its earlier value.
            if (Globals.DistrictLogin.V10 == false && ORyears?.Any() == true)
            {
                ShowReEnrollButton = ORyears.FirstOrDefault().ReEnrollStudentEnabled;
            }

            // Recent events and enrollment were requested at the start and are awaited only now,
            // after the banner logic.
            RecentEvents = await recentEventsTask;
            // Written onto the captured student rather than through a setter, hence the explicit
            // notification further down.
            SelectedStudent.CurrentEnrollment = await enrollTask;

            // Publishes the enrollment years globally only on V10 logins, and only when the list
            // has entries.
            if (Globals.DistrictLogin.V10 && SelectedStudent.CurrentEnrollment != null &&
                SelectedStudent.CurrentEnrollment.EnrollmentYears.Any())
                Globals.EnrollmentYearsV10 = SelectedStudent.CurrentEnrollment.EnrollmentYears;

            OnPropertyChanged("SelectedStudent");

            // Status 2 gives the withdrawn text with the date as two-digit month, day and year.
            // Status 0 gives "Projected" only when no withdrawal text was set. A null enrollment
            // gives empty withdrawal text. When withdrawal text is set, ProjectedText keeps
            // whatever it held before.
            WithdrawalText = SelectedStudent.CurrentEnrollment?.EnrollmentStatus == 2
                ? $"{Resx.AppResources.Withdrawn} {SelectedStudent.CurrentEnrollment.WithdrawalDate:MM/dd/yy}"
                : string.Empty;
            if (string.IsNullOrEmpty(WithdrawalText))
                ProjectedText = SelectedStudent.CurrentEnrollment?.EnrollmentStatus == 0 ? "Projected" : string.Empty;

            // A null portal list becomes empty. The permission check then removes nothing, and
            // SetupCards disables every card with a recognized component.
            var portals = await portalTask ?? new List<AssignedPortal>();
            // Must run before the columns are built, so removed cards stay out of both columns.
            SetupCards(portals);
            ColumnLeft = CardPreferences.Where(c => c.ColumnPosition == "L").OrderBy(c => c.Position).ToList();
            ColumnRight = CardPreferences.Where(c => c.ColumnPosition == "R").OrderBy(c => c.Position).ToList();
            // Alerts is non-null here because of the fallback at the top.
            HasAnyAlerts = Alerts.Count > 0 || HasIEPAlert;
            SetupAlerts();

            // Sent last, so subscribers see the finished enrollment, cards and alerts.
            MessagingCenter.Send(this, "STUDENTENROLLMENTCHANGED");
            return;
        }

        /// <summary>
        /// Runs only when the user has card preferences. Removes cards whose portal is missing or
        /// disabled, then marks each remaining known card Disabled from the portal with the
        /// matching PortalName. A card defaults to disabled when no portal has that name, and
        /// unrecognized components are left as they are.
        /// </summary>
        private void SetupCards(List<AssignedPortal> portals)
        {
            if (CardPreferences?.Count > 0)
            {
                CheckPortalsForCardPermission(portals);

                foreach (var item in CardPreferences)
                    switch (item.Component)
                    {
                        case "announcementCard":
                            // An "Announcements" portal with Disabled false enables the card. No
                            // such portal gives null, and ?? true disables it.
                            item.Disabled = portals.FirstOrDefault(p => p.PortalName == "Announcements")?.Disabled ??
                                            true;
                            break;
                        case "assignmentsCard":
                            item.Disabled = portals.FirstOrDefault(p => p.PortalName == "Assignments")?.Disabled ?? true;
                            break;
                        case "attendanceCard":
                            item.Disabled = portals.FirstOrDefault(p => p.PortalName == "Attendance")?.Disabled ?? true;
                            break;
                        case "currentGradesCard":
                            item.Disabled = portals.FirstOrDefault(p => p.PortalName == "Grades")?.Disabled ?? true;
                            break;
                        case "mealServiceCard":
                            item.Disabled = portals.FirstOrDefault(p => p.PortalName == "Meal Service")?.Disabled ?? true;
                            break;
                        case "studentScheduleCard":
                            item.Disabled = portals.FirstOrDefault(p => p.PortalName == "Student Schedule")?.Disabled ?? true;
                            break;
                        case "feesAndBillingCard":
                            item.Disabled = portals.FirstOrDefault(p => p.PortalName == "Fees & Billing")?.Disabled ??
                                            true;
                            break;
                        // Both spellings of the fees card component map to the same portal.
                        case "feeAndBillingCard":
                            item.Disabled = portals.FirstOrDefault(p => p.PortalName == "Fees & Billing")?.Disabled ??
                                            true;
                            break;
                        // The upcoming-events and calendar cards both follow the "Calendar"
                        // portal.
                        case "upcomingEventsCard":
                            item.Disabled = portals.FirstOrDefault(p => p.PortalName == "Calendar")?.Disabled ?? true;
                            break;
                        case "calendarCard":
                            item.Disabled = portals.FirstOrDefault(p => p.PortalName == "Calendar")?.Disabled ?? true;
                            break;
                        case "districtDefinedLinksCard":
                            // Enabled when at least one portal is flagged as a links tile.
                            item.Disabled = !portals.Any(p => p.IsMyLinksTile);
                            break;
                    }

                //set assignment link
                var assignmentConfig = CardPreferences.FirstOrDefault(c => c.Component == "assignmentsCard");
                // If the assignments card was removed earlier, assignmentConfig is null and the
                // grade cards are left as they were. Otherwise each grade card shows the link
                // exactly when the assignments card is enabled, and the change is raised by hand
                // because the list itself is unchanged.
                if (assignmentConfig != null && CardGrades != null)
                {
                    foreach (var card in CardGrades) card.DisplayAssignmentsLink = !assignmentConfig.Disabled;
                    OnPropertyChanged("CardGrades");
                }

                //remove an upcoming events card, it can't happen on the v9
                if (Globals.DistrictLogin.V10 == false)
                    CardPreferences?.Remove(CardPreferences?.FirstOrDefault(p => p.Component == "upcomingEventsCard"));

                // Raised by hand because entries were removed and changed in place without a new
                // list being assigned.
                OnPropertyChanged("CardPreferences");
            }
        }

        /// <summary>
        /// For each portal path, a card is removed when no portal has that path (compared
        /// lowercased) or when a matching portal is disabled; a present, enabled portal keeps it.
        /// For example, an enabled "/Attendance" portal keeps the attendance card, and a disabled
        /// or absent one removes it. Nothing happens when the list is null or empty. List.Remove
        /// with a null argument returns false without throwing, so cards already absent cause no
        /// error.
        /// </summary>
        private void CheckPortalsForCardPermission(List<AssignedPortal> portals)
        {
            try
            {
                if (portals?.Count > 0)
                {
                    if (!portals.Any(p => p.PortalDescription.ToLower() == "/announcements") ||
                        portals.Any(p => p.PortalDescription.ToLower() == "/announcements" && p.Disabled))
                        CardPreferences?.Remove(CardPreferences?.FirstOrDefault(c => c.Component == "announcementCard"));

                    if (!portals.Any(p => p.PortalDescription.ToLower() == "/attendance") ||
                        portals.Any(p => p.PortalDescription.ToLower() == "/attendance" && p.Disabled))
                        CardPreferences?.Remove(CardPreferences?.FirstOrDefault(c => c.Component == "attendanceCard"));

                    if (!portals.Any(p => p.PortalDescription.ToLower() == "/assignments") ||
                        portals.Any(p => p.PortalDescription.ToLower() == "/assignments" && p.Disabled))
                        CardPreferences?.Remove(CardPreferences?.FirstOrDefault(c => c.Component == "assignmentsCard"));

                    if (!portals.Any(p => p.PortalDescription.ToLower() == "/schedule") ||
                        portals.Any(p => p.PortalDescription.ToLower() == "/schedule" && p.Disabled))
                        CardPreferences?.Remove(CardPreferences?.FirstOrDefault(c => c.Component == "studentScheduleCard"));

                    if (!portals.Any(p => p.PortalDescription.ToLower() == "/feesandbilling") ||
                        portals.Any(p => p.PortalDescription.ToLower() == "/feesandbilling" && p.Disabled))
                    {
                        // Removes whichever fees spelling is found first. If both exist, only one
                        // is removed.
                        CardPreferences?.Remove(CardPreferences?.FirstOrDefault(c => c.Component == "feesAndBillingCard") ??
                                                CardPreferences.FirstOrDefault(c => c.Component == "feeAndBillingCard"));
                    }

                    if (!portals.Any(p => p.PortalDescription.ToLower() == "/mealservice") ||
                        portals.Any(p => p.PortalDescription.ToLower() == "/mealservice" && p.Disabled))
                        CardPreferences?.Remove(CardPreferences?.FirstOrDefault(c => c.Component == "mealServiceCard"));

                    if (!portals.Any(p => p.PortalDescription.ToLower() == "/reportcardgrades") ||
                        portals.Any(p => p.PortalDescription.ToLower() == "/reportcardgrades" && p.Disabled))
                        CardPreferences?.Remove(
                            CardPreferences?.FirstOrDefault(c => c.Component == "currentGradesCard"));

                    // A missing or disabled calendar portal removes both calendar-based cards.
                    if (!portals.Any(p => p.PortalDescription.ToLower() == "/calendar") ||
                        portals.Any(p => p.PortalDescription.ToLower() == "/calendar" && p.Disabled))
                    {
                        CardPreferences?.Remove(
                            CardPreferences?.FirstOrDefault(c => c.Component == "calendarCard"));
                        CardPreferences?.Remove(
                            CardPreferences?.FirstOrDefault(c => c.Component == "upcomingEventsCard"));
                    }
                }
            }

            catch (Exception ex)
            {
                // Any exception, such as one from a portal with a null PortalDescription, is
                // traced and swallowed. Removals made before it stay in effect, and the later
                // checks are skipped.
                Utilities.DebugTrace(ex.Message);
            }
        }

        /// <summary>
        /// Derives the per-type alert flags from Alerts by exact AlertType text, so a type with
        /// different spelling or case sets no flag. Both Alerts and SelectedStudent must be
        /// non-null; GetData ensures this for Alerts.
        /// </summary>
        private void SetupAlerts()
        {
            HasFamilyAlert = Alerts.Any(o => o.AlertType == "Family Alert");
            HasHoldAlert = Alerts.Any(o => o.AlertType == "Hold Alert");
            HasMedicalAlertV9 = Alerts.Any(o => o.AlertType == "Medical Alert") && !Globals.DistrictLogin.V10;
            HasMedicalAlertV10 = Alerts.Any(o => o.AlertType == "Medical Alert") && Globals.DistrictLogin.V10;
            HasReleaseAlert = Alerts.Any(o => o.AlertType == "Release Alert");
            // Keeps only the programs-and-services alerts the user has permission to see.
            PSAlerts = Alerts.Where(o => o.UserHasPermisison && o.AlertType == "Programs And Services Alert").ToList();
            // Replaces the alert-list IEP flag set in GetData with the student's own IEPStatus,
            // and the display decision that follows uses this new value. Non-V10 logins show
            // alerts when there is any alert or an IEP; V10 logins show them only for user type 1.
            // For example, V10 with user type 2 and three alerts gives false.
            HasIEPAlert = SelectedStudent.IEPStatus;

            //  Should Alert section be displayed.
            ShouldDisplayAlerts = (!Globals.DistrictLogin.V10 && (HasIEPAlert || Alerts.Count > 0) ||
                                   (Globals.DistrictLogin.V10 && Globals.User.UserType == 1 && (HasIEPAlert || Alerts.Count > 0)));
        }


        /// <summary>
        /// Raised by every property setter and by the explicit OnPropertyChanged calls in GetData
        /// and SetupCards.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Names are passed as strings, mostly literals, so a property renamed without updating its
        /// literal stops notifying its bindings. With no subscribers, nothing is raised.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
