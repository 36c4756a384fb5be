/*
 * Shows a CardUpcomingEvent's start and end times as a 12-hour range such as "09:30 AM - 11:00
 * AM". Null or other types give an empty string.
 */
using System;
using System.Globalization;
using Student360Mobile.Models;
using Xamarin.Forms;

namespace Student360Mobile.Converters
{
    public class UpcomingEventToTimeRangeStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType,
                              object parameter,
                              CultureInfo culture)
        {
            var result = value as CardUpcomingEvent;
            if (result != null)
            {
                // "hh" zero-pads the hour. There is no try/catch here, so an unconvertible date
                // throws into the binding rather than giving "".
                var startDate = System.Convert.ToDateTime(result.EventStartDate).ToString("hh:mm tt");
                var endDate = System.Convert.ToDateTime(result.EventEndDate).ToString("hh:mm tt");
                return  startDate + " - " + endDate;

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
