/*
 * Drives the student summary screen. It loads the selected student's summary, alerts, assigned
 * portals, school years and online-registration status from Globals.SisService and exposes them as
 * bindable properties. It also builds the ordered list of menu tiles that the view shows. GetData
 * calls DataSetup, which awaits RetrieveData before deriving the withdrawal text, alert flags and
 * portal list, so those steps run on freshly loaded data. State is shared through Globals: the
 * selected student and year are read and written there, and portal setup sets the Globals display
 * flags. Navigate maps a tapped tile's PortalDescription to a page to push, or to a new main page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Student360Mobile.Enumerations;
using Student360Mobile.Models;
using Student360Mobile.Pages;
using Student360Mobile.Resx;
using Student360Mobile.Services;
using Xamarin.Forms;

namespace Student360Mobile.ViewModels
{
    /// <summary>
    /// Every property setter raises PropertyChanged for the view. SelectedStudent, SelectedYear and
    /// Students read and write Globals instead of their own fields, so changes made to Globals
    /// elsewhere raise no notification here.
    /// </summary>
    public class StudentSummaryViewModel : INotifyPropertyChanged
    {
        #region Fields
        /// <summary>
        /// Holds the student Id recorded at the end of the last DataSetup. It is -1 until the first
        /// load finishes.
        /// </summary>
        private int _oldStuId;
        private List<AssignedPortal> _portals;
        private StudentSummary _summary;
        private List<StudentAlert> _alerts;
        /// <summary>
        /// Tile color given to portals whose summary needs attention: announcements, assignment
        /// counts, attendance, fees due and discipline incidents.
        /// </summary>
        private const string _alertColor = "#FFFF99";
        private string _wdText;
        private bool _hasFamilyAlert;
        private bool _hasHoldAlert;
        private bool _hasMedicalAlertV9;
        private bool _hasMedicalAlertV10;
        private bool _hasReleaseAlert;
        private bool _hasIEPAlert;
        /// <summary>
        /// Created in the constructor and used both to push pages and to show the NOTC alert.
        /// </summary>
        PageService pageService;
        private List<StudentAlert> _psAlerts;
        private int _oldYearId;
        /// <summary>
        /// Fixed once in the constructor. When false, alerts are never requested, every alert flag
        /// stays false and PSAlerts is empty.
        /// </summary>
        private bool _shouldDisplayAlerts;
        private List<Year> _years;
        private bool _shouldChangeYear;
        private ImageSource _studentPhoto;
        private Color borderColor;
        private bool isIos;
        private string onlineRegStatus;
        private bool showOnlineRegMessage;
        /// <summary>
        /// Filled from GetStaffAssignedPortals during RetrieveData.
        /// </summary>
        List<StaffAssignedPortals> staffPortals;


        #endregion

        #region Properites
        /// <summary>
        /// Gets or sets the alerts.
        /// </summary>
        /// <value>The alerts.</value>
        public List<StudentAlert> Alerts
        {
            get { return _alerts; }
            set
            {
                _alerts = value;
                OnPropertyChanged("Alerts");
            }
        }
        public Color BorderColor
        {
            get { return borderColor; }
            set
            {
                borderColor = value;
                OnPropertyChanged(nameof(BorderColor));
            }
        }


        /// <summary>
        /// Gets a value indicating whether this <see cref="StudentSummaryViewModel"/>
        /// has a picker.
        /// </summary>
        /// <remarks>A picker is displayed to View by Parents that have students
        /// assigned.</remarks>
        public bool DisplayPicker 
        {
            get
            {
                // Evaluated against Globals on every read, and no change notification is raised
                // for it.
                return Globals.User.UserType == 2 && Globals.StudentList.Count > 0;
            }
        }


        public bool DisplayNameLabel
        {
            get
            {
                // Shown for every user type except 3, and only when the picker is hidden. For
                // example, user type 2 with an empty student list gets the name label instead of
                // the picker.
                return Globals.User.UserType != 3 && !DisplayPicker;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has family alert.
        /// </summary>
        /// <value><c>true</c> if this instance has family alert; otherwise, <c>false</c>.</value>
        public bool HasFamilyAlert
        {
            get { return _hasFamilyAlert; }
            set
            {
                _hasFamilyAlert = value;
                OnPropertyChanged("HasFamilyAlert");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has hold alert.
        /// </summary>
        /// <value><c>true</c> if this instance has hold alert; otherwise, <c>false</c>.</value>
        public bool HasHoldAlert
        {
            get { return _hasHoldAlert; }
            set
            {
                _hasHoldAlert = value;
                OnPropertyChanged("HasHoldAlert");
            }
        }

        public bool HasIEPAlert
        {
            get { return _hasIEPAlert; }
            set
            {
                _hasIEPAlert = value;
                OnPropertyChanged("HasIEPAlert");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has medical alert.
        /// </summary>
        /// <value><c>true</c> if this instance has medical alert; otherwise, <c>false</c>.</value>
        public bool HasMedicalAlertV9
        {
            get { return _hasMedicalAlertV9; }
            set
            {
                _hasMedicalAlertV9 = value;
                OnPropertyChanged("HasMedicalAlertV9");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has medical alert.
        /// </summary>
        /// <value><c>true</c> if this instance has medical alert; otherwise, <c>false</c>.</value>
        public bool HasMedicalAlertV10
        {
            get { return _hasMedicalAlertV10; }
            set
            {
                _hasMedicalAlertV10 = value;
                OnPropertyChanged("HasMedicalAlertV10");

            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether this instance has release alert.
        /// </summary>
        /// <value><c>true</c> if this instance has release alert; otherwise, <c>false</c>.</value>
        public bool HasReleaseAlert
        {
            get { return _hasReleaseAlert; }
            set
            {
                _hasReleaseAlert = value;
                OnPropertyChanged("HasReleaseAlert");
            }
        }

        public bool IsIos
        {
            get
            {
                return isIos;
            }
            set
            {
                isIos = value;
                OnPropertyChanged("IsIos");
            }
        }


        /// <summary>
        /// Gets the name label text.
        /// </summary>
        /// <value>The name label text.</value>
        public string NameLabelText
        {
            get
            {
                // For user type 3, a null display name becomes an empty string. Other user types
                // get the value as stored.
                if (Globals.User.UserType == 3)
                {
                    return Globals.SelectedStudent.DisplayName ?? "";
                }
                return Globals.SelectedStudent.DisplayName;
            }
        }

        /// <summary>
        /// Gets or sets the old stu.
        /// </summary>
        /// <value>The old stu.</value>
        public int OldStuId
        {
            get { return _oldStuId; }
            set
            {
                _oldStuId = value;
                OnPropertyChanged("OldStuId");
            }
        }

        public int OldYearId
        {
            get { return _oldYearId; }
            set
            {
                _oldYearId = value;
                OnPropertyChanged("OldYearId");
            }
        }

        /// <summary>
        /// Gets or sets the ps alerts.
        /// </summary>
        /// <value>The ps alerts.</value>
        public List<StudentAlert> PSAlerts
        {
            get { return _psAlerts; }
            set
            {
                _psAlerts = value;
                OnPropertyChanged("PSAlerts");
            }
        }

        /// <summary>
        /// Gets or sets the portals.
        /// </summary>
        /// <value>The portals.</value>
        public List<AssignedPortal> Portals
        {
            get { return _portals; }
            set
            {
                _portals = value;
                OnPropertyChanged("Portals");
            }
        }

        /// <summary>
        /// Gets or sets the selected student.
        /// </summary>
        /// <value>The selected student.</value>
        public Student SelectedStudent
        {
            // Writes straight into Globals.SelectedStudent, so setting this changes the selection
            // for the whole app.
            get { return Globals.SelectedStudent; }
            set
            {
                Globals.SelectedStudent = value;
                OnPropertyChanged("SelectedStudent");
            }
        }

        /// <summary>
        /// Gets or sets the selected year.
        /// </summary>
        /// <value>The selected year.</value>
        public Year SelectedYear
        {
            get { return Globals.SelectedYear; }
            set
            {
                Globals.SelectedYear = value;
                OnPropertyChanged("SelectedYear");
            }
        }

        public bool ShouldChangeYear
        {
            get { return _shouldChangeYear;  }
            set
            {
                _shouldChangeYear = value;
                OnPropertyChanged("ShouldChangeYear");
            }
        }

        public ImageSource StudentPhoto
        {
            get { return _studentPhoto; }
            set
            {
                _studentPhoto = value;
                OnPropertyChanged("StudentPhoto");
            }
        }

        /// <summary>
        /// Gets the students.
        /// </summary>
        /// <value>The students.</value>
        public List<Student> Students
        {
            // Returns the shared Globals list itself, not a copy.
            get { return Globals.StudentList; }
        }

        /// <summary>
        /// Gets or sets the summary.
        /// </summary>
        /// <value>The summary.</value>
        public StudentSummary Summary
        {
            get { return _summary; }
            set
            {
                _summary = value;
                OnPropertyChanged("Summary");
            }
        }
        public string AppVersionName
        {
            get
            {
                return "Version " + Utilities.GetVersionString();
            }
        }

        /// <summary>
        /// Gets or sets the withdrawal text.
        /// </summary>
        /// <value>The withdrawal text.</value>
        public string WithdrawalText
        {
            get { return _wdText; }
            set
            {
                _wdText = value;
                OnPropertyChanged("WithdrawalText");
            }
        }

        public string UserNameText
        {
            get
            {
                return "Welcome, " + Globals.User.FirstName + " " + Globals.User.LastName;
            }
        }

        public List<Year> Years
        {
            get { return _years; }
            set
            {
                _years = value;
                OnPropertyChanged("Years");
            }
        }

        public string OnlineRegistrationStatus
        {
            get { return onlineRegStatus; }
            set
            {
                onlineRegStatus = value;
                OnPropertyChanged(nameof(OnlineRegistrationStatus));
            }
        }
        public bool ShowOnlineRegMessage
        {
            get { return showOnlineRegMessage; }
            set
            {
                showOnlineRegMessage = value;
                OnPropertyChanged(nameof(ShowOnlineRegMessage));
            }
        }

        #endregion

        #region CTOR
        public StudentSummaryViewModel()
        {
            // -1 marks that no student has been loaded yet.
            OldStuId = -1;
            // Empty collections and an empty summary give the bindings non-null values before
            // GetData has run.
            Portals = new List<AssignedPortal>();
            Summary = new StudentSummary();
            Alerts = new List<StudentAlert>();
            pageService = new PageService();

            IsIos = Device.RuntimePlatform == Device.iOS;
            // iOS gets a visible blue border; every other platform gets a transparent one.
            BorderColor = IsIos ? IxroliaColors.IxroliaBlue : Color.Transparent;

            // Whenever a VelneVoService sends the "NOTC" message, this instance shows the
            // localized NOTC title and message with an OK button.
            MessagingCenter.Subscribe<VelneVoService>(this, "NOTC", (sender) =>
            {
                pageService.DisplayAlert(AppResources.NOTC, AppResources.NOTCMessage, "OK");
            });

            // Equivalent to !V10 || UserType == 1. Non-V10 districts show alerts to every user;
            // V10 districts show them only to user type 1.
            _shouldDisplayAlerts = !Globals.DistrictLogin.V10 || (Globals.DistrictLogin.V10 && Globals.User.UserType == 1);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Passes the list loaded by the last RetrieveData. That list stays empty when alerts are
        /// not shown to this user.
        /// </summary>
        public void OnAlertImageTapped()
        {
            pageService.PushAsync(new StudentAlertsPage(Alerts));
        }

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <returns>The data.</returns>
        public async Task GetData(string[] colors)
        {
            // Delegates all loading and derivation to DataSetup.
            await DataSetup(colors);
        }

        /// <summary> Sets the data required for all views to display
        /// </summary>
        private async Task DataSetup(string[] _colors)
        {
            // Assigning through the property writes Globals.SelectedYear back to itself, and it
            // raises SelectedYear for the view.
            SelectedYear = Globals.SelectedYear;
            
            // Must finish first. The withdrawal text, alert flags and portals below all read what
            // it stores, and it may replace Globals.SelectedYear with the freshly loaded year
            // object.
            await RetrieveData();
            SelectedStudent = Globals.SelectedStudent;
            // With no enrollment or no withdrawal date, the comparison uses DateTime's minimum
            // value, which is never after a start date, so the text is empty. Otherwise a
            // withdrawal after the year's start gives "[<Withdrawn text> MM/dd/yy]".
            WithdrawalText = (SelectedStudent.CurrentEnrollment?.WithdrawalDate ?? new DateTime()) > SelectedYear.StartDate
                ? string.Format("[{0} {1:MM/dd/yy}]", AppResources.Withdrawn, Globals.SelectedStudent.CurrentEnrollment.WithdrawalDate) : string.Empty;

            // Runs after RetrieveData so that any IEPStatus set there is taken into account.
            SetupAlerts();
            // Records which student and year the loaded data belongs to.
            OldStuId = SelectedStudent.Id;
            OldYearId = SelectedYear.Id;
            // Portal setup is skipped when the service returned no list.
            if (Portals != null)
            {
                SetupPortals();
            }
            // The photo comes from the student object held in Globals, not from the summary.
            StudentPhoto = Globals.SelectedStudent.image;
        }

        /// <summary>
        /// Starts every service call before awaiting any of them, so they run concurrently.
        /// Task.WhenAll then waits for all of them, and the later awaits only read completed
        /// results. If any task faults, WhenAll throws and none of the properties below are
        /// assigned.
        /// </summary>
        private async Task RetrieveData()
        {
            var summaryTask = Globals.SisService.GetStudentSummary();
            var portalTask = Globals.SisService.GetParentAssignedPortals(0);

            var StaffPortalTask = Globals.SisService.GetStaffAssignedPortals();

            // GetYears picks the year source according to user type.
            var yearTask = GetYears();
            var onlineRegTask = Globals.SisService.GetOnlineRegistrationStatus();
            // Alerts are requested only when this user may see them. Otherwise Alerts keeps the
            // empty list set in the constructor.
            if (_shouldDisplayAlerts)
            {
                var alertTask = Globals.SisService.GetStudentAlerts();
                await Task.WhenAll(alertTask, summaryTask, portalTask, yearTask, onlineRegTask, StaffPortalTask);
                // An IEP alert marks the selected student, and SetupAlerts reads that flag afterward.
                Alerts = await alertTask ?? new List<StudentAlert>();
                // This code only ever sets IEPStatus to true; it never clears it.
                if (Alerts.Any(o => o.AlertType == "IEP"))
                {
                    SelectedStudent.IEPStatus = true;
                }
            }
            else
            {
                await Task.WhenAll(summaryTask, portalTask, yearTask, onlineRegTask, StaffPortalTask);
            }
            Summary = await summaryTask;
            Portals = await portalTask;
            Years = await yearTask;
            staffPortals = await StaffPortalTask;

            OnlineRegistrationStatus = await onlineRegTask;
            // V10 districts get a prefix on any non-empty status; for example, "Pending" becomes
            // "Online Registration Pending".
            if(Globals.DistrictLogin.V10 && !String.IsNullOrEmpty(OnlineRegistrationStatus))
            {
                OnlineRegistrationStatus = "Online Registration " + OnlineRegistrationStatus;
            }
            // Case-insensitive test for whether anything remains once the word "submitted" is
            // removed. For example, null, "" and "Submitted" hide the message, while "In Progress"
            // shows it.
            ShowOnlineRegMessage = ((OnlineRegistrationStatus ?? "").ToLower().Replace("submitted","").Length > 0);

            // update our the globals with most current information
            var tempSelectedYear = Years.FirstOrDefault(p => p.Id == Globals.SelectedYear.Id);
            // If the selected year is not in the loaded list, Globals keeps its old year object
            // and ShouldChangeYear keeps its previous value.
            if (tempSelectedYear != null)
            {
                Globals.SelectedYear = tempSelectedYear;
                // A disabled year sets ShouldChangeYear to true, and an enabled one sets it to
                // false.
                ShouldChangeYear = tempSelectedYear.Disabled;
            }
        }

        /// <summary> Evaluates the existence of the various aletts to display and sets the properties to display them
        /// </summary>
        private void SetupAlerts()
        {
            // Each flag is true when at least one alert's AlertType equals the exact string. When
            // alerts are hidden, every flag is false.
            HasFamilyAlert = _shouldDisplayAlerts ? Alerts.Any(a => a.AlertType == "Family Alert") : false;
            HasHoldAlert = _shouldDisplayAlerts ? Alerts.Any(a => a.AlertType == "Hold Alert") : false;
            // Medical alerts set exactly one of the two medical flags, chosen by the district's
            // V10 setting.
            HasMedicalAlertV9 = _shouldDisplayAlerts ? Alerts.Any(a => a.AlertType == "Medical Alert") && !Globals.DistrictLogin.V10 : false;
            HasMedicalAlertV10 = _shouldDisplayAlerts ? Alerts.Any(a => a.AlertType == "Medical Alert") && Globals.DistrictLogin.V10 : false;
            HasReleaseAlert = _shouldDisplayAlerts ? Alerts.Any(a => a.AlertType == "Release Alert") : false;
            // Keeps only Programs and Services alerts that the user has permission to see.
            PSAlerts = _shouldDisplayAlerts ? Alerts.Where(a => a.UserHasPermisison && a.AlertType == "Programs And Services Alert").ToList() : new List<StudentAlert>();
            // Also true when the student already has IEPStatus set, even if no IEP alert came back
            // in this load.
            HasIEPAlert = _shouldDisplayAlerts ? (SelectedStudent.IEPStatus || Alerts.Any(a => a.AlertType == "IEP")) : false;
        }

        /// <summary>
        /// Reworks each loaded portal in place: it normalizes the icon and description and fills in
        /// summary text, name and icon from the loaded summary. It then keeps only displayable
        /// portals sorted by name, inserts Home first and appends user-specific entries at the end.
        /// Any exception is caught and only traced.
        /// </summary>
        private async Task SetupPortals()
        {
            try
            {
                // A null or empty list leaves Portals untouched.
                if (Portals?.Count > 0)
                {
                    foreach (var p in Portals)
                    {
                        if (!String.IsNullOrEmpty(p.TileIcon))
                        {
                            // Removes encoded spaces and hyphens from the icon name.
                            p.TileIcon = p.TileIcon.Replace("%20", "");
                            p.TileIcon = p.TileIcon.Replace("-", "");
                        }
                        // Normalized before the switch, so "/Report-Card-Grades" matches
                        // "/reportcardgrades". Navigate later matches on this normalized form.
                        p.PortalDescription = p.PortalDescription.Replace("-", "").ToLower();
                        p.IconColor = IxroliaColors.IconColor;
                        // Disabled portals get a light grey label; the rest use the theme font
                        // color.
                        p.LabelColor = p.Disabled ? Color.LightGray : IxroliaColors.FontColor;
                        p.BackgroundColor = Color.Transparent;
                        p.TopBorderColor = Color.Transparent;
                        // Each case sets Implemented and the display fields. The filter after the
                        // loop drops portals that are unimplemented or disabled, are not menu
                        // items, or have no tile color.
                        switch (p.PortalDescription)
                        {
                            case "/announcements":
                                p.Implemented = true;
                                p.StudentSummaryText = "";
                                try
                                {
                                    // Expects at least three space-separated parts: district,
                                    // school and class. For example, "2 0 5" becomes three labeled
                                    // lines and the alert color. Fewer parts leave the text empty.
                                    // A null summary throws, and the empty catch swallows it.
                                    var tarr = _summary.AnnouncementSummary.Split(' ');
                                    if (tarr.Length >= 3)
                                    {
                                        p.StudentSummaryText = AppResources.District + " " + tarr[0] + "\r\n" + AppResources.School + " " + tarr[1] + "\r\n" + AppResources.Class + " " + tarr[2];
                                        p.TileColor = _alertColor;
                                    }
                                }
                                catch (Exception)
                                {

                                }
                                p.PortalName = AppResources.Announcements;
                                p.MaterialIconName = "\ue85a";
                                break;
                            case "/assignments":
                                p.Implemented = true;
                                // If any of the three counts is above zero, all three are listed
                                // and the tile is marked. Otherwise the text is a single space.
                                if (_summary.AssignmentDueToday > 0 || _summary.AssignmentDueTomorrow > 0 || _summary.AssignmentMissing > 0)
                                {
                                    p.StudentSummaryText = string.Format("{0} {1}\r\n{2} {3}\r\n{4} {5} ", AppResources.DueToday, _summary.AssignmentDueToday, AppResources.DueTomorrow, _summary.AssignmentDueTomorrow, AppResources.Missing, _summary.AssignmentMissing);
                                    p.TileColor = _alertColor;
                                }
                                else
                                {
                                    p.StudentSummaryText = " ";
                                }

                                // The Globals display flags for assignments, attendance and grades
                                // follow whether the matching portal is enabled.
                                Globals.DisplayAssignments = !p.Disabled;

                                p.PortalName = AppResources.Assignments;
                                p.MaterialIconName = "\ue85d";

                                break;
                            case "/attendance":
                                p.Implemented = true;
                                // Tardies or absences above zero mark the tile and list both
                                // counts.
                                if (_summary.AttendanceTardies > 0 || _summary.AttendanceAbsences > 0)
                                {
                                    p.TileColor = _alertColor;
                                    p.StudentSummaryText = string.Format("{0} {1}\r\nAbsences {2}\r\n Tardies {3}", AppResources.Attendance, AppResources.Today, _summary.AttendanceAbsences, _summary.AttendanceTardies);
                                }
                                else
                                {
                                    p.StudentSummaryText = " ";
                                }

                                Globals.DisplayAttendance = !p.Disabled;

                                p.PortalName = AppResources.Attendance;
                                p.MaterialIconName = "\ue834";

                                break;

                            case "/behavior":
                                // Behavior and discipline share one setup;
                                // ConfigureBehaviorDiscipline picks the name from the description.
                                ConfigureBehaviorDiscipline(p);
                                break;

                            case "/schedule":
                                p.Implemented = true;
                                
                                p.PortalName = AppResources.StudentSchedule;

                                p.MaterialIconName = "\ue192";
                                break;
                            case "/discipline":
                                ConfigureBehaviorDiscipline(p);
                                break;

                            case "/studentdocuments":
                                p.Implemented = true;
                                p.PortalName = AppResources.Documents;
                                p.MaterialIconName = "\ue2c9";
                                break;
                            case "/feesandbilling":
                                p.Implemented = true;
                                var statustext = "";
                                var fee = 0M;
                                // An empty or unparseable summary leaves fee at 0, which gives
                                // empty text. Non-V10 values are flipped first, so a positive fee
                                // means money owed. For example, non-V10 "-12.5" becomes 12.5 and
                                // "<Due> $12.50"; V10 "-3" goes to the credit branch and becomes
                                // "<Credit> $3.00".
                                decimal.TryParse(_summary.FeesandBillsSummary, out fee);
                                if (!Globals.DistrictLogin.V10)
                                {
                                    fee = fee * -1M;
                                }

                                if (fee > 0)
                                {
                                    p.TileColor = _alertColor;
                                    statustext = AppResources.Due;
                                }
                                else
                                {
                                    statustext = AppResources.Credit;
                                    fee = fee * -1M;
                                }

                                // A zero fee shows no text even though the credit branch ran.
                                p.StudentSummaryText = (fee == (decimal)0) ? string.Empty : string.Format("{0} ${1:F2}", statustext, fee);
                                p.PortalName = AppResources.FeeTitle;
                               
                                p.MaterialIconName = "\ue263";

                                break;
                            case "/reportcardgrades":

                                p.Implemented = true;

                                Globals.DisplayGrades = !p.Disabled;
                                p.PortalName = AppResources.Grades;

                                p.MaterialIconName = "\ue54b";

                                break;
                            case "/mealservice":
                                p.Implemented = true;
                                double balance;
                                // An unparseable value counts as a zero balance. A negative
                                // balance is labeled Overdrawn and shown as its magnitude; for
                                // example, "-4.5" gives "<Overdrawn> $4.50". The formatted value
                                // is written back into the summary.
                                double.TryParse(_summary.MealServiceSummary, out balance);
                                var tstatus = (balance < 0) ? AppResources.Overdrawn : AppResources.Balance;
                                if (balance < 0)
                                {
                                    balance *= -1;
                                }

                                _summary.MealServiceSummary = balance.ToString("F2");
                                p.StudentSummaryText = tstatus + " $" + _summary.MealServiceSummary;
                                p.PortalName = AppResources.MealService;

                               
                                p.MaterialIconName = "\ue56c";
                                break;
                            case "/onlinepayment":
                                p.Implemented = true;
                                p.PortalName = AppResources.OnlinePayment;

                                p.MaterialIconName = "\ue870";
                                break;

                            case "/onlineregistration":
                                // Offered only when the host enables online registration and the
                                // district is not V10. PortalName is not set here, so the name
                                // from the service stays.
                                p.Implemented = Globals.CurrentHost.EnableOnlineRegistration && !Globals.DistrictLogin.V10;

                                p.MaterialIconName = "\ue326";
                                p.StudentSummaryText = _summary.OnlineRegistrationSummary;
                                break;

                            case "/studentdetails":
                                p.Implemented = true;
                                p.PortalName = AppResources.StudentDetails;

                                p.MaterialIconName = "\ue0ba";

                                break;

                            case "/portfolios":
                                p.Implemented = true;
                                p.PortalName = AppResources.StudentPortfolio;

                                p.MaterialIconName = "\ue2c9";

                                break;

                            case "/transportation":
                                p.Implemented = true;
                                p.PortalName = AppResources.Transportation;
                                p.MaterialIconName = "\ue530";
                                break;

                            case "/academichistory":
                                p.Implemented = true;
                                p.PortalName = AppResources.AcademicHistory;

                                p.MaterialIconName = "\ue80c";

                                break;

                            case "/parentportaldataupdate":
                                p.Implemented = true;
                                if (_summary.ShowParentPortalDataUpdateSummary)
                                {
                                    // Spaces become line breaks, so each word of the summary gets
                                    // its own line.
                                    p.StudentSummaryText = _summary.ParentPortalDataUpdateSummary.Replace(" ", "\n");
                                }
                                p.PortalName = AppResources.UpdateHouseholdData;

                                p.MaterialIconName = "\uE8a3";
                                break;

                            case "/idcard":
                                p.Implemented = true;
                                p.PortalName = AppResources.StudentIDCard;
                                // The ID card, external links, behavior referral and free/reduced
                                // meal tiles are forced enabled and marked as menu items, whatever
                                // the service sent.
                                p.Disabled = false;
                                p.ShowAsMenu = true;
                                p.MaterialIconName = "\ue8a6";
                                break;
                            case "/externallinks":
                                // External links are offered only to user types above 1.
                                p.Implemented = Globals.User.UserType > 1;
                                p.PortalName = AppResources.ExternalLinks;
                                p.ShowAsMenu = true;
                                p.Disabled = false;
                                p.MaterialIconName = "\ue157";
                                break;
                            case "/eforms":
                                p.Implemented = Utilities.EFormsActivated(false);
                                // User type 1 sees the localized Student label placed before the
                                // eForms name.
                                p.PortalName = Globals.User.UserType == 1 ? AppResources.Student + " " + AppResources.EForms : AppResources.EForms;
                                p.MaterialIconName = "\ue871";
                                break;
                            case "/behaviorreferrallist":
                                p.Implemented = !Globals.DistrictLogin.V10;
                                p.PortalName = "Behavior Referral";
                                p.ShowAsMenu = true;
                                p.Disabled = false;
                                // These tiles set their own tile color so that they pass the
                                // filter's tile-color check.
                                p.TileColor = "#FFFFFF";
                                p.MaterialIconName = "\ue90e";
                                break;
                            case "/freereducedmealappsummary":
                                p.Implemented = Globals.CurrentHost.EnableFreeReducedMealApp;
                                p.PortalName = "Free/Reduced Meal Application";
                                p.ShowAsMenu = true;
                                p.Disabled = false;
                                p.TileColor = "#FFFFFF";
                                p.MaterialIconName = "\ue561"; 
                                break;
                            // Unrecognized descriptions are marked unimplemented, so the filter
                            // drops them.
                            default:
                                p.StudentSummaryText = " ";
                                p.Implemented = false;
                                break;
                        }
                    }

                    // Cases that never set ShowAsMenu, TileColor or Disabled rely on the values
                    // the service sent for those fields.
                    Portals =
                        Portals.Where(p => p.ShowAsMenu && !String.IsNullOrWhiteSpace(p.TileColor) && !p.Disabled && p.Implemented).OrderBy(p => p.PortalName).ToList();
                    // Home is inserted after sorting, so it always stays first.
                    Portals.Insert(0, HomePortal());

                    // bottom icons are different that top based on user
                    if (Globals.User.UserType == (int) UserType.Staff)
                    {
                        // Staff bottom entries come from a staff view model's own portal list. Its
                        // first entry gets a dark grey top border that separates it from the tiles
                        // above.
                        var staffVm = new StaffMasterDetailViewModel();
                        await staffVm.GetData();

                        var menuPortals = staffVm.Portals;

                        // Skipped when the staff view model produced no list.
                        if (menuPortals is object)
                        {
                            menuPortals[0].ShowBorders = true;
                            menuPortals[0].TopBorderColor = Color.DarkGray;

                            // SelectYear no longer needed
                            var portalSelectYear = menuPortals.FirstOrDefault(p => p.PortalDescription == "/selectYear");
                            if (portalSelectYear is object)
                            {
                                menuPortals.Remove(portalSelectYear);
                            }

                            // check district switcher
                            var portalSelectSchool =
                                menuPortals.FirstOrDefault(p => p.PortalDescription == "/selectSchool");
                            if (portalSelectSchool is object)
                            {
                                menuPortals.Remove(portalSelectSchool);
                            }

                            // The staff entries are appended unsorted, after the sorted tiles.
                            Portals.AddRange(menuPortals);
                        }
                    }
                    else
                    {
                        // Non-staff users end with Settings and then Log out.
                        Portals.Add(SettingsPortal());
                        Portals.Add(LogOutPortal());
                    }

                    // Assigning a new list instance raises Portals again. The in-place Insert and
                    // Add calls above raise no notification of their own.
                    Portals = Portals.ToList();
                }
            }
            catch (Exception ex)
            {
                // On error the view keeps whatever Portals held when the exception occurred.
                Utilities.DebugTrace("Error in StudentSummaryViewModel - SetupPortals " + ex.Message);
            }

        }

        /// <summary>
        /// Home is styled as the selected entry, with a highlighted background and a blue label and
        /// icon. It is added after the filter, so it is shown whatever its flags are.
        /// </summary>
        private AssignedPortal HomePortal()
        {
            return new AssignedPortal {
                ShowBorders = false,
                PortalDescription = "/mobileHome",
                Implemented = true,
                PortalName = AppResources.Home,
                BackgroundColor = IxroliaColors.SelectedMenuBackgroundColor,
                LabelColor = IxroliaColors.IxroliaBlue,
                IconColor = IxroliaColors.IxroliaBlue,        
                MaterialIconName = "\ue88a",
                Disabled = false,
                TileColor = "#ffffff",
                ShowAsMenu = true
            };
        }


        /// <summary>
        /// Settings opens the non-staff bottom group with a dark grey top border.
        /// </summary>
        private AssignedPortal SettingsPortal()
        {
            return new AssignedPortal
            {
                ShowBorders = true,
                PortalDescription = "/mobilePreferences",
                Implemented = true,
                PortalName = AppResources.Settings,
                BackgroundColor = Color.Transparent,
                LabelColor = IxroliaColors.FontColor,
                TopBorderColor = Color.DarkGray,
                IconColor = IxroliaColors.IconColor,
                MaterialIconName = "\ue8b8",
                Disabled = false,
                TileColor = "#ffffff",
                ShowAsMenu = true
            };
        }

        /// <summary>
        /// Marks the tile only when the summary says to show discipline and the text is non-empty.
        /// For example, DisciplineSummary "2" gives the Incident label followed by "2".
        /// </summary>
        private void ConfigureBehaviorDiscipline(AssignedPortal portal)
        {
            portal.Implemented = true;
            if (_summary.ShowDisciplineSummary && !String.IsNullOrEmpty(_summary.DisciplineSummary))
            {
                portal.StudentSummaryText = AppResources.Incident + " " + _summary.DisciplineSummary;
                portal.TileColor = _alertColor;
            }
            portal.PortalName = portal.PortalDescription == "/behavior" ? AppResources.Behavior : AppResources.Discipline;
            portal.MaterialIconName = "\ue90e";
        }

        /// <summary>
        /// Added after the filter, so it is shown even though it sets neither ShowAsMenu nor
        /// TileColor.
        /// </summary>
        private AssignedPortal LogOutPortal()
        {
            return new AssignedPortal
            {
                ShowBorders = false,
                PortalDescription = "/mobileLogout",
                Implemented = true,
                PortalName = AppResources.LogOut,
                BackgroundColor = Color.Transparent,
                LabelColor = IxroliaColors.FontColor,
                TopBorderColor = Color.DarkGray,
                IconColor = IxroliaColors.IconColor,
                MaterialIconName = "\ue879",
                Disabled = false
            };
        }


        #region INotifyPropertyChanged Implementation

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises the event only when a handler is attached.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        /// <summary>
        /// Matches the tile's PortalDescription, either as normalized in SetupPortals or as set on
        /// the fixed and staff tiles. It then pushes the matching page or replaces the main page.
        /// Disabled tiles do nothing, and unknown descriptions fall through to default.
        /// </summary>
        public async void Navigate(AssignedPortal tile)
        {
            if(!tile.Disabled)
            {
                switch (tile?.PortalDescription)
                {
                    case "/mobileHome":

                        // Home opens the course schedule for students and the grades tabs for
                        // everyone else.
                        if (Globals.User.UserType == (int)UserType.Student)
                        {
                            
                            await pageService.PushAsync(new CourseSchedulePage());
                        }
                        else
                        {
                            await pageService.PushAsync(new GradesTabbedPage());
                        }

                        break;
                    case "/announcements":
                        await pageService.PushAsync(new AnnouncementsPage());
                        break;
                    case "/assignments":
                        await pageService.PushAsync(new AssignmentsPage());

                        break;
                    case "/attendance":
                        await pageService.PushAsync(new AttendancePage());
                        break;
                    case "/schedule":
                        await pageService.PushAsync(new CourseSchedulePage());
                        break;
                    case "/discipline":
                        await pageService.PushAsync(new BehaviorPage());
                        break;
                    case "/behavior":
                        await pageService.PushAsync(new BehaviorPage());
                        break;
                    case "/studentdocuments":
                        await pageService.PushAsync(new StudentDocumentsPage());
                        break;
                    case "/feesandbilling":
                        await pageService.PushAsync(new FeesAndBillingPage());
                        break;
                    case "/reportcardgrades":
                        await pageService.PushAsync(new GradesTabbedPage());
                        break;
                    case "/mealservice":
                        // The destination depends on the user's V10 flag rather than the district
                        // login's.
                        if (Globals.User.V10)
                        {
                            await pageService.PushAsync(new MealServiceTransactionsPage());
                        }
                        else
                        {
                            await pageService.PushAsync(new MealServiceTabbedPage());
                        }
                        break;
                    case "/onlinepayment":
                        await pageService.PushAsync(new OnlinePaymentPage());
                        break;
                    case "/studentdetails":
                        await pageService.PushAsync(new StudentDetailsPage());
                        break;
                    case "/portfolios":
                        await pageService.PushAsync(new StudentPortfolioPage());
                        break;
                    case "/transportation":
                        await pageService.PushAsync(new TransportationPage());
                        break;
                    case "/academichistory":
                        await pageService.PushAsync(new AcademicHistoryPage());
                        break;
                    case "/parentportaldataupdate":
                        Globals.FamilyIdUHD = Globals.User.FamilyId;
                        Globals.NavigationCode = 100; // 0 means UpdateHouseholdDataParent   100 means go to family list select
                        // Makes sure the cached family list exists before its Count is read.
                        if (Globals.onlineRegistrationFamilies == null)
                        {
                            Globals.onlineRegistrationFamilies = new List<OnlineRegistrationFamilies>();
                        }
                        // Non-V10 districts go to family selection unless exactly one family is
                        // cached, and they clear the cache first. V10 districts, and a single
                        // cached family, go straight to the household data page.
                        if (!Globals.DistrictLogin.V10 && Globals.onlineRegistrationFamilies.Count != 1)
                        {
                            Globals.onlineRegistrationFamilies = new List<OnlineRegistrationFamilies>();
                            await pageService.PushAsync(new HouseholdParentMultipleFamilies(true));
                            break;
                        }
                        
                        Globals.NavigationCode = 0; // 0 means UpdateHouseholdDataParent   100 means go to family list select
                        await pageService.PushAsync(new UpdateHouseholdDataParent());
                        break;
                    case "/externallinks":
                        await pageService.PushAsync(new ExternalLinks(false));
                        break;
                    case "/idcard":
                        await pageService.PushAsync(new StudentIDCardPage());
                        break;
                    case "/mobilePreferences":
                        await pageService.PushAsync(new UserPreferencesPage(""));
                        break;
                    case "/mobileLogout":

                        await Utilities.Logout();
                        break;
                    case "/commLog":
                        // These cases replace the whole main page instead of pushing, which resets
                        // navigation to the staff master-detail page in student-select mode.
                        Application.Current.MainPage = new StaffMasterDetailPage(NavigationType.SelectStudent);
                        break;
                    case "/myClasses":
                        Application.Current.MainPage = new StaffMasterDetailPage(NavigationType.SelectStudent);
                        break;
                    case "/selectSchool":
                        await pageService.PushAsync(new SelectSchoolPage());
                        break;
                    case "/selectYear":
                        await pageService.PushAsync(new SelectYearPage(false, "NEWYEAR"));
                        break;
                    case "/selectStudent":
                        Application.Current.MainPage = new StaffMasterDetailPage(NavigationType.SelectStudent);
                        break;
                    
                    
                    case "/onlineregistration":
                        Globals.FamilyIdUHD = Globals.User.FamilyId;
                        Globals.NavigationCode = 100; // 0 means UpdateHouseholdDataParent   100 means go to family list select
                        // Families are fetched only when none are cached.
                        if (Globals.onlineRegistrationFamilies == null || !Globals.onlineRegistrationFamilies.Any())
                        {
                            Globals.onlineRegistrationFamilies = await Globals.SisService.GetOnlineRegistrationFamilies(true);
                        }
                        // Non-V10 districts always clear the list and go to family selection, so
                        // the rest of this case runs only for V10.
                        if (!Globals.DistrictLogin.V10)
                        {
                            Globals.onlineRegistrationFamilies = new List<OnlineRegistrationFamilies>();
                            await pageService.PushAsync(new HouseholdParentMultipleFamilies(false));
                            break;
                        }

                        Globals.NavigationCode = 0; // 0 means UpdateHouseholdDataParent   100 means go to family list select
                        // Default parent type, kept when no cached family matches the user's
                        // family Id.
                        Globals.ORParentType = "Household Parent";
                        try
                        {
                            // When no family matches FamilyIdUHD, the null-conditional yields
                            // null, so ORParentType keeps the default set
                            // above.
                            Globals.ORParentType = Globals.onlineRegistrationFamilies.Where(o => o.FamilyId == Globals.FamilyIdUHD).FirstOrDefault()?.ParentType ?? Globals.ORParentType;
                        }
                        catch (Exception) { }
                        await pageService.PushAsync(new OnlineRegDataFormList());
                        break;
                    case "/behaviorreferrallist":
                        await pageService.PushAsync(new BehaviorReferralList());
                        break;
                    default:
                        break;
                }
                
            }
            
        }

        /// <summary>
        /// Staff users get the years from their school assignments, with Ids made distinct and then
        /// duplicate descriptions dropped. For example, assignments with year Ids 5, 5 and 7
        /// request [5, 7], and if both returned years share a description only the first is kept.
        /// Other users get the service list as it is.
        /// </summary>
        private async Task<List<Year>> GetYears()
        {
            var myYears = new List<Year>();
            if (Globals.User.UserType == (int)UserType.Staff)
            {
                var staffSchoolYear = await Globals.SisService.GetUserSchoolYear();

                var eligibleYears = new List<int>();

                foreach (var item in staffSchoolYear)
                {
                    if (!eligibleYears.Contains(item.YearId))
                    {
                        eligibleYears.Add(item.YearId);
                    }
                }

                var tYears = await Globals.SisService.GetYearByIds(eligibleYears.ToArray());
                foreach (var year in tYears)
                {
                    var yr = myYears.FirstOrDefault(y => y.Description == year.Description);
                    if (yr == null)
                    {
                        myYears.Add(year);
                    }
                }
                // Sorted by description text in descending order, so the order follows string
                // comparison of the descriptions.
                myYears = myYears.OrderByDescending(y => y.Description).ToList();
                
            }
            else
            {
                myYears =  await Globals.SisService.GetYears();
            }

            return myYears;

        }

        #endregion
    }
}
