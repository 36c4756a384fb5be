/*
 * Turns a bound string into display text by removing every double quote and backslash. For
 * example, "C:\Temp" in quotes shows as C:Temp; null or non-string values show as an empty string.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Student360Mobile.Converters
{
    public class StringRemoveQuoteMarksConverter : IValueConverter
    {
        public object Convert(object value, Type targetType,
                              object parameter,
                              CultureInfo culture)
        {
            var returnString = value as string;

            if (returnString != null)
            {
                // Contains skips the Replace call when the character is absent, and Replace
                // removes every occurrence.
                if (returnString.Contains("\""))
                {
                    returnString = returnString.Replace("\"", "");
                }

                if (returnString.Contains("\\"))
                {
                    returnString = returnString.Replace("\\", "");
                }
                return returnString;
            }
            else
            {
                return "";
            }
        }

        public object ConvertBack(object value, Type targetType,
                                  object parameter,
                                  CultureInfo culture)
        {
            // One-way only; writing back throws.
            throw new NotImplementedException();
        }
    }
}
