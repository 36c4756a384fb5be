/*
 * Backs the parent step of family registration by binding the shared Globals.FamilyRegistration
 * record through a one-item formData collection. GetData must run first, since IsValidAsync reads
 * the first record of formData. IsValidAsync checks that record, reports problems in one alert,
 * and on success copies the selected marital-status and relationship Ids into the record's stored
 * codes.
 */
using Plugin.Settings;
using Student360Mobile.Models;
using Student360Mobile.Resx;
using Student360Mobile.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Student360Mobile.ViewModels
{
    class RegisterFamilyParentViewModel : INotifyPropertyChanged
    {
        readonly PageService _pageService;
        ObservableCollection<FamilyRegistrationDTO> _pageData
        {
            get;
            set;
        }
        public ObservableCollection<FamilyRegistrationDTO> formData
        {
            get
            {
                return _pageData;
            }
            set
            {
                _pageData = value;
                OnPropertyChanged(nameof(formData));
            }
        }



        public RegisterFamilyParentViewModel()
        {
            _pageService = new PageService();
        }

        /// <summary>
        /// Puts the global record itself, not a copy, into the collection, so edits on the page
        /// change Globals.FamilyRegistration directly.
        /// </summary>
        public void GetData()
        {
            formData = new ObservableCollection<FamilyRegistrationDTO>();
            formData.Add(Globals.FamilyRegistration);
        }
        /// <summary>
        /// Field checks run only for a record whose Id is above zero; a record with Id zero or
        /// below skips straight to copying the selected Ids and returns true.
        /// </summary>
        public async Task<bool> IsValidAsync()
        {
            var CurrentData = formData.FirstOrDefault();
            bool IsValid = true;
            var Message = "";
            if(CurrentData.Id > 0)
            {
                List<string> messageCollection = new List<string>();
                if (string.IsNullOrEmpty(CurrentData.FirstName))
                {
                    messageCollection.Add(AppResources.FirstName);
                }

                if (string.IsNullOrEmpty(CurrentData.LastName))
                {
                    messageCollection.Add(AppResources.LastName);
                }

                if (string.IsNullOrEmpty(CurrentData.Email))
                {
                    messageCollection.Add(AppResources.Email);
                }



                // Relationship counts as missing when no item is selected or its description is
                // blank after trimming.
                if (CurrentData.RelationshipItem == null || CurrentData.RelationshipItem.CodeDescription.Trim() == "")
                {
                    messageCollection.Add(AppResources.Relationship);
                }

                if (messageCollection.Any())
                {
                    IsValid = false;
                    Message = AppResources.Required + "\n\n";
                    foreach (var item in messageCollection)
                    {
                        Message += "\t" + item;
                    }
                }


                // A new list gathers format errors separately, so the alert shows required fields
                // first and badly formatted fields second, each item preceded by a tab.
                messageCollection = new List<string>();
                if (!Utilities.EmailValidation(CurrentData.Email))
                {
                    messageCollection.Add(AppResources.Email);
                }

                if (!Utilities.EmailValidation(CurrentData.WorkEmailAddress))
                {
                    messageCollection.Add(AppResources.EmailWork);
                }

                if (!Utilities.PhoneValidation(CurrentData.WorkPhone))
                {
                    messageCollection.Add(AppResources.WorkPhone);
                }

                if (!Utilities.PhoneValidation(CurrentData.CellPhone))
                {
                    messageCollection.Add(AppResources.CellPhone);
                }


                if (messageCollection.Any())
                {
                    IsValid = false;
                    Message += "\n\nField are not in Correct Format:\n\n";
                    foreach (var item in messageCollection)
                    {
                        Message += "\t" + item;
                    }
                }

                // Both kinds of problem are combined into a single alert, which is awaited before
                // returning false.
                if (!IsValid)
                {
                    await _pageService.DisplayAlert(AppResources.Error, Message, "OK");
                }
            }


            // Copies the selected Ids into the stored codes only when validation passed and an Id
            // exists; otherwise the record's earlier MaritalStatus and ParentType values are left
            // unchanged.
            if (IsValid && CurrentData.MaritalStatusItem != null && !string.IsNullOrEmpty(CurrentData.MaritalStatusItem.Id))
            {
                CurrentData.MaritalStatus = CurrentData.MaritalStatusItem.Id;
            }

            if (IsValid && CurrentData.RelationshipItem != null && !string.IsNullOrEmpty(CurrentData.RelationshipItem.Id))
            {
                CurrentData.ParentType = CurrentData.RelationshipItem.Id;
            }


            return IsValid;
        }
        public event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName]  string propertyName = "") => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
