/*
 * Handles the page's toolbar and form actions: adding an attachment, switching from view mode to
 * edit mode, saving, cancelling with an unsaved-changes prompt, and the V10 reason multi-select.
 * Adding an attachment and saving both copy the visible V9 or V10 controls into _pageData first,
 * V9 by lookup Id and V10 by lookup Code. Save turns line breaks into <br>, rebuilds the V10
 * Reason string, calls SaveCommunicationLog, may broadcast COMMUNICATIONLOGSAVED, and closes the
 * modal. Reasons are passed both ways through Globals.MultiSelectComboData: one method fills it
 * before pushing the combo page, and MultiSelectComboRedirectBack reads it back into
 * _pageData.ReasonList.
 */
using Acr.UserDialogs;
using Student360Mobile.Models;
using Student360Mobile.Resx;
using System;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using Student360Mobile.CustomControls;

namespace Student360Mobile.Pages
{
    public partial class CommunicationLogDetail : ContentPage
    {
        /// <summary>
        /// Starts a new attachment with a temporary Id, linked to the current record and stamped
        /// with the current time, then opens the attachment page on it.
        /// </summary>
        private async void AttachmentButton_Clicked(object sender, EventArgs e)
        {
            Utilities.DebugTrace(MethodBase.GetCurrentMethod().Name);

            var newAttachment = new CommunicationLogAttachmentDTO
            {
                Id = Globals.getTempID(),
                CommunicationLogId = _pageData.Id,
                UploadedDate = DateTime.Now
            };

            //update values so they are carried forward when redirecting
            //  to upload attachment page to prevent data loss
            //**Update for V9 region START**
            if (v9Stack.IsVisible)
            {
                if (TypePicker.IsEnabled && TypePicker.SelectedItem != null)
                    _pageData.TypeId = ((LookUpData)TypePicker.SelectedItem).Id;

                if (v9ResultPicker.IsEnabled && v9ResultPicker.SelectedItem != null)
                    _pageData.ResultId = ((LookUpData)v9ResultPicker.SelectedItem).Id;

                if (v9ContactPersonPicker.IsEnabled && v9ContactPersonPicker.SelectedItem != null)
                    _pageData.ContactPersonId = ((LookUpData)v9ContactPersonPicker.SelectedItem).Id;
            }
            //**Update for V9 region END**

            //**Update for V10 region START**
            if (v10Stack.IsVisible)
            {
                if (TypePicker.IsEnabled && TypePicker.SelectedItem != null)
                    _pageData.TypeId = ((LookUpData)TypePicker.SelectedItem).Code;

                if (v10RequestedByPicker.IsEnabled && v10RequestedByPicker.SelectedItem != null)
                    _pageData.RequestedBy = ((LookUpData)v10RequestedByPicker.SelectedItem).Code;

                if (v10ResultPicker.IsEnabled && v10ResultPicker.SelectedItem != null)
                    _pageData.ResultId = ((LookUpData)v10ResultPicker.SelectedItem).Code;
            }
            //**Update for V10 region END**

            //update so it doesn't contain browser markups , <div>, <p>
            //**Update for V9 region START**
            if (v9NotesEditor.IsVisible)
            {
                // Notes are copied as typed here, without the <br> conversion that save applies.
                _pageData.Notes = v9NotesEditor.Text;
            }
            //**Update for V9 region END**

            //**Update for V10 region START**
            if (v10SubjectEditor.IsVisible)
            {
                // The V10 subject also goes into Notes; this block runs after the V9 one, so if
                // both editors were visible the V10 text would win.
                _pageData.Notes = v10SubjectEditor.Text;
            }
            //**Update for V10 region END**

            await Navigation.PushModalAsync(new CommunicationLogDetailAttachment(_student, _pageAction, _pageData, newAttachment));
        }

