/*
 * Shows and fills a page for one student's communication log entry, with two layouts chosen by
 * Globals.DistrictLogin.V10. The constructor stores the student, the redirect source and the
 * entry, and uses a blank entry when none is passed. Each OnAppearing rebuilds the header and runs
 * MakePageAsync. That fetches the lookup lists on the first appearance only, then calls
 * SetControlState and bindDataToPage. bindDataToPage prefers Globals.CommLogData over the stored
 * entry, builds the V10 reason list, selects picker items and turns the HTML notes into plain
 * text. A MULTICOMBOCOMPLETE message from the multi-select combo applies a pending reason choice
 * through MultiSelectComboRedirectBack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Student360Mobile.CustomControls;
using Student360Mobile.Models;
using Student360Mobile.Resx;
using Acr.UserDialogs;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Student360Mobile.Pages
{
    public partial class CommunicationLogDetail : ContentPage
    {

        private bool PageIsBusy = false;
        private bool IsDirty = false;
        private bool ForceRefreshLogList = false;
        /// <summary>
        /// Cleared once the first OnAppearing finishes, so later appearances rebind the page
        /// without fetching the lookups again.
        /// </summary>
        private bool FirstTimeLoad = true;
        private string v10Subject = "";
        private List<LookUpData> DocTypeLookUp;
        private Student _student;
        private RedirectFrom _pageAction;
        private CommunicationLogDTO _pageData;

        private List<LookUpData> TypeLookup;
        private List<LookUpData> ContactLogLookup;
        private List<LookUpData> ResultLookup;

        public CommunicationLogDetail(Student student, RedirectFrom RedirectFromURL, CommunicationLogDTO pageData)
        {
            InitializeComponent();
            Utilities.DebugTrace(this.GetType().ToString());
            _student = student;
            _pageAction = RedirectFromURL;
            // A null entry means a new log, so the page starts from the object getBlankCommLog
            // returns.
            if (pageData == null)
            {
                _pageData = getBlankCommLog();
            }
            else
            {
                _pageData = pageData;
                // The picker's date is combined with Time's time of day to build DateTimeText in
                // 12-hour form; a Time of 14:05 ends as "02:05 PM" after the date.
                DateValue.Date = pageData.Date;
                DateTime DateTimeValue = DateValue.Date;
                DateTimeValue = DateTimeValue.Add(pageData.Time.TimeOfDay);
                _pageData.DateTimeText = DateTimeValue.ToString("MM/dd/yyyy hh:mm tt");
            }

            
            // A trailing " * " marks a field as required; Type is required only when not V10.
            DateTimeLabel.Text = AppResources.DateTime + " * ";
            TypeLabel.Text = AppResources.Type;
            if (!Globals.DistrictLogin.V10) 
            {
                TypeLabel.Text += " * ";
            }
            v9ContactPersonLabel.Text = AppResources.ContactPerson + " * ";
            v10SubjectLabel.Text = "Subject *";
            v10DurationLabel.Text = AppResources.Duration + " (minutes)";

            // This subscription stays for the page's lifetime, and it does nothing while
            // Globals.MultiSelectComboData is null.
            MessagingCenter.Subscribe<CommonMultiSelectCombo>(this, "MULTICOMBOCOMPLETE".ToString(), sender =>
            {
                if (Globals.MultiSelectComboData != null)
                {
                    MultiSelectComboRedirectBack();                    
                }
            });
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();


            Utilities.DebugTrace(MethodBase.GetCurrentMethod().Name);

            // Clearing first stops a second header being stacked on each return to the page.
            HeaderStack.Children.Clear();
            HeaderStack.Children.Add(Utilities.SmallHeader(_student));
            await MakePageAsync();
            FirstTimeLoad = false;
        }

        protected async Task MakePageAsync()
        {

            Utilities.DebugTrace(MethodBase.GetCurrentMethod().Name);

            UserDialogs.Instance.ShowLoading();

            // Lookups are fetched once and then reused, since the pickers keep their ItemsSource
            // between appearances.
            if (FirstTimeLoad) await LoadDropDownFromDB();


            // Must run before bindDataToPage, because binding assigns picker selections and editor
            // text only to controls that are visible.
            SetControlState();
            await bindDataToPage();

            UserDialogs.Instance.HideLoading();
        }


        private async Task LoadDropDownFromDB()
        {

            Utilities.DebugTrace(MethodBase.GetCurrentMethod().Name);


            // The three lookup calls start together and are awaited as a group; awaiting each
            // finished task afterwards only reads its result.
            Task<List<LookUpData>> TypeTask = Globals.SisService.GetCommunicationLogTypes();
            Task<List<LookUpData>> ContactLogTask = Globals.SisService.GetCommunicationLogPersonCodesLookup();
            Task<List<LookUpData>> ResultTask = Globals.SisService.GetCommunicationLogResultLookup();


            await Task.WhenAll(new Task[] { TypeTask, ContactLogTask, ResultTask });

            TypeLookup = await TypeTask;
            ContactLogLookup = await ContactLogTask;
            ResultLookup = await ResultTask;

            // For V10 with an empty contact lookup, a fallback list is used: a blank first entry,
            // then six fixed roles. Code and Id are equal in each, so the Code match in
            // bindDataToPage finds them.
            if (Globals.DistrictLogin.V10 && ContactLogLookup.Count == 0)
            {
                ContactLogLookup.Add(new LookUpData()
                {
                    Code = "",
                    CodeDescription = " ",
                    Id = "",
                });
                ContactLogLookup.Add(new LookUpData()
                {
                    Code = "Administrator",
                    CodeDescription = "Administrator",
                    Id = "Administrator",
                });
                ContactLogLookup.Add(new LookUpData()
                {
                    Code = "Counselor",
                    CodeDescription = "Counselor",
                    Id = "Counselor",
                });
                ContactLogLookup.Add(new LookUpData()
                {
                    Code = "Other",
                    CodeDescription = "Other",
                    Id = "Other",
                });
                ContactLogLookup.Add(new LookUpData()
                {
                    Code = "Parent",
                    CodeDescription = "Parent",
                    Id = "Parent",
                });
                ContactLogLookup.Add(new LookUpData()
                {
                    Code = "Student",
                    CodeDescription = "Student",
                    Id = "Student",
                });
                ContactLogLookup.Add(new LookUpData()
                {
                    Code = "Teacher",
                    CodeDescription = "Teacher",
                    Id = "Teacher",
                });
            }

            // TypePicker is shared by both layouts, while the result and contact pickers come in
            // separate v9 and v10 sets.
            TypePicker.ItemsSource = TypeLookup;
            if (Globals.DistrictLogin.V10)
            {
                v10ResultPicker.ItemsSource = ResultLookup;
                v10RequestedByPicker.ItemsSource = ContactLogLookup;
            }
            else
            {
                v9ResultPicker.ItemsSource = ResultLookup;
                v9ContactPersonPicker.ItemsSource = ContactLogLookup;
            }

            

        }

        private async Task bindDataToPage()
        {

            Utilities.DebugTrace(MethodBase.GetCurrentMethod().Name);

            // When Globals.CommLogData is set it replaces the stored entry. Reason building,
            // picker selection and the binding context are then skipped, and only the notes and
            // attachments are handled.
            if (Globals.CommLogData != null)
            {
                _pageData = Globals.CommLogData;
            }
            else
            {
                // The V10 reason list is built only once per entry. It starts from the reg codes
                // for 1600. Each comma-separated part of Reason marks the code with that exact
                // CodeDescription as Default. "A,B" marks A and B, but "A, B" looks for " B",
                // since parts are not trimmed.
                if (Globals.DistrictLogin.V10 && (_pageData.ReasonList == null)) {

                    Task<List<LookUpData>> RegCodesTask = Globals.SisService.GetStudentRegCodesLookup(1600);
                    await Task.WhenAll(new Task[] { RegCodesTask });
                    var RegCodes = await RegCodesTask;

                    if (_pageData.Reason != null && _pageData.Reason != string.Empty && _pageData.Reason.Length > 0)
                    {
                        foreach (var item in _pageData.Reason.Split(','))
                        {
                            if (RegCodes.Where(o => o.CodeDescription == item).Any())
                            {
                                RegCodes.Where(o => o.CodeDescription == item).FirstOrDefault().Default = true;
                            }
                        }
                    }
                    _pageData.ReasonList = RegCodes;

                }

                v10ReasonDetails.Text = "";
                if (_pageData.ReasonList != null && _pageData.ReasonList.Any())
                {
                    // A pending multi-select result wins over the saved defaults. It is cleared
                    // after use so the next bind falls back to ReasonList.
                    if (Globals.MultiSelectComboData != null)
                    {
                        MultiSelectComboRedirectBack();
                        Globals.MultiSelectComboData = null;
                    } else
                    {
                        foreach (var r in _pageData.ReasonList.Where(o => o.Default))
                        {
                            // Defaults are joined with ", "; the descriptions X and Y give "X, Y".
                            v10ReasonDetails.Text += (v10ReasonDetails.Text == string.Empty ? "" : ", ") + r.CodeDescription;
                        }
                    }
                    if (string.IsNullOrEmpty(v10ReasonDetails.Text))
                    {
                        v10ReasonDetails.Text = "Select Reason";
                    }
                    v10Reason.IsVisible = true;
                    v10ReasonDetails.IsVisible = true;
                }

                // Each picker is set in its own try, so a failure in one only reaches the debug
                // trace and the others are still set. A value with no match leaves the selection
                // null.
                try
                {
                    // Outside V10, lookups are matched on Id; the V10 blocks below match on Code.
                    if (!Globals.DistrictLogin.V10)
                    {
                        if (TypePicker.IsVisible)
                            TypePicker.SelectedItem = TypeLookup.Where(o => o.Id == _pageData.TypeId).FirstOrDefault();
                    }
                }
                catch (Exception ex) { Utilities.DebugTrace(ex.Message); }
                try
                {
                    if (!Globals.DistrictLogin.V10)
                    {

                        if (v9ResultPicker.IsVisible)
                            v9ResultPicker.SelectedItem = ResultLookup.Where(o => o.Id == _pageData.ResultId).FirstOrDefault();
                    }
                }
                catch (Exception ex) { Utilities.DebugTrace(ex.Message); }
                try
                {
                    if (!Globals.DistrictLogin.V10)
                    {

                        if (v9ContactPersonPicker.IsVisible)
                            v9ContactPersonPicker.SelectedItem = ContactLogLookup.Where(o => o.Id == _pageData.ContactPersonId).FirstOrDefault();
                    }
                }
                catch (Exception ex) { Utilities.DebugTrace(ex.Message); }

                try
                {
                    if (Globals.DistrictLogin.V10)
                    {
                        if (v10ResultPicker.IsVisible)
                            v10ResultPicker.SelectedItem = ResultLookup.Where(o => o.Code == _pageData.ResultId).FirstOrDefault();
                    }
                }
                catch (Exception ex) { Utilities.DebugTrace(ex.Message); }
                try
                {
                    if (Globals.DistrictLogin.V10)
                    {
                        if (v10RequestedByPicker.IsVisible)
                            v10RequestedByPicker.SelectedItem = ContactLogLookup.Where(o => o.Code == _pageData.RequestedBy).FirstOrDefault();
                    }
                }
                catch (Exception ex) { Utilities.DebugTrace(ex.Message); }
                try
                {
                    if (Globals.DistrictLogin.V10)
                    {

                        if (TypePicker.IsVisible)
                            TypePicker.SelectedItem = TypeLookup.Where(o => o.Code == _pageData.TypeId).FirstOrDefault();
                    }
                }
                catch (Exception ex) { Utilities.DebugTrace(ex.Message); }


                // Set after the selections so the remaining fields bind to the final entry object.
                CommDataStack.BindingContext = _pageData;
            }

            // Notes are stored as HTML. "<p>" becomes two "\n\r" pairs, "<br>" one pair, and
            // "</p>" is dropped, so "<p>Hi<br>there</p>" shows as two breaks, "Hi", a break and
            // "there".
            if (v9NotesEditor.IsVisible)
            {


                if (_pageData?.Notes != null)
                {
                    v9NotesEditor.Text = _pageData.Notes.Replace("<p>", "\n\r" + "\n\r").Replace("<br>", "\n\r").Replace("</p>", "");
                }
            }
            // In the V10 layout the Notes text goes into the subject editor.
            if (v10SubjectEditor.IsVisible)
            {


                if (_pageData?.Notes != null)
                {
                    v10SubjectEditor.Text = _pageData.Notes.Replace("<p>", "\n\r" + "\n\r").Replace("<br>", "\n\r").Replace("</p>", "");
                }
            }
            // The comment editor is filled only when the subject editor is visible, the same check
            // as the step above.
            if (v10SubjectEditor.IsVisible)
            {
                if (_pageData?.Comments != null)
                {
                    v10CommentEditor.Text = _pageData.Comments.Replace("<p>", "\n\r" + "\n\r").Replace("<br>", "\n\r").Replace("</p>", "");
                }
            }


            // Attachments are bound last, after every field has its value.
            await BindAttachments();
        }
    }
}
