/*
 * Reports whether a bound number is greater than zero, handling decimals and integers separately
 * and returning false for anything that does not parse.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Student360Mobile.Converters
{
	public class GreaterThanZeroToBoolConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
            int iValue;
            decimal dValue;
            string sValue = System.Convert.ToString(value, CultureInfo.InvariantCulture);
            // Text containing a dot is parsed as an invariant-culture decimal, so 0.5 gives true
            // and -0.25 gives false.
            if (!string.IsNullOrEmpty(sValue) && sValue.Contains("."))
            {
                if (decimal.TryParse(sValue, NumberStyles.Number, CultureInfo.InvariantCulture, out dValue))
                {
                    return (dValue > 0);
                }
            }
            else if (int.TryParse(value.ToString(), out iValue))
            {
                return (iValue > 0);
            }
            return false;
        }

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

	}
}