        /// <summary>
        /// The button has two roles. When its text reads EDIT (compared case-insensitively), it
        /// only switches the page into Edit mode; otherwise it validates the form and saves.
        /// </summary>
        private async void ToolbarSaveButton_Clicked(object sender, EventArgs e)
        {
            Utilities.DebugTrace(MethodBase.GetCurrentMethod().Name);

            //**Update for V10 region START**
            v10Subject = v10SubjectEditor.Text;
            //**Update for V10 region END**

            if (ToolbarSaveButton.Text.ToUpper() == "EDIT") //need to change into edit mode 1st
            {
                // After the relabel, the next tap takes the save branch; SetControlState and
                // BindAttachments then redraw the controls and attachment rows for Edit mode.
                ToolbarSaveButton.Text = AppResources.Save;
                _pageAction = RedirectFrom.Edit;
                SetControlState();
                BindAttachments();
            }
            else //they are already in edit mode so this button will actually save
            {
                // A save that is already running blocks further taps, so only one
                // SaveCommunicationLog call is made per tap sequence.
                if (!PageIsBusy)
                {
                    // When validation fails, nothing is written and the page stays open.
                    if (await IsValidInput())
                    {
                        PageIsBusy = true;
                        //need to omit newline and carriage return as it does not render in html properly
                        //swtich to <br> tags instead

                        //**Update for V9 region START**
                        if (v9Stack.IsVisible)
                        {                            
                            // The order of replacements matters. "a\r\nb" becomes "a<br>b";
                            // replacing "\n" first would leave "a\r<br>b".
                            _pageData.Notes = v9NotesEditor.Text.Replace("\n\r", "<br>").Replace("\r\n", "<br>").Replace("\n", "<br>");

                            if (TypePicker.IsEnabled && TypePicker.SelectedItem != null)
                                _pageData.TypeId = ((LookUpData)TypePicker.SelectedItem).Id;

                            if (v9ResultPicker.IsEnabled && v9ResultPicker.SelectedItem != null)
                                _pageData.ResultId = ((LookUpData)v9ResultPicker.SelectedItem).Id;

                            if (v9ContactPersonPicker.IsEnabled && v9ContactPersonPicker.SelectedItem != null)
                                _pageData.ContactPersonId = ((LookUpData)v9ContactPersonPicker.SelectedItem).Id;
                        }
                        //**Update for V9 region END**

                        //**Update for V10 region START**
                        if (v10Stack.IsVisible)
                        {
                            if (Globals.DistrictLogin.V10)
                            {
                                // Rebuilds Reason from the reasons flagged Default, joined by
                                // commas. For example, two such items "A" and "B" give "A,B". If
                                // there are items but none is flagged, Reason becomes empty; an
                                // empty list leaves Reason as it was.
                                if (_pageData.ReasonList.Count() > 0)
                                {
                                    _pageData.Reason = string.Empty;
                                    IEnumerable<LookUpData> result = _pageData.ReasonList.Where(o => o.Default == true);
                                    foreach (LookUpData item in result)
                                    {
                                        if (_pageData.Reason != string.Empty)
                                            _pageData.Reason += ",";

                                        _pageData.Reason += item.CodeDescription;
                                    }  
                                }                                                                 
                            }

                            _pageData.Notes = v10SubjectEditor.Text.Replace("\n\r", "<br>").Replace("\r\n", "<br>").Replace("\n", "<br>");
                            // A null or empty comment is saved as an empty string; the subject
                            // text above is converted directly, with no such check.
                            _pageData.Comments = string.IsNullOrEmpty(v10CommentEditor.Text) ? "" : v10CommentEditor.Text.Replace("\n\r", "<br>").Replace("\r\n", "<br>").Replace("\n", "<br>");

                            if (TypePicker.IsEnabled && TypePicker.SelectedItem != null)
                                _pageData.TypeId = ((LookUpData)TypePicker.SelectedItem).Code;

                            if (v10RequestedByPicker.IsEnabled && v10RequestedByPicker.SelectedItem != null)
                                _pageData.RequestedBy = ((LookUpData)v10RequestedByPicker.SelectedItem).Code;

                            if (v10ResultPicker.IsEnabled && v10ResultPicker.SelectedItem != null)
                                _pageData.ResultId = ((LookUpData)v10ResultPicker.SelectedItem).Code;
                        }                        
                        //**Update for V10 region END**


                        _pageData.Date = Convert.ToDateTime(commDateTime.Text);
                        // Date and Time are both parsed from the same commDateTime text with
                        // Convert.ToDateTime; text that cannot be parsed throws a FormatException.
                        _pageData.Time = Convert.ToDateTime(commDateTime.Text);

                        UserDialogs.Instance.ShowLoading();
                        
                        //call website service to update
                        await Globals.SisService.SaveCommunicationLog(_pageData);

                        // The message is sent only when ForceRefreshLogList is set, so subscribers
                        // listening for COMMUNICATIONLOGSAVED can reload the log list.
                        if (ForceRefreshLogList)
                            MessagingCenter.Send(this, "COMMUNICATIONLOGSAVED");

                        UserDialogs.Instance.HideLoading();
                        
                        // Closes this modal only after the service call has finished.
                        await Navigation.PopModalAsync();
                    } //end form valid
                } //end if !PageIsBusy                
            } //end else

            //sometimes global data doesn't get cleared so cover in case it was not cleared in attach controls
            Globals.CommLogData = null;
        }

