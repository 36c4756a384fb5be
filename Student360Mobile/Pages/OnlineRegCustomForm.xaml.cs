/*
 * Shows one form of an online registration packet, builds its fields at run time and saves the
 * answers. On first appearance it loads the form for Globals.ORCurrentWorkingFormId into pageData.
 * BindCustomData then walks the form rows in order and adds a view for each to formStack, choosing
 * a builder from ObjectType and UserDefinedFieldType, and the controls write edits straight into
 * pageData. Save, previous, next and return-to-list all go through SaveData, which validates only
 * when the agreement box is checked and saves only while the packet's Status is false. Navigation
 * happens only if SaveData returns true, and IsPageBusy keeps handlers from overlapping.
 */
using Acr.UserDialogs;
using Student360Mobile.Models;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using static Student360Mobile.Globals;

namespace Student360Mobile.Pages
{
    public partial class OnlineRegCustomForm : ContentPage
    {
        #region Variables
        /// <summary>
        /// Each button handler sets this for the length of its work; a second tap while it is set
        /// is ignored.
        /// </summary>
        bool IsPageBusy = false;
        /// <summary>
        /// Name this page is known by in navigation; RedirectToNextPrevious pushes a new instance
        /// when asked for it.
        /// </summary>
        public const string className = "OnlineRegCustomForm";
        /// <summary>
        /// Form definition and answers loaded from SisService. Builders and validation read it, and
        /// edits write into its rows.
        /// </summary>
        OnlineRegistrationCustomFormDTO pageData;

        /// <summary>
        /// True when the packet's Status is true. Builders read it to create disabled inputs, so it
        /// must be set before they run.
        /// </summary>
        bool FieldDisabled = false;
        /// <summary>
        /// OnAppearing can run more than once for a page; this flag limits loading and building to
        /// the first time.
        /// </summary>
        bool InitialLoad = true;
        /// <summary>
        /// Camera and photo permission states, read at the end of the first load; nothing here
        /// requests them.
        /// </summary>
        PermissionStatus cameraStatus;
        PermissionStatus photoStatus;
        #endregion Variables

        public OnlineRegCustomForm()
        {
            InitializeComponent();
            InitialLoad = true;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (!InitialLoad) { return; }

            this.LeftMetarialIcon.Text = "\uE5C4";
            this.RightMetarialIcon.Text = "\uE5C8";
            this.ReturnListMetarialIcon.Text = "\uE241";
            this.SaveMaterialIcon.Text = "\uE5CA";
            this.RefreshMaterialIcon.Text = "\uE042";

            // This prevents users from firing these when page is loaded because it's easy to do so
            this.LeftMetarialIcon.TextColor = Color.LightGray;
            this.RightMetarialIcon.TextColor = Color.LightGray;

            this.FormTitleLabel.Text = Globals.ORCurrentWorkingFormName;

            UserDialogs.Instance.ShowLoading();

            // A packet whose Status is true has its save and refresh icons greyed. SaveData and
            // ResetButton_Tapped change nothing in that case.
            if (Globals.ORUserPackets.Status == true)
            {
                this.SaveMaterialIcon.TextColor = Color.LightGray;
                this.RefreshMaterialIcon.TextColor = Color.LightGray;
            }

            // Shows a counter built from ORCurrentWorkingSeq with MaxForm + 1 as the total, so
            // MaxForm 4 with ORCurrentWorkingSeq 2 reads "Form 2 of 5".
            this.FormNumberLabel.Text = Resx.AppResources.Form + " " + Globals.ORCurrentWorkingSeq + " " + Resx.AppResources.Of + " " + ((Globals.ORUserPackets.MaxForm) + 1);

            // The current form is found by both Id and ScreenName. A Sequence above 0 turns the
            // previous arrow black, and PreviousButtonClicked treats black as enabled.
            if (Globals.ORUserPackets.OnlineRegistrationForms.Where(o => o.Id == Globals.ORCurrentWorkingFormId && o.ScreenName == Globals.ORCurrentWorkingFormName).FirstOrDefault().Sequence > 0)
            {
                this.LeftMetarialIcon.TextColor = Color.Black;
            }

            if (Globals.ORUserPackets.OnlineRegistrationForms.Where(o => o.Id == Globals.ORCurrentWorkingFormId && o.ScreenName == Globals.ORCurrentWorkingFormName).FirstOrDefault().Sequence < Globals.ORUserPackets.MaxForm)
            {
                this.RightMetarialIcon.TextColor = Color.Black;
            }

            this.RightMetarialIcon.TextColor = Color.Black;

            // The form must be loaded before BindCustomData runs, because it dereferences pageData
            // throughout.
            var getDataTask = Globals.SisService.GetOnlineRegistrationCustomForm(Globals.ORCurrentWorkingFormId);
            await Task.WhenAll(getDataTask);

            pageData = await getDataTask;

            BindCustomData();

            InitialLoad = false;
            cameraStatus = await Permissions.CheckStatusAsync<Permissions.Camera>();
            photoStatus = await Permissions.CheckStatusAsync<Permissions.Photos>();

            // Runs after the controls are built, so on a submitted packet the agreement box ends
            // up disabled.
            DisableButtons();

            UserDialogs.Instance.HideLoading();
        }

