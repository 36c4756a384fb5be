/*
 * Builds a class header from a MyClasses item as Course and Meets joined by a hyphen; null or
 * another type gives empty text, while a null Course or Meets adds nothing.
 */
using Student360Mobile.Models;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Student360Mobile.Converters
{
    public class MyClassesHeaderConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            MyClasses data = value as MyClasses;
            if (data == null)
                return string.Empty;
            return data.Course + "-" + data.Meets;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
