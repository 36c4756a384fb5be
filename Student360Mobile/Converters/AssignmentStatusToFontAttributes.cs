/*
 * Maps an integer assignment status to bold text for the due-today and missing codes and to normal
 * text for every other code. It uses the same codes as AssignmentStatusToStringConverter.
 */
using Student360Mobile.Resx;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Student360Mobile.Converters
{
    public class AssignmentStatusToFontAttributes : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unboxing cast needs a boxed int, so null or a boxed long throws instead of
            // reaching the default branch.
            int status = (int)value;
            switch (status)
            {
                case 1: // Due Today
                    return FontAttributes.Bold;
                case 3: // Missing
                    return FontAttributes.Bold;
                case 0: // Blank
                case 2: // No score entered
                case 4: // Complete
                case 5: // DueTomorrow
                // Codes outside 0 to 5 share the normal-text result with the listed codes.
                default:
                    return FontAttributes.None;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
