/*
 * Formats a numeric balance as dollar text with two decimals and adds an overdrawn marker for
 * negative values. A value whose text does not parse as a double gives an empty string.
 */
using System;
using Xamarin.Forms;
using Student360Mobile.Models;
using System.Globalization;

namespace Student360Mobile.Converters
{
    public class DoubleToCurrencyWithBalanceDescriptorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double data;
            if (double.TryParse(value.ToString(), out data))
            {
                if (data < 0)
                    return "$" + data.ToString("F2") + " Overdrawn";
                else
                    return "$" + data.ToString("F2");
            }
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
