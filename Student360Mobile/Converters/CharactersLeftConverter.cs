/*
 * Shows how many characters remain under a limit given as the converter parameter, e.g. parameter
 * 250 and 40 characters of text give "210 characters left".
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Student360Mobile.Converters
{
    public class CharactersLeftConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int max;
            // A missing or non-numeric parameter leaves max at 0, so the count goes negative, e.g.
            // "-40 characters left".
            int.TryParse(parameter?.ToString(), out max);
            int used = value?.ToString().Length ?? 0;
            return (max - used).ToString() + " characters left";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
