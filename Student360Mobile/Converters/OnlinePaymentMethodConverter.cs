/*
 * Names the payment method for a numeric code: 0 gives the first name, any other number the
 * second. Convert.ToInt32 turns null into 0, and non-numeric text throws FormatException.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Student360Mobile.Converters
{
    public class OnlinePaymentMethodConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // same codes as OnlinePaymentConfiguration.PaymentMethod: 0 = PayPal, otherwise RevTrak
            return System.Convert.ToInt32(value) == 0 ? "PayPal" : "RevTrak";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
