/*
 * Gives a yellow background for negative numeric values, and transparent for zero, positive
 * values, null or text that does not parse.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Student360Mobile.Converters {
    public class NegativeShouldBeYellowConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            double data;
            // A null value passes null to TryParse, which returns false, so null also gets the
            // transparent result.
            if (Double.TryParse(value?.ToString(), out data)) {
                if (data < 0) {
                    return IxroliaColors.IxroliaYellow;
                }
                return Color.Transparent;
            }

            return Color.Transparent;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}
