/*
 * Picks a row background for an announcement: yellow for a new announcement unless
 * Globals.DistrictLogin.V10 is set, transparent otherwise. Conversion runs one way only, since
 * ConvertBack throws.
 */
using Student360Mobile.Models;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Student360Mobile.Converters
{
    class AnnouncementBackgroundColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Announcement dataForDisplay = value as Announcement;

            // All three tests must hold. A null value or a non-Announcement object falls through
            // to transparent.
            if (dataForDisplay != null && dataForDisplay.IsNewAnnouncement && !Globals.DistrictLogin.V10)
            {
                return Color.Yellow;
            }
            return Color.Transparent; 
            
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }
}
