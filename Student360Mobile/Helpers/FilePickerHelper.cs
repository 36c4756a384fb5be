/*
 * Lets the user pick images from the camera, the photo library or a multi-photo picker, and
 * returns them as a SelectedFile holding base64 content, a name, an extension and a MIME type.
 * GetFileFromDevice builds the menu from what the device supports and checks or requests the
 * matching permission. It then calls one picker path, and each path writes into the shared
 * fileSelected field that GetFileFromDevice created and later returns. Single photos are encoded
 * directly by AttachPhotoToControl. Multi-selections are collected in media and sent by
 * MergeMultiplePhotoIntoPDF to the SIS service, which merges them into one PDF. If the user
 * cancels, the returned object stays as freshly constructed.
 */
using System;
using Xamarin.Essentials;
using Acr.UserDialogs;
using Xamarin.Forms;
using System.IO;
using System.Linq;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Collections.Generic;
using Xamarin.Essentials;
using Student360Mobile.Models;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Student360Mobile.Interfaces;

namespace Student360Mobile.Helpers
{
    public class FilePickerHelper : INotifyPropertyChanged
    {
        /// <summary>
        /// Filled by the checks at the start of GetFileFromDevice. Camera and photo status are
        /// updated after a request, but StorageLocation is set only by that first check.
        /// </summary>
        PermissionStatus cameraStatus;
        PermissionStatus StorageLocation;
        PermissionStatus photoStatus;

        /// <summary>
        /// Replaced by a new instance on each GetFileFromDevice call and filled by whichever picker
        /// path completes.
        /// </summary>
        public SelectedFile fileSelected;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Holds the images of one multi-select. It is reset to a new collection each time a
        /// multi-select starts, and MergeMultiplePhotoIntoPDF reads it.
        /// </summary>
        private ObservableCollection<MediaFile> media;

