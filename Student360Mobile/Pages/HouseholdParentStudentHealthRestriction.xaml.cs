/*
 * Edits one dietary restriction for a named student inside the shared Globals.MedicalData model,
 * so saving and deleting write to that in-memory model. The constructor applies field visibility
 * rules from Globals.FamilyDataFieldsList. OnAppearing binds the DTO and paints changed fields
 * orange, and InitialLoad keeps that first paint from counting as an edit. Later text changes set
 * IsDirty and repaint the edited entry. Saving validates the required item, then either appends
 * the DTO as a new restriction or copies the entry text onto the matching one; deleting only flags
 * the record and closes the modal.
 */
using System;
using System.Linq;
using Student360Mobile.Models;
using Student360Mobile.Services;
using Student360Mobile.CustomControls;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Xamarin.Forms;
using Newtonsoft.Json;

namespace Student360Mobile.Pages
{
    public partial class HouseholdParentStudentHealthRestriction : ContentPage
    {
        /// <summary>
        /// True until bindDataToPage has run, so text-change events raised while the binding fills
        /// the entries do not set IsDirty.
        /// </summary>
        bool InitialLoad = true;
        private String studentName;
        /// <summary>
        /// Area key matched against FamilyDataFields entries in SetControlsState.
        /// </summary>
        private string FieldArea = "Health/Medical";
        /// <summary>
        /// Set when the bound record already has DeleteRecord; SetControlsState then disables the
        /// visible entries.
        /// </summary>
        private bool MarkedDeleted = false;
        /// <summary>
        /// Keeps ToolbarSaveButton_Clicked from starting a second save while one is still being
        /// awaited.
        /// </summary>
        private bool PageIsBusy = false;
        /// <summary>
        /// Set by any user text change and cleared after a successful save; while it is set, the
        /// back button asks before discarding.
        /// </summary>
        private bool IsDirty = false;

        /// <summary>
        /// The restriction being edited; it is also the form's binding context and the object
        /// appended to the student's list when saved as new.
        /// </summary>
        private ParentPortalDataUpdateStudentDietaryRestrictionsDTO pageData;

        public HouseholdParentStudentHealthRestriction(string _studentName, ParentPortalDataUpdateStudentDietaryRestrictionsDTO _pageData)
        {
            InitializeComponent();
            pageData = _pageData;
            studentName = _studentName;
            HeaderLine1.Text = Resx.AppResources.DietaryRestrictions;
            HeaderLine2.Text = _studentName;
            // The asterisk marks the item as required, matching IsValidInput, which checks only
            // this field.
            ItemLabel.Text = Resx.AppResources.Item + " *";
            // A record with no new item text and no positive id has not been saved yet, so there
            // is nothing to delete.
            if (pageData.DietaryItemNew == string.Empty && pageData.DietaryRestrictionId <= 0)
                DeleteRestriction.IsVisible = false;

            // Applied here before any data is bound; bindDataToPage calls it again if the record
            // turns out to be marked deleted.
            SetControlsState();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The subscription lives only while the page is shown; OnDisappearing removes it so
            // the alert is not raised for a hidden page.
            MessagingCenter.Subscribe<VelneVoService>(this, "NOTC", (sender) => {
                this.DisplayAlert(Resx.AppResources.NOTC, Resx.AppResources.NOTCMessage, "OK");
            });

            // Rebinds and repaints the form on every appearance, not just the first.
            MakePage();
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<VelneVoService>(this, "NOTC");
        }
        private void MakePage()
        {
            UserDialogs.Instance.ShowLoading();

            bindDataToPage();

            UserDialogs.Instance.HideLoading();
        }
        protected async void ToolbarBackButton_Clicked(object sender, EventArgs e)
        {
            // Unsaved edits need confirmation before the modal is closed; a clean page closes at
            // once.
            if (IsDirty)
            {
                bool _back = await DisplayAlert("Back", "All the Unsaved Changes will be lost. Are you sure want to proceed ?", "Yes", "No");
                if(_back)
                {
                    await Navigation.PopModalAsync();
                }
            }
            else
                await Navigation.PopModalAsync();
        }

        protected async void ToolbarSaveButton_Clicked(object sender, EventArgs e)
        {
            if (!PageIsBusy)
            {
                PageIsBusy = true;
                // The flag is cleared only after the awaited save finishes, so taps during
                // validation or the error alert are ignored.
                await SaveData();
                PageIsBusy = false;
            }
        }

