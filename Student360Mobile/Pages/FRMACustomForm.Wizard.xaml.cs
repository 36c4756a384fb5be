/*
 * Runs a multi-step free or reduced meal application as a wizard over the page list and page
 * groups passed to the constructor. On the first step, OnAppearing loads lookups, earlier children
 * and adults, programs and household contacts from Globals.SisService. It then adds household
 * parents as adults and rebuilds the waiver sharing list before showing a page. DisplayPage
 * deserializes the current page's FormData, refreshes merge field values, sets the footer buttons
 * and renders the controls. Previous and Next move between pages under the PageIsBusy guard, with
 * Next requiring IsValidEntries. Save, Cancel and Submit save or close the modal and report
 * through the "FRMAApplicationSaved" message.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Student360Mobile.CustomControls;
using Student360Mobile.DynamicFramework;
using Student360Mobile.Enumerations;
using Student360Mobile.Helpers;
using Student360Mobile.Models;
using Newtonsoft.Json;
using Xamarin.Auth;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Color = Xamarin.Forms.Color;
using StackLayout = Xamarin.Forms.StackLayout;

namespace Student360Mobile.Pages
{
    public partial class FRMACustomForm : ContentPage
    {
        private string HTML_Controls = "";
        private int commonControlId = 1;
        private string HTMLSummary = "";
        private int RadioButtonGroupNumber = 1;
        /// <summary>
        /// Read by SetButtonState, which greys the Previous icon, and by PreviousButton_Tapped,
        /// which does not move while it is true.
        /// </summary>
        private bool isFirstPage = true;
        private int parentStackSpacing = 4;
        /// <summary>
        /// Set to 1 in the constructor; OnAppearing reloads all lookup data only while it equals 1.
        /// </summary>
        private int CurrentStep = 1;
        private int PaddingTopDefault = 5;
        /// <summary>
        /// DisplayPage resets this to 0 before each RenderEForms call.
        /// </summary>
        private int intStackNo = 1;
        private int PageControlCounter = 1;
        /// <summary>
        /// Only written to the debug trace in NextButton_Tapped.
        /// </summary>
        int Counter = 1;
        /// <summary>
        /// Rebuilds application.InfoSharing as one entry per waiver lookup, in Sequence order, and
        /// keeps entries saved earlier when their WaiverProgramID matches. For example, saved
        /// entries for programs 3 and 7 with lookups 7 (sequence 1) and 5 (sequence 2) give [7
        /// reused with its new CodeDescription, 5 new with empty StudentIds and ShareWith]. Program
        /// 3 is dropped because no lookup names it.
        /// </summary>
        private void normalizeMealWaiverPrograms()
        {
            //MealApplicationConfidentialityWaiverLookup
            try
            {
                //Rearrange and one time initialize the data first time when the application is opened
                if (application != null && confidentiallyWaiverLookups!=null)
                {
                    //Create a snapshot using the previous saved list
                    var oldList = new List<FreeReducedMealAppInfoSharing>();
                    // The snapshot must be taken before InfoSharing is replaced below, because it
                    // is the only source of the saved sharing choices.
                    if (application.InfoSharing != null)
                    {
                        foreach (var item in application.InfoSharing)
                        {
                            // Field-by-field copy; StudentIds still refers to the same list as the
                            // saved entry, so student selections carry over.
                            FreeReducedMealAppInfoSharing o = new FreeReducedMealAppInfoSharing();
                            o.AppID = item.AppID;
                            o.ID = item.ID;
                            o.ProgramName = item.ProgramName;
                            o.ShareWith = item.ShareWith;
                            o.WaiverProgramID = item.WaiverProgramID;
                            o.StudentIds = item.StudentIds;
                            oldList.Add(o);
                        }
                    }
                    //Build the new list
                    application.InfoSharing = new List<FreeReducedMealAppInfoSharing>();
                    // The Sequence order here becomes the display order of InfoSharing.
                    foreach (LookUpData item in confidentiallyWaiverLookups.OrderBy(o => o.Sequence))
                    {
                        int convertedValue = 0;
                        // Lookups whose Id is not an integer get no entry, because matching is by
                        // the numeric WaiverProgramID.
                        if (int.TryParse(item.Id, out convertedValue))
                        {
                            // If the saved list held two entries for one program, only the first
                            // is kept.
                            FreeReducedMealAppInfoSharing sharePoint = oldList.Where(o => o.WaiverProgramID == convertedValue).FirstOrDefault();
                            if (sharePoint != null)
                            {
                                sharePoint.ProgramName = item.CodeDescription;
                                application.InfoSharing.Add(sharePoint);
                            }
                            else
                            {
                                // A program with no saved entry starts with no students and an
                                // empty ShareWith, tied to this application's ID.
                                FreeReducedMealAppInfoSharing o = new FreeReducedMealAppInfoSharing();
                                o.ProgramName = item.CodeDescription;
                                o.WaiverProgramID = convertedValue;
                                o.AppID = application.ID;
                                o.StudentIds = new List<int>();
                                o.ShareWith = "";
                                application.InfoSharing.Add(o);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Stores the pages, groups, application and unenrolled children, sets the footer icon
        /// glyphs and starts the wizard at step 1.
        /// </summary>
        public FRMACustomForm(List<FreeReducedMealAppPages> ApplicationForm, List<FreeReducedMealAppPageGroups> PageGroups
            , FreeReducedMealApp mealApplication, List<FreeReducedMealAppChild> unenrolledChildren)
        {
            allPages = ApplicationForm;
            allGroups = PageGroups;
            InitializeComponent();
            //Setup the number of progression
            StepsBar.Steps = allGroups.Count();
            application = mealApplication;
            SubmitMaterialIcon.Text = "\uE5CA";
            CancelMaterialIcon.Text = "\uE5CD";
            AddMetarialIcon.Text = "\uE145";
            LeftMetarialIcon.Text = "\uE5C4";
            RightMetarialIcon.Text = "\uE5C8";
            SaveFinishLaterMetarialIcon.Text = "\uE8B5";
            // These icons stay grey until SetButtonState sets their real colours in DisplayPage.
            LeftMetarialIcon.TextColor = Color.Gray;
            RightMetarialIcon.TextColor = Color.Gray;
            SaveFinishLaterMetarialIcon.TextColor = Color.Gray;
            //Reset the popup flag, because the popup for adult and child shows only for first case 
            application.displayPreviousChildPopup = false;
            application.displayPreviousAdultPopup = false;
            CurrentStep = 1;
            unEnrolledChildren = unenrolledChildren;
        }

        /// <summary>
        /// Loads reference data on the first step, merges household parents into Adults, fills
        /// Programs if empty, then shows the current page, or page 1 if none is current yet.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (CurrentStep == 1)
            {
                Globals.SuffixList = null;
                // Every service call is started before any await, so the ten requests run at the
                // same time and the awaits below only collect their results.
                Task<List<LookUpData>> suffixLookupTask = Globals.SisService.GetSuffixLookup("");
                Task <List<FreeReducedMealAppChild>> previousChildTask =  Globals.SisService.GetFrmaPreviousChildren(Globals.FRMAFamily.FamilyID, Globals.SelectedYear.Id);
                Task<List<FreeReducedMealAppProgram>> programTask = Globals.SisService.GetFrmaProgram();
                Task<List<EFormMergeFieldDTO>> getMergeFieldsTask = Globals.SisService.GetMergeFields();
                Task<List<FreeReducedMealAppChildIncomeType>> childIncomeTypeTask = Globals.SisService.GetFrmaChildIncomeTypes();
                Task<List<FreeReducedMealAppAdultIncomeType>> adultIncomeTypeTask = Globals.SisService.GetFrmaAdultIncomeTypes();
                
                Task<List<PrimaryContact>> householdDetailsTaks = Globals.SisService.GetHouseholdParentsByFamilyID(Globals.FRMAFamily.FamilyID);
                Task<List<LookUpData>> waiverLookupTask = Globals.SisService.GetMealApplicationConfidentiallyWaiverLookups();
                Task<List<FreeReducedMealAppAdult>> previousAdultTask = Globals.SisService.GetFrmaPreviousAdults(Globals.FRMAFamily.FamilyID, Globals.SelectedYear.Id);
                Task<List<FreeReducedMealAppAdultIncomeSubType>> adultIncomeSubTypeTask = Globals.SisService.GetFrmaAdultIncomeSubTypes();


                Task.WhenAll(suffixLookupTask, previousChildTask, programTask, getMergeFieldsTask, childIncomeTypeTask, householdDetailsTaks
                    , waiverLookupTask, previousAdultTask, adultIncomeTypeTask, adultIncomeSubTypeTask);

                Globals.SuffixList = await suffixLookupTask;
                previousChilds = await previousChildTask;
                previousAdult = await previousAdultTask;
                frmaProgram = await Globals.SisService.GetFrmaProgram();
                childIncomeType = await childIncomeTypeTask;
                MergeFields = await getMergeFieldsTask;
                householdDetails = await householdDetailsTaks;

                confidentiallyWaiverLookups = await waiverLookupTask;
                adultIncomeType = await adultIncomeTypeTask;
                adultIncomeSubTypes = await adultIncomeSubTypeTask;

                // Adds each household contact not yet in Adults, matched by PeopleID. If contacts
                // 10 and 11 exist and Adults already holds PeopleID 10, only 11 is added, with a
                // temporary ID and an empty income list.
                foreach (PrimaryContact parent in householdDetails)
                {
                    if (!application.Adults.Any(o => o.PeopleID == parent.Id))
                    {
                        application.Adults.Add(new FreeReducedMealAppAdult
                        {
                            ID = Globals.getTempID()
                            ,FirstName=parent.FirstName
                            ,LastName=parent.LastName
                            ,AppID = application.ID
                            ,PeopleID = parent.Id
                            ,MiddleName = parent.MiddleName
                            ,OtherParent = false
                            ,Income = new List<FreeReducedMealAppAdultIncome>()
                        });
                    }
                }

                // Starts each first-step load with an empty income selection list.
                incomeSelectedList = new List<IncomeSelected>();
                normalizeMealWaiverPrograms();
            }
            // When the application has no programs, it gets one entry per loaded program with only
            // ProgramID set. Selected keeps its default until the user ticks the program in
            // AddHouseholdPrograms.
            if (application.Programs == null || !application.Programs.Any())
            {
                application.Programs = new List<FreeReducedMealAppHouseholdProgram>();
                foreach (var item in frmaProgram)
                {
                    application.Programs.Add(new FreeReducedMealAppHouseholdProgram { ProgramID = item.ID });
                }
            }
            // Re-entering the page shows the same page order again rather than restarting at 1.
            changePage(currentPage==null?1:currentPage.Order);
            DisplayPage();
        }

        /// <summary>
        /// Fills the values of the merge fields flagged UseOnFRMA, writing only the first field
        /// found for each name. A middle name and its trailing space are added only when present,
        /// so "Ann", "", "Lee" becomes "Ann Lee". Adult Name is skipped while currentAdult is null.
        /// </summary>
        private void UpdateMergeFields()
        {
            if (MergeFields.Where(o => o.FieldName == "<<District Name>>" && o.UseOnFRMA).Any())
            {
                MergeFields.Where(o => o.FieldName == "<<District Name>>" && o.UseOnFRMA).FirstOrDefault().Value = Globals.DistrictLogin.DistrictName;
            }

            if (MergeFields.Where(o => o.FieldName == "<<Selected Year>>" && o.UseOnFRMA).Any())
            {
                MergeFields.Where(o => o.FieldName == "<<Selected Year>>" && o.UseOnFRMA).FirstOrDefault().Value = Globals.SelectedYear.Description;
            }

            if (MergeFields.Where(o => o.FieldName == "<<Adult Name>>" && o.UseOnFRMA).Any() && currentAdult != null)
            {
                MergeFields.Where(o => o.FieldName == "<<Adult Name>>" && o.UseOnFRMA).FirstOrDefault().Value = currentAdult.FirstName + " " + (string.IsNullOrEmpty(currentAdult.MiddleName) ? "" : currentAdult.MiddleName + " ") + currentAdult.LastName;
            }

            if (MergeFields.Where(o => o.FieldName == "<<Child Name>>" && o.UseOnFRMA).Any())
            {
                string childName = "";
                // Student names are joined with a blank line between them, so two students give "A
                // B\n\nC D".
                foreach (var fmaChild in Globals.FMAStudentLunchStatus)
                {
                    childName += (childName == "" ? "" : "\n\n") + fmaChild.FirstName + " " + (string.IsNullOrEmpty(fmaChild.MiddleName) ? "" : fmaChild.MiddleName + " ") + fmaChild.LastName ;
                }
                MergeFields.Where(o => o.FieldName == "<<Child Name>>" && o.UseOnFRMA).FirstOrDefault().Value = childName;
            }
        }

        /// <summary>
        /// The steps run in order: button state from currentPage, FormData parsing, merge field
        /// refresh, control rendering, then PageIsBusy cleared.
        /// </summary>
        private void DisplayPage()
        {
            SetButtonState();
            // With Ignore, Json.NET reads $id, $ref and $type in FormData as plain properties, not
            // as reference or type metadata.
            var settings = new JsonSerializerSettings
            {
                MetadataPropertyHandling = MetadataPropertyHandling.Ignore
            };
            Task.Run(() => formData_Data = JsonConvert.DeserializeObject<EFormData>(currentPage.FormData, settings));
            formData_Data = JsonConvert.DeserializeObject<EFormData>(currentPage.FormData, settings);

            // Merge field values must be current before RenderEForms so the rendered text shows
            // this page's names.
            UpdateMergeFields();
            intStackNo = 0;

            RenderEForms();
            PageIsBusy = false;
        }

        /// <summary>
        /// Every call first resets all footer parts to their defaults and then applies page rules,
        /// so nothing carries over from the previous page.
        /// </summary>
        private void SetButtonState()
        {
            RightMaterialLabel.TextColor = Color.Black;
            RightMetarialIcon.TextColor = Color.Black;
            LeftIconStack.IsVisible = true;
            LeftMetarialIcon.TextColor = Color.Black;
            if (isFirstPage)
            {
                LeftMetarialIcon.TextColor = Color.Gray;
            }
            SaveFinishLaterStack.IsVisible = true;
            SaveFinishLaterMetarialIcon.TextColor = Color.Black;
            CancelStack.IsVisible = true;
            CancelMaterialIcon.TextColor = Color.White;
            RightIconStack.IsVisible = true;
            SubmitButtonStack.IsVisible = false;
            if (!isLastPage)
            {
                RightMetarialIcon.TextColor = Color.Black;
            }
            CustomButtonStack.IsVisible = false;
            AddIconStack.IsVisible = false;
            FormCustomButton.Height = GridLength.Auto;
            // Only page order 9 in the "Children" group shows the Add Child button.
            if (currentPage.GroupName == "Children" && currentPage.Order == 9)
            {
                CustomButtonStack.IsVisible = true;
                AddIconStack.IsVisible = true;
                FormCustomButton.Height = 60;
                AddtMaterialLabel.Text = "Add Child";
            }
            // Page order 12 shows Add Adult whatever its group.
            if (currentPage.Order == 12)
            {
                CustomButtonStack.IsVisible = true;
                AddIconStack.IsVisible = true;
                FormCustomButton.Height = 60;
                AddtMaterialLabel.Text = "Add Adult";
            }
            // On order 24 the Next label turns grey, and NextButton_Tapped refuses to advance
            // while it is grey, so Submit is the way forward.
            if (currentPage.Order == 24 || isLastPage)
            {
                SubmitButtonStack.IsVisible = true;
                RightMaterialLabel.TextColor = Color.Gray;
                RightMetarialIcon.TextColor = Color.Gray;
                // The last page keeps only the right-hand button, now labelled Close, which both
                // tap handlers treat as closing the modal.
                if (isLastPage)
                {
                    SubmitButtonStack.IsVisible = false;
                    CancelStack.IsVisible = false;
                    LeftIconStack.IsVisible = false;
                    SaveFinishLaterStack.IsVisible = false;
                    RightMaterialLabel.TextColor = Color.Black;
                    RightMetarialIcon.TextColor = Color.Black;
                    RightMaterialLabel.Text = "Close";
                    RightMetarialIcon.Text = "\uE5CD";
                }
            }
        }

        /// <summary>
        /// Hiding the footer and holding PageIsBusy for 800 ms absorbs repeated taps while the page
        /// is redrawn.
        /// </summary>
        private async void PreviousButton_Tapped(object sender, EventArgs e)
        {
            if (!PageIsBusy)
            {
                FooterButtonStack.IsVisible = false;
                PageIsBusy = true;
                if (!isFirstPage)
                {
                    int previousPageIndex=getPreviousPageIndex();
                    changePage(previousPageIndex);
                    DisplayPage();
                    
                }           
                await Task.Delay(800);
                FooterButtonStack.IsVisible = true;
                PageIsBusy = false;
            }
        }

        /// <summary>
        /// Saves the application with status "not submitted" and closes the modal. The loading
        /// indicator is shown before the busy check and hidden after it either way.
        /// </summary>
        private async void SaveFinishLaterButton_Tapped(object sender, EventArgs e)
        {
            UserDialogs.Instance.ShowLoading();
            if (!PageIsBusy)
            {
                PageIsBusy = true;
                application.Status = "not submitted";
                await Globals.SisService.SaveFRMAApplication(application);
                MessagingCenter.Send<object, object>(this, "FRMAApplicationSaved", false);
                Navigation.PopModalAsync();
            }
            UserDialogs.Instance.HideLoading();
        }

        /// <summary>
        /// Submission needs both a signer and a certifier name, which the signature checkbox sets.
        /// It then builds the HTML and, only if any was produced, stores the first HTML as the PDF
        /// source. Annual amounts are computed for every child and adult income, the application is
        /// saved and page 25 is shown.
        /// </summary>
        private async void SubmitButton_Tapped(object sender, EventArgs e)
        {
            // On the last page this button only closes the modal.
            if (isLastPage)
            {
                Navigation.PopModalAsync();
                return;
            }
            if (string.IsNullOrEmpty(application.SignedByName) || string.IsNullOrEmpty(application.CertifiedByName))
            {
                await DisplayAlert("Error", "I certify.. : must be checked before the application can be submitted. ", "Ok");
                return;
            }
            UserDialogs.Instance.ShowLoading();
            SetCompletedPage(currentPage);
            CreateHTML();
            if (htmlForPDF.Any())
            {
                application.Status = "mobilesubmitted";
                application.SubmittedBy = Globals.User.MemberId;
                application.SubmittedDate = DateTime.Now;
                // ConvertedToAnnual turns each income's Frequency, Per, Hours and Amount into a
                // yearly figure before the save.
                foreach (var item in application.Children.Where(o => o.Income != null && o.Income.Any()).ToList())
                {
                    foreach (var incomeItem in item.Income)
                    {
                        incomeItem.ConvertedToAnnual = ConvertedToAnnual(incomeItem.Frequency, incomeItem.Per, incomeItem.Hours, incomeItem.Amount);
                    }
                }
                foreach (var item in application.Adults.Where(o => o.Income != null && o.Income.Any()).ToList())
                {
                    foreach (var incomeItem in item.Income)
                    {
                        incomeItem.ConvertedToAnnual = ConvertedToAnnual(incomeItem.Frequency, incomeItem.Per, incomeItem.Hours, incomeItem.Amount);
                    }
                }
                application.ApplicationAsPDF = htmlForPDF.FirstOrDefault().HTML;
                await Globals.SisService.SaveFRMAApplication(application);
                UserDialogs.Instance.HideLoading();
                changePage(25);
                DisplayPage();
            }
            else
            {
                UserDialogs.Instance.HideLoading();
            }
        }

        /// <summary>
        /// Validates the current page, marks it completed and moves to the index from
        /// getNextPageIndex. On the last page it sends the saved message and closes instead.
        /// </summary>
        private async void NextButton_Tapped(object sender, EventArgs e)
        {
            if (isLastPage)
            {
                MessagingCenter.Send<object, object>(this, "FRMAApplicationSaved", false);
                Navigation.PopModalAsync();
                return;
            }
            // A grey Next label marks pages such as order 24 where advancing is blocked.
            if (!PageIsBusy && RightMaterialLabel.TextColor != Color.Gray)
            {
                FooterButtonStack.IsVisible = false;
                PageIsBusy = true;
                Utilities.DebugTrace("Counter="+Counter.ToString());
                if (await IsValidEntries())
                {
                    SetCompletedPage(currentPage);
                    int nextPageIndex = getNextPageIndex();
                    changePage(nextPageIndex);
                    DisplayPage();
                    
                }                
                await Task.Delay(800);
                PageIsBusy = false;
                FooterButtonStack.IsVisible = true;
            }
        }

        /// <summary>
        /// With unsaved changes it asks whether to save first. Otherwise it closes at once with the
        /// saved message carrying false.
        /// </summary>
        private async void CancelButton_Tapped(object sender, EventArgs e)
        {
            if (IsDirty)
            {
                // The handler is subscribed before the popup is shown so the answer is not missed.
                // It unsubscribes itself first, so each popup reply is handled once.
                MessagingCenter.Subscribe<CommonMultiSelectCombo>(this, "MULTICOMBOBUTTONMODECOMPLETE".ToString(), (sender1) =>
                {
                    MessagingCenter.Unsubscribe<CommonMultiSelectCombo>(this, "MULTICOMBOBUTTONMODECOMPLETE".ToString());

                    // Replies from other screens are ignored through the RedirectedFrom check, and
                    // the shared reply is cleared after use.
                    if (Globals.MultiSelectComboData != null && !string.IsNullOrEmpty(Globals.MultiSelectComboData.SelectedItemString)
                        && Globals.MultiSelectComboData.RedirectedFrom == "FRMASaveContinue")
                    {
                        if (Globals.MultiSelectComboData.SelectedItemString == "Save and Continue")
                        {
                            // "Save and Continue" goes through the same save-and-close path as the
                            // save button.
                            SaveFinishLaterButton_Tapped(null, null);
                        }
                        else if (Globals.MultiSelectComboData.SelectedItemString == "Continue without Saving")
                        {
                            MessagingCenter.Send<object, object>(this, "FRMAApplicationSaved", false);
                            Navigation.PopModalAsync();
                        }
                        Globals.MultiSelectComboData = null;
                    }
                });
                DisplaySaveAndContinuePopup();
            }
            else
            {
                MessagingCenter.Send<object, object>(this, "FRMAApplicationSaved", false);
                Navigation.PopModalAsync();
            }
        }

        /// <summary>
        /// Opens the add-person modal in a mode chosen by page order: 9 gives Child, 12 gives
        /// Adult, and any other order gives Student. The application is handed over through
        /// Globals.FreeReducedMealData.
        /// </summary>
        private void AddStudentButton_Tapped(object sender, EventArgs e)
        {
            IsDirty = true;
            Globals.FreeReducedMealData = application;
            FRMAAddOtherStudent.PageMode m=FRMAAddOtherStudent.PageMode.Student;
            if (currentPage.Order == 4)
            {
                m= FRMAAddOtherStudent.PageMode.Student;
            }
            if (currentPage.Order == 9)
            {
                m= FRMAAddOtherStudent.PageMode.Child;
            }
            if (currentPage.Order == 12)
            {
                m= FRMAAddOtherStudent.PageMode.Adult;
            }
            // One-time subscription set before the push; when the modal reports back, the page
            // takes the application from Globals so the added people appear.
            MessagingCenter.Subscribe<FRMAAddOtherStudent>(this, "AddOtherStudentCalled", (s) =>
            {
                MessagingCenter.Unsubscribe<FRMAAddOtherStudent>(this, "AddOtherStudentCalled");
                application = Globals.FreeReducedMealData;
            });
            Navigation.PushModalAsync(new FRMAAddOtherStudent(m));
        }
    }
}
