/*
 * A Xamarin.Forms page that loads one class's roster and attendance for a date, lets the teacher
 * set codes by tapping a student or scanning ID barcodes, and sends the result to the SIS service.
 * OnAppearing loads data once through GetAttendanceData, and MakePage rebinds the list after every
 * change. Taps and scans write into the shared _studentAttendance list and set IsEdit.
 * SaveAttendance then calls CalculateAttendance to copy each edited code into the period entries
 * before uploading. Throughout, Globals.DistrictLogin.V10 switches the format: V10 stores lookup
 * Ids in period values, the other mode stores codes or descriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Student360Mobile.Models;
using Acr.UserDialogs;
using ZXing;
using ZXing.Mobile;

namespace Student360Mobile.Pages
{
    public partial class AttendanceRosterPage : ContentPage
    {
        private MyClasses _myClasses;
        /// <summary>
        /// Working roster filled by GetAttendanceData and changed in place by taps, scans and
        /// CalculateAttendance. An IsEdit flag on a student marks a change that has not yet been
        /// copied into its periods.
        /// </summary>
        private List<ClassroomAttendance> _studentAttendance;
        /// <summary>
        /// Defaults to DateTime.MinValue, so GetAttendanceData's clamp moves it up to the class
        /// start date unless a date is passed.
        /// </summary>
        private DateTime _attnDate;
        private bool _firstLoad;
        public bool displayStudentPhoto { get; set; }
        public List<AttendanceCodes> _attendanceCodeLookup { get; set; }
        /// <summary>
        /// GetAttendanceData sets this to the default code's CodeDescription, but SaveAttendance
        /// reassigns it to that code's Code. Readers compare against whichever value was stored
        /// last.
        /// </summary>
        public string _V10DefaultPresentCode { get; set; }

        /// <summary>
        /// One scanner is built per page and reused by every Scan call.
        /// </summary>
        private ZXing.Mobile.MobileBarcodeScanner _scanPage;

        public AttendanceRosterPage(MyClasses myClass, DateTime attnDate = new DateTime())
        {
            InitializeComponent();

            _firstLoad = true;
            _myClasses = myClass;
            _attnDate = attnDate;

            _scanPage = new MobileBarcodeScanner()
            {
                UseCustomOverlay = false,
                TopText = "Hold camera up to barcode to scan",
                BottomText = "Barcode will automatically scan",
                CancelButtonText = "Back",
            };

            Title = _myClasses.Course + "-" + _myClasses.Meets;
            ToolbarItems.Add(new ToolbarItem("Settings", "gear.png", async () =>
            {
                await Navigation.PushAsync(new UserPreferencesPage(""));
            }));
            ToolbarItems.Add(new ToolbarItem("Scan Attendance", "barcode.png", async () =>
            {
                await StartBarCodeScanning();
            }));
            ToolbarItems.Add(new ToolbarItem("Save", "", async () =>
            {
                await SaveAttendance();
            }));
        }

        protected override bool OnBackButtonPressed()
        {
            // Any IsEdit flag means unsaved changes, so the user must confirm before leaving.
            // Returning true stops the default back action, leaving this method to do the
            // navigation.
            if (_studentAttendance.Any(a => a.IsEdit))
            {
                // The override must return synchronously, so the awaited confirmation is queued on
                // the UI thread and pops the page only if OK is chosen.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (await DisplayAlert("Attendance modified", "Attendance has been modified. Do you want to discard your changes?", "OK", "Cancel"))
                    {
                        await Navigation.PopAsync();
                    }
                });
            }
            else
            {
                Navigation.PopAsync();
            }

            return true;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // The subscription lasts only while the page is visible. OnDisappearing removes it, so
            // repeated appearances never stack handlers.
            MessagingCenter.Subscribe<Services.VelneVoService>(this, "NOTC", (sender) => {
                DisplayAlert(Resx.AppResources.NOTC, Resx.AppResources.NOTCMessage, "OK");
            });

            if (_firstLoad) // make sure we don't get data every time on appearing
            {
                _firstLoad = false;
                await GetAttendanceData();
            }

            // Runs on every appearance so the list reflects edits made here or values changed
            // while another page was on top.
            MakePage();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<Services.VelneVoService>(this, "NOTC");
        }

        private async Task GetAttendanceData()
        {
            UserDialogs.Instance.ShowLoading();

            // Clamps the requested date into the class's StartDate..EndDate range before any data
            // is requested for it.
            if (_myClasses.StartDate > _attnDate)
            {
                _attnDate = _myClasses.StartDate;
            }
            if (_myClasses.EndDate < _attnDate)
            {
                _attnDate = _myClasses.EndDate;
            }

            // Awaited on its own because ShowPhotos is an argument to the roster request. The code
            // lookup and the roster are then fetched in parallel.
            UserPreferences.OneSISAttendance getUserPreference = await Globals.SisService.GetOneSISAttendancePreferences();

            Task<List<AttendanceCodes>> AttendanceCodeLookupTask = Globals.SisService.GetAttendanceCodeLookup(Globals.User.UserIsTeacher);
            Task<List<ClassroomAttendance>> StudentForAttendnaceTask = Globals.SisService.GetStudentsForAttendance(_myClasses.Id, getUserPreference.ShowPhotos, _attnDate);
            await Task.WhenAll(AttendanceCodeLookupTask, StudentForAttendnaceTask);

            displayStudentPhoto = getUserPreference.ShowPhotos;
            _attendanceCodeLookup = await AttendanceCodeLookupTask;
            _studentAttendance = await StudentForAttendnaceTask;
            // Order comes from ClassroomAttendance's own comparison, which the list view then
            // shows.
            _studentAttendance.Sort();

            UserDialogs.Instance.HideLoading();
            // Picks the period whose stored value becomes each student's code. For Meets "P2-P4"
            // the part after '-' gives 4, the last period. Without '-', PeriodNumber is used.
            int intPeriodNumber = 0;
            int.TryParse(_myClasses.Meets.Replace("P", ""), out intPeriodNumber);
            if (_myClasses.Meets.ToString().Contains("-"))
                int.TryParse(_myClasses.Meets.Split('-')[1].Replace("P", ""), out intPeriodNumber);
            else
                intPeriodNumber = _myClasses.PeriodNumber;

            // SingleOrDefault yields null when no code is flagged Default, and it throws if more
            // than one is.
            this._V10DefaultPresentCode = this._attendanceCodeLookup?.Where(o => o.Default).Select(o => o.CodeDescription).SingleOrDefault();
            // Students with no AttendancePeriods are skipped and keep whatever AttendanceCode they
            // arrived with.
            foreach (ClassroomAttendance att in this._studentAttendance.Where(o => o.AttendancePeriods != null))
            {
                string AttPeriodValue = att.AttendancePeriods?.Where(o => o.Periods == "P" + intPeriodNumber.ToString()).Select(o => o.PeriodValue).SingleOrDefault();
                att.DisplayPhoto = getUserPreference.ShowPhotos;
                // In V10 the period value is a lookup Id, mapped back to its Code. An unknown or
                // empty Id falls back to the default present code. Otherwise the period's
                // PeriodCode is used as is.
                if (Globals.DistrictLogin.V10)
                {
                    if (this._attendanceCodeLookup.Where(o => o.Id == AttPeriodValue).Any())
                    {
                        att.AttendanceCode = _attendanceCodeLookup.Where(o => o.Id == AttPeriodValue).FirstOrDefault().Code;
                    }
                    else
                    {
                        att.AttendanceCode = _attendanceCodeLookup.Where(o => o.CodeDescription == this._V10DefaultPresentCode).FirstOrDefault().Code;
                    }
                }
                else
                    att.AttendanceCode = att.AttendancePeriods?.Where(o => o.Periods == "P" + intPeriodNumber.ToString()).Select(o => o.PeriodCode).SingleOrDefault();
            }
        }

        private void MakePage()
        {
            // this forces all bindings to update, which seems to be a requirement in this case
            // because of the way we are updating the lists and having objects of objects
            listview_Attendance.ItemsSource = new List<ClassroomAttendance>();
            // Rows without a first name are hidden. CalculateAttendance and SaveAttendance apply
            // the same filter, so hidden rows are never edited or sent.
            listview_Attendance.ItemsSource = _studentAttendance.Where(s => !string.IsNullOrWhiteSpace(s.FirstName));
        }

        /// <summary>
        /// For each shown student with IsEdit set, or every shown student when ForceEdit is true,
        /// writes AttendanceCode into each period entry from PeriodNumber to the end period in
        /// Meets, then clears IsEdit. Example: PeriodNumber 2 and Meets "P2-P4" update P2, P3 and
        /// P4. When Meets has no '-', only PeriodNumber is updated.
        /// </summary>
        private void CalculateAttendance(bool ForceEdit = false)
        {
            int intStartPeriod = _myClasses.PeriodNumber;
            int intEndPeriod = _myClasses.PeriodNumber;
            if (_myClasses.Meets.ToString().Contains("-"))
                int.TryParse(_myClasses.Meets.Split('-')[1].Replace("P", ""), out intEndPeriod);

            foreach (ClassroomAttendance student in _studentAttendance.Where(s => !string.IsNullOrWhiteSpace(s.FirstName)))
            {
                student.studentname = student.DisplayName;
                if (student.IsEdit || ForceEdit)
                {
                    student.IsEdit = false;
                    // Reset for each student because the loop counter is shared across the whole
                    // roster.
                    intStartPeriod = _myClasses.PeriodNumber;
                    while (intStartPeriod <= intEndPeriod)
                    {
                        AttendancePeriod period = student.AttendancePeriods?.Where(o => o.Periods == "P" + intStartPeriod.ToString()).SingleOrDefault();
                        if (period != null)
                        {
                            period.PeriodValue = student.AttendanceCode;
                            period.IsEdit = true;
                            // A code whose lookup entry is Tardy leaves the period value empty. In
                            // V10 the next step overwrites it with the code's Id anyway.
                            if (intStartPeriod >= _myClasses.PeriodNumber && _attendanceCodeLookup.Where(o => o.Code == student.AttendanceCode && o.Tardy).Any())
                                period.PeriodValue = "";

                            if (Globals.DistrictLogin.V10)
                            {
                                // The null-conditional yields null when the code has no lookup
                                // entry.
                                period.PeriodValue = _attendanceCodeLookup.Where(o => o.Code == student.AttendanceCode).FirstOrDefault()?.Id;
                            }
                        }
                        else
                            Utilities.DebugTrace("No period to take attendance");
                        intStartPeriod++;
                    }
                }
            }
        }

        /// <summary>
        /// Copies pending edits into periods first, then decides forceBlanks. It is true when every
        /// student with periods has no mark (null, "", or "*") outside V10, or has the default
        /// present code in V10. An empty roster also gives true (0 == 0).
        /// </summary>
        private async Task SaveAttendance()
        {
            UserDialogs.Instance.ShowLoading();
            CalculateAttendance();
            bool forceBlanks = false;
            if (!Globals.DistrictLogin.V10)
            {
                if (this._studentAttendance?.Where(o => o.AttendancePeriods != null).Where(o => o.AttendanceCode == null || o.AttendanceCode == "" || o.AttendanceCode == "*").Count() == this._studentAttendance.Where(o => o.AttendancePeriods != null).Count())
                    forceBlanks = true;
            }
            else
            {
                this._V10DefaultPresentCode = this._attendanceCodeLookup?.Where(o => o.Default).Select(o => o.Code).SingleOrDefault();
                if (this._studentAttendance?.Where(o => o.AttendancePeriods != null).Where(o => o.AttendanceCode == this._V10DefaultPresentCode).Count() == this._studentAttendance.Where(o => o.AttendancePeriods != null).Count())
                    forceBlanks = true;
                // The first pass cleared IsEdit, so V10 runs again with ForceEdit to write every
                // shown student's periods as lookup Ids.
                CalculateAttendance(true);
            }
            bool rum = await Globals.SisService.UpdateStudentAttendance(_myClasses.Id, _studentAttendance.Where(s => !string.IsNullOrWhiteSpace(s.FirstName)).ToList(), forceBlanks, _attnDate);
            UserDialogs.Instance.HideLoading();
            // On success the page closes without animation. On failure an alert is shown and the
            // page stays open with the in-memory changes.
            if (rum)
            {
                await Navigation.PopAsync(false);
            }
            else
            {
                await DisplayAlert(Resx.AppResources.ClassroomAttendance, Resx.AppResources.AttedanceSaveErrorMessage, "OK");
            }
        }

        private async void Listview_Attendance_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var selectedItem = e.Item as ClassroomAttendance;

            if (selectedItem != null)
            {
                bool adminAccess = false;
                // A code counts as known if it matches a lookup Code in V10 or a CodeDescription
                // otherwise, since non-V10 stores descriptions.
                adminAccess = _attendanceCodeLookup.Where(o => Globals.DistrictLogin.V10 ? o.Code == selectedItem.AttendanceCode : o.CodeDescription == selectedItem.AttendanceCode).Any();
                // A student with an existing code cannot be changed here if it was marked by an
                // admin or the code is not in the lookup.
                if (!string.IsNullOrEmpty(selectedItem.AttendanceCode) && (selectedItem.MarkedByAdmin || adminAccess == false))
                {
                    await DisplayAlert(Resx.AppResources.MarkByAdmin, Resx.AppResources.AttendanceChangeAdminMessage, "Ok");
                }
                else
                    await ShowActionSheet(selectedItem);
            }
            (sender as ListView).SelectedItem = null;
        }

        /// <summary>
        /// Offers "Code - Description" choices: V10 leaves out OfficeUse codes, non-V10 leaves out
        /// codes with no description and adds "Blank - Present". The choice is applied to the
        /// student and to the class's own period entry, and the list is rebuilt.
        /// </summary>
        private async Task ShowActionSheet(ClassroomAttendance item)
        {
            var selections = new List<string>();
            foreach (var Code in _attendanceCodeLookup)
            {
                if (Globals.DistrictLogin.V10 && !Code.OfficeUse)
                    selections.Add(Code.Code + " - " + Code.CodeDescription);
                else if (!Globals.DistrictLogin.V10 && !String.IsNullOrEmpty(Code.CodeDescription))
                    selections.Add(Code.Code + " - " + Code.CodeDescription);
            }

            if (!Globals.DistrictLogin.V10)
                selections.Add("Blank - Present");
            string selected = await DisplayActionSheet("Select Attendance Code:", Resx.AppResources.Cancel, null, selections.ToArray());

            string action = selected;
            if (!string.IsNullOrEmpty(action) && action != Resx.AppResources.Cancel)
            {
                string attCodeSelected = "";
                // "A - Absent" splits into two parts, giving code "A". A choice with extra hyphens
                // is instead matched against the full "Code - Description" text.
                if ((action.ToString().Split('-')).Length == 2)
                    attCodeSelected = action.ToString().Split('-')[0].ToString().Trim();
                else
                {
                    foreach (AttendanceCodes att in this._attendanceCodeLookup.Where(o => o.Code + " - " + o.CodeDescription == action))
                    {
                        attCodeSelected = att.Code;
                    }
                }

                // Codes that prompt for partial minutes are rejected and the student is left
                // unchanged.
                if (_attendanceCodeLookup.Where(o => o.Code == attCodeSelected && o.PromptForPartialMinutes).Any())
                {
                    await DisplayAlert("Error","Attendance codes that allow partial minute entry cannot be used on this screen.","Ok");
                }
                else
                {
                    item.AttendanceCode = attCodeSelected;

                    // The student is looked up by StudentNumber, and the first roster entry with
                    // that number receives the change.
                    ClassroomAttendance att = _studentAttendance.Where(o => o.StudentNumber == item.StudentNumber).FirstOrDefault();
                    // Outside V10 the stored value becomes the text after the last '-', i.e. the
                    // description ("A - Absent" becomes "Absent"). "Blank - Present" yields
                    // "Blank" and is stored as an empty string.
                    if (!Globals.DistrictLogin.V10 && item.AttendanceCode.ToUpper() != "BLANK")
                    {
                        string[] values = action.ToString().Split('-');
                        item.AttendanceCode = values.Last().ToString().Trim();
                    }
                    if (item.AttendanceCode.ToUpper() != "BLANK")
                        att.AttendanceCode = item.AttendanceCode;
                    else
                        att.AttendanceCode = string.Empty;
                    att.IsEdit = true;

                    // update the attendance class that will be used to save the attendance
                    foreach (AttendancePeriod period in att.AttendancePeriods ?? new List<AttendancePeriod>())
                    {
                        // Only the class's first period is set here. The other periods of a
                        // multi-period class are filled by CalculateAttendance at save time.
                        if (period.Periods == "P" + _myClasses.PeriodNumber.ToString())
                        {
                            if (item.AttendanceCode.ToUpper() != "BLANK")
                                period.PeriodValue = item.AttendanceCode;
                            else
                                period.PeriodValue = string.Empty;
                            period.IsEdit = true;
                            break;
                        }
                    }

                    MakePage();
                }
            }

        }

        /// <summary>
        /// Needs a stored absence code; if none is set, the user picks one from "Description -
        /// Code" choices. If TodaysAttendance is at most 1, the user confirms, and students without
        /// admin marks get that code before scanning starts. Otherwise scanning starts directly,
        /// and cancelling either prompt stops before scanning.
        /// </summary>
        private async Task StartBarCodeScanning()
        {
            if (string.IsNullOrEmpty(Helpers.Settings.AbsenceCodeForScanning))
            {
                await DisplayAlert("", Resx.AppResources.AttendanceDefaultCodeNotSet, "OK");
                var selections = new List<string>();
                foreach (var Code in _attendanceCodeLookup)
                {
                    if (Globals.DistrictLogin.V10 && !Code.OfficeUse)
                        selections.Add(Code.CodeDescription + " - " + Code.Code);
                    else if (!Globals.DistrictLogin.V10 && !String.IsNullOrEmpty(Code.CodeDescription))
                        selections.Add(Code.CodeDescription + " - " + Code.Code);
                }

                string selected = await DisplayActionSheet("Select Code", Resx.AppResources.Cancel, null, selections.ToArray());
                if (selected == null || selected == Resx.AppResources.Cancel) return;

                // Keeps the text after the last '-', so "Absent - A" stores "A". The value is
                // saved in Helpers.Settings, so later scans skip the prompt.
                Helpers.Settings.AbsenceCodeForScanning = selected.Split('-').Last().Trim();
            }

            string defaultAbsCode = Helpers.Settings.AbsenceCodeForScanning;
            if (!string.IsNullOrEmpty(defaultAbsCode))
            {
                if (_myClasses.TodaysAttendance <= 1)
                {
                    bool bResult = await DisplayAlert("", Resx.AppResources.AttendanceBarCodeMsg1 + " " + defaultAbsCode + Resx.AppResources.AttendanceBarCodeMsg2, "OK", "Cancel");
                    if (bResult)
                    {
                        foreach (ClassroomAttendance student in _studentAttendance)
                        {
                            // A student is skipped if they have no periods or if an admin marked
                            // them or any of their periods.
                            if (student.AttendancePeriods != null && !student.MarkedByAdmin)
                            {
                                if (!student.AttendancePeriods.Any(o => o.MarkedByAdmin))
                                {
                                    student.AttendanceCode = defaultAbsCode;
                                    student.IsEdit = true;
                                }
                            }
                        }
                        Scan();
                    }
                }
                else
                {
                    Scan();
                }
            }
        }

        private void Scan()
        {
            // Rebinds first so the pre-marked absences show behind the scanner.
            MakePage();
            var options = new ZXing.Mobile.MobileBarcodeScanningOptions()
            {
                TryHarder = true,
                AssumeGS1 = true,
                AutoRotate = true,
                DelayBetweenContinuousScans = 2000,
            };
            // Scanning continues until the user leaves the scanner. Each decode calls
            // HandleScanResult, and reads are at least 2000 ms apart.
            _scanPage.ScanContinuously(options, HandleScanResult);
        }

        private void HandleScanResult(ZXing.Result result)
        {
            if (result != null && !string.IsNullOrEmpty(result.Text))
            {
                Beep("beep.mp3");
                Toast(result.Text + " scanned.");
                // The scanned text must equal a StudentNumber exactly. No match plays the buzz
                // sound and shows a "not found" toast.
                List<ClassroomAttendance> lstStudents = _studentAttendance.Where(o => o.StudentNumber == result.Text).ToList();
                if (lstStudents?.Count > 0)
                {
                    foreach (ClassroomAttendance student in lstStudents)
                    {
                        bool adminAccess = false;
                        adminAccess = _attendanceCodeLookup.Where(o => Globals.DistrictLogin.V10 ? o.Code == student.AttendanceCode : o.CodeDescription == student.AttendanceCode).Any();
                        // Applies the same lock rule as tapping, so admin-marked or unknown codes
                        // are left unchanged and a toast is shown.
                        if (!string.IsNullOrEmpty(student.AttendanceCode) && (student.MarkedByAdmin || adminAccess == false))
                        {
                            Toast(Resx.AppResources.AttendanceAdminMarkMessage);
                            continue;
                        }
                        // Marks the student present: an empty code outside V10, or in V10 the Code
                        // of the lookup entry whose description equals _V10DefaultPresentCode.
                        if (!Globals.DistrictLogin.V10)
                            student.AttendanceCode = string.Empty;
                        else
                            student.AttendanceCode = _attendanceCodeLookup.First(o => o.CodeDescription == this._V10DefaultPresentCode).Code;
                        student.IsEdit = true;

                        foreach (AttendancePeriod period in student.AttendancePeriods ?? new List<AttendancePeriod>())
                        {
                            // Only the entry for the class's own PeriodNumber is touched, and the
                            // loop stops after it.
                            if (period.Periods == "P" + _myClasses.PeriodNumber.ToString())
                            {
                                if (string.IsNullOrEmpty(student.AttendanceCode))
                                    period.PeriodValue = student.AttendanceCode;
                                else
                                    period.PeriodValue = string.Empty;
                                period.IsEdit = true;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    Beep("buzz.mp3");
                    Toast(result.Text + " not found!");
                }
                MakePage();
            }
        }

        /// <summary>
        /// Loads the named file into the plugin's shared player on every call, then plays it.
        /// </summary>
        void Beep(string filename)
        {
            Plugin.SimpleAudioPlayer.CrossSimpleAudioPlayer.Current.Load(filename);
            Plugin.SimpleAudioPlayer.CrossSimpleAudioPlayer.Current.Play();
        }

        /// <summary>
        /// A short toast of 1500 ms, black text on white, shown through UserDialogs.
        /// </summary>
        void Toast(string message)
        {
            var toastConfig = new ToastConfig(message); //inline config
            toastConfig.SetBackgroundColor(System.Drawing.Color.White);
            toastConfig.SetMessageTextColor(System.Drawing.Color.Black);
            toastConfig.SetDuration(1500);
            UserDialogs.Instance.Toast(toastConfig);
        }
    }
}
