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
            if (!string.IsNullOrEmpty(value.ToString()) && value.ToString().Contains("."))
            {
                if (decimal.TryParse(value.ToString(), out dValue))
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
