/*
 * Holds the student records of a family registration, loads the lookup lists their pickers use,
 * and lets the page switch between, add, remove and validate students. GetData must run first: it
 * fetches the lookups through Globals.SisService, takes the students from
 * Globals.FamilyRegistrationStudentList or fetches one starting record, maps each stored code to
 * its lookup item, and builds the picker. PageData holds every student, while formData holds only
 * the one being shown, chosen by StudentId. Each student keeps its races twice, as the Race code
 * array and as StudentRace checkbox rows; InitializeListWithDefaultValues fills the rows from the
 * array and MinMaxRaceCheck writes them back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Student360Mobile.Models;
using Student360Mobile.Resx;
using Student360Mobile.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Student360Mobile.ViewModels
{
    class RegisterFamilyStudentViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Used only by IsValidData to show its error and warning alerts.
        /// </summary>
        private readonly PageService _pageService;
        private List<FamilyRegistrationStudentDTO> _pageData;
        private ObservableCollection<LookUpData> _DataItemPicker;
        private ObservableCollection<FamilyRegistrationStudentDTO> _StudentsDataList;
        private bool IsBusy;
        private string _SelectedStudent;
        private List<string> _duplicateStudents;
        private List<LookUpData> _CountryList;
        private List<LookUpData> _DirectionList;
        private List<LookUpData> _StreetList;
        private List<LookUpData> _StateList;
        /// <summary>
        /// Cleared at the end of GetData; nothing in this class sets it to true.
        /// </summary>
        public bool IsDirty { get; set; }
        /// <summary>
        /// Each lookup list property raises PropertyChanged on set so bound pickers refresh;
        /// GetAllDropDowns assigns them through these setters.
        /// </summary>
        public List<LookUpData> DirectionList
        {
            get { return directionList; }
            set
            {
                directionList = value;
                OnPropertyChanged(nameof(DirectionList));
            }
        }
        public List<LookUpData> StreetList
        {
            get { return streetList; }
            set
            {
                streetList = value;
                OnPropertyChanged(nameof(StreetList));
            }
        }
        public List<LookUpData> StateList
        {
            get { return stateList; }
            set
            {
                stateList = value;
                OnPropertyChanged(nameof(StateList));
            }
        }
        public List<LookUpData> CountyList
        {
            get { return countyList; }
            set
            {
                countyList = value;
                OnPropertyChanged(nameof(CountyList));
            }
        }
        public List<LookUpData> GenderTypeLookUpList
        {
            get { return genderTypeLookUpList; }
            set
            {
                genderTypeLookUpList = value;
                OnPropertyChanged(nameof(GenderTypeLookUpList));
            }
        }
        public List<LookUpData> EthnicityLookUpList
        {
            get { return ethnicityLookUpList; }
            set
            {
                ethnicityLookUpList = value;
                OnPropertyChanged(nameof(EthnicityLookUpList));
            }
        }
        public List<LookUpData> LivesWithLookUpList
        {
            get { return livesWithLookUpList; }
            set
            {
                livesWithLookUpList = value;
                OnPropertyChanged(nameof(LivesWithLookUpList));
            }
        }
        public List<LookUpData> SuffixList
        {
            get { return suffixList; }
            set
            {
                suffixList = value;
                OnPropertyChanged(nameof(SuffixList));
            }
        }
        public List<LookUpData> RelationshipList
        {
            get { return relationshipList; }
            set
            {
                relationshipList = value;
                OnPropertyChanged(nameof(RelationshipList));
            }
        }
        public List<LookUpData> GradeLevelList
        {
            get { return gradeLevelList; }
            set
            {
                gradeLevelList = value;
                OnPropertyChanged(nameof(GradeLevelList));
            }
        }
        public List<LookUpData> RaceList
        {
            get { return raceList; }
            set
            {
                raceList = value;
                OnPropertyChanged(nameof(RaceList));
            }
        }
        /// <summary>
        /// Set once in the constructor to "for " followed by the academic year identifier of the
        /// current family registration.
        /// </summary>
        public string GradeYear { get; set; }
        /// <summary>
        /// Holds the student currently shown on the form; after GetData, PickerItemChanged and
        /// RemoveStudent it contains exactly one entry, which is null when no student matched.
        /// </summary>
        public ObservableCollection<FamilyRegistrationStudentDTO> formData
        {
            get { return _StudentsDataList; }
            set
            {
                _StudentsDataList = value;
                OnPropertyChanged(nameof(formData));
            }
        }
        /// <summary>
        /// Every student in the registration; RemoveStudent and AddNewStudent replace it with a new
        /// list rather than changing it in place.
        /// </summary>
        public List<FamilyRegistrationStudentDTO> PageData
        {
            get { return _pageData; }
            set
            {
                _pageData = value;
                OnPropertyChanged(nameof(PageData));
            }
        }
        /// <summary>
        /// One picker entry per student, with the StudentId text as both Id and Code, filled by
        /// RebuildStudentPicker.
        /// </summary>
        public ObservableCollection<LookUpData> DataItemPickerList
        {
            get { return _DataItemPicker; }
            set
            {
                _DataItemPicker = value;
                OnPropertyChanged(nameof(DataItemPickerList));
            }
        }
        private List<LookUpData> genderTypeLookUpList;
        private List<LookUpData> ethnicityLookUpList;
        private List<LookUpData> livesWithLookUpList;
        private List<LookUpData> suffixList;
        private List<LookUpData> relationshipList;
        private List<LookUpData> gradeLevelList;
        private List<LookUpData> raceList;
        private List<LookUpData> directionList;
        private List<LookUpData> streetList;
        private List<LookUpData> stateList;
        private List<LookUpData> countyList;
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([CallerMemberName] string propertyName = "") =>
        PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));

        private bool initilLoad = true;
        /// <summary>
        /// Number of race slots each student's Race array is padded to; starts at 5, and GetData
        /// and MinMaxRaceCheck reset it from the first student's Race length.
        /// </summary>
        private int MaxRace = 5;

        public RegisterFamilyStudentViewModel()
        {
            _pageService = new PageService();
            _pageData = new List<FamilyRegistrationStudentDTO>();
            DataItemPickerList = new ObservableCollection<LookUpData>();
            _StudentsDataList = new ObservableCollection<FamilyRegistrationStudentDTO>();
            GradeYear = "for " + Globals.FamilyRegistration.AyIdentifier;
        }
        /// <summary>
        /// GetAllDropDowns is awaited first because InitializeListWithDefaultValues reads the
        /// lookup lists it fills.
        /// </summary>
        public async Task GetData()
        {
            await GetAllDropDowns();
            // When Globals already holds students they are used as they are; otherwise one
            // starting record is fetched from the service and stored back into Globals.
            if (Globals.FamilyRegistrationStudentList != null && Globals.FamilyRegistrationStudentList.Any())
            {
                PageData = Globals.FamilyRegistrationStudentList;
                InitializeListWithDefaultValues();
                RebuildStudentPicker();
                formData.Add(Globals.FamilyRegistrationStudentList.FirstOrDefault());
            }
            else
            {
                PageData = new List<FamilyRegistrationStudentDTO>();
                var temp = await Globals.SisService.GetFamilyRegistrationStudent();
                // The fetched record gets the current date as its birth date, formatted as
                // MM/dd/yy, and is tied to the registration through ParentUserId.
                temp.BirthDate = DateTime.Now.ToString("MM/dd/yy");
                temp.ParentUserId = Globals.FamilyRegistration.Id;
                PageData.Add(temp);
                RebuildStudentPicker();
                // Globals now refers to the same list object as PageData, so changes made to its
                // records are visible through both.
                Globals.FamilyRegistrationStudentList = PageData;
                InitializeListWithDefaultValues();
                formData.Add(PageData.FirstOrDefault());
            }
            // Runs after InitializeListWithDefaultValues, which gives an empty or null Race array
            // MaxRace empty entries, so for such a student MaxRace keeps its value of 5.
            MaxRace = PageData.FirstOrDefault().Race.Length;
            IsDirty = false;
        }
        /// <summary>
        /// Numbers students by position, not by StudentId: with StudentIds 7 and 9 the entries are
        /// "Student 1" (Id "7") and "Student 2" (Id "9"); after removing 7, student 9 becomes
        /// "Student 1". The label is also written into each record's FullDisplayName.
        /// </summary>
        private void RebuildStudentPicker()
        {
            var cnt = 1;
            var tempList = new ObservableCollection<LookUpData>();
            foreach (var item in PageData)
            {
                item.FullDisplayName = "Student " + cnt.ToString();
                tempList.Add(new LookUpData
                {
                    Code = item.StudentId.ToString(),
                    CodeDescription = item.FullDisplayName,
                    Id = item.StudentId.ToString(),
                    Sequence = 0
                });
                cnt++;
            }
            _DataItemPicker = tempList;
        }
        /// <summary>
        /// Starts all six base lookups at once and waits for all of them; the awaits after WhenAll
        /// only read results of finished tasks. If any request fails, WhenAll throws before any
        /// list is assigned. Returns true whenever it completes.
        /// </summary>
        private async Task<bool> GetAllDropDowns()
        {
            var ayIdentifier = Globals.FamilyRegistration.AyIdentifier;
            var GenderTypeTask = Globals.SisService.GetGenderTypeLookup();
            var EthnicityTask = Globals.SisService.GetEthnicityTypeLookup();
            var LivesWithTask = Globals.SisService.GetLivesWithLookup();
            var RaceTypeTask = Globals.SisService.GetRaceTypeLookup();
            var SuffixListTask = Globals.SisService.GetSuffixLookup(ayIdentifier);
            var GradeLevelTask = Globals.SisService.GetORGradeLevelLookup(true, Globals.FamilyRegistration.YearId, ayIdentifier);
            await Task.WhenAll(GenderTypeTask, EthnicityTask, LivesWithTask, RaceTypeTask, SuffixListTask, GradeLevelTask);
            GenderTypeLookUpList = await GenderTypeTask;
            EthnicityLookUpList = await EthnicityTask;
            LivesWithLookUpList = await LivesWithTask;
            RaceList = await RaceTypeTask;
            SuffixList = await SuffixListTask;
            GradeLevelList = await GradeLevelTask;
            // In V10 the street direction, street type, state and county lookups are loaded as a
            // second concurrent batch after the first one finishes.
            if (Globals.DistrictLogin.V10)
            {
                var DirectionTask = Globals.SisService.GetStreetDirectionLookup(true, ayIdentifier, false);
                var StreetTask = Globals.SisService.GetStreetTypeLookup(true, ayIdentifier, false);
                var StateTask = Globals.SisService.GetStateLookup(ayIdentifier, false);
                var CountyTask = Globals.SisService.GetCountyLookup(false, ayIdentifier, false);
                await Task.WhenAll(DirectionTask, StreetTask, StateTask, CountyTask);
                StateList = await StateTask;
                CountyList = await CountyTask;
                DirectionList = await DirectionTask;
                StreetList = await StreetTask;
            }
            return true;
        }
        /// <summary>
        /// For every student, resolves stored codes to lookup items by Id; FirstOrDefault leaves an
        /// item null when no Id matches the stored code.
        /// </summary>
        private void InitializeListWithDefaultValues()
        {
            foreach (var ORStudent in PageData)
            {
                ORStudent.GenderTypeItem = GenderTypeLookUpList
                .Where(o => o.Id == ORStudent.Gender).FirstOrDefault();
                ORStudent.LivesWithItem = LivesWithLookUpList.Where(o =>
                o.Id == ORStudent.LivesWith).FirstOrDefault();
                ORStudent.EthnicityItem = EthnicityLookUpList.Where(o =>
                o.Id == ORStudent.Ethnicity).FirstOrDefault();
                // An empty suffix gives no selection, while an empty grade level defaults to the
                // first grade in GradeLevelList.
                ORStudent.StudentSuffixItem = string.IsNullOrEmpty(ORStudent.StudentSuffix) ? null : SuffixList.Where(o =>
                o.Id == ORStudent.StudentSuffix.ToString()).FirstOrDefault();
                ORStudent.GradeLevelItem = string.IsNullOrEmpty(ORStudent.GradeLevel) ? GradeLevelList.FirstOrDefault() : GradeLevelList.Where(o =>
                o.Id == ORStudent.GradeLevel.ToString()).FirstOrDefault();
                // A missing or empty Race array becomes MaxRace empty strings, e.g. five ""
                // entries when MaxRace is 5, so later code can iterate it.
                if (ORStudent.Race == null || ORStudent.Race.Length == 0)
                {
                    var tempArray = new string[MaxRace];
                    for (var i = 0; i < MaxRace; i++)
                    {
                        tempArray[i] = "";
                    }
                    ORStudent.Race = tempArray;
                }
                // StudentRace is rebuilt from RaceList on every call, all unchecked, for every
                // student; checkbox choices survive only if they were first written into Race,
                // which MinMaxRaceCheck does.
                ORStudent.StudentRace = new List<OnlineRegistrationStudentRace>();
                foreach (var RaceType in RaceList)
                {
                    ORStudent.StudentRace.Add(
                        new OnlineRegistrationStudentRace
                        {
                            Id = RaceType.Id,
                            Code = RaceType.Code,
                            RaceName = RaceType.CodeDescription,
                            RaceValue = false,
                            RaceValueNew = false
                        });
                }
                // Race entries are matched against the lookup Id outside V10 and against the
                // lookup Code in V10, the same fields MinMaxRaceCheck writes; empty entries and
                // codes with no matching race are ignored.
                if (!Globals.DistrictLogin.V10)
                {
                    foreach (var RaceSelected in ORStudent.Race)
                    {
                        if (!string.IsNullOrEmpty(RaceSelected) && ORStudent.StudentRace.Where(o => o.Id == RaceSelected).Any())
                        {
                            ORStudent.StudentRace.Where(o => o.Id == RaceSelected).FirstOrDefault().RaceValueNew = true;
                        }
                    }
                }
                else
                {
                    foreach (var RaceSelected in ORStudent.Race)
                    {
                        if (!string.IsNullOrEmpty(RaceSelected) && ORStudent.StudentRace.Where(o => o.Code == RaceSelected).Any())
                        {
                            ORStudent.StudentRace.Where(o => o.Code == RaceSelected).FirstOrDefault().RaceValueNew = true;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Replaces the shown student with the one whose StudentId text equals Id; if none matches,
        /// formData holds a single null.
        /// </summary>
        public void PickerItemChanged(string Id)
        {
            formData.Clear();
            _SelectedStudent = Id;
            formData.Add(PageData.Where(o => o.StudentId.ToString() == Id).FirstOrDefault());
        }
        /// <summary>
        /// Writes each student's checked race rows back into Race, then pads with "0" until the
        /// array has MaxRace entries. Example with MaxRace 5 and two races checked: [code1, code2,
        /// "0", "0", "0"]. With more races checked than MaxRace, no padding is added and the array
        /// is longer than MaxRace.
        /// </summary>
        public void MinMaxRaceCheck()
        {
            MaxRace = PageData.FirstOrDefault().Race.Length;
            // Outside V10, MaxRace is raised to 5 whenever it is 5 or less, so it is never below 5
            // there.
            if (!Globals.DistrictLogin.V10 && MaxRace <= 5)
            {
                MaxRace = 5;
            }
            foreach (var FamilyRegistrationStudentRecord in PageData)
            {
                var Counter = 0;
                Counter = FamilyRegistrationStudentRecord.StudentRace.Where(o => o.RaceValueNew == true).Count();
                List<string> TempRace = new List<string>();
                foreach (var item in FamilyRegistrationStudentRecord.StudentRace.Where(o => o.RaceValueNew == true))
                {
                    // Each checked row is found in RaceList by its display name, and its Id
                    // (outside V10) or Code (V10) is stored, matching how
                    // InitializeListWithDefaultValues reads Race back.
                    if (!Globals.DistrictLogin.V10)
                    {
                        TempRace.Add(RaceList.Where(o => o.CodeDescription == item.RaceName).FirstOrDefault().Id);
                    }
                    else
                    {
                        TempRace.Add(RaceList.Where(o => o.CodeDescription == item.RaceName).FirstOrDefault().Code);
                    }
                }
                while (Counter < MaxRace)
                {
                    TempRace.Add("0");
                    Counter++;
                }
                FamilyRegistrationStudentRecord.Race = TempRace.ToArray();
            }
        }
        /// <summary>
        /// Does nothing when only one student remains, so PageData is never emptied here. Otherwise
        /// removes the student shown in formData by StudentId, renumbers the picker labels and
        /// shows the first remaining student.
        /// </summary>
        public void RemoveStudent()
        {
            if (PageData.Count() > 1)
            {
                var filtered = new List<FamilyRegistrationStudentDTO>();
                foreach (var FamilyRegistrationStudentRecord in PageData.Where(o => o.StudentId != formData.FirstOrDefault().StudentId))
                {
                    filtered.Add(FamilyRegistrationStudentRecord);
                }
                PageData = filtered;
                RebuildStudentPicker();
                formData.Clear();
                formData.Add(PageData.FirstOrDefault());
            }
        }
        /// <summary>
        /// The new StudentId is one more than the largest existing one: with IDs 1 and 3 the new
        /// student gets 4, so PageData must not be empty. formData is not changed, so the new
        /// student appears only in the picker until selected.
        /// </summary>
        public void AddNewStudent()
        {
            var temp = new FamilyRegistrationStudentDTO();
            temp.StudentId = PageData.OrderByDescending(o => o.StudentId).FirstOrDefault().StudentId + 1;
            temp.BirthDate = DateTime.Now.ToString("MM/dd/yy");
            temp.ParentUserId = Globals.FamilyRegistration.Id;
            var tempList = PageData.ToList();
            tempList.Add(temp);
            PageData = tempList;
            // Runs over all students, rebuilding each StudentRace from its Race array, then
            // renumbers the picker to include the new entry.
            InitializeListWithDefaultValues();
            RebuildStudentPicker();
        }
        /// <summary>
        /// Checks the students whose StudentId text equals CurrentStudntId in three stages, each
        /// run only if the earlier ones passed: format of visible cell phone and email, required
        /// fields, then duplicates among the other students. Each failing stage shows one alert
        /// listing its fields, appended to FieldName one per line. Returns true when no student
        /// matches the id.
        /// </summary>
        public async Task<bool> IsValidData(string CurrentStudntId)
        {
            bool IsValid = true;
            string FieldName = "";
            foreach (var parentData in _pageData.Where(o => o.StudentId.ToString() == CurrentStudntId))
            {
                if (FieldIsVisible("CellPhone"))
                {
                    if (!Utilities.PhoneValidation(parentData.CellPhone))
                    {
                        IsValid = false;
                        FieldName = FieldName + "\n" + AppResources.CellPhone;
                    }
                }
                if (FieldIsVisible("Email"))
                {
                    if (!Utilities.EmailValidation(parentData.Email))
                    {
                        IsValid = false;
                        FieldName = FieldName + "\n" + AppResources.Email;
                    }
                }
                if (!IsValid)
                {
                    await _pageService.DisplayAlert(AppResources.Error, AppResources.IncorrectInput + FieldName, "OK");
                }
                // FieldName is reset so the required-field alert lists only this stage's fields.
                if (IsValid)
                {
                    FieldName = string.Empty;
                    if (FieldIsVisible("First Name"))
                    {
                        if (string.IsNullOrEmpty(parentData.FirstName))
                        {
                            IsValid = false;
                            FieldName = FieldName + "\n" + AppResources.FirstName;
                        }
                    }
                    if (FieldIsVisible("Last Name"))
                    {
                        if (string.IsNullOrEmpty(parentData.LastName))
                        {
                            IsValid = false;
                            FieldName = FieldName + "\n" + AppResources.LastName;
                        }
                    }
                    if (FieldIsVisible("Ethnicity"))
                    {
                        if (string.IsNullOrEmpty(parentData.Ethnicity) || parentData.Ethnicity == "0")
                        {
                            IsValid = false;
                            FieldName = FieldName + "\n" + AppResources.Ethnicity;
                        }
                    }
                    if (FieldIsVisible("Birth Date"))
                    {
                        if (string.IsNullOrEmpty(parentData.BirthDate))
                        {
                            IsValid = false;
                            FieldName = FieldName + "\n" + AppResources.BirthDate;
                        }
                    }
                    if (FieldIsVisible("Gender"))
                    {
                        if (string.IsNullOrEmpty(parentData.Gender) || parentData.Gender == "0")
                        {
                            IsValid = false;
                            FieldName = FieldName + "\n" + AppResources.Gender;
                        }
                    }
                    // Grade is required whatever FieldIsVisible says: the code must be set and the
                    // resolved GradeLevelItem must have a non-blank Code.
                    if (string.IsNullOrEmpty(parentData.GradeLevel))
                    {
                        IsValid = false;
                        FieldName = FieldName + "\n" + AppResources.Grade;
                    }
                    else
                    {
                        if (parentData.GradeLevelItem == null || (parentData.GradeLevelItem?.Code.Trim() ?? string.Empty) == string.Empty)
                        {
                            IsValid = false;
                            FieldName = FieldName + "\n" + AppResources.Grade;
                        }
                    }
                    // At least one race must be checked; the count comes from the StudentRace
                    // rows, not from the Race array.
                    var RaceCount = 0;
                    RaceCount = parentData.StudentRace.Where(o => o.RaceValueNew == true).Count();
                    if (RaceCount == 0)
                    {
                        IsValid = false;
                        FieldName = FieldName + "\n" + AppResources.Race;
                    }
                    if (!IsValid)
                    {
                        await _pageService.DisplayAlert(AppResources.Error, "Required :\n" + FieldName, "OK");
                    }
                    // Checked after the required-field alert, so both alerts can appear; more
                    // races checked than MaxRace returns false at once.
                    if (RaceCount > MaxRace)
                    {
                        await _pageService.DisplayAlert(AppResources.Warning, AppResources.ManyRacesErrorMessage, "OK");
                        return false;
                    }
                }
                if (IsValid)
                {
                    // A duplicate is another student with equal first name, last name and birth
                    // date strings, compared exactly and case-sensitively; an alert is shown for
                    // each one found.
                    foreach (var parentDataextra in _pageData.Where(o => o.StudentId.ToString() != CurrentStudntId))
                    {
                        if (parentDataextra.FirstName == parentData.FirstName && parentDataextra.LastName == parentData.LastName
                            && parentDataextra.BirthDate == parentData.BirthDate)
                        {
                            IsValid = false;
                            await _pageService.DisplayAlert(AppResources.Error, "Duplicate Student", "OK");
                        }
                    }
                }
            }
            return IsValid;
        }
        /// <summary>
        /// Maps a page field name to the name used in Globals.FamilyDataFieldsList for the current
        /// portal area and returns the Visible flag of the first matching entry, or false when none
        /// exists. Example in V10: "CellPhone" becomes "Cell Phone" and is looked up in area
        /// "Online Registration-Student".
        /// </summary>
        public bool FieldIsVisible(string FieldName)
        {
            var portalArea = "Student";
            if (Globals.DistrictLogin.V10)
            {
                portalArea = "Online Registration-Student";
                if (FieldName == "LivesWith")
                {
                    FieldName = "Lives With";
                }
                if (FieldName == "Suffix")
                {
                    FieldName = "Generation";
                }
                if (FieldName == "Apartment Number")
                {
                    FieldName = "Apt/Bldg";
                }
                if (FieldName == "CellPhone")
                {
                    FieldName = "Cell Phone";
                }
                if (FieldName == "Email")
                {
                    FieldName = "Email Address";
                }
                if (FieldName == "Birth Date")
                {
                    FieldName = "Birthdate";
                }
                if (FieldName == "Phone")
                {
                    FieldName = "Home Phone";
                }
                // With Globals.ORNewItem set, the core identity fields count as visible without a
                // lookup; the V10 list checks "Birthdate" because "Birth Date" was already renamed
                // above.
                if (Globals.ORNewItem)
                {
                    if (FieldName == "Gender" || FieldName == "Last Name" || FieldName == "First Name"
                        || FieldName == "Ethnicity" || FieldName == "Race" || FieldName == "Birthdate")
                    {
                        return true;
                    }
                }
                if (FieldName == "Birth Date")
                {
                    FieldName = "Birthdate";
                }
                if (FieldName == "Phone")
                {
                    FieldName = "Home Phone";
                }
                if (FieldName == "Email")
                {
                    FieldName = "Email Address";
                }
                if (FieldName == "LivesWith")
                {
                    FieldName = "Lives With";
                }
                if (FieldName == "CellPhone")
                {
                    FieldName = "Cell Phone";
                }
            }
            else
            {
                // Outside V10 the same core fields are forced visible under the area "Student",
                // using the name "Birth Date".
                if (Globals.ORNewItem)
                {
                    if (FieldName == "Gender" || FieldName == "Last Name" || FieldName == "First Name"
                        || FieldName == "Ethnicity" || FieldName == "Race" || FieldName == "Birth Date")
                    {
                        return true;
                    }
                }
                // Outside V10, "Suffixlbl" and "Email Address" are looked up under the names
                // "Suffix" and "Email".
                if (FieldName == "Suffixlbl")
                {
                    FieldName = "Suffix";
                }
                if (FieldName == "Email Address")
                {
                    FieldName = "Email";
                }
            }
            FamilyDataFields VisibleField = Globals.FamilyDataFieldsList.Where(o => o.Area == portalArea && o.FieldName == FieldName).FirstOrDefault();
            return VisibleField != null && VisibleField.Visible;
        }
    }
}
