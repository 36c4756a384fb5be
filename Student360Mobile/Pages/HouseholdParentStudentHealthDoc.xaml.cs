/*
 * Runs a modal page that edits or adds one doctor record for a named student. The page works on
 * the DTO it is given, then writes the result into the shared Globals.MedicalData tree. Field
 * visibility and editability come from Globals.FamilyDataFieldsList. Each time the page appears it
 * subscribes to the "NOTC" message and binds the DTO, after which user edits mark the page dirty
 * and turn changed fields orange. Save validates the entries and then either appends the record
 * with a temporary id or copies the entry texts onto the stored record; delete only flags the
 * stored record and closes the page.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Student360Mobile.Models;
using Student360Mobile.CustomControls;
using Student360Mobile.Services;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HouseholdParentStudentHealthDoc : ContentPage
    {
        /// <summary>
        /// Used as the key to find this student's entry in Globals.MedicalData during save and
        /// delete.
        /// </summary>
        private string studentName;
        /// <summary>
        /// While true, Entry_TextChange ignores events, so text set during binding does not mark
        /// the page dirty; bindDataToPage clears it.
        /// </summary>
        private bool InitialLoad = true;
        /// <summary>
        /// Set when the bound record already has DeleteRecord; SetControlsState then disables every
        /// visible field.
        /// </summary>
        private bool MarkedDeleted;
        private bool PageIsBusy;
        /// <summary>
        /// Set by any user edit and cleared only after a save that passes validation; the back
        /// button asks for confirmation while it is set.
        /// </summary>
        private bool IsDirty;

        /// <summary>
        /// Matched against the Area of each entry in Globals.FamilyDataFieldsList when looking up
        /// field configuration.
        /// </summary>
        private string FieldArea = "Health/Medical";
        /// <summary>
        /// Bound to ContainerStack; its DoctorInfoId identifies the stored record, and its original
        /// and New values are compared for colouring.
        /// </summary>
        private ParentPortalDataUpdateStudentDoctorsDTO pageData;

        public HouseholdParentStudentHealthDoc(string StudentName, ParentPortalDataUpdateStudentDoctorsDTO PageData)
        {
            InitializeComponent();
            pageData = PageData;
            studentName = StudentName;

            HeaderLine1.Text = Resx.AppResources.Doctors;

            HeaderLine2.Text = StudentName;
            NameLabel.Text = Resx.AppResources.Name + " *";

            // Delete is hidden only when the record has no new name and a non-positive id, so a
            // blank new record cannot be deleted.
            if (pageData.DoctorNameNew == "" && pageData.DoctorInfoId <= 0)
            {
                DeleteDoctor.IsVisible = false;
            }

            // At this point MarkedDeleted is still false; bindDataToPage calls SetControlsState
            // again if the record turns out to be flagged deleted.
            SetControlsState();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The subscription is removed in OnDisappearing, so the alert handler is not
            // registered twice when the page reappears.
            MessagingCenter
               .Subscribe<VelneVoService>(this, "NOTC", (VelneVoService sender) =>
               {
                   DisplayAlert(Resx.AppResources.NOTC, Resx.AppResources.NOTCMessage,
                       "OK");
                   return;
               });
            // Rebinds on every appearance, not only the first one.
            MakePage();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<VelneVoService>(this, "NOTC");
        }

        private void MakePage()
        {
            Acr.UserDialogs.UserDialogs.Instance.ShowLoading();
            bindDataToPage();
            Acr.UserDialogs.UserDialogs.Instance.HideLoading();
        }

        protected async void ToolbarBackButton_Clicked(object sender, EventArgs e)
        {
            // Unsaved edits need a Yes to leave; choosing No keeps the page open.
            if (IsDirty)
            {
                if (await DisplayAlert("Back", "All the Unsaved Changes will be lost. Are you sure want to proceed ?", "Yes", "No"))
                {
                    await Navigation.PopModalAsync();
                }
            }
            else
                await Navigation.PopModalAsync();
        }

        protected async void ToolbarSaveButton_Clicked(object sender, EventArgs e)
        {
            // A second tap while SaveData is awaited is ignored, because the flag is still true.
            if (!PageIsBusy)
            {
                PageIsBusy = true;
                await SaveData();
                PageIsBusy = false;
            }
        }

        private void bindDataToPage()
        {
            // Binding sets the entry texts and may raise text-change events; InitialLoad is still
            // true here, so those events are ignored.
            ContainerStack.BindingContext = pageData;

            // A record already flagged for deletion opens read-only.
            if (pageData.DeleteRecord)
            {
                MarkedDeleted = true;
                SetControlsState();
            }

            // Guid.Empty refreshes the colour of every shown field without setting IsDirty.
            ControlDataChanged(Guid.Empty);
            // From here on, every text change counts as a user edit.
            InitialLoad = false;
        }

        #region data

        private async Task SaveData()
        {
            if (await IsValidInput())
            {
                Acr.UserDialogs.UserDialogs.Instance.ShowLoading();

                // If no doctor in this student's list has pageData's DoctorInfoId, the record is
                // treated as new and appended; otherwise the stored record is updated in place.
                if (Globals.MedicalData.ParentPortalDataUpdateStudentsHealthMedical.Where(o => o.StudentName == studentName).FirstOrDefault().ParentPortalDataUpdateStudentDoctors.Where(o => o.DoctorInfoId == pageData.DoctorInfoId).Count() == 0)
                {
                    // Each new record takes the current counter and the counter drops by one, so
                    // two additions in a row get different ids.
                    pageData.DoctorInfoId = Globals.TempID;
                    Globals.TempID = Globals.TempID - 1;

                    // Sequence is the list size plus one; with three doctors stored, the new one
                    // gets 4.
                    pageData.Sequence = Globals.MedicalData.ParentPortalDataUpdateStudentsHealthMedical.Where(o => o.StudentName == studentName).FirstOrDefault().ParentPortalDataUpdateStudentDoctors.Count() + 1;

                    //Checking the Orange color icon
                    pageData.OrangeColor = true;

                    // The list is copied into a new List, extended, and assigned back, so the
                    // append works whatever collection type the property exposes.
                    var SDL = Globals.MedicalData.ParentPortalDataUpdateStudentsHealthMedical.Where(o => o.StudentName == studentName).FirstOrDefault().ParentPortalDataUpdateStudentDoctors.ToList();

                    SDL.Add(pageData);
                    Globals.MedicalData.ParentPortalDataUpdateStudentsHealthMedical.Where(o => o.StudentName == studentName).FirstOrDefault().ParentPortalDataUpdateStudentDoctors = SDL;
                }
                else
                {
                    // Copies the four entry texts onto the stored record found by id.
                    Globals.MedicalData.ParentPortalDataUpdateStudentsHealthMedical.Where(o => o.StudentName == studentName).FirstOrDefault().ParentPortalDataUpdateStudentDoctors.Where(o => o.DoctorInfoId == pageData.DoctorInfoId).FirstOrDefault().DoctorNameNew = DocName.Text;
                    Globals.MedicalData.ParentPortalDataUpdateStudentsHealthMedical.Where(o => o.StudentName == studentName).FirstOrDefault().ParentPortalDataUpdateStudentDoctors.Where(o => o.DoctorInfoId == pageData.DoctorInfoId).FirstOrDefault().EmailNew = DocEmail.Text;
                    Globals.MedicalData.ParentPortalDataUpdateStudentsHealthMedical.Where(o => o.StudentName == studentName).FirstOrDefault().ParentPortalDataUpdateStudentDoctors.Where(o => o.DoctorInfoId == pageData.DoctorInfoId).FirstOrDefault().PhoneNew = DocPhone.Text;
                    Globals.MedicalData.ParentPortalDataUpdateStudentsHealthMedical.Where(o => o.StudentName == studentName).FirstOrDefault().ParentPortalDataUpdateStudentDoctors.Where(o => o.DoctorInfoId == pageData.DoctorInfoId).FirstOrDefault().AddressNew = DocAddress.Text;

                    try
                    {
                        var temp = Globals.MedicalData.ParentPortalDataUpdateStudentsHealthMedical.Where(o => o.StudentName == studentName).FirstOrDefault().ParentPortalDataUpdateStudentDoctors.Where(o => o.DoctorInfoId == pageData.DoctorInfoId).FirstOrDefault();

                        // The orange flag is raised when any New value differs from its original;
                        // this code never lowers it.
                        if ((temp.DoctorName != temp.DoctorNameNew) || (temp.Email != temp.EmailNew) ||
                            (temp.Phone != temp.PhoneNew) || (temp.Address != temp.AddressNew))
                        {
                            temp.OrangeColor = true;
                        }

                    }
                    catch (Exception ex)
                    {
                        Utilities.DebugTrace(ex.Message);
                    }
                }

                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                // IsDirty is cleared only on a valid save; failed validation leaves it set. The
                // page stays open after saving.
                IsDirty = false;
            }
        }

        private async void DeleteStudentDoctor_Clicked(object sender, EventArgs e)
        {
            // Deletion only sets DeleteRecord on the stored record and leaves it in the list; the
            // modal then closes.
            if (await DisplayAlert("Delete", "Are you sure you want to Delete this record.", "Ok", "Cancel"))
            {
                Acr.UserDialogs.UserDialogs.Instance.ShowLoading();
                var temp = Globals.MedicalData.ParentPortalDataUpdateStudentsHealthMedical.Where(o => o.StudentName == studentName).FirstOrDefault().ParentPortalDataUpdateStudentDoctors.Where(o => o.DoctorInfoId == pageData.DoctorInfoId).FirstOrDefault();

                temp.DeleteRecord = true;
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                await Navigation.PopModalAsync();
            }
        }
        #endregion

        #region Controls Logic
        /// <summary>
        /// The sender's Id tells ControlDataChanged which single field to recolour.
        /// </summary>
        private void Entry_TextChange(object sender, EventArgs e)
        {
            try
            {
                if (!InitialLoad)
                    ControlDataChanged((sender as BaseEntry).Id);
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Validation runs in two stages: format checks on visible, enabled phone and email, then
        /// the required-name check only if those pass. Each failing entry turns red, and its text
        /// is added on a new line of the alert; with a bad phone "12" and a bad email "x", the
        /// message ends "\n12\nx".
        /// </summary>
        private async Task<bool> IsValidInput()
        {
            bool IsValid = true;
            string ErrorMessage = "";

            if (DocPhone.IsVisible && DocPhone.IsEnabled && !Utilities.PhoneValidation(DocPhone.Text))
            {
                IsValid = false;
                DocPhone.BackgroundColor = IxroliaColors.IxroliaRed;
                ErrorMessage = ErrorMessage + "\n" + DocPhone.Text;
            }
            if (DocEmail.IsVisible && DocEmail.IsEnabled && !Utilities.EmailValidation(DocEmail.Text))
            {
                IsValid = false;
                DocEmail.BackgroundColor = IxroliaColors.IxroliaRed;
                ErrorMessage = ErrorMessage + "\n" + DocEmail.Text;
            }

            if (!IsValid)
            {
                //Incorrect Format/Input Data with list of invalid field values
                await DisplayAlert(Resx.AppResources.Error, Resx.AppResources.IncorrectInput + ErrorMessage, "OK");
            }
            else
            {
                // Besides requiring a non-blank name, this refreshes the name colour from
                // pageData: transparent when the new name equals the original, orange when it
                // differs.
                if (DocName.IsVisible && DocName.Text.Trim().Length == 0)
                {
                    DocName.BackgroundColor = IxroliaColors.IxroliaRed;
                    IsValid = false;
                }
                else if (DocName.IsVisible && pageData.DoctorName == pageData.DoctorNameNew)
                {
                    DocName.BackgroundColor = Color.Transparent;
                }
                else if (DocName.IsVisible && pageData.DoctorName != pageData.DoctorNameNew)
                {
                    DocName.BackgroundColor = IxroliaColors.IxroliaOrange;
                }

                if (!IsValid)
                    await DisplayAlert(Resx.AppResources.Error, Resx.AppResources.RequiredRedField, "OK");
            }

            return IsValid;
        }


        /// <summary>
        /// Changing the background color of the control whose data was changed
        /// </summary>
        /// <param name="ControlId">Control Id to change the color</param>
        private void ControlDataChanged(Guid ControlId)
        {
            // Each field is handled only when ControlId is Guid.Empty or equals that field's Id,
            // so a single edit recolours just the edited field.
            try
            {
                //Keeping page dirty
                if (ControlId != Guid.Empty)
                    IsDirty = true;

                // A row height of 0 means SetControlsState collapsed the row, so that field is
                // skipped.
                if (rowName.Height.Value != 0)
                {
                    if (ControlId == Guid.Empty || ControlId == DocName.Id)
                    {
                        // Reset to transparent first, so a value edited back to its original loses
                        // the orange colour.
                        DocName.BackgroundColor = Color.Transparent;
                        if (pageData.DoctorName != pageData.DoctorNameNew)
                        {
                            DocName.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
                if (rowPhoneNo.Height.Value != 0)
                {
                    if (ControlId == Guid.Empty || ControlId == DocPhone.Id)
                    {
                        DocPhone.BackgroundColor = Color.Transparent;
                        if (pageData.Phone != pageData.PhoneNew)
                        {
                            DocPhone.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
                if (rowEmail.Height.Value != 0)
                {
                    if (ControlId == Guid.Empty || ControlId == DocEmail.Id)
                    {
                        DocEmail.BackgroundColor = Color.Transparent;
                        if (pageData.Email != pageData.EmailNew)
                        {
                            DocEmail.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
                if (rowAddress.Height.Value != 0)
                {
                    if (ControlId == Guid.Empty || ControlId == DocAddress.Id)
                    {
                        DocAddress.BackgroundColor = Color.Transparent;
                        if (pageData.Address != pageData.AddressNew)
                        {
                            DocAddress.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Handles four fields by the same rule. When a configuration entry exists, it sets
        /// visibility of the entry and its label and the editability of the entry, and a deleted
        /// record disables any visible field. When no entry exists and the control is already
        /// hidden, the row collapses to zero height, which ControlDataChanged later tests. A
        /// configured but invisible field keeps its row height.
        /// </summary>
        private void SetControlsState()
        {

            // The first entry matching both area and field name wins; FieldName must match
            // exactly.
            var temp = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "Doctor Name").FirstOrDefault();
            //Setting the Name visibility and state
            if (null != temp)
            {
                DocName.IsVisible = temp.Visible;
                NameLabel.IsVisible = temp.Visible;
                DocName.IsEnabled = temp.Editable;

                if (MarkedDeleted && temp.Visible)
                    DocName.IsEnabled = false;
            }
            else if (!DocName.IsVisible)
            {
                rowName.Height = new GridLength(0);
            }

            // Same rule as the name field, applied to the phone entry and its row.
            temp = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "Doctor Phone").FirstOrDefault();
            //Setting the Telephone visibility and state
            if (null != temp)
            {
                DocPhone.IsVisible = temp.Visible;
                PhoneNoLabel.IsVisible = temp.Visible;
                DocPhone.IsEnabled = temp.Editable;

                if (MarkedDeleted && temp.Visible)
                    DocPhone.IsEnabled = false;
            }
            else if (!DocPhone.IsVisible)
            {
                rowPhoneNo.Height = new GridLength(0);
            }

            // Same rule, applied to the email entry and its row.
            temp = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "Doctor Email").FirstOrDefault();
            //Setting the Email visibility and state
            if (null != temp)
            {
                DocEmail.IsVisible = temp.Visible;
                EmailLabel.IsVisible = temp.Visible;
                DocEmail.IsEnabled = temp.Editable;

                if (MarkedDeleted && temp.Visible)
                    DocEmail.IsEnabled = false;
            }
            else if (!DocEmail.IsVisible)
            {
                rowEmail.Height = new GridLength(0);
            }

            // Same rule, applied to the address entry and its row.
            temp = temp = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "Doctor Address").FirstOrDefault();
            //Setting the Address visibility and state
            if (null != temp)
            {
                DocAddress.IsVisible = temp.Visible;
                AddressLabel.IsVisible = temp.Visible;
                DocAddress.IsEnabled = temp.Editable;

                if (MarkedDeleted && temp.Visible)
                    DocAddress.IsEnabled = false;
            }
            else if (!DocAddress.IsVisible)
            {
                rowAddress.Height = new GridLength(0);
            }
        }

        #endregion        
    }
}
