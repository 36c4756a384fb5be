/*
 * Formats an Announcement's StartDate as two-digit month and day and four-digit year, or gives
 * empty text when there is no usable date.
 */
using Student360Mobile.Models;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Student360Mobile.Converters
{
    public class AnnouncementToStartDateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Announcement announcement = value as Announcement;
            // A null value, a non-Announcement or an unset StartDate (default DateTime) all give
            // an empty string.
            if (announcement == null || announcement.StartDate == default(DateTime))
                return string.Empty;
            // The '/' in a custom format is the current culture's date separator, so the output
            // follows the culture set by SetLocale.
            return announcement.StartDate.ToString("MM/dd/yyyy");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
