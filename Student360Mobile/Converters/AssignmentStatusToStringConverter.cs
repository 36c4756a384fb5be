/*
 * Maps an integer assignment status to a localized label from AppResources. The blank, complete
 * and unknown codes give an empty string, so the label shows no text.
 */
using Student360Mobile.Resx;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Student360Mobile.Converters
{
    public class AssignmentStatusToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unboxing cast needs a boxed int, so null or another numeric type throws.
            int status = (int)value;
            switch (status)
            {
                case 1: // Due Today
                    return AppResources.DueToday;
                case 2: // Scoring
                    return AppResources.NoScoreEntered;
                case 3: // Missing
                    return AppResources.Missing;
                case 0: // Blank
                    return "";
                case 4: // Complete
                    return "";
                // Code 5 is the due-tomorrow status, which AssignmentStatusToFontAttributes keeps
                // in normal weight.
                case 5:
                    return AppResources.DueTomorrow;
                default:
                    return "";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
