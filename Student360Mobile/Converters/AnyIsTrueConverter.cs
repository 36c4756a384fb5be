/*
 * Reports whether a bound sequence of bools holds at least one true; null, an empty sequence or a
 * value that is not an IEnumerable<bool> give false.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace Student360Mobile.Converters
{
    public class AnyIsTrueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            IEnumerable<bool> values = value as IEnumerable<bool>;
            return values != null && values.Any(o => o);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
