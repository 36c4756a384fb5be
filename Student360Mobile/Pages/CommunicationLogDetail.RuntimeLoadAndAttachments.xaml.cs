/*
 * Wires up the page's named XAML controls at runtime and handles the actions on attachment rows:
 * opening a file, opening an attachment on the attachment page, and deleting one. Before the
 * attachment page opens, the current picker choices are copied into the shared _pageData. The
 * modal page therefore receives the form as it stands, not as it was loaded. The PageIsBusy flag
 * is checked on open and delete, so a tap that arrives while the flag is set is ignored. Delete
 * calls the service only for a positive Id, then replaces the attachment list in _pageData and
 * redraws the rows with BindAttachments.
 */
using Acr.UserDialogs;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using Student360Mobile.CustomControls;
using Student360Mobile.Models;
using Student360Mobile.Resx;
using Student360Mobile.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    public partial class CommunicationLogDetail : ContentPage
    {
        /// <summary>
        /// Tells the page how it was reached, and through _pageAction which mode it runs in. Edit
        /// is set when the toolbar button switches out of view mode, and View skips the
        /// unsaved-changes prompt on Cancel and Back.
        /// </summary>
        public enum RedirectFrom
        {
            StuDetail, // Student Main Page
            StuDetail_pg2, // Student Main Page -> Tab(Communication)
            AddNew, // Add New Communication Record
            View, // Read Only Communication Record
            Edit, // Update Communication Record
            None
        }

        /// <summary>
        /// Builds the page from its XAML, then stores each named element in its field; every
        /// handler in this class reads these fields, so this has to run before any of them.
        /// </summary>
        private void __InitComponentRuntime()
        {
            // Loads the visual tree first; the FindByName lookups below can only find elements
            // that exist once this call has run.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(CommunicationLogDetail));
            CommDataStack = this.FindByName<StackLayout>("CommDataStack");
            ToolBarGrid = this.FindByName<Grid>("ToolBarGrid");
            ToolbarBackButton = this.FindByName<Button>("ToolbarBackButton");
            ToolbarCancelButton = this.FindByName<Button>("ToolbarCancelButton");
            ToolbarSaveButton = this.FindByName<Button>("ToolbarSaveButton");
            HeaderStack = this.FindByName<StackLayout>("HeaderStack");
            DateTimeLabel = this.FindByName<Label>("DateTimeLabel");
            commDateTime = this.FindByName<Entry>("commDateTime");
            DateValue = this.FindByName<DatePicker>("DateValue");
            TimeValue = this.FindByName<TimePicker>("TimeValue");
            DateTimeCurrentButton = this.FindByName<Button>("DateTimeCurrentButton");
            TypeLabel = this.FindByName<Label>("TypeLabel");
            TypePicker = this.FindByName<Picker>("TypePicker");
            v9Stack = this.FindByName<StackLayout>("v9Stack");
            v9ContactPersonLabel = this.FindByName<Label>("v9ContactPersonLabel");
            v9ContactPersonPicker = this.FindByName<Picker>("v9ContactPersonPicker");
            v9ResultLabel = this.FindByName<Label>("v9ResultLabel");
            v9ResultPicker = this.FindByName<Picker>("v9ResultPicker");
            v9NotesLabel = this.FindByName<Label>("v9NotesLabel");
            v9NotesEditor = this.FindByName<Editor>("v9NotesEditor");
            v10ReasonStackNew = this.FindByName<StackLayout>("v10ReasonStackNew");
            v10Reason = this.FindByName<Label>("v10Reason");
            v10ReasonDetails = this.FindByName<Label>("v10ReasonDetails");
            v10Stack = this.FindByName<StackLayout>("v10Stack");
            v10SubjectLabel = this.FindByName<Label>("v10SubjectLabel");
            v10SubjectEditor = this.FindByName<Editor>("v10SubjectEditor");
            v10CommentLabel = this.FindByName<Label>("v10CommentLabel");
            v10CommentEditor = this.FindByName<Editor>("v10CommentEditor");
            v10CommentText = this.FindByName<Label>("v10CommentText");
            v10LocationLabel = this.FindByName<Label>("v10LocationLabel");
            v10LocationName = this.FindByName<Entry>("v10LocationName");
            v10DurationLabel = this.FindByName<Label>("v10DurationLabel");
            v10DurationName = this.FindByName<Entry>("v10DurationName");
            v10RequestedByLabel = this.FindByName<Label>("v10RequestedByLabel");
            v10RequestedByPicker = this.FindByName<Picker>("v10RequestedByPicker");
            v10RequestedByName = this.FindByName<BaseEntry>("v10RequestedByName");
            v10ResultLabel = this.FindByName<Label>("v10ResultLabel");
            v10ResultPicker = this.FindByName<Picker>("v10ResultPicker");

            v10InformGrid = this.FindByName<Grid>("v10InformGrid");
            v10InformLabel = this.FindByName<Label>("v10InformLabel");
            v10InformPrimaryCounselorLabel = this.FindByName<Label>("v10InformPrimaryCounselorLabel");
            v10InformParentLabel = this.FindByName<Label>("v10InformParentLabel");
            v10InformStudentLabel = this.FindByName<Label>("v10InformStudentLabel");
            v10InformTeacherLabel = this.FindByName<Label>("v10InformTeacherLabel");
            v10InformPrimaryCounselorSwitch = this.FindByName<Switch>("v10InformPrimaryCounselorSwitch");
            v10InformParentSwitch = this.FindByName<Switch>("v10InformParentSwitch");
            v10InformStudentSwitch = this.FindByName<Switch>("v10InformStudentSwitch");
            v10InformTeacherSwitch = this.FindByName<Switch>("v10InformTeacherSwitch");

            v10ReactionLabel = this.FindByName<Label>("v10ReactionLabel");
            v10ReactionEditor = this.FindByName<Editor>("v10ReactionEditor");
            v10ReactionText = this.FindByName<Label>("v10ReactionText");
            v10ConfidentialNoteLabel = this.FindByName<Label>("v10ConfidentialNoteLabel");
            v10ConfidentialNoteText = this.FindByName<Label>("v10ConfidentialNoteText");
            v10ConfidentialNoteEditor = this.FindByName<Editor>("v10ConfidentialNoteEditor");
            AttachmentsLabel = this.FindByName<Label>("AttachmentsLabel");
            AttachmentButton = this.FindByName<Button>("AttachmentButton");
            AttachmentList = this.FindByName<StackLayout>("AttachmentList");
        }

        /// <summary>
        /// Awaits GetAttachmentFile with both the tapped attachment and the label that shows its
        /// file name.
        /// </summary>
        private async void AttachmentFileView_Tapped(CommunicationLogAttachmentDTO attachment, UnderlineableLabel FileNameLabel)
        {
            await GetAttachmentFile(attachment, FileNameLabel);
        }

        async void Attachment_Clicked(CommunicationLogAttachmentDTO attachment)
        {
            // Guard against a second tap: while PageIsBusy is set, the method returns at once, so
            // only one attachment page is pushed at a time.
            if (PageIsBusy)
            {
                Utilities.DebugTrace("Form is dirty. Can't retrieve data at this time.");
                return;
            }

            PageIsBusy = true;

            UserDialogs.Instance.ShowLoading();
            // Uses the page's own record with the same Id, not the instance passed in; if no
            // record matches, FirstOrDefault yields null and that null is passed to the attachment
            // page.
            var _attachment = _pageData.AttachmentRecords.Where(o => o.Id == attachment.Id).FirstOrDefault();

            // V9 layout: stores the lookup Id of each picker. A disabled picker, or one with no
            // selection, leaves the earlier value in _pageData untouched.
            if (v9Stack.IsVisible)
            {
                if (TypePicker.IsEnabled && TypePicker.SelectedItem != null)
                    _pageData.TypeId = ((LookUpData)TypePicker.SelectedItem).Id;

                if (v9ResultPicker.IsEnabled && v9ResultPicker.SelectedItem != null)
                    _pageData.ResultId = ((LookUpData)v9ResultPicker.SelectedItem).Id;

                if (v9ContactPersonPicker.IsEnabled && v9ContactPersonPicker.SelectedItem != null)
                    _pageData.ContactPersonId = ((LookUpData)v9ContactPersonPicker.SelectedItem).Id;
            }
            // V10 layout: stores the lookup Code instead of the Id, and fills RequestedBy rather
            // than ContactPersonId. This block runs second, so if both stacks were visible its
            // TypeId and ResultId would win.
            if (v10Stack.IsVisible)
            {
                if (TypePicker.IsEnabled && TypePicker.SelectedItem != null)
                    _pageData.TypeId = ((LookUpData)TypePicker.SelectedItem).Code;

                if (v10RequestedByPicker.IsEnabled && v10RequestedByPicker.SelectedItem != null)
                    _pageData.RequestedBy = ((LookUpData)v10RequestedByPicker.SelectedItem).Code;

                if (v10ResultPicker.IsEnabled && v10ResultPicker.SelectedItem != null)
                    _pageData.ResultId = ((LookUpData)v10ResultPicker.SelectedItem).Code;
            }

            // Hands over the same _pageData instance, so the attachment page works on the record
            // state just updated above.
            await Navigation.PushModalAsync(new CommunicationLogDetailAttachment (_student, _pageAction, _pageData, _attachment));

            // The loading dialog is hidden and the busy flag cleared only after PushModalAsync has
            // returned.
            UserDialogs.Instance.HideLoading();
            PageIsBusy = false;
        }

        async void OnDelete(CommunicationLogAttachmentDTO attachment)
        {
            if (PageIsBusy)
            {
                Utilities.DebugTrace("Form is dirty. Can't retrieve data at this time.");
                return;
            }

            // On Cancel nothing changes: the busy flag, the service and the attachment list are
            // all left alone.
            var answer = await DisplayAlert("Delete", "Are you sure you want to delete this attachment?", "OK", "Cancel");
            if (answer)
            {
                PageIsBusy = true;

                UserDialogs.Instance.ShowLoading();
                var _attachment = _pageData.AttachmentRecords.Where(o => o.Id == attachment.Id).FirstOrDefault();

                // Only a positive Id is deleted through SisService; an attachment with any other
                // Id is dropped from the local list only.
                if (_attachment.Id > 0)
                {
                    // Delete Attachment Record in SIS Database
                    await Globals.SisService.DeleteCommunicationLogAttachment(_attachment.Id);
                }

                // Remove Attachment from Page Dataset
                List<CommunicationLogAttachmentDTO> newrecords = _pageData.AttachmentRecords.ToList();
                // Removes the matching reference from a fresh copy and assigns the copy back, so
                // AttachmentRecords ends up as a new list rather than being changed in place.
                newrecords.Remove(_attachment);
                _pageData.AttachmentRecords = newrecords;

                #region Fix for Asana #1172760597543926

                // Rebind attachments
                BindAttachments();

                #endregion

                UserDialogs.Instance.HideLoading();
                PageIsBusy = false;

                _attachment = null;
            }
        }
    }
}
