/*
 * Code-behind for a page that loads one e-form instance and shows it a page at a time. On first
 * appearance it fetches the instance, merge-field definitions and translations from the
 * SisService, deserializes three copies of the form JSON, and resolves merge-field values. It then
 * renders the page whose position among all visible pages equals displayFormIndex. Rendering a
 * page rebuilds the stack, a disabled tab strip and an optional page counter, renders the
 * controls, and reapplies parent/child visibility rules, which read and write the shared
 * formControls list and tab model held in these fields.
 */
using Acr.UserDialogs;
using Newtonsoft.Json;
using Student360Mobile.CustomControls;
using Student360Mobile.Models;
using Student360Mobile.Pages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Student360Mobile
{
    public partial class EFormEntry : ContentPage
    {
        /// <summary>
        /// Passed to RenderControl for every control; RenderPage sets it to 0 before each page.
        /// </summary>
        int intStackNo = 1;
        int PaddingTopDefault = 5;
        EFormsListItem eformItem;
        /// <summary>
        /// formData_Data comes from the item's FormData and formDataEnglish from its EnglishJSON.
        /// formDataInstance_BuildUI comes from the fetched instance and is the one used for tabs,
        /// pages and rendering.
        /// </summary>
        EFormData formData_Data, formDataEnglish, formDataInstance_BuildUI;
        List<EFormMergeFieldDTO> MergeFields;
        List<TranslationsDTO> Translations;
        EformInstanceDTO EFormInstance;
        private EFormPage CurrentPage;
        bool ShowCriticalMessage, IsLastPage;
        int CurrentTabId;
        /// <summary>
        /// Zero-based position of the page to show, counted over visible pages of visible tabs in
        /// order.
        /// </summary>
        int displayFormIndex;
        /// <summary>
        /// 1-based position of the shown page among its tab's visible pages, used in the "Page x of
        /// y" label.
        /// </summary>
        int displayPageNumber;
        List<EFormControl> formControls;
        List<EFormMergeFieldDTO> mergeFieldsValues;
        SegmentedControl tabControl;
        PermissionStatus cameraStatus, photoStatus;
        List<MergeDigitalContentDTO> Attachments;
        string templateProcessType = "";
        string categoryType = "";
        string PDFName = "";
        string PDFBase64 = "";
        bool FormInReadOnlyMode, hasMoreFormsToDisplay;
        bool blnInDisableChildControlMode;
        Label PageNoText;

        int EFormYearId = 0;
        public EFormEntry(EFormsListItem data, int year = 0)
        {
            InitializeComponent();

            //Icon attributes
            SubmitMaterialIcon.Text = "\uE5CA";
            CancelMaterialIcon.Text = "\uE5C9";

            eformItem = data;
            // A status of exactly Completed, Accepted or Submitted opens the form read-only; a
            // null status leaves it editable.
            if (eformItem.Status != null)
            {
                FormInReadOnlyMode = (eformItem.Status == "Completed" || eformItem.Status == "Accepted" || eformItem.Status == "Submitted");
            }

            LeftMetarialIcon.Text = "\uE5C4";
            RightMetarialIcon.Text = "\uE5C8";
            SaveFinishLaterMetarialIcon.Text = "\uE8B5";
            LeftMetarialIcon.TextColor = Color.Gray;
            RightMetarialIcon.TextColor = Color.Gray;
            SaveFinishLaterMetarialIcon.TextColor = Color.Gray;

            FormTitleLabel.Text = data.InstanceName;

            InitialLoad = true;
            EFormYearId = data.Year_ID;
        }

        /// <summary>
        /// Makes OnAppearing load data and subscribe only on the first appearance.
        /// </summary>
        bool InitialLoad = true;
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Coming back from the camera or photo picker also fires OnAppearing; returning here
            // leaves the rendered form as it is.
            if (Globals.ReturningFromPhotoSelectOrCamera)
            {
                //don't get the data
                return;
            }

            Utilities.DebugTrace(nameof(OnAppearing));

            if (!InitialLoad)
                return;

            // On this message the critical-message flag is cleared and the form is cancelled as if
            // the cancel button were tapped.
            MessagingCenter.Subscribe<AlertModalPage>(this, "AlertModalPage", (sender) =>
            {
                ShowCriticalMessage = false;
                CancelButton_Tapped(null, null);
            });


            // Cleared before the first await, so an OnAppearing that fires while data is still
            // loading returns early instead of loading twice.
            InitialLoad = false;

            cameraStatus = await Permissions.CheckStatusAsync<Permissions.Camera>();
            photoStatus = await Permissions.CheckStatusAsync<Permissions.Photos>();


            UserDialogs.Instance.ShowLoading();
            await GetData();
            UserDialogs.Instance.HideLoading();

            if (formDataInstance_BuildUI != null)
            {
                RenderEForms();
            }

        }

        async Task GetData()
        {
            Utilities.DebugTrace(nameof(GetData));

            formControls = new List<EFormControl>();
            mergeFieldsValues = new List<EFormMergeFieldDTO>();
            Attachments = new List<MergeDigitalContentDTO>();

            // All four service calls start together. Translations are not part of the WhenAll but
            // are awaited on their own just after it.
            Task<bool> auditViewedTask = Globals.SisService.MarkInstanceAsViewed(this.eformItem.Instance_ID);
            Task<EformInstanceDTO> getEFormInstanceTask = Globals.SisService.GetEFormInstance(eformItem.Instance_ID);
            Task<List<TranslationsDTO>> getTranslationsForLanguageTask = Globals.SisService.GetTranslationsForLanguage();
            Task<List<EFormMergeFieldDTO>> getMergeFieldsTask = Globals.SisService.GetMergeFields();
            await Task.WhenAll(auditViewedTask, getEFormInstanceTask, getMergeFieldsTask);

            MergeFields = await getMergeFieldsTask;
            EFormInstance = await getEFormInstanceTask;
            Translations = await getTranslationsForLanguageTask;

            // Ignore stops Json.NET from treating $-prefixed metadata properties such as $id or
            // $type specially while reading.
            var settings = new JsonSerializerSettings()
            {
                MetadataPropertyHandling = MetadataPropertyHandling.Ignore
            };


            if (string.IsNullOrEmpty(eformItem.FormData))
            {
                //sometimes data is populated but set to null.  pass data as instance for now
                eformItem.FormData = EFormInstance.FormData;
            }

            if (string.IsNullOrEmpty(eformItem.EnglishJSON))
            {
                eformItem.EnglishJSON = eformItem.FormData; //set it to English == for now.
            }

            var task1 = Task.Run(() => formData_Data = JsonConvert.DeserializeObject<EFormData>(eformItem.FormData, settings));

            var task2 = Task.Run(() => formDataEnglish = JsonConvert.DeserializeObject<EFormData>(eformItem.EnglishJSON, settings));

            var task3 = Task.Run(() => formDataInstance_BuildUI = JsonConvert.DeserializeObject<EFormData>(EFormInstance.FormData, settings));

            // The three deserializations run in parallel on the thread pool, each writing its own
            // field.
            await Task.WhenAll(task1, task2, task3);

            RenderFormAndGetControls(null, null, null, null);

            // Because && binds tighter than ||, a control qualifies when its label contains both
            // >> and <<, or when its non-null value does.
            if (MergeFields != null && MergeFields.Any() && formControls.Where(o => o.Label.Contains(">>") && o.Label.Contains("<<") || o.Value != null && o.Value.Contains(">>") && o.Value.Contains("<<")).Any())
            {
                int incidentID = 0;
                int x;
                // Incident_ID is converted through its string form; a value that does not parse as
                // an int leaves 0.
                if (eformItem.Incident_ID != null && int.TryParse(eformItem.Incident_ID.ToString(), out x))
                    incidentID = x;

                string ep_hash = "";
                //Check each word against all merge fields so we can get multiple fields from same string in a 
                List<EFormMergeFieldDTO> mergeFieldsList = new List<EFormMergeFieldDTO>();
                foreach (EFormControl ctrl in formControls.Where(o => o.Label.Contains(">>") && o.Label.Contains("<<") || o.Value != null && o.Value.Contains(">>") && o.Value.Contains("<<")))
                {
                    // Every merge field whose FieldName appears in the label, ignoring case, is
                    // copied, and then the same is done for the value. A field found in both, or
                    // in several controls, is added more than once.
                    foreach (EFormMergeFieldDTO mergeField in MergeFields.Where(o => (ctrl.Label != null && ctrl.Label.IndexOf(o.FieldName, StringComparison.OrdinalIgnoreCase) >= 0)))
                    {
                        mergeFieldsList.Add(new EFormMergeFieldDTO()
                        {
                            Category = mergeField.Category,
                            FieldName = mergeField.FieldName,
                            DisplayName = mergeField.DisplayName,
                            ID = mergeField.ID,
                            UseOnBehaviorLetter = mergeField.UseOnBehaviorLetter,
                            UseOnFamilyForm = mergeField.UseOnFamilyForm,
                            UseOnStudentForm = mergeField.UseOnStudentForm,
                            Value = mergeField.Value
                        });
                    }
                    foreach (EFormMergeFieldDTO mergeField in MergeFields.Where(o => (ctrl.Value != null && ctrl.Value.IndexOf(o.FieldName, StringComparison.OrdinalIgnoreCase) >= 0)))
                    {
                        mergeFieldsList.Add(new EFormMergeFieldDTO()
                        {
                            Category = mergeField.Category,
                            FieldName = mergeField.FieldName,
                            DisplayName = mergeField.DisplayName,
                            ID = mergeField.ID,
                            UseOnBehaviorLetter = mergeField.UseOnBehaviorLetter,
                            UseOnFamilyForm = mergeField.UseOnFamilyForm,
                            UseOnStudentForm = mergeField.UseOnStudentForm,
                            Value = mergeField.Value
                        });
                    }
                }

                // The school ID is 0 when no school is selected, and ep_hash is passed as empty.
                mergeFieldsValues = await Globals.SisService.GetMergeFieldValues(mergeFieldsList, this.eformItem.Student_ID, this.eformItem.ParentMem_ID, Globals.SelectedSchool?.SchoolID ?? 0, EFormYearId, incidentID, ep_hash,
                    (this.eformItem != null ? this.eformItem.NonresidentParents : false));

            }

        }

        /// <summary>
        /// Renders the page at displayFormIndex. ctr counts visible pages of visible tabs in order,
        /// plus one slot for each tab with no pages at all. Example: tab one has 2 visible pages
        /// and tab two has 3, with displayFormIndex 3. The second page of tab two renders with
        /// displayPageNumber 2, ctr ends at 5, and since 5 &gt; 4, hasMoreFormsToDisplay is set.
        /// </summary>
        private void RenderEForms()
        {
            Utilities.DebugTrace(System.Reflection.MethodBase.GetCurrentMethod().Name);

            AddStudentHeader();
            int ctr = 0;
            hasMoreFormsToDisplay = false;

            foreach (EFormTab tab in formDataInstance_BuildUI.Tabs.Where(o => o.Visible == true))
            {
                displayPageNumber = 0;
                int tabPageNo = 0;
                foreach (EFormPage page in tab.Pages.Where(o => o.Visible == true))
                {
                    tabPageNo++;
                    if (displayFormIndex == ctr)
                    {
                        displayPageNumber = tabPageNo;
                        displayFormIndex = ctr;
                        RenderPage(tab.Id, page.Id);
                    }
                    ctr++;
                }
                // Only a tab with no pages takes a slot; a tab whose pages are all hidden takes
                // none.
                if (!tab.Pages.Any())
                {
                    ctr++;
                }
            }




            if (ctr > (displayFormIndex + 1))
            {
                hasMoreFormsToDisplay = true;
            }

            DisableButtons();

        }


        /// <summary>
        /// Clears formStack and adds a disabled tab strip that lists the visible tabs, with TabId
        /// selected. It then adds a page counter if needed, renders the page's controls and
        /// reapplies visibility rules. CurrentTabId and CurrentPage are set here and read by the
        /// rule methods and CheckLastPage.
        /// </summary>
        private void RenderPage(int TabId, int PageId)
        {
            Utilities.DebugTrace(System.Reflection.MethodBase.GetCurrentMethod().Name);

            formStack.Children.Clear();
            CurrentTabId = TabId;

            tabControl = new SegmentedControl() { ClassId = "TabControl", Margin = new Thickness(0, 5, 0, 8), PrimaryColor = IxroliaColors.IxroliaBlue, SecondaryColor = Color.White };


            var items = new List<string>();
            int tabIndex = 0;
            int i = 0;
            foreach (EFormTab tab in formDataInstance_BuildUI.Tabs.Where(o => o.Visible == true))
            {
                items.Add(tab.Name);
                if (tab.Id == TabId)
                {
                    tabIndex = i;
                }
                i++;
            }
            tabControl.TabButtonsSource = items;
            tabControl.SelectedTabIndex = tabIndex;
            tabControl.IsEnabled = false;

            formStack.Children.Add(tabControl);

            // This counter counts every page in the tab, hidden ones included;
            // HideTabPages_ByParentCondition rewrites it using only visible pages.
            if (formDataInstance_BuildUI.Tabs.Where(o => o.Id == TabId).FirstOrDefault().Pages.Count > 1)
            {
                PageNoText = new Label() { Text = "Page " + displayPageNumber.ToString() + " of " + formDataInstance_BuildUI.Tabs.Where(o => o.Id == TabId).FirstOrDefault().Pages.Count.ToString(), VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.EndAndExpand, LineBreakMode = LineBreakMode.WordWrap, TextType = TextType.Text, Style = (Style)Application.Current.Resources["minorLabel"], Padding = new Thickness(0, 0, 0, 0), IsVisible = true };
                formStack.Children.Add(PageNoText);
            }
            CurrentPage = formDataInstance_BuildUI.Tabs.Where(o => o.Id == TabId).FirstOrDefault().Pages.Where(o => o.Id == PageId).FirstOrDefault();
                
            intStackNo = 0; //reset before we start stack
            // CheckLastPage reads CurrentPage, so it must run after the assignment above.
            IsLastPage = this.CheckLastPage();
            FindCotrolAndRenderRecersive(CurrentPage, null, null); //We should not call RenderFormAndGetControls  here because it needs to be called as initial building only. This should be called only at first ever time

            //Foreach parnet controlled by Checkbox/Dropdown then show/hide the child controls according to the value so that it shows initially based on the selected checkbox/dropdwon value
            //Then call disable method that disables all the child controls recersivly as per the parent's value
            foreach (var parentControl in formControls.Where(o => o.ParentObjectId != null && o.ParentObjectId > 0))
            {
                // Each control that has a parent goes through the rules for the whole page. This
                // hides it when its parent's value does not match and sets its own children;
                // RefreshForm and DisableButtons then run for the parent's Id.
                ShowHideChildItemsRecersive(CurrentPage, null, null, parentControl);
                RefreshForm(formStack, null, parentControl.ParentObjectId.ToString(), null);
                DisableButtons();
            }

            //Check if we need to show/hide tabs and pages because of its dependncies
            foreach (var tab in formDataInstance_BuildUI.Tabs.Where(o => o.ParentObjectId != null && o.ParentObjectId > 0))
            {
                // A tab that depends on a control gets the same rules, and through them a rebuilt
                // tab strip, but only when that control exists in formControls.
                if (formControls.Where(o => o.Id == tab.ParentObjectId).Any())
                {
                    ShowHideChildItemsRecersive(CurrentPage, null, null, formControls.Where(o => o.Id == tab.ParentObjectId).FirstOrDefault());
                }
            }

            if (FormInReadOnlyMode)
            {
                // A read-only form is rendered in full and then the whole stack is disabled.
                formStack.IsEnabled = false;
            }
        }

        /// <summary>
        /// Returns true unless the current page differs from the last visible page of the last
        /// visible tab; with no tabs or no visible pages it stays true. Example: visible pages P1,
        /// P2 and P3 with CurrentPage P2 give false.
        /// </summary>
        bool CheckLastPage()
        {
            bool IsLast = true;

            if (formDataInstance_BuildUI != null && formDataInstance_BuildUI.Tabs != null && formDataInstance_BuildUI.Tabs.Count > 0)
            {
                var pagesNoTabDependency = formDataInstance_BuildUI.Tabs.Where(o => o.Visible == true).SelectMany(o => o.Pages.Where(p => p.Visible == true));
                if (pagesNoTabDependency != null && pagesNoTabDependency.Any())
                {
                    var lastPageNoDependency = pagesNoTabDependency.Last();
                    if (CurrentPage.Id != lastPageNoDependency.Id)
                    {
                        IsLast = false;
                    }
                }
            }

            return IsLast;
        }
    }
}