        #region Events

        /// <summary>
        /// Saves without navigating. Validation errors are shown by IsValidInput and the page stays
        /// as it is.
        /// </summary>
        async void SaveFormClicked(object sender, EventArgs e)
        {
            if (IsPageBusy) { return; }
            IsPageBusy = true;

            Utilities.DebugTrace("SaveFormClicked");

            await SaveData();

            IsPageBusy = false;
        }

        /// <summary>
        /// Only an unsubmitted packet can be reset, and only after the user confirms. The server
        /// copy of this form's answers is deleted and the form reloaded. Child visibility is then
        /// recomputed for every row, and the form is rebuilt with an empty id.
        /// </summary>
        async void ResetButton_Tapped(object sender, EventArgs e)
        {
            Utilities.DebugTrace("ResetButton_Tapped");

            if (IsPageBusy) { return; }
            IsPageBusy = true;

            if (Globals.ORUserPackets.Status == false)
            {
                if (await DisplayAlert(Resx.AppResources.Warning, Resx.AppResources.ORWarningMessage, "OK", Resx.AppResources.Cancel))
                {
                    UserDialogs.Instance.ShowLoading();

                    await Globals.SisService.DeleteOnlineRegistrationCustomFormData(Globals.ORCurrentWorkingFormId);

                    var getDataTask = Globals.SisService.GetOnlineRegistrationCustomForm(Globals.ORCurrentWorkingFormId);
                    await Task.WhenAll(getDataTask);
                    pageData = await getDataTask;

                    cBoxIAgree.IsChecked = pageData.Status;

                    foreach (var item in pageData.OnlineRegistrationCustomFormObjects)
                    {
                        ShowHideChildItems(item);
                    }

                    RefreshForm(formStack, string.Empty);

                    UserDialogs.Instance.HideLoading();
                }
            }

            IsPageBusy = false;
        }

        private async void PreviousButtonClicked(object sender, EventArgs e)
        {
            Utilities.DebugTrace("PreviousButtonClicked");

            // The arrow's colour doubles as its enabled state, so a grey arrow makes the tap do
            // nothing.
            if (this.LeftMetarialIcon.TextColor != Color.Black) { return; }

            if (IsPageBusy) { return; }
            IsPageBusy = true;

            // Moving requires a successful save; a validation failure keeps the user on this form.
            if (await SaveData())
            {
                int currentSeqNo = Globals.ORUserPackets.OnlineRegistrationForms.Where(o => o.Id == Globals.ORCurrentWorkingFormId && o.ScreenName == Globals.ORCurrentWorkingFormName).FirstOrDefault().Sequence;
                // Utilities.OnlineRegistrationNavigate turns the neighbouring sequence into a page
                // name. Passing true means a name that matches no page does nothing instead of
                // opening the form list.
                await RedirectToNextPrevious(Utilities.OnlineRegistrationNavigate(currentSeqNo - 1), true);
            }

            IsPageBusy = false;
        }

