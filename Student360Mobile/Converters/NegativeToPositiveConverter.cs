/*
 * Shows the absolute value of a numeric input with two decimals, and returns an empty string when
 * the input is null or does not parse.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Student360Mobile.Converters {
    public class NegativeToPositiveConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            double data;
            if (Double.TryParse(value?.ToString(), out data)) {
                if (data < 0) {
                    data = data * -1;
                }
                // Example: -3.456 becomes 3.456 and is formatted as "3.46"; 7 becomes "7.00".
                return data.ToString("F2");
            }

            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}
