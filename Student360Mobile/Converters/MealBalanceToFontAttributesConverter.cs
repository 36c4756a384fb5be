/*
 * Chooses font styling from a meal balance: Utilities.RegularFont for a positive balance and
 * Utilities.BoldFont otherwise.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Student360Mobile.Converters
{
	public class MealBalanceToFontAttributesConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
		    double data;
		    // A failed parse leaves data at 0, so unparseable values get the bold font, as zero
		    // and negative balances do.
		    double.TryParse(value.ToString(), out data);
			return (data > 0) ? Utilities.RegularFont() : Utilities.BoldFont();
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
