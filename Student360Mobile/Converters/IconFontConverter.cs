/*
 * Returns an icon-font glyph chosen by the converter parameter and ignores the bound value; only
 * the parameter "Star" is mapped, and any other or missing parameter gives an empty string.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Student360Mobile.Converters
{
    public class IconFontConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Material Icons code points by name
            switch (parameter?.ToString())
            {
                case "Star":
                    return "\ue838";
                default:
                    return string.Empty;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
