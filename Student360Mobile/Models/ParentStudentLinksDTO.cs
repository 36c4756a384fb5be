/*
 * Carries one configurable link as plain settable properties with no logic; ordering by Sequence
 * and acting on the window and HTTPS flags are left to callers.
 */
namespace Student360Mobile.Models
{
    public class ParentStudentLinksDTO
    {
        public int Id { get; set; }
        public string Description { get; set; }
        public string LinkToolTip { get; set; }
        public bool OpenAsNewWindow { get; set; }
        public bool OpenAsHTTPS { get; set; }
        public string QuickJumpDescription { get; set; }
        public string WebAddress { get; set; }
        public int Sequence { get; set; }
    }
}
