/*
 * Greys out zero values and draws everything else black: text that parses as 0 gives Color.Gray,
 * while any other number, null or unparsable text gives Color.Black.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Student360Mobile.Converters
{
    class ZerosShouldBeGrayConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double retVal;
            if (Double.TryParse(value?.ToString(), out retVal))
            {
                // The check compares the parsed number, not the text, so "0.00" and "-0" count as
                // zero and turn gray as well.
                if (retVal == 0)
                {
                    return Color.Gray;
                }
                else
                {
                    return Color.Black;
                }
            }
            else
            {


                // Null or non-numeric text cannot be zero, so it gets the same black as any
                // non-zero number.
                return Color.Black;
            }
        }

        public object ConvertBack(object value, Type targetType,
                                  object parameter,
                                  CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
