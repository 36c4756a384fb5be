/*
 * Builds a room-and-teacher line for a schedule card. For example, room B12 with a teacher gives
 * "B12 - LastName F", using the last name and first initial.
 */
using System;
using Xamarin.Forms;
using Student360Mobile.Models;
using System.Globalization;

namespace Student360Mobile.Converters
{
    public class CardStudentScheduleToRoomAndTeacherNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            CardStudentSchedule cs = value as CardStudentSchedule;
            if (cs != null)
            {
                // The teacher part is the last name, a space and the first letter of the first
                // name. With no first name the whole teacher part is empty, even if a last name
                // exists.
                string teacher = (string.IsNullOrEmpty(cs.TeacherFirstName) ? "" : cs.TeacherLastName + " " + cs.TeacherFirstName.Substring(0, 1));
                // Without a room the dash is dropped, leaving only the teacher part.
                return (string.IsNullOrEmpty(cs.Room) ? "" : cs.Room + " - ") + teacher;
            }
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
    
}
