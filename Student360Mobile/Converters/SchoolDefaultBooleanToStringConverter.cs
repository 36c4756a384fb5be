/*
 * Marks the school whose bound int ID equals Globals.SelectedSchool.SchoolID with
 * AppResources.CurrentlySelected. No selected school, another ID or a non-int value give an empty
 * string. It reads global state, so it changes only when the binding re-evaluates.
 */
using Student360Mobile.Resx;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Student360Mobile.Converters
{
    public class SchoolDefaultBooleanToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (Globals.SelectedSchool != null && value is int && (int)value == Globals.SelectedSchool.SchoolID) ? AppResources.CurrentlySelected : string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
