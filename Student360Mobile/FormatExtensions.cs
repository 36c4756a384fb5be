using System.Globalization;

namespace Student360Mobile
{
    public static class FormatExtensions
    {
        /// <summary>
        /// The amount with two decimals and no thousands separator
        /// </summary>
        public static string DisplayAsDecimalNoComma(this decimal value)
        {
            return value.ToString("0.00", CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// The text as an amount with two decimals and no thousands separator; text that is no number stays as it is
        /// </summary>
        public static string DisplayAsDecimalNoComma(this string value)
        {
            return decimal.TryParse(value, out decimal amount) ? amount.DisplayAsDecimalNoComma() : value;
        }
    }
}
