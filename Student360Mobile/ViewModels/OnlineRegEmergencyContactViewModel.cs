/*
 * Backs an emergency-contact registration form. GetData loads the contacts for LinkScreenId from
 * SisService into PageData. It adds one picker entry per contact, keyed by PeopleId as a string,
 * and places the first contact in formData, the single-item collection the form shows.
 * PickerItemChanged swaps which contact formData holds. AddNewEmergencyContact appends a blank
 * contact with a negative temporary PeopleId, and RemoveEmergencyContact only flags a contact.
 * IsValidData checks one contact before SaveData sends the whole PageData back. IsDirty is set by
 * add and remove, and it is cleared by load and save.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Student360Mobile.Models;
using Student360Mobile.Services;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using ZXing;
using System.Collections.ObjectModel;
using System.Linq;
using Newtonsoft.Json;
using Student360Mobile.Resx;

namespace Student360Mobile.ViewModels
{
    class OnlineRegEmergencyContactViewModel : INotifyPropertyChanged
    {
        #region Establish Global variables.
        private readonly PageService _pageService;
        private ObservableCollection<LookUpData> _DataItemPicker;
        private ObservableCollection<OnlineRegistrationEmergencyContactDetailDTO> _formData;
        private OnlineRegistrationEmergencyContactsDTO _pageData;
        private int _LinkScreenId;
        /// <summary>
        /// Raised during GetData and SaveData; SaveData does nothing while it is true, so a save
        /// cannot overlap a load or another save.
        /// </summary>
        private bool IsBusy;
        private bool _IsDirty;

        #endregion


        #region Form1 objects.
        public ICommand OpenParent1Form { get; private set; }
        public ICommand OpenParent2Form { get; private set; }
        #endregion

        /// <summary>
        /// GetData fetches only while this is true or PageData is null, so repeated calls after the
        /// first load reuse the data already held.
        /// </summary>
        bool initilLoad = true;

        public OnlineRegEmergencyContactViewModel()
        {
            _pageService = new Services.PageService();
            _pageData = new OnlineRegistrationEmergencyContactsDTO();
            DataItemPickerList = new ObservableCollection<LookUpData>();
            _pageData.OnlineRegistrationEmergencyContactDetail = new List<OnlineRegistrationEmergencyContactDetailDTO>();
            _formData = new ObservableCollection<OnlineRegistrationEmergencyContactDetailDTO>();
            IsDirty = false;
        }
        #region Fetch and Save Data
        public async Task GetData()
        {
            if (initilLoad == true || PageData == null)
            {
                IsBusy = true;
                _pageService.ShowLoading();
                // Cleared before the await, so a second GetData call made while the fetch is still
                // running does not start another fetch.
                initilLoad = false;
                IsDirty = false;
                PageData = await Globals.SisService.GetOnlineRegistrationEmergencyContacts(this.LinkScreenId);
                // The picker Code is the PeopleId string, the same key PickerItemChanged,
                // IsValidData and RemoveEmergencyContact match on; the Count check puts only the
                // first contact into formData.
                foreach (var item in PageData.OnlineRegistrationEmergencyContactDetail)
                {
                    DataItemPickerList.Add(new LookUpData { Code = item.PeopleId.ToString(), CodeDescription = item.FullDisplayName, Id = item.Id.ToString(), Sequence =0});
                    if (formData.Count == 0)
                    {
                        formData.Add(item);
                    }

                }
                _pageService.HideLoading();
                IsBusy = false;
            }
        }

        /// <summary>
        /// Checks every non-removed contact whose PeopleId matches, normally one. It marks failing
        /// fields red, shows an alert and returns false if any check failed. Phone format is
        /// checked first, and the required-field checks run only when every visible phone is well
        /// formed.
        /// </summary>
        public async Task<bool> IsValidData(string PeopleId)
        {
            bool IsValid = true;
            foreach (OnlineRegistrationEmergencyContactDetailDTO onlineRegHealthBaseData in PageData.OnlineRegistrationEmergencyContactDetail.Where(o => o.PeopleId.ToString() == PeopleId && !o.RemoveContact))
            {
                string invalidPhoneMessage = string.Empty;
                // Each phone check is gated on FieldIsVisible, so a field the configuration hides
                // can never fail validation.
                if (FieldIsVisible("Home Phone"))
                {
                    if (!Utilities.PhoneValidation(onlineRegHealthBaseData.HomePhoneNew))
                    {
                        IsValid = false;
                        onlineRegHealthBaseData.HomePhoneNewBGColor = IxroliaColors.IxroliaRed;
                        // Failed phone fields are collected, one per line, so a single alert names
                        // all of them.
                        invalidPhoneMessage = invalidPhoneMessage + "\n" + AppResources.HomePhone;
                    }
                }
                if (FieldIsVisible("Cell Phone"))
                {
                    if (!Utilities.PhoneValidation(onlineRegHealthBaseData.CellPhoneNew))
                    {
                        IsValid = false;
                        onlineRegHealthBaseData.CellPhoneNewBGColor = IxroliaColors.IxroliaRed;
                        invalidPhoneMessage = invalidPhoneMessage + "\n" + AppResources.CellPhone;
                    }
                }
                if (FieldIsVisible("Work Phone"))
                {
                    if (!Utilities.PhoneValidation(onlineRegHealthBaseData.WorkPhoneNew))
                    {
                        IsValid = false;
                        onlineRegHealthBaseData.WorkPhoneNewBGColor = IxroliaColors.IxroliaRed;
                        invalidPhoneMessage = invalidPhoneMessage + "\n" + AppResources.WorkPhone;
                    }
                }
                if (!IsValid)
                {
                    await _pageService.DisplayAlert(AppResources.Error, AppResources.IncorrectInput + invalidPhoneMessage, "OK");
                }
                else
                {
                    //check if all 3 fields are not present...if required then return false...and display message.
                    if (string.IsNullOrEmpty(onlineRegHealthBaseData.HomePhoneNew) && string.IsNullOrEmpty(onlineRegHealthBaseData.CellPhoneNew) && string.IsNullOrEmpty(onlineRegHealthBaseData.WorkPhoneNew))
                    {
                        // Only enforced when at least one phone field is shown; continue skips the
                        // name and relationship checks, so this is the only message shown for that
                        // contact.
                        if (FieldIsVisible("Home Phone") || FieldIsVisible("Cell Phone") || FieldIsVisible("Work Phone"))
                        {
                            IsValid = false;
                            await _pageService.DisplayAlert(AppResources.Error, "At least one phone number must be provided.", "OK");
                            continue;
                        }
                    }

                    if (string.IsNullOrEmpty(onlineRegHealthBaseData.FirstNameNew))
                    {
                        onlineRegHealthBaseData.FirstNameNewBGColor = IxroliaColors.IxroliaRed;
                        IsValid = false;
                    }
                    if (string.IsNullOrEmpty(onlineRegHealthBaseData.LastNameNew))
                    {
                        onlineRegHealthBaseData.LastNameNewBGColor = IxroliaColors.IxroliaRed;
                        IsValid = false;
                    }
                    // "0" is the unselected relationship value that AddNewEmergencyContact gives
                    // new contacts.
                    if (onlineRegHealthBaseData.RelationshipNew == "0")
                    {
                        onlineRegHealthBaseData.RelationshipNewBGColor = IxroliaColors.IxroliaRed;
                        IsValid = false;
                    }
                    if (onlineRegHealthBaseData.AssociatedStudents != null && onlineRegHealthBaseData.AssociatedStudents.Any())
                    {
                        // Only students ticked through StudentCheckedNew need a relationship;
                        // unticked associations are ignored.
                        foreach (OnlineRegistrationEmergencyContactToStudentDTO onlineregstudents in onlineRegHealthBaseData.AssociatedStudents.Where(o => o.StudentCheckedNew == true))
                        {
                            if (onlineregstudents.RelationshipItemChild == null ||  onlineregstudents.RelationshipTypeIdNew == 0)
                            {
                                IsValid = false;
                                onlineregstudents.RelationshipBGColor = IxroliaColors.IxroliaRed;
                            }
                        }
                    }
                    if (!IsValid)
                    {
                        await _pageService.DisplayAlert(AppResources.Error, AppResources.RequiredRedField, "OK");
                    }
                }

            }

            return IsValid;
        }

        /// <summary>
        /// Saves only when there are unsaved changes, no load or save is running and
        /// Globals.ORUserPackets.Status is false. In every other case it just shows and hides the
        /// loading indicator. Contacts flagged with RemoveContact are sent with the rest.
        /// </summary>
        public async Task SaveData(bool MarkCompleted)
        {
            _pageService.ShowLoading();
            if (IsDirty == true && !IsBusy && !Globals.ORUserPackets.Status)
            {
                IsBusy = true;
                // MarkCompleted is sent as the page's Status.
                PageData.Status = MarkCompleted;
                foreach (OnlineRegistrationEmergencyContactDetailDTO onlineRegHealthBaseData in PageData.OnlineRegistrationEmergencyContactDetail.Where(o => o.PeopleId <=0))
                {
                    onlineRegHealthBaseData.PeopleId = 0; // set negative Id's to zero, so that they can be saved as new contacts.
                }
                await Globals.SisService.SaveOnlineRegistrationEmergencyContactData(PageData);
                // Cleared only after the service call returns; if it throws, IsDirty and IsBusy
                // keep their earlier values.
                IsDirty = false;
                IsBusy = false;
            }
            _pageService.HideLoading();
        }

        /// <summary>
        /// Flags the first contact with this PeopleId instead of deleting it, so it stays in
        /// PageData and the picker while ActiveFormsCount and IsValidData skip it. Expects the id
        /// to exist in PageData.
        /// </summary>
        public void RemoveEmergencyContact(string PeopleId)
        {
            _pageData.OnlineRegistrationEmergencyContactDetail.Where(o => o.PeopleId.ToString() == PeopleId).FirstOrDefault().RemoveContact = true;
            IsDirty = true;
        }

        /// <summary>
        /// Builds a blank contact and appends it to PageData and the picker list. Its fields start
        /// as empty strings and its relationship as "0". It gets one unticked student association
        /// for each active student in Globals.ORUserPackets.
        /// </summary>
        public async Task AddNewEmergencyContact()
        {
            OnlineRegistrationEmergencyContactDetailDTO onlineRegHealthBaseData = new OnlineRegistrationEmergencyContactDetailDTO();
            // Decremented first, so each new contact gets a distinct negative PeopleId, for
            // example 0 then -1, then -2, which SaveData later turns into 0.
            Globals.TempID--;
            IsDirty = true;
            onlineRegHealthBaseData.PeopleId = Globals.TempID;
            onlineRegHealthBaseData.Id = 0;
            onlineRegHealthBaseData.FullDisplayName = "New Contact";
            onlineRegHealthBaseData.Address = string.Empty;
            onlineRegHealthBaseData.AddressNew = string.Empty;
            onlineRegHealthBaseData.CallingOrder = "0";
            onlineRegHealthBaseData.CallingOrderNew = "0";
            try
            {
                // Takes the contact with the largest CallingOrderNew, ordered by string value, and
                // adds one to its CallingOrder. For example, "3" gives "4". An empty list or a
                // non-numeric value ends in the catch and leaves "0".
                onlineRegHealthBaseData.CallingOrderNew = (Convert.ToInt32(_pageData.OnlineRegistrationEmergencyContactDetail.OrderByDescending(o => o.CallingOrderNew).FirstOrDefault().CallingOrder) + 1).ToString();
            }
            catch(Exception ex)
            {

            }
            List<LookUpData> tRelationshipLookup = new List<LookUpData>();
            // Relationship options are fetched from the service only when there is no existing
            // contact to copy them from. Otherwise the first contact's list instance is reused.
            if (_pageData.OnlineRegistrationEmergencyContactDetail.Any() == false && tRelationshipLookup.Any() == false)
            {
                tRelationshipLookup = await Globals.SisService.GetRelationshipLookup(string.Empty, true);
            }
            else if (tRelationshipLookup.Any() == false)
            {
                tRelationshipLookup = _pageData.OnlineRegistrationEmergencyContactDetail.FirstOrDefault().RelationshipList;
            }
            onlineRegHealthBaseData.CellPhone = string.Empty;
            onlineRegHealthBaseData.CellPhoneNew = string.Empty;
            onlineRegHealthBaseData.City = string.Empty;
            onlineRegHealthBaseData.CityNew = string.Empty;
            onlineRegHealthBaseData.Comment = string.Empty;
            onlineRegHealthBaseData.CommentNew = string.Empty;
            onlineRegHealthBaseData.DoNotAllowToLeave = string.Empty;
            onlineRegHealthBaseData.DoNotAllowToLeaveNew = string.Empty;
            onlineRegHealthBaseData.FirstName = string.Empty;
            onlineRegHealthBaseData.FirstNameNew = string.Empty;
            onlineRegHealthBaseData.HomePhone = string.Empty;
            onlineRegHealthBaseData.HomePhoneNew = string.Empty;
            onlineRegHealthBaseData.LastName = string.Empty;
            onlineRegHealthBaseData.LastNameNew = string.Empty;
            onlineRegHealthBaseData.MiddleName = string.Empty;
            onlineRegHealthBaseData.MiddleNameNew = string.Empty;
            onlineRegHealthBaseData.Relationship = "0";
            onlineRegHealthBaseData.RelationshipNew = "0";
            onlineRegHealthBaseData.State = string.Empty;
            onlineRegHealthBaseData.StateNew = string.Empty;
            onlineRegHealthBaseData.WorkPhone = string.Empty;
            onlineRegHealthBaseData.WorkPhoneNew = string.Empty;
            onlineRegHealthBaseData.WorkPhoneExt = string.Empty;
            onlineRegHealthBaseData.WorkPhoneExtNew = string.Empty;
            onlineRegHealthBaseData.ZipCode = string.Empty;
            onlineRegHealthBaseData.ZipCodeNew = string.Empty;
            onlineRegHealthBaseData.RelationshipList = tRelationshipLookup;
            // Defaults to the first relationship option, or null if the list is empty.
            onlineRegHealthBaseData.RelationshipItem = onlineRegHealthBaseData.RelationshipList.FirstOrDefault();
            
            List<OnlineRegistrationEmergencyContactToStudentDTO> tAssociatedStudents = new List<OnlineRegistrationEmergencyContactToStudentDTO>();
            // Each association starts unticked with PeopleId 0 and shares the same relationship
            // list instance as the contact.
            foreach (OnlineRegistrationActiveStudentDTO student in Globals.ORUserPackets.OnlineRegistrationActiveStudents)
            {
                OnlineRegistrationEmergencyContactToStudentDTO Child = new OnlineRegistrationEmergencyContactToStudentDTO();
                Child.PeopleId = 0;
                Child.StudentId = student.Id;
                Child.StudentChecked = false;
                Child.RelationshipList = tRelationshipLookup;
                Child.StudentName = student.StudentName;
                tAssociatedStudents.Add(Child);
            }
            onlineRegHealthBaseData.AssociatedStudents = tAssociatedStudents;
            // The contact list is copied, extended and assigned back to PageData.
            List<OnlineRegistrationEmergencyContactDetailDTO> t = PageData.OnlineRegistrationEmergencyContactDetail.ToList();
            t.Add(onlineRegHealthBaseData);
            PageData.OnlineRegistrationEmergencyContactDetail = t;
            // Adds to the same ObservableCollection the picker reads, so the new "New Contact"
            // entry appears through collection-change notifications. formData is left unchanged,
            // so the form keeps its current contact until PickerItemChanged selects another.
            ObservableCollection<LookUpData> DataItemPicker = _DataItemPicker;
            DataItemPicker.Add(new LookUpData { Code = onlineRegHealthBaseData.PeopleId.ToString(), CodeDescription = onlineRegHealthBaseData.FullDisplayName, Id = onlineRegHealthBaseData.Id.ToString(), Sequence = 0 });
            _DataItemPicker = DataItemPicker;
        }

        #endregion
        /// <summary>
        /// Clears and refills the same formData instance rather than replacing it, so the form
        /// updates through collection notifications. If no contact matches, null is added. Also
        /// resets Globals.ORDisableSelfFieldsOnForm to false.
        /// </summary>
        public void PickerItemChanged(string PeopleId)
        {
            Globals.ORDisableSelfFieldsOnForm = false;
            formData.Clear();
            OnlineRegistrationEmergencyContactDetailDTO onlineRegHealthBaseData =
                PageData.OnlineRegistrationEmergencyContactDetail.Where(o => o.PeopleId.ToString() == PeopleId).FirstOrDefault();
            formData.Add(onlineRegHealthBaseData);
        }

        #region member access
        public ObservableCollection<OnlineRegistrationEmergencyContactDetailDTO> formData
        {
            get
            {
                return _formData;
            }
            set
            {
                _formData = value;
                OnPropertyChanged();
            }
        }

        public OnlineRegistrationEmergencyContactsDTO PageData
        {
            get
            {
                return _pageData;
            }
            set
            {
                _pageData = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<LookUpData> DataItemPickerList
        {
            get
            {
                return _DataItemPicker;
            }
            set
            {
                _DataItemPicker = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Counts contacts not flagged for removal, including new ones not yet saved.
        /// </summary>
        public int ActiveFormsCount()
        {
            return _pageData.OnlineRegistrationEmergencyContactDetail.Where(o => o.RemoveContact == false).Count();
        }
        #endregion

        #region INotifyPropertyChanged implementation
        public event PropertyChangedEventHandler PropertyChanged;

        void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Must be set before GetData, which passes it to the service.
        /// </summary>
        public int LinkScreenId { get => _LinkScreenId; set => _LinkScreenId = value; }
        /// <summary>
        /// A plain property that raises no PropertyChanged.
        /// </summary>
        public bool IsDirty { get => _IsDirty; set => _IsDirty = value; }
        #endregion

        /// <summary>
        /// Looks up the "Emergency Contact" configuration entry for the field. New or QR families
        /// use VisibleSelfRegistration, and others use Visible. A missing entry counts as hidden,
        /// which also turns off the matching checks in IsValidData.
        /// </summary>
        public bool FieldIsVisible(string FieldName)
        {
            string PortalArea = "Emergency Contact";
            FamilyDataFields item = Globals.FamilyDataFieldsList.Where(o => o.Area == PortalArea && o.FieldName == FieldName).FirstOrDefault();
            if (item != null)
            {
                if (Globals.ORUserPackets.NewFamily || Globals.ORUserPackets.QRFamily)
                {
                    return item.VisibleSelfRegistration;
                }
                return item.Visible;
            }
            return false;
        }
    }
}
