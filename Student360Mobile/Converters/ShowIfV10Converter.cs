/*
 * Returns Globals.DistrictLogin.V10 unless the bound value is a boxed false, which always gives
 * false; null or non-bool values leave the decision to V10.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Student360Mobile.Converters
{
    public class ShowIfV10Converter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool && !(bool)value)
                return false;
            return Globals.DistrictLogin.V10;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
