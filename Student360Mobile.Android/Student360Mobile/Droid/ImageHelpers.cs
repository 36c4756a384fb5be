/*
 * Produces JPEG bytes from an image file, scaled by scaleFactor and turned upright from its EXIF
 * orientation. GetRotation maps the EXIF tag to 90, 180, 270 or 0 degrees, and RotateImage applies
 * that angle after scaling.
 */
using System.IO;
using Android.Graphics;
using Android.Media;

namespace Student360Mobile.Droid
{
    public static class ImageHelpers
    {
        public static byte[] RotateImage(string path, float scaleFactor, int quality = 90)
        {
            byte[] imageBytes;

            var originalImage = BitmapFactory.DecodeFile(path);
            var rotation = GetRotation(path);
            // Sizes are truncated by the int casts: 4000 x 3000 at 0.25 gives 1000 x 750, and 0.3
            // on 1001 gives 300.
            var width = originalImage.Width * scaleFactor;
            var height = originalImage.Height * scaleFactor;
            var scaledImage = Bitmap.CreateScaledBitmap(originalImage, (int)width, (int)height, true);

            Bitmap rotatedImage = scaledImage;
            if (rotation != 0)
            {
                var matrix = new Matrix();
                matrix.PostRotate(rotation);
                rotatedImage = Bitmap.CreateBitmap(scaledImage, 0, 0, scaledImage.Width, scaledImage.Height, matrix, true);
                // Only after rotating is the scaled bitmap separate from the result, so only then
                // is it released here.
                scaledImage.Recycle();
                scaledImage.Dispose();
            }

            using (var stream = new MemoryStream())
            {
                rotatedImage.Compress(Bitmap.CompressFormat.Jpeg, quality, stream);
                imageBytes = stream.ToArray();
            }

            originalImage?.Dispose();
            rotatedImage?.Dispose();
            System.GC.Collect();

            return imageBytes;
        }

        private static int GetRotation(string filePath)
        {
            using (var exif = new ExifInterface(filePath))
            {
                var orientation = (Orientation)exif.GetAttributeInt(ExifInterface.TagOrientation, (int)Orientation.Normal);

                switch (orientation)
                {
                    case Orientation.Rotate90:
                        return 90;
                    case Orientation.Rotate180:
                        return 180;
                    case Orientation.Rotate270:
                        return 270;
                    // Normal, a missing tag, and the flip or transpose orientations all yield no
                    // rotation.
                    default:
                        return 0;
                }
            }
        }
    }
}
