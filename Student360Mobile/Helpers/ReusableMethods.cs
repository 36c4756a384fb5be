using Student360Mobile.CustomControls;
using Xamarin.Forms;

namespace Student360Mobile.Helpers
{
    public static class ReusableMethods
    {
        /// <summary>
        /// Closes the message box shown before (current), then shows box over the host grid and keeps it in current
        /// </summary>
        public static void DisplayMessageBox(ref MessageBox current, Grid host, MessageBox box)
        {
            current?.Close();
            current = box;
            box.Show(host);
        }
    }
}
