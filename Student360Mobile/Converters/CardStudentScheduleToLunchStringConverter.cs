/*
 * Formats a schedule card's lunch period as "start - end" text. It returns an empty string when
 * there is no card or no lunch start time.
 */
using System;
using Xamarin.Forms;
using Student360Mobile.Models;
using System.Globalization;

namespace Student360Mobile.Converters
{
    public class CardStudentScheduleToLunchStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            CardStudentSchedule cs = value as CardStudentSchedule;
            if (cs != null)
            {
                // Only the start time is tested, so an empty end time still yields text such as
                // "11:30 - ".
                if (!string.IsNullOrEmpty(cs.LunchStartTime))
                    return (cs.LunchStartTime + " - " + cs.LunchEndTime);
                else
                    return "";
            }
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

}