        private async void NextButtonClicked(object sender, EventArgs e)
        {
            Utilities.DebugTrace("NextButtonClicked");

            if (IsPageBusy) { return; }
            IsPageBusy = true;

            if (await SaveData())
            {
                int currentSeqNo = Globals.ORUserPackets.OnlineRegistrationForms.Where(o => o.Id == Globals.ORCurrentWorkingFormId && o.ScreenName == Globals.ORCurrentWorkingFormName).FirstOrDefault().Sequence;
                // Passing false means a name that matches no page opens the form list.
                await RedirectToNextPrevious(Utilities.OnlineRegistrationNavigate(currentSeqNo + 1), false);
            }

            IsPageBusy = false;
        }

        private async void ReturnToListClicked(object sender, EventArgs e)
        {
            if (IsPageBusy) { return; }
            IsPageBusy = true;

            Utilities.DebugTrace("ReturnToListClicked");

            if (await SaveData())
            {
                // An empty name always reaches the default case, which opens the form list.
                await RedirectToNextPrevious(string.Empty);
            }

            IsPageBusy = false;
        }

        /// <summary>
        /// Returns true without validating or saving when the packet's Status is true, so
        /// navigation still works on a submitted packet. Otherwise it returns the validation result
        /// and saves only when that result is true.
        /// </summary>
        async Task<bool> SaveData()
        {
            Utilities.DebugTrace("SaveData");

            bool IsValid = true;

            if (Globals.ORUserPackets.Status == false)
            {
                IsValid = await IsValidInput();

                if (IsValid)
                {
                    //Assigning Data
                    pageData.Status = cBoxIAgree.IsChecked;

                    UserDialogs.Instance.ShowLoading();

                    // The whole pageData object, with every edited row and the agreement flag, is
                    // sent in one call.
                    await Globals.SisService.SaveOnlineRegistrationCustomFormData(pageData);

                    UserDialogs.Instance.HideLoading();
                }
            }
            return IsValid;
        }

