/*
 * Modal page for editing one non-resident parent entry of an online registration, working on the
 * DTO it is handed. The constructor keeps that DTO and marks the required labels, and OnAppearing
 * binds it to the form. The back button is the only exit path in the code. It checks required
 * fields when anything has been entered, then checks the email and phone entries. It flags
 * failures in red with an alert and leaves the page open; on success it may announce the update
 * through MessagingCenter and closes the modal. Entry and picker change handlers set IsDirty only
 * after the first appearance.
 */
using System;
using Student360Mobile.Models;
using Student360Mobile.Resx;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OnlineRegNonResidentParentDetailUpdate : ContentPage
    {
        bool IsDirty;
        public OnlineRegistrationNonResidentParentListDTO PageData { get; set; }
        /// <summary>
        /// Stays true until OnAppearing has run once, so change events fired while the form first
        /// fills do not set IsDirty.
        /// </summary>
        bool InitialLoad = true;

        #region Constructor

        public OnlineRegNonResidentParentDetailUpdate(string PageTitle, OnlineRegistrationNonResidentParentListDTO _PageData)
        {
            InitializeComponent();

            this.Title = PageTitle;

            PageData = _PageData;

            // The trailing asterisk marks the three fields that the back handler requires once any
            // data exists.
            FirstNameLabel.Text = AppResources.FirstName + " *";
            LastNameLabel.Text = AppResources.LastName + " *";
            RelationshipLabel.Text = AppResources.Relationship + " *";
        }
        #endregion

        protected override void OnAppearing()
        {
            base.OnAppearing();

            UserDialogs.Instance.ShowLoading();

            // The DTO is bound again on each appearance; the back handler reads and colours the
            // DTO's New properties rather than the controls, apart from the email and phone
            // checks.
            ContainerStack.BindingContext = PageData;

            UserDialogs.Instance.HideLoading();


            InitialLoad = false;

        }

        #region Toolbar Events
        protected async void ToolbarBackButton_Clicked(object sender, EventArgs e)
        {
            bool IsValid = true;
            string FieldName = "";
            bool AllEmpty = true;
            bool HasEnteredData = false;

            // A RelationshipNew of "0" is treated as no relationship chosen, so any other value
            // counts as entered data.
            if (!string.IsNullOrEmpty(PageData.FirstNameNew)
              || !string.IsNullOrEmpty(PageData.LastNameNew)
              || PageData.RelationshipNew != "0")
            {
                HasEnteredData = true;
            }

            // Only these optional fields clear AllEmpty; a form holding just a name or
            // relationship still counts as all empty here.
            if (!string.IsNullOrEmpty(PageData.MiddleNameNew)
              || !string.IsNullOrEmpty(PageData.CellPhoneNew)
              || !string.IsNullOrEmpty(PageData.EmailAddressNew)
              || !string.IsNullOrEmpty(PageData.EmployerNew)
              || !string.IsNullOrEmpty(PageData.WorkEmailAddressNew)
              || !string.IsNullOrEmpty(PageData.WorkPhoneNew)
             )
            {
                HasEnteredData = true;
                AllEmpty = false;
            }

            // Required fields are enforced only when something was entered, so a completely blank
            // parent passes this step.
            if (HasEnteredData)
            {
                if (string.IsNullOrEmpty(PageData.FirstNameNew))
                {
                    PageData.FirstNameNewBGColor = IxroliaColors.IxroliaRed;
                    IsValid = false;
                }
                if (string.IsNullOrEmpty(PageData.LastNameNew))
                {
                    PageData.LastNameNewBGColor = IxroliaColors.IxroliaRed;
                    IsValid = false;
                }
                if (PageData.RelationshipNew == "0")
                {
                    PageData.RelationshipNewBGColor = IxroliaColors.IxroliaRed;
                    IsValid = false;
                }

                if (!IsValid)
                {
                    await DisplayAlert(AppResources.Error, AppResources.RequiredRedField, "OK");
                }
            }

            if (IsValid)
            {
                // Extra validation because multiline Entrys done support keyboard types
                AllEmpty = false;
                // These checks read the Entry controls' Text directly. FieldName gathers one
                // newline-prefixed label per failure, so a bad work email and a bad cell phone
                // give two extra lines in the alert.
                if (!Utilities.EmailValidation(EmailWork.Text))
                {
                    PageData.WorkEmailAddressNewBGColor = IxroliaColors.IxroliaRed;
                    IsValid = false;
                    FieldName += "\n" + AppResources.EmailWork;
                }
                if (!Utilities.EmailValidation(Email.Text))
                {
                    PageData.EmailAddressNewBGColor = IxroliaColors.IxroliaRed;
                    IsValid = false;
                    FieldName += "\n" + AppResources.EmailAddress;
                }
                if (!Utilities.PhoneValidation(WorkPhone.Text))
                {
                    PageData.WorkPhoneNewBGColor = IxroliaColors.IxroliaRed;
                    IsValid = false;
                    FieldName += "\n" + AppResources.WorkPhone;
                }
                if (!Utilities.PhoneValidation(CellPhone.Text))
                {
                    PageData.CellPhoneNewBGColor = IxroliaColors.IxroliaRed;
                    IsValid = false;
                    FieldName += "\n" + AppResources.CellPhone;
                }
                if (!IsValid)
                {
                    await DisplayAlert(AppResources.Error, AppResources.IncorrectInput + FieldName, "OK");
                }

            }

            if (IsValid)
            {
                if (!string.IsNullOrEmpty(PageData.FirstNameNew))
                {
                    // When a first name is present, a PeopleId of 0 becomes -1, which falls under
                    // the non-positive test below.
                    if (PageData.PeopleId == 0)
                    {
                        PageData.PeopleId = -1;
                    }
                }
                // The update message is sent only when AllEmpty is false and PeopleId is zero or
                // negative; records with a positive id close without it.
                if (!AllEmpty && PageData.PeopleId <= 0)
                {
                    MessagingCenter.Send(this, "ParentsDetailUpdated");
                }
                // The modal closes only on this valid path; any failure above keeps the user on
                // the page with the red fields shown.
                await Navigation.PopModalAsync();
            }
        }
        protected void ToolbarSaveButton_Clicked(object sender, EventArgs e)
        {

        }
        #endregion

        #region FormEvents

        private void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            Utilities.DebugTrace("Picker_SelectedIndexChanged");
            try
            {
                // Changes raised before the first OnAppearing completes are ignored.
                if (!InitialLoad)
                {
                    IsDirty = true;
                }
            }
            catch (Exception)
            {
            }
        }


        private void Entry_TextChange(object sender, EventArgs e)
        {
            Utilities.DebugTrace("Entry_TextChange");
            try
            {
                if (!InitialLoad)
                {
                    IsDirty = true;
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

    }
}