        public async Task<SelectedFile> GetFileFromDevice()
        {
            // Stays true through the whole selection flow, across the picker screens, and is
            // cleared near the end of this method.
            Globals.IgnoreOnResumeCheck = true;
            cameraStatus = await Permissions.CheckStatusAsync<Permissions.Camera>();
            photoStatus = await Permissions.CheckStatusAsync<Permissions.Photos>();
            StorageLocation = await Permissions.CheckStatusAsync<Permissions.StorageRead>();

            fileSelected = new SelectedFile();

            List<string> actions = new List<string>();

            if (CrossMedia.Current.IsTakePhotoSupported && CrossMedia.Current.IsCameraAvailable)
            {
                // The camera option is offered only on Android, even when another platform reports
                // a usable camera.
                if (Device.RuntimePlatform == Device.Android)
                {
                    actions.Add("Take photo with device camera");
                }
            }

            if (CrossMedia.Current.IsPickPhotoSupported)
            {
                actions.Add("Choose image from Photo Library");
                actions.Add("Choose multiple photo(s)");
            }

            if (actions.Count > 0)
            {
                try
                {
                    // The result is compared with the exact option strings below, so renaming an
                    // option means changing its comparison too. Cancel or dismissal matches no
                    // branch, and the empty fileSelected is returned.
                    string choice = await Application.Current.MainPage.DisplayActionSheet("Select image source", "Cancel", null, actions.ToArray()).ConfigureAwait(true);

                    if(choice == "Take photo with device camera")
                    {
                        // When permission is missing, the app explains first and then requests it.
                        // Only the request's outcome decides whether the camera opens. If it is
                        // still denied, the user is offered the settings screen and must press
                        // Choose again.
                        if(cameraStatus != PermissionStatus.Granted)
                        {
                            await Application.Current.MainPage.DisplayAlert("Permission required", "You must first give Student 360 permission to access the camera on your device. After granting permission, you may need to press the Choose button again.", "OK");
                            cameraStatus = await Permissions.RequestAsync<Permissions.Camera>();
                        }
                        if (cameraStatus == PermissionStatus.Granted)
                        {
                            await GetFileFromCamera();
                        }
                        else
                        {
                            bool choiceResult = await Application.Current.MainPage.DisplayAlert("Permission required", "You must first give Student 360 permission to access the camera on your device. Press OK to go to the settings on your device.", "OK", "Cancel");
                            if (choiceResult)
                            {
                                AppInfo.ShowSettingsUI();
                            }
                        }
                    }

                    else if(choice == "Choose image from Photo Library")
                    {
                        if (photoStatus != PermissionStatus.Granted)
                        {
                            await Application.Current.MainPage.DisplayAlert("Permission required", "You must first give Student 360 permission to access the photo library on your device. After granting permission, you may need to press the Choose button again.", "OK");
                            photoStatus = await Permissions.RequestAsync<Permissions.Photos>();
                        }
                        if (photoStatus == PermissionStatus.Granted)
                        {
                            await GetFileFromPhotoLibrary();
                        }
                        else
                        {
                            bool choiceResult = await Application.Current.MainPage.DisplayAlert("Permission required", "You must first give Student 360 permission to access the photo library on your device. Press OK to go to the settings on your device.", "OK", "Cancel");
                            if (choiceResult)
                            {
                                AppInfo.ShowSettingsUI();
                            }
                        }
                    }
                    else if (choice == "Choose multiple photo(s)")
                    {
                        if (photoStatus != PermissionStatus.Granted)
                        {
                            await Application.Current.MainPage.DisplayAlert("Permission required", "You must first give Student 360 permission to access the photo library on your device. After granting permission, you may need to press the Choose button again.", "OK");
                            photoStatus = await Permissions.RequestAsync<Permissions.Photos>();
                        }
                        // Storage read permission is never requested here. If the first check did
                        // not grant it, the user can only go to settings, and nothing is picked on
                        // this attempt.
                        if(StorageLocation != PermissionStatus.Granted)
                        {
                            bool choiceResult = await Application.Current.MainPage.DisplayAlert("Permission required", "You must first give Student 360 permission to access the photo library on your device. Press OK to go to the settings on your device.", "OK", "Cancel");
                            if (choiceResult)
                            {
                                AppInfo.ShowSettingsUI();
                            }
                        }
                        // Both permissions must be granted. The loading indicator covers both the
                        // picking and the PDF merge.
                        if (photoStatus == PermissionStatus.Granted && StorageLocation == PermissionStatus.Granted)
                        {
                            UserDialogs.Instance.ShowLoading();
                            await GetMultiplePhotosFromLibrary();
                            UserDialogs.Instance.HideLoading();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The exception is only traced. Hiding the loader keeps a spinner from staying
                    // on screen, and whatever fileSelected holds so far is still returned.
                    Utilities.DebugTrace(ex.Message);
                    UserDialogs.Instance.HideLoading();
                }
            }
            else
            {
                // Reached when the device supports neither taking nor picking photos, so no menu
                // can be built.
                bool choice = await Application.Current.MainPage.DisplayAlert("Not supported", "This device does not support photos or permissions have been denied. If the device has a camera or photo album, you can enable the appropriate permissions in the device's Settings.", "Open Settings", "Cancel");
                if (choice)
                {
                    AppInfo.ShowSettingsUI();
                }
            }
            // Both flags are reset on every path that reaches the end, including after a caught
            // exception.
            Globals.IgnoreOnResumeCheck = false;
            Globals.ReturningFromPhotoSelectOrCamera = false;
            return fileSelected;
        }

		/// <summary>
		/// Takes one photo and passes its bytes and file name to AttachPhotoToControl. It returns
		/// early, leaving fileSelected unchanged, when the camera is unavailable or the user
		/// cancels.
		/// </summary>
		private async Task GetFileFromCamera()
        {
			await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsCameraAvailable)
			{
				await Application.Current.MainPage.DisplayAlert("Camera not available", "The camera is not available or responding. Please try again.", "OK");
				return;
			}

			if (!CrossMedia.Current.IsTakePhotoSupported)
			{
				await Application.Current.MainPage.DisplayAlert("Not supported", "Taking a photo on this device is not supported.", "OK");
				return;
			}

			// Set just before the camera opens and cleared again at the end of GetFileFromDevice.
			Globals.ReturningFromPhotoSelectOrCamera = true;

            // The photo is scaled to at most 1920 pixels on its longest side, saved as JPEG at
            // quality 92 with metadata, and copied to the album. Its AlbumPath supplies the file
            // name below.
            var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
			{
				Name = "Photo.jpg",
				CompressionQuality = 92,
				AllowCropping = true,
				PhotoSize = PhotoSize.MaxWidthHeight,
				MaxWidthHeight = 1920,
				SaveMetaData = true,
				SaveToAlbum = true
			}).ConfigureAwait(true);

			if (file == null)
				return;

			using (MemoryStream ms = new MemoryStream())
			{
				// This loader is hidden inside AttachPhotoToControl after the base64 is set.
				UserDialogs.Instance.ShowLoading();

				using (var stream = file.GetStream()) stream.CopyTo(ms);
				byte[] fileBytes = ms.ToArray();
				// Keeps the last path segment, so ".../DCIM/IMG_1.jpg" gives "IMG_1.jpg".
				string filename = file.AlbumPath.Split('/').LastOrDefault();

                if(filename.Length == 0 || String.IsNullOrEmpty(filename) || filename == null)
                {
                    // An empty last segment, for example from a path ending in '/', falls back to
                    // "Photo.jpg".
                    filename = "Photo.jpg";
                }

				AttachPhotoToControl(fileBytes, filename);
				file.Dispose();
			}
        }

