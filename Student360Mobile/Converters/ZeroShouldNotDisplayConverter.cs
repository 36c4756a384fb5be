/*
 * Shows a value's text unless it is null or parses as zero, e.g. 0 and "0.0" become empty while
 * "abc" and 5 show as they are, without reformatting.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Student360Mobile.Converters
{
    public class ZeroShouldNotDisplayConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double data;
            if (value == null || (double.TryParse(value.ToString(), out data) && data == 0))
                return string.Empty;
            return value.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
