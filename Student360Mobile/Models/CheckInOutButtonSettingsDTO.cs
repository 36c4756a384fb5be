/*
 * Switches for whether parents and students may enter check-in/out and absent notices, with
 * separate check-in/out switches for mobile.
 */
namespace Student360Mobile.Models
{
    public class CheckInOutButtonSettingsDTO
    {
        public bool AllowParentEnterCheckInOut { get; set; }
        public bool AllowParentEnterCheckInOutMobile { get; set; }
        public bool AllowParentEnterAbsentNotice { get; set; }
        
        public bool AllowStudentEnterCheckInOut { get; set; }
        public bool AllowStudentEnterCheckInOutMobile { get; set; }
        public bool AllowStudentEnterAbsentNotice { get; set; }
    }
}
