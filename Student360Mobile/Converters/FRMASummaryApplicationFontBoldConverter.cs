/*
 * Uses Utilities.BoldFont() when a status is null, empty, not a string or "not submitted" in any
 * letter case; any other text gets Utilities.RegularFont().
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Student360Mobile.Converters
{
    public class FRMASummaryApplicationFontBoldConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string status = value as string;
            return (string.IsNullOrEmpty(status) || status.ToLower() == "not submitted") ? Utilities.BoldFont() : Utilities.RegularFont();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
