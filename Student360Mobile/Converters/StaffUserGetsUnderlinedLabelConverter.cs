/*
 * Ignores the bound value; true only when Globals.User is set and its UserType is 1, false with no
 * user or any other UserType.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Student360Mobile.Converters
{
    public class StaffUserGetsUnderlinedLabelConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Globals.User != null && Globals.User.UserType == 1;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
