/*
 * Runs a modal page where the user picks one file to attach to a communication log, describes it
 * and, for V10 districts, chooses a document type. The constructor copies the incoming
 * attachment's fields into a separate snapshot. OnAppearing then loads the document types, binds
 * the page and only afterwards starts counting edits. Save validates, then either appends the
 * attachment to the parent log's AttachmentRecords or copies its fields onto the record with the
 * same Id, and stores the parent in Globals.CommLogData. Back instead copies the snapshot fields
 * back onto the attachment and sets Globals.CommLogData to null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Student360Mobile.Models;
using Acr.UserDialogs;
using Student360Mobile.Helpers;
using Student360Mobile.Resx;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CommunicationLogDetailAttachment : ContentPage
    {
        /// <summary>
        /// Stays true until the first MakePageAsync finishes, so change events raised by binding
        /// and picker preselection do not set IsDirty.
        /// </summary>
        private bool InitialLoad = true;

        /// <summary>
        /// Set by edits after load and by any press of the attachment button; when true, Back asks
        /// before discarding.
        /// </summary>
        bool IsDirty;
        /// <summary>
        /// The attachment being edited, bound to MainStack and changed in place by binding and by
        /// GetFileFromDevice.
        /// </summary>
        public CommunicationLogAttachmentDTO pageData;
        List<LookUpData> DocTypeLookUp;
        /// <summary>
        /// Field copy of pageData taken in the constructor; Back uses it to undo in-place changes.
        /// Id and OriginalFileName are not part of the copy.
        /// </summary>
        CommunicationLogAttachmentDTO _OriginalData;
        CommunicationLogDetail.RedirectFrom RedirectFromURL;
        /// <summary>
        /// Parent log whose AttachmentRecords Save adds to or updates.
        /// </summary>
        CommunicationLogDTO pageDataMain;

        public CommunicationLogDetailAttachment(Student _student, CommunicationLogDetail.RedirectFrom _RedirectFromURL, CommunicationLogDTO _pageDataMain,
            CommunicationLogAttachmentDTO _pageData)
        {
            InitializeComponent();
            // A separate object is needed, because pageData itself is changed in place and could
            // not serve as its own undo copy.
            _OriginalData = new CommunicationLogAttachmentDTO();
            this.pageData = _pageData;
            this.RedirectFromURL = _RedirectFromURL;
            this.pageDataMain = _pageDataMain;
            this.InitialLoad = true;

            // V10 shows a description editor and a document type picker; otherwise only the single
            // description field is shown.
            if (Globals.DistrictLogin.V10)
            {
                v9Description.IsVisible = false;
                v10DescriptionEditor.IsVisible = true;
                v10DocumentTypeLabel.IsVisible = true;
                v10DocumentTypePicker.IsVisible = true;
            }
            else
            {
                v9Description.IsVisible = true;
                v10DescriptionEditor.IsVisible = false;
                v10DocumentTypeLabel.IsVisible = false;
                v10DocumentTypePicker.IsVisible = false;
                v10DescriptionStack.IsVisible = false;
            }

            // An attachment that already has a file name starts in delete mode;
            // AttachmentButton_Clicked treats any text other than BROWSE as delete.
            if(!String.IsNullOrEmpty(this.pageData.FileName))
            {
                this.AttachmentButton.Text = "DELETE";
            }

            _OriginalData.FileName = this.pageData.FileName;
            _OriginalData.MyFileBase64String = this.pageData.MyFileBase64String;
            _OriginalData.DocumentId = this.pageData.DocumentId;
            _OriginalData.DocumentTypeId = this.pageData.DocumentTypeId;
            _OriginalData.Description = this.pageData.Description;
            _OriginalData.FileExtension = this.pageData.FileExtension;
            _OriginalData.FileType = this.pageData.FileType;
            _OriginalData.UploadedDate = this.pageData.UploadedDate;

            this.Title = "Add Attachment";
        }

        /// <summary>
        /// InitialLoad is cleared only after MakePageAsync is awaited, so the bindings and picker
        /// preselection it performs are not counted as user edits.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            this.Title = "Add Attachment";

            await MakePageAsync();

            this.InitialLoad = false;
        }

        protected async System.Threading.Tasks.Task MakePageAsync()
        {
            UserDialogs.Instance.ShowLoading();

            if (Globals.DistrictLogin.V10)
            {
                // Document types are fetched only for V10 and become the picker's items before the
                // page is bound.
                Task<List<LookUpData>> DocTypeTask = Globals.SisService.GetORFormDocumentType();

                await Task.WhenAll(DocTypeTask);

                this.DocTypeLookUp = await DocTypeTask;
                this.v10DocumentTypePicker.ItemsSource = this.DocTypeLookUp;
            }

            this.MainStack.BindingContext = pageData;

            //V10 Document Type
            if (Globals.DistrictLogin.V10 && this.pageData.DocumentTypeId != 0 && this.DocTypeLookUp
                .Where(o => o.Id == this.pageData.DocumentTypeId.ToString()).Any())
            {
                // Preselects the lookup entry whose string Id equals DocumentTypeId as text; for
                // example, 5 matches Id "5". A value of 0 or a value with no match leaves the
                // picker empty, which IsValid then rejects.
                this.v10DocumentTypePicker.SelectedItem = this.DocTypeLookUp
                .Where(o => o.Id == this.pageData.DocumentTypeId.ToString()).FirstOrDefault();
            }

            UserDialogs.Instance.HideLoading();
        }

        private void BaseEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.InitialLoad == false)
            {
                this.IsDirty = true;
            }
        }

        private void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.InitialLoad == false)
            {
                this.IsDirty = true;
            }
        }

        /// <summary>
        /// Marks the page dirty before anything happens, even if the file picker or delete dialog
        /// is later cancelled.
        /// </summary>
        private async void AttachmentButton_Clicked(object sender, EventArgs e)
        {
            this.IsDirty = true;

            if(this.AttachmentButton.Text == "BROWSE")
            {
                await GetFileFromDevice();

                if (!String.IsNullOrEmpty(this.pageData.FileName))
                {
                    this.AttachmentButton.Text = "DELETE";
                }
            }
            else
            {
                // Only FileName and the label are cleared. Because IsValid requires a FileName, a
                // save is refused until another file is chosen.
                if (await DisplayAlert("Delete", "Are you sure you want to delete this attachment?", "OK", "Cancel"))
                {
                    this.pageData.FileName = string.Empty;

                    this.AttachmentButton.Text = "BROWSE";
                    this.v10FileName.Text = string.Empty;
                }
            }
        }

        /// <summary>
        /// Checks the required field for the current mode and paints it red or transparent. The
        /// file check runs only when that passes, so at most one alert is shown.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> IsValid()
        {
            bool IsValid = true;

            //V10
            if (Globals.DistrictLogin.V10)
            {
                if (this.v10DocumentTypePicker.SelectedIndex == -1)
                {
                    IsValid = false;

                    this.v10DocumentTypePicker.BackgroundColor = IxroliaColors.IxroliaRed;
                }
                else
                {
                    this.v10DocumentTypePicker.BackgroundColor = Color.Transparent;
                }
            }
            else
            {
                if (String.IsNullOrEmpty(this.v9Description.Text))
                {
                    IsValid = false;

                    this.v9Description.BackgroundColor = IxroliaColors.IxroliaRed;
                }
                else
                {
                    this.v9Description.BackgroundColor = Color.Transparent;
                }
            }

            if (!IsValid)
            {
                await DisplayAlert(AppResources.Error, AppResources.RequiredRedField, "OK");
            }
            else if(String.IsNullOrEmpty(this.pageData.FileName))
            {
                IsValid = false;

                await DisplayAlert(AppResources.Error, "Please choose file to upload", "OK");
            }

            return IsValid;
        }

        private async System.Threading.Tasks.Task GetFileFromDevice()
        {
            FilePickerHelper fp = new FilePickerHelper();
            var pickedFile = await fp.GetFileFromDevice();

            // The result is ignored when it is null, has no file name or has ShouldAwait set, and
            // pageData is then left unchanged.
            if (pickedFile != null && !string.IsNullOrEmpty(pickedFile.FileName) && pickedFile.ShouldAwait == false)
            {
                UserDialogs.Instance.ShowLoading();

                // The extension is the text after the last dot: "report.final.pdf" gives "pdf",
                // and a name with no dot gives the whole name.
                var strarr = pickedFile.FileName.Split('.');

                this.pageData.FileExtension = strarr[strarr.Length - 1];
                this.pageData.FileType = pickedFile.MimeType;
                this.pageData.UploadedDate = DateTime.Now;

                this.v10FileName.Text = pickedFile.FileName;
                this.pageData.MyFileBase64String = pickedFile.FileBase64;

                // Description and type are read from the controls at pick time. In V10, FileName
                // comes from the label set just above.
                if (Globals.DistrictLogin.V10)
                {
                    this.pageData.Description = this.v10DescriptionEditor.Text;
                    this.pageData.FileName = this.v10FileName.Text;
                    if (this.v10DocumentTypePicker.SelectedItem != null)
                    {
                        // Convert.ToInt16 throws if the lookup Id is not numeric or falls outside
                        // the short range.
                        this.pageData.DocumentTypeId = Convert
                        .ToInt16(((LookUpData)this.v10DocumentTypePicker.SelectedItem).Id);
                    }
                }
                else if (!Globals.DistrictLogin.V10)
                {
                    this.pageData.Description = this.v9Description.Text;
                    this.pageData.FileName = pickedFile.FileName; 
                }

                UserDialogs.Instance.HideLoading();
            }
        }

        private async void ToolbarBackButton_Clicked(object sender, EventArgs e)
        {
            if (this.IsDirty)
            {
                if (await DisplayAlert("Discard Changes", "This changes to this attachment will be discarded. Continue?", "OK", "Cancel") == false)
                {
                    return;
                }
            }

            // Nulls the shared parent data, whereas Save sets it to the updated parent.
            Globals.CommLogData = null;
            // Copies the snapshot fields back, undoing changes made through binding, file picking
            // or delete.
            this.pageData.FileName = _OriginalData.FileName;
            this.pageData.MyFileBase64String = _OriginalData.MyFileBase64String;
            this.pageData.DocumentId = _OriginalData.DocumentId;
            this.pageData.DocumentTypeId = _OriginalData.DocumentTypeId;
            this.pageData.Description = _OriginalData.Description;
            this.pageData.FileExtension = _OriginalData.FileExtension;
            this.pageData.FileType = _OriginalData.FileType;
            this.pageData.UploadedDate = _OriginalData.UploadedDate;

            await Navigation.PopModalAsync();
        }

        private async void ToolbarSaveButton_Clicked(object sender, EventArgs e)
        {
            bool IsValid = await this.IsValid();

            if (IsValid)
            {
                // An attachment counts as new when no parent record has its Id. It is added by
                // copying the list, appending and reassigning, so AttachmentRecords gets a new
                // list instance.
                if (!pageDataMain.AttachmentRecords.Where(o => o.Id == this.pageData.Id).Any())
                {
                    if (Globals.DistrictLogin.V10)
                    {
                        // IsValid has already ensured in V10 that SelectedIndex is not -1, so
                        // SelectedItem is set here.
                        this.pageData.DocumentTypeId = Convert.ToInt16(((LookUpData)this.v10DocumentTypePicker.SelectedItem).Id);
                    }

                    var tList = pageDataMain.AttachmentRecords.ToList();
                    tList.Add(this.pageData);
                    pageDataMain.AttachmentRecords = tList;
                }
                else
                {
                    // Updates the first record with the matching Id, field by field, running the
                    // lookup again for each field. DocumentId is not copied.
                    pageDataMain.AttachmentRecords.Where(o => o.Id == this.pageData.Id).FirstOrDefault().Description = this.pageData.Description;
                    pageDataMain.AttachmentRecords.Where(o => o.Id == this.pageData.Id).FirstOrDefault().MyFileBase64String = this.pageData.MyFileBase64String;
                    pageDataMain.AttachmentRecords.Where(o => o.Id == this.pageData.Id).FirstOrDefault().FileType = this.pageData.FileType;
                    pageDataMain.AttachmentRecords.Where(o => o.Id == this.pageData.Id).FirstOrDefault().FileName = this.pageData.FileName;
                    pageDataMain.AttachmentRecords.Where(o => o.Id == this.pageData.Id).FirstOrDefault().FileExtension = this.pageData.FileExtension;
                    pageDataMain.AttachmentRecords.Where(o => o.Id == this.pageData.Id).FirstOrDefault().UploadedDate = this.pageData.UploadedDate;
                    pageDataMain.AttachmentRecords.Where(o => o.Id == this.pageData.Id).FirstOrDefault().OriginalFileName = this.pageData.OriginalFileName; 

                    if (Globals.DistrictLogin.V10)
                    {
                        this.pageData.DocumentTypeId = Convert.ToInt16(((LookUpData)this.v10DocumentTypePicker.SelectedItem).Id);
                        pageDataMain.AttachmentRecords.Where(o => o.Id == this.pageData.Id).FirstOrDefault().DocumentTypeId = this.pageData.DocumentTypeId;
                    }
                }

                // Hands the updated parent log to shared state before the modal closes.
                Globals.CommLogData = pageDataMain;

                this.IsDirty = true;

                await Navigation.PopModalAsync();
            }
        }
    }
}
