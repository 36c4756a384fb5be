/*
 * Decides whether an attendance icon is visible: it always shows when Globals.DistrictLogin.V10 is
 * false, and otherwise only when the bound value is a boxed true.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Student360Mobile.Converters
{
    public class MyClassesShowAttendanceIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // V10 only allows attendance on classes that meet today
            return !Globals.DistrictLogin.V10 || (value is bool && (bool)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
