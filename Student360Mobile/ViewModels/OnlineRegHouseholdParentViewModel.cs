/*
 * Backs the household parent/contact step of online registration. GetData loads the household's
 * contacts once, lists every non-removed contact in DataItemPickerList and puts one contact at a
 * time into formData. PickerItemChanged swaps that contact when the user picks another. Deletions
 * only set RemoveContact or RemoveStudentFromContact flags, so removed entries stay in PageData
 * and travel to the save call. Edits set IsDirty. IsValidData checks contacts, and SaveData sends
 * PageData to Globals.SisService only when dirty, not busy and the user's packet status is false.
 * Globals.DistrictLogin.V10 switches the area names, the validation rules and how new contacts are
 * created and saved.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Student360Mobile.Models;
using Student360Mobile.Services;
using Student360Mobile.Pages;
using Xamarin.Forms;

namespace Student360Mobile.ViewModels
{
    /// <summary>
    /// Raises PropertyChanged for formData, PageData, DataItemPickerList and v10AddNewMode; the
    /// other members change without notification.
    /// </summary>
    class OnlineRegHouseholdParentViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Used for loading overlays, alerts and modal navigation.
        /// </summary>
        private readonly PageService _pageService;

        /// <summary>
        /// Passed to the service in GetData to choose which registration screen's parents are
        /// fetched.
        /// </summary>
        int _LinkScreenId;

        /// <summary>
        /// Holds at most the one contact shown in the form. It is cleared and refilled rather than
        /// replaced, so bindings keep the same collection instance.
        /// </summary>
        public ObservableCollection<OnlineRegistrationHouseholdParentContactsDTO> formData
        {
            get
            {
                return _ParentsDataList;
            }
            set
            {
                _ParentsDataList = value;
                OnPropertyChanged(nameof(formData));
            }
        }

        private OnlineRegistrationHouseholdParentsDTO _pageData;
        public OnlineRegistrationHouseholdParentsDTO PageData
        {
            get
            {
                return _pageData;
            }
            set
            {
                _pageData = value;
                OnPropertyChanged(nameof(PageData));
            }
        }

        /// <summary>
        /// Setting this raises no PropertyChanged, so it must be set before GetData runs.
        /// </summary>
        public int LinkScreenId
        {
            get
            {
                return _LinkScreenId;
            }
            set
            {
                _LinkScreenId = value;
            }
        }

        /// <summary>
        /// Set to false by the first GetData, so later calls reload only when PageData has become
        /// null.
        /// </summary>
        bool initilLoad = true;
        bool _v10AddNewMode = false;

        ObservableCollection<LookUpData> _DataItemPicker = null;
        ObservableCollection<OnlineRegistrationHouseholdParentContactsDTO> _ParentsDataList = null;

        /// <summary>
        /// Set while loading or saving. SaveData skips its save when this is true, which blocks
        /// overlapping saves.
        /// </summary>
        bool IsBusy = false;
        /// <summary>
        /// Set when the linked-student modal is opened from this view model.
        /// </summary>
        public bool blnRedirectFromLinkedStudent = false;

        /// <summary>
        /// Creates empty lists and DTOs so bindings see non-null collections before GetData fills
        /// them.
        /// </summary>
        public OnlineRegHouseholdParentViewModel()
        {
            Globals.ORDisableSelfFieldsOnForm = false;
            _pageService = new PageService();
            _pageData = new OnlineRegistrationHouseholdParentsDTO();
            DataItemPickerList = new ObservableCollection<LookUpData>();
            _pageData.OnlineRegistrationHouseholdParentContacts = new List<OnlineRegistrationHouseholdParentContactsDTO>();
            _ParentsDataList = new ObservableCollection<OnlineRegistrationHouseholdParentContactsDTO>();
            IsDirty = false;

            // Marks the page dirty before the modal opens, because the modal edits PageData
            // directly and this view model is not told what changed.
            OpenLinkedStudentDetails = new Command<OnlineRegistrationHouseholdParentContactsDTO>(async param =>
            {
                IsDirty = true;
                blnRedirectFromLinkedStudent = true;
                await _pageService.PushModalAsync(new OnlineRegHouseholdParentUpdateLinkedStudent(PageData, param.PeopleId,0));
            });

            // Deletes only by flag after the user confirms. The contact stays in the list so the
            // save can report the removal.
            DeleteContact = new Command<OnlineRegistrationHouseholdParentContactsDTO>(async param =>
            {
                if (!param.DeleteContactDisabled)
                {
                    if (await _pageService.DisplayAlert(Resx.AppResources.Warning, Resx.AppResources.DeleteMessage, Resx.AppResources.Yes, Resx.AppResources.No))
                    {
                        IsDirty = true;
                        // Flags the first contact whose PeopleId matches; new contacts all share
                        // PeopleId 0, so with several the first one is flagged.
                        _pageData.OnlineRegistrationHouseholdParentContacts.Where(o => o.PeopleId == param.PeopleId).FirstOrDefault().RemoveContact = true;
                    }
                }

            });

        }



        /// <summary>
        /// Loads on the first call, or when PageData is null. A later call returns without any
        /// change, so edits made since the first load survive page reappearance.
        /// </summary>
        public async Task GetData()
        {
            if ((initilLoad) || (PageData == null))
            {
                Globals.ORDisableSelfFieldsOnForm= false;
                IsBusy = true;
                    _pageService.ShowLoading();
                    initilLoad = false;
                    IsDirty = false;
                    // Replaces the constructor's empty DTO, so the contact list and
                    // CurrentUserMemberId come from the service.
                    PageData =  await Globals.SisService.GetOnlineRegistrationHouseholdParents(LinkScreenId);

                    // Contacts flagged RemoveContact are kept out of the picker and the form.
                    foreach (var item in PageData.OnlineRegistrationHouseholdParentContacts.Where(o => !(o.RemoveContact)))
                    {

                        // The picker entry's Code is the PeopleId as text. PickerItemChanged and
                        // RemoveParent find contacts by that code.
                        DataItemPickerList.Add(new LookUpData { Code = item.PeopleId.ToString(), CodeDescription = item.FullDisplayName , Id = item.Id.ToString(),Sequence=item.Sequence});

                        // Only the first non-removed contact enters formData. With contacts A and
                        // B, the picker lists both and the form shows A.
                        if (formData.Count == 0)
                        {
                        // When the shown contact is the signed-in member, a global flag tells the
                        // form to disable fields the user may not edit about themselves.
                        if (item.PeopleId == PageData.CurrentUserMemberId)
                        {
                            Globals.ORDisableSelfFieldsOnForm = true;
                        }
                        
                        formData.Add(item);
                        }

                    }

                _pageService.HideLoading();
                IsBusy = false;


            }
        }

        /// <summary>
        /// Options for the parent picker, one per non-removed contact, plus entries added by
        /// AddNewContact.
        /// </summary>
        public ObservableCollection<LookUpData> DataItemPickerList
        {
            get
            {
                return _DataItemPicker;
            }
            set
            {
                _DataItemPicker = value;
                OnPropertyChanged(nameof(DataItemPickerList));
            }
        }

        public ICommand OpenLinkedStudentDetails { get; private set; }
        public ICommand DeleteContact { get; private set; }

        public event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Set by any edit path here, cleared on load and after a save the service reports as
        /// successful.
        /// </summary>
        public bool IsDirty { get; set; }

        /// <summary>
        /// Soft-removes one linked student from a parent. If that leaves the parent with no linked
        /// students still active, the parent is flagged removed as well. Both lookups expect the
        /// parent and student to exist.
        /// </summary>
        public void RemoveLinkedStudent(int ParentPeopleID,int StudentId)
        {
            _pageData.OnlineRegistrationHouseholdParentContacts.Where(o => o.PeopleId == ParentPeopleID).FirstOrDefault().OnlineRegistrationHouseholdParentLinkedStudents.Where(o => o.StudentId == StudentId).FirstOrDefault().RemoveStudentFromContact = true;
            // Counts only students not flagged, so a parent with two students keeps its link after
            // the first removal and is flagged at the second.
            if (!_pageData.OnlineRegistrationHouseholdParentContacts.Where(o => o.PeopleId == ParentPeopleID).FirstOrDefault().OnlineRegistrationHouseholdParentLinkedStudents.Where(o => !(o.RemoveStudentFromContact)).Any())
            {
                _pageData.OnlineRegistrationHouseholdParentContacts.Where(o => o.PeopleId == ParentPeopleID).FirstOrDefault().RemoveContact = true;
            }

            IsDirty = true;

        }

        /// <summary>
        /// Replaces the form's contact with the one picked. PeopleId is the picker Code and
        /// ItemIndex is its position.
        /// </summary>
        public void PickerItemChanged(string PeopleId,int ItemIndex)
        {
            // Cleared first so a previous self-contact does not leave fields disabled for another
            // person.
            Globals.ORDisableSelfFieldsOnForm = false;
            formData.Clear();
           
           
                // Matches by PeopleId text and skips removed contacts. A picked PeopleId of "0"
                // gives the first non-removed new contact.
                var item1 = PageData.OnlineRegistrationHouseholdParentContacts.Where(o => o.PeopleId.ToString() == PeopleId && !(o.RemoveContact)).FirstOrDefault();

            if (item1.PeopleId == PageData.CurrentUserMemberId)
            {
                Globals.ORDisableSelfFieldsOnForm = true;
            }
                formData.Add(item1);

            // Stores the picked position so the page can restore it later.
            intLastSelectedItemIndex = ItemIndex;
        }

        /// <summary>
        /// New contacts all have PeopleId 0, so passing "0" checks every one of them. IsValid is
        /// reset for each contact and then combined with the earlier result, so one failing
        /// contact keeps the result false.
        /// </summary>
        public async Task<bool> IsValidData(string PeopleId)
        {
            bool IsValid = true;

            // Every contact whose PeopleId text equals the argument is checked in turn, and each
            // may show its own alert.
            foreach (var parentData in PageData.OnlineRegistrationHouseholdParentContacts.Where(o => o.PeopleId.ToString() == PeopleId))
            {
                bool PriorValid = IsValid;
                IsValid = true;
                // Field visibility is configured per area. Without V10 the area includes the
                // sequence, for example "Household Parent 2" for the second parent.
                string strPortalArea = "Household Parent " + parentData.Sequence;

                // V10 uses one area for every contact, so visibility does not vary by sequence.
                if (Globals.DistrictLogin.V10) strPortalArea = "Online Registration-Parent/Contact";

                string strError = string.Empty;
                string strErrorMessage = string.Empty;

                bool ShowLinkedStudentErrorV10 = false;

                // Format checks run only for visible fields. Each failing field is painted red and
                // its name is added on a new line to the alert text.
                if (FieldIsVisible(strPortalArea, "Home Phone") && !Utilities.PhoneValidation(parentData.HomePhoneNew))
                {
                    IsValid = false;
                    parentData.HomePhoneBGColor = IxroliaColors.IxroliaRed;
                    strError = strError + "\n" + Resx.AppResources.HomePhone;
                }

                if (FieldIsVisible(strPortalArea, "Work Phone") && !Utilities.PhoneValidation(parentData.WorkPhoneNew))
                {
                    IsValid = false;
                    parentData.WorkPhoneBGColor = IxroliaColors.IxroliaRed;
                    strError = strError + "\n" + Resx.AppResources.WorkPhone;
                }

                if (FieldIsVisible(strPortalArea, "Cell Phone") && !Utilities.PhoneValidation(parentData.CellPhoneNew))
                {
                    IsValid = false;
                    parentData.CellPhoneBGColor = IxroliaColors.IxroliaRed;
                    strError = strError + "\n" + Resx.AppResources.CellPhone;
                }

                if (FieldIsVisible(strPortalArea, "Emergency Phone") && !Utilities.PhoneValidation(parentData.EmergencyPhoneNew))
                {
                    IsValid = false;
                    parentData.EmergencyPhoneBGColor = IxroliaColors.IxroliaRed;
                    strError = strError + "\n" + Resx.AppResources.EmergencyPhone;
                }

                if (FieldIsVisible(strPortalArea, "Email Address") && !Utilities.EmailValidation(parentData.EmailAddressNew.Trim()))
                {
                    IsValid = false;
                    parentData.EmailBGColor = IxroliaColors.IxroliaRed;
                    strError = strError + "\n" + Resx.AppResources.EmailAddress;
                }

                if (FieldIsVisible(strPortalArea, "Work Email") && !Utilities.EmailValidation(parentData.WorkEmailAddressNew.Trim()))
                {
                    IsValid = false;
                    parentData.WorkEmailBGColor = IxroliaColors.IxroliaRed;
                    strError = strError + "\n" + Resx.AppResources.EmailWork;
                }

                // Format errors get their own alert and skip the required-field checks for this
                // contact. IsValid is already false, so the next contact starts with PriorValid
                // false and the result stays false.
                if (!IsValid)
                {
                    await _pageService.DisplayAlert(Resx.AppResources.Error, Resx.AppResources.IncorrectInput + strError, "OK");
                    continue;
                }




                //First Name and Last Name Required
                if (string.IsNullOrEmpty(parentData.FirstNameNew.Trim()))
                {
                    parentData.FirstNameBGColor = IxroliaColors.IxroliaRed;
                    IsValid = false;
                }

                if (string.IsNullOrEmpty(parentData.LastNameNew.Trim()))
                {
                    parentData.LastNameBGColor = IxroliaColors.IxroliaRed;
                    IsValid = false;
                }

                // Without V10, the first parent (Sequence 1) must give an email when that field is
                // visible, and a visible relationship must resolve to a non-blank description.
                if (!Globals.DistrictLogin.V10)
                {
                    if (FieldIsVisible(strPortalArea, "Email Address") && string.IsNullOrEmpty(parentData.EmailAddressNew.Trim()) && parentData.Sequence == 1)
                    {
                        parentData.EmailBGColor = IxroliaColors.IxroliaRed;
                        IsValid = false;
                    }

                    // The chosen RelationshipNew id must match an entry in RelationshipList. An
                    // entry whose description is blank counts as no choice.
                    if (FieldIsVisible(strPortalArea, "Relationship") && parentData.RelationshipList.Where(o => o.Id.ToString() == parentData.RelationshipNew).FirstOrDefault().CodeDescription.Trim() == "")
                    {
                        parentData.RelationshipBGColor = IxroliaColors.IxroliaRed;
                        IsValid = false;
                    }
                }
                else //if V10 check Emergency Phone for the logged in user
                {
                    // Under V10 only the signed-in member must give an emergency phone.
                    if (parentData.PeopleId == PageData.CurrentUserMemberId && string.IsNullOrEmpty(parentData.EmergencyPhoneNew.Trim()))
                    {
                        parentData.EmergencyPhoneBGColor = IxroliaColors.IxroliaRed;
                        IsValid = false;
                    }

                    // Contacts already on file have their links to students checked. Contacts
                    // added in this session have only their own relationship and emergency data
                    // checked.
                    if (!parentData.NewAddMode)
                    {
                        //Linked Students
                        var linkedStudents = parentData.OnlineRegistrationHouseholdParentLinkedStudents.Where(o => !(o.RemoveStudentFromContact));
                        foreach (var objLinkedStudent in linkedStudents)
                        {
                            if (string.IsNullOrEmpty(objLinkedStudent.RelationshipNew))
                            {
                                objLinkedStudent.RelationshipBGColor = IxroliaColors.IxroliaRed;
                                IsValid = false;
                            }
                        

                            // Removing every "0" catches "", "0" and "00" as no calling sequence;
                            // "10" becomes "1" and passes. Missing sequences are collected by
                            // student name for one alert.
                            if ((objLinkedStudent.EmergencyContactNew) && ((objLinkedStudent.CallingSequenceNew.ToString().Replace("0", "").Trim()) == ""))
                            {
                                ShowLinkedStudentErrorV10 = true;
                                strErrorMessage = strErrorMessage + "\n" + objLinkedStudent.StudentName;

                            }

                        }

                        }
                    else
                    {
                        // A new contact starts with relationship "0". Mapping it to "" makes the
                        // lookup find the blank entry, assuming such an entry exists, so an
                        // untouched choice is flagged.
                        if (parentData.RelationshipNew == "0") parentData.RelationshipNew = "";
                        if (parentData.RelationshipList.Where(o => o.Id.ToString() == parentData.RelationshipNew).FirstOrDefault().CodeDescription.Trim() == "")
                        {
                            parentData.RelationshipBGColor = IxroliaColors.IxroliaRed;
                            IsValid = false;
                        }

                        //Check for adding new calling sequence and emergency phone to display the red circle
                        if (parentData.EmergencyContactNew) {


                            // A new emergency contact needs a calling sequence other than blank or
                            // "0" (the blank first CallingOrderList entry) and an emergency phone.
                            if ((parentData.CallingSequenceNew.Trim() == "") || (parentData.CallingSequenceNew.Trim() == "0"))
                            {
                                parentData.CallingSequenceBGColor = IxroliaColors.IxroliaRed;
                                IsValid = false;
                            }

                            if (string.IsNullOrEmpty(parentData.EmergencyPhoneNew))
                            {
                                parentData.EmergencyPhoneBGColor = IxroliaColors.IxroliaRed;
                                IsValid = false;
                            }
                                
                        }

                    }

                        
                }



                // The red-field alert shows when any required check failed. The linked-student
                // alert follows only when all other checks passed, so one contact shows at most
                // one alert here.
                if (!IsValid)
                {
                    await _pageService.DisplayAlert(Resx.AppResources.Error, Resx.AppResources.RequiredRedField, "OK");
                }

                if (IsValid && ShowLinkedStudentErrorV10)
                {
                    IsValid = false;
                    await _pageService.DisplayAlert(Resx.AppResources.Error, "Calling Sequence Required for linked Student" +"\n"+ strErrorMessage, "OK");

                }

                // Combines this contact's result with the previous ones, so a failure on any
                // contact keeps the final result false.
                IsValid = IsValid && PriorValid;

            }

            return IsValid;
        }

        /// <summary>
        /// MarkCompleted becomes PageData.Status and is sent with the data. The loading overlay is
        /// shown and hidden even when nothing is saved.
        /// </summary>
        public async Task SaveData(bool MarkCompleted)
        {

            _pageService.ShowLoading();

            // Saves only with unsaved edits, no save already running and a false packet status.
            if (IsDirty && !IsBusy && (!Globals.ORUserPackets.Status))
            {
                IsBusy = true;


                PageData.Status = MarkCompleted;
                int NewParentAdded = 0;
                // Under V10, new contacts get copies of the signed-in member's primary-contact
                // student links before saving.
                if (Globals.DistrictLogin.V10)
                {
                    OnlineRegistrationHouseholdParentContactsDTO LoggedInUserData = PageData.OnlineRegistrationHouseholdParentContacts.Where(o => o.PeopleId == PageData.CurrentUserMemberId).FirstOrDefault();
                    if (LoggedInUserData != null)
                    {
                        // New contacts are those with PeopleId zero or below that have no
                        // linked-student list yet. Contacts given a list on an earlier save are
                        // skipped.
                        foreach (var itemparents in PageData.OnlineRegistrationHouseholdParentContacts.Where(o => o.PeopleId <= 0 && o.OnlineRegistrationHouseholdParentLinkedStudents == null))
                        {
                            List<OnlineRegistrationHouseholdParentLinkedStudentsDTO> LoggedInParentLinkedStudents = new List<OnlineRegistrationHouseholdParentLinkedStudentsDTO>();
                            foreach (var Item in LoggedInUserData.OnlineRegistrationHouseholdParentLinkedStudents.Where(o => o.PrimaryContact))
                            {
                                // Tells the service a new parent received links. It stays 0 if the
                                // member has no primary-contact students.
                                NewParentAdded = 1;
                                OnlineRegistrationHouseholdParentLinkedStudentsDTO objStudent = new OnlineRegistrationHouseholdParentLinkedStudentsDTO();
                                // Each copied link takes the current Globals.TempID, which then
                                // drops by one, so links copied in one save get distinct ids: with
                                // TempID -5, two links get -5 and -4-1 = -6.
                                objStudent.Id = Globals.TempID;
                                Globals.TempID--;
                                objStudent.CanPickUp = Item.CanPickUp;
                                objStudent.CanPickUpNew = Item.CanPickUpNew;
                                objStudent.EmergencyContact = Item.EmergencyContact;
                                objStudent.EmergencyContactNew = Item.EmergencyContactNew;
                                objStudent.HasCustody = Item.HasCustody;
                                objStudent.HasCustodyNew = Item.HasCustodyNew;
                                objStudent.IsGuardian = Item.IsGuardian;
                                objStudent.IsGuardianNew = Item.IsGuardianNew;
                                objStudent.LivesWith = Item.LivesWith;
                                objStudent.LivesWithNew = Item.LivesWithNew;
                                // The copy carries the signed-in member's id. Restricted is reset
                                // and RelationshipNew ends up as the source link's
                                // RelationshipNew.
                                objStudent.MemberId = PageData.CurrentUserMemberId;
                                objStudent.PID_ID = Item.PID_ID;
                                objStudent.PrimaryContact = Item.PrimaryContact;
                                objStudent.PrimaryContactNew = Item.PrimaryContactNew;
                                objStudent.Relationship = Item.Relationship;
                                objStudent.RelationshipNew = Item.Relationship;

                                objStudent.RemoveStudentFromContact = false;
                                objStudent.Restricted = false;
                                objStudent.RestrictedNew = false;


                                objStudent.StudentName = Item.StudentName;
                                objStudent.StudentId = Item.StudentId;
                                objStudent.Sequence = Item.Sequence;
                                objStudent.RelationshipNew = Item.RelationshipNew;

                                LoggedInParentLinkedStudents.Add(objStudent);
                                // Set only when at least one link was copied.
                                itemparents.Relationship = "0";
                            }




                            itemparents.OnlineRegistrationHouseholdParentLinkedStudents = LoggedInParentLinkedStudents;

                        }
                    }
                }

                foreach (var item in PageData.OnlineRegistrationHouseholdParentContacts)
                {
                    // An empty marital status is sent as "0", the value AddNewContact uses for no
                    // choice.
                    if (item.MaritalStatusNew == "") item.MaritalStatusNew = "0";
                }



                // The service result decides IsDirty, so a save that returns false leaves the page
                // dirty and a later SaveData sends it again.
                IsDirty = !await Globals.SisService.SaveOnlineRegistrationHouseholdParentData(PageData, NewParentAdded);
                IsBusy = false;
            }

            _pageService.HideLoading();



        }

        /// <summary>
        /// Adds a blank contact with PeopleId 0. Under V10 a contact that was added earlier, never
        /// saved (Id 0) and then removed is brought back instead of a new one being appended.
        /// </summary>
        public void AddNewContact()
        {

            OnlineRegistrationHouseholdParentContactsDTO objDTO = new OnlineRegistrationHouseholdParentContactsDTO();

            // Moves the global temporary id down, then keeps it below PageData.MinPeopleId: with
            // MinPeopleId -3 and TempID 0, TempID becomes -1 and then -4.
            Globals.TempID--;
            IsDirty = true;

            if (PageData.MinPeopleId <= Globals.TempID) Globals.TempID = PageData.MinPeopleId - 1;


            objDTO.PeopleId = 0;
            objDTO.Id = 0;
            objDTO.RemoveContact = false;
            objDTO.GroupIdentifier = string.Empty;
            objDTO.FirstName = string.Empty;
            objDTO.MiddleName = string.Empty;
            objDTO.LastName = string.Empty;
            objDTO.HomePhone = string.Empty;
            objDTO.HomePhoneUnlisted = false;
            objDTO.WorkPhone = string.Empty;
            objDTO.WorkPhoneExt = string.Empty;
            objDTO.CellPhone = string.Empty;
            objDTO.EmergencyPhone = string.Empty;
            objDTO.EmailAddress = string.Empty;
            objDTO.WorkEmailAddress = string.Empty;
            objDTO.Employer = string.Empty;

            objDTO.FirstNameNew = string.Empty;
            objDTO.MiddleNameNew = string.Empty;
            objDTO.LastNameNew = string.Empty;
            objDTO.HomePhoneNew = string.Empty;
            objDTO.HomePhoneUnlistedNew = false;
            objDTO.WorkPhoneNew = string.Empty;
            objDTO.WorkPhoneExtNew = string.Empty;
            objDTO.CellPhoneNew = string.Empty;
            objDTO.EmergencyPhoneNew = string.Empty;
            objDTO.EmailAddressNew = string.Empty;
            objDTO.WorkEmailAddressNew = string.Empty;
            objDTO.EmployerNew = string.Empty;

            objDTO.PrimaryContactNew = false;
            objDTO.LivesWithNew = false;
            objDTO.EmergencyContactNew = false;
            objDTO.CallingSequence = string.Empty;
            objDTO.CallingSequenceNew = string.Empty;
            objDTO.IsGuardianNew = false;
            objDTO.CanPickUpNew = false;
            objDTO.HasCustodyNew = false;
            objDTO.RestrictedNew = false;
            // Takes the next sequence after the highest non-removed contact: with sequences 1 and
            // 2 active, the new contact gets 3. At least one non-removed contact must exist.
            objDTO.Sequence = PageData.OnlineRegistrationHouseholdParentContacts.Where(o => !(o.RemoveContact)).OrderByDescending(o => o.Sequence).FirstOrDefault().Sequence + 1;
            objDTO.RelationshipDescription = string.Empty;
            objDTO.RelationshipNew = "0";
            objDTO.Relationship = "0";
            objDTO.PrimaryWrittenLanguageNew = "0";
            objDTO.PrimaryWrittenLanguage = "0";
            objDTO.PrimarySpokenLanguageNew = "0";
            objDTO.PrimarySpokenLanguage = "0";
            objDTO.MaritalStatusNew = "0";
            objDTO.MaritalStatus = "0";
            // This label appears in the picker until the contact is saved.
            objDTO.FullDisplayName = "New Parent";


            // Lookup lists are reused from the first contact in the list, so it must exist.
            objDTO.RelationshipList = PageData.OnlineRegistrationHouseholdParentContacts.FirstOrDefault().RelationshipList;
            objDTO.MaritalStatusList = PageData.OnlineRegistrationHouseholdParentContacts.FirstOrDefault().MaritalStatusList;
            objDTO.LanguageSpokenList = PageData.OnlineRegistrationHouseholdParentContacts.FirstOrDefault().LanguageSpokenList;
            objDTO.LanguageWrittenList = PageData.OnlineRegistrationHouseholdParentContacts.FirstOrDefault().LanguageWrittenList;
            objDTO.EmergencySequenceEnabled = false;

            // Calling order choices are a blank entry with id "0" followed by 1 through 10.
            // IsValidData treats "0" as no sequence chosen.
            List<LookUpData> LU = new List<LookUpData>();
            LU.Add(new LookUpData { Id = "0", CodeDescription = " ", Code = " " });
            for (int i = 1; i <= 10; i++)
            {
                LU.Add(new LookUpData { Id = i.ToString(), CodeDescription = i.ToString(), Code = "" });
            }


            objDTO.CallingOrderList = LU;

            // Under V10, IsValidData and RemoveParent use NewAddMode to tell contacts added in
            // this session from those already on file.
            if (Globals.DistrictLogin.V10) objDTO.NewAddMode = true;


            objDTO.CanPickUp = false;
            objDTO.IsGuardian = false;
            objDTO.EmergencyContact = false;

            List<OnlineRegistrationHouseholdParentContactsDTO> ORHouseholdParents = PageData.OnlineRegistrationHouseholdParentContacts.ToList();
            ORHouseholdParents.Add(objDTO);

            if (Globals.DistrictLogin.V10)
            {
                // Reusing a removed unsaved contact keeps its earlier entries and leaves the
                // contact count unchanged.
                if (PageData.OnlineRegistrationHouseholdParentContacts.Where(o => o.RemoveContact == true && o.Id == 0).Any())
                {
                    objDTO = PageData.OnlineRegistrationHouseholdParentContacts.Where(o => o.RemoveContact == true && o.Id == 0).FirstOrDefault();//get the contact with removed contact property
                    objDTO.RemoveContact = false;

                }
                else
                {
                    // The list is replaced with a copy that has the new contact appended.
                    PageData.OnlineRegistrationHouseholdParentContacts = ORHouseholdParents;
                }
            }
            else
            {
                PageData.OnlineRegistrationHouseholdParentContacts = ORHouseholdParents;
            }


            //Data Item Picker
            var oldList = _DataItemPicker;
            // The picker gets an entry for whichever contact was added or brought back. Its Code
            // is that contact's PeopleId, for example "0" for a new contact.
            oldList.Add(new LookUpData { Code = objDTO.PeopleId.ToString(), CodeDescription = objDTO.FullDisplayName, Id = objDTO.Id.ToString(), Sequence = objDTO.Sequence });
            _DataItemPicker = oldList;
        }

        /// <summary>
        /// Soft-removes the first non-removed contact with that PeopleId and drops its picker
        /// entry.
        /// </summary>
        public void RemoveParent(string PeopleId)
        {
            var itemtoRemove = _pageData.OnlineRegistrationHouseholdParentContacts.Where(o => o.PeopleId.ToString() == PeopleId && !(o.RemoveContact)).FirstOrDefault();

            // The contact must exist; the flag makes the save treat it as removed.
            itemtoRemove.RemoveContact = true;

            if (Globals.DistrictLogin.V10)
            {
                // Under V10 in add-new mode, every contact added in this session is taken out of
                // PageData entirely, not just flagged, so no unsaved new contacts are sent.
                if (v10AddNewMode)
                {
                    var itemstoDelete = _pageData.OnlineRegistrationHouseholdParentContacts.Where(o => !(o.NewAddMode)).ToList();

                    _pageData.OnlineRegistrationHouseholdParentContacts = itemstoDelete;
                }

            }

            var oldList = _DataItemPicker;
            // Removes the first picker entry whose Code matches. With several new contacts sharing
            // "0", the first one listed is removed.
            var itemToRemove = DataItemPickerList.Where(o => o.Code == PeopleId).FirstOrDefault();
            oldList.Remove(itemToRemove);

            _DataItemPicker = oldList;

        }

        /// <summary>
        /// Answers whether a field is shown in an area, using Globals.FamilyDataFieldsList. A field
        /// with no configuration entry counts as hidden.
        /// </summary>
        public bool FieldIsVisible(string portalArea, string FieldName)
        {
            // For a new item, email, names and relationship are always shown, whatever the
            // configuration says.
            if (Globals.ORNewItem)
            {
                if ((FieldName == "Email Address") || (FieldName == "Last Name") || (FieldName == "First Name") || (FieldName=="Relationship"))
                {
                    return true;
                }
            }

            // V10 configuration names the email field "Email", so the name is mapped before
            // lookup.
            if (Globals.DistrictLogin.V10 && FieldName == "Email Address")
            {
                FieldName = "Email";
            }

            var item = Globals.FamilyDataFieldsList.Where(o => o.Area == portalArea && o.FieldName == FieldName).FirstOrDefault();

            if (item != null)
            {
                // Without V10, new family self-registration uses its own visibility setting.
                if (!Globals.DistrictLogin.V10 && Globals.User.NewFamilyRegistration)
                {
                    return item.VisibleSelfRegistration;
                }

                return item.Visible;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Written by PickerItemChanged and readable by the page.
        /// </summary>
        public int intLastSelectedItemIndex = 0;


        /// <summary>
        /// Raises PropertyChanged so the page can react. RemoveParent reads it under V10 to decide
        /// whether new contacts are cleared.
        /// </summary>
        public bool v10AddNewMode
        {
            get
            {
                return _v10AddNewMode;
            }
            set
            {
                _v10AddNewMode = value;
                OnPropertyChanged(nameof(v10AddNewMode));
            }
        }

    }
}