        private async void ToolbarCancelButton_Clicked(object sender, EventArgs e)
        {
            Utilities.DebugTrace(MethodBase.GetCurrentMethod().Name);
            // Asks before closing only when the form is dirty and not in View mode; answering No
            // keeps the page open.
            if (IsDirty == true && _pageAction != RedirectFrom.View)
            {
                if (await DisplayAlert(AppResources.Cancel, AppResources.LoseUnsavedChanges, AppResources.Yes, AppResources.No))
                {
                    await Navigation.PopModalAsync();
                }
            }
            else
            {
                await Navigation.PopModalAsync();
            }
        }

        /// <summary>
        /// Uses the same rule as the Cancel button: confirm only for dirty, editable forms.
        /// </summary>
        private async void ToolbarBackButton_Clicked(object sender, EventArgs e)
        {
            Utilities.DebugTrace(MethodBase.GetCurrentMethod().Name);
            if (IsDirty == true && _pageAction != RedirectFrom.View)
            {
                if (await DisplayAlert(AppResources.Cancel, AppResources.LoseUnsavedChanges, AppResources.Yes, AppResources.No))
                {
                    await Navigation.PopModalAsync();
                }
            }
            else
            {
                await Navigation.PopModalAsync();
            }
        }

        /// <summary>
        /// Fills Globals.MultiSelectComboData before the combo page opens; ControlName and
        /// RedirectedFrom are the markers that MultiSelectComboRedirectBack checks on return.
        /// </summary>
        private async void V10ReasonList_ReasonSelectTapped(object sender, EventArgs e)
        {
            Utilities.DebugTrace(MethodBase.GetCurrentMethod().Name);

            //set global options
            Globals.MultiSelectComboData = new MultiSelectComboOptions();
            // A new options object throws away anything a previous combo left behind.
            Globals.MultiSelectComboData.items = new List<LookUpData>();

            //CANCEL button text
            Globals.MultiSelectComboData.CancelButtonText = "Cancel";

            //for postback
            Globals.MultiSelectComboData.ControlName = "ReasonList";
            Globals.MultiSelectComboData.RedirectedFrom = "CommunicationLog";

            //Context Dialog Title
            Globals.MultiSelectComboData.HeaderText = "Select Reason";

            Globals.MultiSelectComboData.BlankFieldText = "Select Reason";

            //items in list
            Globals.MultiSelectComboData.HideSelectAll = false;
            Globals.MultiSelectComboData.HideClearAll = false;

            //pass list of reasons
            foreach (LookUpData o in _pageData.ReasonList)
            {
                // Copies each reason, so the combo edits copies and not the page's own list.
                // Default carries each reason's selected state, and save later joins the Default
                // reasons into Reason.
                Globals.MultiSelectComboData.items.Add(new LookUpData
                {
                    Id = o.Id,
                    Code = o.Code,
                    CodeDescription = o.CodeDescription,
                    Default = o.Default,
                    Sequence = o.Sequence
                });
            }                        

            await Navigation.PushModalAsync(new CommonMultiSelectCombo());
        }

        /// <summary>
        /// Acts only when both marker strings match and at least one item came back; otherwise the
        /// label and ReasonList stay unchanged.
        /// </summary>
        public void MultiSelectComboRedirectBack()
        {
            Utilities.DebugTrace(MethodBase.GetCurrentMethod().Name);

            //**Update for V10 region START**
            if (Globals.MultiSelectComboData.RedirectedFrom == "CommunicationLog"
                && Globals.MultiSelectComboData.ControlName == "ReasonList"
                && Globals.MultiSelectComboData.items.Any())
            {
                // Shows the combo's summary string, then replaces ReasonList with fresh copies of
                // the returned items.
                v10ReasonDetails.Text = Globals.MultiSelectComboData.SelectedItemString;
                List<LookUpData> lstLookUp = new List<LookUpData>();
                foreach (LookUpData item in Globals.MultiSelectComboData.items)
                {
                    lstLookUp.Add(new LookUpData
                    {
                        Id = item.Id,
                        Code = item.Code,
                        CodeDescription = item.CodeDescription,
                        Default = item.Default,
                        Sequence = item.Sequence
                    });
                }
                
                _pageData.ReasonList = lstLookUp;
            }
            //**Update for V10 region END**
        }
    }
}
