/*
 * A modal page lets a parent add or edit one medical condition for a student. It edits the
 * condition object it is given and, on save, writes the result into the in-memory
 * Globals.MedicalData; the shown code makes no service call when saving. The constructor records
 * the original condition text and applies per-field visibility and editability rules. Each time
 * the page appears, it reloads the condition lookup, binds the object and highlights changed
 * controls in orange. Control events mark the page dirty, and the back button asks for
 * confirmation while unsaved changes exist.
 */
using Acr.UserDialogs;
using Student360Mobile.Models;
using Student360Mobile.Resx;
using Student360Mobile.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HouseholdParentStudentHealthCondition : ContentPage
    {

        string studentName;
        bool MarkedDeleted = false;
        /// <summary>
        /// Set only around SaveData, so a second tap on Save while a save is still awaiting does
        /// nothing.
        /// </summary>
        bool PageIsBusy = false;
        /// <summary>
        /// Set by user edits through ControlDataChanged and cleared after a successful save; while
        /// true, Back asks before leaving.
        /// </summary>
        bool IsDirty = false;

        /// <summary>
        /// Stays true until the first bindDataToPage finishes, so picker changes raised while the
        /// page is being filled are not counted as user edits.
        /// </summary>
        bool InitialLoad = true;

        private ParentPortalDataUpdateStudentMedicalConditionsDTO pageData;
        string FieldArea = "Health/Medical";

        List<LookUpData> MedicalConditionLookUp = null;

        /// <summary>
        /// The condition text as it was when the page opened; changed controls are compared against
        /// it to decide the orange highlight.
        /// </summary>
        string ConditionOriginal = string.Empty;
        private bool IsEditMode;

        public HouseholdParentStudentHealthCondition(string _studentName, ParentPortalDataUpdateStudentMedicalConditionsDTO _pageData, bool _IsEditMode)
        {
            InitializeComponent();
            this.pageData = _pageData;
            // Captured before anything can edit pageData, because SaveData later overwrites
            // pageData.Condition from the picker.
            this.ConditionOriginal = _pageData.Condition;
            this.studentName = _studentName;
            HeaderLine1.Text = AppResources.MedicalCondition;
            HeaderLine2.Text = _studentName;
            ConditionNameLabel.Text = AppResources.Condition + "* ";
            this.IsEditMode = _IsEditMode;

            // Must run after pageData and IsEditMode are assigned, because both decide whether the
            // picker can be edited.
            SetControlsState();

            MessagingCenter.Subscribe<VelneVoService>(this, "NOTC", (sender) =>
            {
                DisplayAlert(AppResources.NOTC, AppResources.NOTCMessage, "OK");
            });
        }

        protected async override void OnAppearing()
        {

            base.OnAppearing();

            // Removing the subscription before adding it again keeps only one alert handler,
            // however often the page appears.
            MessagingCenter.Unsubscribe<VelneVoService>(this, "NOTC");
            MessagingCenter.Subscribe<VelneVoService>(this, "NOTC", (sender) =>
            {
                DisplayAlert(AppResources.NOTC, AppResources.NOTCMessage, "OK");
            });

            // Making Page
            await MakePage();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Unsubscribing while hidden stops the alert from showing over other pages;
            // OnAppearing subscribes again.
            MessagingCenter.Unsubscribe<VelneVoService>(this, "NOTC");
        }

        /// <summary>
        /// Runs on every appearance, so the lookup is fetched again and the page is rebound each
        /// time.
        /// </summary>
        private async Task MakePage()
        {
            UserDialogs.Instance.ShowLoading();

            Task<List<LookUpData>> MedicalConditionTask = Globals.SisService.GetMedicalConditionLookup();

            await Task.WhenAll(MedicalConditionTask);

            MedicalConditionLookUp = await MedicalConditionTask;

            // The picker must hold the lookup list before bindDataToPage, which selects an item
            // from this same list.
            ConditionPicker.ItemsSource = MedicalConditionLookUp;



            bindDataToPage();

            UserDialogs.Instance.HideLoading();

        }

        protected async void ToolbarBackButton_Clicked(object sender, EventArgs e)
        {
            // Leaves at once when nothing has changed; otherwise it leaves only if the user
            // answers Yes.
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
            if (PageIsBusy == false)
            {
                PageIsBusy = true;
                await SaveData();
                PageIsBusy = false;
            }
        }

        /// <summary>
        /// Ties the container's bindings to pageData, selects the lookup item whose CodeDescription
        /// equals the stored condition (none if nothing matches), then refreshes every highlight
        /// without marking the page dirty.
        /// </summary>
        private void bindDataToPage()
        {

            // Setting Binding Context
            ContainerStack.BindingContext = pageData;

            if (ConditionPicker.IsVisible == true)
            {
                ConditionPicker.SelectedItem = MedicalConditionLookUp.Where(o => o.CodeDescription == pageData.Condition).FirstOrDefault();
            }

            ControlDataChanged(Guid.Empty);

            // Cleared last, so picker events raised by the selection above do not count as user
            // edits.
            InitialLoad = false;
        }

        /// <summary>
        /// Validates first and then copies the picked lookup item into pageData. The student's
        /// entry is found by StudentName. If no condition there has pageData's HealthAlertId, the
        /// record is new and is appended. Otherwise the existing entry is updated in place. The
        /// page stays open after saving.
        /// </summary>
        private async Task SaveData()
        {
            // Checking for validations
            if (await IsValidInput() == true)
            {
                // mapping page data to DTO
                pageData.ConditionCodeId = Convert.ToInt32((ConditionPicker.SelectedItem as LookUpData).Id);
                pageData.Condition = (ConditionPicker.SelectedItem as LookUpData).CodeDescription;


                UserDialogs.Instance.ShowLoading();

                // Adding to Global List
                // Check if this ia a new addition

                if (Globals.MedicalData.ParentPortalDataUpdateStudentsHealthMedical.Where(o => o.StudentName == studentName).FirstOrDefault().ParentPortalDataUpdateStudentMedicalConditions.Where(o => o.HealthAlertId == pageData.HealthAlertId).Count() == 0)
                {
                    // adding temp ID
                    pageData.HealthAlertId = Globals.TempID;
                    // Decremented after use so the next new condition gets a different temporary
                    // id.
                    Globals.TempID--;


                    // Adding to the List
                    pageData.OrangeColor = true;

                    // The list is copied, extended and assigned back to the property, so the
                    // student's condition collection is replaced rather than added to in place.
                    List<ParentPortalDataUpdateStudentMedicalConditionsDTO> NewMedicalConditions = Globals.MedicalData.ParentPortalDataUpdateStudentsHealthMedical.Where(o => o.StudentName == studentName).FirstOrDefault().ParentPortalDataUpdateStudentMedicalConditions.ToList();
                    NewMedicalConditions.Add(pageData);
                    Globals.MedicalData.ParentPortalDataUpdateStudentsHealthMedical.Where(o => o.StudentName == studentName).FirstOrDefault().ParentPortalDataUpdateStudentMedicalConditions = NewMedicalConditions;

                }
                else
                {
                    // Updating the User vale only

                    // Current Condition 

                    Globals.MedicalData.ParentPortalDataUpdateStudentsHealthMedical.Where(o => o.StudentName == studentName).FirstOrDefault().ParentPortalDataUpdateStudentMedicalConditions.Where(o => o.HealthAlertId == pageData.HealthAlertId).FirstOrDefault().CurrentConditionNew = CurrentConditionSwitch.IsToggled;

                    // Only the condition code id is written to the existing entry here; its flag
                    // is marked orange below if the text changed.
                    Globals.MedicalData.ParentPortalDataUpdateStudentsHealthMedical.Where(o => o.StudentName == studentName).FirstOrDefault().ParentPortalDataUpdateStudentMedicalConditions.Where(o => o.HealthAlertId == pageData.HealthAlertId).FirstOrDefault().ConditionCodeId = pageData.ConditionCodeId;
                    if (pageData.Condition != ConditionOriginal) Globals.MedicalData.ParentPortalDataUpdateStudentsHealthMedical.Where(o => o.StudentName == studentName).FirstOrDefault().ParentPortalDataUpdateStudentMedicalConditions.Where(o => o.HealthAlertId == pageData.HealthAlertId).FirstOrDefault().OrangeColor = true;

                    try
                    {
                        ParentPortalDataUpdateStudentMedicalConditionsDTO hello;
                        hello = Globals.MedicalData.ParentPortalDataUpdateStudentsHealthMedical.Where(o => o.StudentName == studentName).FirstOrDefault().ParentPortalDataUpdateStudentMedicalConditions.Where(o => o.HealthAlertId == pageData.HealthAlertId).FirstOrDefault();
                        // Also marks the entry orange when the current-condition flag differs from
                        // its stored value; any exception in this lookup is only traced.
                        if (hello.CurrentConditionNew != hello.CurrentCondition)
                            hello.OrangeColor = true;
                    }
                    catch (Exception ex)
                    {
                        Utilities.DebugTrace(ex.Message);
                    }

                }


                // Cleared so that Back no longer asks for confirmation after the save.
                IsDirty = false;

                UserDialogs.Instance.HideLoading();

            }
        }

        private void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Changes raised while the page is loading are ignored; any exception in the
                // handler is swallowed.
                if (InitialLoad == false)
                {
                    ControlDataChanged((sender as Picker).Id);
                }
            }
            catch (Exception)
            {
            }
        }

        private void CurrentConditionSwitch_Toggled(object sender, EventArgs e)
        {
            // Unlike the picker handler, this one is not gated by InitialLoad.
            ControlDataChanged(CurrentConditionSwitch.Id);
        }

        /// <summary>
        /// Returns true when the picker is hidden or holds an item with a non-blank description.
        /// When the selection is missing or blank, it paints the picker red and shows one alert.
        /// The orange or transparent branches compare pageData.Condition, which SaveData has not
        /// yet updated from the picker.
        /// </summary>
        private async Task<bool> IsValidInput()
        {
            bool IsValid = true;

            if (ConditionPicker.IsVisible == true && ConditionPicker.SelectedItem == null)
            {
                ConditionPicker.BackgroundColor = IxroliaColors.IxroliaRed;
                IsValid = false;
            }
            else if (ConditionPicker.IsVisible == true && (ConditionPicker.SelectedItem as LookUpData).CodeDescription.Trim() == "")
            {
                ConditionPicker.BackgroundColor = IxroliaColors.IxroliaRed;
                IsValid = false;
            }
            else if (ConditionPicker.IsVisible == true && pageData.Condition == ConditionOriginal)
            {
                ConditionPicker.BackgroundColor = Color.Transparent;
            }
            else if (ConditionPicker.IsVisible == true && pageData.Condition != ConditionOriginal)
            {
                ConditionPicker.BackgroundColor = IxroliaColors.IxroliaOrange;
            }


            if (IsValid == false)
            {
                await DisplayAlert(AppResources.Error, AppResources.RequiredRedField, "OK");
            }

            return IsValid;

        }

        /// <summary>
        /// Guid.Empty refreshes every highlight without setting IsDirty; a control's Id marks the
        /// page dirty and refreshes only that control. Example: after a picker change, IsDirty
        /// becomes true and the picker is reset to transparent, then turned orange if
        /// pageData.Condition differs from ConditionOriginal.
        /// </summary>
        private void ControlDataChanged(Guid ControlId)
        {

            try
            {
                // Check if this is an initial Load and set IsDirty property true

                if (ControlId != Guid.Empty)
                {
                    IsDirty = true;
                }


                // Rows collapsed to zero height by SetControlsState are skipped.
                if ((rowCondition.Height.Value != 0))
                {
                    if (ControlId == Guid.Empty || ControlId == ConditionPicker.Id)
                    {

                        ConditionPicker.BackgroundColor = Color.Transparent;

                        if (pageData.Condition != ConditionOriginal)
                        {
                            ConditionPicker.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }

                    }
                }

                if ((rowCurrentCondition.Height.Value != 0))
                {
                    if (ControlId == Guid.Empty || ControlId == CurrentConditionSwitch.Id)
                    {

                        CurrentConditionSwitch.BackgroundColor = Color.Transparent;

                        // Orange means the edited current-condition value differs from the stored
                        // one.
                        if (pageData.CurrentCondition != pageData.CurrentConditionNew)
                        {
                            CurrentConditionSwitch.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }

                    }
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reads the field settings for the Health/Medical area. A found entry sets visibility and
        /// editability. The picker is locked for records with a positive HealthAlertId or in edit
        /// mode. With no entry, a row collapses only if its control is already hidden.
        /// </summary>
        private void SetControlsState()
        {
            // Setting view states

            FamilyDataFields s;

            s = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "Condition/Disability").FirstOrDefault();

            if (s != null)
            {
                ConditionPicker.IsVisible = s.Visible;
                ConditionNameLabel.IsVisible = s.Visible;

                ConditionPicker.IsEnabled = s.Editable;

                if (MarkedDeleted == true && s.Visible == true)
                    ConditionPicker.IsEnabled = false;

                // A positive id means the condition already exists, so its type cannot be changed.
                if (pageData.HealthAlertId > 0)
                {
                    ConditionPicker.IsEnabled = false;
                }

                if (IsEditMode == true)
                {
                    ConditionPicker.IsEnabled = false;
                }
            }
            else
            {
                if (ConditionPicker.IsVisible == false)
                    rowCondition.Height = 0;
            }


            // The switch row is configured from the same Condition/Disability field entry as the
            // picker.
            s = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "Condition/Disability").FirstOrDefault();

            if (s != null)
            {
                CurrentConditionSwitch.IsVisible = s.Visible;
                CurrentConditionLabel.IsVisible = s.Visible;

                CurrentConditionSwitch.IsEnabled = s.Editable;

                if (MarkedDeleted == true && s.Visible == true)
                    CurrentConditionSwitch.IsEnabled = false;
            }
            else
            {
                if (CurrentConditionSwitch.IsVisible == false)
                    rowCurrentCondition.Height = 0;
            }

        }
    }
}