        #region Data Bind to Form
        void bindDataToPage()
        {
            //Set the binding Context to the Form
            ContainerStack.BindingContext = pageData;
            //Change the Form state to Marked Deleted if the record was deleted previously
            if (pageData.DeleteRecord)
            {
                MarkedDeleted = true;
                SetControlsState();
            }
            // Guid.Empty repaints both entries by comparing each original value with its new
            // value. This runs before InitialLoad is cleared, so only later edits count as user
            // changes.
            ControlDataChanged(Guid.Empty);
            InitialLoad = false;
        }
        #endregion

        #region Save Data to Model
        private async System.Threading.Tasks.Task SaveData()
        {

            if (await IsValidInput())
            {
                UserDialogs.Instance.ShowLoading();
                // Finds the student's health record by StudentName and checks whether a
                // restriction with this id is already in its list; if none is found, the DTO is
                // new.
                if (Globals.MedicalData.ParentPortalDataUpdateStudentsHealthMedical.Where(o => o.StudentName == studentName).FirstOrDefault().ParentPortalDataUpdateStudentDietaryRestrictions.Where(o => o.DietaryRestrictionId == pageData.DietaryRestrictionId).Count() == 0)
                {
                    // A new record gets a temporary id from Globals.TempID, which is then
                    // decremented so the next new record gets a different id.
                    pageData.DietaryRestrictionId = Globals.TempID;
                    Globals.TempID = Globals.TempID - 1;
                    pageData.OrangeColor = true;
                    // Sequence continues the list: with three restrictions already present, the
                    // new one gets 4.
                    pageData.Sequence = Globals.MedicalData.ParentPortalDataUpdateStudentsHealthMedical.Where(o => o.StudentName == studentName).FirstOrDefault().ParentPortalDataUpdateStudentDietaryRestrictions.Count() + 1;
                    // The list is copied with ToList, the DTO is appended, and the copy is
                    // assigned back to the property.
                    var restriction = Globals.MedicalData.ParentPortalDataUpdateStudentsHealthMedical.Where(o => o.StudentName == studentName).FirstOrDefault().ParentPortalDataUpdateStudentDietaryRestrictions.ToList();
                    restriction.Add(pageData);

                    Globals.MedicalData.ParentPortalDataUpdateStudentsHealthMedical.Where(o => o.StudentName == studentName).FirstOrDefault().ParentPortalDataUpdateStudentDietaryRestrictions = restriction;

                }
                else
                {
                    // For an existing record, the entry texts are copied onto the matching item in
                    // the global list.
                    Globals.MedicalData.ParentPortalDataUpdateStudentsHealthMedical.Where(o => o.StudentName == studentName).FirstOrDefault().ParentPortalDataUpdateStudentDietaryRestrictions.Where(o => o.DietaryRestrictionId == pageData.DietaryRestrictionId).FirstOrDefault().DietaryItemNew = this.RestrictionItem.Text;
                    Globals.MedicalData.ParentPortalDataUpdateStudentsHealthMedical.Where(o => o.StudentName == studentName).FirstOrDefault().ParentPortalDataUpdateStudentDietaryRestrictions.Where(o => o.DietaryRestrictionId == pageData.DietaryRestrictionId).FirstOrDefault().IngredientNew = this.RestrictionIngredient.Text;

                    try
                    {
                        ParentPortalDataUpdateStudentDietaryRestrictionsDTO data = Globals.MedicalData.ParentPortalDataUpdateStudentsHealthMedical.Where(o => o.StudentName == studentName).FirstOrDefault().ParentPortalDataUpdateStudentDietaryRestrictions.Where(o => o.DietaryRestrictionId == pageData.DietaryRestrictionId).FirstOrDefault();
                        // Orange flags a record whose item or ingredient now differs from its
                        // original value; an unchanged record keeps whatever flag it already had.
                        if (data.Ingredient != data.IngredientNew || data.DietaryItem != data.DietaryItemNew)
                            data.OrangeColor = true;
                    }
                    catch (Exception ex)
                    {
                        Utilities.DebugTrace(ex.Message);
                    }
                }
                // Clearing IsDirty lets the back button close without a prompt; the page itself
                // stays open after saving.
                IsDirty = false;
                UserDialogs.Instance.HideLoading();
            }
        }
        #endregion

