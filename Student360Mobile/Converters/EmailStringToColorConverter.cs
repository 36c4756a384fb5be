/*
 * Colors an email field blue when the bound value is a non-empty string, and black otherwise,
 * which covers empty strings, null and non-string values.
 */
using System;
using Xamarin.Forms;

namespace Student360Mobile.Converters
{
    public class EmailStringToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is string)
            {
                string email = value as string;
                return (!string.IsNullOrEmpty(email)) ? Color.Blue : Color.Black;
            }
            return Color.Black;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }
}
