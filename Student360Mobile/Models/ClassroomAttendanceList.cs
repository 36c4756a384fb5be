/*
 * An observable list of classroom attendance rows, tagged with the studentNumberX string passed to
 * its constructor.
 */
using Student360Mobile.Models;

using System.Collections.ObjectModel;

namespace Student360Mobile.Models
{
    public class ClassroomAttendanceList : ObservableCollection<ClassroomAttendance>
    {
        public ClassroomAttendanceList(string _studentNumberX)
        {
            studentNumberX = _studentNumberX;
        }

        /// <summary>
        /// This can also be changed after construction.
        /// </summary>
        public string studentNumberX { get; set; }
    }
}