        /// <summary>
        /// Checks every visible row, collects all problems into one alert, and returns false when
        /// any check fails.
        /// </summary>
        private async Task<bool> IsValidInput()
        {
            Utilities.DebugTrace("IsValidInput");

            bool IsValid = true;
            string strValidationErrorMessage = string.Empty;
            // An unchecked agreement box skips all checks, so incomplete answers still save.
            if (cBoxIAgree.IsChecked == false)
            {
                return true;
            }

            bool isRequiredError = false;



            // Hidden rows are skipped entirely, so a required field hidden through its parent
            // never blocks saving.
            foreach (var control in pageData.OnlineRegistrationCustomFormObjects.Where(o => o.IsHidden == false))
            {
                #region Validation

                // Email
                if (control.ObjectType == 1 && control.UserDefinedFieldType == 205)
                {
                    // Email and phone formats are checked only outside V10, the same condition
                    // under which BindCustomData creates those entries.
                    if (!Globals.DistrictLogin.V10)
                    {
                        if (!Utilities.IsValidEmail(control.FieldValue))
                        {
                            IsValid = false;

                            strValidationErrorMessage = strValidationErrorMessage + "\n Invalid Email";
                        }
                    }
                }

                // PhoneNumbers
                if (control.ObjectType == 1 && control.UserDefinedFieldType == 5)
                {
                    if (!Globals.DistrictLogin.V10)
                    {
                        if (!Utilities.PhoneValidation(control.FieldValue))
                        {
                            IsValid = false;

                            strValidationErrorMessage = strValidationErrorMessage + "\n Invalid Phone";
                        }
                    }
                }

                // Numeric Integer Only
                if (control.ObjectType == 1 && control.UserDefinedFieldType == 1 && control.FieldType == "int")
                {
                    if (!Utilities.NumberOnlyValidation(control.FieldValue))
                    {
                        IsValid = false;

                        strValidationErrorMessage = strValidationErrorMessage + "\n Invalid Input (decimal not allowed)";
                    }
                }

                // UDF
                if (control.ObjectType == 1 && control.UserDefinedFieldType == 3)
                {
                    if (!Globals.DistrictLogin.V10)
                    {
                        if (!Utilities.NumberOnlyValidation(control.FieldValue))
                        {
                            IsValid = false;

                            strValidationErrorMessage = strValidationErrorMessage + "\n Invalid Input (decimal not allowed)";
                        }
                    }
                }

                //Range Validation
                if ((control.ObjectType == 1 && control.UserDefinedFieldType == 3 && !Globals.DistrictLogin.V10 && !string.IsNullOrEmpty(control.FieldValue))
                    || (control.ObjectType == 5 && control.UserDefinedFieldId == 1 && !string.IsNullOrEmpty(control.FieldValue)))
                {
                    // Applies to UserDefinedFieldType 3 outside V10 and to ObjectType 5 rows with
                    // UserDefinedFieldId 1; empty or unparseable values skip it. Each bound is
                    // checked only when set. Example: StartRange 5 with value 3 adds "Value Should
                    // greater than 5".
                    decimal parsedValue;
                    if (decimal.TryParse(control.FieldValue, out parsedValue))
                    {
                        if (control.StartRange != null && parsedValue < Convert.ToDecimal(control.StartRange))
                        {
                            IsValid = false;
                            strValidationErrorMessage = strValidationErrorMessage + " \n  Value Should greater than " + control.StartRange;
                        }

                        if (control.EndRange != null && parsedValue > Convert.ToDecimal(control.EndRange))
                        {
                            IsValid = false;
                            strValidationErrorMessage = strValidationErrorMessage + " \n  Value Should less than " + control.EndRange;
                        }
                    }
                }

                #endregion Validation

                // User Defined Data Entry
                if ((control.Required == true && control.ObjectType == 5 && control.UserDefinedFieldId == 0) // CheckBox
                || (control.Required == true && control.ObjectType == 1 && control.UserDefinedFieldType == 2) // DropDown
                || (control.Required == true && control.ObjectType == 5 && control.UserDefinedFieldId == 2) // CheckComment
                || (control.Required == true && control.ObjectType == 1 && (control.UserDefinedFieldType == 3 || control.UserDefinedFieldType == 4) && string.IsNullOrEmpty(control.FieldValue)))
                {
                    // Inside this block each sub-check repeats its own condition. A required
                    // checkbox must hold "true" in any letter case.
                    if (control.Required && control.ObjectType == 5 && control.UserDefinedFieldId == 0 && control.FieldValue.ToUpper() != "TRUE")
                    {
                        IsValid = false;
                        isRequiredError = true;
                    }

                    // A required drop-down must hold an Id that resolves, within this field's
                    // lookup rows, to a non-empty Description.
                    if (control.Required && control.ObjectType == 1 && control.UserDefinedFieldType == 2)
                    {
                        string dropDownValue = string.Empty;

                        if (!string.IsNullOrEmpty(control.FieldValue) && pageData.OnlineRegistrationUserDefinedLookup != null)
                        {
                            dropDownValue = pageData.OnlineRegistrationUserDefinedLookup.Where(o => o.UserDefinedFieldId == control.UserDefinedFieldId && o.Id == control.FieldValue)?.FirstOrDefault()?.Description ?? string.Empty;
                        }

                        if (string.IsNullOrEmpty(dropDownValue) || string.IsNullOrEmpty(control.FieldValue))
                        {
                            IsValid = false;
                            isRequiredError = true;
                        }
                    }
                    // A required check-with-comment row also needs its second value, FieldValue2.
                    if (control.Required && control.ObjectType == 5 && control.UserDefinedFieldId == 2 && string.IsNullOrEmpty(control.FieldValue2))
                    {
                        IsValid = false;
                        isRequiredError = true;
                    }

                    if (control.Required && string.IsNullOrEmpty(control.FieldValue) && control.ObjectType == 1)
                    {
                        // An empty required type 3 or 4 field fails in the cases where
                        // BindCustomData shows it as a date picker: type 3 under V10 and type 4
                        // otherwise.
                        if (((control.UserDefinedFieldType == 3 && Globals.DistrictLogin.V10) || (control.UserDefinedFieldType == 4 && !Globals.DistrictLogin.V10)))
                        {
                            IsValid = false;
                            isRequiredError = true;
                        }
                    }
                }


                #region Standard Controls Other Than input
                // This chain runs for every visible row. A required hyperlink row without a value
                // gets its own message naming the link instead of the generic marker, and
                // AddHyperLink sets that value on tap.
                if (control.Required && string.IsNullOrEmpty(control.FieldValue) && control.ObjectType == 4)
                {
                    IsValid = false;
                    strValidationErrorMessage = strValidationErrorMessage + control.FieldDescription + ": link must be viewed";
                }
                else if (control.Required && string.IsNullOrEmpty(control.AttachmentFileBase64) && control.ObjectType == 6)
                {
                    // A required file-upload row passes only when AttachmentFileBase64 holds data,
                    // whatever FieldValue is.
                    IsValid = false;
                    isRequiredError = true;
                }
                else if (control.Required && string.IsNullOrEmpty(control.FieldValue))
                {
                    // Any other required row with an empty FieldValue fails here. A row can also
                    // be flagged by an earlier check, but the flags only combine into one alert.
                    IsValid = false;
                    isRequiredError = true;
                }

                #endregion
            }


            // The alert puts the required marker first and the specific messages after a blank
            // line. A required failure plus a bad email reads " * Required " followed by "\n\n\n
            // Invalid Email".
            if (!IsValid)
            {
                string msg = "";

                if (isRequiredError)
                {
                    msg += " * Required ";
                }

                if (strValidationErrorMessage.Length > 0)
                {
                    msg += "\n\n" + strValidationErrorMessage;
                }

                await DisplayAlert(Resx.AppResources.Error, msg, "OK");
            }

            return IsValid;
        }

