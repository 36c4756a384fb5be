/*
 * Shows a modal page where the user attaches one image to a caller-supplied CommonAttachment,
 * edits its description and an optional document type, then saves or discards. The constructor
 * copies the incoming values into a second object, so that leaving through the back button can
 * restore them on the shared object, which is edited in place. OnAppearing requests camera and
 * photo permissions, then loads the document-type list and binds the form. The browse button goes
 * through an action sheet to the camera or the photo library, and the chosen bytes are stored as
 * base64 on the shared object. Saving validates the form, publishes the object through Globals,
 * and then acts according to RedirectFrom: it deletes or uploads an online-registration
 * attachment, or it builds Globals.AttachmentData, before sending a completion message and
 * closing.
 */
using Acr.UserDialogs;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Student360Mobile.Models;
using Student360Mobile.Resx;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CommonAddAttachment : ContentPage
    {
        /// <summary>
        /// Set by edits made after loading and by every attachment-button click; the back button
        /// reads it to decide whether to ask before discarding.
        /// </summary>
        bool IsDirty;
        /// <summary>
        /// While true, the TextChanged and SelectedIndexChanged handlers ignore changes, because
        /// binding and preselecting the picker in MakePageAsync raise those events; OnAppearing
        /// clears it only after MakePageAsync finishes.
        /// </summary>
        private bool InitialLoad = true;
        /// <summary>
        /// Filled only when ShowDocumentType is true; the preselection in MakePageAsync reads it
        /// only under that same condition.
        /// </summary>
        List<LookUpData> DocTypeLookUp;
        /// <summary>
        /// Permission results are cached when the page appears; GetFileFromDevice asks again only
        /// when the cached status is not Granted.
        /// </summary>
        PermissionStatus cameraStatus;
        PermissionStatus photoStatus;
        /// <summary>
        /// The caller's own object, which every edit changes directly, so the caller sees changes
        /// even when the user backs out unless they are restored.
        /// </summary>
        private CommonAttachment pageData = null;
        /// <summary>
        /// Snapshot of FileName, DocumentBase64, RowId, DocumentId, DocumentType and
        /// FieldDescription, taken before any editing; the back button restores from it and IsValid
        /// checks its FileName.
        /// </summary>
        private CommonAttachment _OriginalData = null; 
        public CommonAddAttachment(CommonAttachment data)
        {
            InitializeComponent();
            this.pageData = data;
            InitialLoad = true;
            // The length is set before it is copied into the editor's MaxLength below, so the
            // editor's limit is 100 characters.
            pageData.FieldDescriptionLength = 100;
            if (Globals.DistrictLogin.V10 == false) { this.pageData.FieldDescriptionLength = 100; }
            // An existing file name starts the button in delete mode; the click handler chooses
            // its branch by comparing the button text.
            if (!string.IsNullOrEmpty(pageData.FileName))
            {
                AttachmentButton.Text = "DELETE";
            }
            _OriginalData = new CommonAttachment();
            _OriginalData.FileName = pageData.FileName;
            _OriginalData.DocumentBase64 = pageData.DocumentBase64;
            _OriginalData.RowId = pageData.RowId;
            _OriginalData.DocumentId = pageData.DocumentId;
            this.DescriptionEditor.MaxLength = pageData.FieldDescriptionLength;
            // A null DocumentType is not copied, and the back handler likewise restores the type
            // only when the snapshot holds a non-null value.
            if (pageData.DocumentType != null)
            {
                _OriginalData.DocumentType = pageData.DocumentType;
            }
            _OriginalData.FieldDescription = pageData.FieldDescription;
            this.Title = "Add Attachment";
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            this.Title = "Add Attachment";
            // Both permissions are requested one after the other each time the page appears,
            // before the form is built.
            cameraStatus = await Permissions.RequestAsync<Permissions.Camera>();
            photoStatus = await Permissions.RequestAsync<Permissions.Photos>();
            await MakePageAsync();
            InitialLoad = false;
        }
        /// <summary>
        /// Shows a loading indicator, fills or hides the document-type picker, binds the form to
        /// pageData, and preselects the stored type when it exists in the list.
        /// </summary>
        protected async Task MakePageAsync()
        {
            UserDialogs.Instance.ShowLoading();
            if (pageData.ShowDocumentType)
            {
                var DocTypeTask = Globals.SisService.GetORFormDocumentType();
                // Awaiting WhenAll on the single task and then the task itself yields the lookup
                // list once the one service call has finished.
                _ = await Task.WhenAll(DocTypeTask);
                DocTypeLookUp = await DocTypeTask;
                DocumentTypePicker.ItemsSource = DocTypeLookUp;
            }
            else
            {
                DocumentTypePicker.IsVisible = false;
                DocumentTypeLabel.IsVisible = false;
            }
            MainStack.BindingContext = pageData;
            // An empty DocumentType skips preselection. A value missing from the list, for example
            // "X" when no item has Id "X", leaves SelectedIndex at -1, and IsValid will then mark
            // the picker red.
            if (pageData.ShowDocumentType == true && pageData.DocumentType != "")
            {
                if (DocTypeLookUp.Where(o => o.Id == pageData.DocumentType).Any())
                {
                    DocumentTypePicker.SelectedItem = DocTypeLookUp.Where(o => o.Id == pageData.DocumentType).FirstOrDefault();
                }
            }
            UserDialogs.Instance.HideLoading();
        }
        /// <summary>
        /// Only user typing after the initial load marks the page dirty.
        /// </summary>
        void BaseEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (InitialLoad == false)
            {
                IsDirty = true;
            }
        }
        void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
             if (InitialLoad == false)
             {

                 IsDirty = true;
             }
        }
        /// <summary>
        /// Marks the page dirty before the user chooses anything, so cancelling the action sheet
        /// still makes back ask for confirmation. The global flag is set on both the browse path
        /// and the delete path.
        /// </summary>
        private async void AttachmentButton_Clicked(object sender, EventArgs e)
        {
            IsDirty = true;
            Globals.IgnoreOnResumeCheck = true;
            //Change browse to delete && delete to browse based on condition
            if (AttachmentButton.Text == "BROWSE")
            {
                // The button switches to delete mode only if a file name was actually attached; a
                // cancelled camera or library leaves it in browse mode.
                await GetFileFromDevice();
                if(!string.IsNullOrEmpty(pageData.FileName))
                {
                    AttachmentButton.Text = "DELETE";
                }
            }
            else
            {
                // Confirming clears only the file name and its label; DocumentBase64 and
                // FileExtension keep their previous values until another file is attached or back
                // restores the snapshot.
                if(await DisplayAlert("Delete","Are you sure you want to delete this attachment?","OK","Cancel"))
                {
                    pageData.FileName = string.Empty;
                    AttachmentButton.Text = "BROWSE";
                    FileName.Text = string.Empty;
                }                
            }              
        }
        /// <summary>
        /// Clears both red highlights first, so fields fixed since the last attempt lose their
        /// marking. It checks the required fields and shows one alert for all of them, and it
        /// checks for a file only when those fields pass.
        /// </summary>
        private async Task<bool> IsValid()
        {
            bool IsValid = true;
            DocumentTypePicker.BackgroundColor = Color.Transparent;
            DescriptionEditor.BackgroundColor = Color.Transparent;

            if (pageData.ShowDocumentType)
            {
                if (DocumentTypePicker.SelectedIndex == -1)
                {
                    IsValid = false;
                    DocumentTypePicker.BackgroundColor = IxroliaColors.IxroliaRed;
                }
            }
            if (pageData.FieldDescriptionRequired)
            {
                if(string.IsNullOrEmpty(DescriptionEditor.Text))
                {
                    IsValid = false;
                    DescriptionEditor.BackgroundColor = IxroliaColors.IxroliaRed;
                }
            }            
            if (!IsValid)
            {
                await DisplayAlert(AppResources.Error, AppResources.RequiredRedField, "OK");
            }
            else
            {
               // A file is required unless the page was opened from OnlineRegDataFormList with an
               // existing original file. For example, if the original was "a.jpg" and the user
               // deleted it, validation passes and saving then deletes the server copy.
               if(string.IsNullOrEmpty(pageData.FileName) && !(pageData.RedirectFrom == "OnlineRegDataFormList" && !string.IsNullOrEmpty(_OriginalData.FileName)))
                {
                    IsValid = false;
                    await DisplayAlert(AppResources.Error, "Please choose file to upload", "OK");
                }
            }
            return IsValid;
        }
        /// <summary>
        /// Builds the source options from the media plugin's capabilities, with the camera offered
        /// only on Android. With no options at all, it offers the device settings instead.
        /// </summary>
        private async Task GetFileFromDevice()
        {
            List<string> actions = new List<string>();
            if (CrossMedia.Current.IsTakePhotoSupported && CrossMedia.Current.IsCameraAvailable && Device.RuntimePlatform == Device.Android)
                actions.Add("Take photo with device camera");

            if (CrossMedia.Current.IsPickPhotoSupported)
                actions.Add("Choose image from Photo Library");

            if (actions.Count > 0)
            {
                try
                {
                    // The returned string is compared with the same literals that were added to
                    // actions, so any change to the option text must be made in both places;
                    // Cancel matches neither branch and does nothing.
                    var chooseFileAction = await DisplayActionSheet(
                        "Select image source", "Cancel", null, actions.ToArray()).ConfigureAwait(true);

                    if (chooseFileAction == "Take photo with device camera")
                    {
                        // If the cached status is not Granted, the user is told why, then the
                        // permission is requested again; if it is still refused, the device
                        // settings are offered.
                        if (cameraStatus != PermissionStatus.Granted)
                        {
                            await DisplayAlert("Permission required", "You must first give Student 360 permission to access the camera on your device. After granting permission, you may need to press the Choose button again.", "OK");
                            cameraStatus = await Permissions.RequestAsync<Permissions.Camera>();                            
                        }                            
                        if (cameraStatus == PermissionStatus.Granted)
                        {
                            await GetFileFromCamera();
                        }
                        else
                        {
                            if(await DisplayAlert("Permission required", "You must first give Student 360 permission to access the camera on your device. Press OK to go to the settings on your device.", "OK","Cancel") == true)
                            {
                                AppInfo.ShowSettingsUI();
                            }                            
                        }
                    }
                    else if (chooseFileAction == "Choose image from Photo Library")
                    {
                        if (photoStatus != PermissionStatus.Granted)
                        {
                            await DisplayAlert("Permission required", "You must first give Student 360 permission to access the photo library on your device. After granting permission, you may need to press the Choose button again.", "OK");
                            photoStatus = await Permissions.RequestAsync<Permissions.Photos>();
                        }
                        if (photoStatus == PermissionStatus.Granted)
                        {
                            await GetFileFromPhotoLibrary();
                        }
                        else
                        {
                            if (await DisplayAlert("Permission required", "You must first give Student 360 permission to access the photo library on your device. Press OK to go to the settings on your device.", "OK", "Cancel") == true)
                            {
                                AppInfo.ShowSettingsUI();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    UserDialogs.Instance.HideLoading();
                    Utilities.DebugTrace("Error attaching file: " + ex.Message);
                    await DisplayAlert("Error", "Error attaching file.", "OK");
                }
            }
            else
            {
                var accept = await DisplayAlert("Not supported", "This device does not support photos or permissions have been denied. If the device has a camera or photo album, you can enable the appropriate permissions in the device's Settings.", "Open Settings", "Cancel");
                if (accept == true)
                {
                    AppInfo.ShowSettingsUI();
                }
            }
        }
        /// <summary>
        /// Checks the camera again, takes a photo, copies it into memory and attaches it under the
        /// last segment of AlbumPath.
        /// </summary>
        protected async Task GetFileFromCamera()
        {
            if (!CrossMedia.Current.IsCameraAvailable)
            {
                await DisplayAlert("Camera not available", "The camera is not available or responding. Please try again.", "OK");
                return;
            }

            if (!CrossMedia.Current.IsTakePhotoSupported)
            {
                await DisplayAlert("Not supported", "Taking a photo on this device is not supported.", "OK");
                return;
            }

            // A full-size photo capped at 1920 pixels, at quality 92, is also saved to the album;
            // the album path is where the file name comes from.
            var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
            {
                Name = "Photo.jpg",
                CompressionQuality = 92,
                AllowCropping = true,
                PhotoSize = PhotoSize.Full,
                MaxWidthHeight = 1920,
                SaveMetaData = true,
                SaveToAlbum = true
            });



            if (file == null)
            {
                return;
            }
            else
            {
                using (file)
                using (var stream = new MemoryStream())
                {
                    // The indicator shown here is hidden by AttachPhotoToPageData, or by the catch
                    // block in GetFileFromDevice if an exception occurs.
                    UserDialogs.Instance.ShowLoading();
                    using (var fileStream = file.GetStream())
                    {
                        fileStream.CopyTo(stream);
                    }
                    byte[] imageBytes = stream.ToArray();
                    // For example, an album path ending in "/DCIM/IMG_1.jpg" gives "IMG_1.jpg"; an
                    // empty last segment falls back to "Photo.jpg".
                    var path = file.AlbumPath.Split('/');
                    string fileName1 = path.LastOrDefault();
                    if (fileName1.Length == 0 || string.IsNullOrEmpty(fileName1) || fileName1==null)
                    {
                        fileName1 = "Photo.jpg";
                    }
                    AttachPhotoToPageData(imageBytes, fileName1);
                    file.Dispose();
                }
            }
        }
        /// <summary>
        /// Picks a photo and copies it into memory like the camera path, but normalizes the name
        /// taken from AlbumPath before attaching it.
        /// </summary>
        protected async Task GetFileFromPhotoLibrary()
        {
            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                await DisplayAlert("Not supported", "Choosing a photo from the camera roll on this device is not supported.", "OK");
                return;
            }

            var file = await CrossMedia.Current.PickPhotoAsync();

            if (file == null)
            {
                return;
            }
            else
            {
                using (file)
                using (var stream = new MemoryStream())
                {
                    UserDialogs.Instance.ShowLoading();
                    using (var fileStream = file.GetStream())
                    {
                        fileStream.CopyTo(stream);
                    }
                    byte[] imageBytes = stream.ToArray();
                    string fileName = file.AlbumPath.Split('/').LastOrDefault();
                    // Everything after a '?' is dropped, and ".jpg" is appended if absent; for
                    // example, "img.png?x=1" becomes "img.png" and then "img.png.jpg".
                    if (fileName.Contains('?'))
                    {
                        fileName = fileName.Split('?')[0];
                    }
                    if (!fileName.Contains(".jpg"))
                    {
                        fileName = fileName + ".jpg";
                    }
                    if (!string.IsNullOrEmpty(fileName))
                    {
                        AttachPhotoToPageData(imageBytes, fileName);
                    }
                    file.Dispose();
                }
            }
        }
        /// <summary>
        /// Reads the whole picked file into a buffer sized from the stream's Length and attaches it
        /// under the picker's file name; errors are traced and reported in an alert.
        /// </summary>
        protected async Task GetFileFromFilePicker()
        {
            using (FileData pickedFile = await CrossFilePicker.Current.PickFile())
            {
                try
                { 
                if (pickedFile != null)
                {
                        UserDialogs.Instance.ShowLoading();
                        var stream = pickedFile.GetStream();
                        var bytes = new byte[stream.Length];
                        stream.Read(bytes, 0, (int)stream.Length);
                        var fileName = pickedFile.FileName;

                        AttachPhotoToPageData(bytes, fileName);
                    }                
                }
                catch( Exception ex)
                {
                    Utilities.DebugTrace("Error attaching file: " + ex.Message);
                    await DisplayAlert("Error", "Error attaching $" + pickedFile.FileName + " to Communication Log.", "OK");
                }
            }
        }
        /// <summary>
        /// Stores the bytes as base64 together with the name and extension, and also copies the
        /// current description and selected type into pageData, so these are captured at attach
        /// time as well as through binding.
        /// </summary>
        private void AttachPhotoToPageData(byte[] filebytearray, string fileName)
        {
            // Get the file extension from the filename
            var filenamebits = fileName.Split('.');
            // The extension is the last dot-separated part, so "report.final.pdf" gives "pdf"; a
            // name with no dot gives the whole name.
            pageData.FileExtension = filenamebits[filenamebits.Length - 1];
            FileName.Text = fileName;
            // Convert the bytearray to base64.
            var base64string = Convert.ToBase64String(filebytearray);
            pageData.DocumentBase64 = base64string;
            pageData.FieldDescription = DescriptionEditor.Text;
            pageData.FileName = FileName.Text;
            if (pageData.ShowDocumentType == true && DocumentTypePicker.SelectedItem != null)
            {
                pageData.DocumentType = ((LookUpData)DocumentTypePicker.SelectedItem).Id;
            }
            UserDialogs.Instance.HideLoading();
        }
        /// <summary>
        /// Asks for confirmation only if the page is dirty, then clears Globals.CommLogData and
        /// restores the snapshot fields on pageData before closing the modal.
        /// </summary>
        private async void ToolbarBackButton_Clicked(object sender, EventArgs e)
        {
            if (IsDirty)
            {
                if (!await DisplayAlert("Discard Changes", "This changes to this attachment will be discarded. Continue?", "OK", "Cancel"))
                {
                    return;
                }
            }
            Globals.CommLogData = null;
            pageData.FileName = _OriginalData.FileName;
            pageData.DocumentBase64 = _OriginalData.DocumentBase64;
            if (_OriginalData.DocumentType != null)
            {
                pageData.DocumentType = _OriginalData.DocumentType;
            }
            pageData.FieldDescription = _OriginalData.FieldDescription;
            await Navigation.PopModalAsync();
        }
        private async void ToolbarSaveButton_Clicked(object sender, EventArgs e)
        {
            if (await IsValid())
            {
                // pageData is published before the branching, so every RedirectFrom value,
                // including unrecognized ones, exposes it through Globals.
                Globals.commonAtttachment = pageData;
                if(pageData.RedirectFrom== "OnlineRegDataFormList")
                {
                    // An empty label means the user deleted the file, so the stored document is
                    // deleted on the server by DocumentId.
                    if(FileName.Text==string.Empty)
                    {
                        UserDialogs.Instance.ShowLoading();
                        await Globals.SisService.DeleteOnlineRegistrationAttachment(pageData.DocumentId);
                        UserDialogs.Instance.HideLoading();
                    }
                    else
                    {
                        UserDialogs.Instance.ShowLoading();
                        // Finds the packet attachment whose Id and MemberId match RowId and
                        // RowId2, updates its name, extension, MIME type from the name,
                        // description and base64 content, then uploads it.
                        var OnlineRegistrationAttachments = Globals.ORUserPackets.OnlineRegistrationAttachments.Where(o => o.Id == pageData.RowId && o.MemberId == pageData.RowId2).FirstOrDefault();
                        OnlineRegistrationAttachments.FileName = pageData.FileName;
                        OnlineRegistrationAttachments.FileExtension = pageData.FileName.Split('.').Last();
                        OnlineRegistrationAttachments.FileType = MimeTypes.GetMimeType(pageData.FileName);
                        OnlineRegistrationAttachments.FileDescription = pageData.FieldDescription;
                        
                        OnlineRegistrationAttachments.MyFileBase64String = pageData.DocumentBase64;
                        await Globals.SisService.SaveOnlineRegistrationAttachment(OnlineRegistrationAttachments);
                        UserDialogs.Instance.HideLoading();                        
                    }
                    // The completion message is sent only after the server call has been awaited.
                    MessagingCenter.Send(this, "MULTIATTACHMENENTCOMPLETE");
                }
                else if(pageData.RedirectFrom== "CheckInOUtDetailPage")                
                {
                    UserDialogs.Instance.ShowLoading();
                    // This path makes no server call; it builds an in-memory Attachment stamped
                    // with the current time and leaves it in Globals.AttachmentData.
                    Globals.AttachmentData = new Attachment
                    {
                        Id = pageData.DocumentId,
                        FileName = pageData.FileName,
                        AttachmentAddedOn = DateTime.Now,
                        FileType = MimeTypes.GetMimeType(pageData.FileName),
                        AttachmentDescription = pageData.FieldDescription,
                        DocumentMimeType = MimeTypes.GetMimeType(pageData.FileName),
                        DocumentBase64 = pageData.DocumentBase64,
                        Deleted = false,
                    };
                    UserDialogs.Instance.HideLoading();
                    MessagingCenter.Send(this, "MULTIATTACHMENENTCOMPLETE");
                }
                else if (pageData.RedirectFrom == "AbsentNoticeDetailsPage")
                {
                    UserDialogs.Instance.ShowLoading();
                    // Builds the same in-memory Attachment as the check-in/out branch.
                    Globals.AttachmentData = new Attachment
                    {
                        Id = pageData.DocumentId,
                        FileName = pageData.FileName,
                        AttachmentAddedOn = DateTime.Now,
                        FileType = MimeTypes.GetMimeType(pageData.FileName),
                        DocumentMimeType = MimeTypes.GetMimeType(pageData.FileName),
                        AttachmentDescription = pageData.FieldDescription,
                        DocumentBase64 = pageData.DocumentBase64,
                        Deleted = false,
                    };
                    UserDialogs.Instance.HideLoading();
                    MessagingCenter.Send(this, "MULTIATTACHMENENTCOMPLETE");
                }
                // Any other RedirectFrom value skips all three branches but still publishes
                // pageData and closes the page.
                IsDirty = true;
                await Navigation.PopModalAsync();
            }
        }
    }
}
