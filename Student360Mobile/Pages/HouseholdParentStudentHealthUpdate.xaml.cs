/*
 * A Xamarin.Forms page that shows one student's health record (doctors, medications, medical
 * conditions and dietary restrictions) and builds these in code into four StackLayouts each time
 * the page appears. Each row and each "add new" label gets a tap handler. These open a modal
 * editor for an existing item or a freshly initialized one, except medications, which only show a
 * read-only alert. Save sends the shared Globals.MedicalData to the service. Reset deletes the
 * pending data on the service, reloads it and swaps pageData for the same student's new entry. A
 * PageIsBusy flag gates taps and toolbar actions, and IsDirty decides whether Back asks for
 * confirmation.
 */
using Acr.UserDialogs;
using Student360Mobile.Models;
using Student360Mobile.Resx;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HouseholdParentStudentHealthUpdate : ContentPage
    {
        /// <summary>
        /// The student entry whose lists are rendered. Tapping an existing row hands the list item
        /// object itself to the editor page, so any change made to that object shows up when
        /// OnAppearing rebuilds the lists.
        /// </summary>
        public ParentPortalDataUpdateStudentsHealthMedicalDTO pageData { get; set; }
        /// <summary>
        /// Starts true and is set back to true on every OnAppearing. Only a completed save or reset
        /// sets it false, so returning from any editor counts as unsaved again.
        /// </summary>
        private bool IsDirty = true;
        /// <summary>
        /// A re-entry guard shared by the toolbar handlers and every tap handler, so a second tap
        /// while an action runs is ignored rather than queued.
        /// </summary>
        private bool PageIsBusy;
        /// <summary>
        /// The DTO must be non-null, because its StudentName is read at once for the header and its
        /// lists are read on the first OnAppearing.
        /// </summary>
        public HouseholdParentStudentHealthUpdate(ParentPortalDataUpdateStudentsHealthMedicalDTO _pageData)
        {
            InitializeComponent();
            this.pageData = _pageData;
            this.HeaderLine2.Text = this.pageData.StudentName;
        }
        /// <summary>
        /// Runs on the first display and again when a modal editor pushed from here is popped,
        /// which is how edits made there become visible.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            IsDirty = true;
            MakePage();
        }
        /// <summary>
        /// Wraps the synchronous rebuild in the loading overlay.
        /// </summary>
        private void MakePage()
        {
            UserDialogs.Instance.ShowLoading();
            bindDataToPage();
            UserDialogs.Instance.HideLoading();
        }
        /// <summary>
        /// Each Create method clears its own container first, so calling this again replaces the
        /// rows instead of appending duplicates.
        /// </summary>
        private void bindDataToPage()
        {
            CreateDoctorsList();
            CreateMedicationsList();
            CreateMedicalConditions();
            CreateDietaryRestrictions();
        }

        /// <summary>
        /// The confirmation appears unless a save or reset has completed since the page last
        /// appeared.
        /// </summary>
        protected async void ToolbarBackButton_Clicked(object sender, EventArgs e)
        {
            if (IsDirty)
            {
                if (await DisplayAlert("Back", "All the Unsaved Changes will be lost. Are you sure want to proceed ?", "Yes", "No"))
                {
                    await this.Navigation.PopModalAsync();
                }
            }
            else
            {
                await this.Navigation.PopModalAsync();
            }
        }

        /// <summary>
        /// Sends the whole household object in Globals.MedicalData, not only pageData. On an
        /// exception the message is only traced, no alert is shown and IsDirty stays true. The
        /// finally block always hides the overlay and clears the busy flag.
        /// </summary>
        protected async void ToolbarSaveButton_Clicked(object sender, EventArgs e)
        {
            if (!PageIsBusy)
            {
                PageIsBusy = true;
                Acr.UserDialogs.UserDialogs.Instance.ShowLoading();
                try
                {
                    await Globals.SisService.SaveParentPortalDataUpdateHealthMedicalData(Globals.MedicalData);
                    IsDirty = false;
                }
                catch (Exception ex)
                {
                    Utilities.DebugTrace(ex.Message);
                }
                finally
                {
                    Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                    PageIsBusy = false;
                }
            }
        }
        /// <summary>
        /// The confirmation comes before the busy check. RefreshPageWithDB sets and clears
        /// PageIsBusy and the overlay itself, so those calls nest inside the ones here.
        /// </summary>
        protected async void ToolbarResetButton_Clicked(object sender, EventArgs e)
        {
            if (await DisplayAlert("Reset Form", "All existing changes on this form will be undone.", "Continue", "Cancel"))
            {
                if (!PageIsBusy)
                {
                    PageIsBusy = true;
                    Acr.UserDialogs.UserDialogs.Instance.ShowLoading();

                    await Globals.SisService.DeleteParentPortalDataUpdateHealthMedical();
                    await RefreshPageWithDB();

                    Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                    PageIsBusy = false;
                }
            }
        }


        /// <summary>
        /// Builds a grey header row holding the section title and an "add new" label, then one
        /// tappable label per doctor not marked for deletion, in ascending Sequence order.
        /// </summary>
        private void CreateDoctorsList()
        {
            stackDoctors.Children.Clear();
            StackLayout _stack = new StackLayout { Orientation =  StackOrientation.Horizontal, Spacing = 0, HeightRequest = 50, BackgroundColor = Color.LightGray  };
            _stack.Children.Add(new Label { Text = AppResources.Doctors, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), FontAttributes = FontAttributes.Bold, HeightRequest = 20, BackgroundColor = Color.LightGray, VerticalOptions = LayoutOptions.End, Margin = new Thickness(0,5,0,0) });
            Label _lblAdd = new Label { Text = AppResources.AddNewDoctor, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HeightRequest = 30, BackgroundColor = Color.LightGray, TextColor = IxroliaColors.IxroliaBlue, HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Start, Margin = new Thickness(0, 5, 5, 0) };
            var gestureLbl = new TapGestureRecognizer();
            // Builds a blank doctor with empty strings and DoctorInfoId 0, so the list highlight
            // would treat it as new. PageIsBusy is cleared before the push, so unlike the row
            // handlers this one does not hold the flag during navigation.
            gestureLbl.Tapped += async (s, e) =>
            {
                if (!PageIsBusy)
                {
                    PageIsBusy = true;

                    ParentPortalDataUpdateStudentDoctorsDTO _item = new ParentPortalDataUpdateStudentDoctorsDTO();
                    _item.Address = string.Empty;
                    _item.AddressNew = string.Empty;
                    _item.DeleteRecord = false;
                    _item.DoctorNameNew = string.Empty;
                    _item.DoctorName = string.Empty;
                    _item.Email = string.Empty;
                    _item.EmailNew = string.Empty;
                    _item.Phone = string.Empty;
                    _item.PhoneNew = string.Empty;
                    _item.Sequence = 1;
                    _item.DoctorInfoId = 0;
                    _item.GroupIdentifier = string.Empty;

                    // The next Sequence is the highest existing one plus one, taken from the
                    // unfiltered list, so deleted records count too. For example, sequences 1, 2
                    // and 5 give 6, and an empty list keeps the default of 1.
                    if (pageData.ParentPortalDataUpdateStudentDoctors.Count() > 0)
                    {
                        // FirstOrDefault cannot return null here because Count is above zero.
                        _item.Sequence = pageData.ParentPortalDataUpdateStudentDoctors.OrderByDescending(o => o.Sequence).FirstOrDefault().Sequence + 1;
                    }


                    PageIsBusy = false;
                    await this.Navigation.PushModalAsync(new HouseholdParentStudentHealthDoc(pageData.StudentName, _item));
                }

            };
            _lblAdd.GestureRecognizers.Add(gestureLbl);
            _stack.Children.Add(_lblAdd);
            stackDoctors.Children.Add(_stack);

            // Records flagged DeleteRecord stay in the list and are only hidden, so they still
            // affect the next Sequence.
            foreach (var doc in pageData.ParentPortalDataUpdateStudentDoctors.Where(o => o.DeleteRecord == false).OrderBy(o => o.Sequence))
            {
                Label lblDetail = new Label { Text = doc.DoctorNameNew, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), TextColor = IxroliaColors.IxroliaBlue, HorizontalOptions = LayoutOptions.FillAndExpand, Margin = new Thickness(0, 3, 0, 0) };
                try
                {
                    // Highlights a row when any edited "New" field differs from its stored value,
                    // when the id is zero or negative (a record not yet stored), or when
                    // OrangeColor is already set. For example, DoctorName "A" with DoctorNameNew
                    // "B" turns the row orange.
                    if (doc.DoctorName != doc.DoctorNameNew || doc.Email != doc.EmailNew || doc.Phone != doc.PhoneNew || doc.Address != doc.AddressNew || doc.DoctorInfoId <= 0 || doc.OrangeColor)
                    {
                        lblDetail.BackgroundColor = IxroliaColors.IxroliaOrange;
                    }
                }
                catch (Exception ex)
                {
                    Utilities.DebugTrace(ex.Message);
                }

                // A fresh recognizer for each row. Each lambda captures that iteration's own doc,
                // because a C# foreach variable is new on every pass.
                gestureLbl = new TapGestureRecognizer();
                gestureLbl.Tapped += async (s, e) =>
                {
                    if (!PageIsBusy)
                    {
                        PageIsBusy = true;
                        // PageIsBusy stays true only until PushModalAsync completes, not for as
                        // long as the editor stays open.
                        await this.Navigation.PushModalAsync(new HouseholdParentStudentHealthDoc(pageData.StudentName, doc));
                        PageIsBusy = false;
                    }

                }; lblDetail.GestureRecognizers.Add(gestureLbl);
                stackDoctors.Children.Add(lblDetail);
            }
        }
        /// <summary>
        /// Unlike the other sections, medications have no add label, no delete filter, no ordering
        /// and no highlight. The rows appear in stored order and a tap shows details only.
        /// </summary>
        private void CreateMedicationsList()
        {
            stackMedications.Children.Clear();
            stackMedications.Children.Add(new Label { Text = AppResources.Medications, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), FontAttributes = FontAttributes.Bold, HeightRequest = 30, BackgroundColor = Color.LightGray, VerticalOptions = LayoutOptions.Start, Margin = new Thickness(0, 5, 0, 0) });
            Label _lblNone = new Label { Text = AppResources.KnownMedication, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HeightRequest = 20, BackgroundColor = Color.LightGray, VerticalOptions = LayoutOptions.EndAndExpand, Margin = new Thickness(0, 0, 0, 3) };
            stackMedications.Children.Add(_lblNone);

            foreach (var doc in pageData.ParentPortalDataUpdateStudentMedications)
            {
                Label lblDetail = new Label { Text = doc.Medication, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), TextColor = IxroliaColors.IxroliaBlue, HorizontalOptions = LayoutOptions.FillAndExpand, Margin = new Thickness(0, 3, 0, 0) };
                var gestureLbl = new TapGestureRecognizer();
                gestureLbl.Tapped += async (s, e) =>
                {
                    // This handler only reads PageIsBusy and never sets it, since it shows an
                    // alert rather than navigating.
                    if (!PageIsBusy)
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.AppendLine(AppResources.Frequency + "  -   " + doc.Frequency);
                        // In a custom .NET format the "/" becomes the current culture's date
                        // separator, so the text can differ by device locale.
                        sb.AppendLine(AppResources.Start + "  -  " + doc.StartDate.ToString("MM/dd/yyyy"));
                        sb.AppendLine(AppResources.End + "  -  " + doc.EndDate.ToString("MM/dd/yyyy"));
                        sb.AppendLine(AppResources.Dose + "  -  " + doc.Dose);
                        // Only the exact string "Y" shows Yes. Any other value, including null or
                        // a lowercase "y", shows No.
                        if (doc.SchoolAdminister == "Y")
                        {
                            sb.AppendLine(AppResources.SchoolAdminister + "  -  Yes");
                        }
                        else
                        {
                            sb.AppendLine(AppResources.SchoolAdminister + "  -  No");
                        }
                        await DisplayAlert(doc.Medication, sb.ToString(), "OK");
                    }
                };
                lblDetail.GestureRecognizers.Add(gestureLbl);
                stackMedications.Children.Add(lblDetail);
            }
        }
        /// <summary>
        /// Same header-and-rows layout as doctors, but conditions have no Sequence and no delete
        /// filter, so every condition is listed in stored order.
        /// </summary>
        private void CreateMedicalConditions()
        {
            stackMedicalConditions.Children.Clear();
            StackLayout _stack = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0, HeightRequest = 50, BackgroundColor = Color.LightGray };
            _stack.Children.Add(new Label { Text = AppResources.MedicalCondition, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), FontAttributes = FontAttributes.Bold, HeightRequest = 20, BackgroundColor = Color.LightGray, VerticalOptions = LayoutOptions.End, Margin = new Thickness(0, 5, 0, 0) });
            Label _lblAdd = new Label { Text = AppResources.AddNewCondition, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HeightRequest = 30, BackgroundColor = Color.LightGray, TextColor = IxroliaColors.IxroliaBlue, HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Start, Margin = new Thickness(0, 5, 5, 0) };
            var gestureLbl = new TapGestureRecognizer();
            gestureLbl.Tapped += async (s, e) =>
            {
                if (!PageIsBusy)
                {
                    PageIsBusy = true;

                    // A new condition starts with CurrentCondition false and CurrentConditionNew
                    // true and has HealthAlertId 0. The editor gets false as its third argument
                    // here and true for existing rows.
                    ParentPortalDataUpdateStudentMedicalConditionsDTO _item = new ParentPortalDataUpdateStudentMedicalConditionsDTO();
                    _item.Condition = string.Empty;
                    _item.ConditionCodeId = 0;
                    _item.CurrentCondition = false;
                    _item.CurrentConditionNew = true;
                    _item.GroupIdentifier = string.Empty;
                    _item.HealthAlertId = 0;


                    PageIsBusy = false;
                    await this.Navigation.PushModalAsync(new HouseholdParentStudentHealthCondition(pageData.StudentName, _item, false));
                }

            };
            _lblAdd.GestureRecognizers.Add(gestureLbl);
            _stack.Children.Add(_lblAdd);
            stackMedicalConditions.Children.Add(_stack);


            foreach (var cond in pageData.ParentPortalDataUpdateStudentMedicalConditions)
            {
                Label lblDetail = new Label { Text = cond.Condition, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), TextColor = IxroliaColors.IxroliaBlue, HorizontalOptions = LayoutOptions.FillAndExpand, Margin = new Thickness(0, 3, 0, 0) };
                try
                {
                    // Orange when the current-condition flag was changed, when HealthAlertId is
                    // zero or negative, or when OrangeColor is already set.
                    if (cond.CurrentConditionNew != cond.CurrentCondition || cond.HealthAlertId <= 0 || cond.OrangeColor)
                    {
                        lblDetail.BackgroundColor = IxroliaColors.IxroliaOrange;
                    }
                }
                catch (Exception ex)
                {
                    Utilities.DebugTrace(ex.Message);
                }

                gestureLbl = new TapGestureRecognizer();
                gestureLbl.Tapped += async (s, e) =>
                {
                    if (!PageIsBusy)
                    {
                        PageIsBusy = true;
                        // Passes the list item itself, so the editor works on the same object this
                        // page renders.
                        await this.Navigation.PushModalAsync(new HouseholdParentStudentHealthCondition(pageData.StudentName, cond, true));
                        PageIsBusy = false;
                    }
                }; lblDetail.GestureRecognizers.Add(gestureLbl);
                stackMedicalConditions.Children.Add(lblDetail);
            }
        }
        /// <summary>
        /// Follows the doctor pattern: a blank item with the next Sequence, deleted records hidden,
        /// and rows ordered by Sequence.
        /// </summary>
        private void CreateDietaryRestrictions()
        {
            stackDietaryRestrictions.Children.Clear();
            StackLayout _stack = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0, HeightRequest = 50, BackgroundColor = Color.LightGray };
            _stack.Children.Add(new Label { Text = AppResources.DietaryRestrictions, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), FontAttributes = FontAttributes.Bold, HeightRequest = 20, BackgroundColor = Color.LightGray, VerticalOptions = LayoutOptions.End, Margin = new Thickness(0, 5, 0, 0) });
            Label _lblAdd = new Label { Text = AppResources.AddNewRestriction, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HeightRequest = 30, BackgroundColor = Color.LightGray, TextColor = IxroliaColors.IxroliaBlue, HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Start, Margin = new Thickness(0, 5, 5, 0) };
            var gestureLbl = new TapGestureRecognizer();
            gestureLbl.Tapped += async (s, e) =>
            {
                if (!PageIsBusy)
                {
                    PageIsBusy = true;
                    ParentPortalDataUpdateStudentDietaryRestrictionsDTO _item = new ParentPortalDataUpdateStudentDietaryRestrictionsDTO();
                    _item.DietaryItem = string.Empty;
                    _item.DietaryItemNew = string.Empty;
                    _item.DeleteRecord = false;
                    _item.Ingredient = string.Empty;
                    _item.IngredientNew = string.Empty;
                    _item.Sequence = 1;
                    _item.DietaryRestrictionId = 0;
                    _item.GroupIdentifier = string.Empty;

                    // Same max-plus-one rule as doctors, taken over all restrictions including
                    // deleted ones. An empty list keeps Sequence 1.
                    if (pageData.ParentPortalDataUpdateStudentDietaryRestrictions.Count() > 0)
                    {
                        _item.Sequence = pageData.ParentPortalDataUpdateStudentDietaryRestrictions.OrderByDescending(o => o.Sequence).FirstOrDefault().Sequence + 1;
                    }

                    PageIsBusy = false;
                    await this.Navigation.PushModalAsync(new HouseholdParentStudentHealthRestriction(pageData.StudentName, _item));

                }

            };
            _lblAdd.GestureRecognizers.Add(gestureLbl);
            _stack.Children.Add(_lblAdd);
            stackDietaryRestrictions.Children.Add(_stack);

            foreach (var doc in pageData.ParentPortalDataUpdateStudentDietaryRestrictions.Where(o => o.DeleteRecord == false).OrderBy(o => o.Sequence))
            {
                Label lblDetail = new Label { Text = doc.DietaryItemNew, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), TextColor = IxroliaColors.IxroliaBlue, HorizontalOptions = LayoutOptions.FillAndExpand, Margin = new Thickness(0, 3, 0, 0) };
                try
                {
                    // Unlike the other sections, this also writes OrangeColor back to the item.
                    // The highlight then persists on later rebuilds even if the edited values are
                    // reverted, until a reload replaces the object.
                    if (doc.DietaryRestrictionId <= 0 || doc.OrangeColor || doc.Ingredient != doc.IngredientNew || doc.DietaryItem != doc.DietaryItemNew)
                    {
                        lblDetail.BackgroundColor = IxroliaColors.IxroliaOrange;
                        doc.OrangeColor = true;
                    }
                }
                catch (Exception ex)
                {
                    Utilities.DebugTrace(ex.Message);
                }

                gestureLbl = new TapGestureRecognizer();
                gestureLbl.Tapped += async (s, e) =>
                {
                    if (!PageIsBusy)
                    {
                        PageIsBusy = true;
                        // Hands the editor the same restriction object, keeping PageIsBusy set
                        // until the push completes.
                        await this.Navigation.PushModalAsync(new HouseholdParentStudentHealthRestriction(pageData.StudentName, doc));
                        PageIsBusy = false;
                    }
                }; lblDetail.GestureRecognizers.Add(gestureLbl);
                stackDietaryRestrictions.Children.Add(lblDetail);
            }
        }


        /// <summary>
        /// Reloads the household's health data from the service, updates the shared globals and
        /// rebuilds the page for the same student.
        /// </summary>
        private async Task RefreshPageWithDB()
        {
            PageIsBusy = true;
            Acr.UserDialogs.UserDialogs.Instance.ShowLoading();
            try
            {
            // The single task is awaited through Task.WhenAll and then awaited again; the second
            // await returns the already completed result.
            Task<ParentPortalDataUpdateHealthMedicalDTO> MedicalDataTask = Globals.SisService.GetParentPortalDataUpdateHealthMedical();

            await Task.WhenAll(MedicalDataTask);

            ParentPortalDataUpdateHealthMedicalDTO MedicalData = await MedicalDataTask;
            foreach (var item in MedicalData.ParentPortalDataUpdateStudentsHealthMedical)
            {
                try
                {
                    // Copies SchoolEnroll from the matching entry in Globals.StudentList. If no
                    // student matches, FirstOrDefault returns null, the exception is traced, and
                    // that item keeps whatever value it arrived with.
                    item.SchoolEnroll = Globals.StudentList.Where(o => o.Id == item.StudentId).FirstOrDefault().SchoolEnroll;
                }
                catch (Exception ex)
                {
                    Utilities.DebugTrace(ex.Message);
                }
            }
            // The id is read before pageData is replaced so that the lookup uses the current
            // student.
            int _StudentId = pageData.StudentId;
            Globals.MedicalData = MedicalData;
            // The student must still be present in the reloaded data. Otherwise pageData becomes
            // null, the rebuild in MakePage throws, and the finally block still hides the overlay
            // and clears PageIsBusy.
            pageData = Globals.MedicalData.ParentPortalDataUpdateStudentsHealthMedical.Where(o => o.StudentId == _StudentId).FirstOrDefault();


            // MakePage shows and hides its own overlay inside this one. IsDirty is set false only
            // after the rebuild succeeds, so Back will not prompt until the page appears again.
            MakePage();
            IsDirty = false;
            }
            finally
            {
            Acr.UserDialogs.UserDialogs.Instance.HideLoading();
            PageIsBusy = false;
            }
        }
    }
}
