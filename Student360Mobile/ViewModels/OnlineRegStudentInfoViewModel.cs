/*
 * Drives the student step of online registration. GetData loads the form from Globals.SisService
 * once and fills the picker. PickerItemChanged puts the chosen student into formData,
 * AddNewContact and RemoveStudent edit PageData's student list and rebuild the picker, and
 * SaveData sends the whole PageData back. The add-new flags V10AddNewMode and V9AddNewModeFromUHD
 * narrow the picker and the first pick to new students. IsDirty records edits, so an unchanged
 * form whose completion status already matches is not resent, while IsBusy blocks a second save
 * during one in progress. GetData must finish before the other methods, since most of them read
 * PageData.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Student360Mobile.Models;
using Student360Mobile.Resx;
using Student360Mobile.Services;

namespace Student360Mobile.ViewModels
{
    /// <summary>
    /// View model for the online-registration student step. PageData holds every student of the
    /// form (removed ones stay, flagged, so the flag reaches the save); formData holds the one
    /// student picked in DataItemPickerList. New students get negative ids.
    /// </summary>
    class OnlineRegStudentInfoViewModel : INotifyPropertyChanged
    {
        private readonly PageService _pageService = new PageService();
        OnlineRegistrationStudentDTO _pageData;
        ObservableCollection<LookUpData> _DataItemPicker = new ObservableCollection<LookUpData>();
        ObservableCollection<OnlineRegistrationStudentDetailDTO> _formData = new ObservableCollection<OnlineRegistrationStudentDetailDTO>();
        /// <summary>
        /// Makes GetData a one-time load: once it is cleared and PageData is set, later calls
        /// return at once.
        /// </summary>
        bool initialLoad = true;
        /// <summary>
        /// Set while GetData and SaveData run; SaveData returns without saving while it is true.
        /// </summary>
        bool IsBusy;

        public OnlineRegistrationStudentDTO PageData { get { return _pageData; } set { _pageData = value; OnPropertyChanged(nameof(PageData)); } }
        public ObservableCollection<OnlineRegistrationStudentDetailDTO> formData { get { return _formData; } set { _formData = value; OnPropertyChanged(nameof(formData)); } }
        public ObservableCollection<LookUpData> DataItemPickerList { get { return _DataItemPicker; } set { _DataItemPicker = value; OnPropertyChanged(nameof(DataItemPickerList)); } }
        public int LinkScreenId { get; set; }
        public bool IsDirty { get; set; }
        public bool V10AddNewMode { get; set; }
        public bool V9AddNewModeFromUHD { get; set; }
        public string SelectedStudent { get; set; }
        public string GradesDataV10 { get; set; }

        public async Task GetData()
        {
            if (!initialLoad && PageData != null)
                return;
            // Cleared before the first await, so calls made after PageData is set return early.
            initialLoad = false;
            IsBusy = true;
            _pageService.ShowLoading();
            // A student added from household data (V10) joins the packet of the year chosen there, whose student form this reads.
            if (V10AddNewMode && Globals.ORAddNewStudentFromUHD && Globals.ORAddNewStudentFromUHDYearV10 != null)
                Globals.ORUserPackets = await Globals.SisService.GetOnlineRegistrationUserPacket(string.Empty, false, Globals.ORAddNewStudentFromUHDYearV10.Id);
            PageData = await Globals.SisService.GetOnlineRegistrationStudent(LinkScreenId);
            Globals.ORStudent = PageData;
            GradesDataV10 = PageData.ORActivatedForGradeLevels;
            formData.Clear();
            // In either add-new mode a blank student is added only when no unremoved new student
            // exists, so reopening the step reuses the one already added.
            if ((V10AddNewMode || V9AddNewModeFromUHD) && !PageData.OnlineRegistrationStudentDetail.Any(o => o.NewStudent && !o.RemoveStudent))
                AddNewContact();
            RebuildPicker();
            // In add-new mode this prefers the first unremoved new student, otherwise the first
            // unremoved student; the fallback after ?? covers add-new mode with no new student
            // left.
            var first = Students().FirstOrDefault(o => !(V10AddNewMode || V9AddNewModeFromUHD) || o.NewStudent) ?? Students().FirstOrDefault();
            if (first != null)
                PickerItemChanged(first.StudentId.ToString());
            // Reset after the possible AddNewContact, which sets IsDirty, so an auto-added blank
            // student alone does not count as an edit.
            IsDirty = false;
            _pageService.HideLoading();
            IsBusy = false;
        }

        /// <summary>
        /// Live students only: ones flagged RemoveStudent stay in PageData for the save but are
        /// left out here.
        /// </summary>
        IEnumerable<OnlineRegistrationStudentDetailDTO> Students() => PageData.OnlineRegistrationStudentDetail.Where(o => !o.RemoveStudent);

        void RebuildPicker()
        {
            // Code carries StudentId, which PickerItemChanged and RemoveStudent match on, and Id
            // carries the record Id; in add-new mode only new students are listed.
            DataItemPickerList = new ObservableCollection<LookUpData>(Students()
                .Where(o => !(V10AddNewMode || V9AddNewModeFromUHD) || o.NewStudent)
                .Select(o => new LookUpData { Code = o.StudentId.ToString(), CodeDescription = o.FullDisplayName, Id = o.Id.ToString() }));
        }

        public void PickerItemChanged(string StudentId)
        {
            formData.Clear();
            SelectedStudent = StudentId;
            // Searches all students, removed ones included, by the string form of StudentId; an
            // unknown id leaves formData empty and Globals.ORNewItem unchanged.
            var student = PageData.OnlineRegistrationStudentDetail.FirstOrDefault(o => o.StudentId.ToString() == StudentId);
            if (student != null)
            {
                Globals.ORNewItem = student.NewStudent;
                formData.Add(student);
            }
        }

        /// Adds a blank new student, with the household's lookups and addresses copied from the first student.
        public void AddNewContact()
        {
            // The first student, removed or not, serves as template; with none, the new student
            // has no lookup lists and an empty address list.
            var template = PageData.OnlineRegistrationStudentDetail.FirstOrDefault();
            var student = new OnlineRegistrationStudentDetailDTO
            {
                StudentId = Globals.getTempID(),
                NewStudent = true,
                AddNewMode = true,
                BirthDate = DateTime.Today,
                BirthDateNew = DateTime.Today,
                FullDisplayName = "New Student",
                Race = new string[PageData.StudentMaxRace],
                RaceNew = new string[PageData.StudentMaxRace],
                P1Name = PageData.Parent1Name,
                P2Name = PageData.Parent2Name,
                StudentRace = PageData.RaceList.Select(r => new OnlineRegistrationStudentRace { Id = r.Id, Code = r.Code, RaceName = r.CodeDescription, RaceBGColor = IxroliaColors.EntryBoxBGColor }).ToList(),
                OnlineRegistrationStudentAddress = new List<OnlineRegistrationStudentAddressDTO>()
            };
            if (template != null)
            {
                student.GenderTypeList = template.GenderTypeList;
                student.LivesWithList = template.LivesWithList;
                student.EthnicityList = template.EthnicityList;
                student.RelationshipList = template.RelationshipList;
                student.SuffixList = template.SuffixList;
                student.GradeLevelList = template.GradeLevelList;
                // The JSON round trip gives the new student its own copies of the addresses, so
                // editing them leaves the template's untouched, while the lookup lists above are
                // shared.
                student.OnlineRegistrationStudentAddress = JsonConvert.DeserializeObject<List<OnlineRegistrationStudentAddressDTO>>(JsonConvert.SerializeObject(template.OnlineRegistrationStudentAddress));
            }
            // A new list replaces the old one rather than adding in place; the picker is rebuilt
            // but the new student is not selected here.
            PageData.OnlineRegistrationStudentDetail = PageData.OnlineRegistrationStudentDetail.Concat(new[] { student }).ToList();
            IsDirty = true;
            RebuildPicker();
        }

        /// A new student is dropped; an existing one is flagged for removal.
        public void RemoveStudent()
        {
            var student = formData.FirstOrDefault();
            if (student == null)
                return;
            // A new student never reached the server, so it is dropped from the list by reference;
            // an existing one keeps its place with the flag so the save can send it.
            if (student.NewStudent)
                PageData.OnlineRegistrationStudentDetail = PageData.OnlineRegistrationStudentDetail.Where(o => o != student).ToList();
            else
                student.RemoveStudent = true;
            IsDirty = true;
            RebuildPicker();
            formData.Clear();
            // Selects the first remaining picker entry; with none left, formData stays empty.
            var first = DataItemPickerList.FirstOrDefault();
            if (first != null)
                PickerItemChanged(first.Code);
        }

        /// Copies the ticked races into RaceNew, padded with "0" up to the form's race count.
        public void MinMaxRaceCheck()
        {
            // Runs over every student with race rows, removed ones included. Example:
            // StudentMaxRace 3 and two ticked races give those two values followed by "0"; the
            // loop only pads, so more ticks than StudentMaxRace give a longer array.
            foreach (var student in PageData.OnlineRegistrationStudentDetail.Where(o => o.StudentRace != null))
            {
                // V10 districts send race codes, others race ids.
                var races = student.StudentRace.Where(o => o.RaceValueNew).Select(o => Globals.DistrictLogin.V10 ? o.Code : o.Id).ToList();
                while (races.Count < PageData.StudentMaxRace)
                    races.Add("0");
                student.RaceNew = races.ToArray();
            }
        }

        public async Task<bool> IsValidData(string StudentId)
        {
            var student = PageData.OnlineRegistrationStudentDetail.FirstOrDefault(o => o.StudentId.ToString() == StudentId);
            // A missing or removed student passes without any check.
            if (student == null || student.RemoveStudent)
                return true;
            string FieldName = "";
            if (!Utilities.PhoneValidation(student.CellPhoneNew))
                FieldName += "\n" + AppResources.CellPhone;
            if (!Utilities.EmailValidation(student.EmailNew))
                FieldName += "\n" + AppResources.Email;
            // Format errors are reported first and end the check; required-field errors are shown
            // only once phone and email pass, so the user may see two alerts in turn.
            if (FieldName != "")
            {
                await _pageService.DisplayAlert(AppResources.Error, AppResources.IncorrectInput + FieldName, "OK");
                return false;
            }
            if (string.IsNullOrEmpty(student.FirstNameNew))
                FieldName += "\n" + AppResources.FirstName;
            if (string.IsNullOrEmpty(student.LastNameNew))
                FieldName += "\n" + AppResources.LastName;
            // Grade is required only for new students, and 0 counts as no grade chosen.
            if (student.NewStudent && student.GradeLevelNew == 0)
                FieldName += "\n" + AppResources.Grade;
            if (FieldName != "")
            {
                await _pageService.DisplayAlert(AppResources.Error, AppResources.RequiredRedField + FieldName, "OK");
                return false;
            }
            return true;
        }

        /// Saves the form; answers false when the server sent back messages.
        public async Task<bool> SaveData(bool MarkCompleted)
        {
            // && binds before ||, so the save is skipped, reporting success, when nothing changed
            // and the completion status already matches, when a save is running, or when the user
            // packet's Status is set. Example: IsDirty false, Status false and MarkCompleted true
            // still saves, so marking the step complete reaches the server.
            if (!IsDirty && PageData.Status == MarkCompleted || IsBusy || Globals.ORUserPackets.Status)
                return true;
            IsBusy = true;
            _pageService.ShowLoading();
            // Status and RaceNew are set before the call so the server receives them.
            PageData.Status = MarkCompleted;
            MinMaxRaceCheck();
            var messages = await Globals.SisService.SaveOnlineRegistrationStudentData(PageData);
            _pageService.HideLoading();
            IsBusy = false;
            // Any non-empty message counts as failure; IsDirty stays true, so the next save tries
            // again.
            if (messages != null && messages.Any(o => !string.IsNullOrEmpty(o)))
            {
                await _pageService.DisplayAlert(AppResources.Error, string.Join("\n", messages), "OK");
                return false;
            }
            IsDirty = false;
            return true;
        }

        public bool FieldIsVisible(string FieldName)
        {
            // V10 and other districts name the field area differently.
            var area = Globals.DistrictLogin.V10 ? "Online Registration-Student" : "Student";
            var item = Globals.FamilyDataFieldsList.FirstOrDefault(o => o.Area == area && o.FieldName == FieldName);
            if (item == null)
                return false;
            // A field that is not listed is hidden; non-V10 self-registration users follow
            // VisibleSelfRegistration, everyone else Visible.
            return !Globals.DistrictLogin.V10 && Globals.User.NewFamilyRegistration ? item.VisibleSelfRegistration : item.Visible;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
