/*
 * A string shows unless it is exactly "No", so empty text still shows. Any other enumerable shows
 * only when it has at least one item. Null and other values give false.
 */
using System;
using System.Collections;
using System.Globalization;
using Xamarin.Forms;

namespace Student360Mobile.Converters
{
    public class StringNoShouldBeHidden : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string)
                return (string)value != "No";
            IEnumerable items = value as IEnumerable;
            // A single MoveNext tells empty from non-empty without walking the whole sequence.
            return items != null && items.GetEnumerator().MoveNext();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
