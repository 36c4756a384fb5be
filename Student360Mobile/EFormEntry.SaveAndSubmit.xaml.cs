/*
 * Handles the e-form page's actions: file picking, title-bar and footer taps, validation, and the
 * save and submit chain that sends form data to the SIS service. Submit runs ValidatePage, then
 * SubmitClick, which checks the server status before ConfirmSubmission leads to SubmitEFormFor,
 * UpdateAttachments(true) and SaveEFormData(true). Save and finish later runs the same chain with
 * only file-size checks and the submit flag off. All methods share page state: formControls (the
 * flat control list that RenderFormAndGetControls builds from formData_Data), eformItem,
 * Attachments, PDFBase64, ShowCriticalMessage and the process and category strings.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Student360Mobile.Models;
using Xamarin.Forms;
using Acr.UserDialogs;
using System.Reflection;
using WorkAround = System.Diagnostics.Debug;
using Newtonsoft.Json;
using Xamarin.Forms.Xaml;
using Student360Mobile.CustomControls;
using System.Drawing;
using System.Web;
using Student360Mobile.Services;

namespace Student360Mobile
{
	public partial class EFormEntry : ContentPage
    {
        /// <summary>
        /// Lets the user pick a file and stores it, with its base64 data, on the formControls entry
        /// for the control. UpdateAttachments later uploads entries whose AttachmentId is 0 and
        /// whose data is set. If the picker returns nothing, an empty name or ShouldAwait, no state
        /// changes.
        /// </summary>
        async Task GetFileFromDevice(EFormControl control, BaseEntry FileNameBox)
        {
            Utilities.DebugTrace(nameof(GetFileFromDevice));

            Student360Mobile.Helpers.FilePickerHelper filePickerHelper = new Helpers.FilePickerHelper();
            var selectedFile = await filePickerHelper.GetFileFromDevice();
            if (selectedFile != null && !string.IsNullOrEmpty(selectedFile.FileName) && !selectedFile.ShouldAwait)
            {
                var attachment = new EFormAttachmentDTO
                {
                    OriginalFileName = selectedFile.FileName,
                    Name = selectedFile.FileName,
                    MIMEType = selectedFile.MimeType,
                    AddedBy = Globals.User.Id,
                    AddedOn = DateTime.Now,
                    FileType = "image",
                    FileExtension = selectedFile.FileExtension,
                    LastUpBy = Globals.User.Id,
                    LastUpOn = DateTime.Now
                };
                attachment.FileDataBase64 = selectedFile.FileBase64;

                // The passed control and the formControls entry with the same Id both get the file
                // name. Validation, PDF generation and upload read formControls, and
                // UpdateAttachments matches saved files back to controls by this name.
                control.Value = selectedFile.FileName;
                formControls.Where(o => o.Id == control.Id).FirstOrDefault().Attachment = attachment;
                formControls.Where(o => o.Id == control.Id).FirstOrDefault().Value = selectedFile.FileName;

                // The loading dialog is hidden only on this successful-pick path.
                UserDialogs.Instance.HideLoading();
            }
        }
        private void AttachPhotoToControl(byte[] filebytearray, string fileName, EFormControl control, BaseEntry FileNameBox)
        {
            Utilities.DebugTrace(MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Save and finish later checks only file sizes, including the 20000 KB total, and skips
        /// required fields. It then saves with the submit flag off.
        /// </summary>
        private async void SaveFinishLaterButton_Tapped(object sender, EventArgs e)
        {
            bool validated = await ValidatePage(true);
            if (validated)
            {
                UserDialogs.Instance.ShowLoading();
                await SubmitClick(false);
                UserDialogs.Instance.HideLoading();
            }
        }

        /// <summary>
        /// Full validation checks each file's size and the required fields; the total-size limit is
        /// checked only in the save-for-later mode.
        /// </summary>
        private async void SubmitButton_Tapped(object sender, EventArgs e)
        {
            bool validated = await ValidatePage();
            if (validated)
            {
                UserDialogs.Instance.ShowLoading();
                await SubmitClick();
                UserDialogs.Instance.HideLoading();
            }

        }

        private async void CancelButton_Tapped(object sender, EventArgs e)
        {
            Utilities.DebugTrace(nameof(CancelButton_Tapped));
            // While a critical message is pending the page stays open. The submit and save paths
            // also close the page through this handler, passing null arguments.
            if (!ShowCriticalMessage)
                await Navigation.PopModalAsync();
        }

        private void PreviousButton_Tapped(object sender, EventArgs e)
        {
            Utilities.DebugTrace(MethodBase.GetCurrentMethod().Name);
            // Keeps displayFormIndex at 0 or above; RenderEForms redraws the page it selects.
            if (displayFormIndex > 0)
            {
                displayFormIndex -= 1;
                RenderEForms();
            }
        }

        private void NextButton_Tapped(object sender, EventArgs e)
        {
            Utilities.DebugTrace(MethodBase.GetCurrentMethod().Name);
            // Stops advancing once IsLastPage is true.
            if (!IsLastPage)
            {
                displayFormIndex += 1;
                RenderEForms();
            }
        }

        /// <summary>
        /// Rechecks the form's status on the server before acting, which catches a form submitted
        /// elsewhere after it was opened. With submitClick true it goes to the confirmation dialog;
        /// with false it saves as Not Submitted and closes. Both need the form to be editable or
        /// the instance to allow multiple submissions; otherwise a warning naming the earlier
        /// submission is shown. Always returns true.
        /// </summary>
        private async Task<bool> SubmitClick(bool submitClick = true)
        {
            VelneVoService sisService = Globals.SisService;
            var submittedEform = await sisService.CheckEformsStatus(eformItem.ID.GetValueOrDefault(), eformItem.Instance_ID, eformItem.Student_ID.GetValueOrDefault(), eformItem.ParentMem_ID.GetValueOrDefault(), eformItem.PrimaryParentMem_ID.GetValueOrDefault());
            // The form is editable when the status is empty, or is not submitted or rejected,
            // compared case-insensitively.
            bool canEditForm = string.IsNullOrEmpty(submittedEform.Status) || submittedEform.Status.ToLower() == "not submitted" || submittedEform.Status.ToLower() == "rejected";

            // A submitted form that is due once per day reopens when the server gives no submitted
            // date, or when that date is on an earlier calendar day than today.
            if (!canEditForm && eformItem.CompletionDue && eformItem.CompletionDueOption == "OncePer" && eformItem.Frequency == "Day")
            {
                if (!submittedEform.SubmittedDate.HasValue)
                {
                    canEditForm = true;
                }
                else
                {
                    DateTime activityDate = submittedEform.SubmittedDate.HasValue ? submittedEform.SubmittedDate.Value : DateTime.Now;
                    activityDate = activityDate.Date;
                    DateTime effectiveLocalTime = DateTime.Now;
                    DateTime yesterday = effectiveLocalTime.Date;
                    // Only dates are compared; the variable named yesterday holds today's date at
                    // midnight. A submission yesterday at 23:00 is earlier than today, so editing
                    // is allowed; a submission today at 08:00 is not earlier, so the form stays
                    // locked.
                    if (activityDate < yesterday) canEditForm = true;
                }
            }
            // AllowMultiple on EFormInstance lets a locked form be submitted or saved again.
            if (submitClick && (canEditForm || EFormInstance.AllowMultiple))
                await ConfirmSubmission();
            else if (!submitClick && (canEditForm || EFormInstance.AllowMultiple))
            {
                // Saving for later keeps the status Not Submitted, and UpdateAttachments calls
                // SaveEFormData without the submit flag, so no PDF is generated.
                eformItem.Status = "Not Submitted";
                await UpdateAttachments();
                CancelButton_Tapped(null, null);

            }
            else
            {
                string alert = "";
                if (!string.IsNullOrEmpty(submittedEform.SubmittedByName) && submittedEform.SubmittedDate.HasValue)
                {

                    // The alert shows the time as hh:mm tt, for example 02:30 PM, and the date as
                    // MM/dd/yyyy.
                    string submittedDatestr = submittedEform.SubmittedDate.HasValue ? submittedEform.SubmittedDate.Value.ToString("MM/dd/yyyy") : "";
                    string submittedDateTime = submittedEform.SubmittedDate.HasValue ? submittedEform.SubmittedDate.Value.ToString("hh:mm tt") : "";

                    alert = "This form has already been submitted by " + submittedEform.SubmittedByName + " at " + submittedDateTime + " on " + submittedDatestr + " and cannot be submitted again.";
                }
                else
                    alert = "This form has already been submitted and cannot be submitted again.";

                // Hides the loading dialog from the tap handler so it does not cover the alert.
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("WARNING", alert, "Ok");
            }
            return true;
        }

        /// <summary>
        /// Asks for confirmation because a submitted form cannot be edited. On OK it shows the
        /// loader again, submits, and tries to close the page; Cancel changes nothing.
        /// </summary>
        private async Task<bool> ConfirmSubmission()
        {
            UserDialogs.Instance.HideLoading();
            if (await DisplayAlert("Confirm Submit", "This e-Form will not be editable after it has been submitted. \n\nIf you are sure you do not need to make any more changes select OK. Otherwise, select Cancel.", "OK", "Cancel"))
            {
                UserDialogs.Instance.ShowLoading();
                await SubmitEFormFor();

                CancelButton_Tapped(null, null);
            }
            return true;
        }

        /// <summary>
        /// Syncs attachment controls with the server, then saves the form through SaveEFormData. A
        /// control whose AttachmentId no longer matches the AttachmentIdOriginal taken when
        /// formControls was built has its old record deleted. A control with AttachmentId 0 and
        /// base64 data is uploaded and also added to Attachments for the PDF. Control types are
        /// matched case-insensitively.
        /// </summary>
        public async Task<bool> UpdateAttachments(bool SubmitForm = false)
        {

            List<int> deletedAttachmentIds = new List<int>();
            List<EFormAttachmentDTO> newAttachments = new List<EFormAttachmentDTO>();
            foreach (var ctrl in formControls.Where(o => o.ControlType.ToLower() == "attachment"))
            {
                if (ctrl.AttachmentId != ctrl.AttachmentIdOriginal)
                {
                    // A null original id becomes 0 through GetValueOrDefault, so a control that
                    // had no attachment but now has an id adds 0 to this list.
                    deletedAttachmentIds.Add(ctrl.AttachmentIdOriginal.GetValueOrDefault());
                }
                if (ctrl.AttachmentId == 0 && ctrl.Attachment != null && !string.IsNullOrEmpty(ctrl.Attachment.FileDataBase64))
                {
                    newAttachments.Add(new EFormAttachmentDTO
                    {
                        AddedBy = Globals.User.Id,
                        AddedOn = DateTime.Now,
                        LastUpBy = Globals.User.Id,
                        LastUpOn = DateTime.Now,
                        FileExtension = ctrl.Attachment.FileExtension,
                        FileDataBase64 = ctrl.Attachment.FileDataBase64,
                        FileType = ctrl.Attachment.MIMEType,
                        MIMEType = ctrl.Attachment.MIMEType,
                        Name = ctrl.Attachment.Name,
                        OriginalFileName = ctrl.Attachment.OriginalFileName
                    });

                    // Sequence is a 1-based position: with two entries already in Attachments, the
                    // new one gets 3. IsPDF is true when the MIME type contains pdf in any case.
                    Attachments.Add(new MergeDigitalContentDTO() { IsAttachment = true, Id = ctrl.Id.GetValueOrDefault(), Name = ctrl.Value, base64 = ctrl.Attachment.FileDataBase64, IsPDF = ctrl.Attachment.MIMEType.ToLower().Contains("pdf"), Sequence = Attachments.Count() + 1 });
                }
            }

            if (deletedAttachmentIds.Any())
            {
                // All removed ids go to the service in a single batch.
                Globals.SisService.DeleteEFormAttachments(deletedAttachmentIds);
            }

            if (newAttachments.Any())
            {
                // The service returns the saved records with their new IDs, and these replace the
                // local list.
                newAttachments = await Globals.SisService.SaveEFormAttachments(newAttachments);
                // Each attachment control with AttachmentId 0 drops its local data and original
                // id. It then takes the ID of the returned record whose Name equals its file name,
                // and the matching Attachments entry gets the same id. Matching is by file name,
                // so with duplicate names the first match wins.
                foreach (var ctrl in formControls.Where(o => o.ControlType.ToLower() == "attachment" && o.AttachmentId == 0))
                {
                    ctrl.Attachment = null; ctrl.AttachmentIdOriginal = null;
                    if (newAttachments.Where(o => o.Name == ctrl.Value).Any())
                    {
                        ctrl.AttachmentId = newAttachments.Where(o => o.Name == ctrl.Value).FirstOrDefault().ID;
                        if (Attachments.Where(o => o.Name == ctrl.Value).Any())
                        {
                            Attachments.Where(o => o.Name == ctrl.Value).FirstOrDefault().Id = ctrl.AttachmentId.GetValueOrDefault();
                        }
                    }
                }
            }
            // SubmitForm is passed through, so one save method serves both save-for-later and
            // final submit.
            await SaveEFormData(SubmitForm);
            return true;
        }

        /// <summary>
        /// Marks eformItem as Submitted by the current user at the current time and decides the
        /// critical-message flag for surveys. It then picks the process and category strings for
        /// SaveEform and saves through UpdateAttachments(true).
        /// </summary>
        private async Task<bool> SubmitEFormFor()
        {
            Utilities.DebugTrace(nameof(SubmitEFormFor));

            var categoryDetail = await Globals.SisService.GetEformCategoryByInstanceId(eformItem.Instance_ID);
            eformItem.Status = eFormStatus.Submitted.ToString();// "Submitted";
            eformItem.SubmittedBy = Globals.User.Id;
            eformItem.SubmittedOn = DateTime.Now;

            if (eformItem.IsSurvey && eformItem.DisplayCriticalMessage)
            {
                // Only surveys set to display critical messages recompute ShowCriticalMessage;
                // otherwise the flag keeps its earlier value.
                CheckForCriticalMessage();
            }
            // The defaults are required and accepted. The template becomes auto when the
            // instance's process type is auto, and the category becomes complete when its
            // completion method is auto; both are compared in lower case.
            templateProcessType = eFormTemplateProcess.required.ToString();//"required";
            categoryType = eFormCategoryStatus.accepted.ToString();//"accepted";
            if (EFormInstance != null && EFormInstance.ProcessType.ToLower() == eFormTemplateProcess.auto.ToString())//"auto")
            {
                //Process auto
                templateProcessType = eFormTemplateProcess.auto.ToString();//"auto";
            }
            if (categoryDetail.CompletionMethod.ToLower() == eFormTemplateProcess.auto.ToString())//"auto")
            {
                //Process auto
                categoryType = eFormCategoryStatus.complete.ToString();//"complete";
            }

            await UpdateAttachments(true);

            UserDialogs.Instance.HideLoading();
            return true;
        }

        /// <summary>
        /// Builds the saved payload on eformItem from both form copies and sends it to SaveEform.
        /// Both formDataEnglish and formData_Data are prepared before they are serialised. A PDF of
        /// formData_Data is generated only when submitting; on a plain save, TranslatedPDF gets
        /// PDFBase64 as it stands.
        /// </summary>
        private async Task<bool> SaveEFormData(bool SubmitEForm)
        {
            RenderFormAndPrepareForSave(formDataEnglish);
            RenderFormAndPrepareForSave(formData_Data);

            PrepareFormData_TabsAndPages();
            if (SubmitEForm)
            {
                PDFBase64 = await Student360Mobile.Helpers.EFormUtility.GeneratePDF(eformItem.InstanceName, formData_Data, formControls, Attachments, Translations, mergeFieldsValues, StudentNameLine1.Text, StudentNameLine2.Text, Utilities.ImageSourceToBase64(StudentImage.Source));
            }
            eformItem.TranslatedPDF = PDFBase64;
            eformItem.EnglishJSON = JsonConvert.SerializeObject(formDataEnglish);
            // Non_English is true for any user language other than en.
            eformItem.Non_English = Globals.UserLanguage != "en";
            eformItem.FormData = JsonConvert.SerializeObject(formData_Data);

            // A Year_ID of 0 falls back to the globally selected year.
            eformItem.Year_ID = eformItem.Year_ID == 0 ? Globals.SelectedYear.Id : eformItem.Year_ID;

            eformItem.DatabaseFields = GetLinkedDBFields(eformItem.ID.GetValueOrDefault());

            if (eformItem.IsSurvey)
            {
                eformItem.SurveyAnswers = GetSurveyAnswers();
            }

            //only for auto process assessments create an english pdf
            if (SubmitEForm && !eformItem.IsSurvey && EFormInstance.ProcessType.ToLower() == eFormTemplateProcess.auto.ToString())
            {
                // For submitted auto-process forms that are not surveys, an English PDF is built
                // from formDataEnglish when the user's language is not en; for en users the
                // translated PDF is reused.
                if (Globals.UserLanguage != "en")
                {
                    eformItem.EnglishPDF = await Student360Mobile.Helpers.EFormUtility.GeneratePDF(eformItem.InstanceName, formDataEnglish, formControls, Attachments, Translations, mergeFieldsValues, StudentNameLine1.Text, StudentNameLine2.Text, Utilities.ImageSourceToBase64(StudentImage.Source));
                }
                else
                {
                    eformItem.EnglishPDF = eformItem.TranslatedPDF;
                }
            }
            var returnedItem = await Globals.SisService.SaveEform(eformItem, "", SubmitEForm, categoryType, templateProcessType);
            if (SubmitEForm)
            {
                // On submit, the item returned by the service replaces eformItem. Its
                // DisplayCriticalMessage and CriticalMessage, together with ShowCriticalMessage,
                // decide whether the ATTENTION alert page is pushed.
                eformItem = returnedItem;
                if (ShowCriticalMessage && eformItem.DisplayCriticalMessage && !string.IsNullOrEmpty(eformItem.CriticalMessage))
                {
                    await Utilities.PushAlertPageAsync("", eformItem.CriticalMessage, "ATTENTION");
                }
            }
            return true;
        }


        /// <summary>
        /// Sets ShowCriticalMessage when any critical control holds a critical answer. For
        /// dropdown, buttons and radiobuttons, that is a selected option code whose option is
        /// marked critical; for a checkbox, it is the value true in any case. Other control types
        /// are ignored. The flag is reset first, so each call reflects only the current values.
        /// </summary>
        private void CheckForCriticalMessage()
        {
            ShowCriticalMessage = false;
            foreach (var formControl in formControls)
            {
                if (formControl.IsCritical)
                {
                    string ctrltype = formControl.ControlType.ToLower().Trim();
                    switch (ctrltype)
                    {
                        case "dropdown":
                        case "buttons":
                        case "radiobuttons":
                            foreach (EFormDropdownOption option in formControl.DropdownOptions)
                            {
                                if (formControl.Value == option.Code)
                                {
                                    if (option.IsCritical)
                                    {
                                        ShowCriticalMessage = true;
                                    }
                                }
                            }
                            break;
                        case "checkbox":

                            if (formControl.Value.ToLower() == "true")
                            {
                                ShowCriticalMessage = true;
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Builds one new answer (ID 0) for each control with a positive SurveyFieldID. A checkbox
        /// answers checked when its value is TRUE in any case and unchecked otherwise, including
        /// when empty; other types send their raw value.
        /// </summary>
        private List<EFormsSurveyAnswerDTO> GetSurveyAnswers()
        {
            var surveyAnswers = new List<EFormsSurveyAnswerDTO>();
            if (formControls.Where(o => o.SurveyFieldID != null && o.SurveyFieldID > 0).Any())
            {
                foreach (var surveyCtrl in formControls.Where(o => o.SurveyFieldID != null && o.SurveyFieldID > 0))
                {
                    surveyAnswers.Add(new EFormsSurveyAnswerDTO()
                    {
                        ID = 0,
                        FormID = eformItem.ID.GetValueOrDefault(),
                        Answer = surveyCtrl.ControlType.ToLower() == EFormControlTypes.checkbox.ToString() ? (!string.IsNullOrEmpty(surveyCtrl.Value) && surveyCtrl.Value.ToUpper() == "TRUE" ? "checked" : "unchecked") : surveyCtrl.Value,
                        SurveyFieldID = surveyCtrl.SurveyFieldID.GetValueOrDefault()
                    });
                }
            }
            return surveyAnswers;
        }

        /// <summary>
        /// Collects the field id and current value of each control whose LinkedDBField is above 0,
        /// for eformItem.DatabaseFields; null values stay null.
        /// </summary>
        private List<EFormDatabaseFieldDTO> GetLinkedDBFields(int formId)
        {
            var linkedDBFields = new List<EFormDatabaseFieldDTO>();
            if (formControls.Where(o => o.LinkedDBField != null && o.LinkedDBField > 0).Any())
            {
                foreach (var linkedCtrl in formControls.Where(o => o.LinkedDBField != null && o.LinkedDBField > 0))
                {
                    linkedDBFields.Add(new EFormDatabaseFieldDTO()
                    {
                        ID = linkedCtrl.LinkedDBField.GetValueOrDefault(),
                        Value = linkedCtrl.Value == null ? null : linkedCtrl.Value
                    });
                }
            }
            return linkedDBFields;
        }

        /// <summary>
        /// Returns false after showing an alert for each problem found. Each visible attachment's
        /// decoded size is estimated from its base64 text as characters / 4 / 1000, rounded up,
        /// times 3. For example, 8,000,000 characters gives 2000, then 6000 KB, which is over the
        /// 5000 KB single-file limit. Required fields are checked only when FileSizeOnly is false
        /// and all sizes passed.
        /// </summary>
        private async Task<bool> ValidatePage(bool FileSizeOnly = false)
        {
            bool IsValid = true;
            double sizeKb = 0;
            //compute attachment size
            foreach (var ctrl in formControls.Where(o => o.ControlType == EFormControlTypes.attachment.ToString() && o.IsVisible && o.Attachment != null && !string.IsNullOrEmpty(o.Attachment.FileDataBase64)))
            {
                double imageSizeinKB = ctrl.Attachment.FileDataBase64.ToString().Length / 4.0 / 1000;
                double fileSizeKb = 3 * (Math.Ceiling(imageSizeinKB));
                sizeKb = sizeKb + fileSizeKb;
                if (fileSizeKb > 5000)
                {
                    IsValid = false;
                    await DisplayAlert("Error", "Size of upload file should be less than 5 MB", "OK");
                }
            }
            // The 20000 KB limit on the total of all files applies only when FileSizeOnly is set.
            if (FileSizeOnly && sizeKb > 20000)
            {
                IsValid = false;
                await DisplayAlert("Error", "Total uploaded file size is 20 MB", "OK");
            }
            if (IsValid && !FileSizeOnly)
            {
                string lastTabName = "";
                string lastPageName = "";
                string NotFilledFields = "";
                // A missing required field is a visible required control with an empty value.
                // Sorting by tab and then page lets the message add a Tab heading when the tab
                // changes and a page heading when the page changes, followed by the field labels.
                foreach (var ctrl in formControls.Where(o => o.IsRequired && o.IsVisible && string.IsNullOrEmpty(o.Value)).OrderBy(o => o.TabName).ThenBy(o => o.PageName))
                {
                    IsValid = false;

                    if (lastTabName != ctrl.TabName)
                    {
                        lastTabName = ctrl.TabName;
                        NotFilledFields += "\n\nTab: " + lastTabName + " \n";
                    }
                    if (lastPageName != ctrl.PageName)
                    {

                        lastPageName = ctrl.PageName;
                        NotFilledFields += "\n" + lastPageName + " \n";
                    }
                    NotFilledFields += ctrl.Label;
                }

                if (!IsValid)
                {
                    await DisplayAlert("Error", "Required Fields - \n\n" + NotFilledFields, "OK");
                }
            }
            return IsValid;
        }


        /// <summary>
        /// Computes the decoded byte length from base64 text: every 4 characters carry 3 bytes,
        /// minus one for each trailing = padding character. For example, QUJD gives 3 and QUI=
        /// gives 2; null or empty input returns 0.
        /// </summary>
        public int GetOriginalLengthInBytes(string base64string)
        {
            if (string.IsNullOrEmpty(base64string))
            {
                return 0;
            }
            int length = base64string.Length;
            int equalSignCount = base64string.Substring(length - 2, 2).Count(c => c == '=');
            return (3 * (length / 4)) - equalSignCount;
        }

        /// <summary>
        /// This function determines and Controls List of Form Data to be used in Execution of Calculated Fields 
        /// </summary>
        /// <param name="ETab"></param>
        /// <param name="EPage"></param>
        /// <param name="ERow"></param>
        /// <param name="ECol"></param>
        private void RenderFormAndGetControls(EFormTab ETab = null, EFormPage EPage = null, EFormRow ERow = null, EFormColumn ECol = null)
        {
            // With no arguments, the walk starts at every column of every page of every tab in
            // formData_Data. The tab and page are passed down so each control records TabName and
            // PageName, which the required-field message groups by.
            if (ETab == null && EPage == null && ERow == null && ECol == null)
            {
                foreach (var tab in formData_Data.Tabs)
                {
                    foreach (var page in tab.Pages)
                    {
                        foreach (var column in page.Columns)
                        {
                            RenderFormAndGetControls(tab, page, null, column);
                        }
                    }
                }
            }
            else
            {
                // Rows and columns nest alternately: a row's controls are added and then its
                // columns are walked, and a column's controls are added and then its rows are
                // walked.
                if (ERow != null)
                {
                    foreach (var ctrl in ERow.Controls)
                    {
                        //Tabname and Page name is not avaialble in the first build. Hence adding it here.
                        if (!formControls.Where(o => o.Id == ctrl.Id).Any())
                        {
                            // Placeholders stored HTML-escaped as &lt;&lt;...&gt;&gt; are turned
                            // back into <<...>> in the value and label, but only when both escaped
                            // markers are present.
                            string value = ctrl.Value != null && ctrl.Value.Contains("&lt;&lt;") && ctrl.Value.Contains("&gt;&gt;") ? ctrl.Value.Replace("&lt;&lt;", "<<").Replace("&gt;&gt;", ">>") : ctrl.Value;
                            string label = ctrl.Label != null && ctrl.Label.Contains("&lt;&lt;") && ctrl.Label.Contains("&gt;&gt;") ? ctrl.Label.Replace("&lt;&lt;", "<<").Replace("&gt;&gt;", ">>") : ctrl.Label;
                            // An empty checkbox defaults to false on both the source control and
                            // the new entry. DefaultValue is read from the source after this
                            // change and without the placeholder conversion.
                            if (string.IsNullOrEmpty(value) && ctrl.ControlType == "checkbox")
                            {
                                value = "false";
                                ctrl.Value = "false";
                            }
                            // AttachmentIdOriginal and AttachmentOriginal keep the attachment as
                            // loaded, and UpdateAttachments compares against them to find replaced
                            // or removed files.
                            formControls.Add(new EFormControl()
                            {
                                DropdownOptions = ctrl.DropdownOptions,
                                DataType = ctrl.DataType,
                                Attachment = ctrl.Attachment,
                                Indent = ctrl.Indent,
                                InstructionFormat = ctrl.InstructionFormat,
                                Instructions = ctrl.Instructions,
                                IsCritical = ctrl.IsCritical,
                                LinkedDBField = ctrl.LinkedDBField,
                                StoreLocation = ctrl.StoreLocation,
                                TextProvidedOnInstance = ctrl.TextProvidedOnInstance,
                                Width = ctrl.Width,
                                ControlType = ctrl.ControlType,
                                Id = ctrl.Id,
                                Label = label,
                                IsVisible = ctrl.IsVisible,
                                ParentObjectId = ctrl.ParentObjectId,
                                Condition = ctrl.Condition,
                                Value = value,
                                TabName = ETab.Name,
                                PageName = EPage.Name,
                                AttachmentId = ctrl.AttachmentId,
                                AttachmentIdOriginal = ctrl.AttachmentId,
                                AttachmentOriginal = ctrl.Attachment,
                                SurveyFieldID = ctrl.SurveyFieldID,
                                IsRequired = ctrl.IsRequired,
                                HideLabel = ctrl.HideLabel,
                                DefaultValue = ctrl.Value
                            });
                        }
                    }
                    foreach (var col in ERow.Columns)
                    {
                        RenderFormAndGetControls(ETab, EPage, null, col);
                    }
                }
                else if (ECol != null)
                {
                    foreach (var ctrl in ECol.Controls)
                    {
                        //Tabname and Page name is not avaialble in the first build. Hence adding it here.
                        if (!formControls.Where(o => o.Id == ctrl.Id).Any())
                        {
                            // As with row controls, the Id check means a control already in
                            // formControls keeps its existing entry and values.
                            string value = ctrl.Value != null && ctrl.Value.Contains("&lt;&lt;") && ctrl.Value.Contains("&gt;&gt;") ? ctrl.Value.Replace("&lt;&lt;", "<<").Replace("&gt;&gt;", ">>") : ctrl.Value;
                            string label = ctrl.Label != null && ctrl.Label.Contains("&lt;&lt;") && ctrl.Label.Contains("&gt;&gt;") ? ctrl.Label.Replace("&lt;&lt;", "<<").Replace("&gt;&gt;", ">>") : ctrl.Label;

                            if (string.IsNullOrEmpty(value) && ctrl.ControlType == "checkbox")
                            {
                                value = "false";
                                ctrl.Value = "false";
                            }
                            formControls.Add(new EFormControl()
                            {
                                DropdownOptions = ctrl.DropdownOptions,
                                DataType = ctrl.DataType,
                                Attachment = ctrl.Attachment,
                                Indent = ctrl.Indent,
                                InstructionFormat = ctrl.InstructionFormat,
                                Instructions = ctrl.Instructions,
                                IsCritical = ctrl.IsCritical,
                                LinkedDBField = ctrl.LinkedDBField,
                                StoreLocation = ctrl.StoreLocation,
                                TextProvidedOnInstance = ctrl.TextProvidedOnInstance,
                                Width = ctrl.Width,
                                ControlType = ctrl.ControlType,
                                Id = ctrl.Id,
                                Label = label,
                                IsVisible = ctrl.IsVisible,
                                ParentObjectId = ctrl.ParentObjectId,
                                Condition = ctrl.Condition,
                                Value = value,
                                TabName = ETab.Name,
                                PageName = EPage.Name,
                                AttachmentId = ctrl.AttachmentId,
                                AttachmentIdOriginal = ctrl.AttachmentId,
                                AttachmentOriginal = ctrl.Attachment,
                                SurveyFieldID = ctrl.SurveyFieldID,
                                IsRequired = ctrl.IsRequired,
                                HideLabel = ctrl.HideLabel,
                                DefaultValue = ctrl.Value
                            });
                        }
                    }
                    // Each row of a column is walked with the row argument set, which reaches the
                    // row branch above.
                    foreach (var row in ECol.Rows)
                    {
                        RenderFormAndGetControls(ETab, EPage, row, null);
                    }
                }
            }
        }
    }
}
