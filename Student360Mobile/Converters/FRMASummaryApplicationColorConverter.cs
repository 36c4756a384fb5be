/*
 * Colours an application status red when it is missing or reads "not submitted" in any letter
 * case. A non-string value also counts as missing. Other text gets IxroliaColors.FontColor.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Student360Mobile.Converters
{
    public class FRMASummaryApplicationColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string status = value as string;
            return (string.IsNullOrEmpty(status) || status.ToLower() == "not submitted") ? Color.Red : IxroliaColors.FontColor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
