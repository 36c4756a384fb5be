/*
 * Turns an announcement's attachment list into a bool: true only when the value is a
 * List<AnnouncementAttachment> holding at least one item.
 */
using Student360Mobile.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;

namespace Student360Mobile.Converters
{
    public class AnnouncementHasAttachmentsToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The as-cast gives null for null or for any other type, including other collection
            // types, so those give false.
            List<AnnouncementAttachment> attachments = value as List<AnnouncementAttachment>;
            return attachments != null && attachments.Count > 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
