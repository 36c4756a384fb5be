/*
 * Colours text red only when the value is exactly "Due" with that letter case; any other text,
 * null or non-strings get IxroliaColors.FontColor.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Student360Mobile.Converters
{
    public class FeesBillingCardToFontColor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as string) == "Due" ? Color.Red : IxroliaColors.FontColor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
