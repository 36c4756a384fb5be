/*
 * Maps a MyClasses item to the file name of an attendance icon, or, when the parameter is
 * "Astrik", to a bool that is true when TodaysAttendance is 4. Null values and values that are not
 * MyClasses give an empty string.
 */
using System;
using Xamarin.Forms;
using System.Globalization;
using Student360Mobile.Models;

namespace Student360Mobile.Converters {
    public class MyClassesAttendnaceStatusConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if (value == null) {
                return "";
            }
            MyClasses data = value as MyClasses;
            if (data == null) {
                return "";
            }
            try {
                // This check runs before the enrollment test, so the bool comes back even for
                // unenrolled classes and classes without required attendance.
                if (parameter != null && parameter.ToString() == "Astrik") {
                    return data.TodaysAttendance == 4;
                }
            } catch (Exception) {
            }
            // Unenrolled classes and classes that do not require attendance get no icon.
            if (data.Enrolled == 0 || !data.AttendanceRequired) {
                return "";
            }
            int attendanceStatus = data.TodaysAttendance;
            // Statuses 2 and 4 use the same green check image, and any status outside 0 to 4 gives
            // no image.
            if (attendanceStatus == 0) {
                return "boxred.png";
            } else if (attendanceStatus == 1) {
                return "boxredpartial.png";
            } else if (attendanceStatus == 2) {
                return "boxgreencheck.png";
            } else if (attendanceStatus == 3) {
                return "boxgreenp.png";
            } else if (attendanceStatus == 4) {
                return "boxgreencheck.png";
            } else {
                return "";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}
