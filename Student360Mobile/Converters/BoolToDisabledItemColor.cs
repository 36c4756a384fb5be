/*
 * Chooses a text color from a disabled flag. A true bool gives gray; otherwise the result is
 * black, or blue when the converter parameter is the string "blue".
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Student360Mobile.Converters
{
	public class BoolToDisabledItemColor : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
            Color enabledColor = Color.Black;
            string colorChoice = parameter as string;
            if (colorChoice != null )
            {
                // The match is exact and case-sensitive, so "Blue" keeps black.
                if (colorChoice == "blue")
                    enabledColor = Color.Blue;
            }

		    // A non-bool value, including null, is treated as enabled.
		    if (value is bool)
            {
                bool isDisabled = (bool)value;
                return (isDisabled) ? Color.Gray : enabledColor;
            }
            return enabledColor;
        }

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

	}
}
