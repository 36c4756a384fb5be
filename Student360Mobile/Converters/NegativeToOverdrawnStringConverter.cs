/*
 * Returns the label "Overdrawn" for any value whose string form parses to a negative number, and
 * an empty string otherwise, including for null.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Student360Mobile.Converters {
    public class NegativeToOverdrawnStringConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            var concatValue = string.Empty;
            double data;
            // Both conditions must hold, so 0 and unparseable text both give the empty label.
            if (Double.TryParse(value?.ToString(), out data) && data < 0) {
                concatValue = "Overdrawn";
            }

            return concatValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}