        /// <summary>
        /// Only disables the box; nothing here re-enables it when Status is false.
        /// </summary>
        private void DisableButtons()
        {
            Utilities.DebugTrace("DisableButtons");

            if (Globals.ORUserPackets.Status == true)
            {
                this.cBoxIAgree.IsEnabled = false;
            }
        }
        #endregion Events

        #region Navigation
        /// <summary>
        /// Pushes a fresh modal page for the given page name. The parameter hides the class
        /// constant of the same name, so that case is written as OnlineRegCustomForm.className.
        /// "health/medical" is accepted but opens nothing. Any other name opens the form list with
        /// NavigationCode 1, unless IgnoreRedirectToList is true.
        /// </summary>
        public async Task RedirectToNextPrevious(string className, bool IgnoreRedirectToList = false)
        {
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
                case OnlineRegCustomForm.className:
                    await Navigation.PushModalAsync(new OnlineRegCustomForm());
                    break;
                case "health/medical":
                    break;
                default:
                    if (IgnoreRedirectToList == false)
                    {
                        Globals.NavigationCode = 1;
                        await Navigation.PushModalAsync(new OnlineRegDataFormList());
                    }
                    break;
            }
        }
        #endregion Navigation

        #region DynamicControls

        /// <summary>
        /// Builds the header and then one view per form row in list order, so the order of
        /// OnlineRegistrationCustomFormObjects is the order on screen.
        /// </summary>
        private void BindCustomData()
        {
            UserDialogs.Instance.ShowLoading();
            AddFormHeader();

            cBoxIAgree.IsChecked = pageData.Status;


            // Set before the loop because every builder reads it when creating its input.
            if (Globals.ORUserPackets.Status == true)
            {
                FieldDisabled = true;
            }

            foreach (var control in pageData.OnlineRegistrationCustomFormObjects)
            {
                // Visibility is settled first because the builders copy IsHidden into IsVisible.
                ShowHideChildItems(control);

                // Spacing is normalised on the row itself: 3 points above by default, or 10 for a
                // visible row marked ExtraVerticalSpace.
                control.AdditionalVerticalSpace = 3;

                // An indent applies only to rows that start a new line and is capped at 50.
                // LeftIndent 30 with OnNewLine false becomes 0, and 80 on a new line becomes 50.
                if (control.OnNewLine == false && control.LeftIndent > 0)
                {
                    control.LeftIndent = 0;
                }

                if (control.LeftIndent > 50)
                {
                    control.LeftIndent = 50;
                }

                if (control.ExtraVerticalSpace == true && control.IsHidden == false)
                {
                    control.AdditionalVerticalSpace = 10;
                }

                #region Standard Controls

                // The checks below are separate ifs rather than a chain, but each ObjectType and
                // field-type combination matches at most one builder.
                if (control.ObjectType == 0)
                {
                    AddNewLine(control);
                }

                if (control.ObjectType == 3)
                {
                    AddLabel(control);
                }

                if (control.ObjectType == 4)
                {
                    AddHyperLink(control);
                }

                if (control.ObjectType == 5 && control.UserDefinedFieldId == 0)
                {
                    AddCheckBox(control);
                }

                if (control.ObjectType == 5 && control.UserDefinedFieldId == 1)
                {
                    AddInputBox(control);
                }

                if (control.ObjectType == 5 && control.UserDefinedFieldId == 2)
                {
                    AddCheckInputBox(control);
                }

                if (control.ObjectType == 5 && control.UserDefinedFieldId == 3)
                {
                    AddSwitchForYesNo(control);
                }

                if (control.ObjectType == 6)
                {
                    AddFileUploader(control);
                }
                #endregion Standard Controls

                #region User Defined Controls

                if (control.ObjectType == 1 && control.UserDefinedFieldType == 2)
                {
                    AddUserDefinedDropDown(control);
                }


                // Type 1 fields go to a plain input box unless FieldType is int or decimal, which
                // the next check sends to the numeric entry.
                if (control.ObjectType == 1 && control.UserDefinedFieldType == 1
                    && !(control.FieldType == "int") && !(control.FieldType == "decimal"))
                {
                    AddInputBox(control);
                }

                if (control.ObjectType == 1 && control.UserDefinedFieldType == 1)
                {
                    if (control.FieldType == "int" || control.FieldType == "decimal")
                    {
                        AddUserDefinedEntryNumeric(control);
                    }
                }

                // Outside V10, type 3 is numeric and type 4 is a date picker. Under V10, type 3
                // becomes the date picker and types 4, 5 and 205 get no view.
                if (control.ObjectType == 1 && control.UserDefinedFieldType == 3 && !Globals.DistrictLogin.V10)
                {
                    AddUserDefinedEntryNumeric(control);
                }

                if (control.ObjectType == 1 && control.UserDefinedFieldType == 5 && !Globals.DistrictLogin.V10)
                {
                    AddUserDefinedPhoneNumber(control);
                }

                if (control.ObjectType == 1 && control.UserDefinedFieldType == 205 && !Globals.DistrictLogin.V10)
                {
                    AddUserDefinedEmail(control);
                }

                if (control.ObjectType == 1 && (control.UserDefinedFieldType == 3 && Globals.DistrictLogin.V10 || control.UserDefinedFieldType == 4 && !Globals.DistrictLogin.V10))
                {
                    AddUserDefinedDatePicker(control);
                }
                #endregion User Defined Controls

            }

            UserDialogs.Instance.HideLoading();
        }

