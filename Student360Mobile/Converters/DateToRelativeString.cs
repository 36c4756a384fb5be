/*
 * Renders a date relative to today as localized Today, Tomorrow or Yesterday text, and falls back
 * to a numeric date with a two-digit year.
 */
using System;
using Student360Mobile.Models;
using Xamarin.Forms;
using Student360Mobile.Resx;

namespace Student360Mobile.Converters
{
    public class DateToRelativeString : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            DateTime dt = (DateTime)value;
            DateTime today = DateTime.Now.Date;
            // Only the date parts are compared, so the difference is always a whole number of
            // days. For example, tomorrow at 23:59 gives exactly 1 and maps to Tomorrow.
            TimeSpan diff = dt.Date - today;
            if (diff.TotalDays == 0)
                return AppResources.Today;
            if (diff.TotalDays == 1)
                return AppResources.Tomorrow;
            if (diff.TotalDays == -1)
                return AppResources.Yesterday;
            // String.Format uses the current culture here, which supplies the separator that
            // replaces each slash.
            return string.Format("{0:MM/dd/yy}", dt);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
