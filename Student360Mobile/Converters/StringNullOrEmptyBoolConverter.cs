/*
 * True when the value's ToString text is non-empty; null and empty strings give false, while any
 * other object with text, e.g. the number 0, gives true.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Student360Mobile.Converters
{
    public class StringNullOrEmptyBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !string.IsNullOrEmpty(value?.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
