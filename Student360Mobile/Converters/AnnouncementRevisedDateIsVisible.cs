/*
 * Turns a revised date into a visibility flag that is true only when the value is a set date later
 * than Globals.SelectedYear.StartDate.
 */
using System;
using Xamarin.Forms;

namespace Student360Mobile.Converters
{
    public class AnnouncementRevisedDateIsVisible : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            DateTime revisedDate;
            // Anything that is not a boxed DateTime, including null, hides the date.
            if (value is DateTime)
            {
                revisedDate = (DateTime)value;
            }
            else
                return false;

            // default(DateTime) marks an unset date and is treated as hidden.
            if (revisedDate == default(DateTime))
                return false;

            // The comparison is strict, so a date equal to the start date returns false.
            return (revisedDate > Globals.SelectedYear.StartDate);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }
}
