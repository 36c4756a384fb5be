/*
 * Wraps raw image bytes in an ImageSource for binding, returning null for anything that is not a
 * byte array.
 */
using System;
using System.Globalization;
using System.IO;
using Xamarin.Forms;

namespace Student360Mobile.Converters
{
    public class ByteToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            byte[] imageData = value as byte[];
            if (imageData == null)
                return null;

            // The factory builds a new MemoryStream over the same array each time it is invoked,
            // so every read starts at position zero.
            return ImageSource.FromStream(() => new MemoryStream(imageData));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
