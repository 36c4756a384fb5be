/*
 * Shows the localized AppResources.DefaultAcademicYear text when the bound flag is a boxed true;
 * every other value, including null, gives an empty string.
 */
using Student360Mobile.Resx;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Student360Mobile.Converters
{
    public class PortalDefaultBooleanToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value is bool && (bool)value) ? AppResources.DefaultAcademicYear : string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