        async void DeleteStudentRestriction_Clicked(System.Object sender, System.EventArgs e)
        {
            bool Deleted = await DisplayAlert("Delete", "Are you sure you want to Delete this record.", "Ok", "Cancel");

            if (Deleted)
            {

                UserDialogs.Instance.ShowLoading();

                // Deletion only sets DeleteRecord on the matching item, so the record stays in the
                // list. Reopening it makes bindDataToPage disable the fields.
                Globals.MedicalData.ParentPortalDataUpdateStudentsHealthMedical.Where(o => o.StudentName == studentName).FirstOrDefault().ParentPortalDataUpdateStudentDietaryRestrictions.Where(o => o.DietaryRestrictionId == pageData.DietaryRestrictionId).FirstOrDefault().DeleteRecord = true;

                UserDialogs.Instance.HideLoading();

                await Navigation.PopModalAsync();
            }
        }
        void Entry_TextChange(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Events raised while the first binding fills the entries are ignored.
                if (!InitialLoad)
                {
                    IsDirty = true;
                    // Only the entry that raised the event is repainted, matched by its element
                    // Id.
                    ControlDataChanged((sender as BaseEntry).Id);
                }
            }
            catch (Exception)
            {

            }
        }
       
        #region Validations
        private async Task<bool> IsValidInput()
        {
            bool IsValid = true;
            // Only the item is validated, and only when it is visible. Blank or whitespace-only
            // text fails and turns red; otherwise the entry is orange if it differs from the
            // original item and transparent if not.
            if (RestrictionItem.IsVisible && RestrictionItem.Text.Trim().Length == 0)
            {
                RestrictionItem.BackgroundColor = IxroliaColors.IxroliaRed;
                IsValid = false;
            }
            else if (RestrictionItem.IsVisible && pageData.DietaryItem == pageData.DietaryItemNew)
            {
                RestrictionItem.BackgroundColor = Color.Transparent;
            }
            else if (RestrictionItem.IsVisible && pageData.DietaryItem != pageData.DietaryItemNew)
            {
                RestrictionItem.BackgroundColor = IxroliaColors.IxroliaOrange;
            }
            // One alert covers every failed field, shown after all colours are set.
            if(!IsValid)
                await DisplayAlert(Resx.AppResources.Error, Resx.AppResources.RequiredRedField, "OK");
            return IsValid;

        }
        #endregion

        private void ControlDataChanged(Guid ControlId)
        {
            try
            {
                // A row collapsed to zero height by SetControlsState is skipped.
                if (rowIngredient.Height.Value != 0)
                {
                    // Guid.Empty repaints every row, while a specific control Id repaints only
                    // that entry.
                    if (ControlId == Guid.Empty || ControlId == RestrictionIngredient.Id)
                    {
                        RestrictionIngredient.BackgroundColor = Color.Transparent;
                        if (pageData.Ingredient != pageData.IngredientNew)
                        {
                            RestrictionIngredient.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }

                if (rowItem.Height.Value != 0)
                {
                    if (ControlId == Guid.Empty || ControlId == RestrictionItem.Id)
                    {
                        RestrictionItem.BackgroundColor = Color.Transparent;
                        if (pageData.DietaryItem != pageData.DietaryItemNew)
                        {
                            RestrictionItem.BackgroundColor = IxroliaColors.IxroliaOrange;
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        void SetControlsState()
        {
            // Looks up the display rule for the item field. With no rule, the entry keeps its XAML
            // state, and its row collapses only if the entry is already hidden.
            FamilyDataFields TmpControlState = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "Dietary Item").FirstOrDefault();

            if (TmpControlState != null)
            {
                RestrictionItem.IsVisible = TmpControlState.Visible;
                RestrictionItem.IsEnabled = TmpControlState.Editable;
                ItemLabel.IsVisible = TmpControlState.Visible;
                // A record marked deleted stays readable but cannot be edited.
                if (MarkedDeleted && TmpControlState.Visible)
                {
                    RestrictionItem.IsEnabled = false;
                }

            }
            else
            {
                if (!RestrictionItem.IsVisible)
                    rowItem.Height = 0;
            }

            // The ingredient field follows the same rules, under its own field name.
            TmpControlState = Globals.FamilyDataFieldsList.Where(o => o.Area == FieldArea && o.FieldName == "Dietary Ingredient").FirstOrDefault();
            if (TmpControlState != null)
            {
                RestrictionIngredient.IsVisible = TmpControlState.Visible;
                RestrictionIngredient.IsEnabled = TmpControlState.Editable;
                IngredientLabel.IsVisible = TmpControlState.Visible;
                if (MarkedDeleted && TmpControlState.Visible)
                {
                    RestrictionIngredient.IsEnabled = false;
                }
            }
            else
            { 
                if (!RestrictionIngredient.IsVisible)
                    rowIngredient.Height = 0;
            }
        }
    }
}
