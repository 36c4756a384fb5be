/*
 * Runs its converters in list order, passing each result to the next with the same targetType and
 * parameter. For example, HideIfZeroConverter then BoolReverseConverter turns 0 into true. An
 * empty group returns the value unchanged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;

namespace Student360Mobile.Converters
{
    public class ValueConverterGroup : List<IValueConverter>, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            foreach (IValueConverter converter in this)
            {
                value = converter.Convert(value, targetType, parameter, culture);
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
