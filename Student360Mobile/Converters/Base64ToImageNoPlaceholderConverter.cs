/*
 * Builds an image from Base64 text taken from any value through ToString; null or empty text gives
 * a null source, so nothing is shown.
 */
using System;
using System.Globalization;
using System.IO;
using Xamarin.Forms;

namespace Student360Mobile.Converters
{
    public class Base64ToImageNoPlaceholderConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string data = value?.ToString();
            if (string.IsNullOrEmpty(data))
                return null;
            // Decoding is deferred to the stream factory, so bad Base64 fails only when the image
            // loads, and each factory call decodes into a new stream.
            return ImageSource.FromStream(() => new MemoryStream(System.Convert.FromBase64String(data)));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
