/*
 * Holds the state of one classroom discipline referral form and its dropdown lookups, and saves it
 * through Globals.SisService. BindDropDown must be awaited before RefreshData, because RefreshData
 * matches the referral's stored ids against the loaded lookup lists. RefreshData then appends the
 * referral to formData and picks the matching lookup items. Every lookup-item setter writes its Id
 * back into the first record of formData, so that first record is the single working copy. Save
 * runs IsValid, which shows one alert listing all failures; when it passes, Save stamps the status
 * and sends formData to the service.
 */
using Acr.UserDialogs;
using Student360Mobile.Models;
using Student360Mobile.Services;
using Student360Mobile.Pages;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Student360Mobile.ViewModels
{
    class BehaviorReferralDetailViewModel : INotifyPropertyChanged
    {
        #region Properties
        readonly PageService _pageService;
        /// <summary>
        /// Bound collection that holds the referral being edited; the constructor initializes it
        /// empty, and every reader and writer in this class uses only its first element.
        /// </summary>
        ObservableCollection<ClassroomDisciplineReferralDTO> _formData;
        public ObservableCollection<ClassroomDisciplineReferralDTO> formData
        {
            get => _formData;
            set
            {
                _formData = value;
                OnPropertyChanged("formData");
            }
        }

        /// <summary>
        /// Last referral passed to RefreshData; the same object is also the element appended to
        /// formData, so edits through either reference change the same record.
        /// </summary>
        ClassroomDisciplineReferralDTO _pageData;
        public ClassroomDisciplineReferralDTO PageData
        {
            get => _pageData;
            set
            {
                _pageData = value;
                OnPropertyChanged("PageData");
            }
        }

        List<LookUpData> functionalMotivation;
        public List<LookUpData> FunctionalMotivationLookUp
        {
            get => functionalMotivation;
            set
            {
                functionalMotivation = value;
                OnPropertyChanged("FunctionalMotivationLookUp");
            }
        }
        
        List<LookUpData> disciplineReferralLookUp;
        public List<LookUpData> IncidentCodesLookUp
        {
            get => disciplineReferralLookUp;
            set
            {
                disciplineReferralLookUp = value;
                OnPropertyChanged("IncidentCodesLookUp");
            }
        }

        List<LookUpData> course;
        public List<LookUpData> CourseLookUp
        {
            get => course;
            set
            {
                course = value;
                OnPropertyChanged("CourseLookUp");
            }
        }

        List<LookUpData> location;
        public List<LookUpData> LocationLookUp
        {
            get => location;
            set
            {
                location = value;
                OnPropertyChanged("LocationLookUp");
            }
        }

        List<LookUpData> school;
        public List<LookUpData> SchoolLookUp
        {
            get => school;
            set
            {
                school = value;
                OnPropertyChanged("SchoolLookUp");
            }
        }

        /// <summary>
        /// Replaces formData with a new one-element collection holding the current first record, so
        /// bindings see a new collection instance; if formData is empty, the new collection holds a
        /// single null.
        /// </summary>
        public void Refresh()
        {
            ObservableCollection<ClassroomDisciplineReferralDTO> newData = new ObservableCollection<ClassroomDisciplineReferralDTO>();
            newData.Add(formData.FirstOrDefault());
            this.formData = newData;
        }

        List<LookUpData> status;
        public List<LookUpData> StatusLookUp
        {
            get => status;
            set
            {
                status = value;
                OnPropertyChanged("StatusLookUp");
            }
        }

        #endregion
        #region LookUpItem
        LookUpData functionalMotivationItem;
        /// <summary>
        /// Setting a non-null item copies its Id, or an empty string when Id is null, into the
        /// first formData record; null items and an empty formData leave the record unchanged.
        /// </summary>
        public LookUpData FunctionalMotivationLookUpItem
        {
            get => functionalMotivationItem;
            set
            {
                functionalMotivationItem = value;
                if (functionalMotivationItem != null && formData.Any())
                {
                    formData.FirstOrDefault().FunctionalMotivationId = functionalMotivationItem.Id ?? String.Empty;
                }
                OnPropertyChanged("FunctionalMotivationLookUpItem");
            }
        }

        LookUpData courseItem;
        /// <summary>
        /// Course ids are strings in the lookup but an int on the record: an Id of "12" stores 12,
        /// while a null or non-numeric Id stores 0.
        /// </summary>
        public LookUpData CourseLookUpItem
        {
            get => courseItem;
            set
            {
                courseItem = value;
                if (courseItem != null && formData.Any())
                {
                    int id = 0;
                    formData.FirstOrDefault().CourseId = int.TryParse(courseItem.Id ?? String.Empty, out id) ? id : 0;
                }
                OnPropertyChanged("CourseLookUpItem");
            }
        }

        LookUpData locationItem;
        public LookUpData LocationLookUpItem
        {
            get => locationItem;
            set
            {
                locationItem = value;
                if (locationItem != null && formData.Any())
                {
                    formData.FirstOrDefault().LocationId = locationItem.Id ?? String.Empty;
                }
                OnPropertyChanged("LocationLookUpItem");
            }

        }

        LookUpData schoolItem;
        /// <summary>
        /// Unlike the other item setters, this one only stores the selection and raises the change
        /// notification; it writes nothing into formData.
        /// </summary>
        public LookUpData SchoolLookUpItem
        {
            get => schoolItem;
            set
            {
                schoolItem = value;
                OnPropertyChanged("SchoolLookUpItem");
            }
        }

        LookUpData statusItem;
        public LookUpData StatusLookUpItem
        {
            get => statusItem;
            set
            {
                statusItem = value;
                if (statusItem != null && formData.Any())
                {
                    formData.FirstOrDefault().StatusId = statusItem.Id ?? String.Empty;
                }
                OnPropertyChanged("StatusLookUpItem");
            }
        }
        #endregion
        #region properties
        bool formEnabled;
        public bool FormEnable
        {
            get => formEnabled;
            set
            {
                formEnabled = value;
                OnPropertyChanged("FormEnable");
            }
        }

        /// <summary>
        /// Read-only flags taken from the district login; the empty setters make any assignment,
        /// such as one from a two-way binding, a no-op.
        /// </summary>
        public bool V10Only
        {
            get => Globals.DistrictLogin.V10;
            set { }
        }

        public bool V9Only
        {
            get => !Globals.DistrictLogin.V10;
            set { }
        }

        /// <summary>
        /// Placeholder text follows the same V10 switch as the two flags above.
        /// </summary>
        public string ReasonDescriptionPlaceHolder
        {
            get => !Globals.DistrictLogin.V10 ? "Reason/Incident Description*" : "Event Description*";
            set { }
        }
        #endregion

        #region Constructor
        public BehaviorReferralDetailViewModel()
        {
            _pageService = new PageService();
            PageData = new ClassroomDisciplineReferralDTO();
            formData = new ObservableCollection<ClassroomDisciplineReferralDTO>();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Requires the lookup lists from BindDropDown; with a null IncidentCodesLookUp,
        /// FunctionalMotivationLookUp, CourseLookUp or LocationLookUp, the matching Where call
        /// throws.
        /// </summary>
        public void RefreshData(ClassroomDisciplineReferralDTO data)
        {
            PageData = new ClassroomDisciplineReferralDTO();
            foreach (var stud in data.Students)
            {
                // Name parts are joined as given: LastName "Lee", FirstName "Ana" and MiddleName
                // "M" produce "Lee, AnaM".
                stud.DisplayName = stud.LastName + ", " + stud.FirstName + stud.MiddleName;
                // A student's incident item is set only when a lookup entry's Id equals the code
                // as a string, so code 7 matches Id "7"; negative codes are skipped.
                if (stud.DisciplineCode >= 0 && IncidentCodesLookUp.Where(o => o.Id == stud.DisciplineCode.ToString()).Any())
                    stud.IncidentCodeItem = IncidentCodesLookUp.Where(o => o.Id == stud.DisciplineCode.ToString()).FirstOrDefault();
            }
            this.PageData = data;
            // Appends without clearing, so after repeated calls formData.FirstOrDefault() still
            // returns the first record added, not this one.
            this.formData.Add(this.PageData);
            
            // Each item is picked through its property setter, which also writes the Id back into
            // the first formData record.
            if (!string.IsNullOrEmpty(data.FunctionalMotivationId) && FunctionalMotivationLookUp.Where(o => o.Id == data.FunctionalMotivationId).Any())
                FunctionalMotivationLookUpItem = FunctionalMotivationLookUp.Where(o => o.Id == data.FunctionalMotivationId).FirstOrDefault();
            if (formData.FirstOrDefault().CourseId > 0 && CourseLookUp.Where(o => o.Id == data.CourseId.ToString()).Any())
                CourseLookUpItem = CourseLookUp.Where(o => o.Id == data.CourseId.ToString()).FirstOrDefault();
            if (!string.IsNullOrEmpty(data.Location) && LocationLookUp.Where(o => o.Id == data.LocationId).Any())
                LocationLookUpItem = LocationLookUp.Where(o => o.Id == data.LocationId).FirstOrDefault();
            // For records whose Id is zero or less, a Date other than DateTime.MinValue is
            // replaced with the current date and time; for other records, timeSpan is taken from
            // the stored date's time of day.
            if (formData.FirstOrDefault().Id <= 0)
            {
                if (formData.FirstOrDefault().Date != DateTime.MinValue)
                {
                    formData.FirstOrDefault().Date = DateTime.Now;
                    formData.FirstOrDefault().timeSpan = DateTime.Now.TimeOfDay;
                }
            }
            else
                formData.FirstOrDefault().timeSpan = data.Date.TimeOfDay;

        }

        /// <summary>
        /// Starts all four lookup requests before awaiting any of them, so they run at the same
        /// time; the awaits that follow collect each result in turn.
        /// </summary>
        public async Task<bool> BindDropDown()
        {
            var functionalMotivationTask = Globals.SisService.GetDisciplineReferralFunctionalMotivationLookup();
            var location = Globals.SisService.GetDisciplineReferralPlacesLookup();
            var courses = Globals.SisService.GetClsssroomDisciplineReferralCourses();
            var incidentTask = Globals.SisService.GetDisciplineReferralIncidentLookup();

            _ = Task.WhenAll(functionalMotivationTask, location, courses, incidentTask);

            LocationLookUp = await location;
            CourseLookUp = await courses;
            FunctionalMotivationLookUp = await functionalMotivationTask;
            IncidentCodesLookUp = await incidentTask;
            // Incident entries with a null CodeDesc get an empty string, so every entry in the
            // list has a non-null description.
            foreach (var incident in IncidentCodesLookUp.Where(o => o.CodeDesc == null))
                incident.CodeDesc = "";

            return true;
        }

        #region Validation

        /// <summary>
        /// Nothing is sent when validation fails; the caller gets false and IsValid has already
        /// shown the alert.
        /// </summary>
        public async Task<bool> Save(int status)
        {
            bool success = await IsValid();
            if (success)
            {
                formData.FirstOrDefault().Status = "In Progress";
                formData.FirstOrDefault().StatusId = status.ToString();

                //4967 - student comment character limit depends on the school level
                if (formData.FirstOrDefault().StatusId == "2" && Globals.DistrictLogin.V10)
                {
                    int charLimit = formData.FirstOrDefault().StudentCommentsMaxLength;
                    foreach (var student in formData.FirstOrDefault().Students)
                    {
                        //4967 - check if this student has a comment saved already, it shold not be overwritten
                        if (string.IsNullOrEmpty(student.IncidentComments) && !string.IsNullOrEmpty(formData.FirstOrDefault().EventComment))
                        {
                            // With a limit of 5, an event comment of "abcdefgh" becomes "abcde";
                            // comments at or under the limit are copied whole.
                            student.IncidentComments = formData.FirstOrDefault().EventComment.Length > charLimit
                               ? formData.FirstOrDefault().EventComment.Substring(0, charLimit)
                               : formData.FirstOrDefault().EventComment;
                        }
                    }
                }

                // Sends the whole formData collection as a list, not only its first record.
                await Globals.SisService.SaveClassroomDisciplineReferral(formData.ToList());
            }
            return success;
        }

        public async Task<bool> IsValid()
        {
            // First copies each student's chosen incident item into DisciplineCode: Id "7" gives
            // 7, and a non-numeric Id gives 0; students with no item keep their current code.
            foreach (var student in formData.FirstOrDefault().Students)
            {
                if (student.IncidentCodeItem != null && !string.IsNullOrEmpty(student.IncidentCodeItem.Id))
                {
                    int code = 0;
                    student.DisciplineCode = int.TryParse(student.IncidentCodeItem.Id ?? String.Empty, out code) ? code : 0;
                }
            }

            bool returnValue = true;
            List<string> msgs = new List<string>();
            List<string> requireds = new List<string>();


            // The date must fall inside the selected year, with both ends counting as valid.
            if (Globals.SelectedYear.StartDate > formData.FirstOrDefault().Date || formData.FirstOrDefault().Date > Globals.SelectedYear.EndDate)
            {
                msgs.Add("Date must be within currently selected year.");
                returnValue = false;
            }

            if (string.IsNullOrEmpty(formData.FirstOrDefault().Description))
            {
                requireds.Add("Description");
                returnValue = false;
            }

            if (string.IsNullOrEmpty(formData.FirstOrDefault().LocationId))
            {
                requireds.Add("Location");
                returnValue = false;
            }

            // The "Required" heading is added once, ahead of the first missing field. With a bad
            // date and no description or location, the joined alert reads "Date must be within
            // currently selected year." then a line break, then "Required", with each field name
            // after a tab.
            foreach (var r in requireds)
            {
                if (!msgs.Contains("Required"))
                {
                    msgs.Add("\n");
                    msgs.Add("Required");
                }
                msgs.Add("\t" + r);
            }

            if (returnValue == false && msgs.Count() > 0)
            {
                string msg = "";
                foreach (var m in msgs)
                {
                    msg += m;
                }
                // Hides any loading overlay before the alert is shown.
                UserDialogs.Instance.HideLoading();


                await _pageService.DisplayAlert("Error", msg, "OK");
            }

            return returnValue;
        }
        #endregion
        #endregion

        #region INotify
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the name when none is passed, but every setter here passes its
        /// property name as a string, so each string must match its property exactly.
        /// </summary>
        void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