        /// <summary>
        /// Shows the student header only when the form carries a student name; otherwise the header
        /// grid is hidden and its row sized to content.
        /// </summary>
        void AddFormHeader()
        {
            Utilities.DebugTrace("AddFormHeader");

            if (!string.IsNullOrEmpty(pageData.StudentName))
            {
                this.StudentHeaderGrid.IsVisible = true;

                if (pageData.Picture != null)
                {
                    ImageSource imgsrc = null;

                    // The factory creates a new MemoryStream over the picture bytes each time it
                    // is called, so the image can be read more than once.
                    imgsrc = ImageSource.FromStream(() => new System.IO.MemoryStream(pageData.Picture));

                    this.HeaderImage.Source = imgsrc;
                }
                else
                {
                    this.HeaderImage.Source = ImageSource.FromFile("NoPhoto.png");
                }

                this.FormNameLabel1.Text = pageData.StudentName;

                this.HeaderImage.IsVisible = true;
                this.FormNameLabel1.IsVisible = true;
                this.FormNameLabel2.IsVisible = true;

                try
                {
                    // The status text comes from the student's entry in Globals.StudentList.
                    // EnrollmentStatus 2 gives the withdrawn text with the date as MM/dd/yy, 0
                    // gives "Projected", and anything else gives nothing. If no student matches,
                    // the exception is swallowed and the label keeps its previous text.
                    string strStudentStatus = Student360Mobile.Globals.StudentList.Where(o => o.Id == pageData.StudentId).FirstOrDefault().CurrentEnrollment?.EnrollmentStatus == 2
                            ? string.Format("{0} {1:MM/dd/yy}", Resx.AppResources.Withdrawn, Student360Mobile.Globals.StudentList.Where(o => o.Id == pageData.StudentId).FirstOrDefault().CurrentEnrollment.WithdrawalDate)
                            : string.Empty;

                    if (string.IsNullOrEmpty(strStudentStatus))
                    {
                        strStudentStatus = Student360Mobile.Globals.StudentList.Where(o => o.Id == pageData.StudentId).FirstOrDefault().CurrentEnrollment?.EnrollmentStatus == 0 ? "Projected" : string.Empty;
                    }

                    this.FormNameLabel2.Text = strStudentStatus;
                }
                catch (Exception)
                {

                }
            }
            else
            {
                this.StudentHeaderGrid.IsVisible = false;

                this.RowHeader.Height = GridLength.Auto;

                this.HeaderImage.IsVisible = false;
                this.FormNameLabel1.IsVisible = false;
                this.FormNameLabel2.IsVisible = false;

            }

            // The form's screen name is shown whether or not a student header is present.
            this.FormNameLabel.Text = pageData.ScreenName;
        }

