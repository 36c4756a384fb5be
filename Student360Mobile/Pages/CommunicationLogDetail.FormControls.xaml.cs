/*
 * Holds the form logic of the communication log detail page. It draws the attachment list,
 * downloads and opens attachments, and enables or hides controls by page action, district version
 * flag and permissions. It also validates required fields and tracks edits. Much of the behavior
 * splits on Globals.DistrictLogin.V10, which chooses between the v9Stack and v10Stack layouts and
 * between two ways of fetching attachments. Date and time come from separate pickers chained by
 * focus, and the result is written into commDateTime as "MM/dd/yyyy hh:mm tt" text.
 */
using Acr.UserDialogs;
using Newtonsoft.Json;
using Student360Mobile.CustomControls;
using Student360Mobile.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    public partial class CommunicationLogDetail : ContentPage
    {
        /// <summary>
        /// Rebuilds AttachmentList from _pageData.AttachmentRecords. The list starts with a
        /// separator; each attachment then gets a description label, a row with the file name, and
        /// another separator. Edit and Delete links are added to that row when attachments can be
        /// edited. The document type lookup is fetched again on each call.
        /// </summary>
        private async Task BindAttachments()
        {
            Utilities.DebugTrace(System.Reflection.MethodInfo.GetCurrentMethod().Name);

            AttachmentList.Children.Clear();

            var DocTypeTask = Globals.SisService.GetORFormDocumentType();
            await Task.WhenAll(DocTypeTask);
            DocTypeLookUp = await DocTypeTask;

            AttachmentList.Children.Add(new BoxView { Style = (Style)Application.Current.Resources["separator"] });
            // Reset before the loop and set to true by any attachment that cannot be downloaded.
            ForceRefreshLogList = false;
            foreach (CommunicationLogAttachmentDTO attachment in _pageData.AttachmentRecords)
            {
                string DocTypeDesc = string.Empty;
                // When V10 is set and the attachment has a nonzero DocumentTypeId found in the
                // lookup, the type description is appended to the attachment's description. The
                // ids are compared as strings.
                if (Globals.DistrictLogin.V10 && attachment.DocumentTypeId != 0 && DocTypeLookUp.Where(o => o.Id.ToString() == attachment.DocumentTypeId.ToString()).Any())
                {
                    DocTypeDesc = "        Type - " + DocTypeLookUp.Where(o => o.Id.ToString() == attachment.DocumentTypeId.ToString()).FirstOrDefault().CodeDescription;
                }

                int massEmailLogId;
                // A missing or non-numeric MassEmailLogId leaves massEmailLogId at 0.
                int.TryParse(_pageData.MassEmailLogId, out massEmailLogId);
                // An attachment with a CommunicationLogId of 0 that is not part of a mass e-mail
                // log marks the form dirty.
                if (attachment.CommunicationLogId == 0 && massEmailLogId == 0 )
                {
                    IsDirty = true;
                }

                AttachmentList.Children.Add(new Label
                {
                    Text = attachment.Description + DocTypeDesc,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    LineBreakMode = LineBreakMode.WordWrap,
                    Margin = new Thickness(5, 0, 0, 0),
                    TextColor = IxroliaColors.FontColor
                });
                Grid pageGrid = new Grid()
                {
                    RowDefinitions = new RowDefinitionCollection() { new RowDefinition { Height = GridLength.Auto } },
                    ColumnDefinitions = new ColumnDefinitionCollection { new ColumnDefinition { Width = GridLength.Star }, new ColumnDefinition { Width = 70 }, new ColumnDefinition { Width = 70 } },
                    Margin = new Thickness(0, 5, 0, 0)
                };

                // Two kinds of attachment are shown as plain text and cannot be opened: without
                // V10, one with a DocumentId of 0; with V10, any attachment in a mass e-mail log.
                if ((!Globals.DistrictLogin.V10 && attachment.DocumentId == 0) || (Globals.DistrictLogin.V10 && massEmailLogId!=0 ))
                {
                    ForceRefreshLogList = true;
                }

                // Underlined blue text marks an attachment that can be downloaded.
                // GetAttachmentFile checks Underlined, so this styling also decides whether a tap
                // does anything.
                UnderlineableLabel FileNameLabel = new UnderlineableLabel()
                {
                    Text = string.IsNullOrEmpty(attachment.FileName) ? "File Name" : attachment.FileName,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(UnderlineableLabel)),
                    HeightRequest = 20,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Margin = new Thickness(5, 0, 0, 0),
                    TextColor = (!Globals.DistrictLogin.V10 && attachment.DocumentId == 0) || (Globals.DistrictLogin.V10 && massEmailLogId != 0) ? IxroliaColors.FontColor : Color.Blue,
                    Underlined = (!Globals.DistrictLogin.V10 && attachment.DocumentId == 0) || (Globals.DistrictLogin.V10 && massEmailLogId != 0) ? false : true
                };
                TapGestureRecognizer tapFileNameGesture = new TapGestureRecognizer();
                // The foreach variable is a fresh variable for each iteration, so each handler
                // keeps its own attachment. The returned task is discarded, and errors are handled
                // inside GetAttachmentFile.
                tapFileNameGesture.Tapped += (s, e) => {
                    _ = GetAttachmentFile(attachment, FileNameLabel);
                };
                FileNameLabel.GestureRecognizers.Add(tapFileNameGesture);

                // Edit and Delete look active (blue) only for attachments with a positive
                // CommunicationLogId or in a mass e-mail log, but both tap handlers are attached
                // either way.
                var UnderlineableLabelEdit = new UnderlineableLabel()
                {
                    Text = Resx.AppResources.Edit,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    Underlined = true,
                    HeightRequest = 20,
                    Margin = new Thickness(5, 0, 0, 0),
                    TextColor = attachment.CommunicationLogId > 0 || massEmailLogId > 0 ? Color.Blue : IxroliaColors.FontColor
                };
                TapGestureRecognizer tapGestureRecognizerEdit = new TapGestureRecognizer();
                tapGestureRecognizerEdit.Tapped += (s, e) => {
                    Attachment_Clicked(attachment);
                };
                UnderlineableLabelEdit.GestureRecognizers.Add(tapGestureRecognizerEdit);

                var UnderlineableLabelDelete = new UnderlineableLabel()
                {
                    Text = Resx.AppResources.Delete,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    Underlined = true,
                    HeightRequest = 20,
                    Margin = new Thickness(5, 0, 0, 0),
                    TextColor = attachment.CommunicationLogId > 0 || massEmailLogId > 0? Color.Blue : IxroliaColors.FontColor
                };
                TapGestureRecognizer tapGestureRecognizerDelete = new TapGestureRecognizer();
                tapGestureRecognizerDelete.Tapped += (s, e) => {
                    OnDelete(attachment);
                };
                UnderlineableLabelDelete.GestureRecognizers.Add(tapGestureRecognizerDelete);

                pageGrid.Children.Add(FileNameLabel, 0, 0);
                // Edit and Delete are added only when AttachmentButton is visible. SetControlState
                // sets that from ControlsEnabled, so its last result before this call decides
                // whether the links appear.
                if (AttachmentButton.IsVisible)
                {
                    pageGrid.Children.Add(UnderlineableLabelEdit, 1, 0);
                    pageGrid.Children.Add(UnderlineableLabelDelete, 2, 0);
                }
                AttachmentList.Children.Add(pageGrid);
                AttachmentList.Children.Add(new BoxView { Style = (Style)Application.Current.Resources["separator"] });
            }
        }
        #region Attachment
        /// <summary>
        /// Downloads and opens an attachment unless another download is running or the label is not
        /// underlined. With V10 it fetches by MassEmailLogId when that parses as a number,
        /// otherwise by attachment.Id. It passes true whenever MassEmailLogId is not null, so "57"
        /// gives (57, true) and null gives (attachment.Id, false). Without V10 it fetches by
        /// DocumentId.
        /// </summary>
        async Task GetAttachmentFile(CommunicationLogAttachmentDTO attachment, UnderlineableLabel FileNameLabel)
        {
            if (!PageIsBusy && FileNameLabel.Underlined) //not view only attachment
            {
                PageIsBusy = true;
                UserDialogs.Instance.ShowLoading();

                try
                {
                    if (Globals.DistrictLogin.V10)
                    {
                        int CommunicationLogId=0;
                        if (!int.TryParse(_pageData.MassEmailLogId, out CommunicationLogId))
                        {
                            CommunicationLogId = attachment.Id;
                        }
                            attachment.MyFileBase64String = await Globals.SisService.GetCommunicationLogAttachment(CommunicationLogId,_pageData.MassEmailLogId != null);
                    }
                    else
                    {
                        Attachment a = await Globals.SisService.GetAttachment(attachment.DocumentId.ToString(), "Communication Log");
                        attachment.MyFileBase64String = a.DocumentBase64;
                    }

                    // Cleared before the document is shown, so the viewer isn't covered by the
                    // loading dialog and a later tap can start another download.
                    UserDialogs.Instance.HideLoading();
                    PageIsBusy = false;

                    //open the selected attachment 
                    await Utilities.ShowDocument(attachment.FileName, attachment.MyFileBase64String, attachment.FileType);

                }
                catch (Exception ex)
                {
                    Utilities.DebugTrace("Error downloading attachment " + ex.Message);
                    await DisplayAlert("Error", "Error downloading file " + attachment.FileName, "OK");
                }

                // Repeated after the try so that the error path also hides the dialog and frees
                // PageIsBusy.
                UserDialogs.Instance.HideLoading();
                PageIsBusy = false;
            }
            else
            {
                Utilities.DebugTrace("Form is dirty. Can't retrieve data at this time.");
            }

        }
        #endregion

        /// <summary>
        /// Sets the visibility and enabled state of every input from the district version flag and
        /// _pageAction. AddNew, None, StuDetail_pg2 and Edit make the form editable. View makes it
        /// read-only, and any other value also disables it.
        /// </summary>
        private void SetControlState()
        {
            Utilities.DebugTrace(System.Reflection.MethodInfo.GetCurrentMethod().Name);

            bool ControlsEnabled = false;

            if (!Globals.DistrictLogin.V10)
            {
                v9Stack.IsVisible = true;
                v10Stack.IsVisible = false;
            }
            else
            {
                v10Stack.IsVisible = true;
                v9Stack.IsVisible = false;
            }

            if (_pageAction == RedirectFrom.AddNew)
            {
                ControlsEnabled = true;
            }
            else if (_pageAction == RedirectFrom.None)
            {
                ControlsEnabled = true;
            }
            else if (_pageAction == RedirectFrom.StuDetail_pg2)
            {
                ControlsEnabled = true;
            }
            else if (_pageAction == RedirectFrom.View)
            {
                ControlsEnabled = false;
                ToolbarSaveButton.IsVisible = false;

                // In view mode the toolbar button reappears, relabelled Edit, for three cases.
                // Without V10, it is the log's own staff. With V10, it is the log's own member
                // holding "Add Edit My Communication Log", or anyone else holding "Add Edit All
                // Communication Logs".
                if (
                    (!Globals.DistrictLogin.V10 && _pageData.StaffId == Globals.User.FacultyStaffId) ||
                    (Globals.DistrictLogin.V10 && _pageData.StaffId == Globals.User.MemberId && Globals.UserPermissionList.Where(o => o.PermissionName == "Add Edit My Communication Log" ).Count() > 0) ||
                    (Globals.DistrictLogin.V10 && _pageData.StaffId != Globals.User.MemberId && Globals.UserPermissionList.Where(o => o.PermissionName == "Add Edit All Communication Logs" ).Count() > 0)
                   )
                {
                    ToolbarSaveButton.IsVisible = true;
                    ToolbarSaveButton.Text = Resx.AppResources.Edit;
                }
            }
            else if (_pageAction == RedirectFrom.Edit)
            {
                ControlsEnabled = true;
            }
            else
            {
                ControlsEnabled = false;
            }

            ToolbarCancelButton.IsVisible = ControlsEnabled;
            commDateTime.IsEnabled = ControlsEnabled;
            TypePicker.IsEnabled = ControlsEnabled;
            v9ContactPersonPicker.IsEnabled = ControlsEnabled;
            v9ResultPicker.IsEnabled = ControlsEnabled;
            v9NotesEditor.IsEnabled = ControlsEnabled;
            DateTimeCurrentButton.IsEnabled = ControlsEnabled;

            AttachmentButton.IsEnabled = ControlsEnabled;
            AttachmentButton.IsVisible = ControlsEnabled;
            DateTimeCurrentButton.IsVisible = ControlsEnabled;

            v10ReasonStackNew.IsEnabled = ControlsEnabled;
            v10SubjectEditor.IsEnabled = ControlsEnabled;
            v10CommentEditor.IsEnabled = ControlsEnabled;
            v10LocationName.IsEnabled = ControlsEnabled;
            v10DurationName.IsEnabled = ControlsEnabled;
            v10RequestedByPicker.IsEnabled = ControlsEnabled;
            v10ReactionEditor.IsEnabled = ControlsEnabled;
            v10InformPrimaryCounselorSwitch.IsEnabled = ControlsEnabled;
            v10InformParentSwitch.IsEnabled = ControlsEnabled;
            v10InformStudentSwitch.IsEnabled = ControlsEnabled;
            v10InformTeacherSwitch.IsEnabled = ControlsEnabled;
            v10ResultPicker.IsEnabled = ControlsEnabled;

            // V10-only fields: the requested-by name appears only when the requested-by picker's
            // index is above 0. The reaction is shown as an editor when the form is editable and
            // as text otherwise.
            if (Globals.DistrictLogin.V10)
            {
                v10RequestedByName.IsEnabled = ControlsEnabled;
                v10RequestedByName.IsVisible = false;
                v10RequestedByName.IsVisible = v10RequestedByPicker.SelectedIndex > 0;

                v10ReactionEditor.IsVisible = ControlsEnabled;
                v10CommentEditor.IsVisible = true;

                v10ReactionText.IsVisible = !v10ReactionEditor.IsVisible;

                // Confidential notes need the view permission with its matching privilege id. The
                // editor shows only when the form is editable, and it is enabled only with the
                // add/edit permission; otherwise the read-only text is shown.
                if (Globals.UserPermissionList.Where(o => o.PermissionName == "View Confidential Notes" && o.PrivilegeId == 2560).Count() > 0)
                {
                    v10ConfidentialNoteLabel.IsVisible = true;
                    v10ConfidentialNoteEditor.IsVisible = ControlsEnabled;
                    v10ConfidentialNoteText.IsVisible = !ControlsEnabled;

                    if (v10ConfidentialNoteEditor.IsVisible && Globals.UserPermissionList.Where(o => o.PermissionName == "Add Edit Confidential Notes" && o.PrivilegeId == 2561).Count() > 0)
                    {
                        v10ConfidentialNoteEditor.IsEnabled = ControlsEnabled;
                    }
                    else
                    {
                        v10ConfidentialNoteEditor.IsEnabled = false;
                    }
                }
                else
                {
                    // Without the view permission, the confidential note parts, the reaction text
                    // and the comment text are all hidden.
                    v10ConfidentialNoteLabel.IsVisible = false;
                    v10ConfidentialNoteEditor.IsVisible = false;
                    v10ConfidentialNoteText.IsVisible = false;
                    v10ConfidentialNoteLabel.IsVisible = false;
                    v10ReactionText.IsVisible = false;
                    v10CommentText.IsVisible = false;
                }
                    
            }
            else
            {
                // Without V10, the V10-only name, confidential note and subject controls are
                // hidden.
                v10RequestedByName.IsVisible = false;
                v10ConfidentialNoteLabel.IsVisible = false;
                v10ConfidentialNoteEditor.IsVisible = false;
                v10ConfidentialNoteText.IsVisible = false;
                v10SubjectEditor.IsVisible = false;
                v10SubjectLabel.IsVisible = false;
            }
        }

        /// <summary>
        /// Checks only fields that are visible and enabled. A missing value turns the field red and
        /// fails the check, while a present value turns it light gray. One alert is shown if any
        /// check failed, and the method returns whether all checks passed.
        /// </summary>
        private async Task<bool> IsValidInput()
        {
            Utilities.DebugTrace(System.Reflection.MethodInfo.GetCurrentMethod().Name);
            bool IsValid = true;

            //reset input color
            TypePicker.BackgroundColor = Color.Transparent;
            DateTimeLabel.BackgroundColor = Color.Transparent;
            v9ContactPersonPicker.BackgroundColor = Color.Transparent;

            if (!Globals.DistrictLogin.V10 && TypePicker.IsEnabled && TypePicker.SelectedItem == null)
            {
                TypePicker.BackgroundColor = IxroliaColors.IxroliaRed;
                IsValid = false;
            }
            else if (!Globals.DistrictLogin.V10 && TypePicker.IsEnabled && TypePicker.SelectedItem != null)
            {
                TypePicker.BackgroundColor = Color.LightGray;
            }

            if (commDateTime.IsEnabled && commDateTime.Text.Length == 0)
            {
                commDateTime.BackgroundColor = IxroliaColors.IxroliaRed;
                IsValid = false;
            }
            else if (commDateTime.IsEnabled && commDateTime.Text.Length > 0)
            {
                commDateTime.BackgroundColor = Color.LightGray;
            }

            if (v9Stack.IsVisible && v9ContactPersonPicker.IsEnabled && v9ContactPersonPicker.SelectedItem == null)
            {
                v9ContactPersonPicker.BackgroundColor = IxroliaColors.IxroliaRed;
                IsValid = false;
            }
            else if (v9Stack.IsVisible && v9ContactPersonPicker.IsEnabled && v9ContactPersonPicker.SelectedItem != null)
            {
                v9ContactPersonPicker.BackgroundColor = Color.LightGray;
            }

            // The subject is read from v10Subject, which SubjectEditor_TextChanged keeps up to
            // date, rather than from the editor itself.
            if (v10Stack.IsVisible && v10SubjectEditor.IsEnabled && string.IsNullOrEmpty(v10Subject))
            {
                v10SubjectEditor.BackgroundColor = IxroliaColors.IxroliaRed;
                IsValid = false;
            }
            else if (v10Stack.IsVisible && v10SubjectEditor.IsEnabled && v10Subject.Length > 0)
            {
                v10SubjectEditor.BackgroundColor = Color.LightGray;
            }

            // Choosing a requested-by entry above index 0 makes the name required.
            if (v10Stack.IsVisible && v10RequestedByPicker.SelectedIndex > 0 && string.IsNullOrEmpty(v10RequestedByName.Text))
            {
                v10RequestedByName.BackgroundColor = IxroliaColors.IxroliaRed;
                IsValid = false;
            }
            else if (v10Stack.IsVisible && v10RequestedByName.IsEnabled && v10RequestedByName.IsVisible)
            {
                v10RequestedByName.BackgroundColor = Color.LightGray;
            }

            if (!IsValid)
            {
                await DisplayAlert(Resx.AppResources.Error, Resx.AppResources.RequiredRedField, "OK");
            }

            return IsValid;
        }

        /// <summary>
        /// Creates an unsaved log for the selected student, dated now. StaffId is the user's
        /// FacultyStaffId, or MemberId with V10. The id comes from Globals.TempID, which is then
        /// decremented, so if TempID is -3 this log gets -3 and the next one gets -4.
        /// </summary>
        public CommunicationLogDTO getBlankCommLog()
        {
            Utilities.DebugTrace(System.Reflection.MethodInfo.GetCurrentMethod().Name);
            CommunicationLogDTO commLog = new CommunicationLogDTO();

            commLog.StaffId = Globals.User.FacultyStaffId;
            if (Globals.DistrictLogin.V10)
            {
                commLog.StaffId = Globals.User.MemberId;
            }

            commLog.StudentId = Globals.SelectedStudent.Id;
            commLog.StudentNumber = Globals.SelectedStudent.StudentNumber;
            commLog.StudentDisplayName = Globals.SelectedStudent.DisplayName;
            commLog.Date = DateTime.Now;
            // Month/day/year with 12-hour time and AM/PM, the same form the date/time handlers
            // write.
            commLog.DateTimeText = commLog.Date.ToString("MM/dd/yyyy hh:mm tt");
            commLog.Id = Globals.TempID;
            Globals.TempID--;
            commLog.AttachmentRecords = new List<CommunicationLogAttachmentDTO>();

            return commLog;
        }

        private void TimeValue_Unfocused(object sender, FocusEventArgs e)
        {
            Utilities.DebugTrace(System.Reflection.MethodInfo.GetCurrentMethod().Name);

            // The picked day at midnight plus the picked time, written back as "MM/dd/yyyy hh:mm
            // tt"; a time of 14:30 appears as "02:30 PM" after the date.
            var newDate = DateValue.Date + TimeValue.Time;
            commDateTime.Text = newDate.ToString("MM/dd/yyyy hh:mm tt");
        }

        private void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            Utilities.DebugTrace(System.Reflection.MethodInfo.GetCurrentMethod().Name);

            // Edits made during the initial load don't mark the form dirty.
            if (!FirstTimeLoad)
            {
                IsDirty = true;
            }

            // Shared handler for the pickers. The sender is matched to the requested-by picker by
            // element Id, and the name field is shown only for an index above 0.
            if (Globals.DistrictLogin.V10 && v10RequestedByPicker.IsVisible && (sender as Picker).Id == v10RequestedByPicker.Id)
            {
                v10RequestedByName.IsVisible = false;
                if (v10RequestedByPicker.SelectedIndex > 0)
                {
                    v10RequestedByName.IsVisible = true;
                }
            }
        }

        private void NotesEditor_TextChanged(object sender, TextChangedEventArgs e)
        {
            Utilities.DebugTrace(System.Reflection.MethodInfo.GetCurrentMethod().Name);

            if (!FirstTimeLoad)
            {
                IsDirty = true;
            }

        }

        private void SubjectEditor_TextChanged(object sender, TextChangedEventArgs e)
        {
            Utilities.DebugTrace(System.Reflection.MethodInfo.GetCurrentMethod().Name);

            if (!FirstTimeLoad)
            {
                IsDirty = true;
            }

            // Keeps v10Subject in step with the editor for IsValidInput.
            v10Subject = e.NewTextValue;
        }

        private void Switch_Toggled(object sender, ToggledEventArgs e)
        {
            Utilities.DebugTrace(System.Reflection.MethodInfo.GetCurrentMethod().Name);

            if (!FirstTimeLoad)
            {
                IsDirty = true;
            }
        }

        private void DatePicker_DateSelected(object sender, DateChangedEventArgs e)
        {
            Utilities.DebugTrace(System.Reflection.MethodInfo.GetCurrentMethod().Name);

            // Choosing a date moves straight on to the time picker.
            TimeValue.Focus();
        }

        private void DateValue_Unfocused(object sender, FocusEventArgs e)
        {
            Utilities.DebugTrace(System.Reflection.MethodInfo.GetCurrentMethod().Name);

            // Seeds the time picker from the time already in commDateTime, so the text and the
            // picker agree before the picker opens.
            TimeValue.Time = Convert.ToDateTime(commDateTime.Text).TimeOfDay;
            TimeValue.Focus();
        }

        private void DateTimeCurrentButton_Clicked(object sender, EventArgs e)
        {
            Utilities.DebugTrace(System.Reflection.MethodInfo.GetCurrentMethod().Name);

            // Updates the text and the date picker. The time picker is seeded from this text the
            // next time the date picker loses focus.
            commDateTime.Text = System.DateTime.Now.ToString("MM/dd/yyyy hh:mm tt");
            DateValue.Date = System.DateTime.Now;

            if (!FirstTimeLoad)
            {
                IsDirty = true;
            }
        }

        private void CommDateTime_Focused(object sender, FocusEventArgs e)
        {
            Utilities.DebugTrace(System.Reflection.MethodInfo.GetCurrentMethod().Name);

            // The entry hands focus to the date picker, which starts the date-then-time sequence.
            // On iOS the unfocus and refocus are posted to the main thread so they run after the
            // current focus event.
            if (commDateTime.IsEnabled)
            {
                DateValue.Focus();
            }

            try
            {
                if (Xamarin.Forms.Device.RuntimePlatform == "iOS")
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        commDateTime.Unfocus();
                        DateValue.Unfocus();
                        DateValue.Focus();
                    });
                }
            }
            catch (Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }
        }


    }
}
