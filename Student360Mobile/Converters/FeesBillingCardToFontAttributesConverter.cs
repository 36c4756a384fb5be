/*
 * Gives Utilities.BoldFont() only when the value is exactly the string "Due", compared
 * case-sensitively; other text, null or non-strings give Utilities.RegularFont().
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Student360Mobile.Converters
{
    public class FeesBillingCardToFontAttributesConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as string) == "Due" ? Utilities.BoldFont() : Utilities.RegularFont();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
