/*
 * Converts a value to a three-letter English weekday abbreviation. When the value cannot become a
 * date, it logs through Utilities.DebugTrace and returns the text "Conversion Error".
 */
using System;
using Xamarin.Forms;

namespace Student360Mobile.Converters
{
    public class DateToWeekdayConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            DateTime dt;
            dt = default(DateTime);
            try
            {
                // Convert.ToDateTime accepts a DateTime or a parseable string. An unparseable
                // string throws FormatException, and a type with no date conversion, such as an
                // int, throws InvalidCastException; both are caught below, while other exception
                // types are not.
                dt = System.Convert.ToDateTime(value);
                System.DayOfWeek day = dt.DayOfWeek;
                // DayOfWeek names are the English enum names, so Wednesday becomes "Wed" whatever
                // the culture.
                return day.ToString().Substring(0, 3);
            }
            catch (System.FormatException)
            {
                Utilities.DebugTrace("'" + value.ToString() + "' is not in the proper format.");
            }
            catch (System.InvalidCastException)
            {
                Utilities.DebugTrace(String.Format("Conversion of the {0} '{1}' is not supported", value.GetType().Name, value));

            }
            return "Conversion Error";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }
}
