/*
 * Shows a CardUpcomingEvent's start and end as a month-and-day range such as "Mar 5 - Mar 7", with
 * month names from the current culture. A null value, another type or any conversion error gives
 * an empty string.
 */
using System;
using System.Globalization;
using Student360Mobile.Models;
using Xamarin.Forms;

namespace Student360Mobile.Converters
{
    public class UpcomingEventToDateRangeStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType,
                              object parameter,
                              CultureInfo culture)
        {
            try
            {
                var result = value as CardUpcomingEvent;
                if (result != null)
                {
                    // System.Convert is fully qualified because the Convert method's name hides
                    // the class. Only the date part is shown, so events on the same day give "Mar
                    // 5 - Mar 5".
                    var startDate = System.Convert.ToDateTime(result.EventStartDate).ToString("MMM d");
                    var endDate = System.Convert.ToDateTime(result.EventEndDate).ToString("MMM d");
                    return startDate + " - " + endDate;
                }
            }
            catch (Exception ex)
            {
                return "";
            }
            return "";
        }

        public object ConvertBack(object value, Type targetType,
                                  object parameter,
                                  CultureInfo culture)
        {
            // One-way only; writing back throws.
            throw new NotImplementedException();
        }
    }
}
