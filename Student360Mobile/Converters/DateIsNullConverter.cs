/*
 * Returns true only for a DateTime whose year is after 1900; any date in 1900 or earlier, null and
 * other types give false.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Student360Mobile.Converters
{
    public class DateIsNullConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // DateTime.MinValue and 1/1/1900 both stand for "no date"
            return value is DateTime && ((DateTime)value).Year > 1900;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
