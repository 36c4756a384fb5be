/*
 * Picks Utilities.BoldFont() for a boxed true and Utilities.RegularFont() for everything else,
 * including null and non-bool values, so text is bold only when the flag is set.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Student360Mobile.Converters
{
    public class AssignmentIsMissingToFontFamilyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value is bool && (bool)value) ? Utilities.BoldFont() : Utilities.RegularFont();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
