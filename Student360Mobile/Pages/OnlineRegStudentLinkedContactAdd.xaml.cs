/*
 * A page for linking each student in a list to that student's emergency contacts, with a
 * relationship for each link, and then saving those links. The constructor keeps the list passed
 * in, and OnAppearing binds it to the view model. The save button runs IsValid, sends the list to
 * the SIS service and then calls RedirectBack. The back button asks for confirmation and calls
 * RedirectBack without saving. RedirectBack either closes the modal with a refresh message or uses
 * Globals.NavigationCode to choose the next page and push it through RedirectToNextPrevious.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acr.UserDialogs;
using Student360Mobile.Models;
using Student360Mobile.Pages;
using Student360Mobile.Resx;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OnlineRegStudentLinkedContactAdd : ContentPage
    {
        /// <summary>
        /// Holds the caller's list of students; the save sends this field, not the view model's
        /// collection.
        /// </summary>
        private List<OnlineRegistrationLinkStudentToContactDTO> data;

        public OnlineRegStudentLinkedContactAdd(List<OnlineRegistrationLinkStudentToContactDTO> _data)
        {
            InitializeComponent();
            data = _data;

            SaveMaterialIcon.Text = "\uE5CA";
            BackMaterialIcon.Text = "\uE5C4";
            FormTitleLabel.Text = "Associate Student with Existing Data";
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            UserDialogs.Instance.ShowLoading();
            // Builds a new observable collection from the items in data, so the bindings show and
            // edit those same items that the save later sends.
            vm.PageData = new System.Collections.ObjectModel.ObservableCollection<Models.OnlineRegistrationLinkStudentToContactDTO>(data);
            UserDialogs.Instance.HideLoading();
        }

        private async void SaveFormClicked(object sender, EventArgs e)
        {
            // Nothing is saved or navigated when validation fails or the user cancels the warning.
            if (await IsValid())
            {
                UserDialogs.Instance.ShowLoading();
                await Globals.SisService.SaveNewStudentLinkedContacts(data);
                UserDialogs.Instance.HideLoading();
                RedirectBack();
            }
        }

        private async void RedirectBack()
        {
            // For code 90 the page returns to whatever opened it, so other pages can reload on the
            // message; any other code moves on through the navigation-code lookup.
            if (Globals.NavigationCode == 90)
            {
                MessagingCenter.Send(this, "REFRESHDATA");
                Navigation.PopModalAsync();
            }
            else
            {
                // Code 99 maps to an empty name, which falls into the default case of
                // RedirectToNextPrevious and opens the data form list.
                string className = (Globals.NavigationCode == 99) ? string.Empty : Utilities.OnlineRegistrationNavigate(Globals.NavigationCode);
                await RedirectToNextPrevious(className);
            }
        }

        private async void BackButton_Tapped(object sender, EventArgs e)
        {
            var conf = await DisplayAlert("Back", "All the Unsaved Changes will be lost. Are you sure want to proceed ?", "Yes", "No");
            if (conf)
            {
                RedirectBack();
            }
        }

        /// <summary>
        /// Two checks run over every student. A selected contact without a relationship sets an
        /// error and fails validation. A student with no selected contact only adds a warning line.
        /// For example, if A has a selected contact with RelationshipId 0 and B has none, the error
        /// is shown and B's warning is not shown. With no error, the warning's Continue returns
        /// true and Cancel returns false.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> IsValid()
        {
            bool isValid = true;
            string reqMsg = "";
            string warnMsg = "";
            foreach (var item in data)
            {
                //if any student has selected associate with any emergency contct and relationship is not selected then show error message.
                if (item.OnlineRegistrationLinkedStudentToEmergencyContact.Where(o => o.Selected && o.RelationshipId == 0).Any())
                {
                    reqMsg = AppResources.LinkStudentReqMessage;
                    isValid = false;
                }
                //if any student does not have associate or not associate with any emergency contact, then send warning msg.
                if (!item.OnlineRegistrationLinkedStudentToEmergencyContact.Where(o => o.Selected).Any())
                {
                    // Each unlinked student adds a line, so the warning lists every such student.
                    warnMsg += "\n" + item.StudentName;
                }
            }
            if (!String.IsNullOrEmpty(reqMsg))
            {
                await DisplayAlert(AppResources.Error, reqMsg, "OK");
            }
            else if (!String.IsNullOrEmpty(warnMsg) && isValid)
            {
                if (!await DisplayAlert(AppResources.Warning, AppResources.NoEmergencyAssociatedMessage + "\n\n" + warnMsg, "Continue", "Cancel"))
                    isValid = false;
            }
            return isValid;
        }

        public async System.Threading.Tasks.Task RedirectToNextPrevious(string className, bool IgnoreRedirectToList = false)
        {
            // Each known page name opens that page as a modal. The name "health/medical" does
            // nothing.
            switch (className)
            {
                case "OnlineRegHouseholdParentUpdate":
                    await Navigation.PushModalAsync(new OnlineRegHouseholdParentUpdate());
                    break;
                case "OnlineRegHouseholdAddressUpdate":
                    await Navigation.PushModalAsync(new OnlineRegHouseholdAddressUpdate());
                    break;
                case "OnlineRegStudentInfoUpdate":
                    await Navigation.PushModalAsync(new OnlineRegStudentInfoUpdate());
                    break;
                case "OnlineRegEmergencyContactUpdate":
                    await Navigation.PushModalAsync(new OnlineRegEmergencyContactUpdate());
                    break;
                case "OnlineRegNonResidentParentUpdate":
                    await Navigation.PushModalAsync(new OnlineRegNonResidentParentUpdate());
                    break;
                case "OnlineRegCustomForm":
                    await Navigation.PushModalAsync(new OnlineRegCustomForm());
                    break;
                case "health/medical":
                    break;
                default:
                    // Unless the caller asks to skip it, an unknown or empty name resets the
                    // navigation code to 1 and opens the data form list.
                    if (!IgnoreRedirectToList)
                    {
                        Globals.NavigationCode = 1;
                        await Navigation.PushModalAsync(new OnlineRegDataFormList());
                    }
                    break;
            }
        }
    }
}
