/*
 * View model behind the nonresident-parent step of online registration. GetData loads every
 * nonresident household from Globals.SisService into PageData, lists each active one as a numbered
 * picker entry, and puts one household into formData for display. GetData must run first, because
 * the other methods read PageData and formData without checking for empty lists. New households
 * come from AddNewNonResidentParent with negative ids drawn from Globals.TempID. Removal only sets
 * RemoveContact, so removed households stay in PageData. SaveData sends the whole PageData back,
 * but only when IsDirty is set, no load or save is running and the packet status is false.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Student360Mobile.Models;
using Student360Mobile.Resx;
using Student360Mobile.Services;
using Xamarin.Forms;

namespace Student360Mobile.ViewModels
{
    /// <summary>
    /// Raises PropertyChanged only for formData, PageData and DataItemPickerList; IsDirty,
    /// LinkScreenId and changes inside the collections notify nothing through this event.
    /// </summary>
    internal class OnlineRegNonResidentParentViewModel : INotifyPropertyChanged
    {
        private readonly PageService _pageService;

        /// <summary>
        /// The Code of each entry holds a household's AlternateParentId as text, which is the key
        /// RemoveNonResidentParent and PickerItemChanged match on.
        /// </summary>
        private ObservableCollection<LookUpData> _DataItemPicker;
        /// <summary>
        /// Holds the household on display; GetData seeds it with one item and PickerItemChanged
        /// clears it before adding the next.
        /// </summary>
        private ObservableCollection<OnlineRegistrationNonResidentParentDetailDTO> _formData;

        public ICommand OpenParent1Form { get; private set; }
        public ICommand OpenParent2Form { get; private set; }
        private OnlineRegistrationNonResidentParentsDTO _pageData;
        private int _LinkScreenId;
        /// <summary>
        /// Set during loading and saving so that SaveData skips a second save that starts before
        /// the first one finishes.
        /// </summary>
        private bool IsBusy;
        /// <summary>
        /// Cleared by a load and by a successful save; set through IsDirty or by
        /// AddNewNonResidentParent.
        /// </summary>
        private bool _IsDirty;

        /// <summary>
        /// Stays true until the service call in GetData returns, so a load that throws is retried
        /// on the next GetData call.
        /// </summary>
        bool initilLoad = true;

        #region Constructor

        /// <summary>
        /// Starts with empty data and picker collections, so bindings see non-null lists before
        /// GetData has run.
        /// </summary>
        public OnlineRegNonResidentParentViewModel()
        {
            _pageService = new PageService();
            _pageData = new OnlineRegistrationNonResidentParentsDTO();
            DataItemPickerList = new ObservableCollection<LookUpData>();
            _pageData.OnlineRegistrationNonResidentParentDetail = new List<OnlineRegistrationNonResidentParentDetailDTO>();
            _formData = new ObservableCollection<OnlineRegistrationNonResidentParentDetailDTO>();
            _IsDirty = false;
        }

        public async Task GetData()
        {

            // Later calls do nothing while PageData is set, which keeps unsaved edits when the
            // page is shown again.
            if ((initilLoad) || PageData == null)
            {
                IsBusy = true;
                _pageService.ShowLoading();
                try
                {
                    _IsDirty = false;
                    PageData = await Globals.SisService.GetOnlineRegistrationNonResidentParents(LinkScreenId);
                    initilLoad = false;

                    //Load up the picker 
                    int i = 1;
                    // Households flagged RemoveContact are skipped and i counts only active ones.
                    // For example, with three households where the second is removed, the labels
                    // are "Nonresident Household 1" and "Nonresident Household 2".
                    foreach (OnlineRegistrationNonResidentParentDetailDTO gifted in PageData.OnlineRegistrationNonResidentParentDetail.Where(o => o.RemoveContact == false))
                    {
                        _DataItemPicker.Add(new LookUpData()
                        {
                            Code = gifted.AlternateParentId.ToString(),
                            CodeDescription = "Nonresident Household " + i,
                            Id = gifted.Id.ToString(),
                            Sequence = i
                        });
                        i++;
                        // Only the first active household becomes the displayed form.
                        if (formData.Count == 0)
                        {
                            formData.Add(gifted);
                        }

                    }
                }
                finally
                {
                    // Runs even when the service call throws; the exception still reaches the
                    // caller after the spinner is hidden.
                    _pageService.HideLoading();
                    IsBusy = false;
                }
            }
        }

        /// <summary>
        /// Checks every household whose AlternateParentId text equals the argument, marks bad
        /// fields red and shows one alert per failing household. IsValid is not reset between
        /// matches, so a failure on one household also counts against any later match.
        /// </summary>
        public async Task<bool> IsValidData(string AlternateParentId)
        {
            bool IsValid = true;

            //PAGE VALIDATION
            foreach (OnlineRegistrationNonResidentParentDetailDTO form in PageData.OnlineRegistrationNonResidentParentDetail.Where(o => o.AlternateParentId.ToString() == AlternateParentId))
            {
                string reqdFields = string.Empty;

                // An empty phone passes; only a non-empty value rejected by
                // Utilities.PhoneValidation is flagged. Either bad phone appends the same
                // HomePhone label to the message.
                if (!string.IsNullOrEmpty(form.HomePhone1New) && !Utilities.PhoneValidation(form.HomePhone1New))
                {
                    IsValid = false;
                    form.HomePhone1NewBGColor = IxroliaColors.IxroliaRed;
                    reqdFields = reqdFields + "\n" + AppResources.HomePhone;
                }

                if (!string.IsNullOrEmpty(form.HomePhone2New) && !Utilities.PhoneValidation(form.HomePhone2New))
                {
                    IsValid = false;
                    form.HomePhone2NewBGColor = IxroliaColors.IxroliaRed;
                    reqdFields = reqdFields + "\n" + AppResources.HomePhone;
                }

                if (!IsValid)
                {
                    await _pageService.DisplayAlert(AppResources.Error, AppResources.IncorrectInput + reqdFields, "OK");
                }
                else if ( form.AlternateParentId <= 0)
                {
                    // Runs only when the phones passed and AlternateParentId is zero or below, as
                    // it is for households made by AddNewNonResidentParent. The first parent slot
                    // needs a first name, a last name and a relationship other than the "0"
                    // placeholder.
                    if (string.IsNullOrEmpty(form.OnlineRegistrationNonResidentParentList.FirstOrDefault().FirstNameNew.ToString()))
                    {
                        IsValid = false;
                    }
                    if (string.IsNullOrEmpty(form.OnlineRegistrationNonResidentParentList.FirstOrDefault().LastNameNew.ToString()))
                    {
                        IsValid = false;
                    }
                    if (form.OnlineRegistrationNonResidentParentList.FirstOrDefault().RelationshipNew == "0")
                    {
                        IsValid = false;
                    }
                    if (!IsValid)
                    {
                        await _pageService.DisplayAlert(AppResources.Error, "Parent 1 details can't be blank! ", "OK");
                    }
                    else if (Globals.ORUserPackets.Status == false)
                    {
                        // Only while the packet status is false must a new household have at least
                        // one associated student.
                        if (form.AssociatedStudentNew == null || form.AssociatedStudentNew.Count == 0)
                        {
                            IsValid = false;
                            await _pageService.DisplayAlert(AppResources.Error, "Required - " + AppResources.StudentAssociatedWithHousehold, "OK");
                        }
                    }
                }
            }
            return IsValid;
        }
        /// <summary>
        /// Shows the loading indicator every time. When IsDirty is false, a save is running, or the
        /// packet status is true, it returns without calling the service.
        /// </summary>
        public async Task SaveData(bool MarkCompleted)
        {
            _pageService.ShowLoading();

            try
            {
                if (_IsDirty && !IsBusy)
                {
                    if (Globals.ORUserPackets.Status == false)
                    {
                        IsBusy = true;
                        try
                        {
                            // MarkCompleted travels to the server as PageData.Status.
                            PageData.Status = MarkCompleted;
                            await Globals.SisService.SaveOnlineRegistrationNonResidentParent(PageData);
                            // Reached only after the service call returns; if it throws, IsDirty
                            // stays true so a later call sends the data again.
                            _IsDirty = false;
                        }
                        finally
                        {
                            IsBusy = false;
                        }
                    }
                }
            }
            finally
            {
                _pageService.HideLoading();
            }
        }

        /// <summary>
        /// Marks the matching household with RemoveContact instead of deleting it, so it is still
        /// sent on save, and removes its picker entry. The remaining entries keep their Sequence
        /// and labels.
        /// </summary>
        public void RemoveNonResidentParent(string AlternateParentId)
        {
            _pageData.OnlineRegistrationNonResidentParentDetail.Where((OnlineRegistrationNonResidentParentDetailDTO o) => o.AlternateParentId.ToString() == AlternateParentId).FirstOrDefault().RemoveContact = true;
            // Refers to the same instance as _DataItemPicker, so the removal changes the bound
            // list in place and no PropertyChanged is raised.
            ObservableCollection<LookUpData> collection = _DataItemPicker;
            LookUpData toRemove = _DataItemPicker.Where((o) => o.Code == AlternateParentId).FirstOrDefault();
            collection.Remove(toRemove);
            _DataItemPicker = collection;
        }


        /// <summary>
        /// Builds the "Last, First" headings from the first and last parent slots of the displayed
        /// household. An empty last name is followed by two spaces instead of ", ": "" + "  " +
        /// "Ann" gives "  Ann". When both names are empty the heading is all whitespace and falls
        /// back to the "Add Parent" text. With a one-slot list, both headings come from the same
        /// parent.
        /// </summary>
        public void RefreshParentNames()
        {
            //Refresh the name headings
            formData.FirstOrDefault().Parent1Name = formData.FirstOrDefault().OnlineRegistrationNonResidentParentList.FirstOrDefault().LastNameNew +
                                                       (string.IsNullOrEmpty(formData.FirstOrDefault().OnlineRegistrationNonResidentParentList.FirstOrDefault().LastNameNew) ? "  " : ", ") +
                                                       formData.FirstOrDefault().OnlineRegistrationNonResidentParentList.FirstOrDefault().FirstNameNew;
            formData.FirstOrDefault().Parent2Name = formData.FirstOrDefault().OnlineRegistrationNonResidentParentList.LastOrDefault().LastNameNew +
                                                    (string.IsNullOrEmpty(formData.FirstOrDefault().OnlineRegistrationNonResidentParentList.LastOrDefault().LastNameNew) ? "  " : ", ") +
                                                       formData.FirstOrDefault().OnlineRegistrationNonResidentParentList.LastOrDefault().FirstNameNew;
            if (string.IsNullOrWhiteSpace(formData.FirstOrDefault().Parent1Name))
            {
                formData.FirstOrDefault().Parent1Name = "Add Parent 1";
            }
            if (string.IsNullOrWhiteSpace(formData.FirstOrDefault().Parent2Name))
            {
                formData.FirstOrDefault().Parent2Name = "Add Parent 2";
            }
        }

        /// <summary>
        /// Appends a blank household with two empty parent slots to PageData and to the picker, and
        /// always returns true. It does not change formData, so showing the household needs a
        /// separate PickerItemChanged call.
        /// </summary>
        public async Task<bool> AddNewNonResidentParent()
        {
            //Creating a new NR HH
            OnlineRegistrationNonResidentParentDetailDTO newNonResParent = new OnlineRegistrationNonResidentParentDetailDTO();
            // The counter is decremented before each use and is shared by households and parent
            // people, so every new object gets a distinct id. Starting from 0, the household gets
            // -1 and its parents get -2 and -3.
            Globals.TempID -= 1;
            IsDirty = true;
            newNonResParent.AlternateParentId = Globals.TempID;
            newNonResParent.Id = 0;
            newNonResParent.ProperMailingName = "New NonResident Parent";
            newNonResParent.Address = string.Empty;
            newNonResParent.AddressLine1 = string.Empty;
            newNonResParent.AddressLine1New = string.Empty;
            newNonResParent.AddressLine2 = string.Empty;
            newNonResParent.AddressLine2New = string.Empty;
            newNonResParent.AddressLine3 = string.Empty;
            newNonResParent.AddressLine3New = string.Empty;
            newNonResParent.AssociatedStudent = new List<int>();
            newNonResParent.AssociatedStudentNew = new List<int>();
            newNonResParent.City = string.Empty;
            newNonResParent.CityNew = string.Empty;
            newNonResParent.HomePhone1 = string.Empty;
            newNonResParent.HomePhone1New = string.Empty;
            newNonResParent.HomePhone2 = string.Empty;
            newNonResParent.HomePhone2New = string.Empty;
            newNonResParent.RemoveContact = false;
            newNonResParent.State = string.Empty;
            newNonResParent.StateNew = string.Empty;
            newNonResParent.Zip = string.Empty;
            newNonResParent.ZipNew = string.Empty;
            newNonResParent.SendMailingsInSpanish = false;
            newNonResParent.SendMailingsInSpanishNew = false;
            newNonResParent.RequestMailings = false;
            newNonResParent.RequestMailingsNew = false;

            //Parent Information
            List<LookUpData> RelationshipList = new List<LookUpData>();
            List<OnlineRegistrationNonResidentParentListDTO> _OnlineRegistrationNonResidentParentListTemp = new List<OnlineRegistrationNonResidentParentListDTO>();
            for (int intParentNo = 1; intParentNo <= 2; intParentNo++)
            {
                // The relationship lookup is fetched from the service only when there are no
                // households at all. Otherwise it is copied from the first parent of the first
                // household. It is loaded once and the same list instance is given to both slots.
                if (PageData.OnlineRegistrationNonResidentParentDetail.Count() == 0 && RelationshipList.Count() == 0)
                {
                    RelationshipList = await Globals.SisService.GetRelationshipLookup(string.Empty, true);
                }
                else if (RelationshipList.Count() == 0)
                {
                    RelationshipList = PageData.OnlineRegistrationNonResidentParentDetail.FirstOrDefault().OnlineRegistrationNonResidentParentList.FirstOrDefault().RelationshipList;
                }
                OnlineRegistrationNonResidentParentListDTO _OnlineRegistrationNonResidentParent = new OnlineRegistrationNonResidentParentListDTO();
                _OnlineRegistrationNonResidentParent.CellPhone = string.Empty;
                _OnlineRegistrationNonResidentParent.CellPhoneNew = string.Empty;
                _OnlineRegistrationNonResidentParent.EmailAddress = string.Empty;
                _OnlineRegistrationNonResidentParent.EmailAddressNew = string.Empty;
                _OnlineRegistrationNonResidentParent.Employer = string.Empty;
                _OnlineRegistrationNonResidentParent.EmployerNew = string.Empty;
                _OnlineRegistrationNonResidentParent.FirstName = string.Empty;
                _OnlineRegistrationNonResidentParent.FirstNameNew = string.Empty;
                _OnlineRegistrationNonResidentParent.Id = 0;
                _OnlineRegistrationNonResidentParent.LastName = string.Empty;
                _OnlineRegistrationNonResidentParent.LastNameNew = string.Empty;
                _OnlineRegistrationNonResidentParent.MiddleName = string.Empty;
                _OnlineRegistrationNonResidentParent.MiddleNameNew = string.Empty;

                Globals.TempID -= 1;
                _OnlineRegistrationNonResidentParent.PeopleId = Globals.TempID;
                // "0" is the placeholder that IsValidData rejects until a real relationship is
                // chosen.
                _OnlineRegistrationNonResidentParent.Relationship = "0";
                _OnlineRegistrationNonResidentParent.RelationshipNew = "0";
                _OnlineRegistrationNonResidentParent.RelationshipItem = RelationshipList.FirstOrDefault();
                _OnlineRegistrationNonResidentParent.RelationshipList = RelationshipList;
                _OnlineRegistrationNonResidentParent.WorkEmailAddress = string.Empty;
                _OnlineRegistrationNonResidentParent.WorkEmailAddressNew = string.Empty;
                _OnlineRegistrationNonResidentParent.WorkPhone = string.Empty;
                _OnlineRegistrationNonResidentParent.WorkPhoneNew = string.Empty;
                // The slots get Sequence 1 and 2, and RefreshParentNames reads them as the first
                // and last items of the list.
                _OnlineRegistrationNonResidentParent.Sequence = intParentNo;
                _OnlineRegistrationNonResidentParentListTemp.Add(_OnlineRegistrationNonResidentParent);
            }

            newNonResParent.Parent1Name = "Add Parent 1";
            newNonResParent.Parent2Name = "Add Parent 2";


            newNonResParent.OnlineRegistrationNonResidentParentList = _OnlineRegistrationNonResidentParentListTemp;

            // Update Observable Collection
            List<OnlineRegistrationNonResidentParentDetailDTO> collection = PageData.OnlineRegistrationNonResidentParentDetail.ToList();
            collection.Add(newNonResParent);
            PageData.OnlineRegistrationNonResidentParentDetail = collection;

            ObservableCollection<LookUpData> collection1 = _DataItemPicker;
            var _NextSeq = 0;
            if (_DataItemPicker.Count > 0)
            {
                // The next label is the highest Sequence plus one, not the count, so numbers never
                // repeat after removals. For example, with entries 1 and 3 left, the new one is
                // "Nonresident Household 4".
                _NextSeq = _DataItemPicker.OrderByDescending(o => o.Sequence).Select(o => o.Sequence).FirstOrDefault();
            }
            collection1.Add(new LookUpData() { Code = newNonResParent.AlternateParentId.ToString(), CodeDescription = "Nonresident Household " + (_NextSeq + 1), Id = newNonResParent.Id.ToString(), Sequence = _NextSeq + 1 });
            _DataItemPicker = collection1;
                        
            return true;
        }

        /// <summary>
        /// Swaps the displayed household for the one whose AlternateParentId text matches, after
        /// clearing the global ORDisableSelfFieldsOnForm flag.
        /// </summary>
        public void PickerItemChanged(string AlternateParentId)
        {
            Globals.ORDisableSelfFieldsOnForm = false;
            formData.Clear();
            OnlineRegistrationNonResidentParentDetailDTO _gifters = PageData.OnlineRegistrationNonResidentParentDetail.Where(o => o.AlternateParentId.ToString() == AlternateParentId).FirstOrDefault();
            formData.Add(_gifters);
        }
        public ObservableCollection<OnlineRegistrationNonResidentParentDetailDTO> formData
        {
            get { return _formData; }
            set { _formData = value; OnPropertyChanged("formData"); }
        }

        /// <summary>
        /// Counts within formData, which holds only the displayed household, so in these flows the
        /// result is 0 or 1.
        /// </summary>
        public int ActiveFormsCount()
        {
            return formData.Where(o => o.RemoveContact == false).Count();
        }

        #endregion

        #region Properites

        public OnlineRegistrationNonResidentParentsDTO PageData
        {
            get { return _pageData; }
            set { _pageData = value; OnPropertyChanged("PageData"); }
        }

        public ObservableCollection<LookUpData> DataItemPickerList
        {
            get { return _DataItemPicker; }
            set
            {
                _DataItemPicker = value;
                OnPropertyChanged("DataItemPickerList");
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Finds the configuration row by field name and an area built from the slot number. For
        /// example, ParentSequence "2" gives "Nonresident Parent 2 (Online Reg only)". A field with
        /// no row is hidden. The self-registration flag applies only when DistrictLogin.V10 is
        /// false and the user is doing a new family registration.
        /// </summary>
        public bool FieldIsVisible(string FieldName, string ParentSequence)
        {
            string portalArea = $"Nonresident Parent {ParentSequence} (Online Reg only)";
            FamilyDataFields _field = Globals.FamilyDataFieldsList.Where(o => o.Area == portalArea && o.FieldName == FieldName).FirstOrDefault();
            if (_field != null)
            {
                if (Globals.DistrictLogin.V10 == false && Globals.User.NewFamilyRegistration)
                {
                    return _field.VisibleSelfRegistration;
                }
                else
                {
                    return _field.Visible;
                }
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Passed to the service by GetData, so it must be set before the first load.
        /// </summary>
        public int LinkScreenId
        {
            get { return _LinkScreenId; }
            set { _LinkScreenId = value; }
        }
        /// <summary>
        /// Changing this raises no PropertyChanged, unlike PageData and formData.
        /// </summary>
        public bool IsDirty
        {
            get { return _IsDirty; }
            set
            {
                _IsDirty = value;
            }
        }
        #endregion

        #region INotifyPropertyChanged

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the caller's name when no name is given, but every caller here
        /// passes it explicitly.
        /// </summary>
        private void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        #endregion

    }
}
