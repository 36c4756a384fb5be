/*
 * Returns true when the value's text parses as a non-zero number, so a bound control shows; zero,
 * null or unparsable text give false, e.g. "0.00" hides.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Student360Mobile.Converters
{
    public class HideIfZeroConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double data;
            return double.TryParse(value?.ToString(), out data) && data != 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
