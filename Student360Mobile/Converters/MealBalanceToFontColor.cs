/*
 * Picks a text color for a meal balance: positive values use IxroliaColors.FontColor, and zero,
 * negatives or unparseable values get red.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Student360Mobile.Converters {
    public class MealBalanceToFontColor : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            double i;
            // The TryParse result is ignored; if parsing fails, i stays 0 and falls into the red
            // branch.
            Double.TryParse(value.ToString(), out i);

            if (i > 0) {
                return IxroliaColors.FontColor;
            } else {
                return Color.Red;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}
