/*
 * Turns an image name into a lower-case file name and adds ".png" when there is no dot, e.g.
 * "Logo" gives "logo.png" and "Photo.JPG" gives "photo.jpg"; null or empty gives null.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Student360Mobile.Converters
{
    public class ImageNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string name = value as string;
            if (string.IsNullOrEmpty(name))
                return null;
            name = name.ToLower();
            return name.Contains(".") ? name : name + ".png";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
