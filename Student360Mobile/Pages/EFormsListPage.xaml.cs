/*
 * Shows the e-forms that the signed-in student, parent or staff user can fill in, split into
 * Required and Optional tabs, and opens the one that is tapped. On each appearance GetData reloads
 * allItems from Globals.SisService, and OnAppearing marks forms whose date range excludes today.
 * UpdateList then filters allItems into displayedItems, and PrepDisplayedItems and DueDateCheck
 * set labels and colors before the list is bound. A tap fetches the full form and, by its state,
 * shows an alert, asks for a student or year, opens a PDF, or pushes a modal EFormEntry.
 * OpenYearSelector works through the shared Globals.MultiSelectComboData and a MessagingCenter
 * message, and sets RedirectFromMultiSelectCombo so the next OnAppearing skips the reload.
 */
using Acr.UserDialogs;
using Student360Mobile.CustomControls;
using Student360Mobile.Enumerations;
using Student360Mobile.Models;
using Student360Mobile.Resx;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EFormsListPage : ContentPage
    {
        /// <summary>
        /// Unfiltered items from the last GetData; the service result replaces this list on every
        /// load.
        /// </summary>
        List<EFormsListItem> allItems = new List<EFormsListItem>();
        /// <summary>
        /// Mirrors ShowCompletedCheckbox; only ShowCompletedCheckbox_CheckedChanged sets it.
        /// </summary>
        bool showCompleted = false;

        /// <summary>
        /// Picks the service call in GetData, the staff title in Setup, and whether
        /// PrepDisplayedItems writes "for ..." labels.
        /// </summary>
        NavigationType navigationType = NavigationType.StudentEforms;
        /// <summary>
        /// Deferred LINQ query over allItems built by UpdateList; each enumeration re-runs the
        /// filters but yields the same item objects, so the changes PrepDisplayedItems makes to
        /// them stay visible.
        /// </summary>
        IEnumerable<EFormsListItem> displayedItems = null;

        /// <summary>
        /// Set true just before the year chooser is pushed, so the OnAppearing that follows its
        /// dismissal returns early without reloading; every other push sets it false.
        /// </summary>
        bool RedirectFromMultiSelectCombo = false;

        /// <summary>
        /// Student e-forms, starting on the Required tab.
        /// </summary>
        public EFormsListPage()
        {
            navigationType = NavigationType.StudentEforms;
            Setup();
        }

        public EFormsListPage(NavigationType navigation = NavigationType.StudentEforms)
        {
            navigationType = navigation;
            Setup();
        }

        /// <summary>
        /// tabIndex 0 opens the Required tab and 1 opens the Optional tab, in the order Setup gives
        /// the tab labels.
        /// </summary>
        public EFormsListPage(int tabIndex, NavigationType navigation = NavigationType.StudentEforms)
        {
            navigationType = navigation;
            Setup(tabIndex);
        }

        void Setup(int index = 0)
        {
            // Must run before TabSelector and Title are touched, because those controls are
            // created here.
            InitializeComponent();

            if(navigationType == NavigationType.StaffEforms)
            {
                // Only staff lists change the title; otherwise the title set in XAML stays.
                Title = AppResources.Staff + " " + AppResources.EForms;
            }

            allItems = new List<EFormsListItem>();

            // The order matters: UpdateList treats index 0 as Required and any other index as
            // Optional.
            TabSelector.TabButtonsSource = new List<string>() { "Required", "Optional" };
            TabSelector.SelectedTabIndex = index;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Coming back from the photo picker or camera, or from the year chooser, leaves the
            // list as it is; the flag is cleared so that the next appearance reloads.
            if (Globals.ReturningFromPhotoSelectOrCamera || RedirectFromMultiSelectCombo)
            {
                RedirectFromMultiSelectCombo = false;
                return;
            }

            // Awaited first because GetData replaces allItems, which the date loop below reads.
            await GetData();

            //Mark forms as "Don't Show" in list if form's date range doesn't include today
            if (Globals.SelectedYear.Status == 1)
            {
                // Status 1 is the year this page treats as the current one; the date check only
                // runs for it.
                DateTime now = DateTime.Now;

                foreach (EFormsListItem item in allItems)
                {
                    // A missing date becomes DateTime.MinValue (year 1), so the Year > 1 tests
                    // treat a missing start or end as open-ended. For example, with no start date
                    // and an end date of yesterday, the form is marked.
                    DateTime start = item.StartDate.GetValueOrDefault();
                    DateTime end = item.EndDate.GetValueOrDefault();

                    if ((start.Year > 1 && start.Date > now.Date) || (end.Year > 1 && end.Date < now.Date))
                    {
                        // "dontshow" fails the IsInstanceActive == "active" test and the
                        // "complete" test that UpdateList applies for non-V10 logins.
                        item.IsInstanceActive = "dontshow";
                        item.Status = "dontshow";
                    }
                }
            }
            //THIS IS IN CASE USER SELECTS AN "INACTIVE" YEAR FOR STUDENT. IN SUCH CASE DEFAULT IS TO SHOW COMPLETED EFORMS
            else
            {
                // Checking the box raises CheckedChanged when the value changes, which sets
                // showCompleted and runs UpdateList; the call below then runs UpdateList again.
                ShowCompletedCheckbox.IsChecked = true;
            }

            UpdateList();
        }

        private void TabSelector_SelectedTabIndexChanged(object sender, SelectedTabIndexEventArgs e)
        {
            // Switching tabs only filters the loaded items again; nothing is fetched.
            UpdateList();
        }

        void ShowCompletedLabel_Tapped(object sender, EventArgs e)
        {
            // Flipping the checkbox goes through ShowCompletedCheckbox_CheckedChanged, so the list
            // updates from there.
            ShowCompletedCheckbox.IsChecked = !ShowCompletedCheckbox.IsChecked;
        }

        async void EFormListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            object obj = e.SelectedItem;
            EFormsListItem tappedItem = obj as EFormsListItem;
            if (tappedItem != null)
            {
                // Forms not built for mobile cannot be opened here; the user may open the service
                // base address in the browser instead.
                if (tappedItem.IsMobile == false)
                {
                    string url = Globals.SisService.BASEURI;
                    bool answer = await DisplayAlert(AppResources.FormUnavailable, $"{AppResources.FormTooWide} {url}", AppResources.GoNow, AppResources.Cancel);
                    if (answer)
                    {
                        await Browser.OpenAsync(new Uri(url));
                    }
                }
                else
                {
                    // The summary row from the list is swapped for the full form from the service;
                    // if that returns null, nothing opens and only the selection is cleared below.
                    UserDialogs.Instance.ShowLoading();
                    EFormsListItem data = await Globals.SisService.PopulateFormData(tappedItem);
                    UserDialogs.Instance.HideLoading();

                    if (data != null)
                    {
                        //get pdf data
                        string allPdfData = data.PDFDataBase64 ?? data.TranslatedPDF;

                        //normalize lowercase "<<student" placeholders
                        data.FormData = data.FormData.Replace("<<student", "<<Student").Replace("&lt;&lt;student", "&lt;&lt;Student");

                        //######### BLOCKING USER FROM EDITING ANYTHING IF IT'S MANUALLY SUBMITTED #############
                        if (data.ManualSubmission == true)
                        {
                            // A manual submission stops every other branch. The selection is
                            // cleared here because the return skips the clearing at the end of the
                            // method.
                            await DisplayAlert(AppResources.ManualSubmission, AppResources.FormWasManuallySubmitted, "OK");
                            if (sender is ListView manualListView) manualListView.SelectedItem = null;
                            return;
                        }
                        //######## ALLOW MULTIPLE STARTS: DISPLAY MULTIPLE #########
                        else if (data.AllowMultiple == true && (data.ID == null || data.ID == 0) && data.TemplateType != "family")
                        {
                            // This branch covers multi-start forms not yet begun (ID null or 0)
                            // that are not family templates. A UserType 1 user with a selected
                            // student opens a student template for that student straight away,
                            // without choosing a year.
                            if (Globals.User.UserType == 1 && data.TemplateType == "student" && Globals.SelectedStudent != null && Globals.SelectedStudent.Id > 0)
                            {
                                data.Student_ID = Globals.SelectedStudent.Id;
                                data.Family_ID = Globals.SelectedStudent.FamilyId;
                                RedirectFromMultiSelectCombo = false;
                                await Navigation.PushModalAsync(new EFormEntry(data, 0));
                            }
                            else
                            {
                                List<Student> distinctStudents = new List<Student>();
                                // The service can list the same student more than once; only the
                                // first entry for each Id is kept.
                                foreach (Student student in await Globals.SisService.GetEFormStudentsByInstanceId(data.Instance_ID))
                                {
                                    if (!distinctStudents.Any(s => s.Id == student.Id))
                                    {
                                        distinctStudents.Add(student);
                                    }
                                }

                                // With exactly one student, no prompt is shown. With none, the
                                // else branch shows a sheet with only Cancel, which ends at the
                                // null check below.
                                if (distinctStudents.Count == 1)
                                {
                                    data.Student_ID = distinctStudents[0].Id;
                                    data.Family_ID = distinctStudents[0].FamilyId;

                                    if (data.ShowInAllYears == true)
                                    {
                                        OpenYearSelector(data);
                                    }
                                    else
                                    {
                                        RedirectFromMultiSelectCombo = false;
                                        await Navigation.PushModalAsync(new EFormEntry(data, 0));
                                    }
                                }
                                else
                                {
                                    List<string> docs = new List<string>();
                                    foreach (Student i in distinctStudents)
                                    {
                                        // DisplayName is built here because the sheet returns only
                                        // the chosen text, which is matched back to a student
                                        // below; with identical names, the first match wins.
                                        i.DisplayName = i.FirstName + " " + i.LastName;
                                        docs.Add(i.DisplayName);
                                    }
                                    docs.Sort();

                                    //Get user to select active student 
                                    string action = await DisplayActionSheet(AppResources.SelectStudent, AppResources.Cancel, null, docs.ToArray());

                                    string selectedName = action;
                                    Student selectedStudent = distinctStudents.FirstOrDefault(s => s.DisplayName == selectedName);
                                    // Cancel returns text that matches no name, so selectedStudent
                                    // is null and nothing opens.
                                    if (selectedStudent == null)
                                    {
                                        if (sender is ListView chooserListView) chooserListView.SelectedItem = null;
                                        return;
                                    }

                                    data.Student_ID = selectedStudent.Id;
                                    data.Family_ID = selectedStudent.FamilyId;

                                    if (data.ShowInAllYears == true)
                                    {
                                        OpenYearSelector(data);
                                    }
                                    else
                                    {
                                        RedirectFromMultiSelectCombo = false;
                                        await Navigation.PushModalAsync(new EFormEntry(data, 0));
                                    }
                                }
                            }
                        }
                        //UNFINISHED
                        else if ((data.ID != null && data.ID > 0) && (data.Status.ToLower() == "not submitted" && !data.IsLastStatusDelete))
                        {
                            // This branch handles a saved draft that is "not submitted" and whose
                            // last status is not a delete. The last update is preferred over
                            // creation for both the date and the name shown.
                            DateTime? date = data.LastUpdatedOn ?? data.CreatedOn;
                            string name = String.IsNullOrEmpty(data.LastUpdatedByName) ? data.CreatedByName : data.LastUpdatedByName;
                            // A reopened form is described as submitted, then reopened, instead of
                            // unfinished.
                            string prefix = data.HasBeenReOpened ? AppResources.EFormWasSubmitted : AppResources.UnfinishedEForm;
                            string suffix = data.HasBeenReOpened ? AppResources.ButReopened : String.Empty;
                            // The date is formatted MM/dd/yy.
                            string message = $"{prefix} {date:MM/dd/yy} {AppResources.By} {name}{suffix}. {AppResources.ContinueOrAbandonEform}";

                            //Ask to continue on that form. If they answer yes, continue on that form. If they say no, abandon form and start a new one
                            bool answer = await DisplayAlert(data.InstanceName, message, AppResources.Continue, AppResources.StartOver);
                            // Continue opens the fetched draft with its saved values; Start Over
                            // opens the original list item instead of the fetched data.
                            if (answer)
                            {
                                RedirectFromMultiSelectCombo = false;
                                await Navigation.PushModalAsync(new EFormEntry(data, 0));
                            }
                            else
                            {
                                RedirectFromMultiSelectCombo = false;
                                await Navigation.PushModalAsync(new EFormEntry(tappedItem, 0));
                            }
                        }
                        //UNFINISHED+ REOPENED
                        else if (data.ID != null && data.ID > 0 && data.IsLastStatusDelete)
                        {
                            // Forms whose last status is a delete open straight into entry, with
                            // no prompt.
                            RedirectFromMultiSelectCombo = false;
                            await Navigation.PushModalAsync(new EFormEntry(data, 0));
                        }
                        else if (!string.IsNullOrEmpty(allPdfData))
                        {
                            // Reached only when no branch above matched, so forms with PDF data
                            // show the document instead of an entry page.
                            await Utilities.ShowDocument("eForm.pdf", allPdfData, "application/pdf");
                        }
                        else if (data.ID != null && data.ID > 0 && data.Status.ToLower() == "rejected" && !data.IsLastStatusDelete)
                        {
                            // Rejected forms without PDF data reopen for editing.
                            RedirectFromMultiSelectCombo = false;
                            await Navigation.PushModalAsync(new EFormEntry(data, 0));
                        }
                        else if (data.ID != null && data.ID == 0)
                        {
                            // A form not yet started opens for entry, after a year choice if it
                            // shows in all years. An ID of null matches no branch, so nothing
                            // opens.
                            if (data.ShowInAllYears == true)
                            {
                                OpenYearSelector(data);
                            }
                            else
                            {
                                RedirectFromMultiSelectCombo = false;
                                await Navigation.PushModalAsync(new EFormEntry(data, 0));
                            }
                        }
                    }
                }
            }

            //Clear selected indicator on form label
            var listView = sender as ListView;
            // Cleared so the same row can be tapped again, since ItemSelected fires only when the
            // selection changes.
            if (listView != null)
            { listView.SelectedItem = null; }
        }

        /// <summary>
        /// async void and called without await: it returns to the tap handler before the user picks
        /// a year, and the choice is handled in the MessagingCenter callback. Year sources are
        /// tried in order: V10 enrollment years, then years for UserType 1, then enabled years of
        /// the selected year's school.
        /// </summary>
        private async void OpenYearSelector(EFormsListItem data)
        {
            List<Year> yearlist = new List<Year>();

            if (Globals.DistrictLogin.V10 && Globals.EnrollmentYearsV10 != null)
            {
                yearlist = Utilities.DeepClone<List<Year>>(Globals.EnrollmentYearsV10);
            }
            else if (Globals.User.UserType == 1 && Globals.YearsC360ForV9Teachers != null)
            {
                yearlist = Utilities.DeepClone<List<Year>>(Globals.YearsC360ForV9Teachers);
            }
            else
            {
                yearlist = Utilities.DeepClone<List<Year>>(Globals.YearList.Where(o => o.SchoolID == Globals.SelectedYear.SchoolID && o.Disabled == false).ToList());
            }

            //keep only years starting on or after the selected year
            if (yearlist != null)
            {
                // If no year starts on or after the selected year, no chooser opens and nothing
                // tells the user.
                if (yearlist.Any(o => o.StartDate >= Globals.SelectedYear.StartDate))
                {
                    yearlist = yearlist.Where(o => o.StartDate.Date >= Globals.SelectedYear.StartDate.Date).ToList();

                    // CommonMultiSelectCombo reads these options from the global, so they are
                    // filled before it is pushed.
                    Globals.MultiSelectComboData = new MultiSelectComboOptions();
                    Globals.MultiSelectComboData.items = new List<LookUpData>();
                    Globals.MultiSelectComboData.CancelButtonText = "Cancel";
                    Globals.MultiSelectComboData.ConvertInButtonMode = true;
                    Globals.MultiSelectComboData.RedirectedFrom = "EFormListPage";
                    Globals.MultiSelectComboData.HeaderText = "Select Year";
                    Globals.MultiSelectComboData.pageText = $"{data.InstanceName}\nFor which year are you submitting this e-Form?";
                    Globals.MultiSelectComboData.BlankFieldText = "";
                    Globals.MultiSelectComboData.HideSelectAll = true;
                    Globals.MultiSelectComboData.HideClearAll = true;

                    foreach (Year i in yearlist)
                    {
                        // Each year is listed by its Description; the callback later matches the
                        // chosen text against Description, not Id.
                        Globals.MultiSelectComboData.items.Add(new LookUpData()
                        {
                            Id = i.Id.ToString(),
                            Code = i.Description,
                            CodeDescription = i.Description,
                            Default = false,
                            Sequence = 0
                        });
                    }

                    // Subscribed before the chooser is pushed so that its completion message is
                    // caught. The handler unsubscribes first, so it runs only once for each
                    // opening, and it keeps yearlist and data from this call.
                    MessagingCenter.Subscribe<CommonMultiSelectCombo>(this, "MULTICOMBOBUTTONMODECOMPLETE", async (CommonMultiSelectCombo sender) =>
                    {
                        MessagingCenter.Unsubscribe<CommonMultiSelectCombo>(this, "MULTICOMBOBUTTONMODECOMPLETE");

                        // An empty selection, such as a cancel, opens nothing; the global is still
                        // cleared below.
                        if (Globals.MultiSelectComboData != null && !String.IsNullOrEmpty(Globals.MultiSelectComboData.SelectedItemString))
                        {
                            UserDialogs.Instance.ShowLoading();

                            if (yearlist.Any(o => o.Description == Globals.MultiSelectComboData.SelectedItemString))
                            {
                                Year selectedYear = yearlist.Where(o => o.Description == Globals.MultiSelectComboData.SelectedItemString).FirstOrDefault();

                                //V10 also requires AYIdentifier
                                if (Globals.DistrictLogin.V10)
                                {
                                    // V10 logins also need the year's AYIdentifier on the form;
                                    // other logins need only Year_ID.
                                    data.AYIdentifier = selectedYear.AYIdentifier;
                                    data.Year_ID = selectedYear.Id;
                                }
                                else
                                {
                                    data.Year_ID = selectedYear.Id;
                                }

                                RedirectFromMultiSelectCombo = false;
                                // The chosen year id goes to EFormEntry, where every other path
                                // passes 0.
                                await Navigation.PushModalAsync(new EFormEntry(data, selectedYear.Id));
                            }

                            // Hidden only after the entry page push is awaited, or at once when no
                            // year matched.
                            UserDialogs.Instance.HideLoading();
                        }

                        // Cleared after every completion message, whether or not a year was
                        // chosen.
                        Globals.MultiSelectComboData = null;
                    });

                    // Set before the push so that dismissing the chooser does not reload the list.
                    RedirectFromMultiSelectCombo = true;
                    await Navigation.PushModalAsync(new CommonMultiSelectCombo());
                }
            }
        }

        private void ShowCompletedCheckbox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            showCompleted = e.Value;
            UpdateList();
        }

        private void UpdateList()
        {
            bool showRequired = (TabSelector.SelectedTabIndex == 0);
            // Role filter: UserType 3 sees forms students can complete or of Type "student",
            // UserType 1 sees those staff can complete or of TemplateType "staff", and UserType 2
            // sees those parents can complete or of Type "parent". Any other user type sees
            // nothing.
            displayedItems = allItems.Where(x => ((x.StudentsCanComplete == true || (x.Type != null && x.Type.ToLower() == "student")) && Globals.User.UserType == 3) || ((x.StaffCanComplete == true || (x.TemplateType != null && x.TemplateType.ToLower() == "staff")) && Globals.User.UserType == 1) || ((x.ParentsCanComplete == true || (x.Type != null && x.Type.ToLower() == "parent")) && Globals.User.UserType == 2));
            // Tab 0 keeps items with Required true, and any other tab keeps those with Required
            // false.
            displayedItems = displayedItems.Where(x => (x.Required == true && showRequired) || (x.Required == false && !showRequired));

            //Filter by completed and active statuses
            if (!showCompleted)
            {
                // Unchecked hides completed forms; non-V10 logins also need an active instance,
                // which drops the "dontshow" rows.
                displayedItems = displayedItems.Where(x => (x.Status.ToLower() != "complete"));
                if (!Globals.DistrictLogin.V10)
                {
                    displayedItems = displayedItems.Where(x => (x.IsInstanceActive.ToLower() == "active"));
                }
            }
            else
            {
                if (!Globals.DistrictLogin.V10)
                {
                    // Checked on non-V10 shows rows that are complete or active. On V10 the only
                    // filter is the selected year's AYIdentifier.
                    displayedItems = displayedItems.Where(x => (x.Status.ToLower() == "complete" || x.IsInstanceActive.ToLower() == "active"));
                }
                else
                {
                    displayedItems = displayedItems.Where(e => e.AYIdentifier == Globals.SelectedYear.AYIdentifier);
                }
            }

            //Only keep submitted eForms if we're not on "Now" year.

            if (Globals.SelectedYear.Status != 1)
            {
                // This condition comes down to "V10, or Status is not 2". For a non-current year
                // it drops drafts, blank or rejected rows, and unstarted multi-start rows; a
                // non-V10 year with Status 2 keeps them.
                if (Globals.DistrictLogin.V10 || (!Globals.DistrictLogin.V10 && Globals.SelectedYear.Status != 2))
                {
                    displayedItems = displayedItems.Where(x => (x.Status.ToLower() != "not submitted" && x.Status.ToLower() != "" && x.Status.ToLower() != "rejected") && !(x.AllowMultiple && x.ID == 0));
                }
            }

            // Must run before binding, because it sets the display text and colors that the rows
            // read.
            PrepDisplayedItems();

            List<EFormsListItem> ItemsWithSectionHeaders = displayedItems.ToList();

            vm.allEformItems = new System.Collections.ObjectModel.ObservableCollection<EFormsListItem>(ItemsWithSectionHeaders);

            // Sorted by InstanceName, then ID, so the multi-start instances of one form sit
            // together.
            EFormListView.ItemsSource = vm.allEformItems.OrderBy(e => e.InstanceName).ThenBy(e => e.ID).ToList();

            NoFormsLabel.Text = (showRequired) ? AppResources.NoRequiredEFormsToSubmit : AppResources.NoEFormsToSubmit;
            // Count() runs the whole filter chain over allItems again.
            NoFormsLabel.IsVisible = displayedItems.Count() == 0;
        }

        private void PrepDisplayedItems()
        {
            foreach (EFormsListItem item in displayedItems)
            {
                //only if user is a parent/student
                //for multiple students, show "for Family" instead of the names
                if (navigationType != NavigationType.StaffEforms)
                {
                    // Several students become "for Family"; with no StudentNames, the Student
                    // field is shown instead.
                    if (item.StudentNames?.Count > 1)
                    {
                        item.ForLabelText = "for Family";
                    }
                    else if (item.StudentNames?.Count == 1)
                    {
                        item.ForLabelText = $"for {item.StudentNames[0]}";
                    }
                    else
                    {
                        item.ForLabelText = $"for Student {item.Student}";
                    }
                }

                item.InstanceNameString = item.InstanceName;

                //if instance is a onceper, attach its date to end
                if (item.ID == 0)
                {
                    if (item.CompletionDue && item.CompletionDueOption == "OncePer")
                    {
                        // An unstarted once-per form shows today's date after its name.
                        item.InstanceNameString += String.Format(" - {0:MM/dd/yy}", DateTime.Now);
                    }
                }

                // DueDateCheck sets SubmittedString to the raw status, so the "[Create New]" and
                // "Submitted by" text below must come after it to replace that value.
                DueDateCheck(item);

                //if form was not started and allows multiple ("Create new"), create a background shading that you can see and tap on
                if (item.AllowMultiple && item.ID == 0)
                {
                    // A shaded "[Create New]" row marks a multi-start form that has not been
                    // started.
                    item.RowBackgroundColor = Color.FromHex("#e8eaf6");
                    item.ShowCreateNew = true;
                }
                else
                {
                    item.RowBackgroundColor = Color.Transparent;
                    item.ShowCreateNew = false;
                }

                if (item.ShowCreateNew)
                {
                    item.SubmittedString = "[Create New]";
                }

                //put date indicated that form was last submitted
                if (item.Status.ToLower() == "submitted")
                {
                    item.SubmittedString = "Submitted by " + item.SubmittedByName + " on ";
                    // V10 uses SubmittedDate and other logins use SubmittedOn; a missing value
                    // prints as DateTime.MinValue.
                    item.SubmittedString += Globals.DistrictLogin.V10 ? String.Format("{0:MM/dd/yy}", item.SubmittedDate.GetValueOrDefault()) : String.Format("{0:MM/dd/yy}", item.SubmittedOn.GetValueOrDefault());
                    item.SubmittedColor = IxroliaColors.FontColor;
                }

                if (item.AllowMultiple && item.ShowInAllYears)
                {
                    // An unstarted form offered in all years gets no single year, so it shows
                    // "Multiple".
                    if (item.ID.GetValueOrDefault() <= 0)
                    {
                        item.SubmittedYearString = "Multiple";
                    }
                }

                //put Year indicated that form was last submitted
                if (!item.ShowInAllYears || item.ID > 0)
                {
                    // Otherwise the year's Description is looked up by Year_ID; if no year
                    // matches, the year text is left as it was.
                    if (Globals.YearList.Any(o => o.Id == item.Year_ID))
                    {
                        item.SubmittedYearString = Globals.YearList.Where(o => o.Id == item.Year_ID).FirstOrDefault().Description;
                    }
                }
            }
        }

        /// <summary>
        /// True only for forms with a due rule that are still open: blank status with ID 0, "not
        /// submitted", or "rejected". "dueby" is past due once DueDate is earlier than now;
        /// "onceper" counts as due only for required daily forms.
        /// </summary>
        private bool PastDueCheck(EFormsListItem row)
        {
            bool PastDue = false;

            //check if it has a due date and it's required
            if (row.CompletionDue == true && !string.IsNullOrEmpty(row.CompletionDueOption))
            {
                if ((string.IsNullOrEmpty(row.Status) && row.ID == 0) || (row.Status.ToLower() == "not submitted" || row.Status.ToLower() == "rejected"))
                {
                    if (row.CompletionDueOption.ToLower() == "dueby")
                    {
                        PastDue = (row.DueDate.HasValue && row.DueDate < DateTime.Now);
                    }
                    else if (row.CompletionDueOption.ToLower() == "onceper")
                    {
                        PastDue = (row.Frequency.ToLower() == "day" && row.Required == true);
                    }
                }
            }

            return PastDue;
        }

        private void DueDateCheck(EFormsListItem row)
        {
            //Display due date color text and background color based on due date
            var date = row.DueDate.GetValueOrDefault(); //default is min value
            // A past-due row shows "Due Now" in white on red, whatever its date.
            if (PastDueCheck(row) == true)
            {
                row.DueDateBackgroundColor = Color.Red;
                row.DueDateFontFamily = Utilities.BoldFont();
                row.DueDateTextColor = Color.White;
                row.DeadlineLabelColor = IxroliaColors.FontColor;
                row.DueDateDisplayString = "Due Now";
            }
            else if (row.DueDate.HasValue && ((row.Status == "" && row.ID == 0) || row.Status.ToLower() == "not submitted" || row.Status.ToLower() == "rejected"))
            {
                if (date.AddDays(-3) < DateTime.Now)
                {
                    row.DueDateBackgroundColor = Color.Red;
                    row.DueDateFontFamily = Utilities.BoldFont();
                    row.DeadlineLabelColor = IxroliaColors.FontColor;
                    row.DueDateTextColor = Color.White;
                    row.DueDateDisplayString = String.Format("Deadline {0:MM/dd/yy}", date);
                }
                else if (date.AddDays(-7) < DateTime.Now)
                {
                    row.DueDateBackgroundColor = IxroliaColors.IxroliaOrange;
                    row.DueDateFontFamily = Utilities.RegularFont();
                    row.DueDateTextColor = IxroliaColors.FontColor;
                    row.DeadlineLabelColor = IxroliaColors.FontColor;
                    row.DueDateDisplayString = String.Format("Deadline {0:MM/dd/yy}", date);
                }
                else
                {
                    row.DueDateBackgroundColor = Color.Transparent;
                    row.DueDateFontFamily = Utilities.RegularFont();
                    row.DeadlineLabelColor = IxroliaColors.FontColor;
                    row.DueDateTextColor = IxroliaColors.FontColor;
                    row.DueDateDisplayString = String.Format("Deadline {0:MM/dd/yy}", date);
                }
            }
            else
            {
                // Rows with no date, or that are already submitted, get text in a transparent
                // color, so nothing is seen.
                row.DueDateDisplayString = "No due date";
                row.DueDateTextColor = Color.Transparent;
            }

            //display status
            row.SubmittedString = row.Status;
            row.SubmittedColor = IxroliaColors.FontColor;
        }

        async Task GetData()
        {
            //Clear the list in case it has anything in it.
            UserDialogs.Instance.ShowLoading();
            // The old items are cleared first, so a navigation type with no service call leaves
            // the list empty.
            if (allItems != null)
                allItems.Clear();

            if (navigationType == NavigationType.StudentEforms)
            {
                allItems = await Globals.SisService.GetStudentParentEforms();
            }
            else if (navigationType == NavigationType.StaffEforms)
            {
                allItems = await Globals.SisService.GetStaffUserEformsByLoginId();
            }

            //keep only items that staff can complete
            if (navigationType == NavigationType.StudentEforms && Globals.User.UserType == 1) //view of teacher
            {
                // A UserType 1 user viewing student e-forms sees only the ones staff can complete.
                allItems = allItems.Where(i => i.StaffCanComplete).ToList();
            }

            UserDialogs.Instance.HideLoading();
        }
    }
}