		/// <summary>
		/// Picks one library image, normalizes its name to end in .jpg, and attaches it. A
		/// cancelled pick returns null, and fileSelected is left unchanged.
		/// </summary>
		private async Task GetFileFromPhotoLibrary()
		{
			await CrossMedia.Current.Initialize();

			if (!CrossMedia.Current.IsPickPhotoSupported)
			{
				await Application.Current.MainPage.DisplayAlert("Not supported", "Choosing a photo from the camera roll on this device is not supported.", "OK");
				return;
			}

			Globals.ReturningFromPhotoSelectOrCamera = true;

			var file = await CrossMedia.Current.PickPhotoAsync().ConfigureAwait(true);

			if (file == null)
				return;


			using (MemoryStream ms = new MemoryStream())
			{
				UserDialogs.Instance.ShowLoading();

				using (var stream = file.GetStream()) stream.CopyTo(ms);
				byte[] fileBytes = ms.ToArray();
				string filename = file.AlbumPath.Split('/').LastOrDefault();

                // Removes any query part, so "img.png?x=1" becomes "img.png".
                if (filename.Contains("?"))
                {
                    filename = filename.Split('?')[0];
                }

                // The whole name is lowercased while .heic is renamed, so "IMG_2.HEIC" becomes
                // "img_2.jpg".
                if (filename.ToLower().Contains(".heic"))
                {
                    filename = filename.ToLower().Replace(".heic", ".jpg");
                }

                // Any name without ".jpg" anywhere in it gets the suffix appended, so "pic.png"
                // becomes "pic.png.jpg".
                if (!filename.ToLower().Contains(".jpg"))
                {
                    filename = filename + ".jpg";
                }
                
                if(!string.IsNullOrEmpty(filename))
                {
                    AttachPhotoToControl(fileBytes, filename);
                }

                file.Dispose();
            }
        }

