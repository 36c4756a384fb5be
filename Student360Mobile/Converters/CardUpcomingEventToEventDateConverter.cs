/*
 * Picks the date an upcoming-event card should show: the current moment while the event is
 * running, otherwise its parsed start date. The event dates arrive as strings and are parsed with
 * current-culture rules. An unparseable start date or a non-card value yields an empty string
 * instead of a DateTime.
 */
using System;
using Xamarin.Forms;
using Student360Mobile.Models;
using System.Globalization;

namespace Student360Mobile.Converters
{
    public class CardUpcomingEventToEventDateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            CardUpcomingEvent ca = value as CardUpcomingEvent;
            DateTime dt;
            // dt holds the parsed start date, and the later re-parses of EventStartDate give the
            // same value.
            if (ca != null && DateTime.TryParse(ca.EventStartDate, out dt))
            {
                if (DateTime.TryParse(ca.EventEndDate, out DateTime endDate))
                {
                    // Both bounds are inclusive. With no parseable end date the running check is
                    // skipped and the start date is returned.
                    if (DateTime.Now >= dt && DateTime.Now <= endDate)
                        return DateTime.Now;
                    else
                    {
                        DateTime.TryParse(ca.EventStartDate, out DateTime startDate);
                        return startDate;
                    }
                }
                else
                {
                    DateTime.TryParse(ca.EventStartDate, out DateTime startDate);
                    return startDate;
                }                    
            }
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

}
