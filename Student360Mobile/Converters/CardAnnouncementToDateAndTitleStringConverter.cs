/*
 * Builds a one-line caption for an announcement card from its start date and title, or an empty
 * string for null or other types.
 */
using System;
using Xamarin.Forms;
using Student360Mobile.Models;
using System.Globalization;

namespace Student360Mobile.Converters
{
    public class CardAnnouncementToDateAndTitleStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            CardAnnouncement ca = value as CardAnnouncement;
            if (ca != null)
            {
                // In this custom format each slash becomes the current culture's date separator,
                // and the two-digit year drops the century.
                return ca.StartDate.ToString("MM/dd/yy") + " - " + ca.Title;
            }
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

}
