/*
 * Colours text red only for a boxed int equal to 3; other numbers, null, a long 3 or the string
 * "3" all get IxroliaColors.FontColor.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Student360Mobile.Converters
{
    public class AssignmentStatusToColor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value is int && (int)value == 3) ? Color.Red : IxroliaColors.FontColor; // 3 = Missing
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