        /// <summary>
        /// Fills fileSelected from one image. The extension is the text after the last dot, so
        /// "pic.png.jpg" gives "jpg", and a name without a dot gives the whole name. The entire
        /// byte array is encoded as base64, which grows the data by about a third. An empty name
        /// sets nothing.
        /// </summary>
        private void AttachPhotoToControl(byte[] filebytearray, string fileName)
        {
            if(fileName.Length > 0)
            {
                string[] displayFile = fileName.Split('.');
                fileSelected.MimeType = "";
                fileSelected.MimeType = MimeTypes.GetMimeType(fileName);

                // An unrecognized type is treated as JPEG, which matches the .jpg names the
                // callers produce.
                if (fileSelected.MimeType == "unknown/unknown")
                {
                    fileSelected.MimeType = "image/jpeg";
                }

                fileSelected.ShouldAwait = false;
                fileSelected.FileName = fileName;
                fileSelected.FileExtension = displayFile[displayFile.Length - 1];
                fileSelected.FileBase64 = Convert.ToBase64String(filebytearray);
                UserDialogs.Instance.HideLoading();
            }
        }

        /// <summary>
        /// On Android 10 and later it uses the Essentials multi-file picker and merges right away.
        /// On other platforms it starts the platform picker service and waits on a
        /// TaskCompletionSource, which a completion event or a "Multiplesel" message completes.
        /// </summary>
        private async Task GetMultiplePhotosFromLibrary()
        {
            
            if (DeviceInfo.Platform == DevicePlatform.Android && DeviceInfo.Version.Major > 9)
            {
                try
                {
                    var options = new PickOptions()
                    {
                        PickerTitle = "Please select a file",
                        FileTypes = FilePickerFileType.Images
                    };

                    media = new ObservableCollection<MediaFile>();
                    var result = await FilePicker.PickMultipleAsync(options);
                    // A cancelled pick gives null and media stays empty, so the merge below adds
                    // nothing to fileSelected.
                    if (result != null)
                    {
                        media = new ObservableCollection<MediaFile>();
                        foreach (FileResult fr in result)
                        {                            
                            {
                                // An empty HTMLText makes the merge read the image bytes from
                                // Path. compressImage false is passed through as
                                // compressedContent.
                                media.Add(new MediaFile()
                                {
                                    compressImage = false,
                                    HTMLText = "",
                                    Path = fr.FullPath,
                                    Type = MediaFileType.Image,
                                    PreviewPath = fr.FullPath
                                });
                            }

                        }
                    }
                    await MergeMultiplePhotoIntoPDF();
                }
                catch (Exception ex)
                {
                    Utilities.DebugTrace(ex.Message);
                }
            }
            else
            {
                TaskCompletionSource<bool> resultProcessed = null;
                // Handles the "Multiplesel" message and unsubscribes on its first call, so it runs
                // at most once. Items are added only when the payload is exactly List<MediaFile>;
                // any other payload just merges what media already holds.
                async void didItFinish(object sender1, object arg)
                {
                    Device.BeginInvokeOnMainThread(() => UserDialogs.Instance.ShowLoading());
                    MessagingCenter.Unsubscribe<object, object>(this, "Multiplesel");

                    if (arg.GetType() == typeof(System.Collections.Generic.List<MediaFile>))
                    {
                        foreach (MediaFile mf in (List<MediaFile>)arg)
                        {
                            this.media.Add(mf);
                        }
                    }
                    await MergeMultiplePhotoIntoPDF();
                    // TrySetResult lets either handler finish the wait, and a second completion
                    // does nothing.
                    resultProcessed?.TrySetResult(true);
                }
                resultProcessed = null;
                //set up a flag for when the Subscribe method returns
                resultProcessed = new TaskCompletionSource<bool>();

                // The subscription is made before the picker opens, so a message sent while
                // picking is received.
                MessagingCenter.Subscribe<object, object>(this, "Multiplesel", didItFinish);
                media = new ObservableCollection<MediaFile>();
                var multimediaService = DependencyService.Get<IMultiMediaPickerService>();
                void onMediaPicked(object s, MediaFile f)
                {
                    // Each picked image is added on the main thread, the same thread the other
                    // handlers use for media.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        this.media.Add(f);
                    });
                }
                void onMediaPickedCompleted(object sender, object f)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        UserDialogs.Instance.ShowLoading();
                        await MergeMultiplePhotoIntoPDF();
                        resultProcessed?.TrySetResult(true);
                    });
                }
                multimediaService.OnMediaPicked += onMediaPicked;
                multimediaService.OnMediaPickedCompleted += onMediaPickedCompleted;
                Globals.ReturningFromPhotoSelectOrCamera = true;
                // This call is not awaited. The method waits instead on resultProcessed, which
                // only the handlers complete.
                OpenMultiplePhotoSelector(multimediaService).ConfigureAwait(false);
                await resultProcessed.Task;
                // The handlers are detached after the wait, so a later pick through the same
                // service does not call into this instance.
                multimediaService.OnMediaPicked -= onMediaPicked;
                multimediaService.OnMediaPickedCompleted -= onMediaPickedCompleted;
            }
        }

        private async Task OpenMultiplePhotoSelector(IMultiMediaPickerService multimediaService)
        {
            await multimediaService.PickPhotosAsync();
        }

        /// <summary>
        /// Encodes each item and asks the SIS service to merge them into one PDF, capped at
        /// 20,000,000 raw bytes in total. For three 8 MB photos the running sum is 8, 16 and then
        /// 24 MB. At 24 MB the list is cleared and the loop stops, so no PDF is produced and an
        /// alert is shown. Items that carry HTMLText add nothing to the sum and use that text as
        /// their base64.
        /// </summary>
        private async Task MergeMultiplePhotoIntoPDF()
        {
                List<MergeDigitalContentDTO> FinalPDFs = new List<MergeDigitalContentDTO>();
                int i = 0;
                double sumPdfSize = 0;
                foreach (var item in media)
                {
                    byte[] filebytearray = null;
                    if (string.IsNullOrEmpty(item.HTMLText))
                    {
                        filebytearray = File.ReadAllBytes(item.Path);
                    }
                    sumPdfSize = sumPdfSize + (filebytearray != null ? filebytearray.Length : 0);
                    if (sumPdfSize > 20000000)
                    {
                        FinalPDFs.Clear();
                        filebytearray = null;
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            UserDialogs.Instance.Alert("Total uploaded file size shoudn't exceed 20 MB", "Error", "OK");
                        });
                        break;
                    }
                    else if (filebytearray != null || !string.IsNullOrEmpty(item.HTMLText))
                    {
                        string fileBase64 = string.IsNullOrEmpty(item.HTMLText) ?
                                            Convert.ToBase64String(filebytearray) : item.HTMLText;
                        filebytearray = null;
                        item.HTMLText = string.Empty;
                        // Id is zero-based and Sequence one-based, both following pick order.
                        // HTMLText was cleared just above, so a second merge of the same item
                        // reads its bytes from Path.
                        FinalPDFs.Add(new MergeDigitalContentDTO
                        {
                            base64 = fileBase64,
                            Id = i,
                            IsPDF = false,
                            Sequence = i + 1,
                            compressedContent = item.compressImage
                        });
                        fileBase64 = "";
                        i++;
                    }
                }

                if (FinalPDFs.Count > 0)
                {
                    fileSelected.FileBase64 = await Globals.SisService.GetMergeDigitalContent(FinalPDFs);
                    // The name reports the number of merged items, for example "3 Files
                    // Selected.pdf".
                    fileSelected.FileName = string.Format("{0} Files Selected.pdf", FinalPDFs.Count());
                    FinalPDFs = null;
                    fileSelected.MimeType = "application/pdf";
                    fileSelected.FileExtension = "pdf";

                    fileSelected.ShouldAwait = false;
                }
        }
    }
}
