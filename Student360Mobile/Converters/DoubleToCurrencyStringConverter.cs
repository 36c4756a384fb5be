/*
 * Formats any value whose text parses as a double as a dollar amount with two decimals, e.g. 12.5
 * gives "$12.50"; null or unparsable values give an empty string.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Student360Mobile.Converters
{
    public class DoubleToCurrencyStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double data;
            // Parsing and "F2" follow the current culture; a negative amount keeps its sign after
            // the symbol, e.g. -3 gives "$-3.00".
            if (double.TryParse(value?.ToString(), out data))
                return "$" + data.ToString("F2");
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
