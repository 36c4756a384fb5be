// Stand-in for the Plugin.Media library (Plugin.Media, Plugin.Media.Abstractions). Taking a photo
// and picking one from the library both ask on the current page for the path of an image file
// (see Acr.UserDialogs.UserDialogs.AskFilesAsync); the result reads that file as it is (size and
// quality options are not applied). Null when the user cancels.
using System;
using System.IO;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        Full,
        MaxWidthHeight
    }

    public class StoreCameraMediaOptions
    {
        public string Name { get; set; }
        public int CompressionQuality { get; set; }
        public bool AllowCropping { get; set; }
        public PhotoSize PhotoSize { get; set; }
        public int MaxWidthHeight { get; set; }
        public bool SaveMetaData { get; set; }
        public bool SaveToAlbum { get; set; }
    }

    public class MediaFile : IDisposable
    {
        public MediaFile(string albumPath)
        {
            AlbumPath = albumPath;
        }

        public string AlbumPath { get; }

        public Stream GetStream()
        {
            return File.OpenRead(AlbumPath);
        }

        public void Dispose()
        {
        }
    }
}

namespace Plugin.Media
{
    public class CrossMedia
    {
        public static CrossMedia Current { get; } = new CrossMedia();

        // Camera and library are both files on this host.
        public bool IsCameraAvailable => true;
        public bool IsTakePhotoSupported => true;
        public bool IsPickPhotoSupported => true;

        public Task<bool> Initialize()
        {
            return Task.FromResult(true);
        }

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            return Pick("Take photo", "Path of the photo file");
        }

        public Task<MediaFile> PickPhotoAsync()
        {
            return Pick("Choose photo", "Path of the image file");
        }

        static async Task<MediaFile> Pick(string title, string message)
        {
            string[] paths = await UserDialogs.AskFilesAsync(title, message);
            return paths == null ? null : new MediaFile(paths[0]);
        }
    }
}