        /// <summary>
        /// Draws a separator styled separatorOR, tagged with the row's Id and offset by the row's
        /// spacing above and 1 point below.
        /// </summary>
        private void AddNewLine(OnlineRegistrationCustomFormObjectsDTO control)
        {
            Utilities.DebugTrace("AddNewLine");

            var container = this.formStack.Children;

            BoxView separator = new BoxView();
            separator.ClassId = control.Id.ToString();
            separator.Style = (Style)Application.Current.Resources["separatorOR"];
            separator.Margin = new Thickness(0, control.AdditionalVerticalSpace, 0, 1);
            separator.IsVisible = !control.IsHidden;

            container.Add(separator);
        }

        /// <summary>
        /// Works like AddNewLine except that the BoxView is transparent, leaving only the gap.
        /// </summary>
        private void AddVerticalSpace(OnlineRegistrationCustomFormObjectsDTO control)
        {
            Utilities.DebugTrace("AddVerticalSpace");

            var container = this.formStack.Children;

            BoxView separator = new BoxView();
            separator.ClassId = control.Id.ToString();
            separator.Style = (Style)Application.Current.Resources["separatorOR"];
            separator.Margin = new Thickness(0, control.AdditionalVerticalSpace, 0, 1);
            separator.Color = Color.Transparent;
            separator.IsVisible = !control.IsHidden;

            container.Add(separator);
        }
        #endregion DynamicControls        
    }
}
